/*
 * Represents one work-schedule entry with its meeting date, time, chair, attendees, content, room
 * and attachments, and lets a view collapse or expand the attendee text. The XemThanhPhanThamDu
 * command switches ThanhPhanThamDuRutGon between the full ThanhPhanThamDu and a 20-character cut.
 * TextXemThem holds the label that decides which of the two the next run produces. Several values
 * appear twice under differently cased names, and each copy is set on its own.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Models.Main
{
    public class LichCongLamViecModel : ObservableProperty
    {
        public LichCongLamViecModel() { }

        public string NgayHop { get; set; }
        public string GioHop { get; set; }
        public string NguoiChuTri { get; set; }
        public string ThanhPhanThamDu { get; set; }
        public string NoiDungCongViec { get; set; }
        public string TenPhongHop { get; set; }
        public long LichCongTacID { get; set; }
        public int? SoNgay { get; set; }
        public string strSangChieu { get; set; }
        public string DanhSachDinhKem { get; set; }

        private List<FileDinhKem> _Lst_FileDinhKem;
        public List<FileDinhKem> Lst_FileDinhKem
        {
            get { return _Lst_FileDinhKem; }
            set
            { SetProperty(ref _Lst_FileDinhKem, value); }
        }
        public DateTime ngayhopStr { get; set; }
        public string giohop { get; set; }
        public string nguoichutri { get; set; }
        public string noidung { get; set; }
        public string diadiem { get; set; }

        private string _thanhPhanThamDuRutGon;
        public string ThanhPhanThamDuRutGon
        {
            get { return _thanhPhanThamDuRutGon; }
            set
            { SetProperty(ref _thanhPhanThamDuRutGon, value); }
        }

        /// <summary>
        /// Starts empty rather than as "xem thêm", so the first run of the command takes the
        /// shortening branch.
        /// </summary>
        private string _textXemThem = "";
        public string TextXemThem
        {
            get { return _textXemThem; }
            set
            { SetProperty(ref _textXemThem, value); }
        }
        /// <summary>
        /// This is expression-bodied, so every read of the property creates a new Command around
        /// the same toggle.
        /// </summary>
        public Command XemThanhPhanThamDu => new Command(
          () =>
          {
              if (TextXemThem == "xem thêm")
              {
                  ThanhPhanThamDuRutGon = ThanhPhanThamDu;
                  TextXemThem = "thu gọn";
              }
              else
              {
                  // Null attendee text or one under 20 characters is shown as is; longer text keeps
                  // its first 20 characters plus "... ".
                  ThanhPhanThamDuRutGon = ThanhPhanThamDu == null || ThanhPhanThamDu.Length < 20
                      ? ThanhPhanThamDu
                      : ThanhPhanThamDu.Substring(0, 20) + "... ";
                  // This label sends the next run into the expand branch. A text of exactly 20
                  // characters is not under 20, so it is still cut and gets "... " appended.
                  TextXemThem = "xem thêm";
              }
          });

        public string ngayhop { get; set; }
        public string thanhphanthamdu { get; set; }
    }
}
