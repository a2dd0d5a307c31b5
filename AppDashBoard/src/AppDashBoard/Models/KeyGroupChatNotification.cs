/*
 * Declares chat group kinds with explicit values 0 to 15, where None is 0. Reordering the members
 * keeps their numbers, but changing a number changes how stored or received values map to members.
 */
namespace AppDashBoard.Models
{
    public enum KeyGroupChatNotification
    {
        None = 0,
        ChatCongViec = 1,
        ChatNhom = 2,
        ChatHoSo = 3,
        ChatTinNong = 4,
        ChatVPTT = 5,
        ChatCaNhan = 6,
        ChatTrinhBaoNguoiMatTich = 7,
        ChatTrinhBaoVatMatTich = 8,
        ChatBaoTinTruyNa = 9,
        ChatBaoTinNguoiMatTich = 10,
        ChatBaoTinVatMatTich = 11,
        ChatPhanAnhHoSo = 12,
        ChatKhieuNaiToCao = 13,
        ChatDatDai = 14,
        ChatChiTieuNhiemVu = 15
    }
}
