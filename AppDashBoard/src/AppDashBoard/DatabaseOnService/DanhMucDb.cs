/*
 * Fetches the DM_ category lists from the remote service rather than from a local store. Each
 * method turns its parameter object into a string-keyed dictionary with ToDictionaryStringObject.
 * It then POSTs that dictionary through the injected IHttpService to one fixed route on the same
 * base address and parses the response text into a typed list with JsonConvertCommand. The only
 * state is the HTTP service, so the calls are independent and can run in any order. GET_DM_LYDO
 * has no remote route here and throws.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DatabaseOnService
{
    public class DanhMucDb : IDanhMucDb
    {
        /// <summary>
        /// Set once by the constructor and shared by every request; the class keeps no other state
        /// between calls.
        /// </summary>
        private readonly IHttpService httpService;
        public DanhMucDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<DM_DonVi>> GetListDonVi(DanhMucParam param)
        {
            // The dictionary built from the parameter object is the body that CallHttpPostApi
            // sends to the route below.
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListDonVi/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            // JsonToList turns the raw response text into DM_DonVi items; the parsed list is what
            // the caller gets.
            return JsonConvertCommand<DM_DonVi>.JsonToList(result);
        }

        public async Task<List<DM_Duong>> GetListDuong(DM_DuongParam param)
        {
            // DM_DuongParam is its own parameter type, unlike the methods that share DanhMucParam,
            // so its own properties become the posted fields.
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListDuong/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<DM_Duong>.JsonToList(result);
        }

        public async Task<List<DM_LoaiQuyetDinh>> GetListLoaiQuyetDinh(DanhMucParam param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListLoaiQuyetDinh/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<DM_LoaiQuyetDinh>.JsonToList(result);
        }

        public async Task<List<DM_PhuongXa>> GetListPhuongXa(DM_PhuongXaParam param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListPhuongXa/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<DM_PhuongXa>.JsonToList(result);
        }

        public async Task<List<DM_QuanHuyen>> GetListQuanHuyen(DM_QuanHuyenParam param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListQuanHuyen/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<DM_QuanHuyen>.JsonToList(result);
        }

        public async Task<List<DM_TinhTrang>> GetListTinhTrang(DanhMucParam param)
        {
            var dict = param.ToDictionaryStringObject();
            var method = "/api/GetListTinhTrang/";
            var result = await httpService.CallHttpPostApi(method, dict, "http://office.example/App/Service_QLXD");
            return JsonConvertCommand<DM_TinhTrang>.JsonToList(result);
        }

        /// <summary>
        /// No remote route backs this member, so a caller reaching it through IDanhMucDb gets
        /// NotSupportedException instead of an empty list and must not rely on it with this
        /// implementation.
        /// </summary>
        public Task<List<DanhMucLyDoResult>> GET_DM_LYDO(DanhMucLyDoParam param)
        {
            throw new System.NotSupportedException();
        }
    }
}
