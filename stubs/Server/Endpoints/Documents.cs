// Stand-in for the document portal (PORTAL_LR, Liferay JSON-WS) that the QLVB screens
// call: Basic auth, one form field json=<object>, answers wrapped as {data:{array:[...]}} or
// {data:{...}}; updates answer {Success}. Rows come from tables qlvb_vanbanden (incoming
// documents, one work item each), qlvb_quatrinh (processing history), qlvb_files (attachments,
// base64) and qlvb_uploads (temp uploads, written here); users/phongban/chucvu are shared.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Documents : IEndpointArea
    {
        private const string Lr = Hosts.PortalLr;

        private static JObject Arr(IEnumerable<JToken> rows) => new JObject { ["data"] = new JObject { ["array"] = new JArray(rows) } };
        private static JObject One(JToken row) => new JObject { ["data"] = row };
        private static JObject Args(Call r) => string.IsNullOrEmpty(r.Form("json")) ? new JObject() : JObject.Parse(r.Form("json"));
        /// <summary>
        /// Any Authorization header that starts with "Basic " is let through here, and the user
        /// name and password in it are never read. A Liferay portal instead checks those
        /// credentials against its users.
        /// </summary>
        private static bool Authorized(Call r) => r.Context.Request.Headers["Authorization"].ToString().StartsWith("Basic ");

        public static DateTime Date(JObject row, string field) =>
            DateTime.TryParseExact(row.Str(field) ?? "", "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MaxValue;

        private static bool Open(JObject d) => !((bool?)d["DaXuLy"] ?? false);
        private static bool Late(JObject d) => Open(d) && Date(d, "HanXuLy") < DateTime.Today;

        /// <summary>loaiTK: CH = open within the deadline, QH = open past it, DXL = finished; key searches number and summary.</summary>
        private static IEnumerable<JObject> Filter(IEnumerable<JObject> rows, string loaiTK, string key)
        {
            if (loaiTK == "CH") rows = rows.Where(d => Open(d) && !Late(d));
            else if (loaiTK == "QH") rows = rows.Where(Late);
            else if (loaiTK == "DXL") rows = rows.Where(d => !Open(d));
            if (!string.IsNullOrEmpty(key) && key != "999")
                rows = rows.Where(d => (d.Str("TrichYeu") + " " + d.Str("SoKyHieuGoc") + " " + d.Str("SoDenDayDu")).IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
            return rows;
        }

        private static IEnumerable<JObject> Page(IEnumerable<JObject> rows, JObject a)
        {
            int num = Math.Max(1, (int?)a["pageNum"] ?? 1), size = Math.Max(1, (int?)a["pageSize"] ?? 10);
            return rows.Skip((num - 1) * size).Take(size);
        }

        /// <summary>Per department: open within/past deadline, finished on time/late.</summary>
        private static IEnumerable<JObject> ByDepartment(Store store, IEnumerable<JObject> docs) =>
            store.Rows("phongban").Select(p =>
            {
                var mine = docs.Where(d => d.Long("PhongBanId") == p.Long("PhongBanID")).ToList();
                var done = mine.Where(d => !Open(d)).ToList();
                return new JObject
                {
                    ["PhongBanId"] = p["PhongBanID"], ["TenPhongBan"] = p["TenPhongBan"],
                    ["DangXuLyTrongHan"] = mine.Count(d => Open(d) && !Late(d)), ["DangXuLyQuaHan"] = mine.Count(Late),
                    ["TongDangXuLy"] = mine.Count(Open),
                    ["DaXuLyDungHan"] = done.Count(d => Date(d, "NgayKetThuc") <= Date(d, "HanXuLy")),
                    ["DaXuLyTreHan"] = done.Count(d => Date(d, "NgayKetThuc") > Date(d, "HanXuLy")),
                    ["TongDaXuLy"] = done.Count,
                };
            });

        private static List<string> UserNames(Store store, JToken ids) =>
            (ids as JArray ?? new JArray()).Select(i => store.Find("users", u => u.Str("UserID") == (string)i["nguoiNhanId"]))
                .Where(u => u != null).Select(u => u.Str("FullName")).ToList();

        /// <summary>The temp uploads that a form's tepDinhKem names by fileTempId.</summary>
        private static IEnumerable<JObject> Uploads(Store store, JObject a) =>
            (a["tepDinhKem"] as JArray ?? new JArray()).Select(f => store.Find("qlvb_files", x => x.Str("FileEntryId") == (string)f["fileTempId"])).Where(f => f != null);

        private static void History(Store store, long vanBanId, string userName, string text)
        {
            var u = Auth.UserByName(store, userName);
            var cv = u == null ? null : store.Find("chucvu", c => c.Long("id") == u.Long("ChucVuID"));
            store.Insert("qlvb_quatrinh", new JObject
            {
                ["VanBanId"] = vanBanId, ["NgayXuLy"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                ["Noidungxuly"] = text, ["TenNguoiXuLy"] = u?["FullName"] ?? userName, ["ChucVu"] = cv?["tenChucVu"],
            });
        }

        public void Map(Api api)
        {
            var store = api.Store;
            IEnumerable<JObject> Docs() => store.Rows("qlvb_vanbanden");

            // The login user's open documents, counted within / past the deadline.
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-user", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var mine = Docs().Where(d => d.Is("NguoiXuLy", (string)Args(r)["userName"])).ToList();
                return Arr(new[] { new JObject { ["DangXuLyTrongHan"] = mine.Count(d => Open(d) && !Late(d)), ["DangXuLyQuaHan"] = mine.Count(Late), ["TongDangXuLy"] = mine.Count(Open) } });
            });

            // The login user's documents of one kind (CH/QH), paged.
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-user", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                return Arr(Page(Filter(Docs().Where(d => d.Is("NguoiXuLy", (string)a["tenUser"])), (string)a["loaiTK"], (string)a["key"]), a));
            });

            // The login user's open work items, optionally of one document type, paged.
            api.Post(Lr + "/jsonws/xulyvanban/danh-sach-cong-viec-van-ban-den-dxl", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                var loai = (long?)a["loaiVanBanId"] ?? 0;
                var rows = Filter(Docs().Where(d => d.Is("NguoiXuLy", (string)a["loginName"]) && Open(d) && (loai == 0 || d.Long("LoaiVanBanId") == loai)), null, (string)a["keySearch"]);
                return Arr(Page(rows, a).Select(d => new JObject
                {
                    ["VanBanId"] = d["VanBanId"], ["CongViecId"] = d["CongViecId"], ["SoVanBan"] = d["SoKyHieuGoc"], ["SoDenDayDu"] = d["SoDenDayDu"],
                    ["NoiDungTrichYeu"] = d["TrichYeu"], ["NgayVanBan"] = d["NgayVanBan"], ["NgayNhanCongViec"] = d["NgayDen"],
                    ["TenTinhTrang"] = d["TenTinhTrang"], ["TepDinhKems"] = d["FileDinhKem"],
                }));
            });

            // Counts per department (or for one classification).
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-phong-ban", r =>
                Authorized(r) ? Arr(ByDepartment(store, Docs())) : Reply.Plain("", 401));
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-phan-loai", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var ma = (string)Args(r)["maPhanLoai"];
                return Arr(ByDepartment(store, Docs().Where(d => string.IsNullOrEmpty(ma) || d.Is("MaPhanLoai", ma))));
            });

            // One department's documents of one kind (or of one classification), paged.
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phong-ban", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                return Arr(Page(Filter(Docs().Where(d => d.Str("PhongBanId") == (string)a["phongId"]), (string)a["loaiTK"], (string)a["key"]), a));
            });
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phong-ban-phan-loai", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                var ma = (string)a["maPhanLoai"];
                return Arr(Page(Filter(Docs().Where(d => d.Str("PhongBanId") == (string)a["phongId"] && (string.IsNullOrEmpty(ma) || d.Is("MaPhanLoai", ma))), (string)a["loaiTK"], (string)a["key"]), a));
            });

            // The whole unit's documents of one classification, paged.
            api.Post(Lr + "/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phan-loai", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                var ma = (string)a["maPhanLoai"];
                return Arr(Page(Filter(Docs().Where(d => string.IsNullOrEmpty(ma) || d.Is("MaPhanLoai", ma)), null, (string)a["key"]), a));
            });

            // One document with its attachments and history.
            api.Get(Lr + "/jsonws/xulyvanban/get-chi-tiet-van-ban", r =>
            {
                var d = store.Find("qlvb_vanbanden", x => x.Str("VanBanId") == r.Query("vanBanId"));
                if (d == null) return One(null);
                return One(new JObject
                {
                    ["VanBanId"] = d["VanBanId"], ["SoKyHieuGoc"] = d["SoKyHieuGoc"], ["SoPhatHanh"] = d["SoPhatHanh"], ["SoPhatHanhDayDu"] = d["SoPhatHanh"],
                    ["SoDenDayDu"] = d["SoDenDayDu"], ["NoiDungTrichYeu"] = d["TrichYeu"], ["NgayVanBan"] = d["NgayVanBan"], ["TenLoaiVanBan"] = d["TenLoaiVanBan"],
                    ["NoiPhatHanh"] = d["TenNoiPhatHanh"], ["TenNguoiXuLy"] = d["TenNguoiXuLy"], ["TenTinhTrang"] = d["TenTinhTrang"], ["TepDinhKems"] = d["FileDinhKem"],
                    ["QuaTrinhXuLys"] = new JArray(store.Rows("qlvb_quatrinh", q => q.Long("VanBanId") == d.Long("VanBanId"))),
                });
            });

            // An attachment as base64.
            api.Get(Lr + "/jsonws/danhmucdungchung/get-tep-tin-dinh-kem", r =>
            {
                var f = store.Find("qlvb_files", x => x.Str("FileEntryId") == r.Query("fileEntryId"));
                return One(f == null ? null : new JObject { ["Base64File"] = f["Base64File"], ["TenFile"] = f["TenFile"] });
            });

            // The people and departments to forward to.
            api.Get(Lr + "/jsonws/danhmucdungchung/get-users", r => Arr(store.Rows("users").Select(u =>
            {
                var cv = store.Find("chucvu", c => c.Long("id") == u.Long("ChucVuID"));
                var pb = store.Find("phongban", p => p.Long("PhongBanID") == u.Long("PhongBanID"));
                return new JObject
                {
                    ["UserId"] = u["UserID"], ["FullName"] = u["FullName"], ["UserName"] = u["UserName"],
                    ["ChucVus"] = new JArray(cv == null ? new JObject[0] : new[] { new JObject { ["ChucVuId"] = cv["id"], ["Ten"] = cv["tenChucVu"] } }),
                    ["PhongBans"] = new JArray(pb == null ? new JObject[0] : new[] { new JObject { ["PhongBanId"] = pb["PhongBanID"], ["Ten"] = pb["TenPhongBan"] } }),
                };
            })));
            api.Get(Lr + "/jsonws/danhmucdungchung/get-phong-bans", r => Arr(store.Rows("phongban").Select(p =>
                new JObject { ["PhongBanId"] = p["PhongBanID"], ["MaPhongBan"] = "PB" + p.Str("PhongBanID"), ["TenPhongBan"] = p["TenPhongBan"] })));

            // Deadline = today + soNgayXuLy working days (Saturdays and Sundays skipped).
            api.Get(Lr + "/secure/jsonws/xulyvanban/get-thoi-han-xu-ly", r =>
            {
                var day = DateTime.Today;
                for (int n = int.TryParse(r.Query("soNgayXuLy"), out var k) ? k : 0; n > 0;)
                {
                    day = day.AddDays(1);
                    if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday) n--;
                }
                return One(new JObject { ["thoiHanXuLy"] = day.ToString("dd/MM/yyyy") });
            });

            // Forward a work item to the main handler picked, a person or a department (the others are noted in the history).
            api.Post(Lr + "/jsonws/xulyvanban/chuyen-van-ban-den", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                var names = UserNames(store, a["lstNguoiNhans"]);
                var main = (a["lstNguoiNhans"] as JArray ?? new JArray()).FirstOrDefault(i => (bool?)i["xuLyChinh"] ?? false);
                var mainUser = main == null ? null : store.Find("users", u => u.Str("UserID") == (string)main["nguoiNhanId"]);
                // Departments picked whole: named in the history; a main one hands the document to its head (highest position).
                var pbs = a["lstPhongBanNhans"] as JArray ?? new JArray();
                names.AddRange(pbs.Select(i => store.Find("phongban", p => p.Str("PhongBanID") == (string)i["phongBanNhanId"])?.Str("TenPhongBan")).Where(t => t != null));
                var mainPb = pbs.FirstOrDefault(i => (bool?)i["xuLyChinh"] ?? false);
                mainUser ??= mainPb == null ? null : store.Rows("users", u => u.Str("PhongBanID") == (string)mainPb["phongBanNhanId"]).OrderBy(u => u.Long("ChucVuID")).FirstOrDefault();
                JObject doc = null;
                var n = store.Update("qlvb_vanbanden", d => d.Str("CongViecId") == (string)a["congViecId"], d =>
                {
                    if (mainUser != null) { d["NguoiXuLy"] = mainUser["UserName"]; d["TenNguoiXuLy"] = mainUser["FullName"]; d["PhongBanId"] = mainUser["PhongBanID"]; }
                    var ms = (long?)a["ngayXuLy"] ?? 0;
                    if (ms > 0) d["HanXuLy"] = DateTimeOffset.FromUnixTimeMilliseconds(ms).ToLocalTime().ToString("dd/MM/yyyy");
                    foreach (var f in Uploads(store, a))
                        ((JArray)(d["FileDinhKem"] ??= new JArray())).Add(new JObject { ["TenFile"] = f["TenFile"], ["Size"] = Convert.FromBase64String(f.Str("Base64File")).Length, ["Type"] = 1, ["FileEntryId"] = f["FileEntryId"] });
                    doc = d;
                });
                if (n == 0) return new JObject { ["Success"] = false, ["Message"] = "Không tìm thấy công việc" };
                History(store, doc.Long("VanBanId"), (string)a["tenUser"], $"Chuyển xử lý cho {string.Join(", ", names)}: {(string)a["noiDungXuLy"]}");
                return new JObject { ["Success"] = true };
            });

            // Finish a document.
            api.Post(Lr + "/jsonws/xulyvanban/ket-thuc-van-ban", r =>
            {
                if (!Authorized(r)) return Reply.Plain("", 401);
                var a = Args(r);
                var n = store.Update("qlvb_vanbanden", d => d.Str("VanBanId") == (string)a["vanBanId"], d =>
                {
                    d["DaXuLy"] = true; d["TenTinhTrang"] = "Đã xử lý"; d["NgayKetThuc"] = DateTime.Today.ToString("dd/MM/yyyy");
                });
                if (n == 0) return new JObject { ["Success"] = false };
                var files = Uploads(store, a).Select(f => f.Str("TenFile"));
                History(store, (long?)a["vanBanId"] ?? 0, (string)a["tenUser"], "Kết thúc xử lý" + (files.Any() ? " (" + string.Join(", ", files) + ")" : ""));
                return new JObject { ["Success"] = true };
            });

            // A temp upload (multipart part "File"), kept as an attachment.
            api.Post("portal.example/delegate/upload", r =>
            {
                var file = r.FormData?.Files.FirstOrDefault();
                if (file == null) return Reply.Plain("", 400);
                using var ms = new System.IO.MemoryStream();
                file.CopyTo(ms);
                var row = store.Insert("qlvb_files", new JObject { ["TenFile"] = file.FileName, ["Base64File"] = Convert.ToBase64String(ms.ToArray()) }, "FileEntryId");
                var id = row.Long("FileEntryId");
                return new JObject
                {
                    ["list"] = new JArray(new JObject
                    {
                        ["Id"] = id, ["Name"] = file.FileName, ["Size"] = ms.Length, ["Extension"] = System.IO.Path.GetExtension(file.FileName),
                        ["ContentType"] = file.ContentType, ["Url"] = "/delegate/upload/" + id, ["ThumbnailUrl"] = "", ["DeleteUrl"] = "", ["DeleteType"] = "DELETE",
                    }),
                };
            });
        }
    }
}
