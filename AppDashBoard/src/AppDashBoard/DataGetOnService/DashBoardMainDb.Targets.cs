using AppDashBoard.Commons;
using AppDashBoard.Models.ChiTieu;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        /// <summary>
        /// Two POST queries. ThongKeChiTieuTheoDonVi posts only CapDonVi and parses
        /// ListChiTieu_Main rows; GetChiTietChiTieu posts LoaiThongKe, IsCapDonVi and DonViID and
        /// parses ListChiTieu rows. Values are forwarded as given, with no defaults, and exceptions
        /// propagate.
        /// </summary>
        public static async Task<List<ListChiTieu_Main>> ThongKeChiTieuTheoDonVi(string CapDonVi)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "CapDonVi", CapDonVi},
            };
            string url = "/api/GetDSChiTieu";
            return JsonConvertCommand<ListChiTieu_Main>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// isCapDonVi is sent under the key IsCapDonVi, and all three values are posted as they
        /// arrive.
        /// </summary>
        public static async Task<List<ListChiTieu>> GetChiTietChiTieu(string LoaiThongKe,string isCapDonVi, string donviID)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "LoaiThongKe", LoaiThongKe},
                { "IsCapDonVi", isCapDonVi},
                { "DonViID", donviID},
            };
            string url = "/api/GetChiTietChiTieu";
            return JsonConvertCommand<ListChiTieu>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }
        
    }
}
