// Stand-in for the core screens' services: document search (tables qlvb_vanbanden for type "I"
// and qlvb_vanbandi for "O"), dossier search (table hoso_motcua), feedback (table
// gopy), uploads (table uploads; kept and served back under every ".../website/" root),
// and the Alfresco proxy download of a kept upload.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class CoreScreens : IEndpointArea
    {
        static bool Has(JObject row, string key, params string[] fields) =>
            string.IsNullOrEmpty(key) || fields.Any(f => (row.Str(f) ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);

        static int Int(string s, int dflt) => int.TryParse(s, out var v) && v > 0 ? v : dflt;

        /// <summary>The relative path of a kept file inside a static URL ("…/website/Upload/a.jpg" → "Upload/a.jpg").</summary>
        static string StaticKey(string url)
        {
            var m = Regex.Match(url ?? "", "/(website|files)/+(.+)$", RegexOptions.IgnoreCase);
            return m.Success ? Regex.Replace(m.Groups[2].Value, "/+", "/") : null;
        }

        public void Map(Api api)
        {
            var store = api.Store;

            // Documents whose number or summary holds the keyword, 10 a page.
            api.Post(Hosts.VanBanApi + "/api/GetListTraCuuVanBan", r =>
            {
                var key = r.Form("keySearch");
                int page = Int(r.Form("pageNum"), 1), size = Int(r.Form("pageSize"), 10);
                var table = r.Form("type") == "O" ? "qlvb_vanbandi" : "qlvb_vanbanden";
                return new JArray(store.Rows(table, d => Has(d, key, "SoKyHieuGoc", "SoPhatHanh", "SoDenDayDu", "TrichYeu"))
                    .Skip((page - 1) * size).Take(size).Select(d => new JObject
                    {
                        ["VanBanId"] = d["VanBanId"], ["SoKyHieuGoc"] = d["SoKyHieuGoc"], ["SoPhatHanh"] = d["SoPhatHanh"],
                        ["SoPhatHanhDayDu"] = d["SoPhatHanh"], ["SoDenDayDu"] = d["SoDenDayDu"], ["NoiDungTrichYeu"] = d["TrichYeu"],
                        ["ButPhe"] = d["ButPhe"], ["NgayVanBan"] = d["NgayVanBan"], ["TenLoaiVanBan"] = d["TenLoaiVanBan"],
                        ["NoiPhatHanh"] = d["TenNoiPhatHanh"], ["TenTinhTrang"] = d["TenTinhTrang"],
                        ["TepDinhKems"] = string.Join("☺", ((d["FileDinhKem"] as JArray) ?? new JArray()).OfType<JObject>()
                            .Select(f => f.Str("FileEntryId") + "|" + f.Str("TenFile"))),
                    }));
            });

            // One-stop dossiers whose receipt number, sender or field holds the keyword.
            api.Post(Hosts.VpdtDash + "/iso/get_danhsachhoso_keysearch", r =>
            {
                var key = r.Form("keySearch");
                int page = Int(r.Form("page"), 1), size = Int(r.Form("pageSize"), 20);
                return new JObject
                {
                    ["danhSachHoSoMotCua"] = new JArray(store.Rows("hoso_motcua", h => Has(h, key, "soBienNhan", "tenNguoiGui", "tenLinhVuc", "tenLoaiHoSo"))
                        .Skip((page - 1) * size).Take(size)),
                };
            });

            // Keep a feedback text.
            api.Post(Hosts.PortalApi + "/api/GopY_Ins", r =>
            {
                if (string.IsNullOrWhiteSpace(r.Form("NoiDung"))) return false;
                store.Insert("gopy", new JObject
                {
                    ["Username"] = r.Form("UserName"), ["ThongTinNguoiGui"] = r.Form("ThongTinNguoiDung"),
                    ["NgayGui"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"), ["NoiDung"] = r.Form("NoiDung"),
                    ["UngDungGui"] = Int(r.Form("UngDungGui"), 1),
                }, "Id");
                return true;
            });

            // Feedback, newest first, filtered by the keyword, 10 a page.
            api.Post(Hosts.PortalApi + "/api/GopY_Lst", r =>
            {
                var key = r.Form("keySearch");
                int page = Int(r.Form("pageIndex"), 1), size = Int(r.Form("pageSize"), 10);
                return new JArray(store.Rows("gopy", g => Has(g, key, "NoiDung", "Username", "ThongTinNguoiGui"))
                    .OrderByDescending(g => g.Long("Id")).Skip((page - 1) * size).Take(size));
            });

            // The two uploads (one answers raw "~/Upload/<name>", the other "Upload/<name>" as a JSON string, which its callers put
            // after a site's root): keep the part "filedata".
            api.Post(Hosts.OfficeWeb + "/upload.ashx", r => { var p = r.KeepUpload(store, "filedata"); return Reply.Plain(p == null ? "" : "~/" + p); });
            api.Post(Hosts.OfficeWeb + "/Support/receiTypeFileFromApp", r => { var p = r.KeepUpload(store, "filedata"); return p == null ? Reply.Plain("") : (object)p; });

            // The base64 content of a kept file named by its URL (null when unknown).
            api.Post(Hosts.OfficeApi + "/api/DownloadFile", r =>
            {
                var key = StaticKey(r.Form("fileUrl")) ?? (r.Form("fileUrl") ?? "").TrimStart('~', '/');
                return store.Find("uploads", u => u.Str("Path") == key)?.Str("Base64");
            });

            // A kept file under any ".../website/" (or ".../files/") root, with its length.
            api.App.Use(async (ctx, next) =>
            {
                var key = ctx.Request.Method == "GET" ? StaticKey(ctx.Request.Path.Value) : null;
                JObject row = null;
                if (key != null)
                    lock (store.Sync) row = store.Find("uploads", u => u.Str("Path") == key);
                if (row == null) { await next(); return; }
                var bytes = Convert.FromBase64String(row.Str("Base64"));
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength = bytes.Length;
                await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
            });
        }
    }
}
