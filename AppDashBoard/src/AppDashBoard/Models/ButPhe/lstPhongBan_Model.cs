/*
 * Plain unit row whose IDs are longs except Cap and NguoiDungID, which are ints. It has no base
 * class and no setter logic.
 */
namespace AppDashBoard.Models.ButPhe
{
    public class LstPhongBan_Model
    {
        public int Cap { get; set; }
        public long CapDonViID { get; set; }
        public long DonViCapChaID { get; set; }
        public long DonViID { get; set; }
        public long LoaiDonViID { get; set; }
        public string MaDonVi { get; set; }
        public int NguoiDungID { get; set; }
        public long PhongBanID { get; set; }
        public string TenDonVi { get; set; }
        public string TenVietTat { get; set; }
    }
}
