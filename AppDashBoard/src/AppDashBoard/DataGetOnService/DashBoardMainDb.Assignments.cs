/*
 * Static wrappers around the shared httpService for one group of server endpoints. Each method
 * either appends its string arguments to a fixed path and issues a GET, or packs them into a
 * string-keyed dictionary and issues a POST. The returned text then goes to JsonConvertCommand,
 * which builds a single item or a list. No method reads another's result and nothing is cached.
 * The only shared state is httpService, so Init in DashBoardMainDbServices.cs must run before any
 * call here, and no method in this file catches errors from the HTTP or JSON layer.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Commons;
using System.Threading.Tasks;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<App_ThongKe_GiaoViecByUserID_Result> ThongKe_GiaoViecChiTiet(string giaoViecID)
        {
            // The path is built by plain concatenation, so an id of 42 requests
            // /api/ThongKe_GiaoViecChiTiet/42, and a null id leaves the path ending in the slash,
            // because concatenating null adds nothing.
            string url = "/api/ThongKe_GiaoViecChiTiet/" + giaoViecID;
            return JsonConvertCommand<App_ThongKe_GiaoViecByUserID_Result>.JsonToItem(await httpService.CallHttpGetApi(url));
        }

        /// <summary>
        /// Uses the same id-in-path GET shape as ThongKe_GiaoViecChiTiet, but the reply is parsed
        /// as a list of entries rather than one item.
        /// </summary>
        public static async Task<List<App_ThongKe_GiaoViec_QuaTrinhByID_Result>> ThongKe_GiaoViecQuaTrinh(string giaoViecID)
        {
            string url = "/api/ThongKe_GiaoViecQuaTrinhByID/" + giaoViecID;
            return JsonConvertCommand<App_ThongKe_GiaoViec_QuaTrinhByID_Result>.JsonToList(await httpService.CallHttpGetApi(url));
        }

        public static async Task<App_ThongKe_CTNV_Tong_Result> ThongKe_GiaoViec_Tong(string userID, string donviID, string roleName)
        {
            // The three values become path segments in the order userID, donviID, roleName. For
            // example 7, 3 and Admin give /api/ThongKe_GiaoViec_Tong/7/3/Admin, and an empty
            // middle argument leaves a double slash.
            string url = "/api/ThongKe_GiaoViec_Tong/" + userID + "/" + donviID + "/" + roleName;
            return JsonConvertCommand<App_ThongKe_CTNV_Tong_Result>.JsonToItem(await httpService.CallHttpGetApi(url));
        }

        public static async Task<List<App_ThongKe_GiaoViecByUserID_Result>> ThongKe_GiaoViecByUserID(string userID, string donviID, string loaiTK, string hanxuly, string keySearch, string pageNum, string pageSize)
        {
            // The hanxuly argument travels under the key tinhTrang, not under its own name.
            // pageNum and pageSize are forwarded as the caller's strings with no default here.
            var dict = new Dictionary<string, object>()
            {
                {"userID",userID},
                {"donviID",donviID},
                {"loaiTK",loaiTK},
                {"tinhTrang",hanxuly},
                {"keySearch",keySearch},
                { "pageNum",pageNum},
                { "pageSize",pageSize}
            };
            string url = "/api/ThongKe_GiaoViecByUserID";
            return JsonConvertCommand<App_ThongKe_GiaoViecByUserID_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<List<App_ThongKe_GiaoViecByUserID_Result>> ThongKe_GiaoViecList(string userID, string donviID, string loaiTK, string isDV, string nguoiGiaoID,
                                                                                                    string keySearch, string pageNum, string pageSize)
        {
            // Unlike ThongKe_GiaoViecByUserID this posts no tinhTrang filter; isDV and nguoiGiaoID
            // go under IsDonVi and NguoiGiaoID instead.
            var dict = new Dictionary<string, object>()
            {
                {"userID",userID},
                {"donviID",donviID},
                {"loaiTK",loaiTK},
                { "keySearch",keySearch},
                {"IsDonVi", isDV},
                 {"NguoiGiaoID", nguoiGiaoID},
                { "pageNum",pageNum},
                { "pageSize",pageSize}
            };
            string url = "/api/ThongKe_GiaoViecList";
            return JsonConvertCommand<App_ThongKe_GiaoViecByUserID_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<List<App_ThongKe_CTNV_Tong_Result>> ThongKe_PCGiaoViec_TheoLD(string userID, string donviID)
        {
            string url = "/api/ThongKe_PCGiaoViec_TheoLD/" + userID + "/" + donviID;
            return JsonConvertCommand<App_ThongKe_CTNV_Tong_Result>.JsonToList(await httpService.CallHttpGetApi(url));
        }

        public static async Task<List<App_ThongKe_CTNV_Tong_Result>> ThongKe_PCGiaoViec_TheoUser(string userID, string donviID, string tinhTrang)
        {
            // Uses a POST body where ThongKe_PCGiaoViec_TheoLD puts its values in the path, and
            // adds a tinhTrang filter.
            string url = "/api/App_ThongKe_PCGiaoViec_TheoUser";
            var dict = new Dictionary<string, object>()
            {
                {"userID",userID},
                {"donviID",donviID},
                {"tinhTrang",tinhTrang},
            };
            return JsonConvertCommand<App_ThongKe_CTNV_Tong_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<GiaoViec_Token_Result> App_GiaoViec_Ins(GiaoViec_Params gv)
        {
            // The deadline is formatted with a 24-hour clock, so 3:05 PM is sent with the time
            // part 15:05:00. ListCB goes into the dictionary as its own object under ListCB_DV,
            // while the id fields are converted to strings.
            var dict = new Dictionary<string, object>()
            {
                { "NguoiGiaoViecID", gv.NguoiGiaoViecID.ToString() },
                { "TenNguoiGiaoViec", gv.TenNguoiGiaoViec },
                { "NoiDungGiaoViec", gv.NoiDungGiaoViec },
                { "HanXuLyGV", gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss") },
                { "TepTin", gv.TepTin },
                { "ListCB_DV", gv.ListCB },
            };
            
            string url = "/api/App_GiaoViec_Ins_V2/";
            return JsonConvertCommand<GiaoViec_Token_Result>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<GiaoViec_Token_Result> App_PhanCong_Ins(GiaoViec_Params gv)
        {
            // Carries GiaoViec_ParentID plus the executor's id, name and unit on top of the giver
            // fields, using the same deadline format as App_GiaoViec_Ins. No ListCB_DV entry is
            // sent.
            var dict = new Dictionary<string, object>()
            {
                { "GiaoViec_ParentID", gv.GiaoViec_ParentID.ToString() },
                { "NguoiGiaoViecID", gv.NguoiGiaoViecID.ToString() },
                { "TenNguoiGiaoViec", gv.TenNguoiGiaoViec },
                { "NguoiThucHienID", gv.NguoiThucHienID.ToString() },
                { "TenNguoiThucHien", gv.TenNguoiThucHien },
                { "DonViThucHienID", gv.DonViThucHienID.ToString() },
                { "NoiDungGiaoViec", gv.NoiDungGiaoViec },
                { "HanXuLyGV", gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss") },
                { "TepTin", gv.TepTin },
            };
            string url = "/api/App_PhanCong_Ins/";
            return JsonConvertCommand<GiaoViec_Token_Result>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<List<ListUser_DonVi_Result>> App_GetListUser_DonVi(string KeySearch, string PageIndex, string isDonVi, string pageSize)
        {
            // User and unit are not parameters: they are read from App._appSetting (PortalID and
            // DonViID) at call time, so the list follows whatever those settings hold when this
            // runs.
            var dict = new Dictionary<string, object>()
            {
                { "KeySearch" , KeySearch },
                { "userID", App._appSetting.PortalID.ToString() },
                { "IsDonVi", isDonVi},
                { "donviID", App._appSetting.DonViID.ToString() },
                 { "pageNum", PageIndex },
                 { "pageSize", pageSize }
            };
            
            string url = "/api/App_GetListUser_DonVi/";
            return JsonConvertCommand<ListUser_DonVi_Result>.JsonToList(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<int> ThongKe_GiaoViec_Delete(string giaoViecID)
        {
            string url = "/api/ThongKe_GiaoViec_Delete/" + giaoViecID;
            var result = await httpService.CallHttpGetApi(url);
            // A non-empty body is parsed as an integer by Newtonsoft.Json; a body that does not
            // parse as an integer makes DeserializeObject throw, and the exception reaches the
            // caller.
            if (!string.IsNullOrEmpty(result))
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<int>(result);
            }
            // -2 stands for a null or empty response, so the caller can tell it apart from the
            // integers the server sends.
            return -2;
        }

        public static async Task<GiaoViec_Token_Result> App_GiaoViec_Edit(GiaoViec_Params gv)
        {
            // Identifies the record by GiaoViecID and resends executor, unit, content, deadline
            // and attachment; the giver fields are not part of this request.
            var dict = new Dictionary<string, object>()
            {
                { "GiaoViecID" , gv.GiaoViecID.ToString() },
                { "NguoiThucHienID", gv.NguoiThucHienID.ToString() },
                { "TenNguoiThucHien", gv.TenNguoiThucHien },
                { "DonViThucHienID", gv.DonViThucHienID.ToString() },
                { "NoiDungGiaoViec", gv.NoiDungGiaoViec },
                { "HanXuLyGV", gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss") },
                { "TepTin" , gv.TepTin }
            };
            
            string url = "/api/App_GiaoViec_Edit";
            return JsonConvertCommand<GiaoViec_Token_Result>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<GiaoViec_Token_Result> App_BaoCaoGiaoViec(GiaoViec_Params gv)
        {
            // Only the id, the text and the attachment are posted, with the text under
            // NoiDungGiaoViec, the same key the other calls use for content.
            var dict = new Dictionary<string, object>()
            {
                { "GiaoViecID" , gv.GiaoViecID.ToString() },
                { "NoiDungGiaoViec", gv.NoiDungGiaoViec },
                { "TepTin" , gv.TepTin }
            };
            
            string url = "/api/App_BaoCaoGiaoViec";
            return JsonConvertCommand<GiaoViec_Token_Result>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }

        public static async Task<GiaoViec_Token_Result> App_Duyet_TraLai_GiaoViec(GiaoViec_Params gv)
        {
            // IsDuyet is converted with ToString, so if it is a bool the server receives True or
            // False with a capital first letter.
            var dict = new Dictionary<string, object>()
            {
                { "GiaoViecID" , gv.GiaoViecID.ToString() },
                { "NguoiGiaoViecID", gv.NguoiGiaoViecID.ToString() },
                { "TenNguoiGiaoViec", gv.TenNguoiGiaoViec },
                { "IsDuyet" , gv.IsDuyet.ToString() },
                { "NoiDungGiaoViec", gv.NoiDungGiaoViec }
            };
            
            string url = "/api/App_Duyet_TraLai_GiaoViec";
            return JsonConvertCommand<GiaoViec_Token_Result>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }


    }
}
