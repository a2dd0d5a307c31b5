/*
 * Gives the QuaHanBB and ConhanBB counts for one LoaiViPhamID and its name, alongside a
 * userName_Active string.
 */
namespace AppDashBoard.Models.Main
{
    public class ThongKePhanAnhHoSo_LoaiVP
    {
        public long LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public int QuaHanBB { get; set; }
        public int ConhanBB { get; set; }
        public string userName_Active{ get; set; }
    }
}
