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
                    (string.IsNullOrEmpty(r.Form("MaLoaiViPham")) || p.Is("MaLoaiViPham", r.Form("MaLoaiViPham"))) &&
                    (string.IsNullOrEmpty(key) || (p.Str("ViTri") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0))
                    .OrderByDescending(p => p.Str("ThoiGianPhanAnh"));
            }

            JObject WithState(JObject p)
            {
                var c = (JObject)p.DeepClone();
                c["TenTinhTrang"] = store.Find("qlxd_tinhtrang", t => t.Str("TinhTrangID") == p.Str("TinhTrangID"))?["TenTinhTrang"];
                return c;
            }

            api.Post(Qlxd + "TraCuuPhanAnh/", r => new JArray(Page(Reports(r), r).Cast<JObject>().Select(WithState)));
            // Reports awaiting enforcement, each with its latest decision not yet carried out.
            JObject WithDecision(JObject p)
            {
                var c = WithState(p);
                var q = store.Rows("qlxd_quyetdinh", x => x.Str("PhanAnhID") == p.Str("ID") && (bool?)x["DaThiHanh"] != true).LastOrDefault();
                if (q != null)
                    foreach (var (to, from) in new[] { ("QuyetDinhID", "QuyetDinhID"), ("SoQD", "SoQD"), ("SufixSoQD", "SufixSoQD"), ("LoaiQD", "LoaiQD"),
                        ("NoiDungXuLyQD", "NoiDung"), ("NgayLapQD", "NgayQD"), ("FileQD", "TepDinhKem") })
                        c[to] = q[from];
                return c;
            }
            api.Post(Qlxd + "PhanAnhVPXD_TraCuuTinhTrangQuyetDinh/", r => new JArray(Page(Reports(r), r).Cast<JObject>().Select(WithDecision)));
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
                    var changed = store.Update("qlxd_phananh", p => p.Str("ID") == id, p =>
                    {
                        p["TinhTrangID"] = step.Value;
                        foreach (var f in new[] { "NoiDungXuLy", "SoBienBan", "Sufix", "TepDinhKemBienBan", "TepDinhKemXuLy", "StrThuaDats", "ThanhPhanKiemTra", "DonViXuLyID" })
                            if (r.Form(f) != null) p[f] = r.Form(f);
                        p["Ngay_" + step.Key] = DateTime.Now.ToString("s");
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
                        store.Update("qlxd_quyetdinh", q => q.Str("QuyetDinhID") == r.Form("QuyetDinhID"), q => q["DaThiHanh"] = true);
                    return changed > 0;
                });
            }

            // Statistics (ThongKeXayDungDb on the portal host, ThongKeDb on the qlxd host), counted from the reports and decisions.
            const string Portal = "qlxd-portal.example/App/Service_QLXD/api/";
            string UnitName() => store.Find("qlxd_quanhuyen", x => true)?.Str("TenQuanHuyen");
            api.Post(Portal + "ThongTinThongKeCongTrinh/", r =>
            {
                var qd = store.Rows("qlxd_quyetdinh");
                var xdkp = store.Rows("qlxd_phananh", p => p.Is("MaLoaiViPham", "XDKP") && !p.Is("TinhTrangID", "9"));
                var inspected = store.Rows("qlxd_giayphep", g => Checks(g).Count > 0);
                return new JObject
                {
                    ["TuNgay"] = new DateTime(DateTime.Now.Year, 1, 1).ToString("s"), ["DenNgay"] = DateTime.Now.ToString("s"),
                    ["QuyetDinhs"] = new JArray(new JObject { ["MaDonVi"] = r.Form("MaDonVi"), ["TenDonVi"] = UnitName(),
                        ["ThucHienQDInt"] = qd.Count(q => (bool?)q["DaThiHanh"] == true), ["ChuaThucHienQDInt"] = qd.Count(q => (bool?)q["DaThiHanh"] != true) }),
                    ["XayDungKhongPheps"] = new JArray(new JObject { ["MaDonVi"] = r.Form("MaDonVi"), ["TenDonVi"] = UnitName(), ["CountInt"] = xdkp.Count }),
                    ["CapPhepXayDungs"] = new JArray(new JObject { ["MaDonVi"] = r.Form("MaDonVi"), ["TenDonVi"] = UnitName(), ["KiemTraCTInt"] = inspected.Count,
                        ["KiemTraCT_ViPhamInt"] = inspected.Count(g => Checks(g).Any(Violating)), ["KiemTraCT_KhongViPhamInt"] = inspected.Count(g => !Checks(g).Any(Violating)) }),
                    ["KiemTraViPhams"] = new JArray(), ["SuaChuaKhongDangKys"] = new JArray(), ["DangKySuaChuas"] = new JArray(),
                };
            });
            // TinhTrang "2" = carried out, "1" = not yet.
            api.Post(Portal + "QuyetDinh_Lst/", r => new JArray(store.Rows("qlxd_quyetdinh", q =>
                    string.IsNullOrEmpty(r.Form("TinhTrang")) || ((bool?)q["DaThiHanh"] == true) == (r.Form("TinhTrang") == "2"))
                .Select(q =>
                {
                    var p = store.Find("qlxd_phananh", x => x.Str("ID") == q.Str("PhanAnhID"));
                    return new JObject
                    {
                        ["ID"] = q["PhanAnhID"], ["DiaChi"] = p?.Str("ViTri"), ["NoiDung"] = p?.Str("NoiDungPhanAnh"), ["SoQD"] = q["SoQD"], ["SufixSoQD"] = q["SufixSoQD"],
                        ["LoaiQD"] = q["LoaiQD"], ["NoiDungXuLyQD"] = q["NoiDung"], ["NgayLapQD"] = q["NgayQD"], ["TinhTrang"] = (bool?)q["DaThiHanh"] == true ? 2 : 1,
                        // The report's record (biên bản), shown in the list's detail panel.
                        ["ThongTinBienBan"] = p?.Str("SoBB") == null ? null : p.Str("SoBB") + "/" + p.Str("SufixSoBB"), ["SoBB"] = p?["SoBB"], ["SufixSoBB"] = p?["SufixSoBB"],
                        ["NoiDungXuLyBB"] = p?["NoiDungXuLyBB"] ?? p?["NoiDungXuLy"], ["NgayLapBB"] = p?["NgayLapBB"], ["FileBB"] = p?["TepDinhKemBienBan"], ["CanBoKiemTra"] = p?["NguoiXuLyBB"],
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
            api.Post(Portal + "CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong/", r => Page(store.Rows("qlxd_giayphep", g =>
                r.Form("IsKhoiCong") != "True" || g.Str("NgayKhoiCong") != null).Select(Work), r));
            api.Post(Portal + "CongTrinhDaCapPhep_LstKiemTraViPham/", r => Page(store.Rows("qlxd_giayphep", g =>
                Checks(g).Count > 0 && Checks(g).Any(Violating) == (r.Form("IsViPham") == "True")).Select(Work), r));
            api.Post(Portal + "KiemTraViPham_LstSaiPhep/", r => Page(store.Rows("qlxd_giayphep", g => Checks(g).Any(Violating)).Select(Work), r));
            JArray Unlicensed(Call r, Func<JObject, bool> keep) => Page(store.Rows("qlxd_phananh", p => p.Is("MaLoaiViPham", "XDKP") && p.Str("SoNha") != null)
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
                r.Form("IsConHan") == "True" && (p.Is("TinhTrangID", "1") || p.Is("TinhTrangID", "7"))).OrderByDescending(p => p.Str("ThoiGianPhanAnh")), r)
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
            api.Post(Qlxd + "TimDuongDiMapApi/", r => new JArray(
                new JObject { ["Lat"] = r.Form("TuX"), ["Lng"] = r.Form("TuY") }, new JObject { ["Lat"] = r.Form("DenX"), ["Lng"] = r.Form("Deny") }));

            // Reminders: per violation type, the reports still being handled (new, transferred).
            api.Post(Qlxd + "Get_lstThongKeNhacViec/", r => new JArray(store.Rows("qlxd_phananh", p => p.Is("TinhTrangID", "1") || p.Is("TinhTrangID", "7"))
                .GroupBy(p => p.Str("MaLoaiViPham")).Select(g => new JObject
                {
                    ["MaLoai"] = g.Key, ["TenLoai"] = g.First().Str("TenLoaiViPham"), ["DangXL"] = g.Count(), ["ConHan"] = g.Count(), ["QuaHan"] = 0,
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
            string Date(string v) => DateTime.TryParse(v, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)
                || DateTime.TryParse(v, out d) ? d.ToString("s") : null;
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
