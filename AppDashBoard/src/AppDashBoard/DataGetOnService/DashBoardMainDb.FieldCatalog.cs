/*
 * Fetches one list with a parameterless GET through httpService and parses it into VP_DM_LinhVuc
 * entries; Init must have run first.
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
        public static async Task<List<VP_DM_LinhVuc>> GetDMLinhVuc()
        {
            string url = "/api/GetDMLinhVuc";
            return JsonConvertCommand<VP_DM_LinhVuc>.JsonToList(await httpService.CallHttpGetApi(url));
        }
    }
}
