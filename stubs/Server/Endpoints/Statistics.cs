// Stand-in for the statistics services behind the home tab's drill-downs:
// one-stop (ISO) case files on the vpdt/dashboard/portal
// "vi-dashboard-api-1.0" hosts (table iso_hoso), complaints KNTC (kntc_donthu), land records
// (datdai_hoso), the statistics menu (loaithongke) and the satisfaction ratings (danhgia).
// An open file (no finish date) is "CH" while its due date is today or later, "QH" after it; a
// finished file is on time when it finished on or before its due date.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Statistics : IEndpointArea
    {
        const string Danhgia = "danhgia.example/api/ThongKeDashboard";

        static DateTime? Date(string v) =>
            DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : (DateTime?)null;

        static bool Has(string v) => !string.IsNullOrEmpty(v) && v != "0" && v != "null";

        public static bool IsOpen(JObject f, string finish) => Date(f.Str(finish)) == null;

        static bool Late(JObject f, string due, string finish)
        {
            var end = Date(f.Str(finish)) ?? DateTime.Today;
            var d = Date(f.Str(due)) ?? DateTime.MaxValue;
            return IsOpen(f, finish) ? d < end : end > d;
        }

        /// <summary>Open files in the CH/QH state asked for ("" = both).</summary>
        public static bool OpenIs(JObject f, string kind, string due = "ngayHenTra", string finish = "ngayHoanThanh") =>
            IsOpen(f, finish) && (kind == "QH" ? Late(f, due, finish) : kind == "CH" ? !Late(f, due, finish) : true);

        static JArray Page(IEnumerable<JObject> rows, string page, string size, int defaultSize = 10)
        {
            int.TryParse(page, out var p); int.TryParse(size, out var s);
            if (p < 1) p = 1; if (s < 1) s = defaultSize;
            return new JArray(rows.Skip((p - 1) * s).Take(s));
        }

        /// <summary>A percent as the app's parse implies the server writes it: "66.67%", "50.00%".</summary>
        static string Percent(int part, int all) => (all == 0 ? 0 : 100.0 * part / all).ToString("0.00", CultureInfo.InvariantCulture) + "%";

        /// <summary>Files finished between tuNgay and denNgay (both inclusive; either may be empty).</summary>
        static List<JObject> Finished(Store store, Call r, Func<JObject, bool> where = null) =>
            store.Rows("iso_hoso", f =>
            {
                var end = Date(f.Str("ngayHoanThanh"));
                var from = Date(r.Form("tuNgay")); var to = Date(r.Form("denNgay"));
                return end != null && (from == null || end >= from) && (to == null || end <= to) && (where == null || where(f));
            });

        static JObject OnTime(IEnumerable<JObject> files, JObject row)
        {
            var all = files.ToList();
            var late = all.Count(f => Late(f, "ngayHenTra", "ngayHoanThanh"));
            row["soLuongGQ"] = all.Count; row["soLuongGQDH"] = all.Count - late; row["soLuongGQQH"] = late;
            row["phantramDungHan"] = Percent(all.Count - late, all.Count);
            return row;
        }

        static JObject OpenCounts(IEnumerable<JObject> files, JObject row)
        {
            var all = files.ToList();
            row["tongSo"] = all.Count; row["conHan"] = all.Count(f => OpenIs(f, "CH")); row["quaHan"] = all.Count(f => OpenIs(f, "QH"));
            return row;
        }

        static bool Level(JObject f, Call r, bool byLinhVuc = false, bool byLoai = false) =>
            (!Has(r.Form("cap")) || f.Is("cap", r.Form("cap"))) &&
            (!Has(r.Form("phongtiepnhanid")) || f.Str("donViId") == r.Form("phongtiepnhanid")) &&
            (!byLinhVuc || !Has(r.Form("linhvucid")) || f.Str("linhVucId") == r.Form("linhvucid")) &&
            (!byLoai || !Has(r.Form("loaihosoid")) || f.Str("loaiHoSoId") == r.Form("loaihosoid"));

        static string CapName(string cap) => cap == "capHuyen" ? "Cấp quận" : cap == "capXa" ? "Cấp phường" : cap;

        /// <summary>The list/detail row of one file (DanhSachHoSo / ThongKeIsoList).</summary>
        static JObject HoSo(JObject f, bool steps)
        {
            var row = new JObject();
            foreach (var k in new[] { "hoSoMotCuaId", "soBienNhan", "tenNguoiGui", "diaChi", "diaChiThuongTru", "tenLinhVuc", "tenLoaiHoSo", "ngayNhan", "ngayHenTra", "nguoiXuLy", "tinhTrang" })
                row[k] = f[k];
            row["nguoiXuLyId"] = f["nguoiXuLyUser"];
            var left = ((Date(f.Str("ngayHenTra")) ?? DateTime.Today) - DateTime.Today).Days;
            row["soNgayHoSoConLai"] = IsOpen(f, "ngayHoanThanh") ? left.ToString() : "";
            row["soNgayXuLyConLai"] = row["soNgayHoSoConLai"];
            if (steps) row["danhSachQuaTrinh"] = f["danhSachQuaTrinh"];
            return row;
        }

        static JObject Kntc(JObject k, bool steps)
        {
            var row = (JObject)k.DeepClone();
            if (!steps) row.Remove("listQuaTrinh");
            return row;
        }

        public void Map(Api api)
        {
            var store = api.Store;
            foreach (var host in new[] { Hosts.VpdtDash, Hosts.PortalDash })
            {
                // One file with its steps.
                api.Post(host + "/iso/get_thongtin_hoso", r =>
                {
                    var f = store.Find("iso_hoso", x => x.Str("hoSoMotCuaId") == r.Form("hoSoMotCuaId"));
                    return f == null ? null : HoSo(f, true);
                });
            }

            // Files finished in the range, on time and late.
            api.Post(Hosts.VpdtDash + "/iso/get_thongkedunghan", r =>
            {
                var t = OnTime(Finished(store, r), new JObject());
                return new JObject { ["soLuongGQQH"] = t.Str("soLuongGQQH"), ["soLuongGQDH"] = t.Str("soLuongGQDH"), ["phantramDungHan"] = t["phantramDungHan"] };
            });

            JArray ByLinhVuc(Call r) => new JArray(Finished(store, r).GroupBy(f => f.Long("linhVucId")).Select(g =>
            {
                var t = OnTime(g, new JObject());
                return new JObject
                {
                    ["linhVucId"] = g.Key, ["tenLinhVuc"] = g.First()["tenLinhVuc"],
                    ["soLuongDaGQDH"] = t.Str("soLuongGQDH"), ["soLuongDaGQQH"] = t.Str("soLuongGQQH"),
                    ["phantramDungHan"] = t["phantramDungHan"], ["phantramQuaHan"] = Percent((int)t.Long("soLuongGQQH"), g.Count()),
                };
            }));
            // The field with the most late files; every field.
            api.Post(Hosts.VpdtDash + "/iso/get_thongketrehannhatbylinhvuc", r =>
                ByLinhVuc(r).OfType<JObject>().OrderByDescending(x => x.Long("soLuongDaGQQH")).FirstOrDefault());
            api.Post(Hosts.VpdtDash + "/iso/get_thongkedunghanbylinhvuc", r => ByLinhVuc(r));

            // Open files by field; by procedure of one field.
            api.Post(Hosts.VpdtDash + "/iso/rpt_soluonghoso_linhvuc", r =>
                new JArray(store.Rows("iso_hoso", f => IsOpen(f, "ngayHoanThanh") && (!Has(r.Form("maLinhVuc")) || f.Is("maLinhVuc", r.Form("maLinhVuc"))))
                    .GroupBy(f => f.Long("linhVucId")).Select(g => OpenCounts(g, new JObject
                    {
                        ["linhVucId"] = g.Key, ["maLinhVuc"] = g.First()["maLinhVuc"], ["tenLinhVuc"] = g.First()["tenLinhVuc"],
                        ["donViID"] = 1, ["phongBanID"] = g.First()["donViId"], ["tenDonVi"] = "", ["tenPhongBan"] = g.First()["tenDonVi"], ["tenThuTuc"] = "",
                    }))));
            api.Post(Hosts.VpdtDash + "/iso/rpt_soluonghoso_loaihoso", r =>
                new JArray(store.Rows("iso_hoso", f => IsOpen(f, "ngayHoanThanh") && (!Has(r.Form("maLinhVuc")) || f.Str("linhVucId") == r.Form("maLinhVuc") || f.Is("maLinhVuc", r.Form("maLinhVuc"))))
                    .GroupBy(f => f.Long("loaiHoSoId")).Select(g => OpenCounts(g, new JObject
                    {
                        ["loaiHoSoId"] = g.Key, ["maLoaiHoSo"] = g.First()["maLoaiHoSo"], ["tenloaiHoSo"] = g.First()["tenLoaiHoSo"], ["linhVucID"] = g.First()["linhVucId"],
                    }))));

            // Open files of one procedure or field (maLinhVuc, from the reminders), CH or QH, paged (a bare array).
            api.Post(Hosts.VpdtDash + "/iso/get_danhsachhoso_loaiTK", r =>
                Page(store.Rows("iso_hoso", f => OpenIs(f, r.Form("loaiTK")) && (!Has(r.Form("loaiHoSo")) || f.Str("loaiHoSoId") == r.Form("loaiHoSo")) &&
                    (!Has(r.Form("maLinhVuc")) || f.Str("linhVucId") == r.Form("maLinhVuc")) && Match(f, r.Form("keySearch")))
                    .Select(f => HoSo(f, false)), r.Form("page"), r.Form("pageSize")));

            // Finished files on time/late by level, receiving department, field, type.
            api.Post(Hosts.DashDash + "/iso/get_thongkedunghan_theocap", r =>
            {
                var files = Finished(store, r, f => Level(f, r));
                return files.Count == 0 ? new JArray() : new JArray(OnTime(files, new JObject { ["cap"] = r.Form("cap") }));
            });
            api.Post(Hosts.DashDash + "/iso/get_thongkedunghan_theocaptiepnhan", r =>
                new JArray(Finished(store, r, f => Level(f, r)).GroupBy(f => f.Long("donViId"))
                    .Select(g => OnTime(g, new JObject { ["donViId"] = g.Key, ["tenDonVi"] = g.First()["tenDonVi"] }))));
            api.Post(Hosts.DashDash + "/iso/get_thongkedunghan_linhvuc_theocap", r =>
                new JArray(Finished(store, r, f => Level(f, r)).GroupBy(f => f.Long("linhVucId"))
                    .Select(g => OnTime(g, new JObject { ["linhVucId"] = g.Key, ["tenLinhVuc"] = g.First()["tenLinhVuc"] }))));
            api.Post(Hosts.DashDash + "/iso/get_thongkedunghan_loaihoso_theocap", r =>
                new JArray(Finished(store, r, f => Level(f, r, true)).GroupBy(f => f.Long("loaiHoSoId"))
                    .Select(g => OnTime(g, new JObject { ["loaiHoSoId"] = g.Key, ["tenLoaiHoSo"] = g.First()["tenLoaiHoSo"] }))));

            // Open files by level, receiving department, field, type (ThongKeIsoTong).
            JObject Tong(IEnumerable<JObject> g) => OpenCounts(g, new JObject
            {
                ["cap"] = g.First()["cap"], ["tenCap"] = CapName(g.First().Str("cap")), ["tenDonVi"] = g.First()["tenDonVi"], ["donViId"] = g.First()["donViId"],
                ["tenLinhVuc"] = g.First()["tenLinhVuc"], ["linhVucId"] = g.First()["linhVucId"], ["tenLoaiHoSo"] = g.First()["tenLoaiHoSo"], ["loaiHoSoId"] = g.First()["loaiHoSoId"],
            });
            List<JObject> OpenAt(Call r, bool lv = false, bool loai = false) => store.Rows("iso_hoso", f => IsOpen(f, "ngayHoanThanh") && Level(f, r, lv, loai));
            api.Post(Hosts.PortalDash + "/iso/rpt_soluonghoso_donvi_theocap", r => new JArray(OpenAt(r).GroupBy(f => f.Str("cap")).Select(Tong)));
            api.Post(Hosts.PortalDash + "/iso/rpt_soluonghoso_donvi_theocaptiepnhan", r => new JArray(OpenAt(r).GroupBy(f => f.Long("donViId")).Select(Tong)));
            api.Post(Hosts.PortalDash + "/iso/rpt_soluonghoso_linhvuc_theocap", r => new JArray(OpenAt(r).GroupBy(f => f.Long("linhVucId")).Select(Tong)));
            api.Post(Hosts.PortalDash + "/iso/rpt_soluonghoso_loaihoso_theocap", r => new JArray(OpenAt(r, true).GroupBy(f => f.Long("loaiHoSoId")).Select(Tong)));
            // The open files of that selection, CH or QH, paged, wrapped in danhSachHoSoMotCua.
            api.Post(Hosts.PortalDash + "/iso/get_danhsachhoso_loaiTK_theocap", r => new JObject
            {
                ["danhSachHoSoMotCua"] = Page(OpenAt(r, true, true).Where(f => OpenIs(f, r.Form("LoaiTK")) && Match(f, r.Form("keySearh"))).Select(f => HoSo(f, false)), r.Form("pageNum"), r.Form("pageSize")),
            });

            // A user's open files by field (ISO reminders).
            api.Post(Hosts.PortalApi + "/api/DS_HoSoDXL_TheoLinhvuc", r =>
                new JArray(store.Rows("iso_hoso", f => IsOpen(f, "ngayHoanThanh") && f.Is("nguoiXuLyUser", r.Form("UserName"))).GroupBy(f => f.Long("linhVucId")).Select(g => new JObject
                {
                    ["linhVucID"] = g.Key, ["tenLinhVuc"] = g.First()["tenLinhVuc"], ["donViID"] = g.First()["donViId"],
                    ["ConHan"] = g.Count(f => OpenIs(f, "CH")), ["QuaHan"] = g.Count(f => OpenIs(f, "QH")),
                })));

            // ---- complaints (KNTC) ----
            JObject KntcTong(IEnumerable<JObject> rows, JObject row)
            {
                var all = rows.ToList();
                row["chuaXuLyTreHan"] = all.Count(k => OpenIs(k, "QH", "NgayHenTra", "NgayHoanThanh"));
                row["chuaXuLyDungHan"] = all.Count(k => OpenIs(k, "CH", "NgayHenTra", "NgayHoanThanh"));
                row["daXuLy"] = all.Count(k => !IsOpen(k, "NgayHoanThanh")).ToString();
                return row;
            }
            api.Post(Hosts.PortalDash + "/kntc/thongke_KNTC", r => KntcTong(store.Rows("kntc_donthu"), new JObject { ["phongBanId"] = 0, ["tenPhongBan"] = "" }));
            api.Post(Hosts.PortalDash + "/kntc/thongkebyDept_KNTC", r =>
                new JArray(store.Rows("kntc_donthu").GroupBy(k => k.Long("phongBanId")).Select(g => KntcTong(g, new JObject { ["phongBanId"] = g.Key, ["tenPhongBan"] = g.First()["PhongTiepNhan"] }))));
            // Key 3 (the reminders' CGQ_TrongHan) = pending in time, 4 (CGQ_TreHan) = pending late (else every file); orgId = department.
            api.Post(Hosts.PortalDash + "/kntc/danhsachhoso_KNTC", r => new JObject
            {
                ["listStatisticDept"] = Page(store.Rows("kntc_donthu", k =>
                    (!Has(r.Form("orgId")) || k.Str("phongBanId") == r.Form("orgId")) &&
                    (r.Form("key") is "3" or "CGQ_TrongHan" ? OpenIs(k, "CH", "NgayHenTra", "NgayHoanThanh") : r.Form("key") is "4" or "CGQ_TreHan" ? OpenIs(k, "QH", "NgayHenTra", "NgayHoanThanh") : true))
                    .Select(k => Kntc(k, false)), r.Form("page"), r.Form("pageSize")),
            });
            api.Post(Hosts.PortalDash + "/kntc/get_thongtindonthuKNTC", r =>
            {
                var k = store.Find("kntc_donthu", x => x.Str("DonThuID") == r.Form("donthuId"));
                return k == null ? null : Kntc(k, true);
            });
            // A user's pending complaints by kind.
            api.Post(Hosts.PortalApi + "/api/ThongKeLoaiDon_TheoUserLogin", r =>
                new JArray(store.Rows("kntc_donthu", k => IsOpen(k, "NgayHoanThanh") && k.Is("NguoiXuLy", r.Form("UserName"))).GroupBy(k => k.Long("loaiDonID")).Select(g => new JObject
                {
                    ["loaiDonID"] = g.Key, ["TenLoaiDon"] = g.First()["TenLoaiDon"],
                    ["CGQ_TrongHan"] = g.Count(k => OpenIs(k, "CH", "NgayHenTra", "NgayHoanThanh")), ["CGQ_TreHan"] = g.Count(k => OpenIs(k, "QH", "NgayHenTra", "NgayHoanThanh")),
                })));

            // ---- land records ----
            var kinds = new Dictionary<string, Func<JObject, bool>>
            {
                ["total"] = f => true,
                ["processed"] = f => !IsOpen(f, "finishDate"),
                ["processedOnTime"] = f => !IsOpen(f, "finishDate") && !Late(f, "appointDate", "finishDate"),
                ["processedLate"] = f => !IsOpen(f, "finishDate") && Late(f, "appointDate", "finishDate"),
                ["inProcess"] = f => IsOpen(f, "finishDate"),
                ["inProcessOnTime"] = f => OpenIs(f, "CH", "appointDate", "finishDate"),
                ["inProcessLate"] = f => OpenIs(f, "QH", "appointDate", "finishDate"),
                ["inventory"] = f => IsOpen(f, "finishDate"),
            };
            api.Post(Hosts.PortalApi + "/api/thongkehosodatdaiMain", r => new JObject
            {
                ["message"] = "", ["status"] = 200,
                ["data"] = new JArray(store.Rows("datdai_hoso").GroupBy(f => f.Str("fieldCode")).Select(g =>
                {
                    var row = new JObject { ["fieldCode"] = g.Key, ["fieldName"] = g.First()["fieldName"] };
                    foreach (var k in kinds) { row[k.Key] = g.Count(k.Value); row[k.Key + "Code"] = k.Key; }
                    return row;
                })),
            });
            api.Post(Hosts.PortalApi + "/api/thongkehosodatdaiDS", r =>
            {
                var kind = kinds.TryGetValue(r.Form("statisticCode") ?? "", out var k) ? k : kinds["total"];
                var rows = store.Rows("datdai_hoso", f => (!Has(r.Form("fieldCode")) || f.Is("fieldCode", r.Form("fieldCode"))) &&
                    (!Has(r.Form("recordTypeCode")) || f.Is("recordTypeName", r.Form("recordTypeCode"))) && kind(f));
                rows.ForEach(f => { f.Remove("treeJobCycle"); f.Remove("content"); });
                return new JObject { ["message"] = "", ["status"] = 200, ["data"] = Page(rows, r.Form("numPage"), r.Form("rowPerPage"), 20) };
            });
            api.Post(Hosts.PortalApi + "/api/thongkehosodatdaiDetail", r => new JObject
            {
                ["message"] = "", ["status"] = 200, ["data"] = store.Find("datdai_hoso", f => f.Str("fileId") == r.Form("fileId")),
            });

            // ---- satisfaction: how many ratings, and the share that were satisfied (%) ----
            foreach (var (path, kind) in new[] { ("/TyLeHaiLongKhiNopHoSo", "NopHoSo"), ("/TyLeHaiLongKhiTraHoSo", "TraHoSo") })
                api.Post(Danhgia + path, r =>
                {
                    var rows = store.Rows("danhgia", d => d.Is("Loai", kind) && d.Is("UserName", r.Form("UserName")));
                    if (rows.Count == 0) return new JArray();
                    var ok = rows.Count(d => (bool?)d["HaiLong"] ?? false);
                    return new JArray(new JObject { ["SoLuotDanhGia"] = rows.Count, ["HaiLong"] = Math.Round(100.0 * ok / rows.Count, 2) });
                });

            // ---- statistics menu: top-level groups with their reports ----
            api.Get(Hosts.PortalApi + "/api/ListLoaiThongKe", r =>
            {
                var all = store.Rows("loaithongke");
                return new JArray(all.Where(l => l.Long("parentID") == 0).OrderBy(l => l.Long("thuTu")).Select(g => new JObject
                {
                    ["id"] = g["id"], ["tenLoaiTK"] = g["tenLoaiTK"], ["thuTu"] = g["thuTu"],
                    ["listLoai"] = new JArray(all.Where(l => l.Long("parentID") == g.Long("id")).OrderBy(l => l.Long("thuTu"))),
                }));
            });
        }

        static bool Match(JObject f, string key) =>
            !Has(key) || new[] { "soBienNhan", "tenNguoiGui", "diaChi", "tenLoaiHoSo" }.Any(k => (f.Str(k) ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
    }
}
