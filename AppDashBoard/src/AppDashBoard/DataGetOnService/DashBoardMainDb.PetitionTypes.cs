/*
 * One POST that sends only the user name and parses the reply into a list of NhacViec_KNTC_Tong
 * rows; exceptions are not caught here.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Commons;
using AppDashBoard.Models.Main;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<NhacViec_KNTC_Tong>> ThongKeLoaiDon_TheoUserLogin(string userName)
        {
            string url= "/api/ThongKeLoaiDon_TheoUserLogin";
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", userName},
            };
            return JsonConvertCommand<NhacViec_KNTC_Tong>.JsonToList(await httpService.CallHttpPostApi(url, dict));  
        }

        
    }
}
