/*
 * Defines the schedule entry as it arrives inside a list wrapper, together with weekday tab items,
 * key-task records and attachment records. LichCT wraps a listSchedule list of LichCongTac_Service
 * entries. Each entry links to FileDinhKem items through Lst_FileDinhKem. LichCongTac_Service
 * repeats the members of LichCongLamViecModel, including the attendee toggle command, where
 * TextXemThem selects which branch runs next.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Models.Main
{
    public class LichCT
    {
        public List<LichCongTac_Service> listSchedule { get; set; }
    }
    public class LichCongTac_Service : ObservableProperty
    {
        public LichCongTac_Service() { }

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
        /// Empty at first, so the first command run shortens the attendee text instead of expanding
        /// it.
        /// </summary>
        private string _textXemThem = "";
        public string TextXemThem
        {
            get { return _textXemThem; }
            set
            { SetProperty(ref _textXemThem, value); }
        }
        /// <summary>
        /// Each read of this expression-bodied property returns a fresh Command wrapping the same
        /// toggle logic.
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
                  // A missing attendee text or one shorter than 20 characters is shown as is;
                  // a 30-character text becomes its first 20 characters followed by "... ".
                  ThanhPhanThamDuRutGon = ThanhPhanThamDu == null || ThanhPhanThamDu.Length < 20
                      ? ThanhPhanThamDu
                      : ThanhPhanThamDu.Substring(0, 20) + "... ";
                  // Flipping the label here sends the next run into the branch above, which
                  // restores the full text and sets the label to "thu gọn".
                  TextXemThem = "xem thêm";
              }
          });

        public string ngayhop { get; set; }
        public string thanhphanthamdu { get; set; }
    }

    /// <summary>
    /// A weekday tab with an integer Key and its date held as a string. Only IsActive goes through
    /// SetProperty.
    /// </summary>
    public class LichCongTac_NgayTrongTuan : ObservableProperty
    {
        public int Key { get; set; }
        public string Date { get; set; }
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            { SetProperty(ref _isActive, value); }
        }
    }

    /// <summary>
    /// NgayNhacNho and NgayKetThuc are non-nullable DateTime values, while the creation and update
    /// dates are nullable.
    /// </summary>
    public class CongViecTrongDiem
    {
        public long ID { get; set; }
        public int? DonViID { get; set; }
        public string UserName { get; set; }
        public string TieuDe { get; set; }
        public string NoiDung { get; set; }
        public string LapLai { get; set; }
        public DateTime NgayNhacNho { get; set; }
        public DateTime NgayKetThuc { get; set; }
        public DateTime? NgayTao { get; set; }
        public DateTime? NgayCapNhat { get; set; }
    }
    /// <summary>
    /// The attachment ID is a string, not a number.
    /// </summary>
    public class FileDinhKem
    {
        public string ID { get; set; }
        public string FileName { get; set; }
    }
}
