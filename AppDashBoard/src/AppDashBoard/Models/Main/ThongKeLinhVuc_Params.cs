/*
 * Defines the ThongKeLinhVucDoThi models: a total split by user and by loai, a case row with its
 * history, and a case detail. The user and loai entries share the members id, ma, ten, conHan,
 * quaHan and tongSo. Both the list and the detail types nest ThongKeLinhVucDoThi_QuaTrinh steps.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class ThongKeLinhVucDoThi_Tong
    {
        public List<ThongKeLinhVucDoThi_User> user { get; set; }
        public List<ThongKeLinhVucDoThi_Loai> loai { get; set; }
    }

    /// <summary>
    /// tongSo is stored here, not computed from conHan and quaHan as the total in TK_KNTC_Tong is.
    /// </summary>
    public class ThongKeLinhVucDoThi_Loai
    {
        public long id { get; set; }
        public string ma { get; set; }
        public string ten { get; set; }
        public int conHan { get; set; }
        public int quaHan { get; set; }
        public int tongSo { get; set; }
    }

    public class ThongKeLinhVucDoThi_User
    {
        public long id { get; set; }
        public string ma { get; set; }
        public string ten { get; set; }
        public int conHan { get; set; }
        public int quaHan { get; set; }
        public int tongSo { get; set; }
    }

    /// <summary>
    /// Each date is a non-nullable DateTime. The due and received dates also come as strings, while
    /// ngayHoanThanh has no string form.
    /// </summary>
    public class ThongKeLinhVucDoThi_List
    {
        public string diaChi { get; set; }
        public string diaChiTamTru { get; set; }
        public string idHoSo { get; set; }
        public DateTime ngayHenTra { get; set; }
        public string ngayHenTraStr { get; set; }
        public string ngayHenTraView { get; set; }
        public DateTime ngayHoanThanh { get; set; }
        public DateTime ngayNhan { get; set; }
        public string ngayNhanStr { get; set; }
        public string nguoiNhan { get; set; }
        public string nguoiNop { get; set; }
        public string nguoiNopView { get; set; }
        public List<ThongKeLinhVucDoThi_QuaTrinh> quaTrinhGiaiQuyets { get; set; }
        public string soBienNhan { get; set; }
        /// <summary>
        /// soNgayConLai and soRecord are ints here, unlike the string day counts in DanhSachHoSo.
        /// </summary>
        public int soNgayConLai { get; set; }
        public int soRecord { get; set; }
        public string tenHoSo { get; set; }
        public string thongTinLienLac { get; set; }
        public string trangThai { get; set; }
    }

    /// <summary>
    /// Has the same members as Iso_QuaTrinh, minus the ngayHoanThanhSpecified flag.
    /// </summary>
    public class ThongKeLinhVucDoThi_QuaTrinh
    {
        public DateTime ngayHoanThanh { get; set; }
        public string nguoiNhan { get; set; }
        public string screenName { get; set; }
        public int soNgayHoanThanh { get; set; }
        public string tenCongViec { get; set; }
    }

    /// <summary>
    /// Has the same members and types as ThongKeLinhVucDoThi_List. The two are separate types with
    /// no shared base, so a change to one does not carry over to the other.
    /// </summary>
    public class ThongKeLinhVucDoThi_Detail
    {
        public string diaChi { get; set; }
        public string diaChiTamTru { get; set; }
        public string idHoSo { get; set; }
        public DateTime ngayHenTra { get; set; }
        public string ngayHenTraStr { get; set; }
        public string ngayHenTraView { get; set; }
        public DateTime ngayHoanThanh { get; set; }
        public DateTime ngayNhan { get; set; }
        public string ngayNhanStr { get; set; }
        public string nguoiNhan { get; set; }
        public string nguoiNop { get; set; }
        public string nguoiNopView { get; set; }
        public List<ThongKeLinhVucDoThi_QuaTrinh> quaTrinhGiaiQuyets { get; set; }
        public string soBienNhan { get; set; }
        public int soNgayConLai { get; set; }
        public int soRecord { get; set; }
        public string tenHoSo { get; set; }
        public string thongTinLienLac { get; set; }
        public string trangThai { get; set; }
    }
}
