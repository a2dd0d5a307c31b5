/*
 * Data classes for listing works and reading their check history, in two branches. One branch is
 * keyed by GiayPhepXayDungID. The other is keyed by the location fields DuongID, MaPhuongXa,
 * MaQuanHuyen and SoNha, and its list row carries exactly those four keys, under the same names
 * its history param takes. Each history row's ThongTinKiemTraID carries over by name into
 * LichSuCongTrinh_GetThongTinKiemTra_Param. The two GetThongTinKiemTra result classes declare the
 * same seven properties but are separate types, so neither can be assigned to the other.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLstCongTrinh_Param
    {
        public int DonViID { get; set; }
        public bool IsKiemTraView { get; set; }
        public string KeySearch { get; set; }
        public string MaDonVi { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public long QuanHuyenID { get; set; }
        public int UserID { get; set; }
    }

    public class LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result
    {
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public string DiaChi { get; set; }
        /// <summary>
        /// Spelled Dientich, so under case-sensitive name binding it does not match DienTich in
        /// DanhSachCacThongKe_Model.
        /// </summary>
        public string Dientich { get; set; }
        public DateTime? NgayCap { get; set; }
        public List<string> LstFileGiayPhep { get; set; }
        public List<string> LstFileBanVe { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public long ID { get; set; }
        /// <summary>
        /// Counts default to 0, so a row whose count was never filled looks the same as one counted
        /// as zero.
        /// </summary>
        public int SoLuotPhanAnh { get; set; }
        public int SoLuotKiemTra { get; set; }
        public string ThongTinKiemTraLast { get; set; }
        public string TenDonViCap { get; set; }
        public string TenPhuong { get; set; }
    }

    public class LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result
    {
        public string DiaChi { get; set; }
        public long DuongID { get; set; }
        public string MaPhuongXa { get; set; }
        public string MaQuanHuyen { get; set; }
        public int SoLuotPhanAnh { get; set; }
        public string SoNha { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuongXa { get; set; }
        public string TenQuanHuyen { get; set; }
        public int SoLuotKiemTra { get; set; }
        public string TenTinhTrang { get; set; }
    }

    public class LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param
    {
        public int DonViID { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string MaDonVi { get; set; }
        public int UserID { get; set; }
    }

    public class LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param
    {
        public int DonViID { get; set; }
        public long DuongID { get; set; }
        public string MaDonVi { get; set; }
        public string MaPhuongXa { get; set; }
        public string MaQuanHuyen { get; set; }
        /// <summary>
        /// These are the only locating keys in this param, and their names match
        /// LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result, so copying needs no renaming.
        /// </summary>
        public string SoNha { get; set; }
        public int UserID { get; set; }
    }

    public class LichSuCongTrinh_GetLichSuKiemTra_Result
    {
        public long ThongTinKiemTraID { get; set; }
        public long ViPhamID { get; set; }
        public int STT { get; set; }
        public DateTime? NgayKiemTra { get; set; }
        public string TinhTrang { get; set; }
        /// <summary>
        /// Defaults to false, so a row whose flag was never set reads as not flagged.
        /// </summary>
        public bool IsViPham { get; set; }
    }

    public class LichSuCongTrinh_GetThongTinKiemTra_Param
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        /// <summary>
        /// Named QL_ViPhamXayDungID here but ViPhamID on the history row, so the value must be
        /// mapped by hand when building this param.
        /// </summary>
        public long QL_ViPhamXayDungID { get; set; }
        public long ThongTinKiemTraID { get; set; }
        public int UserID { get; set; }
    }

    public class LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result
    {
        public string CanBoKiemTra { get; set; }
        /// <summary>
        /// FileBB is one string and LstFileBB a list of strings; both are set independently and
        /// nothing here keeps them in step.
        /// </summary>
        public string FileBB { get; set; }
        public List<string> LstFileBB { get; set; }
        public DateTime? NgayKiemTraDuKien { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string SoBB { get; set; }
    }

    public class LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result
    {
        public string CanBoKiemTra { get; set; }
        public string FileBB { get; set; }
        public List<string> LstFileBB { get; set; }
        public DateTime? NgayKiemTraDuKien { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string SoBB { get; set; }
    }

    public class LichSuCongTrinh_GetListQuyetDinh_Param
    {
    }

    public class LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result
    {
    }
}
