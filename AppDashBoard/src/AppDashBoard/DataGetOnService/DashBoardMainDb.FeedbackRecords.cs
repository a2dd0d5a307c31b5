/*
 * Queries for one statistics group through httpService. ThongKePhanAnhHoSoTheoLoaiVP and
 * ThongKePhanAnhHoSo_DS wrap all their work in try/catch, so any network or parse exception comes
 * back to the caller as null. ThongKePhanAnhHoSo_ChiTiet and LoaiPhanAnhDoThi_HoSo have no such
 * guard and let exceptions through.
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
        public static async Task<List<ThongKePhanAnhHoSo_LoaiVP>> ThongKePhanAnhHoSoTheoLoaiVP(string maPhuong)
        {
            try
            {
                // A null or empty code falls back to "QH", so the path always has its last
                // segment; for example, null requests /api/ThongKeHoSoTheoLoaiVP/QH.
                maPhuong = !string.IsNullOrEmpty(maPhuong) ? maPhuong : "QH";
                string url = "/api/ThongKeHoSoTheoLoaiVP/" + maPhuong;
                return JsonConvertCommand<ThongKePhanAnhHoSo_LoaiVP>.JsonToList(await httpService.CallHttpGetApi(url));
            }
            catch (Exception ex)
            { return null; }
        }
        public static async Task<List<ThongKePhanAnhHoSo_List>> ThongKePhanAnhHoSo_DS(string userName, string trangThai, string tinhTrangID, string loaiVPID, string donViID, string PageIndex, string keySearch)
        {
            try
            {
                // loaiVPID is sent under LoaiViPhamID, and PageSize is the integer 10, so each
                // page holds up to ten rows whatever PageIndex is.
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "UserName", userName },
                    { "TrangThai", trangThai},
                    { "TinhTrangID", tinhTrangID},
                    { "LoaiViPhamID", loaiVPID },
                    { "DonViID", donViID },
                    { "PageNum", PageIndex},
                    { "PageSize",  10},
                    { "KeySearch", keySearch}
                };
                string url = "/api/ListThongKeHoSo";
                var obj = JsonConvertCommand<ThongKePhanAnhHoSo_List>.JsonToList(await httpService.CallHttpPostApi(url, dict));

                return obj;
            }
            catch (Exception ex)
            { return null; }
        }
        public static async Task<ViPhamDetail> ThongKePhanAnhHoSo_ChiTiet(string viPhamID)
        {
            // Sends the id in a one-entry POST body rather than in the path.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "ViPhamID", viPhamID }
            };
            string url = "/api/PhanAnhHoSo_Detail";
            return JsonConvertCommand<ViPhamDetail>.JsonToItem(await httpService.CallHttpPostApi(url, dict));
        }



        public static async Task<List<LoaiPhanAnhDoThi>> LoaiPhanAnhDoThi_HoSo()
        {
            // The value 3 is fixed in the path, so every call returns the same list.
            string url = "/api/DM_LoaiViPham_GetByLoaiPADT/3";
            return JsonConvertCommand<LoaiPhanAnhDoThi>.JsonToList(await httpService.CallHttpGetApi(url));
        }
    }
}
