/*
 * Two POST calls on httpService. GuiGopY submits text with user details and returns the server's
 * bool, treating an empty reply as false. ListGopY pages through stored entries by keySearch and
 * pageIndex, ten rows per page.
 */
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using System;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.Models;
using AppDashBoard.Models.CaiDat;
using AppDashBoard.Models.LichCongTac;
using Newtonsoft.Json;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<bool?> GuiGopY(string userName,string thongTinNguoiDung, string noiDung)
        {
            // UngDungGui is always the string "1" for submissions made through this method.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", userName },
                { "ThongTinNguoiDung", thongTinNguoiDung },
                { "NoiDung", noiDung },
                { "UngDungGui", "1" }
            };
            string url = "/api/GopY_Ins";
            var result = await httpService.CallHttpPostApi(url, dict);
            if (!string.IsNullOrEmpty(result))
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(result);
            }
            // An empty reply becomes false rather than null, so this method itself only returns
            // true or false.
            return false;
        }

        public static async Task<System.Collections.Generic.List<GopY_Lst_Result>> ListGopY(string keySearch, int pageIndex)
        {
            // pageIndex is sent as decimal text, so 3 becomes "3", and the page size is fixed at
            // "10".
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "keySearch", keySearch },
                { "pageIndex",  pageIndex.ToString()},
                { "pageSize", "10" }
            };
            string url = "/api/GopY_Lst";
            return JsonConvertCommand<GopY_Lst_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }
    }
}
