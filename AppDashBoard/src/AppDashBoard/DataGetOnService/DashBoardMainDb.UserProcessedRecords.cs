/*
 * Two POST queries keyed by a user name on the default base address. DS_HoSoDXL_TheoLinhvuc
 * returns per-field totals as ThongKeNVIso_Tong rows. DS_HoSoDXL returns a paged, filtered list as
 * ThongKeIso_List rows.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Commons;
using System.Threading.Tasks;
using AppDashBoard.Models.Main;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<ThongKeNVIso_Tong>> DS_HoSoDXL_TheoLinhvuc(string userName)
        {
            string url = "/api/DS_HoSoDXL_TheoLinhvuc";
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", userName }
            };
            return JsonConvertCommand<ThongKeNVIso_Tong>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// loai is sent under LoaiTreHan and linhVucID under LinhVucID; paging values and the
        /// keyword pass through as the caller's strings.
        /// </summary>
        public static async Task<List<ThongKeIso_List>> DS_HoSoDXL(string userName, string keySearch,string loai,string pageNum,string pageSize, string linhVucID)
        {
            string url = "/api/DS_HoSoDXL";
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", userName },
                { "KeySearch",keySearch },
                { "LoaiTreHan",loai },
                { "PageNum",pageNum },
                { "PageSize",pageSize },
                { "LinhVucID",linhVucID }
            };
            return JsonConvertCommand<ThongKeIso_List>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }
    }
}
