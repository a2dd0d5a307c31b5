/*
 * Three paged list queries and two actions for one group of server endpoints, all sent as POST
 * dictionaries through httpService. The list methods convert the numeric ids and the page index to
 * text, post an integer page size and parse the reply into a typed list. The confirm call parses a
 * list of strings and the delete call a nullable flag. Init must have set httpService first.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<DVC_DonViThietKe_LstChuaDuyet_Result>> DVC_DonViThietKe_LstChuaDuyet(long userID, long donViID, string keySearch, int pageIndex, int pageSize_)
        {
            // pageIndex is sent as decimal text, so 2 becomes "2". PageSize goes in as the integer
            // 10, the only non-string value in this body, so a page holds up to ten rows.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "UserID", userID.ToString() },
               { "DonViID",  donViID.ToString()},
               { "KeySearch", keySearch},
               { "PageIndex", pageIndex.ToString() },
               { "PageSize", 10},
            };
            string url = "/api/DVC_DonViThietKe_LstChuaDuyet";
            return JsonConvertCommand<DVC_DonViThietKe_LstChuaDuyet_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// Same request shape as DVC_DonViThietKe_LstChuaDuyet, posted to a different endpoint and
        /// parsed into its own result type.
        /// </summary>
        public static async Task<List<DVC_DonViThietKe_LstDaDuyet_Result>> DVC_DonViThietKe_LstDaDuyet(long userID, long donViID, string keySearch, int pageIndex, int pageSize_)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "UserID", userID.ToString() },
               { "DonViID",  donViID.ToString()},
               { "KeySearch", keySearch},
               { "PageIndex", pageIndex.ToString() },
               { "PageSize", 10},
            };
            string url = "/api/DVC_DonViThietKe_LstDaDuyet";
            return JsonConvertCommand<DVC_DonViThietKe_LstDaDuyet_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        /// <summary>
        /// Again the same body as the two list calls above, posted to a third endpoint.
        /// </summary>
        public static async Task<List<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>> DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV(long userID, long donViID, string keySearch, int pageIndex, int pageSize_)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "UserID", userID.ToString() },
               { "DonViID",  donViID.ToString()},
               { "KeySearch", keySearch},
               { "PageIndex", pageIndex.ToString() },
               { "PageSize", 10},
            };
            string url = "/api/DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV";
            return JsonConvertCommand<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<List<string>> DVC_DonViThietKe_XacNhanDuyet(long donViThietKeID, string userName, string SoDT, string tenDonViThietKe, long UserIDDuyet, long DonViIDDuyet)
        {
            // userName.ToString() throws NullReferenceException for a null userName before any
            // request is made. SoDT and tenDonViThietKe are placed in the body unchanged.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "DonViThietKeID", donViThietKeID.ToString() },
               { "UserName",  userName.ToString()},
               { "SoDT", SoDT},
               { "TenDonViThietKe", tenDonViThietKe },
               { "UserIDDuyet", UserIDDuyet.ToString() },
               { "DonViIDDuyet", DonViIDDuyet.ToString() },
            };
            string url = "/api/DVC_DonViThietKe_XacNhanDuyet";
            // The reply is parsed as a list of strings rather than a single status value.
            return JsonConvertCommand<string>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<bool?> DVC_DonViThietKe_Delete(string userName, long donViThietKeID, long UserIDDuyet, long DonViIDDuyet)
        {
            // UserName goes in without a ToString call here, so a null name is placed in the body
            // instead of throwing as it does in DVC_DonViThietKe_XacNhanDuyet.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "UserName", userName },
               { "DonViThietKeID", donViThietKeID.ToString() },
               { "UserIDDuyet", UserIDDuyet.ToString() },
               { "DonViIDDuyet", DonViIDDuyet.ToString() },
            };
            string url = "/api/DVC_DonViThietKe_Delete";
            var objdata = await httpService.CallHttpPostApi(url, dict);
            // A non-empty body is parsed as a bool by Newtonsoft.Json. A missing or empty body
            // returns null, which is distinct from a false reply.
            if (!string.IsNullOrEmpty(objdata))
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(objdata);
            }
            return null;
        }
    }
}
