/*
 * Posts a paged search to a second base address, passed as the third argument to CallHttpPostApi.
 * The reply is parsed as a TraCuuVanBan wrapper and only its listDocument is returned. The
 * null-conditional makes the result null when parsing gives no wrapper.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<listDocument>> TimKiemVanBan(string key,string loaiVB,string type,string page)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "keySearch", key },
               { "loaivanbanid", loaiVB },
               { "type", type },
               { "page", page },
               { "pageSize", 10 },
            };
            // This path has no leading slash, unlike the /api/ paths used with the default base
            // address. pageSize is posted as the integer 10.
            string url = "ui-servicemobile-portlet/api/jsonws/xulyvanban/tim-kiem-van-ban";
            var obj = JsonConvertCommand<TraCuuVanBan>.JsonToItem(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example"));
            return obj?.listDocument;
        }
    }
}
