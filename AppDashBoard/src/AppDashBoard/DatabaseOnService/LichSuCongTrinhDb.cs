/*
 * Reads construction-history data from the remote service: lists of works and decisions,
 * inspection histories and single inspection records, split into GiayPhepXayDung and KhongPhep
 * variants. Every method follows the same path. The parameter object is flattened with
 * ToDictionaryStringObject, posted through the injected IHttpService to a route named after the
 * method on one fixed base address, and the response text is parsed by JsonConvertCommand. The
 * five list methods parse with JsonToList, and the two GetThongTinKiemTra methods parse one object
 * with JsonToItem. No state is kept between calls beyond the HTTP service.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DatabaseOnService
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and visible only inside its
    /// own assembly, for example behind the ILichSuCongTrinhDb interface.
    /// </summary>
    class LichSuCongTrinhDb : ILichSuCongTrinhDb
    {
        private readonly IHttpService httpService;
        public LichSuCongTrinhDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// Both inspection-history methods return the same result type, so the variant is chosen
        /// only by which route is called; callers can't tell the two apart from the data's type.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetLichSuKiemTra_Result>.JsonToList(result);
        }

        public async Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetLichSuKiemTra_KhongPhep/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetLichSuKiemTra_Result>.JsonToList(result);
        }

        /// <summary>
        /// Decisions are only fetched for the GiayPhepXayDung variant; the response is parsed as an
        /// array of its own result type.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung(LichSuCongTrinh_GetListQuyetDinh_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>.JsonToList(result);
        }

        /// <summary>
        /// This and the KhongPhep list method take the same LichSuCongTrinh_GetLstCongTrinh_Param
        /// but post to different routes and parse into different result types, so the same filter
        /// values can be reused for both lists.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(LichSuCongTrinh_GetLstCongTrinh_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>.JsonToList(result);
        }

        public async Task<List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>> LichSuCongTrinh_GetLstCongTrinh_KhongPhep(LichSuCongTrinh_GetLstCongTrinh_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetLstCongTrinh_KhongPhep/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>.JsonToList(result);
        }

        /// <summary>
        /// JsonToItem parses the response as a single object rather than an array, so this returns
        /// one record for the given parameters instead of a list.
        /// </summary>
        public async Task<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result> LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetThongTinKiemTra_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result>.JsonToItem(result);
        }

        /// <summary>
        /// Mirrors the method above for the KhongPhep route, sharing its parameter type but parsing
        /// into the KhongPhep result type.
        /// </summary>
        public async Task<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result> LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(LichSuCongTrinh_GetThongTinKiemTra_Param param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/LichSuCongTrinh_GetThongTinKiemTra_KhongPhep/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result>.JsonToItem(result);
        }
    }
}
