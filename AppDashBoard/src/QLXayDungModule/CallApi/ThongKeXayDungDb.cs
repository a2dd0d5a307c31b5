/*
 * Implements IThongKeXayDungDb by forwarding each query to a remote HTTP service instead of
 * reading a database directly. Every method follows the same path: it turns its parameter object
 * into a string-to-object dictionary, posts that to its own endpoint path under one fixed service
 * base URL through the injected IHttpService, and deserializes the JSON reply. Six methods return
 * lists through JsonToList, and ThongTinThongKeCongTrinh returns a single object through
 * JsonToItem. The only shared state is the HTTP service held from construction, so the calls are
 * independent and need no particular order.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    public class ThongKeXayDungDb : IThongKeXayDungDb
    {
        /// <summary>
        /// Set once by the constructor and used by every query method to make its request.
        /// </summary>
        private readonly IHttpService httpService;
        public ThongKeXayDungDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }


        public async Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(CongTrinhDaCapPhep_Param param)
        {
            // The parameter object's properties become the request body, so a property added to
            // the parameter type is sent with no change here.
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";
            // The dictionary, the endpoint path and the service base all go to the same POST call,
            // which every method repeats with null as its fourth argument.
            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<CongTrinhDaCapPhep_Result>.JsonToList(jsonResponse);
        }

        /// <summary>
        /// Takes the same parameter type and returns the same result type as the method above, so
        /// the two results differ only by the endpoint they are posted to.
        /// </summary>
        public async Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstKiemTraViPham(CongTrinhDaCapPhep_Param param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/CongTrinhDaCapPhep_LstKiemTraViPham/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<CongTrinhDaCapPhep_Result>.JsonToList(jsonResponse);
        }

        public async Task<List<KiemTraViPham_LstKhongPhep_Result>> KiemTraViPham_LstKhongPhep(KiemTraViPham_Param param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/KiemTraViPham_LstKhongPhep/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<KiemTraViPham_LstKhongPhep_Result>.JsonToList(jsonResponse);
        }

        public async Task<List<KiemTraViPham_LstSaiPhep_Result>> KiemTraViPham_LstSaiPhep(KiemTraViPham_Param param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/KiemTraViPham_LstSaiPhep/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<KiemTraViPham_LstSaiPhep_Result>.JsonToList(jsonResponse);
        }

        /// <summary>
        /// Shares its parameter type with XayDungKhongPhep_LstCongTrinh, so one filter object can
        /// feed both queries.
        /// </summary>
        public async Task<List<QuyetDinh_Lst_Result>> QuyetDinh_Lst(ThongKeByMaDonVi_Param param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/QuyetDinh_Lst/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<QuyetDinh_Lst_Result>.JsonToList(jsonResponse);
        }

        public async Task<ThongKeThongTinCongTrinhResult> ThongTinThongKeCongTrinh(Param_CongTrinh param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/ThongTinThongKeCongTrinh/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            // Unlike the other methods, this reply is read as one object with JsonToItem, so the
            // endpoint must return a single JSON object rather than an array.
            return JsonConvertCommand<ThongKeThongTinCongTrinhResult>.JsonToItem(jsonResponse);
        }

        public async Task<List<XayDungKhongPhep_LstCongTrinh_Result>> XayDungKhongPhep_LstCongTrinh(ThongKeByMaDonVi_Param param)
        {
            var dic = param.ToDictionaryStringObject();
            string apiUrl = "/api/XayDungKhongPhep_LstCongTrinh/";
            string serviceUrl = "http://qlxd-portal.example/App/Service_QLXD";

            var jsonResponse = await httpService.CallHttpPostApi(apiUrl, dic, serviceUrl, null);
            return JsonConvertCommand<XayDungKhongPhep_LstCongTrinh_Result>.JsonToList(jsonResponse);
        }
    }
}
