namespace AppDashBoard.Extensions
{
    /// <summary>
    /// Status ids of an on-site report (ChiTietPAHoSo). 14 (assigned) and 15 (handled) are the ids the
    /// report list cells test; the others follow the colour groups of the same ids in ChiTietVPTTView.
    /// </summary>
    public enum TrangThaiXuLyPAHienTruong : long
    {
        TT_DAGUICHUYEN = 1,
        TT_DACHUYEN = 2,
        TT_YEUCAU_PHANTICH = 3,
        TT_DAPHANTICH = 4,
        TT_DANGGIAIQUYET = 5,
        TT_DAGHINHAN = 6,
        TT_DANGXULY = 7,
        TT_DACAPNHAT = 9,
        TT_BAOCAO_KETQUA = 10,
        TT_DAGIAOXULY = 14,
        TT_DAXULY = 15,
    }
}
