/*
 * Declares the module's enums, each with explicit values except PinStateSelect, whose members
 * default to 0 and 1.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiXuLy
    {
        None = 0,
        LapBienBan = 1,
        XuLyTaiCho = 2,
        TinRac = 3,
        ChuyenBienBan = 4,
        PhanHoi = 5,
        LapQuyetDinh = 6,
        ThiHanhQuyetDinh = 7,
    }

    public enum LoaiScreenXuLy
    {
        None = 0,
        XuLy = 1,
        LapQuyetDinh = 2,
        ThiHanhQuyetDinh = 3,
        TraCuu = 4,
        TinRac = 5,
        XetDuyet = 6,
        /// <summary>
        /// Default aliases None, so both equal 0 and ToString may report either name.
        /// </summary>
        Default = None,
    }

    public enum LoaiScreenGiayPhepXD
    {
        None = 0,
        CapNhatCongTrinh = 1,
        KiemTra = 2,
    }

    public enum LoaiThongKeQLXD
    {
        /// <summary>
        /// Starts at 0 and has no None member, so default(LoaiThongKeQLXD) is CapPhepXayDung.
        /// </summary>
        CapPhepXayDung = 0,
        DangKySuaChua = 1,
        XayDungKhongPhep = 2,
        SuaChuaKhongDangKy = 3,
        KiemTraViPham = 4,
        QuyetDinh = 5,
    }

    public enum LoaiViPhamXD
    {
        None = 0,
        XayDungKhongPhep = 1,
        XayDungSaiPhep = 2,
        KhongViPham = 3,
    }

    public enum LoaiCustomPin
    {
         
        /// <summary>
        /// default(LoaiCustomPin) is 0, which matches none of these four negative members.
        /// </summary>
        LocationCurrent = - 1,
        XDKP = -2,
        XDSP = -3,
        PhanAnhXDKP = -4,
    }

    public enum PinStateSelect
    {
        PinUnSelected,
        PinSelected
    }
}
