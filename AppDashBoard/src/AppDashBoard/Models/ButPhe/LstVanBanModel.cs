/*
 * Carries one document row as a flat bag of auto-properties, with several separate ID fields
 * (VanBanID, VanBanDenID, VanBanDiID, QuaTrinhID, VanBanGiaHanID) and a mix of nullable and
 * non-nullable dates. Only Lst_FileDinhKem and method go through the inherited SetProperty. Every
 * other member runs no code when assigned, so nothing is signalled when they change after
 * construction.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Models.ButPhe
{
    public class LstVanBanModel : ObservableProperty
    {
        /// <summary>
        /// These are the backing fields for the two SetProperty members. Assign through the
        /// properties, not these fields, so the setter logic runs.
        /// </summary>
        private List<FileDinhKem> _Lst_FileDinhKem;
        private string _method;
        public string ButPhe { get; set; }
        public string ButPheRieng { get; set; }
        public string DaDoc { get; set; }
        public string DanhSachDinhKem { get; set; }
        public string DinhKem { get; set; }
        public long DinhKemID { get; set; }
        public string FileID { get; set; }
        public string GanSao { get; set; }
        public string GiaHan { get; set; }
        /// <summary>
        /// GiaHanDen is non-nullable, unlike HanXuLy and HanXuLyToanVan, so an unset value reads as
        /// DateTime.MinValue rather than null. A check for a missing value has to compare against
        /// that.
        /// </summary>
        public DateTime GiaHanDen { get; set; }
        public DateTime? HanXuLy { get; set; }
        public DateTime? HanXuLyToanVan { get; set; }
        /// <summary>
        /// IsKetThuc and IsLienKetDuThao are ints, IsVanBanChiDao is a bool, and DaDoc, GanSao and
        /// Huy are strings, so each has to be tested in its own type.
        /// </summary>
        public int IsKetThuc { get; set; }
        public int IsLienKetDuThao { get; set; }
        public bool IsVanBanChiDao { get; set; }
        public DateTime LastUpdDate { get; set; }
        public string LoaiVanBan { get; set; }
        public string LoaiXuLy { get; set; }
        public string MaDoKhan { get; set; }
        public DateTime NgayChuyen { get; set; }
        public DateTime NgayDen { get; set; }
        public DateTime NgayVanBan { get; set; }
        public string NguoiChuyen { get; set; }
        public int NguoiChuyenID { get; set; }
        public int NguoiXuLyID { get; set; }
        public string NoiDungGiaHan { get; set; }
        public long NoiPhatHanhID { get; set; }
        public long NoiPhatHanhKhacID { get; set; }
        public long QuaTrinhID { get; set; }
        public string SoDen { get; set; }
        public int SoKyHieu { get; set; }
        public string SoVanBan { get; set; }
        public string TenDoKhan { get; set; }
        public string TenDoMat { get; set; }
        public string TenFile { get; set; }
        public string TenLoaiVanBan { get; set; }
        public string TenLoaiXuLy { get; set; }
        public string TenNoiPhatHanh { get; set; }
        public string TenNoiPhatHanhApp { get; set; }
        public string TenNoiPhatHanhKhac { get; set; }
        public string ThongTinXuLy { get; set; }
        public int TotalCount { get; set; }
        public string TrangThai { get; set; }
        public string TrichYeu { get; set; }
        public long VanBanDenID { get; set; }
        public long VanBanDiID { get; set; }
        public long VanBanGiaHanID { get; set; }
        public long VanBanID { get; set; }
        public string VanBanTraLoi { get; set; }
        /// <summary>
        /// Replacing the list goes through SetProperty. Adding to or removing from the existing
        /// List&lt;T&gt; raises no collection events of its own.
        /// </summary>
        public List<FileDinhKem> Lst_FileDinhKem
        {
            get => _Lst_FileDinhKem;
            set => SetProperty(ref _Lst_FileDinhKem, value);
        }
        public string method
        {
            get => _method;
            set => SetProperty(ref _method, value);
        }
        /// <summary>
        /// In this second group of fields, NgaySoan is non-nullable and reads as DateTime.MinValue
        /// when unset, while NgayPhatHanh may be null.
        /// </summary>
        public int BoSoID { get; set; }
        public int DonViSoanID { get; set; }
        public string HoTen { get; set; }
        public string Huy { get; set; }
        public int LoaiVanBanID { get; set; }
        public DateTime? NgayPhatHanh { get; set; }
        public DateTime NgaySoan { get; set; }
        public string NguoiKy { get; set; }
        public int NguoiSoanID { get; set; }
        public string SoBan { get; set; }
        public string SoPhatHanh { get; set; }
        public string TenDonVi { get; set; }
        public string TenNoiLuu { get; set; }
        public string TenNoiNhan { get; set; }
    }

}
