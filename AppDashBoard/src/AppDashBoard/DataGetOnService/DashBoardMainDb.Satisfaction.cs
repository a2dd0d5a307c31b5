/*
 * Reads two values from an outside service through its own HttpClient instead of httpService. The
 * user name is posted as encoded content to two absolute endpoints in turn, and the first row of
 * each reply is kept. The client keeps cookies, follows redirects, allows a proxy, accepts gzip or
 * deflate when the handler supports it, and times out after 20 seconds. Any exception, a timeout
 * included, makes the whole result null.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.MucDoHaiLong;
using AppDashBoard.Services.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
        public static async Task<List<MucDoHaiLong>> GetDataMDHL(string userName )
        {
            try
            {
                // Rows are only ever appended, so the list can hold zero, one or two entries. If
                // the first reply is empty and the second is not, the second value sits at index
                // 0, so position alone does not tell the two apart.
                List<MucDoHaiLong> lst_Data = new List<MucDoHaiLong>();
                string _url_tiepnhan = "https://danhgia.example/api/ThongKeDashboard/TyLeHaiLongKhiNopHoSo";
                string _url_traketqua = "https://danhgia.example/api/ThongKeDashboard/TyLeHaiLongKhiTraHoSo";
                var cookies = new CookieContainer();
                var handler = new HttpClientHandler
                {
                    AllowAutoRedirect = true,
                    UseCookies = true,
                    CookieContainer = cookies,
                    UseProxy = true,

                };
                if (handler.SupportsAutomaticDecompression)
                {
                    handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                }
                // Disposing the client at the end of this block also disposes the handler it was
                // built with; the same content object is posted to both endpoints.
                using (var _httpClient = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) })
                {
                    var dict = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "UserName",  userName}
                   
                };
                    var dataContent = new CustomFormUrlEncodedContent(dict);
                    var response_a = await _httpClient.PostAsync(_url_tiepnhan, dataContent);
                    var contentResult_a = await response_a.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(contentResult_a))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MucDoHaiLong>>(contentResult_a);
                        if (obj != null)
                        {
                            // FirstOrDefault on an empty array adds a null element, so callers can
                            // receive null entries in the list.
                            lst_Data.Add(obj?.FirstOrDefault());
                        }
                    }


                    var response = await _httpClient.PostAsync(_url_traketqua, dataContent);
                    var contentResult = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(contentResult))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MucDoHaiLong>>(contentResult);
                        if (obj != null)
                        {
                            lst_Data.Add(obj?.FirstOrDefault());
                        }
                    }
                }
                return lst_Data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
