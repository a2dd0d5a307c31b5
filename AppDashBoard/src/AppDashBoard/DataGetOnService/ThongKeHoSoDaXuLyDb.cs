/*
 * Static client for four statistics endpoints that narrow step by step: by capCode, then by
 * department, then by phongBanID, then by phongBanID plus linhVucID. Each method builds a
 * dictionary holding a date range and its filters, then POSTs it through the IHttpService resolved
 * in Init. It deserializes the JSON body into a list of that method's result type. Init must run
 * before any call. An empty result and any failure both come back as null.
 */
using AppDashBoard.Models;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public class ThongKeHoSoDaXuLyDb
    {
        /// <summary>
        /// Stays null until Init runs; a call made before then throws NullReferenceException inside
        /// the try block, so it returns null instead of surfacing an error.
        /// </summary>
        static IHttpService _httpservice;

        public static void Init()
        {
            _httpservice = ServiceLocator.Instance.Resolve<IHttpService>();
        }
        /// <summary>
        /// Static initializers run once before the type is first used, so both defaults are fixed
        /// at that moment and do not advance while the process runs. tuNgay is the first day of the
        /// current year and denNgay is the current day, both in yyyy-MM-dd form.
        /// </summary>
        static string tuNgay = DateTime.Now.Year.ToString() + "-01-01";
        static string denNgay = DateTime.Now.ToString("yyyy-MM-dd");

        public static async Task<List<ThongKeHoSoDaXuLyTheoCapResult>> ThongKeHoSoDaXuLyTheoCap(string capCode, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                Dictionary<string, object> dicDataInsert = new Dictionary<string, object>();
                // Only null falls back to the default date; an empty string is sent as given.
                dicDataInsert.Add("tuNgay", tuNgayParam ?? tuNgay);
                dicDataInsert.Add("denNgay", denNgayParam ?? denNgay);
                dicDataInsert.Add("cap", capCode);

                string url = $"https://dashboard.example/vi-dashboard-api-1.0/iso/get_thongkedunghan_theocap";
                var resp = await _httpservice.PostAsync(url, dicDataInsert);
                // A body that is empty, the literal "null" or "[]" yields null, so callers get
                // null rather than an empty list when there is no data.
                if (!string.IsNullOrEmpty(resp.Content) && resp.Content != "null" && resp.Content != "[]")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeHoSoDaXuLyTheoCapResult>>(resp.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Every exception, whether from the network, deserialization or a missing Init, is
                // swallowed and reported as null, which cannot be told apart from an empty result.
                return null;
            }
        }

        /// <summary>
        /// Sends the same request body as ThongKeHoSoDaXuLyTheoCap; only the endpoint and the
        /// result type differ.
        /// </summary>
        public static async Task<List<ThongKeHoSoDaXuLyTheoPhongBanResult>> ThongKeHoSoDaXuLy_DanhSachPhongBan(string capCode, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                Dictionary<string, object> dicDataInsert = new Dictionary<string, object>();
                dicDataInsert.Add("tuNgay", tuNgayParam ?? tuNgay);
                dicDataInsert.Add("denNgay", denNgayParam ?? denNgay);
                dicDataInsert.Add("cap", capCode);

                string url = $"https://dashboard.example/vi-dashboard-api-1.0/iso/get_thongkedunghan_theocaptiepnhan";
                var resp = await _httpservice.PostAsync(url, dicDataInsert);
                if (!string.IsNullOrEmpty(resp.Content) && resp.Content != "null" && resp.Content != "[]")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeHoSoDaXuLyTheoPhongBanResult>>(resp.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<List<ThongKeHoSoDaXuLyTheoLinhVucResult>> ThongKeHoSoDaXuLy_DanhSachLinhVuc(string capCode, int phongBanID, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                Dictionary<string, object> dicDataInsert = new Dictionary<string, object>();
                dicDataInsert.Add("tuNgay", tuNgayParam ?? tuNgay);
                dicDataInsert.Add("denNgay", denNgayParam ?? denNgay);
                dicDataInsert.Add("cap", capCode);
                // IDs go into the body as strings through ToString; e.g. a phongBanID of 12 is
                // sent as "12".
                dicDataInsert.Add("phongtiepnhanid", phongBanID.ToString());

                string url = $"https://dashboard.example/vi-dashboard-api-1.0/iso/get_thongkedunghan_linhvuc_theocap";
                var resp = await _httpservice.PostAsync(url, dicDataInsert);
                if (!string.IsNullOrEmpty(resp.Content) && resp.Content != "null" && resp.Content != "[]")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeHoSoDaXuLyTheoLinhVucResult>>(resp.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The narrowest level: it adds linhvucid to the keys sent by
        /// ThongKeHoSoDaXuLy_DanhSachLinhVuc.
        /// </summary>
        public static async Task<List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult>> ThongKeHoSoDaXuLy_DanhSachLoaiHoSo(string capCode, int phongBanID, int linhVucID, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                Dictionary<string, object> dicDataInsert = new Dictionary<string, object>();
                dicDataInsert.Add("tuNgay", tuNgayParam ?? tuNgay);
                dicDataInsert.Add("denNgay", denNgayParam ?? denNgay);
                dicDataInsert.Add("cap", capCode);
                dicDataInsert.Add("phongtiepnhanid", phongBanID.ToString());
                dicDataInsert.Add("linhvucid", linhVucID.ToString());

                string url = $"https://dashboard.example/vi-dashboard-api-1.0/iso/get_thongkedunghan_loaihoso_theocap";
                var resp = await _httpservice.PostAsync(url, dicDataInsert);
                if (!string.IsNullOrEmpty(resp.Content) && resp.Content != "null" && resp.Content != "[]")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult>>(resp.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
