/*
 * Defines the list row and the detail view for PhanAnhHoSo records. The detail adds the PhuongID,
 * DuongID and LinhVucID keys, GPS strings, the after-processing report date, reply fields, a
 * decision-forwarding note, a like count and a QuanTam flag. Both types share the address,
 * content, BB and QD, contact, three URL and status fields.
 */
using System;

namespace AppDashBoard.Models.Main
{
    public class ThongKePhanAnhHoSo_List
    {
        /// <summary>
        /// Nullable, unlike PhanAnhHoSoID, and not present in the detail type.
        /// </summary>
        public long? STT { get; set; }
        public long PhanAnhHoSoID { get; set; }
        public string SoNha { get; set; }
        public string TenPhuong { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        /// <summary>
        /// Every timestamp in both types is a nullable DateTime, so each can be left null when
        /// absent.
        /// </summary>
        public DateTime? ThoiGianPhanAnh { get; set; }
        public string TenLinhVuc { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        public string SoBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string SoQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        /// <summary>
        /// Three fixed URL slots instead of a list, so a record carries at most three such links.
        /// </summary>
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string TenChuViPham { get; set; }
        /// <summary>
        /// TinhTrangID is a nullable int, and its name is held separately in TenTinhTrang.
        /// </summary>
        public int? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiChuyen { get; set; }
        public string NoiDungChuyen { get; set; }

    }

    /// <summary>
    /// Detail of one record. It has no STT but keeps the related IDs that the list row leaves out.
    /// </summary>
    public class ThongKePhanAnhHoSo_Detail
    {
        public long PhanAnhHoSoID { get; set; }
        public string SoNha { get; set; }
        public long? PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public long? DuongID { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public long? LinhVucID { get; set; }
        public string TenLinhVuc { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        public string SoBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string SoQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string TenChuViPham { get; set; }
        public int? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        /// <summary>
        /// The coordinates are strings, so any numeric use needs parsing first.
        /// </summary>
        public string GPS_lat { get; set; }
        public string GPS_lng { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public DateTime? NgayBaoCaoSauXL { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public string NoiDungChuyen { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NoiDungChuyenQuyetDinh { get; set; }
        public string NguoiChuyen { get; set; }
        /// <summary>
        /// Both are non-nullable, so every detail holds a count and a flag, which default to 0 and
        /// false when not set.
        /// </summary>
        public int SoLuotLike { get; set; }
        public bool QuanTam { get; set; }

    }
}
