/*
 * Plain data shapes for a document detail payload, holding only auto-properties.
 * ChiTietVanBanModel is the root, with two VanBanModel_Di_Den slots, a TEPDINHKEM list and login
 * ids, and each VanBanModel_Di_Den can carry a DONVIHOIBAO list. Unassigned references stay null,
 * bools false and non-nullable DateTime members DateTime.MinValue, so consumers must check before
 * use.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.ButPhe
{
    /// <summary>
    /// One class backs both vbden and vbdi in ChiTietVanBanModel, and nothing inside tells the two
    /// uses apart, so readers must know which slot an instance came from.
    /// </summary>
    public class VanBanModel_Di_Den
    {
        public Nullable<long> BoSoID { get; set; }
        public Nullable<long> CapCoQuanID { get; set; }
        public string ChucVu { get; set; }
        /// <summary>
        /// Non-nullable, unlike most dates here: if never assigned it reads as DateTime.MinValue,
        /// so a null check cannot detect a missing value; NgayDen and NgaySoan behave the same.
        /// </summary>
        public System.DateTime CreatedDate { get; set; }
        public Nullable<int> CreatedUserID { get; set; }
        public Nullable<int> DoKhanID { get; set; }
        public Nullable<int> DoMatID { get; set; }
        public Nullable<long> DonViID { get; set; }
        public string GhiChu { get; set; }
        public Nullable<System.DateTime> HanXuLy { get; set; }
        /// <summary>
        /// A string, not a bool, so any flag test must compare text; the accepted values are not
        /// defined here.
        /// </summary>
        public string IsDeleted { get; set; }
        public bool IsHanCheXem { get; set; }
        public bool IsVanBanChiDao { get; set; }
        public string KetThuc { get; set; }
        public System.DateTime LastUpdDate { get; set; }
        public Nullable<int> LastUpdUserID { get; set; }
        public Nullable<int> LinhVucID { get; set; }
        public Nullable<int> LoaiVanBanID { get; set; }
        public System.DateTime NgayDen { get; set; }
        public Nullable<System.DateTime> NgayKetThuc { get; set; }
        public Nullable<System.DateTime> NgayVanBan { get; set; }
        public string NguoiKy { get; set; }
        public Nullable<int> NguoiNhanID { get; set; }
        public Nullable<int> NhomVanBanID { get; set; }
        public string NoiDungXuLy { get; set; }
        public Nullable<long> NoiPhatHanhID { get; set; }
        public Nullable<long> NoiPhatHanhKhacID { get; set; }
        public Nullable<long> PhongBanNhanID { get; set; }
        public string PhuongThucNhan { get; set; }
        public string SoDen { get; set; }
        public Nullable<int> SoKyHieu { get; set; }
        public string SoTo { get; set; }
        public string SoVanBan { get; set; }
        public string TenDonViPhatHanh { get; set; }
        public Nullable<int> TotalCount { get; set; }
        public string TrichYeu { get; set; }
        public Nullable<long> VanBanDenID { get; set; }
        public Nullable<long> VanBanDenQuaMangID { get; set; }
        public Nullable<long> VanBanDiID { get; set; }

        public Nullable<long> ChucVuNguoiKy { get; set; }
        /// <summary>
        /// Null until assigned, so callers iterating DonViHoiBao_Lst must guard against null as
        /// well as an empty list.
        /// </summary>
        public List<DONVIHOIBAO> DonViHoiBao_Lst { get; set; }
        public Nullable<long> DonViLuuTruID { get; set; }
        public Nullable<long> DonViSoanID { get; set; }
        public string Huy { get; set; }
        public bool IsChiDao { get; set; }
        public bool IsDongDau { get; set; }
        public bool IsTheoDoiHoiBao { get; set; }
        public Nullable<int> KyNhayID { get; set; }
        public string LogDongDau { get; set; }
        public string MaTaiLieu { get; set; }
        public Nullable<long> MotCuaID { get; set; }
        public Nullable<System.DateTime> NgayPhatHanh { get; set; }
        public System.DateTime NgaySoan { get; set; }
        public Nullable<int> NguoiKyID { get; set; }
        public Nullable<int> NguoiSoanID { get; set; }
        public Nullable<int> SoBan { get; set; }
        public string SoPhatHanh { get; set; }
        public string SoTuDong { get; set; }
        public string TenNoiNhan { get; set; }
        public string TrangThai { get; set; }
    }
    /// <summary>
    /// DonViID and VanBanID are non-nullable longs, so an absent id reads as 0 instead of null.
    /// </summary>
    public class DONVIHOIBAO
    {
        public long DonViID { get; set; }
        public string GhiChu { get; set; }
        public Nullable<System.DateTime> HanXuLy { get; set; }
        public string TenDonVi { get; set; }
        public long VanBanID { get; set; }
    }

    /// <summary>
    /// Root of the detail payload; loaiVanBan is a free string and nothing here enforces that it
    /// matches which of vbden or vbdi is filled.
    /// </summary>
    public class ChiTietVanBanModel
    {
        public string loaiVanBan { get; set; }
        public VanBanModel_Di_Den vbden { get; set; }
        public VanBanModel_Di_Den vbdi { get; set; }
        /// <summary>
        /// Null until assigned, and held beside the two VanBanModel_Di_Den instances rather than
        /// nested in either.
        /// </summary>
        public List<TEPDINHKEM> fileVB { get; set; }
        /// <summary>
        /// Login ids are long here, whereas ChiTietVanBan_ChiDao_Model stores its login ids as int.
        /// </summary>
        public long UserIDLogin { get; set; }
        public long DonViIDLogin { get; set; }
    }
    public class TEPDINHKEM
    {
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedUserID { get; set; }
        public string DanhSachNguoiKy { get; set; }
        public long DinhKemID { get; set; }
        public Nullable<long> DonViID { get; set; }
        public Nullable<int> DungLuong { get; set; }
        public string DuongDanFile { get; set; }
        public string FileID { get; set; }
        public string IsDeleted { get; set; }
        public Nullable<System.DateTime> LastUpdDate { get; set; }
        public Nullable<int> LastUpdUserID { get; set; }
        public string LoaiFile { get; set; }
        public string LoaiVanBan { get; set; }
        public Nullable<int> PhienBan { get; set; }
        public string TenFile { get; set; }
        /// <summary>
        /// Unlike the nullable TotalCount on VanBanModel_Di_Den, this is a plain int and defaults
        /// to 0.
        /// </summary>
        public int TotalCount { get; set; }
        public long VanBanID { get; set; }
    }
}
