/*
 * Builds two results from a second base address, both posting the class-wide tuNgay and denNgay
 * range. ThongKeHoSoDaXuLy_tong makes two POSTs with the same body and fills the DungHan and
 * TreHan parts of one ThongKeHoSo_Tong separately. ThongKeHoSoDaXuLy_DanhSach reshapes per-field
 * rows into ThongKeHoSo_List, choosing between two sets of fields. Both methods return null on any
 * exception.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using AppDashBoard.Services.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<ThongKeHoSo_Tong> ThongKeHoSoDaXuLy_tong()
        {
            try
            {
                string url = "/iso/get_thongkedunghan";
                string _url_th = "/iso/get_thongketrehannhatbylinhvuc";
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "tuNgay", tuNgay },
                    { "denNgay",  denNgay}
                };
                // The second request starts only after the first completes, and an exception from
                // either one jumps to the catch, so neither half is returned.
                var getData = await httpService.CallHttpPostApi( url, dict, "https://vpdt.example/vi-dashboard-api-1.0");
                var getData_th = await httpService.CallHttpPostApi( _url_th, dict, "https://vpdt.example/vi-dashboard-api-1.0");
                ThongKeHoSo_Tong obj_ = new ThongKeHoSo_Tong();
                // An empty reply leaves that part of obj_ at its default, so the result can be
                // partly filled when only one endpoint sends data.
                if (!string.IsNullOrEmpty(getData))
                {
                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ThongKeHoSo_DungHan>(getData);
                    obj_.DungHan = obj;
                }
                if (!string.IsNullOrEmpty(getData_th))
                {
                    var th_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ThongKeHoSo_TreHan>(getData_th);
                    obj_.TreHan = th_;
                }
                return obj_;
            }
            catch (Exception ex)
            { return null; }
        }

        public static async Task<List<ThongKeHoSo_List>> ThongKeHoSoDaXuLy_DanhSach(string loaithongke)
        {
            try
            {
                var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "tuNgay", tuNgay },
                    { "denNgay",  denNgay}
                };
                string url = "/iso/get_thongkedunghanbylinhvuc";
                var getData = await httpService.CallHttpPostApi(url, dict, "https://vpdt.example/vi-dashboard-api-1.0");

                // Both an empty body and the literal text null count as no data, and the method
                // then returns null rather than an empty list.
                if (!string.IsNullOrEmpty(getData) && getData!="null")
                {
                    var objData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ThongKeHoSo_TreHan>>(getData);
                    var obj_cl = new List<ThongKeHoSo_List>();
                    // Only the exact string "TH" selects phantramQuaHan and soLuongDaGQQH; any
                    // other value, null included, selects phantramDungHan and soLuongDaGQDH.
                    if (loaithongke == "TH")
                    {
                        foreach (var item in objData)
                        {
                            // Replace removes every ".00", so 45.00 becomes 45 and 100.00 becomes
                            // 100, while 45.50 stays as it is. A null percentage throws here, and
                            // the catch then returns null for the whole call.
                            item.phantramQuaHan = item.phantramQuaHan.Replace(".00", "");
                            obj_cl.Add(new ThongKeHoSo_List()
                            {
                                tenLinhVuc = item.tenLinhVuc,
                                TiLe = item.phantramQuaHan,
                                SoLuongHoSo = item.soLuongDaGQQH
                            });
                        }
                    }
                    else
                    {
                        foreach (var item in objData)
                        {
                            item.phantramDungHan = item.phantramDungHan.Replace(".00", "");
                            obj_cl.Add(new ThongKeHoSo_List()
                            {
                                tenLinhVuc = item.tenLinhVuc,
                                TiLe = item.phantramDungHan,
                                SoLuongHoSo = item.soLuongDaGQDH
                            });
                        }
                    }
                    return obj_cl;
                }
                return null;
            }
            catch (Exception ex)
            { return null; }
        }
    }
}
