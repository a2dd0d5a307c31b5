/*
 * Request classes for the actions on one record. Each one identifies the record by ViPhamXayDungID
 * and carries CanBoXuLy, TenCanBoXuLy, DonViID, MaDonVi, MaLoaiViPham and UserID. LapBienBan and
 * XuLyTaiCho also carry the full location, licence and reporter details. PhanHoi and TinRac have
 * identical properties, a date and content, and ChuyenBienBan adds DonViXuLyID to those.
 * LapQuyetDinh packs its details into one string, and ThiHanhQuyetDinh names a QuyetDinhID.
 * ThongTinXuLyQD_Param and ThuaDat carry no user or unit fields.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class XuLy_PhanAnhVPXD_LapBienBan_Param
    {
        public string CanBoXuLy { get; set; }
        public string ChuDauTu { get; set; }
        public string DiaChiXayDung { get; set; }
        public int DonViID { get; set; }
        public long DuongID { get; set; }
        public double? GPS_Lat { get; set; }
        public double? GPS_Lng { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public bool IsViPham { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayViPham { get; set; }
        /// <summary>
        /// Not nullable here, while XuLyTaiCho and the later steps use DateTime?, so an unset value
        /// arrives as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime NgayXuLy { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungXuLy { get; set; }
        /// <summary>
        /// A long number with its text part in Sufix; the result rows expose these as the strings
        /// SoBB and SufixSoBB.
        /// </summary>
        public long SoBienBan { get; set; }
        public string SoGiayPhep { get; set; }
        public string SoNha { get; set; }
        /// <summary>
        /// A single string. ThuaDat below is a separate typed shape with long SoTo and SoThua,
        /// while the licence rows hold SoTo and SoThua as strings.
        /// </summary>
        public string StrThuaDats { get; set; }
        public string Sufix { get; set; }
        public string TenCanBoXuLy { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        /// <summary>
        /// The attachment field is named differently on each step type (TepDinhKemBienBan,
        /// TepDinhKemXuLy, TepDinhKemQuyetDinh), so code that reads attachments must handle each
        /// name.
        /// </summary>
        public string TepDinhKemBienBan { get; set; }
        public string ThanhPhanKiemTra { get; set; }
        public string ThongTinNguoiPhanAnh { get; set; }
        public string ToKhom { get; set; }
        public string UrlFilePhanAnh { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_XuLyTaiCho_Param
    {
        public string CanBoXuLy { get; set; }
        public string ChuDauTu { get; set; }
        public string DiaChiXayDung { get; set; }
        public int DonViID { get; set; }
        public long DuongID { get; set; }
        public double? GPS_Lat { get; set; }
        public double? GPS_Lng { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayViPham { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungXuLy { get; set; }
        public string SoGiayPhep { get; set; }
        public string SoNha { get; set; }
        public string TenCanBoXuLy { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        public string TepDinhKemXuLy { get; set; }
        public string ThongTinNguoiPhanAnh { get; set; }
        public string ToKhom { get; set; }
        public string UrlFilePhanAnh { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
        public bool IsViPham { get; set; }
    }

    public class XuLy_PhanAnhVPXD_ChuyenBienBan_Param
    {
        public string CanBoXuLy { get; set; }
        public int DonViID { get; set; }
        /// <summary>
        /// A long, while DonViID on the same object is an int.
        /// </summary>
        public long DonViXuLyID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenCanBoXuLy { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_PhanHoi_Param
    {
        public string CanBoXuLy { get; set; }
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenCanBoXuLy { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
    }

    /// <summary>
    /// Same properties as XuLy_PhanAnhVPXD_PhanHoi_Param, but a distinct type, so one cannot be
    /// passed where the other is expected.
    /// </summary>
    public class XuLy_PhanAnhVPXD_TinRac_Param
    {
        public string CanBoXuLy { get; set; }
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenCanBoXuLy { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_LapQuyetDinh_Param
    {
        public string CanBoXuLy { get; set; }
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public long QuyetDinhID { get; set; }
        /// <summary>
        /// The decision details arrive as one string rather than a typed list; this type does not
        /// define that string's format.
        /// </summary>
        public string StrThongTinXuLyQD { get; set; }
        public string TenCanBoXuLy { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
    }

    public class ThongTinXuLyQD_Param
    {
        public long LoaiQuyetDinhID { get; set; }
        public string MaLoaiQuyetDinh { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        /// <summary>
        /// An int, while SoBienBan on the record requests is a long; SufixSoQuyetDinh holds the
        /// text part separately.
        /// </summary>
        public int SoQuyetDinh { get; set; }
        public string SufixSoQuyetDinh { get; set; }
        public string TenLoaiQuyetDinh { get; set; }
        public string TepDinhKemQuyetDinh { get; set; }
    }

    public class XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param
    {
        public string CanBoXuLy { get; set; }
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public DateTime? NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        /// <summary>
        /// A plain long, so leaving it out sends 0.
        /// </summary>
        public long QuyetDinhID { get; set; }
        public string TenCanBoXuLy { get; set; }
        public int UserID { get; set; }
        public long ViPhamXayDungID { get; set; }
        public string TepDinhKemXuLy { get; set; }
    }

    public class ThuaDat
    {
        public string MaLoaiViPham { get; set; }
        /// <summary>
        /// Typed as long here, while the licence rows hold SoTo and SoThua as strings, so a value
        /// taken from a row must parse as a number before it fits.
        /// </summary>
        public long SoThua { get; set; }
        public long SoTo { get; set; }
        public string DienTich { get; set; }
    }
}
