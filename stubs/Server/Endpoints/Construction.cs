// Stand-in for the construction-management service (Service_QLXD) that QLXayDungModule posts to:
// POST {host}/App/Service_QLXD/api/<Method>/ with form fields named like each *_Param's properties.
// Reports (qlxd_phananh), their decisions (qlxd_quyetdinh) and the look-up lists (qlxd_*) come from the store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Construction : IEndpointArea
    {
        const string Qlxd = "qlxd.example/App/Service_QLXD/api/";
        static readonly string[] DanhMucHosts = { "office.example/App/Service_QLXD/api/", "qlxd-portal.example/App/Service_QLXD/api/", Qlxd };

        /// <summary>TinhTrangID a report moves to after each handling step.</summary>
        static readonly Dictionary<string, int> NextState = new Dictionary<string, int>
        {
            ["XuLy_PhanAnhVPXD_LapBienBan"] = 2, ["XuLy_PhanAnhVPXD_LapQuyetDinh"] = 3, ["XuLy_PhanAnhVPXD_ThiHanhQuyetDinh"] = 4,
            ["XuLy_PhanAnhVPXD_PhanHoi"] = 5, ["XuLy_PhanAnhVPXD_XuLyTaiCho"] = 6, ["XuLy_PhanAnhVPXD_ChuyenBienBan"] = 7,
            ["XuLy_PhanAnhVPXD_TinRac"] = 9,
        };

        /// <summary>Each step's form fields, stored under the names the list and detail read (PhanAnhVPXD_TraCuu_Result); Ngay* are dates.</summary>
        static readonly Dictionary<string, (string Form, string Field)[]> Stored = new Dictionary<string, (string, string)[]>
        {
            ["XuLy_PhanAnhVPXD_LapBienBan"] = new[] { ("SoBienBan", "SoBB"), ("Sufix", "SufixSoBB"), ("NoiDungXuLy", "NoiDungXuLyBB"), ("TepDinhKemBienBan", "FileBB"),
                ("NgayXuLy", "NgayLapBB"), ("TenCanBoXuLy", "NguoiXuLyBB"), ("StrThuaDats", "StrThuaDats"), ("ThanhPhanKiemTra", "ThanhPhanKiemTra") },
            ["XuLy_PhanAnhVPXD_LapQuyetDinh"] = new (string, string)[0],
            ["XuLy_PhanAnhVPXD_ThiHanhQuyetDinh"] = new[] { ("NoiDungXuLy", "NoiDungThiHanhQD"), ("TepDinhKemXuLy", "FileThiHanhQD"), ("NgayXuLy", "NgayThiHanhQD") },
            ["XuLy_PhanAnhVPXD_PhanHoi"] = new[] { ("NoiDungXuLy", "NoiDungPhanHoi"), ("NgayXuLy", "NgayPhanHoi"), ("TenCanBoXuLy", "NguoiPhanHoi") },
            ["XuLy_PhanAnhVPXD_XuLyTaiCho"] = new[] { ("NoiDungXuLy", "NoiDungXLTaiCho"), ("TepDinhKemXuLy", "FileXLTaiCho"), ("NgayXuLy", "NgayXLTaiCho"), ("TenCanBoXuLy", "NguoiXLTaiCho") },
            ["XuLy_PhanAnhVPXD_ChuyenBienBan"] = new[] { ("NoiDungXuLy", "NoiDungChuyenBB"), ("NgayXuLy", "NgayChuyenBB"), ("TenCanBoXuLy", "NguoiChuyenBB"), ("DonViXuLyID", "DonViXuLyID") },
            ["XuLy_PhanAnhVPXD_TinRac"] = new[] { ("NoiDungXuLy", "NoiDungXLTinRac"), ("NgayXuLy", "NgayXLTinRac"), ("TenCanBoXuLy", "NguoiXLTinRac") },
        };

        /// <summary>The construction keys the app's pushes know (KeyNotification).</summary>
        static readonly string[] PushKeys = { "LapBienBan_QLXD", "ChuyenBienBan_QLXD", "PhanHoi_QLXD", "LapQuyetDinh_QLXD", "ThiHanhQuyetDinh_QLXD" };

        static DateTime? When(string v) => DateTime.TryParse(v, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)
            || DateTime.TryParse(v, out d) ? d : (DateTime?)null;

        /// <summary>From/to dates of a request (the "to" day inclusive) on a row's date.</summary>
        static bool InDates(string date, Call r)
        {
            DateTime? t = When(date), from = When(r.Form("TuNgay")), to = When(r.Form("DenNgay"));
            return (from == null || t >= from.Value.Date) && (to == null || t < to.Value.Date.AddDays(1));
        }

        /// <summary>A report's deadline: its HanXuLy, else 7 days after it came in (as the violation service gives a new report).</summary>
        static DateTime Due(JObject p) => When(p.Str("HanXuLy")) ?? (When(p.Str("ThoiGianPhanAnh")) ?? DateTime.MinValue).AddDays(7);

        public void Map(Api api)
        {
            var store = api.Store;

            JArray Page(IEnumerable<JObject> rows, Call r)
            {
                int size = (int)r.FormLong("PageSize"), num = (int)Math.Max(1, r.FormLong("PageNum"));
                var list = rows.ToList();
                if (size > 0) list = list.Skip((num - 1) * size).Take(size).ToList();
                return new JArray(list.Select(x => (JObject)x.DeepClone()));
            }

            IEnumerable<JObject> Reports(Call r)
            {
                var states = (r.Form("TinhTrangID") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
                var key = r.Form("KeySearch");
                var maPhuong = r.Form("MaPhuong");
                var maQuan = r.Form("MaQuan");
                return store.Rows("qlxd_phananh", p =>
                    (states.Count == 0 || states.Contains(p.Str("TinhTrangID"))) &&
                    (string.IsNullOrEmpty(maPhuong) || p.Is("MaPhuong", maPhuong)) &&
                    (string.IsNullOrEmpty(maQuan) || p.Is("MaQuan", maQuan)) &&
                    (string.IsNullOrEmpty(r.Form("MaLoaiViPham")) || p.Is("MaLoaiViPham", r.Form("MaLoaiViPham"))) && InDates(p.Str("ThoiGianPhanAnh"), r) &&
                    (string.IsNullOrEmpty(key) || (p.Str("ViTri") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0))
                    .OrderByDescending(p => When(p.Str("ThoiGianPhanAnh")));
            }

            JObject WithState(JObject p)
            {
                var c = (JObject)p.DeepClone();
                c["TenTinhTrang"] = store.Find("qlxd_tinhtrang", t => t.Str("TinhTrangID") == p.Str("TinhTrangID"))?["TenTinhTrang"];
                return c;
            }

            // Reports with their latest decision (awaiting enforcement: the latest not yet carried out).
            JObject LatestDecision(JObject p, bool open) =>
                store.Rows("qlxd_quyetdinh", x => x.Str("PhanAnhID") == p.Str("ID") && (!open || (bool?)x["DaThiHanh"] != true)).LastOrDefault();
            JObject WithDecision(JObject p, bool open)
            {
                var c = WithState(p);
                var q = LatestDecision(p, open);
                if (q != null)
                    foreach (var (to, from) in new[] { ("QuyetDinhID", "QuyetDinhID"), ("SoQD", "SoQD"), ("SufixSoQD", "SufixSoQD"), ("LoaiQD", "LoaiQD"),
                        ("NoiDungXuLyQD", "NoiDung"), ("NgayLapQD", "NgayQD"), ("FileQD", "TepDinhKem") })
                        c[to] = q[from];
                return c;
            }
            api.Post(Qlxd + "TraCuuPhanAnh/", r => new JArray(Page(Reports(r), r).Cast<JObject>().Select(p => WithDecision(p, false))));
            api.Post(Qlxd + "PhanAnhVPXD_TraCuuTinhTrangQuyetDinh/", r => new JArray(Page(Reports(r), r).Cast<JObject>().Select(p => WithDecision(p, true))));
            // The reports about one work, oldest first, each numbered (STT) in that order.
            JArray Numbered(IEnumerable<JObject> rows) => new JArray(rows.OrderBy(p => p.Str("ThoiGianPhanAnh"))
                .Select((p, i) => { var c = WithState(p); c["STT"] = i + 1; return c; }));
            api.Post(Qlxd + "PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID/", r =>
                Numbered(store.Rows("qlxd_phananh", p => p.Str("GiayPhepXayDungID") == r.Form("GiayPhepXayDungID"))));
            api.Post(Qlxd + "PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG/", r => Numbered(store.Rows("qlxd_phananh", p => p.Is("MaLoaiViPham", "XDKP")
                && p.Str("SoNha") == r.Form("SoNha") && p.Str("DuongID") == r.Form("DuongID") && p.Str("MaPhuong") == r.Form("MaPhuong"))));
            // A report's decisions, named as the detail shows them.
            JArray Decisions(string id) => new JArray(store.Rows("qlxd_quyetdinh", q => q.Str("PhanAnhID") == id).Select(q => new JObject
            {
                ["SoQD"] = q["SoQD"], ["SufixSoQD"] = q["SufixSoQD"], ["LoaiQD"] = q["LoaiQD"], ["NoiDungXuLyQD"] = q["NoiDung"], ["NgayLapQD"] = q["NgayQD"], ["FileQD"] = q["TepDinhKem"],
            }));
            api.Post(Qlxd + "ChiTietPhanAnh/", r =>
            {
                var p = store.Find("qlxd_phananh", x => x.Str("ID") == r.Form("ViPhamID"));
                if (p == null) return JValue.CreateNull();
                var c = WithState(p);
                c["ListThongTinQuyetDinh"] = Decisions(p.Str("ID"));
                return c;
            });
            api.Post(Qlxd + "PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID/", r => Decisions(r.Form("PhanAnhID") ?? r.Form("ID")));

            foreach (var step in NextState)
            {
                api.Post(Qlxd + step.Key + "/", r =>
                {
                    var id = r.Form("ViPhamXayDungID") ?? r.Form("ID") ?? r.Form("ViPhamID");
                    // Enforcing carries out the decision the list offered (the report's latest open one when the form names none).
                    var decision = r.FormLong("QuyetDinhID") > 0 ? r.Form("QuyetDinhID") : store.Find("qlxd_phananh", p => p.Str("ID") == id) is JObject row ? LatestDecision(row, true)?.Str("QuyetDinhID") : null;
                    var changed = store.Update("qlxd_phananh", p => p.Str("ID") == id, p =>
                    {
                        p["TinhTrangID"] = step.Value;
                        foreach (var (form, field) in Stored[step.Key])
                            if (field.StartsWith("Ngay")) p[field] = Date(r.Form(form)) ?? DateTime.Now.ToString("s");
                            else if (r.Form(form) != null) p[field] = r.Form(form);
                    });
                    // A decision carries its handling rows as JSON (StrThongTinXuLyQD): one stored decision per row.
                    if (changed > 0 && step.Key == "XuLy_PhanAnhVPXD_LapQuyetDinh")
                        foreach (var qd in JArray.Parse(r.Form("StrThongTinXuLyQD") ?? "[]").OfType<JObject>())
                            store.Insert("qlxd_quyetdinh", new JObject
                            {
                                ["PhanAnhID"] = long.Parse(id), ["SoQD"] = qd["SoQuyetDinh"]?.ToString(), ["SufixSoQD"] = qd["SufixSoQuyetDinh"],
                                ["LoaiQuyetDinhID"] = qd["LoaiQuyetDinhID"], ["LoaiQD"] = qd["TenLoaiQuyetDinh"], ["NoiDung"] = qd["NoiDungXuLy"],
                                ["TepDinhKem"] = qd["TepDinhKemQuyetDinh"], ["NgayQD"] = qd["NgayXuLy"] ?? DateTime.Now.ToString("s"), ["DaThiHanh"] = false,
                            }, "QuyetDinhID");
                    if (changed > 0 && step.Key == "XuLy_PhanAnhVPXD_ThiHanhQuyetDinh")
                        store.Update("qlxd_quyetdinh", q => q.Str("QuyetDinhID") == decision, q => q["DaThiHanh"] = true);
                    // The steps that have a push key (…_QLXD) tell the construction handlers (a transfer: the receiving unit's users), but the one acting.
                    var key = step.Key.Replace("XuLy_PhanAnhVPXD_", "") + "_QLXD";
                    if (changed > 0 && PushKeys.Contains(key))
                        Fcm.Push(api, store.Rows("users", u => u.Str("UserID") != r.Form("UserID") && (step.Key == "XuLy_PhanAnhVPXD_ChuyenBienBan"
                            ? u.Str("DonViID") == r.Form("DonViXuLyID") : !string.IsNullOrEmpty(u.Str("RoleNameXayDung")))).Select(u => u.Str("UserID")), Fcm.Notice(key, id), "construction");
                    return changed > 0;
                });
            }

            // Statistics (ThongKeXayDungDb on the portal host, ThongKeDb on the qlxd host), counted from the reports and decisions.
            const string Portal = "qlxd-portal.example/App/Service_QLXD/api/";
            string UnitName() => store.Find("qlxd_quanhuyen", x => true)?.Str("TenQuanHuyen");
            // One row per ward (only the user's own when the request names one), counted from the store; the period runs from the earliest dated row to now.
            api.Post(Portal + "ThongTinThongKeCongTrinh/", r =>
            {
                var wards = store.Rows("qlxd_phuongxa", x => r.FormLong("PhuongXaID") == 0 || x.Long("PhuongXaID") == r.FormLong("PhuongXaID"));
                var permits = store.Rows("qlxd_giayphep");
                var reports = store.Rows("qlxd_phananh", p => !p.Is("TinhTrangID", "9"));
                var checks = store.Rows("qlxd_kiemtra");
                var qd = store.Rows("qlxd_quyetdinh");
                // Repairs (qlxd_suachua): DaDangKy when registered, IsViPham when not done as registered.
                var repairs = store.Rows("qlxd_suachua");
                string WardOf(JObject k) => k.Str("MaPhuong") ?? permits.FirstOrDefault(g => g.Str("ID") == k.Str("GiayPhepXayDungID"))?.Str("MaPhuong");
                JArray Each(Func<string, JObject> counts) => new JArray(wards.Select(w =>
                {
                    var c = counts(w.Str("MaPhuongXa"));
                    c["MaDonVi"] = w["MaPhuongXa"]; c["TenDonVi"] = w["TenPhuongXa"];
                    return c;
                }));
                var first = permits.Select(g => g.Str("NgayCap")).Concat(reports.Select(p => p.Str("ThoiGianPhanAnh"))).Concat(checks.Select(k => k.Str("NgayKiemTra")))
                    .Select(When).Where(d => d != null).DefaultIfEmpty(DateTime.Today).Min().Value;
                return new JObject
                {
                    ["TuNgay"] = first.Date.ToString("s"), ["DenNgay"] = DateTime.Now.ToString("s"),
                    ["QuyetDinhs"] = Each(m =>
                    {
                        var mine = qd.Where(q => reports.Any(p => p.Str("ID") == q.Str("PhanAnhID") && p.Is("MaPhuong", m))).ToList();
                        return new JObject { ["ThucHienQDInt"] = mine.Count(q => (bool?)q["DaThiHanh"] == true), ["ChuaThucHienQDInt"] = mine.Count(q => (bool?)q["DaThiHanh"] != true) };
                    }),
                    ["XayDungKhongPheps"] = Each(m => new JObject { ["CountInt"] = reports.Count(p => p.Is("MaLoaiViPham", "XDKP") && p.Is("MaPhuong", m)) }),
                    ["CapPhepXayDungs"] = Each(m =>
                    {
                        var inspected = permits.Where(g => g.Is("MaPhuong", m) && Checks(g).Count > 0).ToList();
                        return new JObject { ["KiemTraCTInt"] = inspected.Count, ["KiemTraCT_ViPhamInt"] = inspected.Count(g => Checks(g).Any(Violating)),
                            ["KiemTraCT_KhongViPhamInt"] = inspected.Count(g => !Checks(g).Any(Violating)) };
                    }),
                    ["KiemTraViPhams"] = Each(m => new JObject
                    {
                        ["KiemTraTotal_KhongPhepInt"] = checks.Where(k => k.Str("GiayPhepXayDungID") == null && Violating(k) && WardOf(k) == m).Select(k => k.Str("SoNha") + "|" + k.Str("DuongID")).Distinct().Count(),
                        ["KiemTraTotal_SaiPhepInt"] = permits.Count(g => g.Is("MaPhuong", m) && Checks(g).Any(Violating)),
                    }),
                    ["SuaChuaKhongDangKys"] = Each(m => new JObject { ["CountInt"] = repairs.Count(x => x.Is("MaPhuong", m) && (bool?)x["DaDangKy"] != true) }),
                    ["DangKySuaChuas"] = Each(m =>
                    {
                        var registered = repairs.Where(x => x.Is("MaPhuong", m) && (bool?)x["DaDangKy"] == true).ToList();
                        return new JObject { ["SuaChuaInt"] = registered.Count, ["SuaChua_DungNoiDungInt"] = registered.Count(x => !Violating(x)), ["SuaChua_KhongDungNoiDungInt"] = registered.Count(Violating) };
                    }),
                };
            });
            // TinhTrang "2" = carried out, "1" = not yet.
            // A ward's row of the statistics (MaDonViThongKe) opens that ward's rows.
            bool OfWard(JObject row, Call r) => string.IsNullOrEmpty(r.Form("MaDonViThongKe")) || row.Is("MaPhuong", r.Form("MaDonViThongKe"));
            api.Post(Portal + "QuyetDinh_Lst/", r => new JArray(store.Rows("qlxd_quyetdinh", q =>
                    (string.IsNullOrEmpty(r.Form("TinhTrang")) || ((bool?)q["DaThiHanh"] == true) == (r.Form("TinhTrang") == "2"))
                    && OfWard(store.Find("qlxd_phananh", x => x.Str("ID") == q.Str("PhanAnhID")) ?? new JObject(), r))
                .Select(q =>
                {
                    var p = store.Find("qlxd_phananh", x => x.Str("ID") == q.Str("PhanAnhID"));
                    return new JObject
                    {
                        ["ID"] = q["PhanAnhID"], ["DiaChi"] = p?.Str("ViTri"), ["NoiDung"] = p?.Str("NoiDungPhanAnh"), ["SoQD"] = q["SoQD"], ["SufixSoQD"] = q["SufixSoQD"],
                        ["LoaiQD"] = q["LoaiQD"], ["NoiDungXuLyQD"] = q["NoiDung"], ["NgayLapQD"] = q["NgayQD"], ["TinhTrang"] = (bool?)q["DaThiHanh"] == true ? 2 : 1,
                        // The report's record (biên bản), shown in the list's detail panel.
                        ["ThongTinBienBan"] = p?.Str("SoBB") == null ? null : p.Str("SoBB") + "/" + p.Str("SufixSoBB"), ["SoBB"] = p?["SoBB"], ["SufixSoBB"] = p?["SufixSoBB"],
                        ["NoiDungXuLyBB"] = p?["NoiDungXuLyBB"], ["NgayLapBB"] = p?["NgayLapBB"], ["FileBB"] = p?["FileBB"], ["CanBoKiemTra"] = p?["NguoiXuLyBB"],
                    };
                })));
            // The statistics lists behind the dashboard: licensed works (all, started, or inspected with/without a violation),
            // unlicensed works (addresses of XDKP reports, also the history's second tab), violations found by inspection (wrong-permit, no-permit) and the reports in hand.
            bool Violating(JObject k) => (bool?)k["IsViPham"] == true;
            JObject Work(JObject g)
            {
                var c = Permit(g);
                c["GiayPhepXayDungID"] = g["ID"]; c["DienTich"] = g["DienTichXayDung"];
                return c;
            }
            api.Post(Portal + "CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong/", r => Page(store.Rows("qlxd_giayphep", g => OfWard(g, r) &&
                (r.Form("IsKhoiCong") != "True" || g.Str("NgayKhoiCong") != null)).Select(Work), r));
            api.Post(Portal + "CongTrinhDaCapPhep_LstKiemTraViPham/", r => Page(store.Rows("qlxd_giayphep", g => OfWard(g, r) &&
                Checks(g).Count > 0 && Checks(g).Any(Violating) == (r.Form("IsViPham") == "True")).Select(Work), r));
            api.Post(Portal + "KiemTraViPham_LstSaiPhep/", r => Page(store.Rows("qlxd_giayphep", g => OfWard(g, r) && Checks(g).Any(Violating)).Select(Work), r));
            JArray Unlicensed(Call r, Func<JObject, bool> keep) => Page(store.Rows("qlxd_phananh", p => p.Is("MaLoaiViPham", "XDKP") && p.Str("SoNha") != null && OfWard(p, r))
                .GroupBy(p => p.Str("SoNha") + "|" + p.Str("DuongID") + "|" + p.Str("MaPhuong")).Select(g =>
                {
                    var p = g.OrderByDescending(x => x.Str("ThoiGianPhanAnh")).First();
                    var duong = store.Find("qlxd_duong", d => d.Str("DuongID") == p.Str("DuongID"));
                    var phuong = store.Find("qlxd_phuongxa", x => x.Str("MaPhuongXa") == p.Str("MaPhuong"));
                    var checks = store.Rows("qlxd_kiemtra", k => k.Str("GiayPhepXayDungID") == null && SameAddress(k, p)).OrderBy(k => k.Str("NgayKiemTra")).ToList();
                    return new JObject
                    {
                        ["ID"] = p["ID"], ["DiaChi"] = p.Str("SoNha") + " " + duong?.Str("TenDuong") + ", " + phuong?.Str("TenPhuongXa"), ["SoNha"] = p["SoNha"],
                        ["DuongID"] = p["DuongID"], ["TenDuong"] = duong?["TenDuong"], ["MaPhuongXa"] = p["MaPhuong"], ["TenPhuongXa"] = phuong?["TenPhuongXa"],
                        ["MaQuanHuyen"] = p["MaQuan"], ["TenQuanHuyen"] = UnitName(), ["SoLuotPhanAnh"] = g.Count(), ["SoLuotKiemTra"] = checks.Count,
                        ["ThongTinKiemTraLast"] = checks.LastOrDefault()?.Str("NoiDungXuLyBB"), ["IsViPham"] = checks.Any(Violating), ["TenTinhTrang"] = WithState(p)["TenTinhTrang"],
                    };
                }).Where(keep), r);
            api.Post(Portal + "XayDungKhongPhep_LstCongTrinh/", r => Unlicensed(r, w => true));
            api.Post(Portal + "KiemTraViPham_LstKhongPhep/", r => Unlicensed(r, w => (bool)w["IsViPham"]));
            api.Post(Qlxd + "TraCuuPhanAnh_ThongKe/", r => new JArray(Page(store.Rows("qlxd_phananh", p =>
                InHand(p, r) && (Due(p) >= DateTime.Now) == (r.Form("IsConHan") == "True")).OrderByDescending(p => When(p.Str("ThoiGianPhanAnh"))), r)
                .Cast<JObject>().Select(WithState)));

            // The map (MapXayDungAPI): places whose address holds the keyword (permits and reports with a GPS position),
            // and a route drawn as the straight line from the start to the destination.
            api.Post(Qlxd + "SearchMapAPI/", r =>
            {
                var key = (r.Form("Keyword") ?? "").Trim();
                return new JArray(store.Rows("qlxd_giayphep").Select(g => (Address: g.Str("DiaChi"), Row: g))
                    .Concat(store.Rows("qlxd_phananh").Select(p => (Address: p.Str("ViTri"), Row: p)))
                    .Where(x => x.Row["GPS_Lat"] != null && key.Length > 0 && (x.Address ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Select(x => new JObject { ["name"] = x.Address, ["street"] = x.Address.Split(',')[0], ["latitude"] = x.Row["GPS_Lat"], ["longitude"] = x.Row["GPS_Lng"] }));
            });
            api.Post(Qlxd + "TimDuongDiMapApi/", r =>
            {
                double F(string k) => double.TryParse(r.Form(k), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
                double lat1 = F("TuX"), lng1 = F("TuY"), lat2 = F("DenX"), lng2 = F("Deny");
                // The straight line's length (haversine, metres), cut into points about 100 m apart.
                double Rad(double x) => x * Math.PI / 180;
                var h = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
                var n = Math.Max(1, (int)Math.Ceiling(2 * 6371000 * Math.Asin(Math.Sqrt(h)) / 100));
                return new JArray(Enumerable.Range(0, n + 1).Select(i => new JObject
                {
                    ["ID"] = i + 1, ["Lat"] = lat1 + (lat2 - lat1) * i / n, ["Lng"] = lng1 + (lng2 - lng1) * i / n,
                }));
            });

            // Reminders: per violation type, the reports of the user's ward (all for the district) still being handled (new, transferred), in time or overdue.
            bool InHand(JObject p, Call r) => (p.Is("TinhTrangID", "1") || p.Is("TinhTrangID", "7"))
                && (string.IsNullOrEmpty(r.Form("MaPhuongXa") ?? r.Form("MaPhuong")) || p.Is("MaPhuong", r.Form("MaPhuongXa") ?? r.Form("MaPhuong")));
            api.Post(Qlxd + "Get_lstThongKeNhacViec/", r => new JArray(store.Rows("qlxd_phananh", p => InHand(p, r))
                .GroupBy(p => p.Str("MaLoaiViPham")).Select(g => new JObject
                {
                    ["MaLoai"] = g.Key, ["TenLoai"] = g.First().Str("TenLoaiViPham"), ["DangXL"] = g.Count(),
                    ["ConHan"] = g.Count(p => Due(p) >= DateTime.Now), ["QuaHan"] = g.Count(p => Due(p) < DateTime.Now),
                })));
            api.Post(Qlxd + "Get_SoCongTrinhChuaKiemTra/", r => store.Rows("qlxd_giayphep", g => Checks(g).Count == 0).Count);
            // Supervision: the unit's figures (licensed, started, inspected, violations found, decisions issued and carried out).
            api.Post(Qlxd + "Get_ListGiamSatDonVi/", r =>
            {
                var permits = store.Rows("qlxd_giayphep");
                var qd = store.Rows("qlxd_quyetdinh");
                return new JArray(new JObject
                {
                    ["TenDonVi"] = UnitName(), ["DaCapPhep"] = permits.Count.ToString(), ["DaKhoiCong"] = permits.Count(g => g.Str("NgayKhoiCong") != null).ToString(),
                    ["DaKiemTra"] = permits.Count(g => Checks(g).Count > 0).ToString(), ["SaiPhep"] = permits.Count(g => Checks(g).Any(Violating)).ToString(),
                    ["KhongPhep"] = store.Rows("qlxd_kiemtra", k => k.Str("GiayPhepXayDungID") == null && Violating(k)).Count.ToString(),
                    ["PhatHanhQD"] = qd.Count.ToString(), ["ThucHien"] = qd.Count(q => (bool?)q["DaThiHanh"] == true).ToString(),
                });
            });

            // Building permits (qlxd_giayphep) and their inspections (qlxd_kiemtra). LoaiKiemTra: CXD not started,
            // DXD under construction, HT completed, empty = all.
            string Date(string v) => When(v)?.ToString("s");
            List<JObject> Checks(JObject g) => store.Rows("qlxd_kiemtra", k => k.Str("GiayPhepXayDungID") == g.Str("ID")).OrderBy(k => k.Str("NgayKiemTra")).ToList();
            JObject Permit(JObject g)
            {
                var c = (JObject)g.DeepClone();
                var checks = Checks(g);
                c["SoLuotKiemTra"] = checks.Count;
                c["ThongTinKiemTraLast"] = checks.LastOrDefault()?.Str("NoiDungXuLyBB");
                c["SoLuotPhanAnh"] = store.Rows("qlxd_phananh", p => p.Str("GiayPhepXayDungID") == g.Str("ID")).Count;
                return c;
            }
            IEnumerable<JObject> Permits(Call r)
            {
                var key = r.Form("KeySearch");
                var loai = r.Form("LoaiKiemTra");
                return store.Rows("qlxd_giayphep", g =>
                    (string.IsNullOrEmpty(loai) || loai == (g.Str("NgayHoanThanh") != null ? "HT" : g.Str("NgayKhoiCong") != null ? "DXD" : "CXD")) &&
                    (string.IsNullOrEmpty(key) || (g.Str("SoGiayPhep") + " " + g.Str("DiaChi") + " " + g.Str("ChuDauTu")).IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0))
                    .OrderByDescending(g => g.Str("NgayCap"));
            }
            api.Post(Qlxd + "GiayPhepXayDungGetLst/", r => new JArray(Page(Permits(r), r).Cast<JObject>().Select(Permit)));
            api.Post(Qlxd + "GiayPhepXayDung_GetLst_GetSoLuotKiemTra/", r => new JArray(Page(Permits(r), r).Cast<JObject>().Select(Permit)));
            api.Post(Qlxd + "GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong/", r => store.Update("qlxd_giayphep", g => g.Str("ID") == r.Form("GiayPhepXayDungID"), g =>
            {
                g["NgayKhoiCong"] = Date(r.Form("NgayKhoiCong"));
                g["NgayHoanThanh"] = Date(r.Form("NgayHoanThanh"));
            }) > 0);
            // An inspection of a licensed work (GiayPhepXayDungID) or of an unlicensed address (SoNha, DuongID, MaPhuong).
            api.Post(Qlxd + "KiemTraThongTinXayDung/", r => store.Insert("qlxd_kiemtra", new JObject
            {
                ["GiayPhepXayDungID"] = r.FormLong("GiayPhepXayDungID") > 0 ? r.FormLong("GiayPhepXayDungID") : null, ["SoNha"] = r.Form("SoNha"),
                ["DuongID"] = r.FormLong("DuongID"), ["MaPhuong"] = r.Form("MaPhuong"), ["MaLoaiViPham"] = r.Form("MaLoaiViPham"),
                ["NgayKiemTra"] = Date(r.Form("NgayXuLy")) ?? DateTime.Now.ToString("s"), ["NgayKiemTraDuKien"] = Date(r.Form("NgayDuKien")),
                ["SoBB"] = r.Form("SoBienBan"), ["Sufix"] = r.Form("Sufix"), ["NoiDungXuLyBB"] = r.Form("NoiDungXuLy"), ["ThanhPhanKiemTra"] = r.Form("ThanhPhanKiemTra"),
                ["CanBoKiemTra"] = r.Form("TenCanBoXuLy"), ["FileBB"] = r.Form("FileXuLy"), ["StrThuaDats"] = r.Form("StrThuaDats"),
                ["IsViPham"] = !string.IsNullOrEmpty(r.Form("MaLoaiViPham")),
            }, "ThongTinKiemTraID") != null);

            // A permit's inspections (LoaiKiemTra carries its SoGiayPhep), oldest first, numbered.
            api.Post(Qlxd + "Get_LichSuKiemTra/", r =>
            {
                var g = store.Find("qlxd_giayphep", x => x.Str("SoGiayPhep") == r.Form("LoaiKiemTra"));
                return new JArray((g == null ? new List<JObject>() : Checks(g)).Select((k, i) => new JObject
                {
                    ["ID"] = k["ThongTinKiemTraID"], ["STT"] = i + 1, ["NgayKiemTra"] = k["NgayKiemTra"], ["NoiDung"] = k["NoiDungXuLyBB"],
                    ["SoBienBan"] = k["SoBB"], ["CanBoKiemTra"] = k["CanBoKiemTra"], ["SoGiayPhep"] = g["SoGiayPhep"],
                }));
            });

            // Construction history (LichSuCongTrinhDb on the office host): licensed works, unlicensed addresses (from XDKP reports),
            // their inspections and each inspection's record.
            const string Office = "office.example/App/Service_QLXD/api/";
            bool SameAddress(JObject a, JObject b) => a.Str("SoNha") == b.Str("SoNha") && a.Str("DuongID") == b.Str("DuongID") && a.Str("MaPhuong") == b.Str("MaPhuong");
            JArray History(IEnumerable<JObject> checks) => new JArray(checks.OrderByDescending(k => k.Str("NgayKiemTra")).Select((k, i) => new JObject
            {
                ["ThongTinKiemTraID"] = k["ThongTinKiemTraID"], ["ViPhamID"] = k["ThongTinKiemTraID"], ["STT"] = i + 1, ["NgayKiemTra"] = k["NgayKiemTra"],
                ["TinhTrang"] = (bool?)k["IsViPham"] == true ? "Có vi phạm" : "Không vi phạm", ["IsViPham"] = k["IsViPham"],
            }));
            JObject Record(Call r)
            {
                var k = store.Find("qlxd_kiemtra", x => x.Str("ThongTinKiemTraID") == r.Form("ThongTinKiemTraID"));
                if (k == null) return null;
                return new JObject
                {
                    ["CanBoKiemTra"] = k["CanBoKiemTra"], ["FileBB"] = k["FileBB"], ["NgayKiemTraDuKien"] = k["NgayKiemTraDuKien"], ["NgayLapBB"] = k["NgayKiemTra"],
                    ["NoiDungXuLyBB"] = k["NoiDungXuLyBB"], ["SoBB"] = k.Str("SoBB") + (k.Str("Sufix") == null ? "" : "/" + k.Str("Sufix")),
                    ["LstFileBB"] = new JArray((k.Str("FileBB") ?? "").Split('@', StringSplitOptions.RemoveEmptyEntries)),
                };
            }
            api.Post(Office + "LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung/", r => new JArray(Page(store.Rows("qlxd_giayphep", g =>
                    string.IsNullOrEmpty(r.Form("KeySearch")) || (g.Str("SoGiayPhep") + " " + g.Str("DiaChi")).IndexOf(r.Form("KeySearch"), StringComparison.OrdinalIgnoreCase) >= 0), r)
                .Cast<JObject>().Select(g => { var c = Permit(g); c["Dientich"] = g["DienTichXayDung"]; return c; })));
            api.Post(Office + "LichSuCongTrinh_GetLstCongTrinh_KhongPhep/", r => Unlicensed(r, w => true));
            api.Post(Office + "LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung/", r =>
                History(store.Rows("qlxd_kiemtra", k => k.Str("GiayPhepXayDungID") == r.Form("GiayPhepXayDungID"))));
            api.Post(Office + "LichSuCongTrinh_GetLichSuKiemTra_KhongPhep/", r =>
            {
                var at = new JObject { ["SoNha"] = r.Form("SoNha"), ["DuongID"] = r.FormLong("DuongID"), ["MaPhuong"] = r.Form("MaPhuongXa") };
                return History(store.Rows("qlxd_kiemtra", k => k.Str("GiayPhepXayDungID") == null && SameAddress(k, at)));
            });
            api.Post(Office + "LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung/", r => (object)Record(r) ?? JValue.CreateNull());
            api.Post(Office + "LichSuCongTrinh_GetThongTinKiemTra_KhongPhep/", r => (object)Record(r) ?? JValue.CreateNull());

            // Record and inspection files: keep the uploaded part, answer its path (plain text) under the module's website root.
            foreach (var root in new[] { "qlxd.example/App", "vptt.example/App.Demo", "files.example/App.Portal", "portal.example/App.AlteZa", "portal.example" })
                api.Post(root + "/Service_QLXD/api/UploadFileAlfrescoFTP", r => r.KeepUpload(store) is string path ? Reply.Plain(path) : Reply.Plain("", 400));

            // Look-up lists (DanhMucDb): wards filter by district, streets by ward.
            foreach (var host in DanhMucHosts)
            {
                api.Post(host + "GetListQuanHuyen/", r => new JArray(store.Rows("qlxd_quanhuyen")));
                api.Post(host + "GetListPhuongXa/", r => new JArray(store.Rows("qlxd_phuongxa", x =>
                    string.IsNullOrEmpty(r.Form("MaQuan")) || x.Is("MaQuan", r.Form("MaQuan")))));
                api.Post(host + "GetListDuong/", r => new JArray(store.Rows("qlxd_duong", x =>
                    string.IsNullOrEmpty(r.Form("MaPhuong") ?? r.Form("MaPhuongXa")) || x.Is("MaPhuong", r.Form("MaPhuong") ?? r.Form("MaPhuongXa")))));
                api.Post(host + "GetListTinhTrang/", r => new JArray(store.Rows("qlxd_tinhtrang")));
                api.Post(host + "GetListDonVi/", r => new JArray(store.Rows("qlxd_donvi")));
                api.Post(host + "GetListLoaiQuyetDinh/", r => new JArray(store.Rows("qlxd_loaiquyetdinh")));
            }
        }
    }
}
