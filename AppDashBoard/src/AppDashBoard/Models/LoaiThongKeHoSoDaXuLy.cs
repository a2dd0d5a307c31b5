/*
 * Declares four statistics groupings numbered implicitly from 0, so reordering the members changes
 * their numbers.
 */
namespace AppDashBoard.Models
{
    public enum LoaiThongKeHoSoDaXuLy
    {
        ThongKeTheoCap,
        ThongKeTheoPhongBan,
        ThongKeTheoLinhVuc,
        ThongKeTheoLoaiHoSo
    }
}
