namespace ShareXayDung.Enums
{
    /// <summary>
    /// Construction roles; compared by name with ConfigUtils.GetRoleNameXayDung().
    /// </summary>
    public enum UserRole
    {
        gddcongtrinh_admin,
        CanBoGDDCQuanHuyen,
        CanBoGDDC_CoQuanQuanTriDuAn,
        CanBoGDDCPhuongXa,
        Admin,
        LanhDao,
        LanhDaoQuan,
        CanBoXa,
    }

    /// <summary>
    /// Screen a construction push opens the report detail in. The app's route passes the push key's
    /// name (AppDashBoard.Models.KeyNotification), so each key stands here as another name of the
    /// screen it opens: a new or transferred report or a reply is handled, a record goes on to a
    /// decision, a decision is only shown.
    /// </summary>
    public enum NotificationType
    {
        Screen010101 = 1,
        Screen010201 = 2,
        Screen010301 = 3,
        Screen010401 = 4,
        Screen010501 = 5,

        PhanAnh_QLXD = Screen010101,
        ChuyenBienBan_QLXD = Screen010201,
        PhanHoi_QLXD = Screen010301,
        LapBienBan_QLXD = Screen010401,
        LapQuyetDinh_QLXD = Screen010501,
        ThiHanhQuyetDinh_QLXD = Screen010501,
    }

    /// <summary>
    /// Report status as the server's TinhTrangID.
    /// </summary>
    public enum TinhTrangBaoCao
    {
        Prepare = 1,
        Handling = 2,
        WaitingForApproval = 3,
        Reject = 4,
        Complete = 9,
    }

    /// <summary>
    /// Violation type codes (MaLoaiViPham).
    /// </summary>
    public static class LoaiViPhamXayDung
    {
        public const string XayDungKhongPhep = "XDKP";
        public const string XayDungSaiPhep = "XDSP";
    }
}
