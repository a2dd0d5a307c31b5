/*
 * Holds the state that every partial of DashBoardMainDb shares: the HTTP service and the default
 * date range. Init resolves IHttpService from ServiceLocator and must run before any request
 * method, because each one calls through httpService and would otherwise hit a null reference.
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
        private static IHttpService httpService;
        /// <summary>
        /// Lower bound of the range posted by the date-range queries. It is a fixed string, not
        /// computed.
        /// </summary>
        private static string tuNgay = "2019-03-01";
        /// <summary>
        /// Computed once, when the class is first initialized, so it stays on that day for as long
        /// as the process runs.
        /// </summary>
        private static string denNgay = DateTime.Now.ToString("yyyy-MM-dd");
        public static void Init()
        {
            httpService = ServiceLocator.Instance.Resolve<IHttpService>();
        }
        public static async Task<List<DashBoardModel>> ThongKeTong_DashBoard(string userID, string donviId, string phuong, string userName)
        {
            string url = "/api/ThongKeTong_Dashboard";
            // The keys mix cases (userID, phuong, UserName), and each value is forwarded as given.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                {"userID", userID },
                {"phuong", phuong },
                {"UserName", userName },
            };
            return JsonConvertCommand<DashBoardModel>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<List<DanhBaObject>> DownLoadDanhBa(string userid = null)
        {
            // Sends the literal text "null" as the path segment. The userid argument is not used, so callers may leave it out.
            string url = "/api/DanhSachUserMaster/" + "null";
            return JsonConvertCommand<DanhBaObject>.JsonToList(await httpService.CallHttpGetApi(url));
        }
    }
}
