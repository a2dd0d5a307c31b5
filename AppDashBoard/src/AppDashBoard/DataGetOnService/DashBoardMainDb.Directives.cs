/*
 * Queries for one group of statistics endpoints through httpService. ChiDaoMain and ChiDaoList
 * post the class-wide tuNgay and denNgay range, so their window runs from the fixed start string
 * to the day the class was initialized. ChiDao_Detail is a plain GET with the id in the path, and
 * ChiDaoNhacViecMain posts only a user name and a fixed id.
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
        public static async Task<List<TKCD_Main>> ChiDaoMain()
        {
            // nguoiChiDaoId is fixed at "0" here and in ChiDaoNhacViecMain, so no caller value can
            // change it.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "tuNgay", tuNgay },
                { "denNgay",  denNgay},
               { "nguoiChiDaoId", "0"}
            };
            string url = "/api/thongKeChiDaoTheoPhongBan";
            return JsonConvertCommand<TKCD_Main>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// The endpoint path comes from the caller rather than being fixed, so the same body can be
        /// posted to different list endpoints. Page size is always the string "10".
        /// </summary>
        public static async Task<List<ThongKeChiDao_List>> ChiDaoList(string page,string loaiXL, string donViId, string keyWord, string userName,string url)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "tuNgay", tuNgay },
                { "denNgay",  denNgay},
                { "donViId",  donViId},
                { "loaiXL", loaiXL},
                { "keyWord",  keyWord},
                { "userName",  userName},
                { "page",  page},
                { "pageSize", "10"}
            };
            return JsonConvertCommand<ThongKeChiDao_List>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }



        public static async Task<ThongKeChiDao_List> ChiDao_Detail(string chiDaoID)
        {
            // The id is appended after a slash, so 15 requests /api/chiTietNhiemVuChiDao/15.
            string url = "/api/chiTietNhiemVuChiDao" + "/" + chiDaoID;
            return JsonConvertCommand<ThongKeChiDao_List>.JsonToItem(await httpService.CallHttpGetApi(url));
        }

        public static async Task<List<NhacViecCD_Main>> ChiDaoNhacViecMain(string userName)
        {
            // Unlike ChiDaoMain, no date range is sent: only the fixed id and the user name.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "nguoiChiDaoId", "0"},
               { "userName",  userName}
            };
            string url = "/api/thongKeChiDaoNhacViec";
            return JsonConvertCommand<NhacViecCD_Main>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }
    }
}
