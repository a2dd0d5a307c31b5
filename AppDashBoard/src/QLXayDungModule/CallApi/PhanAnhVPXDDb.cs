/*
 * Implements both the look-up and the handling contracts over one IHttpService. Post builds the
 * route from a method name and flattens the parameter. PostList and PostBool add the JSON parse
 * for list replies and nullable-bool replies. Every public method except ChiTietPhanAnh goes
 * through these helpers with nameof, so its own name is its endpoint.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Construction violation reports: look-up and each handling step. Every method posts the
    /// parameter's fields to the Service_QLXD endpoint named like the method and parses the JSON reply.
    /// </summary>
    public class PhanAnhVPXDDb : ITraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb
    {
        private readonly IHttpService httpService;
        public PhanAnhVPXDDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// The route is "/api/" plus the method plus "/". The parameter's fields become the posted
        /// dictionary.
        /// </summary>
        private Task<string> Post(string method, object param)
        {
            return httpService.CallHttpPostApi("/api/" + method + "/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
        }

        /// <summary>
        /// T is the row type that the JSON array is parsed into.
        /// </summary>
        private async Task<List<T>> PostList<T>(string method, object param)
        {
            return JsonConvertCommand<T>.JsonToList(await Post(method, param));
        }

        /// <summary>
        /// The reply is parsed as one nullable bool, the shape every handling step returns.
        /// </summary>
        private async Task<bool?> PostBool(string method, object param)
        {
            return JsonConvertCommand<bool?>.JsonToItem(await Post(method, param));
        }

        /// <summary>
        /// This method takes a bare id rather than a parameter object, so it builds a one-entry
        /// dictionary and writes its route out literally. For example, id 42 posts ViPhamID = 42 to
        /// "/api/ChiTietPhanAnh/" and parses a single detail object. The key must match the
        /// server's field name exactly.
        /// </summary>
        public async Task<PhanAnhVPXD_ChiTiet_Result> ChiTietPhanAnh(long viPhamID)
        {
            var dict = new Dictionary<string, object> { { "ViPhamID", viPhamID } };
            var json = await httpService.CallHttpPostApi("/api/ChiTietPhanAnh/", dict, ConfigSettings.Url_Api_QLXayDung);
            return JsonConvertCommand<PhanAnhVPXD_ChiTiet_Result>.JsonToItem(json);
        }

        /// <summary>
        /// Shares its parameter and row types with PhanAnhVPXD_TraCuuTinhTrangQuyetDinh; only the
        /// endpoint differs.
        /// </summary>
        public Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh(PhanAnhVPXD_TraCuu_Param param)
            => PostList<PhanAnhVPXD_TraCuu_Result>(nameof(TraCuuPhanAnh), param);

        public Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(PhanAnhVPXD_TraCuu_Param param)
            => PostList<PhanAnhVPXD_TraCuu_Result>(nameof(PhanAnhVPXD_TraCuuTinhTrangQuyetDinh), param);

        /// <summary>
        /// Returns decision rows, a row type that no other look-up here uses.
        /// </summary>
        public Task<List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>> PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID(PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param param)
            => PostList<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>(nameof(PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID), param);

        /// <summary>
        /// Returns the same row type as TraCuuPhanAnh, but it is filtered by its own parameter
        /// type.
        /// </summary>
        public Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param param)
            => PostList<PhanAnhVPXD_TraCuu_Result>(nameof(PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID), param);

        /// <summary>
        /// Also returns the same row type as TraCuuPhanAnh, with a parameter type of its own.
        /// </summary>
        public Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param param)
            => PostList<PhanAnhVPXD_TraCuu_Result>(nameof(PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG), param);

        /// <summary>
        /// Every handling step returns bool?, so callers should test "== true" to treat a missing
        /// reply as failure.
        /// </summary>
        public Task<bool?> XuLy_PhanAnhVPXD_LapBienBan(XuLy_PhanAnhVPXD_LapBienBan_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_LapBienBan), param);

        public Task<bool?> XuLy_PhanAnhVPXD_XuLyTaiCho(XuLy_PhanAnhVPXD_XuLyTaiCho_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_XuLyTaiCho), param);

        public Task<bool?> XuLy_PhanAnhVPXD_ChuyenBienBan(XuLy_PhanAnhVPXD_ChuyenBienBan_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_ChuyenBienBan), param);

        public Task<bool?> XuLy_PhanAnhVPXD_PhanHoi(XuLy_PhanAnhVPXD_PhanHoi_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_PhanHoi), param);

        /// <summary>
        /// Goes through the same PostBool route as the other steps; only the endpoint name and the
        /// parameter type differ.
        /// </summary>
        public Task<bool?> XuLy_PhanAnhVPXD_TinRac(XuLy_PhanAnhVPXD_TinRac_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_TinRac), param);

        public Task<bool?> XuLy_PhanAnhVPXD_LapQuyetDinh(XuLy_PhanAnhVPXD_LapQuyetDinh_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_LapQuyetDinh), param);

        /// <summary>
        /// The last of the seven handling steps. Like the others, its endpoint is its own method
        /// name.
        /// </summary>
        public Task<bool?> XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param param)
            => PostBool(nameof(XuLy_PhanAnhVPXD_ThiHanhQuyetDinh), param);
    }
}
