/*
 * Defines TraCuuHoSo, the result of a case lookup, with its steps as HoSo_QuaTrinh items. It also
 * defines LinhVucVanBanTP_MessagingCenter, which holds an ID, a name and an IsCheck flag.
 * TraCuuHoSo matches ThongKeLinhVucDoThi_List except for three points: its due and received dates
 * are nullable, it has no ngayHoanThanh, and its steps use a different type.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class TraCuuHoSo
    {
        public string soBienNhan { get; set; }
        public string diaChi { get; set; }
        public string diaChiTamTru { get; set; }
        public string idHoSo { get; set; }
        public DateTime? ngayHenTra { get; set; }
        public string ngayHenTraStr { get; set; }
        public string ngayHenTraView { get; set; }
        public DateTime? ngayNhan { get; set; }
        public string ngayNhanStr { get; set; }
        public string nguoiNhan { get; set; }
        public string nguoiNop { get; set; }
        public string nguoiNopView { get; set; }
        public int soNgayConLai { get; set; }
        public int soRecord { get; set; }
        public string tenHoSo { get; set; }
        public string thongTinLienLac { get; set; }
        public string trangThai { get; set; }
        public List<HoSo_QuaTrinh> quaTrinhGiaiQuyets { get; set; }
    }
    public class LinhVucVanBanTP_MessagingCenter
    {
        public long ID { get; set; }
        public string TenLinhVuc { get; set; }
        public bool IsCheck { get; set; }
    }

    /// <summary>
    /// Unlike ThongKeLinhVucDoThi_QuaTrinh, this step's completion date is nullable.
    /// </summary>
    public class HoSo_QuaTrinh
    {
        public string tenCongViec { get; set; }
        public DateTime? ngayHoanThanh { get; set; }
        public string nguoiNhan { get; set; }
        public string screenName { get; set; }
        public int soNgayHoanThanh { get; set; }
    }
}
