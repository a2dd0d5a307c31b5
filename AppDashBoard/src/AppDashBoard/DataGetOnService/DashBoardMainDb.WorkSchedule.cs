/*
 * Two overloads of InitLichCongTac read LichCongTac_Service entries from different servers. The
 * four-argument one posts a date range and filters to a second base address and unwraps
 * listSchedule from a LichCT wrapper. The one-argument one posts to the default base with user,
 * unit and department read from App._appSetting, and returns null on any exception.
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
        public static async Task<List<LichCongTac_Service>> InitLichCongTac(string tuNgay, string denNgay, string phongBanID, string canBo)
        {
            // Page 1 with pageSize 999 asks for everything in one request, so a single call covers
            // up to 999 rows.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "tuNgay", tuNgay },
                { "denNgay",  denNgay},
               { "phongbanid", phongBanID },
               { "nguoiDungId", canBo},
               { "page", "1"},
               { "pageSize", "999"},
            };
            string url = "/lich_cong_tac/lichTrongTuanTheoNguoiDung";

            // The null-conditional yields null when parsing gives no LichCT wrapper.
            return JsonConvertCommand<LichCT>.JsonToItem(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"))?.listSchedule;
        }

        public static async Task<List<LichCongTac_Service>> InitLichCongTac(string LoaiLich)
        {
            try
            {
                // PhongBanID goes into the dictionary as it is, while PortalID and DonViID are
                // converted to text first.
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "UserID", App._appSetting.PortalID.ToString()},
                   { "DonViID", App._appSetting.DonViID.ToString()},
                   { "PhongBanID", App._appSetting.PhongBanID },
                   { "LoaiLich", LoaiLich }
                };
                string url = "/api/LichCongTac/";
                return JsonConvertCommand<LichCongTac_Service>.JsonToList(await httpService.CallHttpPostApi(url, dict));
            }
            catch(Exception ex)
            { return null; }
        }
    }
}
