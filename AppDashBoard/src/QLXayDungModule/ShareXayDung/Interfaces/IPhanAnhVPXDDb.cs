/*
 * Splits report access into a look-up contract and a handling contract, and PhanAnhVPXDDb
 * implements both. A screen can depend on only the half it uses. The look-ups return lists, except
 * ChiTietPhanAnh, which takes a bare id and returns one detail object. Each handling step takes
 * its own parameter type and answers with a nullable flag.
 */
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ShareXayDung.Interfaces
{
    /// <summary>
    /// Look-up of construction violation reports and their decisions.
    /// </summary>
    public interface ITraCuuPhanAnhVPXDDb
    {
        /// <summary>
        /// The only member that takes an id instead of a parameter object and returns a single
        /// result.
        /// </summary>
        Task<PhanAnhVPXD_ChiTiet_Result> ChiTietPhanAnh(long viPhamID);
        Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh(PhanAnhVPXD_TraCuu_Param param);
        /// <summary>
        /// Same parameter and row types as TraCuuPhanAnh; only the endpoint behind it differs.
        /// </summary>
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(PhanAnhVPXD_TraCuu_Param param);
        Task<List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>> PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID(PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param param);
        /// <summary>
        /// The last two look-ups return the TraCuuPhanAnh row type, each with its own filter
        /// parameter.
        /// </summary>
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param param);
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param param);
    }

    /// <summary>
    /// Handling steps of a construction violation report; each returns true when the server stored it.
    /// </summary>
    public interface IXuLyPhanAnhVPXDDb
    {
        /// <summary>
        /// The result is nullable, so a missing reply and false both mean the step was not
        /// confirmed.
        /// </summary>
        Task<bool?> XuLy_PhanAnhVPXD_LapBienBan(XuLy_PhanAnhVPXD_LapBienBan_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_XuLyTaiCho(XuLy_PhanAnhVPXD_XuLyTaiCho_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_ChuyenBienBan(XuLy_PhanAnhVPXD_ChuyenBienBan_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_PhanHoi(XuLy_PhanAnhVPXD_PhanHoi_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_TinRac(XuLy_PhanAnhVPXD_TinRac_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_LapQuyetDinh(XuLy_PhanAnhVPXD_LapQuyetDinh_Param param);
        /// <summary>
        /// Seven steps in all. Each has a distinct parameter type, so one step's fields cannot be
        /// passed to another step.
        /// </summary>
        Task<bool?> XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param param);
    }
}
