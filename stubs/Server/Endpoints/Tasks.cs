// Stand-in for the task-assignment service and its
// attachment uploads, answered from tables giaoviec, giaoviec_quatrinh, nhiemvu,
// chitieu. Task states (TinhTrangID): 1 new, 2 reported, 3 approved (done), 4 returned.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Tasks : IEndpointArea
    {
        static readonly string[] StateNames = { "", "Mới giao", "Đã báo cáo", "Đã duyệt", "Trả lại" };

        static JArray Files(string joined) => new JArray((joined ?? "").Split('@', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => new JObject { ["name"] = Path.GetFileName(p), ["path"] = p }));

        static int State(JObject t) => t.Long("TinhTrangID") > 0 ? (int)t.Long("TinhTrangID") : ((bool?)t["DaHoanThanh"] ?? false) ? 3 : 1;

        static bool Open(JObject t) => State(t) != 3;

        /// <summary>"ch" in time, "qh" late, "sdh" due within 3 days, else any.</summary>
        static bool Deadline(JObject t, string filter)
        {
            var due = Dashboard.Due(t);
            var today = DateTime.Today;
            switch ((filter ?? "").ToLowerInvariant())
            {
                case "ch": return Open(t) && due >= today;
                case "qh": return Open(t) && due < today;
                case "sdh": return Open(t) && due >= today && due <= today.AddDays(3);
                default: return true;
            }
        }

        public void Map(Api api)
        {
            var store = api.Store;
            string Name(long portalId) => store.Find("users", u => u.Long("User_PortalID") == portalId)?.Str("FullName");
            string UnitName(long id) => store.Find("donvi", d => d.Long("DonViID") == id)?.Str("TenDonVi");
            string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            string Day(string s) => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("yyyy-MM-dd") : s;

            JObject Result(JObject t, int total)
            {
                var s = State(t);
                return new JObject
                {
                    ["GiaoViecID"] = t.Long("GiaoViecID"), ["NoiDungGiaoViec"] = t["NoiDungGiaoViec"],
                    ["NgayGiaoViec"] = t["NgayGiao"], ["HanXuLy"] = t["HanXuLy"],
                    ["FileGiaoViec"] = t["FileGiaoViec"], ["attachFileEntrys"] = Files(t.Str("FileGiaoViec")),
                    ["NguoiGiaoViecID"] = t.Long("NguoiGiaoID"), ["TenNguoiGiaoViec"] = Name(t.Long("NguoiGiaoID")),
                    ["NguoiThucHienID"] = t.Long("NguoiXuLyID"), ["TenNguoiThucHien"] = Name(t.Long("NguoiXuLyID")),
                    ["DonViThucHienID"] = t.Long("DonViID"), ["TenDonViThucHien"] = UnitName(t.Long("DonViID")),
                    ["NoiDungBaoCao"] = t["NoiDungBaoCao"], ["NgayBaoCao"] = t["NgayBaoCao"],
                    ["FileBaoCao"] = t["FileBaoCao"], ["attachFileBaoCao"] = Files(t.Str("FileBaoCao")),
                    ["DuyetBaoCao"] = s == 3 ? "Đã duyệt" : s == 4 ? "Trả lại" : null,
                    ["NoiDungTraLai"] = t["NoiDungTraLai"], ["NgayDuyet"] = t["NgayDuyet"], ["TenNguoiDuyet"] = t["TenNguoiDuyet"],
                    ["TinhTrangID"] = s, ["TenTinhTrang"] = StateNames[s],
                    ["totalCount"] = total,
                };
            }

            JArray Page(IEnumerable<JObject> rows, Call r)
            {
                var key = r.Form("keySearch");
                var list = rows.Where(t => string.IsNullOrEmpty(key) || (t.Str("NoiDungGiaoViec") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderByDescending(t => t.Long("GiaoViecID")).ToList();
                int page = Math.Max(1, (int)r.FormLong("pageNum")), size = (int)r.FormLong("pageSize");
                if (size <= 0) size = 20;
                return new JArray(list.Skip((page - 1) * size).Take(size).Select(t => Result(t, list.Count)));
            }

            void History(long id, string from, string to, string text, string due, int state, string files) =>
                store.Insert("giaoviec_quatrinh", new JObject
                {
                    ["GiaoViecID"] = id, ["NguoiChuyen"] = from, ["NguoiNhan"] = to, ["NoiDung"] = text, ["HanXuLy"] = due,
                    ["NgayChuyen"] = Now(), ["CreatedDate"] = Now(), ["TinhTrangID"] = state.ToString(), ["TenTrangThai"] = StateNames[state],
                    ["UpLoadURL"] = files,
                }, "QuaTrinhID");

            JObject Token(int rows, long id, string message, long toPortalId)
            {
                var u = store.Find("users", x => x.Long("User_PortalID") == toPortalId);
                return new JObject
                {
                    ["Row_Inserted"] = rows, ["GiaoViecID"] = id, ["ThongBao"] = message,
                    ["Token"] = u == null ? null : store.Find("tokens", x => x.Long("UserID") == u.Long("UserID"))?.Str("Token"),
                    ["UserName"] = u?["UserName"], ["FullName"] = u?["FullName"],
                };
            }

            JObject Add(long parent, long giver, long doer, long unit, string text, string due, string files)
            {
                var t = store.Insert("giaoviec", new JObject
                {
                    ["NoiDungGiaoViec"] = text, ["NguoiGiaoID"] = giver, ["NguoiXuLyID"] = doer, ["DonViID"] = unit,
                    ["NgayGiao"] = DateTime.Today.ToString("yyyy-MM-dd"), ["HanXuLy"] = Day(due), ["DaHoanThanh"] = false,
                    ["TinhTrangID"] = 1, ["FileGiaoViec"] = files, ["ParentID"] = parent,
                }, "GiaoViecID");
                History(t.Long("GiaoViecID"), Name(giver), Name(doer), text, Day(due), 1, files);
                return t;
            }

            // One task; its history, oldest first.
            api.Get(Hosts.PortalApi + "/api/ThongKe_GiaoViecChiTiet/{id}", r =>
            {
                var t = store.Find("giaoviec", x => x.Str("GiaoViecID") == r.Route("id"));
                return t == null ? null : Result(t, 1);
            });
            api.Get(Hosts.PortalApi + "/api/ThongKe_GiaoViecQuaTrinhByID/{id}", r =>
                new JArray(store.Rows("giaoviec_quatrinh", q => q.Str("GiaoViecID") == r.Route("id")).OrderBy(q => q.Long("QuaTrinhID"))
                    .Select(q => { q["attachFileEntrys"] = Files(q.Str("UpLoadURL")); return q; })));

            // "DV" the tasks a user gave (a leader: the whole unit's), "XL" the tasks they must do; every row
            // carries both lists' totals (totalCount, totalCount_XuLy), which the tabs show; an empty first page is one totals row (GiaoViecID -1).
            api.Post(Hosts.PortalApi + "/api/ThongKe_GiaoViecByUserID", r =>
            {
                var me = r.FormLong("userID");
                var leader = store.Find("users", u => u.Long("User_PortalID") == me)?.Str("RoleName") == "GiaoViec_LD";
                bool Given(JObject t) => t.Long("NguoiGiaoID") == me || (leader && t.Str("DonViID") == r.Form("donviID"));
                bool ToDo(JObject t) => t.Long("NguoiXuLyID") == me;
                var key = r.Form("keySearch");
                var rows = store.Rows("giaoviec", t => Deadline(t, r.Form("tinhTrang"))
                    && (string.IsNullOrEmpty(key) || (t.Str("NoiDungGiaoViec") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0));
                var page = Page(rows.Where(r.Form("loaiTK") == "DV" ? Given : ToDo), r);
                if (page.Count == 0 && r.FormLong("pageNum") <= 1) page.Add(new JObject { ["GiaoViecID"] = -1 });
                int given = rows.Count(Given), toDo = rows.Count(ToDo);
                foreach (var t in page) { t["totalCount"] = given; t["totalCount_XuLy"] = toDo; }
                return page;
            });

            // "DGV" tasks the user gave, "DBC" those reported back to them; "ch"/"qh" one assignee's tasks from NguoiGiaoID.
            api.Post(Hosts.PortalApi + "/api/ThongKe_GiaoViecList", r =>
            {
                var user = r.FormLong("userID");
                var kind = r.Form("loaiTK") ?? "";
                Func<JObject, bool> which = kind == "DGV" ? t => t.Long("NguoiGiaoID") == user
                    : kind == "DBC" ? t => t.Long("NguoiGiaoID") == user && State(t) == 2
                    : t => t.Long("NguoiXuLyID") == user && t.Long("NguoiGiaoID") == r.FormLong("NguoiGiaoID") && Deadline(t, kind);
                return Page(store.Rows("giaoviec", t => which(t)), r);
            });

            JObject Counts(IEnumerable<JObject> rows, long userId, long id, long giver)
            {
                var open = rows.Where(Open).ToList();
                return new JObject
                {
                    ["userID"] = userId, ["ID"] = id, ["FullName"] = Name(id == 0 ? userId : id), ["IsDonVi"] = false, ["NguoiGiaoID"] = giver,
                    ["ConHan"] = open.Count(t => Deadline(t, "ch")), ["QuaHan"] = open.Count(t => Deadline(t, "qh")),
                    ["SapDenHan"] = open.Count(t => Deadline(t, "sdh")).ToString(), ["tong"] = open.Count.ToString(),
                };
            }

            // Per person who gave tasks in the unit; per assignee of one giver.
            api.Get(Hosts.PortalApi + "/api/ThongKe_PCGiaoViec_TheoLD/{userID}/{donviID}", r =>
                new JArray(store.Rows("giaoviec", t => t.Str("DonViID") == r.Route("donviID")).GroupBy(t => t.Long("NguoiGiaoID"))
                    .OrderBy(g => g.Key).Select(g => Counts(g, g.Key, 0, g.Key))));
            api.Post(Hosts.PortalApi + "/api/App_ThongKe_PCGiaoViec_TheoUser", r =>
            {
                var giver = r.FormLong("userID");
                return new JArray(store.Rows("giaoviec", t => t.Long("NguoiGiaoID") == giver && Deadline(t, r.Form("tinhTrang")))
                    .GroupBy(t => t.Long("NguoiXuLyID")).OrderBy(g => g.Key).Select(g => Counts(g, giver, g.Key, giver)));
            });

            // The unit's people ("CN_<PortalID>") and, with IsDonVi, the units ("DV_<DonViID>").
            api.Post(Hosts.PortalApi + "/api/App_GetListUser_DonVi/", r =>
            {
                var key = r.Form("KeySearch") ?? "";
                bool Hit(string s) => key == "" || (s ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0;
                var rows = string.Equals(r.Form("IsDonVi"), "true", StringComparison.OrdinalIgnoreCase)
                    ? store.Rows("donvi", d => Hit(d.Str("TenDonVi"))).Select(d => new JObject
                    {
                        ["UserID"] = d.Long("DonViID"), ["FullName"] = d["TenDonVi"], ["TenDonVi"] = d["TenDonVi"],
                        ["DonViID"] = d.Long("DonViID"), ["IsDonVi"] = true, ["Loai"] = "DV_" + d.Long("DonViID"),
                    })
                    : store.Rows("users", u => u.Str("DonViID") == r.Form("donviID") && u.Str("User_PortalID") != r.Form("userID") && Hit(u.Str("FullName")))
                        .Select(u => new JObject
                        {
                            ["UserID"] = u.Long("User_PortalID"), ["UserName"] = u["UserName"], ["FullName"] = u["FullName"], ["Avatar"] = u["UrlImage"],
                            ["TenDonVi"] = UnitName(u.Long("DonViID")), ["DonViID"] = u.Long("DonViID"), ["IsDonVi"] = false,
                            ["Loai"] = "CN_" + u.Long("User_PortalID"),
                        });
                int page = Math.Max(1, (int)r.FormLong("pageNum")), size = (int)r.FormLong("pageSize");
                return new JArray(rows.Skip((page - 1) * Math.Max(size, 1)).Take(size <= 0 ? int.MaxValue : size));
            });

            // One task per picked person (CN_) or unit (DV_, to its leader).
            api.Post(Hosts.PortalApi + "/api/App_GiaoViec_Ins_V2/", r =>
            {
                var giver = r.FormLong("NguoiGiaoViecID");
                var text = r.Form("NoiDungGiaoViec");
                if (string.IsNullOrWhiteSpace(text)) return Token(0, 0, "Thiếu nội dung giao việc", 0);
                long first = 0, doer = 0;
                foreach (var pick in (r.Form("ListCB_DV") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pick.Split('_');
                    if (parts.Length != 2 || !long.TryParse(parts[1], out var id)) continue;
                    var u = parts[0] == "DV"
                        ? store.Rows("users", x => x.Long("DonViID") == id).OrderByDescending(x => (bool?)x["IsLanhDaoDonVi"] ?? false).FirstOrDefault()
                        : store.Find("users", x => x.Long("User_PortalID") == id);
                    if (u == null) continue;
                    doer = u.Long("User_PortalID");
                    var t = Add(0, giver, doer, u.Long("DonViID"), text, r.Form("HanXuLyGV"), r.Form("TepTin"));
                    if (first == 0) first = t.Long("GiaoViecID");
                }
                return first == 0 ? Token(0, 0, "Chưa chọn người thực hiện", 0) : Token(1, first, "Giao việc thành công", doer);
            });

            // A sub-task under GiaoViec_ParentID.
            api.Post(Hosts.PortalApi + "/api/App_PhanCong_Ins/", r =>
            {
                var doer = r.FormLong("NguoiThucHienID");
                if (doer == 0 || string.IsNullOrWhiteSpace(r.Form("NoiDungGiaoViec"))) return Token(0, 0, "Thiếu thông tin phân công", 0);
                var parent = r.FormLong("GiaoViec_ParentID");
                var t = Add(parent, r.FormLong("NguoiGiaoViecID"), doer, r.FormLong("DonViThucHienID"), r.Form("NoiDungGiaoViec"), r.Form("HanXuLyGV"), r.Form("TepTin"));
                History(parent, r.Form("TenNguoiGiaoViec"), Name(doer), "Phân công: " + r.Form("NoiDungGiaoViec"), Day(r.Form("HanXuLyGV")), 1, r.Form("TepTin"));
                return Token(1, t.Long("GiaoViecID"), "Phân công thành công", doer);
            });

            // 1 when deleted, 0 when unknown.
            api.Get(Hosts.PortalApi + "/api/ThongKe_GiaoViec_Delete/{id}", r =>
            {
                var n = store.Delete("giaoviec", t => t.Str("GiaoViecID") == r.Route("id"));
                store.Delete("giaoviec_quatrinh", q => q.Str("GiaoViecID") == r.Route("id"));
                return n > 0 ? 1 : 0;
            });

            // Edit; report (state 2); approve (3) or return (4).
            JObject Change(Call r, Action<JObject> change, string message, Func<JObject, (string, string, string, int, string)> history)
            {
                var id = r.FormLong("GiaoViecID");
                if (store.Update("giaoviec", t => t.Long("GiaoViecID") == id, change) == 0) return Token(0, id, "Không tìm thấy công việc", 0);
                var t = store.Find("giaoviec", x => x.Long("GiaoViecID") == id);
                var (from, to, text, state, files) = history(t);
                History(id, from, to, text, t.Str("HanXuLy"), state, files);
                return Token(1, id, message, state == 2 ? t.Long("NguoiGiaoID") : t.Long("NguoiXuLyID"));
            }
            api.Post(Hosts.PortalApi + "/api/App_GiaoViec_Edit", r => Change(r, t =>
            {
                if (r.FormLong("NguoiThucHienID") > 0) { t["NguoiXuLyID"] = r.FormLong("NguoiThucHienID"); t["DonViID"] = r.FormLong("DonViThucHienID"); }
                t["NoiDungGiaoViec"] = r.Form("NoiDungGiaoViec");
                t["HanXuLy"] = Day(r.Form("HanXuLyGV"));
                if (!string.IsNullOrEmpty(r.Form("TepTin"))) t["FileGiaoViec"] = r.Form("TepTin");
            }, "Cập nhật thành công", t => (Name(t.Long("NguoiGiaoID")), Name(t.Long("NguoiXuLyID")), "Sửa: " + t.Str("NoiDungGiaoViec"), State(t), r.Form("TepTin"))));
            api.Post(Hosts.PortalApi + "/api/App_BaoCaoGiaoViec", r => Change(r, t =>
            {
                t["NoiDungBaoCao"] = r.Form("NoiDungGiaoViec"); t["NgayBaoCao"] = Now(); t["FileBaoCao"] = r.Form("TepTin"); t["TinhTrangID"] = 2;
            }, "Báo cáo thành công", t => (Name(t.Long("NguoiXuLyID")), Name(t.Long("NguoiGiaoID")), "Báo cáo: " + r.Form("NoiDungGiaoViec"), 2, r.Form("TepTin"))));
            api.Post(Hosts.PortalApi + "/api/App_Duyet_TraLai_GiaoViec", r =>
            {
                var ok = string.Equals(r.Form("IsDuyet"), "true", StringComparison.OrdinalIgnoreCase);
                return Change(r, t =>
                {
                    t["TinhTrangID"] = ok ? 3 : 4; t["DaHoanThanh"] = ok; t["NgayDuyet"] = Now(); t["TenNguoiDuyet"] = r.Form("TenNguoiGiaoViec");
                    t["NoiDungTraLai"] = ok ? null : r.Form("NoiDungGiaoViec");
                }, ok ? "Duyệt thành công" : "Trả lại thành công",
                t => (r.Form("TenNguoiGiaoViec"), Name(t.Long("NguoiXuLyID")), (ok ? "Duyệt" : "Trả lại: " + r.Form("NoiDungGiaoViec")), ok ? 3 : 4, null));
            });

            // The task and schedule uploads: keep the uploaded part, answer its URL as a JSON string.
            foreach (var root in new[] { "files.example/App.Example/ServiceAPI", "upload.example/App/ServiceAPI", "upload.example/ServiceAPI",
                                         "upload.example/App.Portal/ServiceAPI", "api.example/App.Portal/ServiceAPI" })
                api.Post(root + "/api/UploadFileAlfresco/", r => r.KeepUpload(store) is string path ? "http://files.example/website/" + path : (object)Reply.Plain("", 400));

            // Missions per unit and one unit's missions; indicators likewise.
            api.Post(Hosts.PortalApi + "/api/GetDSNhiemVu", r =>
                new JArray(store.Rows("donvi").Select(d =>
                {
                    var mine = store.Rows("nhiemvu", n => n.Long("DonViID") == d.Long("DonViID") && !((bool?)n["IsHoanThanh"] ?? false));
                    return new JObject
                    {
                        ["TenDonVi"] = d["TenDonVi"], ["DonViID"] = d.Long("DonViID"), ["CapDonVi"] = ((bool?)d["Quan"] ?? false) ? 1 : 2,
                        ["ChuaThucHien_ConHan"] = mine.Count(n => Due(n) >= DateTime.Today), ["ChuaThucHien_HetHan"] = mine.Count(n => Due(n) < DateTime.Today),
                    };
                })));
            api.Post(Hosts.PortalApi + "/api/GetChiTietNhiemVu", r =>
            {
                var rows = store.Rows("nhiemvu", n => n.Str("DonViID") == r.Form("DonViID") && !((bool?)n["IsHoanThanh"] ?? false)
                    && (r.Form("LoaiThongKe") == "ChuaThucHien_HetHan" ? Due(n) < DateTime.Today : Due(n) >= DateTime.Today));
                return new JArray(rows.Select(n => { n["totalCount"] = rows.Count; return n; }));
            });
            api.Post(Hosts.PortalApi + "/api/GetDSChiTieu", r =>
                new JArray(store.Rows("donvi", d => r.Form("CapDonVi") == (((bool?)d["Quan"] ?? false) ? "1" : "2")).Select(d =>
                {
                    var mine = store.Rows("chitieu", c => c.Long("DonViID") == d.Long("DonViID"));
                    return new JObject
                    {
                        ["TenDonVi"] = d["TenDonVi"], ["DonViID"] = d.Long("DonViID"), ["CapDonVi"] = r.Form("CapDonVi"), ["DaNhan"] = mine.Count,
                        ["Dat"] = mine.Count(Met), ["KhongDat"] = mine.Count(c => !Met(c)),
                    };
                })));
            api.Post(Hosts.PortalApi + "/api/GetChiTietChiTieu", r =>
                new JArray(store.Rows("chitieu", c => c.Str("DonViID") == r.Form("DonViID")
                    && (r.Form("LoaiThongKe") == "Dat" ? Met(c) : r.Form("LoaiThongKe") != "KhongDat" || !Met(c)))));
        }

        public static DateTime Due(JObject n) =>
            DateTime.TryParse(n.Str("ThoiHanBaoCao"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : DateTime.MaxValue;

        /// <summary>An indicator is met when what was done reaches what was set.</summary>
        public static bool Met(JObject c) => (double?)c["SoThucHien"] >= (double?)c["SoGiao"];
    }
}
