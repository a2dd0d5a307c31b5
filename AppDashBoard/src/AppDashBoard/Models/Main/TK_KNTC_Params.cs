/*
 * Shapes the KNTC statistics. It covers per-department totals split into overdue and on-time
 * counts, per-LoaiDon reminder counts, a case list wrapped in MapKNTC, and a case detail that adds
 * its steps as QuaTrinhKNTC items. Every date in these types is a string.
 */
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class TK_KNTC_Tong
    {
        /// <summary>
        /// Computed on each read and never stored. For example, 3 in chuaXuLyDungHan plus 5 in
        /// chuaXuLyTreHan gives 8. The addition runs on the two int values before the result
        /// becomes long, and the string daXuLy takes no part in it.
        /// </summary>
        public long tongSo => chuaXuLyDungHan + chuaXuLyTreHan;
        public long phongBanId { get; set; }
        public int chuaXuLyTreHan { get; set; }
        public int chuaXuLyDungHan { get; set; }
        public string daXuLy { get; set; }
        public string tenPhongBan { get; set; }
    }

    /// <summary>
    /// Holds the reminder counts for one loaiDonID, split into CGQ_TrongHan and CGQ_TreHan, with no
    /// computed total.
    /// </summary>
    public class NhacViec_KNTC_Tong
    {
        public long loaiDonID { get; set; }
        public int CGQ_TrongHan { get; set; }
        public int CGQ_TreHan { get; set; }
        public string TenLoaiDon { get; set; }
    }

    public class ThongKeKNTC
    {
        public string DonThuID { get; set; }
        public string SoBienNhan { get; set; }
        public string HoTen { get; set; }
        public string TrichYeu { get; set; }
        public string NgayNhan { get; set; }
        public string NgayHenTra { get; set; }
        public string NgayHoanThanh { get; set; }
        public string TenTrangThai { get; set; }
        public string TenLoaiDon { get; set; }
        public string TenLoaiViec { get; set; }
        public string PhongTiepNhan { get; set; }
    }
    public class MapKNTC
    {
        public List<ThongKeKNTC> listStatisticDept { get; set; }
    }
    /// <summary>
    /// Has the same fields as ThongKeKNTC plus listQuaTrinh, the steps of one case, but the two are
    /// separate types with no shared base.
    /// </summary>
    public class ThongKeKNTC_Detail
    {
        public List<QuaTrinhKNTC> listQuaTrinh { get; set; }
        public string DonThuID { get; set; }
        public string SoBienNhan { get; set; }
        public string HoTen { get; set; }
        public string TrichYeu { get; set; }
        public string NgayNhan { get; set; }
        public string NgayHenTra { get; set; }
        public string NgayHoanThanh { get; set; }
        public string TenTrangThai { get; set; }
        public string TenLoaiDon { get; set; }
        public string TenLoaiViec { get; set; }
        public string PhongTiepNhan { get; set; }

    }
    public class QuaTrinhKNTC
    {
        public string TenBuoc { get; set; }
        public string NguoiXuLy { get; set; }
        public string NguoiGui { get; set; }
        public string NgayNhan { get; set; }
        public string NgayXuLy { get; set; }
    }
}
