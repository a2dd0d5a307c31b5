/*
 * Holds a user row with the same seventeen properties as LstNguoiDung_Model. It is a plain class
 * with no base type, no check flag and no NameSort, so nothing in it runs code when set.
 */
namespace AppDashBoard.Models.ButPhe
{
    public class NguoiDung_ByDonViPhongBan_Model
    {
        public int ChucVuID { get; set; }
        public string ChuyenVienTongHop { get; set; }
        public string HoTen { get; set; }
        public long ID { get; set; }
        public string LanhDaoDonVi { get; set; }
        public string LanhDaoPhongBan { get; set; }
        public int NguoiDungID { get; set; }
        public string NguoiKy { get; set; }
        public string NguoiNhanMacDinh { get; set; }
        public long PhongBanID { get; set; }
        public string TenChucVu { get; set; }
        public string TenPhongBan { get; set; }
        public int TotalCount { get; set; }
        public string UserName { get; set; }
        public string VanThuDonVi { get; set; }
        public string VanThuPhongBan { get; set; }
        public string XemToanBoVanBan { get; set; }
    }
}
