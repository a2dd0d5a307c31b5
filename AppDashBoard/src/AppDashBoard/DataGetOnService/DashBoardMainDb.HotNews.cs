/*
 * Statistics queries built on httpService: a GET keyed by a code in the path, a paged POST list
 * whose page size the caller sets, and a parameterless GET for the group list. No method here
 * catches exceptions.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models;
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
        public static async Task<List<TinNongTong>> ThongKeTinNongTong(string maphuong)
        {
            // A null or empty code becomes "0", so the path always ends in a segment, as in
            // /api/ThongKeViPhamTheoLoaiVP_HanhviKhac/0.
            maphuong = string.IsNullOrEmpty(maphuong) ? "0" : maphuong;
            string url = "/api/ThongKeViPhamTheoLoaiVP_HanhviKhac/" + maphuong;
            return JsonConvertCommand<TinNongTong>.JsonToList(await httpService.CallHttpGetApi(url));
        }


        /// <summary>
        /// keyWord is sent under the key "keySearch".
        /// </summary>
        public static async Task<List<ListTraCuuViPham>> ThongKeTinNongDS(string UserName, string TrangThai,string TinhTrangID, string UserNameLogin, string DonViID, string LoaiViPhamID, string PageNum, string PageSize,string keyWord)
        {
            // PageSize is passed through from the caller here rather than fixed, and UserName and
            // UserNameLogin are posted as two separate keys.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", UserName},
                { "TrangThai", TrangThai},
                { "TinhTrangID", TinhTrangID},
                { "DonViID", DonViID},
                { "LoaiViPhamID", LoaiViPhamID},
                { "PageNum", PageNum},
                { "PageSize", PageSize},
                { "UserNameLogin", UserNameLogin},
                { "keySearch", keyWord},
            };
            string url = "/api/ListThongKeViPham";
            return JsonConvertCommand<ListTraCuuViPham>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }



        public static async Task<List<ListGroupLoai>> ListLoaiThongKe()
        {
            // Takes no inputs, and each call fetches the full list again, since nothing is cached.
            string url = "/api/ListLoaiThongKe";
            return JsonConvertCommand<ListGroupLoai>.JsonToList(await httpService.CallHttpGetApi(url));
        }

    }
}
