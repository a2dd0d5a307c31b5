// Stand-in for the home-screen statistics: the tiles (counted from the rows of the page each
// tile opens, as that page's service counts them; the names from table dashboard_modules), the task totals (counted from table giaoviec) and the
// user's meetings between two days (table lichcongtac), which the home tab shows as today's reminders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Dashboard : IEndpointArea
    {
        /// <summary>A task is overdue when not done and its HanXuLy (yyyy-MM-dd) is before today.</summary>
        public static DateTime Due(JObject task) =>
            DateTime.TryParse(task.Str("HanXuLy"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : DateTime.MaxValue;

        public void Map(Api api)
        {
            var store = api.Store;

            // tong = open rows, ch = in time, qh = late, dxl = handled, for the user's unit (or the unit in
            // "phuong"): violations of the group (TTDT, ANTT; DDN of every ward, as the hotline page), citizen
            // reports (HTDT), late-file complaints (HSTH), land records (HSDD), tasks of every unit (PCNV). The
            // indicator rows count the district's (Huyen) or the wards' (Xa) indicators, ch = met, qh = not met, as
            // their list shows them, and carry that level (1, 2) in donviID, which the row opens the list with.
            api.Post(Hosts.PortalApi + "/api/ThongKeTong_Dashboard", r =>
            {
                var u = store.Find("users", x => x.Str("UserID") == r.Form("userID")) ?? Auth.UserByName(store, r.Form("UserName"));
                if (u == null) return new JArray();
                var unit = long.TryParse(r.Form("phuong"), out var p) && p > 0 ? p : u.Long("DonViID");
                var today = DateTime.Today;
                (List<JObject> open, Func<JObject, bool> late, int done) Rows(string key)
                {
                    bool OfGroup(JObject v) => ViPhamStats.Types(store, key, "1").Any(t => t.Str("LoaiViPhamID") == v.Str("LoaiViPhamID"));
                    var viewer = key == "DDN" ? 0 : unit;
                    switch (key)
                    {
                        case "TTDT": case "ANTT": case "DDN":
                            return (ViPhamStats.Open(store, viewer, "1", OfGroup), ViPhamStats.Late, ViPhamStats.Open(store, viewer, "1", OfGroup, true).Count);
                        case "HTDT":
                            return (ViPhamStats.Open(store, unit, "2"), ViPhamStats.Late, ViPhamStats.Open(store, unit, "2", null, true).Count);
                        case "HSTH":
                            var pahs = store.Rows("pahs", x => ViPhamStats.UnitSees(store, unit, x) && !x.Is("IsTinRac", "true"));
                            return (pahs.Where(ViPhamStats.Waiting).ToList(), ViPhamStats.Late, pahs.Count(x => !ViPhamStats.Waiting(x)));
                        case "HSDD":
                            var land = store.Rows("datdai_hoso");
                            return (land.Where(f => Statistics.IsOpen(f, "finishDate")).ToList(), f => Statistics.OpenIs(f, "QH", "appointDate", "finishDate"), land.Count(f => !Statistics.IsOpen(f, "finishDate")));
                        case "PCNV":
                            var tasks = store.Rows("nhiemvu");
                            return (tasks.Where(n => !((bool?)n["IsHoanThanh"] ?? false)).ToList(), n => Tasks.Due(n) < today, tasks.Count(n => (bool?)n["IsHoanThanh"] ?? false));
                        case "Huyen": case "Xa":
                            var level = store.Rows("chitieu", c => (bool?)store.Find("donvi", d => d.Long("DonViID") == c.Long("DonViID"))?["Quan"] == (key == "Huyen"));
                            return (level, c => !Tasks.Met(c), level.Count);
                        default:
                            return (new List<JObject>(), x => false, 0);
                    }
                }
                return new JArray(store.Rows("dashboard_modules").Select(m =>
                {
                    var key = m.Str("keyModule");
                    var (open, late, done) = Rows(key);
                    return new JObject
                    {
                        ["keyModule"] = key, ["name"] = m["name"], ["donviID"] = key == "Huyen" ? "1" : key == "Xa" ? "2" : unit.ToString(),
                        ["qh"] = open.Count(late), ["ch"] = open.Count(x => !late(x)), ["dxl"] = done,
                        ["tong"] = open.Count.ToString(), ["TongVB"] = open.Count,
                    };
                }));
            });

            // The user's open tasks (a leader, GiaoViec_LD: the unit's), and the tasks they gave (_TT).
            api.Get(Hosts.PortalApi + "/api/ThongKe_GiaoViec_Tong/{userID}/{donviID}/{roleName}", r =>
            {
                var portalId = r.Route("userID");
                var donviId = r.Route("donviID");
                var leader = r.Route("roleName") == "GiaoViec_LD";
                var today = DateTime.Today;
                var open = store.Rows("giaoviec", t => !((bool?)t["DaHoanThanh"] ?? false));
                var mine = open.Where(t => leader ? t.Str("DonViID") == donviId : t.Str("NguoiXuLyID") == portalId).ToList();
                var given = open.Where(t => t.Str("NguoiGiaoID") == portalId).ToList();
                var u = store.Find("users", x => x.Str("User_PortalID") == portalId);
                return new JObject
                {
                    ["userID"] = long.TryParse(portalId, out var id) ? id : 0,
                    ["ID"] = 0,
                    ["ConHan"] = mine.Count(t => Due(t) >= today),
                    ["QuaHan"] = mine.Count(t => Due(t) < today),
                    ["SapDenHan"] = mine.Count(t => Due(t) >= today && Due(t) <= today.AddDays(3)).ToString(),
                    ["tong"] = mine.Count.ToString(),
                    ["FullName"] = u?["FullName"],
                    ["IsDonVi"] = leader,
                    ["NguoiGiaoID"] = 0,
                    ["ConHan_TT"] = given.Count(t => Due(t) >= today),
                    ["QuaHan_TT"] = given.Count(t => Due(t) < today),
                    ["Tong_TT"] = given.Count,
                };
            });

            // The meetings a user chairs or attends from tuNgay to denNgay (yyyy-MM-dd), approved ones only.
            api.Post(Hosts.VpdtDash + "/lich_cong_tac/lichTrongTuanTheoNguoiDung", r =>
            {
                var id = Auth.UserByName(store, r.Form("nguoiDungId"))?.Str("User_PortalID");
                DateTime Day(string v) => DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : DateTime.MinValue;
                var from = Day(r.Form("tuNgay")); var to = Day(r.Form("denNgay"));
                var rows = store.Rows("lichcongtac", l => id != null && l.Long("daDuyet") == 1 &&
                    Day(l.Str("ngayHop")) >= from && Day(l.Str("ngayHop")) <= to &&
                    (l.Str("canBoID_ChuTri") == id || (l.Str("thanhPhanID") ?? "").Split(',').Contains(id)));
                return new JObject
                {
                    ["listSchedule"] = new JArray(rows.OrderBy(l => l.Str("ngayHop")).Select(l => new JObject
                    {
                        ["lichCongTacID"] = l["lichCongTacID"], ["noidung"] = l["noiDungCongViec"], ["nguoichutri"] = l["nguoiChuTri"],
                        ["diadiem"] = l["tenPhongHop"], ["ngayhop"] = Day(l.Str("ngayHop")).ToString("dd/MM/yyyy"),
                        ["giohop"] = DateTime.Parse(l.Str("ngayHop"), CultureInfo.InvariantCulture).ToString("HH:mm"),
                    })),
                };
            });
        }
    }
}
