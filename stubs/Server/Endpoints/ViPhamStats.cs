// Stand-in for the violation statistics on the home tab
// and for the late-file complaints (PAHS) on
// PORTAL_API. Violations are the rows of table vipham kept by Endpoints/ViPham.cs (its statuses:
// 1 and 7 wait for a record (BB), 2 waits for a decision (QD), the rest are handled; LoaiPADT 1 =
// violation, 2 = citizen report; a type in vp_loaivipham may name its group in NhomPA: TTDT, ANTT,
// DDN). Late-file complaints are table pahs (TinhTrangID 1 = waiting, 15 = handled on site),
// their types pahs_loai, their follows pahs_quantam.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class ViPhamStats : IEndpointArea
    {
        const string P = Hosts.PortalApi + "/api/";
        static readonly long[] WaitBB = { 1, 7 };
        const long WaitQD = 2;

        static bool Has(string v) => !string.IsNullOrEmpty(v) && v != "0" && v != "null";

        static DateTime? Date(string v) =>
            DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;

        public static bool Late(JObject row) => (Date(row.Str("HanXuLy")) ?? DateTime.MaxValue) < DateTime.Now;

        static bool DueIs(JObject row, string han) => han == "QH" ? Late(row) : han == "CH" ? !Late(row) : true;

        static JArray Page(IEnumerable<JObject> rows, string page, string size)
        {
            int.TryParse(page, out var p); int.TryParse(size, out var s);
            if (p < 1) p = 1; if (s < 1) s = 10;
            return new JArray(rows.OrderByDescending(v => Date(v.Str("ThoiGianPhanAnh"))).Skip((p - 1) * s).Take(s)
                .Select((v, i) => { v["STT"] = (p - 1) * s + i + 1; return v; }));
        }

        static bool Match(JObject v, string key) => !Has(key) ||
            new[] { "NoiDungPhanAnh", "SoNha", "TenDuong", "TenPhuong", "NguoiPhanAnh" }.Any(k => (v.Str(k) ?? "").IndexOf(key.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);

        /// <summary>"BB" = waiting for a record, "QD" = waiting for a decision, else either.</summary>
        static bool StageIs(JObject v, string stage)
        {
            var s = v.Long("TinhTrangID");
            return stage == "BB" ? WaitBB.Contains(s) : stage == "QD" ? s == WaitQD : WaitBB.Contains(s) || s == WaitQD;
        }

        static JObject Unit(Store store, long id) => store.Find("donvi", d => d.Long("DonViID") == id);
        static bool District(Store store, long unitId) => Unit(store, unitId)?.Is("Quan", "true") ?? true;

        /// <summary>Types of a group (NhomPA), when the catalog names groups; else every type of that LoaiPADT.</summary>
        public static List<JObject> Types(Store store, string group, string padt)
        {
            var all = store.Rows("vp_loaivipham", t => !t.Has("LoaiPADT") || t.Is("LoaiPADT", padt));
            return all.Any(t => t.Has("NhomPA")) && Has(group) ? all.Where(t => t.Is("NhomPA", group)).ToList() : all;
        }

        /// <summary>Open violations that a unit sees (the district unit sees every ward's); with <paramref name="handled"/>, the handled ones (not spam).</summary>
        public static List<JObject> Open(Store store, long viewerUnit, string padt, Func<JObject, bool> where = null, bool handled = false) => store.Rows("vipham", v =>
            !v.Is("IsDelete", "true") && v.Str("LoaiPADT") == padt && (handled ? !StageIs(v, "") && v.Long("TinhTrangID") != 9 : StageIs(v, "")) &&
            (District(store, viewerUnit) || v.Long("DonViXuLyID") == viewerUnit) && (where == null || where(v)))
            .Select(v =>
            {
                v["TenLoaiViPham"] = v.Str("TenLoaiViPham") ?? store.Find("vp_loaivipham", t => t.Str("LoaiViPhamID") == v.Str("LoaiViPhamID"))?.Str("TenLoaiViPham");
                v["TenDonViXuLy"] ??= Unit(store, v.Long("DonViXuLyID"))?["TenDonVi"];
                return v;
            }).ToList();

        /// <summary>A late-file complaint still waiting for handling.</summary>
        public static bool Waiting(JObject p) => p.Long("TinhTrangID") == 1 && !p.Is("IsTinRac", "true");

        /// <summary>The complaints that a unit sees (the district unit sees every unit's).</summary>
        public static bool UnitSees(Store store, long viewerUnit, JObject p) => District(store, viewerUnit) || p.Long("DonViID") == viewerUnit;

        public void Map(Api api)
        {
            var store = api.Store;
            JObject Unit(long id) => ViPhamStats.Unit(store, id);
            bool District(long unitId) => ViPhamStats.District(store, unitId);
            JObject UserById(string id) => store.Find("users", u => u.Str("UserID") == id);
            List<JObject> Types(string group, string padt) => ViPhamStats.Types(store, group, padt);
            List<JObject> Open(long viewerUnit, string padt, Func<JObject, bool> where = null) => ViPhamStats.Open(store, viewerUnit, padt, where);

            JObject TypeCounts(JObject t, List<JObject> rows, string bbQ, string bbC, string qdQ, string qdC, string idName)
            {
                var mine = rows.Where(v => v.Str("LoaiViPhamID") == t.Str("LoaiViPhamID")).ToList();
                return new JObject
                {
                    [idName] = t["LoaiViPhamID"], ["TenLoaiViPham"] = t["TenLoaiViPham"],
                    [bbQ] = mine.Count(v => StageIs(v, "BB") && Late(v)), [bbC] = mine.Count(v => StageIs(v, "BB") && !Late(v)),
                    [qdQ] = mine.Count(v => StageIs(v, "QD") && Late(v)), [qdC] = mine.Count(v => StageIs(v, "QD") && !Late(v)),
                    ["userName_Active"] = "",
                };
            }

            // Open violations of a group (phuong = TTDT/ANTT) by type and by handling unit, and citizen reports by unit.
            api.Post(P + "ThongKeVPTT_TongHop_V2", r =>
            {
                var viewer = UserById(r.Form("UserID"));
                var viewerUnit = viewer?.Long("DonViID") ?? 0;
                var types = Types(r.Form("phuong"), "1");
                var rows = Open(viewerUnit, "1", v => types.Any(t => t.Str("LoaiViPhamID") == v.Str("LoaiViPhamID")));
                var reports = Open(viewerUnit, "2");
                return new JObject
                {
                    ["LoaiViPham"] = new JArray(types.Select(t => TypeCounts(t, rows, "QuaHanBb", "ConHanBb", "QuaHanQd", "ConhanQd", "LoaiViPhamId"))),
                    ["DonVi"] = new JArray(rows.GroupBy(v => v.Long("DonViXuLyID")).Select(g => new JObject
                    {
                        ["UserName"] = store.Find("users", u => u.Long("DonViID") == g.Key)?["UserName"] ?? "",
                        ["FullName"] = Unit(g.Key)?["TenDonVi"], ["PhuongTo"] = Unit(g.Key)?["MaPhuongXa"],
                        ["QuaHan"] = g.Count(Late), ["ConHan"] = g.Count(v => !Late(v)), ["userName_Active"] = "",
                    })),
                    ["PhanAnh"] = new JArray(reports.GroupBy(v => v.Long("DonViXuLyID")).Select((g, i) => new JObject
                    {
                        ["ID"] = g.Key, ["STT"] = i + 1, ["TenDonVi"] = Unit(g.Key)?["TenDonVi"], ["intPhanAnh"] = g.Count(),
                        ["ConHan"] = g.Count(v => !Late(v)), ["QuaHan"] = g.Count(Late), ["userName_Active"] = "",
                    })),
                };
            });

            // Open citizen reports, in total and by unit.
            api.Post(P + "PhanAnhVPTT_PVLD", r =>
            {
                var rows = Open(UserById(r.Form("userID"))?.Long("DonViID") ?? r.FormLong("donviID"), "2");
                return new JObject
                {
                    ["phanAnhVP"] = new JObject { ["conhan"] = rows.Count(v => !Late(v)), ["quahan"] = rows.Count(Late), ["tong"] = rows.Count },
                    ["lstphanAnhVPByDonVi"] = new JArray(rows.GroupBy(v => v.Long("DonViXuLyID")).Select((g, i) => new JObject
                    {
                        ["stt"] = i + 1, ["id"] = g.Key, ["tenDonVi"] = Unit(g.Key)?["TenDonVi"], ["intPhanAnh"] = g.Count(),
                        ["conHan"] = g.Count(v => !Late(v)), ["quaHan"] = g.Count(Late),
                    })),
                };
            });

            // One unit's open citizen reports, CH or QH.
            api.Post(P + "ThongKePhanAnhTongLst_New", r => Page(Open(0, "2", v => v.Str("DonViXuLyID") == r.Form("DonViID") && DueIs(v, r.Form("TrangThai"))), r.Form("PageNum"), r.Form("PageSize")));

            // Open violations (TrangThai CH/QH; TinhTrangID BB/QD or "User" = either; UserName = that officer's unit).
            JArray List(Call r, string group)
            {
                var viewerUnit = Auth.UserByName(store, r.Form("UserNameLogin"))?.Long("DonViID") ?? (Has(r.Form("DonViID")) ? long.Parse(r.Form("DonViID")) : 0);
                var officer = Auth.UserByName(store, r.Form("UserName"));
                var types = Types(group, "1");
                return Page(Open(viewerUnit, "1", v =>
                    types.Any(t => t.Str("LoaiViPhamID") == v.Str("LoaiViPhamID")) &&
                    (!Has(r.Form("LoaiViPhamID")) || v.Str("LoaiViPhamID") == r.Form("LoaiViPhamID")) &&
                    (officer == null || District(officer.Long("DonViID")) || v.Long("DonViXuLyID") == officer.Long("DonViID")) &&
                    StageIs(v, r.Form("TinhTrangID")) && DueIs(v, r.Form("TrangThai")) && Match(v, r.Form("KeySearch"))), r.Form("PageNum"), r.Form("PageSize"));
            }
            api.Post(P + "ListThongKe", r => List(r, r.Form("LoaiPAID")));
            api.Post(P + "ListThongKeViPham", r => List(r, "DDN"));

            // Hotline (group DDN) open violations by type; maphuong "0" = every ward.
            api.Get(P + "ThongKeViPhamTheoLoaiVP_HanhviKhac/{maphuong}", r =>
            {
                var ward = r.Route("maphuong");
                var unit = store.Find("donvi", d => Has(ward) && d.Is("MaPhuongXa", ward));
                var rows = Open(unit?.Long("DonViID") ?? 0, "1");
                return new JArray(Types("DDN", "1").Select(t => TypeCounts(t, rows, "QuaHanBB", "ConhanBB", "QuaHanQD", "ConhanQD", "LoaiViPhamID")));
            });

            // ---- late-file complaints (PAHS) ----
            string PahsType(JObject p) => store.Find("pahs_loai", t => t.Str("LoaiViPhamID") == p.Str("LoaiViPhamID"))?.Str("TenLoaiViPham");
            JObject Row(JObject p)
            {
                p["TenLinhVuc"] = PahsType(p);
                p["TenDonViXuLy"] = Unit(p.Long("DonViID"))?["TenDonVi"];
                p["TenTinhTrang"] = p.Is("IsTinRac", "true") ? "Tin rác" : Waiting(p) ? "Chưa xử lý" : "Đã xử lý";
                p.Remove("QuaTrinh");
                return p;
            }
            List<JObject> Pahs(Func<JObject, bool> where) => store.Rows("pahs", where).Select(Row).ToList();
            bool UnitSees(long viewerUnit, JObject p) => ViPhamStats.UnitSees(store, viewerUnit, p);

            // Waiting complaints by type; "QH" = the whole district, else a ward code.
            api.Get(P + "ThongKeHoSoTheoLoaiVP/{maPhuong}", r =>
            {
                var ward = r.Route("maPhuong");
                var unit = ward == "QH" ? null : store.Find("donvi", d => d.Is("MaPhuongXa", ward));
                var rows = store.Rows("pahs", p => Waiting(p) && (unit == null || p.Long("DonViID") == unit.Long("DonViID")));
                return new JArray(store.Rows("pahs_loai").Select(t => new JObject
                {
                    ["LoaiViPhamID"] = t["LoaiViPhamID"], ["TenLoaiViPham"] = t["TenLoaiViPham"], ["userName_Active"] = "",
                    ["QuaHanBB"] = rows.Count(p => p.Str("LoaiViPhamID") == t.Str("LoaiViPhamID") && Late(p)),
                    ["ConhanBB"] = rows.Count(p => p.Str("LoaiViPhamID") == t.Str("LoaiViPhamID") && !Late(p)),
                }));
            });
            // Waiting complaints of a type, CH or QH, optionally of one unit.
            api.Post(P + "ListThongKeHoSo", r => Page(Pahs(p => Waiting(p) && DueIs(p, r.Form("TrangThai")) &&
                (!Has(r.Form("LoaiViPhamID")) || p.Str("LoaiViPhamID") == r.Form("LoaiViPhamID")) &&
                (!Has(r.Form("DonViID")) || p.Str("DonViID") == r.Form("DonViID")) && Match(p, r.Form("KeySearch"))), r.Form("PageNum"), r.Form("PageSize")));
            // One complaint, in the violation detail shape.
            api.Post(P + "PhanAnhHoSo_Detail", r =>
            {
                var p = store.Find("pahs", x => x.Str("PhanAnhHoSoID") == r.Form("ViPhamID"));
                if (p == null) return null;
                Row(p);
                p["ViPhamID"] = p["PhanAnhHoSoID"]; p["phanAnhHoSoID"] = p["PhanAnhHoSoID"]; p["TenLoaiViPham"] = p["TenLinhVuc"];
                p["LinhVucID"] = p["LoaiViPhamID"]; p["LoaiViPhamID"] = p.Str("LoaiViPhamID");
                p["SoLuotLike"] = store.Rows("pahs_quantam", q => q.Str("PhanAnhHoSoID") == r.Form("ViPhamID")).Count;
                return p;
            });
            // The complaint types.
            api.Get(P + "DM_LoaiViPham_GetByLoaiPADT/3", r => new JArray(store.Rows("pahs_loai")));
            // Follow / unfollow a complaint (a toggle); answers the user's follow row, IsQuanTam false once unfollowed.
            api.Post(P + "PhanAnhHoSoQuanTam", r =>
            {
                var id = r.Form("ViPhamID"); var user = r.Form("UserID");
                var row = new JObject { ["PhanAnhHoSoID"] = long.Parse(id), ["UserId"] = long.Parse(user), ["DonViId"] = r.FormLong("DonViID"), ["IsQuanTam"] = true };
                if (store.Delete("pahs_quantam", q => q.Str("PhanAnhHoSoID") == id && q.Str("UserId") == user) == 0)
                    store.Insert("pahs_quantam", row);
                else
                    row["IsQuanTam"] = false;
                return new JArray(row);
            });
            // Look-up by type, state (CXL/DXL) and report date.
            api.Post(P + "TraCuu_All_PAHS", r =>
            {
                var from = Date(r.Form("TuNgay")); var to = Date(r.Form("DenNgay"));
                return Page(Pahs(p => !p.Is("IsTinRac", "true") &&
                    (!Has(r.Form("LoaiViPhamID")) || p.Str("LoaiViPhamID") == r.Form("LoaiViPhamID")) &&
                    (r.Form("TinhTrang") == "CXL" ? Waiting(p) : r.Form("TinhTrang") == "DXL" ? !Waiting(p) : true) &&
                    (from == null || Date(p.Str("ThoiGianPhanAnh")) >= from) && (to == null || Date(p.Str("ThoiGianPhanAnh")) < to.Value.AddDays(1))), r.Form("PageIndex"), r.Form("PageSize"));
            });
            // The user's unit's complaints to handle (TinhTrang CXL/DXL, HanXuLy CH/QH).
            api.Post(P + "DanhSachXuLyPAHS", r =>
            {
                var unit = Auth.UserByName(store, r.Form("UserName"))?.Long("DonViID") ?? -1;
                return Page(Pahs(p => !p.Is("IsTinRac", "true") && (unit >= 0 && UnitSees(unit, p)) &&
                    (!Has(r.Form("LoaiViPhamID")) || p.Str("LoaiViPhamID") == r.Form("LoaiViPhamID")) &&
                    (r.Form("TinhTrang") == "DXL" ? !Waiting(p) : r.Form("TinhTrang") == "CXL" ? Waiting(p) : true) && (Waiting(p) ? DueIs(p, r.Form("HanXuLy")) : true)),
                    r.Form("PageIndex"), r.Form("PageSize"));
            });
            // How many of them are late / in time.
            api.Post(P + "TinhHanXuLyPAHS", r =>
            {
                var unit = Auth.UserByName(store, r.Form("UserName"))?.Long("DonViID") ?? -1;
                var rows = store.Rows("pahs", p => Waiting(p) && unit >= 0 && UnitSees(unit, p));
                return new JObject { ["QuaHan"] = rows.Count(Late), ["ConHan"] = rows.Count(p => !Late(p)) };
            });
            // Handled on site: the report and the new state are stored.
            api.Post(P + "XuLyTaiChoPAHS", r =>
            {
                var id = r.Form("ViPhamID");
                var n = store.Update("pahs", p => p.Str("PhanAnhHoSoID") == id, p =>
                {
                    p["TinhTrangID"] = long.TryParse(r.Form("TinhTrangID"), out var s) ? s : 15;
                    p["NoiDungBaoCaoSauXL"] = r.Form("NoiDungBaoCao"); p["URLBaoCaoSauXL"] = r.Form("URL");
                    p["TenNguoiBaoCao"] = r.Form("TenNguoiChuyen"); p["NguoiBaoCao"] = r.Form("NguoiChuyenID"); p["NgayBaoCaoSauXL"] = DateTime.Now;
                });
                if (n == 0) return null;
                var p = store.Find("pahs", x => x.Str("PhanAnhHoSoID") == id);
                var user = Auth.UserByName(store, r.Form("NguoiChuyenID"));
                return new JObject
                {
                    ["Id"] = p["PhanAnhHoSoID"], ["UserName"] = r.Form("NguoiChuyenID"), ["ViTri"] = $"{p.Str("SoNha")} {p.Str("TenDuong")}".Trim(), ["NoiDung"] = r.Form("NoiDungBaoCao"),
                    ["Token"] = store.Rows("users", u => u.Long("DonViID") == p.Long("DonViID") && u.Long("UserID") != (user?.Long("UserID") ?? 0))
                        .SelectMany(u => store.Rows("tokens", t => t.Long("userID") == u.Long("UserID"))).Select(t => t.Str("token")).FirstOrDefault(),
                };
            });
            // Forwarded to a ward: the ward now handles it; the reply names its users and their tokens.
            api.Post(P + "ChuyenPAHS", r =>
            {
                var id = r.Form("ViPhamID"); var to = r.FormLong("DonViNhan");
                var n = store.Update("pahs", p => p.Str("PhanAnhHoSoID") == id, p =>
                {
                    p["DonViID"] = to; p["DonViChuyen"] = r.FormLong("DonViChuyen");
                    p["NguoiChuyen"] = r.Form("FullName"); p["NoiDungChuyen"] = r.Form("NoiDung"); p["ThoiGianChuyen"] = DateTime.Now;
                });
                if (n == 0) return new JArray();
                return new JArray(store.Rows("users", u => u.Long("DonViID") == to).Select(u => new JObject
                {
                    ["UserId"] = u["UserID"], ["Token"] = store.Rows("tokens", t => t.Long("userID") == u.Long("UserID")).Select(t => t.Str("token")).FirstOrDefault(),
                }));
            });
        }
    }

    static class RowHas
    {
        public static bool Has(this JObject row, string field) => row[field] != null && row[field].Type != JTokenType.Null;
    }
}
