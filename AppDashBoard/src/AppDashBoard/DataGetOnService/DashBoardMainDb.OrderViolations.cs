/*
 * Queries for one statistics group, all POSTs through httpService: two summary calls, a paged list
 * and a detail lookup. ThongKePhanAnhVP_TongHop and ThongKeViPhamTratTu_DS wrap their work in
 * try/catch, so any exception becomes null. ThongKeViPhamTratTu_TongHop and
 * ThongKeViPhamTratTu_ChiTiet let exceptions reach the caller.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<ThongKeVPTT_TongHop> ThongKeViPhamTratTu_TongHop(string maPhuong, string userID, string donViID, bool? isPhanAnh = false)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                {"UserID", userID},
                {"phuong", maPhuong}
            };
            string url = "/api/ThongKeVPTT_TongHop_V2";
            return JsonConvertCommand<ThongKeVPTT_TongHop>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<PhanAnhViPhamTong> ThongKePhanAnhVP_TongHop(string donViID, string userID)
        {
            try
            {
                // Keys are lower camel case here (donviID, userID), unlike the capitalised keys in
                // the other calls of this file.
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"donviID", donViID},
                    { "userID", userID}
                };
                string url = "/api/PhanAnhVPTT_PVLD";
                return JsonConvertCommand<PhanAnhViPhamTong>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
            }
            catch(Exception ex)
            { return null; }
        }

        public static async Task<List<ListTraCuuViPham>> ThongKeViPhamTratTu_DS(string LoaiPAID, string userName,string trangThai, string tinhTrangID, string loaiVPID, string donViID,string PageIndex,string keyWord)
        {
            try
            {
                // keyWord is sent under KeySearch, loaiVPID under LoaiViPhamID, and PageSize is
                // the integer 10, giving up to ten rows per page.
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "LoaiPAID", LoaiPAID },
                    { "UserName", userName },
                    { "TrangThai", trangThai},
                    { "TinhTrangID", tinhTrangID},
                    { "LoaiViPhamID", loaiVPID },
                    { "DonViID", donViID },
                    { "KeySearch", keyWord },
                    { "PageNum", PageIndex},
                    { "PageSize",  10}
                };
                string url = "/api/ListThongKe";
                var obj = JsonConvertCommand<ListTraCuuViPham>.JsonToList(await httpService.CallHttpPostApi(url, dict));

                return obj;
            }
            catch (Exception ex)
            { return null; }
        }

        public static async Task<ViPhamDetail> ThongKeViPhamTratTu_ChiTiet(string viPhamID)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "ViPhamID", viPhamID }
            };
            string url = "/api/ViPhamDetail";
            // The detail endpoint's reply is parsed as a list. The first element is returned, and
            // null comes back when the list is empty or parsing gives no list.
            var obj= JsonConvertCommand<ViPhamDetail>.JsonToList(await httpService.CallHttpPostApi(url, dict));
            return obj?.FirstOrDefault();
        }
    }
}
