/*
 * Posts a paged keyword search to a second base address and parses the reply as a TimKiemHoSo
 * wrapper. It returns the wrapper's danhSachHoSoMotCua list, or null when parsing gives no
 * wrapper. Page and page size are forwarded as strings.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Main;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<DanhSachHoSo>> TimKiemHoSo(string searchKey,string page, string pageSize)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "keySearch", searchKey },
                { "page", page},
                { "pageSize",  pageSize}
            };
            string url = "/iso/get_danhsachhoso_keysearch";
            var obj = JsonConvertCommand<TimKiemHoSo>.JsonToItem(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"));
            if (obj != null)
            {
                return obj.danhSachHoSoMotCua;
            }
            return null;
        }
    }
}
