/*
 * Declares notification kinds with explicit values 0 to 13, where None is 0; changing a number
 * changes how received values map to members.
 */
namespace AppDashBoard.Models
{
    public enum KeyNotification
    {
        None = 0,
        XLHS = 1,
        PADT = 2,
        PAHT = 3,
        PAHS = 4,
        PASXL = 5,
        DVDV = 6,
        GV = 7,
        PhanAnh_QLXD = 8,
        LapBienBan_QLXD = 9,
        ChuyenBienBan_QLXD = 10,
        PhanHoi_QLXD = 11,
        LapQuyetDinh_QLXD = 12,
        ThiHanhQuyetDinh_QLXD = 13
    }
}
