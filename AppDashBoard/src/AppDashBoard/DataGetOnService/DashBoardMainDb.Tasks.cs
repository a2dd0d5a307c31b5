using AppDashBoard.Commons;
using AppDashBoard.Models.ChiTieu;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        /// <summary>
        /// Two POST queries on the shared httpService. ThongKeNhiemViTheoDonVi posts one DonViID
        /// and parses ListNhiemVu_Main rows; GetChiTietNhiemVu adds LoaiThongKe and parses
        /// ListNhiemVu rows. No defaults are applied and exceptions propagate.
        /// </summary>
        public static async Task<List<ListNhiemVu_Main>> ThongKeNhiemViTheoDonVi(string donviID)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "DonViID", donviID},
            };
            string url = "/api/GetDSNhiemVu";
            return JsonConvertCommand<ListNhiemVu_Main>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// Differs from GetChiTietChiTieu in posting no IsCapDonVi flag, only the kind and the unit
        /// id.
        /// </summary>
        public static async Task<List<ListNhiemVu>> GetChiTietNhiemVu(string LoaiThongKe,string donviID)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "LoaiThongKe", LoaiThongKe},
                { "DonViID", donviID},
            };
            string url = "/api/GetChiTietNhiemVu";
            return JsonConvertCommand<ListNhiemVu>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }
    }
}
