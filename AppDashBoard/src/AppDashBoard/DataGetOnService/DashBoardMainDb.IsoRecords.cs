/*
 * Four POST queries that all go to a second base address, passed as the third argument to
 * CallHttpPostApi, under /iso/ paths instead of the default /api/ ones. Three return lists.
 * GetChiTietHoSo returns a single DanhSachHoSo, the same type used for the rows of
 * ThongKeHoSoISO_DanhSach. Exceptions are not caught in this file.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<ThongKeIso_Tong>> ThongKeDSLinhVuc_ISO(string maLinhVuc, string maPhuong)
        {
            // Both codes are forwarded as given; nothing here substitutes a default for null or
            // empty.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "maLinhVuc", maLinhVuc},
                { "maPhuong", maPhuong},
            };
            string url = "/iso/rpt_soluonghoso_linhvuc";
            return JsonConvertCommand<ThongKeIso_Tong>.JsonToList(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"));
        }
        public static async Task<List<ThongKeIso_ThuTuc>> ThongKeDSThuTuc_ISO(string linhvucID)
        {
            // Only the field code filters this request, because maLoaiHoSo and maPhuong are sent
            // as empty strings.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
                { "maLinhVuc", linhvucID},
                { "maLoaiHoSo", "" },
                { "maPhuong",  ""}
            };
            string url = "/iso/rpt_soluonghoso_loaihoso";
            return JsonConvertCommand<ThongKeIso_ThuTuc>.JsonToList(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"));
        }
        /// <summary>
        /// ThuTucHanhChinhID is sent under the key "loaiHoSo", linhVucID under "maLinhVuc". phanLoai is always "1".
        /// </summary>
        public static async Task<List<DanhSachHoSo>> ThongKeHoSoISO_DanhSach(string ThuTucHanhChinhID, string type, string keySearch,string PageIndex,string pageSize, string linhVucID)
        {
            // The type argument goes under loaiTK, and page and pageSize are forwarded as the
            // caller's strings.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "loaiHoSo", ThuTucHanhChinhID },
                { "loaiTK",  type},
               { "phanLoai", "1" },
               { "keySearch", keySearch },
               { "page", PageIndex },
               { "pageSize", pageSize },
               { "maLinhVuc", linhVucID },
            };
            string url = "/iso/get_danhsachhoso_loaiTK";
            return JsonConvertCommand<DanhSachHoSo>.JsonToList(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"));
        }


        public static async Task<DanhSachHoSo> GetChiTietHoSo(string hosoId)
        {
            // The record id travels under hoSoMotCuaId, and the reply is parsed as one item rather
            // than a list.
            var dict = new System.Collections.Generic.Dictionary<string, object>
            {
               { "hoSoMotCuaId", hosoId }
            };
            string url = "/iso/get_thongtin_hoso";
            return JsonConvertCommand<DanhSachHoSo>.JsonToItem(await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0"));
        }
    }
}
