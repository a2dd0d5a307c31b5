// Stand-in for the home-screen statistics: STAT-01 (tiles, counted from table dashboard_items by
// keyModule and TinhTrang ch/qh/dxl), TASK-03 (task totals, counted from table giaoviec) and the
// user's meetings between two days (table lichcongtac), which the home tab shows as today's reminders.
using System;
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

            // STAT-01: a district user sees every unit's items, a ward user their own unit's.
            api.Post(Hosts.PortalApi + "/api/ThongKeTong_Dashboard", r =>
            {
                var u = store.Find("users", x => x.Str("UserID") == r.Form("userID")) ?? Auth.UserByName(store, r.Form("UserName"));
                if (u == null) return new JArray();
                var unit = Contacts.Unit(store, u);
                var district = (bool?)unit?["Quan"] ?? false;
                var phuong = r.Form("phuong");
                var items = store.Rows("dashboard_items", i =>
                    (district || i.Long("donviID") == u.Long("DonViID")) &&
                    (string.IsNullOrEmpty(phuong) || i.Str("donviID") == phuong));
                return new JArray(store.Rows("dashboard_modules").Select(m =>
                {
                    var mine = items.Where(i => i.Is("keyModule", m.Str("keyModule"))).ToList();
                    int Count(string state) => mine.Count(i => i.Is("TinhTrang", state));
                    return new JObject
                    {
                        ["keyModule"] = m["keyModule"], ["name"] = m["name"], ["donviID"] = u.Str("DonViID"),
                        ["qh"] = Count("qh"), ["ch"] = Count("ch"), ["dxl"] = Count("dxl"),
                        ["tong"] = mine.Count.ToString(), ["TongVB"] = mine.Count,
                    };
                }));
            });

            // TASK-03: the user's open tasks (a leader, GiaoViec_LD: the unit's), and the tasks they gave (_TT).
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
