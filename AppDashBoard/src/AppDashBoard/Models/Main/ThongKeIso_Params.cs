/*
 * Defines the ISO statistics models, from totals down to a single case. ThongKeNVIso_Tong and
 * ThongKeIso_Tong carry conHan and quaHan counts per field and unit, and ThongKeIso_ThuTuc gives
 * the same counts per procedure type. ThongKeIso_List holds case rows, and ThongKeIso_Detail pairs
 * one case's Details_Iso with its ListQuyTrinhs steps. Iso_QuaTrinh records one completed step.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class Iso_QuaTrinh
    {
        public DateTime ngayHoanThanh { get; set; }
        /// <summary>
        /// A separate flag sits beside ngayHoanThanh because that member is a non-nullable DateTime
        /// and so always holds some value.
        /// </summary>
        public bool ngayHoanThanhSpecified { get; set; }
        public string nguoiNhan { get; set; }
        public string screenName { get; set; }
        public int soNgayHoanThanh { get; set; }
        public string tenCongViec { get; set; }
    }

    /// <summary>
    /// The counts here are spelled ConHan and QuaHan, but conHan and quaHan in ThongKeIso_Tong, so
    /// the two types share no member names for them.
    /// </summary>
    public class ThongKeNVIso_Tong
    {
        public long linhVucID { get; set; }
        public int ConHan { get; set; }
        public int QuaHan { get; set; }
        public long donViID { get; set; }
        public string tenLinhVuc { get; set; }
    }

    public class ThongKeIso_Tong
    {
        public long linhVucId { get; set; }
        public int conHan { get; set; }
        public int quaHan { get; set; }
        public long donViID { get; set; }
        public long phongBanID { get; set; }
        public string tenDonVi { get; set; }
        public string maLinhVuc { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenPhongBan { get; set; }
        public string tenThuTuc { get; set; }
    }

    /// <summary>
    /// loaiHoSoId is an int while linhVucID is a long, so the two IDs have different ranges.
    /// </summary>
    public class ThongKeIso_ThuTuc
    {
        public int loaiHoSoId { get; set; }
        public string maLoaiHoSo { get; set; }
        public long linhVucID { get; set; }
        public int conHan { get; set; }
        public int quaHan { get; set; }
        public string tenloaiHoSo { get; set; }
    }

    public class ThongKeIso_List
    {
        public string diaChi { get; set; }
        public long hoSoID { get; set; }
        public string hoTen { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayHoanTatHoSo { get; set; }
        public string ngayNhan { get; set; }
        public string nguoiXuLy { get; set; }
        public string soBienNhan { get; set; }
        public int soNgayQuaHan { get; set; }
        public string tenThuTuc { get; set; }
        public string tenTinhTrang { get; set; }
        /// <summary>
        /// totalRecords is a string repeated on each row, not held on a wrapper, while soNgayQuaHan
        /// is an int.
        /// </summary>
        public string totalRecords { get; set; }
    }

    public class ThongKeIso_Detail
    {
        public Details_Iso thongTinHoSo { get; set; }
        public List<ListQuyTrinhs> listQuyTrinhs { get; set; }

    }

    /// <summary>
    /// Every ID here is a nullable long. The due and received dates appear both as nullable
    /// DateTime values and as the preformatted strings ngayHenTra_str and ngayNhan_str.
    /// </summary>
    public class Details_Iso
    {
        public long? hoSoID { get; set; }
        public long? donViNhanID { get; set; }
        public string diaChiDangKy { get; set; }
        public string dungOrTre { get; set; }
        public long? linhVucID { get; set; }
        public string maTraCuu { get; set; }
        public string ngayBaoCao { get; set; }
        public DateTime? ngayHenTra { get; set; }
        public string ngayHenTra_str { get; set; }
        public string ngayHoanTatHoSo { get; set; }
        public string ngayHoanTatHoSoExcel { get; set; }
        public DateTime? ngayNhan { get; set; }
        public string ngayNhan_str { get; set; }
        public string ngayThucTra { get; set; }
        public string nguoiDungTenHoSo { get; set; }
        public string noiDungKhac { get; set; }
        public string soBienNhan { get; set; }
        public string soVanBan { get; set; }
        public string tenDonVi { get; set; }
        public string tenThuTuc { get; set; }
        public string tenLinhVuc { get; set; }
        public string thongTinLienLac { get; set; }
        public string tenTinhTrang { get; set; }
        public string tinhTrangHoSo { get; set; }
        public string trichYeu { get; set; }
    }
    /// <summary>
    /// One processing step in which every member, including the day counts and the handler ID, is a
    /// string.
    /// </summary>
    public class ListQuyTrinhs
    {
        public string tenBuoc { get; set; }
        public string tenBuocHienThi { get; set; }
        public string tenDangNhap { get; set; }
        public string thoiGianThucHien { get; set; }
        public string soNgayXuLy { get; set; }
        public string soNgayConLai { get; set; }
        public string nguoiXuLyId { get; set; }
        public string nguoiXuLy { get; set; }
        public string ngayXuLy { get; set; }
        public string ngayNhanXuLy { get; set; }
    }
}
