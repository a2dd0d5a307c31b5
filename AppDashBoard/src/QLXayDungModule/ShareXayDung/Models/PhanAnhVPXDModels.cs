/*
 * Data classes for searching records, showing one in detail, and listing records either by
 * GiayPhepXayDungID or by location fields. PhanAnhVPXD_TraCuu_Param filters a paged search, paired
 * by name with PhanAnhVPXD_TraCuu_Result rows. PhanAnhVPXD_ChiTiet_Result holds one record and
 * nests a list of PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result, the result type named for the
 * PhanAnhID-keyed param, and each of those nests TapTinModel name-and-URL pairs. Every request
 * type here carries DonViID, MaDonVi and UserID. Dates of the later steps are nullable, while
 * ThoiGianPhanAnh is not.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class PhanAnhVPXD_TraCuu_Param
    {
        /// <summary>
        /// Both ends of the range are nullable, so either can be passed as null independently of
        /// the other.
        /// </summary>
        public DateTime? DenNgay { get; set; }
        public int DonViID { get; set; }
        public string KeySearch { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public long QuanHuyenID { get; set; }
        /// <summary>
        /// A string here but an int on the result rows, so a filter value must be sent as text,
        /// e.g. 3 as "3".
        /// </summary>
        public string TinhTrangID { get; set; }
        public DateTime? TuNgay { get; set; }
        public int UserID { get; set; }
    }

    public class PhanAnhVPXD_TraCuu_Result
    {
        public string FileBB { get; set; }
        public string FileQD { get; set; }
        public string FileXLTaiCho { get; set; }
        public long ID { get; set; }
        /// <summary>
        /// Rows carry both the single UrlFilePhanAnh string and this list; nothing in the type
        /// keeps the two consistent.
        /// </summary>
        public List<string> ListURLFilePhanAnh { get; set; }
        public string LoaiQD { get; set; }
        public string MaLoaiViPham { get; set; }
        public DateTime? NgayChuyenBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public DateTime? NgayPhanHoi { get; set; }
        public DateTime? NgayXLTaiCho { get; set; }
        public DateTime? NgayXLTinRac { get; set; }
        public string NguoiChuyenBB { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NguoiXLTaiCho { get; set; }
        public string NguoiXLTinRac { get; set; }
        public string NguoiXuLyBB { get; set; }
        public string NoiDungChuyenBB { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string NoiDungXLTaiCho { get; set; }
        public string NoiDungXLTinRac { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string NoiDungXuLyQD { get; set; }
        /// <summary>
        /// Nullable, unlike the other long ids here, so a row with no decision carries null rather
        /// than 0.
        /// </summary>
        public long? QuyetDinhID { get; set; }
        public string SoBB { get; set; }
        public string SoQD { get; set; }
        public string SufixSoBB { get; set; }
        public string SufixSoQD { get; set; }
        public string TenLoaiViPham { get; set; }
        public string TenTinhTrang { get; set; }
        /// <summary>
        /// Not nullable: if never set it reads as DateTime.MinValue, and a consumer cannot tell an
        /// absent value from that date.
        /// </summary>
        public DateTime ThoiGianPhanAnh { get; set; }
        public string ThongTinNguoiPhanAnh { get; set; }
        public int TinhTrangID { get; set; }
        public string UrlFilePhanAnh { get; set; }
        public string ViTri { get; set; }
        public DateTime? NgayThiHanhQD { get; set; }
        public string FileThiHanhQD { get; set; }
        public string NoiDungThiHanhQD { get; set; }
        /// <summary>
        /// NgayLapQD and NgayLapQuyetDinh are both declared on this row as separate properties, and
        /// each is filled on its own.
        /// </summary>
        public DateTime? NgayLapQuyetDinh { get; set; }
        public int STT { get; set; }
    }

    public class PhanAnhVPXD_ChiTiet_Result
    {
        public string ChuDauTu { get; set; }
        public string DiaChi { get; set; }
        public long DuongID { get; set; }
        public string FileBB { get; set; }
        public string FileXLTaiCho { get; set; }
        public double? GPS_Lat { get; set; }
        public double? GPS_Lng { get; set; }
        /// <summary>
        /// A non-nullable long, so it is 0 when the filling code does not set it.
        /// </summary>
        public long GiayPhepXayDungID { get; set; }
        public long ID { get; set; }
        /// <summary>
        /// Holds each decision as a full PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result, so one
        /// detail object can carry several decisions. It is null unless set.
        /// </summary>
        public List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result> ListThongTinQuyetDinh { get; set; }
        public List<string> ListURLFilePhanAnh { get; set; }
        public string MaLoaiViPham { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayChuyenBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public DateTime? NgayPhanHoi { get; set; }
        public DateTime? NgayXLTaiCho { get; set; }
        public DateTime? NgayXLTinRac { get; set; }
        public string NguoiChuyenBB { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NguoiXLTaiCho { get; set; }
        public string NguoiXLTinRac { get; set; }
        public string NguoiXuLyBB { get; set; }
        public string NoiDungChuyenBB { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string NoiDungXLTaiCho { get; set; }
        public string NoiDungXLTinRac { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string SoBB { get; set; }
        public string SoGiayPhep { get; set; }
        public string SoNha { get; set; }
        public string SufixSoBB { get; set; }
        public string TenDuong { get; set; }
        public string TenLoaiViPham { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        public string TenTinhTrang { get; set; }
        public DateTime ThoiGianPhanAnh { get; set; }
        public string ThongTinNguoiPhanAnh { get; set; }
        public int TinhTrangID { get; set; }
        /// <summary>
        /// ToKhom appears on this detail type and on the LapBienBan and XuLyTaiCho request types,
        /// but not on the search rows.
        /// </summary>
        public string ToKhom { get; set; }
        public string UrlFilePhanAnh { get; set; }
        public string ViTri { get; set; }
    }

    public class PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public long PhanAnhID { get; set; }
        public int UserID { get; set; }
    }

    public class PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result
    {
        /// <summary>
        /// FileQD is a single string while ListFileQDs holds TapTinModel pairs; FileThiHanhQD and
        /// ListFileThiHanhQDs are split the same way.
        /// </summary>
        public string FileQD { get; set; }
        public string FileThiHanhQD { get; set; }
        public int IndexItem { get; set; }
        public bool IsLineBottom { get; set; }
        public List<TapTinModel> ListFileQDs { get; set; }
        public List<TapTinModel> ListFileThiHanhQDs { get; set; }
        public string LoaiQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public DateTime? NgayThiHanhQD { get; set; }
        public string NoiDungXuLyQD { get; set; }
        public string SoQD { get; set; }
        public string SufixSoQD { get; set; }
        public string NoiDungThiHanhQD { get; set; }
    }

    public class PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param
    {
        public int DonViID { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string MaDonVi { get; set; }
        public int UserID { get; set; }
    }

    public class PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param
    {
        public int DonViID { get; set; }
        public long DuongID { get; set; }
        public string MaDonVi { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        /// <summary>
        /// The keys are named MaPhuong and MaQuan here, while
        /// LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result names them MaPhuongXa and MaQuanHuyen,
        /// so copying between the two needs explicit mapping.
        /// </summary>
        public string SoNha { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>
    /// Pairs a display name with a URL, both plain strings with no validation in this type.
    /// </summary>
    public class TapTinModel
    {
        public string NameFile { get; set; }
        public string UrlFile { get; set; }
    }
}
