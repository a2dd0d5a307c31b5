/*
 * Implements IGiayPhepXayDungDb over HTTP through the shared IHttpService. Each public method
 * flattens its parameter to a string-keyed dictionary and posts it to the construction API. It
 * then parses the reply as a list of rows or as a nullable bool. The endpoint comes from nameof,
 * so renaming a method changes the URL it calls.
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
    /// Building permits. Every method posts the parameter's fields to the Service_QLXD endpoint
    /// named like the method and parses the JSON reply.
    /// </summary>
    public class GiayPhepXayDungDb : IGiayPhepXayDungDb
    {
        private readonly IHttpService httpService;
        public GiayPhepXayDungDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// The route is "/api/" plus the method name plus "/". For example,
        /// "KiemTraThongTinXayDung" gives "/api/KiemTraThongTinXayDung/".
        /// </summary>
        private Task<string> Post(string method, object param)
        {
            return httpService.CallHttpPostApi("/api/" + method + "/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
        }

        public async Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDungGetLst(GiayPhepXayDungGetLst_Param param)
            => JsonConvertCommand<GiayPhepXayDungGetLst_Result>.JsonToList(await Post(nameof(GiayPhepXayDungGetLst), param));

        /// <summary>
        /// Returns the same row type as GiayPhepXayDungGetLst from its own endpoint. Its rows carry
        /// SoLuotKiemTra, which ChuaKiemTraListViewModel filters to zero.
        /// </summary>
        public async Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_GetSoLuotKiemTra(GiayPhepXayDungGetLst_Param param)
            => JsonConvertCommand<GiayPhepXayDungGetLst_Result>.JsonToList(await Post(nameof(GiayPhepXayDung_GetLst_GetSoLuotKiemTra), param));

        /// <summary>
        /// The result is nullable, so a caller checking for success needs "== true" rather than a
        /// plain bool test.
        /// </summary>
        public async Task<bool?> GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(GiayPhepXayDungGetUpd_Param param)
            => JsonConvertCommand<bool?>.JsonToItem(await Post(nameof(GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong), param));

        public async Task<bool?> KiemTraThongTinXayDung(KiemTraThongTinXayDung_Param param)
            => JsonConvertCommand<bool?>.JsonToItem(await Post(nameof(KiemTraThongTinXayDung), param));
    }
}
