/*
 * Data classes for statistics screens: filter params, list rows and per-unit summary counts. Seven
 * list-row types derive from DanhSachCacThongKe_Model and add their own fields, so every such row
 * shares the base set of dates, numbers and file lists. QuyetDinh_Lst_Result reaches that base
 * through ThongKeTTQuyetDinh_Result. ThongKeThongTinCongTrinhResult bundles a date range with six
 * per-unit lists built from four count types keyed by MaDonVi and TenDonVi. Unlike the other model
 * files, most params here carry DonViID as a string.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class ThongKeByMaDonVi_Param
    {
        public DateTime? DenNgay { get; set; }
        /// <summary>
        /// A string, unlike the int DonViID in the other model files, so a numeric unit id is sent
        /// as text, e.g. 5 as "5".
        /// </summary>
        public string DonViID { get; set; }
        public string KeySearch { get; set; }
        public string MaDonVi { get; set; }
        /// <summary>
        /// Separate from MaDonVi, so the unit being reported on can differ from the caller's own
        /// MaDonVi.
        /// </summary>
        public string MaDonViThongKe { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// A string filter here, whereas DanhSachCacThongKe_Model.TinhTrang is an int.
        /// </summary>
        public string TinhTrang { get; set; }
        public DateTime? TuNgay { get; set; }
        public int UserID { get; set; }
    }

    public class CongTrinhDaCapPhep_Param
    {
        public DateTime? DenNgay { get; set; }
        public string DonViID { get; set; }
        /// <summary>
        /// Plain bools that default to false, so these two fields have no way to express an unset
        /// value.
        /// </summary>
        public bool IsKhoiCong { get; set; }
        public bool IsViPham { get; set; }
        public string KeySearch { get; set; }
        public string MaDonVi { get; set; }
        public string MaDonViThongKe { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public string RoleName { get; set; }
        public DateTime? TuNgay { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>
    /// Adds GiayPhepXayDungID, SoLuotKiemTra and ThongTinKiemTraLast, the same three fields
    /// KiemTraViPham_LstSaiPhep_Result adds, so the two differ only by type.
    /// </summary>
    public class CongTrinhDaCapPhep_Result : DanhSachCacThongKe_Model
    {
        public long GiayPhepXayDungID { get; set; }
        public int SoLuotKiemTra { get; set; }
        public string ThongTinKiemTraLast { get; set; }
    }

    public class KiemTraViPham_Param
    {
        public DateTime? DenNgay { get; set; }
        public string DonViID { get; set; }
        public string KeySearch { get; set; }
        public string MaDonVi { get; set; }
        public string MaDonViThongKe { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public string RoleName { get; set; }
        public DateTime? TuNgay { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>
    /// Carries DuongID, MaPhuongXa, MaQuanHuyen and SoNha under the same names as
    /// LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param.
    /// </summary>
    public class KiemTraViPham_LstKhongPhep_Result : DanhSachCacThongKe_Model
    {
        public string SoNha { get; set; }
        public long DuongID { get; set; }
        public string TenDuong { get; set; }
        public string MaPhuongXa { get; set; }
        public string TenPhuongXa { get; set; }
        public string MaQuanHuyen { get; set; }
        public string TenQuanHuyen { get; set; }
        public int SoLuotKiemTra { get; set; }
        public int SoLuotPhanAnh { get; set; }
    }

    public class KiemTraViPham_LstSaiPhep_Result : DanhSachCacThongKe_Model
    {
        public long GiayPhepXayDungID { get; set; }
        public int SoLuotKiemTra { get; set; }
        public string ThongTinKiemTraLast { get; set; }
    }

    /// <summary>
    /// Same added fields as KiemTraViPham_LstKhongPhep_Result, plus ThongTinKiemTraLast.
    /// </summary>
    public class XayDungKhongPhep_LstCongTrinh_Result : DanhSachCacThongKe_Model
    {
        public string SoNha { get; set; }
        public long DuongID { get; set; }
        public string TenDuong { get; set; }
        public string MaPhuongXa { get; set; }
        public string TenPhuongXa { get; set; }
        public string MaQuanHuyen { get; set; }
        public string TenQuanHuyen { get; set; }
        public int SoLuotKiemTra { get; set; }
        public int SoLuotPhanAnh { get; set; }
        public string ThongTinKiemTraLast { get; set; }
    }

    /// <summary>Has the fields of ThongKeTTQuyetDinh_Result, whose record panel the decision list opens on a row.</summary>
    public class QuyetDinh_Lst_Result : ThongKeTTQuyetDinh_Result
    {
    }

    /// <summary>
    /// None of the six lists has an initializer, so each is null until set. XayDungKhongPheps and
    /// SuaChuaKhongDangKys share KhongDangKyByDonVi, and CapPhepXayDungs and DangKySuaChuas share
    /// CongTrinhDaCapPhepByDonVi, so an entry's meaning comes from the property holding it.
    /// </summary>
    public class ThongKeThongTinCongTrinhResult
    {
        public DateTime? DenNgay { get; set; }
        public DateTime? TuNgay { get; set; }
        public List<CongTrinhDaCapPhepByDonVi> CapPhepXayDungs { get; set; }
        public List<KiemTraTotalByDonVi> KiemTraViPhams { get; set; }
        public List<ThucHienQuyetDinhByDonVi> QuyetDinhs { get; set; }
        public List<KhongDangKyByDonVi> XayDungKhongPheps { get; set; }
        public List<KhongDangKyByDonVi> SuaChuaKhongDangKys { get; set; }
        public List<CongTrinhDaCapPhepByDonVi> DangKySuaChuas { get; set; }
    }

    public class Param_CongTrinh
    {
        public string DonViID { get; set; }
        /// <summary>
        /// IsCapPhep and IsQuyetDinh default to false, and LoaiKiemTra is a free string with no
        /// fixed set of values in this type.
        /// </summary>
        public bool IsCapPhep { get; set; }
        public bool IsQuyetDinh { get; set; }
        public string KeySearch { get; set; }
        public string LoaiKiemTra { get; set; }
        public string MaDonVi { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public string RoleName { get; set; }
        public int UserID { get; set; }
    }

    public class Param_NhacViec
    {
        public string DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaPhuongXa { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>
    /// ConHan, QuaHan and DangXL are separate int counts for one MaLoai; no total is stored, so
    /// none should be assumed from them.
    /// </summary>
    public class ThongKe_lstNhacViec
    {
        public int ConHan { get; set; }
        public string MaLoai { get; set; }
        public int QuaHan { get; set; }
        public string TenLoai { get; set; }
        public int DangXL { get; set; }
    }

    /// <summary>
    /// Base of the seven list-row types. A field a derived row does not use stays at its default:
    /// null for strings, nullable dates and lists, and 0 for ID, TinhTrang and STT.
    /// </summary>
    public class DanhSachCacThongKe_Model
    {
        public string DiaChi { get; set; }
        public long ID { get; set; }
        public string LoaiKT { get; set; }
        public DateTime? NgayKiemTra { get; set; }
        public string NoiDung { get; set; }
        /// <summary>
        /// An int here; ThongKeTTQuyetDinh_Result adds a separate TinhTrangID int, so an object of
        /// that type carries both.
        /// </summary>
        public int TinhTrang { get; set; }
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }
        public string DienTich { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public List<string> LstFileGiayPhep { get; set; }
        public List<string> LstFileBanVe { get; set; }
        public string TenDonViCap { get; set; }
        public string TenPhuong { get; set; }
        public List<string> LstFileBB { get; set; }
        public List<string> LstFileQD { get; set; }
        public List<string> LstFileThiHanhQD { get; set; }
        public DateTime? NgayQuyetDinh { get; set; }
        public string SoQuyetDinh { get; set; }
        public DateTime? NgayThiHanhQD { get; set; }
        /// <summary>
        /// A string here, unlike the long SoBienBan on the request models, and
        /// ThongKeTTQuyetDinh_Result adds SoBB beside it.
        /// </summary>
        public string SoBienBan { get; set; }
        public DateTime? NgayBienBan { get; set; }
        public string CanBoKiemTra { get; set; }
        public int STT { get; set; }
    }

    public class ThongKeKiemTraCongTrinh_Result : DanhSachCacThongKe_Model
    {
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string LoaiCongTrinh { get; set; }
    }

    public class ThongKeKiemTraViPham_Result : DanhSachCacThongKe_Model
    {
        public string ViTri { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public bool IsViPham { get; set; }
        public string NoiDungBienBan { get; set; }
        public string TenLoaiVP { get; set; }
    }

    public class ThongKeTTQuyetDinh_Result : DanhSachCacThongKe_Model
    {
        public string FileBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string SoBB { get; set; }
        public string SufixSoBB { get; set; }
        public string ThongTinBienBan { get; set; }
        public string SoQD { get; set; }
        public string SufixSoQD { get; set; }
        public string LoaiQD { get; set; }
        public string FileQD { get; set; }
        public string NoiDungXuLyQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileThiHanhQD { get; set; }
        public string NoiDungThiHanhQD { get; set; }
        public string TenDonVi { get; set; }
        public int TinhTrangID { get; set; }
    }

    /// <summary>
    /// Every count here is a string, so totals or comparisons need parsing first: compared as text,
    /// "12" sorts before "9".
    /// </summary>
    public class GiamSatDonVi
    {
        public string TenDonVi { get; set; }
        public string DaCapPhep { get; set; }
        public string DaKhoiCong { get; set; }
        public string DaKiemTra { get; set; }
        public string KhongPhep { get; set; }
        public string SaiPhep { get; set; }
        public string PhatHanhQD { get; set; }
        public string ThucHien { get; set; }
    }

    /// <summary>
    /// Unlike the other params in this file, it carries no UserID or DonViID; only MaDonVi and
    /// MaPhuong scope it.
    /// </summary>
    public class ThongKePhanAnh_Param
    {
        public bool IsChuaQD { get; set; }
        public bool IsConHan { get; set; }
        public string MaDonVi { get; set; }
        public string MaPhuong { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
    }

    /// <summary>
    /// KiemTraCTInt sits beside its ViPham and KhongViPham counts, and SuaChuaInt beside its two
    /// counts. Each is stored separately, so nothing keeps a total equal to the sum of its parts.
    /// </summary>
    public class CongTrinhDaCapPhepByDonVi
    {
        public string LoaiStr { get; set; }
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int KiemTraCTInt { get; set; }
        public int KiemTraCT_ViPhamInt { get; set; }
        public int KiemTraCT_KhongViPhamInt { get; set; }
        public int SuaChuaInt { get; set; }
        public int SuaChua_DungNoiDungInt { get; set; }
        public int SuaChua_KhongDungNoiDungInt { get; set; }
    }

    public class KiemTraTotalByDonVi
    {
        public string LoaiStr { get; set; }
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int KiemTraTotal_KhongPhepInt { get; set; }
        public int KiemTraTotal_SaiPhepInt { get; set; }
    }

    public class ThucHienQuyetDinhByDonVi
    {
        public string LoaiStr { get; set; }
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int ThucHienQDInt { get; set; }
        public int ChuaThucHienQDInt { get; set; }
    }

    /// <summary>
    /// One CountInt per unit, the element type of both XayDungKhongPheps and SuaChuaKhongDangKys.
    /// </summary>
    public class KhongDangKyByDonVi
    {
        public string LoaiStr { get; set; }
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int CountInt { get; set; }
    }

    /// <summary>
    /// List_CapPhep_ThongKe and List_KiemTra_ThongKe each hold only MaDonVi.
    /// </summary>
    public class List_CapPhep_ThongKe
    {
        public string MaDonVi { get; set; }
    }

    public class List_KiemTra_ThongKe
    {
        public string MaDonVi { get; set; }
    }
}
