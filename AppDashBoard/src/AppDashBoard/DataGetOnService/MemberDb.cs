/*
 * Static helpers for login and user-account calls, each building a parameter dictionary or URL
 * path and sending it through a shared IHttpService's CallHttpPostApi or CallHttpGetApi. Init must
 * run first, because it resolves the service from ServiceLocator into the static field that every
 * method uses. Object and list answers go through JsonConvertCommand. Bool answers are parsed with
 * Json.NET, and an empty body counts as false. No method catches exceptions, so failures reach the
 * caller.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Member;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public class MemberDb
    {
        /// <summary>
        /// Null until Init runs, so calling any method earlier throws NullReferenceException.
        /// </summary>
        private static IHttpService httpService;
        public static void Init()
        {
            httpService = ServiceLocator.Instance.Resolve<IHttpService>();
        }

        public static async Task<App_CheckUserNameIsFirst_Result> CheckLoginByUserName(string uname,string tokenNew,string tokenOld,bool IsDashBoard = false)
        {
            var _params = new Dictionary<string, object>();
            _params.Add("UserName", uname);
            _params.Add("Token_Old", tokenOld);
            _params.Add("Token_New", tokenNew);
            string url = "";
            // IsDashBoard only switches the endpoint path; the request body is identical in both
            // cases.
            if (IsDashBoard)
            {
                url = "/api/LoginCheckUserName_Dashboard";
            }
            else
            {
                url = "/api/LoginCheckUserName";
            }
            return JsonConvertCommand<App_CheckUserNameIsFirst_Result>.JsonToItem(await httpService.CallHttpPostApi(url, _params, null, null));
        }

        public static async Task<UserLogin_Result> Insert_UserLogin_First(string uname,string email,string phone)
        {
            var _params = new Dictionary<string, object>();
            _params.Add("UserName", uname);
            _params.Add("Email", email);
            _params.Add("Phone", phone);
            string url = "/api/Insert_UserLogin_First/";
            return JsonConvertCommand<UserLogin_Result>.JsonToItem(await httpService.CallHttpPostApi(url, _params, null, null));
        }

        public static async Task<bool> CheckCodeByUser_Login(string phone, string code)
        {
            var _params = new Dictionary<string, object>();
            // The phone argument is sent under the key UserName.
            _params.Add("UserName", phone);
            _params.Add("Code", code);
            string url = "/api/CheckCodeByUser_Login/";
            var result = await httpService.CallHttpPostApi(url, _params, null, null);
            // A null or empty body gives false; any other body must parse as a JSON boolean, or
            // Json.NET throws to the caller.
            if (!string.IsNullOrEmpty(result))
                return JsonConvert.DeserializeObject<bool>(result);
            return false;
        }

        public static async Task<CheckLoginObj> CheckLogin(string uname, string pword)
        {
            var _params = new Dictionary<string, object>();
            _params.Add("username", uname);
            _params.Add("password", pword);
            string url = "/api/CheckLogin";
            return JsonConvertCommand<CheckLoginObj>.JsonToItem(await httpService.CallHttpPostApi(url, _params, null, null));
        }

        public static async Task<App_GetThongTinUser> GetThongTinUser(string userid)
        {
            // userid is appended to the path unescaped.
            string url = "/api/GetThongTinUser/" + userid;

            return JsonConvertCommand<App_GetThongTinUser>.JsonToItem(await httpService.CallHttpGetApi(url, null, null));
        }

        public static async Task<bool> ChangeThongTinUser(string UserID, string FullName, string Email, string Address, string SDT, string Avatar, string ChucVuID)
        {
            var _params = new Dictionary<string, object>();
            _params.Add("UserID", UserID);
            _params.Add("FullName", FullName);
            _params.Add("Email", Email);
            _params.Add("Address", Address);
            // SDT is sent under the key Phone and ChucVuID under chucvuID; the server matches
            // these key strings, not the parameter names.
            _params.Add("Phone", SDT);
            _params.Add("Avatar", Avatar);
            _params.Add("chucvuID", ChucVuID);
            string url = "/api/GetModuleChangeUser";
            var result = await httpService.CallHttpPostApi(url, _params, null, null);
            if (!string.IsNullOrEmpty(result))
                return JsonConvert.DeserializeObject<bool>(result);
            return false;
        }

        public static async Task<List<UserRole>> UserRoles_GetRolesByUserName(string username)
        {
            string url = "/api/UserRoles_GetRolesByUserName/" + username;
            // username is appended unescaped, and the response is converted with JsonToList rather
            // than JsonToItem.
            return JsonConvertCommand<UserRole>.JsonToList(await httpService.CallHttpGetApi(url, null, null));
        }
    }
}
