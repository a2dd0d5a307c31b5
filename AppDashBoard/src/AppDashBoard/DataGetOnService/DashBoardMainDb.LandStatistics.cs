/*
 * Three POST queries whose replies come in wrapper objects (MapDatDai_Main, _List, _Detail). Each
 * method parses its wrapper and returns the wrapper's data member. Every request carries the same
 * fixed unitCode, so callers cannot choose the unit.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.DatDai;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<Chilrden_Main>> ThongKeDatDaiMain()
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "unitCode", 12292.ToString()}
            };
            string url = "/api/thongkehosodatdaiMain";
            var obj = JsonConvertCommand<MapDatDai_Main>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
            // The null-conditional returns null when parsing gives no wrapper.
            return obj?.data;
        }

        /// <summary>
        /// rowPage defaults to 20, and both page numbers are sent as decimal text, so numPage 2
        /// with the default posts "2" and "20". staticCode is sent under statisticCode.
        /// </summary>
        public static async Task<List<Chilrden_List>> ThongKeDatDaiDS(string fieldCode,string recordTypeCode, string staticCode,int numPage, int rowPage=20)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "unitCode", 12292.ToString() },
                { "recordTypeCode",recordTypeCode },
                { "fieldCode", fieldCode },
                { "rowPerPage", rowPage.ToString() },
                { "numPage", numPage.ToString() },
                { "statisticCode", staticCode},
            };
            string url = "/api/thongkehosodatdaiDS";
            var obj = JsonConvertCommand<MapDatDai_List>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
            return obj.data;
        }

        public static async Task<Chilrden_Detail> ThongKeDatDaiDetail(long fileId)
        {
            // The long fileId is posted as its decimal text.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "fileId", fileId.ToString() }
            };
            string url = "/api/thongkehosodatdaiDetail";
            var obj = JsonConvertCommand<MapDatDai_Detail>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
            return obj.data;
        }
    }
}
