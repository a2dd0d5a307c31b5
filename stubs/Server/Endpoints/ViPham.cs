// Stand-in for the urban-order violation service (VPTT, "Xử lý phản ánh") on PORTAL_API: the ward,
// street, type and decision catalogs, reports sent by citizens and officers, their handling
// (record, transfer, reply, decision, follow-up report, spam, delete), follows, citizen
// complaints and the statistics.
// Tables: vipham, vp_phuong, vp_duong, vp_loaivipham, vp_loaipa, vp_dmquyetdinh, vp_phananh,
// vp_quantam, vp_sobienban. Status (TinhTrangID): 1 new, 2 recorded (biên bản), 3 decided,
// 4/5 reported after handling, 6 replied, 7 transferred, 9 spam, 10 handled on site.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    /// <summary>
    /// Registers GET and POST handlers under the PORTAL_API prefix, each of which reads or changes
    /// rows in the shared in-memory store instead of a real database. List endpoints build their
    /// query from small predicates for type, ward, street, status, due date, date range and the
    /// caller's unit, then Page sorts the rows newest report first, cuts out the requested page and
    /// numbers it with a running STT. Handling endpoints rewrite a report row through Change and,
    /// when the row exists, answer with Handled or a token list. Some of them also push a notice
    /// through Fcm to the users of the handling unit. The statistics handlers count the same rows
    /// with a table of named tile predicates.
    /// </summary>
    public class ViPham : IEndpointArea
    {
        const string P = Hosts.PortalApi + "/api/";
        static readonly long[] Open = { 1, 7 };          // waiting for handling
        static readonly long[] Done = { 2, 3, 4, 5, 6, 10 };

        static bool Has(string v) => !string.IsNullOrEmpty(v) && v != "0" && v != "null";

        /// <summary>A row's value may itself be a list (a report of several types): it matches when any of its items is in the list.</summary>
        static bool InList(string list, string value) =>
            !Has(list) || (value ?? "").Split(',').Select(s => s.Trim()).Intersect(list.Split(',').Select(s => s.Trim())).Any();

        static DateTime? Date(string v) =>
            DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;

        static DateTime? RowDate(JObject row, string field) => row[field]?.Type == JTokenType.Date ? (DateTime?)(DateTime)row[field] : Date(row.Str(field));

        /// <summary>From/to dates (yyyy-MM-dd) on the report time; the "to" day is inclusive.</summary>
        static bool InDates(JObject row, Call r)
        {
            var t = RowDate(row, "ThoiGianPhanAnh");
            var from = Date(r.Form("TuNgay"));
            var to = Date(r.Form("DenNgay"));
            return (from == null || t >= from) && (to == null || t < to.Value.AddDays(1));
        }

        /// <summary>"CXL" = not handled yet, "DXL" = handled, "CH"/"QH" = in time/overdue (the complaints' tabs), else a comma list of status ids.</summary>
        static bool StatusIs(JObject row, string tinhTrang)
        {
            if (!Has(tinhTrang)) return true;
            if (tinhTrang == "CH" || tinhTrang == "QH") return DueIs(row, tinhTrang);
            var s = row.Long("TinhTrangID");
            if (tinhTrang == "CXL") return Open.Contains(s);
            if (tinhTrang == "DXL") return Done.Contains(s);
            return InList(tinhTrang, s.ToString());
        }

        /// <summary>"QH" = past its due date, "CH" = still in time.</summary>
        static bool DueIs(JObject row, string han)
        {
            if (!Has(han)) return true;
            var due = RowDate(row, "HanXuLy") ?? DateTime.MaxValue;
            return han == "QH" ? due < DateTime.Now : han == "CH" ? due >= DateTime.Now : true;
        }

        /// <summary>A picked type stands for its tab's category: a report of several types is filed under its first type's only.</summary>
        static bool Where(JObject row, Call r) =>
            (Has(r.Form("LoaiViPhamID") ?? r.Form("LoaiVP")) || InList(r.Form("LoaiPADT"), row.Str("LoaiPADT"))) &&
            InList(r.Form("LoaiViPhamID") ?? r.Form("LoaiVP"), row.Str("LoaiViPhamID")) &&
            InList(r.Form("PhuongID"), row.Str("PhuongID")) &&
            InList(r.Form("DuongID"), row.Str("DuongID")) &&
            !row.Is("IsDelete", "true");

        static JArray Page(IEnumerable<JObject> rows, Call r)
        {
            int.TryParse(r.Form("PageIndex") ?? r.Form("PageNum"), out var page);
            int.TryParse(r.Form("PageSize"), out var size);
            if (page < 1) page = 1;
            if (size < 1) size = 10;
            var list = rows.OrderByDescending(v => RowDate(v, "ThoiGianPhanAnh")).ToList();
            return new JArray(list.Skip((page - 1) * size).Take(size).Select((v, i) => { v["STT"] = (page - 1) * size + i + 1; return v; }));
        }

        JObject User(Api api, string userName) => api.Store.Find("users", u => u.Is("UserName", userName));

        long UnitOf(Api api, string userName) => User(api, userName)?.Long("DonViID") ?? 0;

        /// <summary>Rows that the user's unit handles (the district unit sees every ward).</summary>
        bool OfUnit(Api api, JObject row, string userName)
        {
            var unit = api.Store.Find("donvi", d => d.Long("DonViID") == UnitOf(api, userName));
            return unit == null || unit.Is("Quan", "true") || row.Long("DonViXuLyID") == unit.Long("DonViID");
        }

        List<string> TokensOfUnit(Api api, long donViId, string except = null) =>
            UsersOfUnit(api, donViId, except).SelectMany(u => api.Store.Rows("tokens", t => t.Str("userID") == u))
                .Select(t => t.Str("token")).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();

        /// <summary>The ids of a unit's users (the ones a report's pushes go to), but the one acting.</summary>
        List<string> UsersOfUnit(Api api, long donViId, string except = null) =>
            api.Store.Rows("users", u => u.Long("DonViID") == donViId && !u.Is("UserName", except)).Select(u => u.Str("UserID")).ToList();

        /// <summary>The push key of a report: PAHT for the infrastructure kind (LoaiPADT 4), else PADT.</summary>
        static string KeyOf(JObject v) => v.Is("LoaiPADT", "4") ? "PAHT" : "PADT";

        JObject Handled(Api api, JObject row, string userName) => new JObject
        {
            ["Id"] = row["ViPhamID"],
            ["UserName"] = userName,
            ["Token"] = TokensOfUnit(api, row.Long("DonViXuLyID"), userName).FirstOrDefault(),
            ["ViTri"] = row["ViTri"],
            ["NoiDung"] = row["NoiDungPhanAnh"],
        };

        int Change(Api api, string id, Action<JObject> change) =>
            api.Store.Update("vipham", v => v.Str("ViPhamID") == id, change);

        JObject Detail(Api api, JObject v, string userId)
        {
            v["QuanTam"] = userId != null && api.Store.Find("vp_quantam", q => q.Str("ViPhamId") == v.Str("ViPhamID") && q.Str("UserId") == userId) != null;
            v["SoLuotLike"] = api.Store.Rows("vp_quantam", q => q.Str("ViPhamId") == v.Str("ViPhamID")).Count;
            return v;
        }

        public void Map(Api api)
        {
            var store = api.Store;

            // ---- catalogs ----
            api.Get(P + "GetDMPhuong", r => new JArray(store.Rows("vp_phuong")));
            api.Get(P + "GetDMPhuong_To", r => new JArray(store.Rows("vp_phuong")));
            api.Get(P + "GetDMDuong/{maphuong}", r =>
                new JArray(store.Rows("vp_duong", d => d.Str("PhuongID") == r.Route("maphuong") || d.Is("MaPhuong", r.Route("maphuong")))));
            api.Get(P + "DM_LoaiViPham_GetByLoaiPADT_DonVi/{loaivp}/{donviid?}", r =>
                new JArray(store.Rows("vp_loaivipham", l => InList(r.Route("loaivp"), l.Str("LoaiPADT"))
                    && (!Has(r.Route("donviid")) || !Has(l.Str("DonViID")) || l.Str("DonViID") == r.Route("donviid")))));
            api.Get(P + "GetDMLoaiPA/{maloai}", r =>
                new JArray(store.Rows("vp_loaipa", l => InList(r.Route("maloai"), l.Str("MaLoai")))));
            api.Get(P + "GetDMQuyetDinh", r => new JArray(store.Rows("vp_dmquyetdinh")));
            api.Get(P + "GetDMPhuong_DonVi/{IsHoSo}", r =>
                new JArray(store.Rows("donvi", d => !d.Is("Quan", "true"))));

            // The ward and streets nearest to the device's position.
            api.Post(P + "SearchGeoAPI", r =>
            {
                double.TryParse(r.Form("X"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat);
                double.TryParse(r.Form("Y"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lng);
                var near = store.Rows("vp_duong").OrderBy(d =>
                    Math.Pow(((double?)d["GPS_lat"] ?? 0) - lat, 2) + Math.Pow(((double?)d["GPS_lng"] ?? 0) - lng, 2)).FirstOrDefault();
                if (near == null) return null;
                var list = new JArray(store.Rows("vp_duong", d => d.Str("PhuongID") == near.Str("PhuongID")).Select(d => new JObject
                {
                    ["Id"] = d["ID"], ["DuongID"] = d["DuongID"], ["TenDuong"] = d["TenDuong"], ["MaPhuong"] = d["PhuongID"],
                    ["ChonTenDuong"] = near["TenDuong"], ["ChonDuongID"] = near["DuongID"],
                }));
                return new JObject { ["ID"] = near["ID"], ["Json"] = "", ["ListDuongPhuong"] = list, ["ListDuongPhuongNew"] = list };
            });

            // A new report of one or more types (ids joined by ','); the ward's unit handles it, under the first type's category, due in 7 days.
            api.Post(P + "PhanAnhTrucTuyenIns", r =>
            {
                var phuong = store.Find("vp_phuong", p => p.Str("PhuongID") == r.Form("PhuongID"));
                if (phuong == null || !Has(r.Form("LoaiViPhamID")) || string.IsNullOrWhiteSpace(r.Form("NoiDungPhanAnh")))
                    return new JObject { ["ID"] = 0, ["ThongBao"] = "Thiếu thông tin phản ánh", ["Tokens"] = new JArray() };
                var loai = r.Form("LoaiViPhamID").Split(',').Select(id => store.Find("vp_loaivipham", l => l.Str("LoaiViPhamID") == id.Trim())).Where(l => l != null).ToList();
                var unit = phuong.Long("DonViID");
                var row = new JObject();
                foreach (var key in new[] { "SoNha", "ToKhom", "PhuongID", "DuongID", "GPS_lat", "GPS_lng", "NoiDungPhanAnh", "LoaiViPhamID",
                    "NguoiPhanAnh", "EmailNguoiPhanAnh", "DienThoaiNguoiPhanAnh", "URL1", "URL2", "URL3", "Imei", "Platform", "ViTriLocation", "LinhVucID" })
                    row[key] = r.Form(key);
                var duong = store.Find("vp_duong", d => d.Str("DuongID") == r.Form("DuongID"));
                row["TenPhuong"] = phuong["TenPhuong"];
                row["TenDuong"] = duong?["TenDuong"];
                row["TenQuan"] = "Quận";
                row["ViTri"] = string.Join(", ", new[] { r.Form("SoNha"), (string)duong?["TenDuong"], (string)phuong["TenPhuong"] }.Where(Has));
                row["TenLoaiViPham"] = string.Join(",", loai.Select(l => l.Str("TenLoaiViPham")));
                row["MaLoaiViPham"] = string.Join(",", loai.Select(l => l.Str("MaLoaiViPham")));
                row["LoaiPADT"] = loai.FirstOrDefault()?.Str("LoaiPADT") ?? "1";
                row["ThoiGianPhanAnh"] = DateTime.Now;
                row["HanXuLy"] = DateTime.Now.AddDays(7);
                row["TinhTrangID"] = 1;
                row["TenTinhTrang"] = "Chưa xử lý";
                row["DonViXuLyID"] = unit;
                row["TenDonViXuLy"] = store.Find("donvi", d => d.Long("DonViID") == unit)?["TenDonVi"];
                var added = store.Insert("vipham", row, "ViPhamID");
                Fcm.Push(api, UsersOfUnit(api, unit), Fcm.Notice(KeyOf(added), added.Str("ViPhamID")), "report");
                return new JObject { ["ID"] = added["ViPhamID"], ["ThongBao"] = "Gửi phản ánh thành công", ["Tokens"] = new JArray(TokensOfUnit(api, unit)) };
            });

            // ---- lists ----
            api.Post(P + "TraCuuViPham", r => Page(store.Rows("vipham", v => Where(v, r) && v.Is("Imei", r.Form("Imei")) && StatusIs(v, r.Form("TinhTrang"))), r));
            api.Post(P + "ListLapBienBan", r => Page(store.Rows("vipham", v => Where(v, r) && OfUnit(api, v, r.Form("UserName"))
                && (Has(r.Form("TinhTrang")) ? StatusIs(v, r.Form("TinhTrang")) : Open.Contains(v.Long("TinhTrangID"))) && DueIs(v, r.Form("HanXuLy"))), r));
            api.Post(P + "ListLapQuyetDinh", r => Page(store.Rows("vipham", v => Where(v, r) && OfUnit(api, v, r.Form("UserName"))
                && (r.Form("TinhTrang") == "DXL" ? v.Long("TinhTrangID") == 3 : v.Long("TinhTrangID") == 2) && DueIs(v, r.Form("HanXuLy"))), r));
            api.Post(P + "TraCuuAll", r => Page(store.Rows("vipham", v => Where(v, r) && InDates(v, r) && StatusIs(v, r.Form("TinhTrang"))), r));
            api.Post(P + "ListBaoCaoSauXL", r => Page(store.Rows("vipham", v => Where(v, r) && InDates(v, r) && v.Long("TinhTrangID") == 3), r));
            api.Post(P + "ListTinRac", r => Page(store.Rows("vipham", v => Where(v, r) && InDates(v, r) && v.Long("TinhTrangID") == 9), r));
            api.Post(P + "ListPhanAnh_New", r => Page(store.Rows("vipham", v => Where(v, r) && InDates(v, r) && StatusIs(v, r.Form("TinhTrang")) && DueIs(v, r.Form("HanXuLy"))
                && store.Rows("vp_phananh", p => p.Str("ViPhamId") == v.Str("ViPhamID")).Count > 0), r));
            api.Post(P + "ViPhamQuanTamTraCuu", r => Page(store.Rows("vipham", v => Where(v, r)
                && store.Find("vp_quantam", q => q.Str("ViPhamId") == v.Str("ViPhamID") && q.Str("UserId") == r.Form("UserID")) != null), r));

            // Counts for the due-date tabs of the handling list.
            api.Post(P + "TinhHanXuLy", r =>
            {
                var open = store.Rows("vipham", v => Open.Contains(v.Long("TinhTrangID")) && OfUnit(api, v, r.Form("UserName")) && !v.Is("IsDelete", "true"));
                return new JObject { ["QuaHan"] = open.Count(v => DueIs(v, "QH")), ["ConHan"] = open.Count(v => DueIs(v, "CH")) };
            });

            // One report's detail, as a one-row list.
            api.Post(P + "ViPhamDetail", r =>
            {
                var v = store.Find("vipham", x => x.Str("ViPhamID") == r.Form("ViPhamID") && !x.Is("IsDelete", "true"));
                var user = User(api, r.Form("UserName"));
                return v == null ? new JArray() : new JArray(Detail(api, v, user?.Str("UserID")));
            });

            // ---- handling ----
            api.Post(P + "TinRac", r => r.Form("isHoSo") == "True" ? store.Update("pahs", p => p.Str("PhanAnhHoSoID") == r.Form("ViPhamID"), p => p["IsTinRac"] = true) > 0 : Change(api, r.Form("ViPhamID"), v => { v["TinhTrangID"] = 9; v["TenTinhTrang"] = "Tin rác"; v["NguoiChuyen"] = r.Form("FullName"); }) > 0);

            api.Post(P + "getSoBienBan", r =>
            {
                var n = store.Rows("vp_sobienban", s => s.Str("DonViID") == r.Form("DonViID") && s.Str("LoaiSoID") == r.Form("LoaiSoID")).Select(s => s.Long("So")).DefaultIfEmpty(0).Max() + 1;
                return new[] { n.ToString(), $"{n}/BB-{DateTime.Now.Year}" };
            });

            api.Post(P + "HuySoBienBan", r =>
            {
                var so = r.Form("SoBienBan")?.Split('/')[0];
                store.Insert("vp_sobienban", new JObject { ["DonViID"] = r.Form("DonViID"), ["LoaiSoID"] = r.Form("LoaiSoID"), ["So"] = long.TryParse(so, out var s) ? s : 0,
                    ["ViPhamID"] = r.Form("ViPhamID"), ["Huy"] = true, ["LyDoHuy"] = r.Form("LyDoHuy"), ["UserName"] = r.Form("UserName") }, "ID");
                return 1;
            });

            api.Post(P + "ViPhamUpd", r =>
            {
                var so = r.Form("SoBB");
                var unit = UnitOf(api, r.Form("UserName"));
                if (Change(api, r.Form("ViPhamID"), v =>
                    {
                        v["TinhTrangID"] = 2; v["TenTinhTrang"] = "Đã lập biên bản"; v["NoiDungXuLy"] = r.Form("NoiDungXuLy"); v["SoBB"] = so;
                        v["NgayLapBB"] = DateTime.Now; v["TenChuViPham"] = r.Form("TenChuViPham"); v["FileBB"] = r.Form("FileBB"); v["HanXuLy"] = DateTime.Now.AddDays(7);
                    }) == 0) return null;
                long.TryParse(so?.Split('/')[0], out var n);
                store.Insert("vp_sobienban", new JObject { ["DonViID"] = unit.ToString(), ["LoaiSoID"] = "1", ["So"] = n, ["ViPhamID"] = r.Form("ViPhamID") }, "ID");
                return Handled(api, store.Find("vipham", v => v.Str("ViPhamID") == r.Form("ViPhamID")), r.Form("UserName"));
            });

            api.Post(P + "Update_Chuyen_HanhViKhac", r =>
            {
                long.TryParse(r.Form("DonViNhan"), out var to);
                if (Change(api, r.Form("ViPhamID"), v =>
                    {
                        v["TinhTrangID"] = r.Form("isChuyenQuyetDinh") == "1" || string.Equals(r.Form("isChuyenQuyetDinh"), "true", StringComparison.OrdinalIgnoreCase) ? 2 : 7;
                        v["TenTinhTrang"] = "Đã chuyển"; v["DonViXuLyID"] = to; v["TenDonViXuLy"] = store.Find("donvi", d => d.Long("DonViID") == to)?["TenDonVi"];
                        v["NoiDungChuyen"] = r.Form("NoiDung"); v["NoiDungChuyenQuyetDinh"] = r.Form("NoiDung"); v["NguoiChuyen"] = r.Form("FullName"); v["ThoiGianChuyen"] = DateTime.Now;
                    }) == 0) return new JArray();
                Fcm.Push(api, UsersOfUnit(api, to), Fcm.Notice(KeyOf(store.Find("vipham", v => v.Str("ViPhamID") == r.Form("ViPhamID"))), r.Form("ViPhamID")), "report");
                return new JArray(store.Rows("users", u => u.Long("DonViID") == to).Select(u => new JObject
                {
                    ["UserId"] = u["UserID"], ["Token"] = store.Rows("tokens", t => t.Long("userID") == u.Long("UserID")).Select(t => t.Str("token")).FirstOrDefault(),
                }));
            });

            api.Post(P + "PhanHoi", r =>
                Change(api, r.Form("ViPhamID"), v =>
                {
                    v["TinhTrangID"] = 6; v["TenTinhTrang"] = "Đã phản hồi"; v["NoiDungPhanHoi"] = r.Form("NoiDung");
                    v["NguoiPhanHoi"] = r.Form("FullName"); v["ThoiGianPhanHoi"] = DateTime.Now;
                }) > 0 ? "1" : "");

            api.Post(P + "UpdateLapQuyetDinh", r =>
            {
                if (Change(api, r.Form("ViPhamID"), v =>
                    {
                        v["TinhTrangID"] = 3; v["TenTinhTrang"] = "Đã lập quyết định"; v["SoQD"] = r.Form("SoQD"); v["FileQD"] = r.Form("FileQD");
                        v["NgayLapQD"] = Date(r.Form("NgayLapQD")) ?? DateTime.Now; v["LoaiQuyetDinhID"] = r.Form("LoaiQuyetDinhID"); v["NoiDungQuyetDinh"] = r.Form("NoiDungQuyetDinh");
                    }) == 0) return null;
                return Handled(api, store.Find("vipham", v => v.Str("ViPhamID") == r.Form("ViPhamID")), r.Form("UserName"));
            });

            api.Post(P + "UpdateBaoCaoSauXL", r =>
            {
                long.TryParse(r.Form("TinhTrangID"), out var status);
                if (Change(api, r.Form("ViPhamID"), v =>
                    {
                        v["TinhTrangID"] = status == 0 ? 4 : status; v["TenTinhTrang"] = "Đã báo cáo sau xử lý"; v["NoiDungBaoCaoSauXL"] = r.Form("NoiDungBaoCao");
                        v["URLBaoCaoSauXL"] = r.Form("URL"); v["TenNguoiBaoCao"] = r.Form("TenNguoiChuyen"); v["NgayBaoCaoSauXL"] = DateTime.Now;
                    }) == 0) return null;
                return Handled(api, store.Find("vipham", v => v.Str("ViPhamID") == r.Form("ViPhamID")), r.Form("NguoiChuyenID"));
            });

            api.Post(P + "XuLyLaiViPham", r =>
                new JArray(Change(api, r.Form("ViPhamID"), v => { v["TinhTrangID"] = 1; v["IsXuLyLai"] = true; v["NoiDungXuLyLai"] = r.Form("NoiDungXuLy"); }) > 0
                    ? new[] { Handled(api, store.Find("vipham", v => v.Str("ViPhamID") == r.Form("ViPhamID")), r.Form("UserName")) } : new JObject[0]));

            api.Get(P + "XoaViPham/{viphamid}", r => Change(api, r.Route("viphamid"), v => v["IsDelete"] = true));

            // Follow / unfollow (a toggle); answers the user's follow row, IsQuanTam false once unfollowed.
            api.Post(P + "ViPhamQuanTam", r =>
            {
                var id = r.Form("ViPhamID"); var user = r.Form("UserID");
                var row = new JObject { ["ViPhamId"] = long.Parse(id), ["UserId"] = long.Parse(user), ["DonViId"] = r.FormLong("DonViID"), ["IsQuanTam"] = true };
                if (store.Delete("vp_quantam", q => q.Str("ViPhamId") == id && q.Str("UserId") == user) == 0)
                    store.Insert("vp_quantam", row, "ID");
                else
                    row["IsQuanTam"] = false;
                return new JArray(row);
            });

            // ---- citizen complaints after handling ----
            api.Post(P + "PhanAnhLst", r =>
            {
                var v = store.Find("vipham", x => x.Str("ViPhamID") == r.Form("ViPhamID"));
                if (v == null) return null;
                return new JObject { ["Id"] = v["ViPhamID"], ["Vipham"] = Detail(api, v, null),
                    ["Phananh"] = new JArray(store.Rows("vp_phananh", p => p.Str("ViPhamId") == r.Form("ViPhamID")).OrderBy(p => RowDate(p, "CreateDate"))) };
            });

            api.Post(P + "PhanAnhIns", r =>
            {
                var v = store.Find("vipham", x => x.Str("ViPhamID") == r.Form("ViPhamID"));
                if (v == null) return null;
                var reply = r.Form("IsTraLoiPhanAnh") == "1" || r.Form("IsTraLoiPhanAnh")?.ToLower() == "true";
                store.Insert("vp_phananh", new JObject
                {
                    ["ViPhamId"] = v["ViPhamID"], ["TenNguoiPhanAnh"] = r.Form("TenNguoiPhanAnh"), ["ThongTinLienLac"] = r.Form("ThongTinLienLac"), ["NoiDung"] = r.Form("NoiDung"),
                    ["NgayPhanAnh"] = DateTime.Now, ["NguoiPhanHoi"] = r.Form("NguoiPhanHoi"), ["CreateDate"] = DateTime.Now, ["IsPhanHoi"] = reply,
                }, "PhananhId");
                // A citizen's complaint (not the unit's answer) goes to the unit that handled the report.
                if (!reply)
                    Fcm.Push(api, UsersOfUnit(api, v.Long("DonViXuLyID")), Fcm.Notice("PASXL", v.Str("ViPhamID") + "@" + v.Str("TinhTrangID")), "complaint");
                return new JObject
                {
                    ["PhanAnhToken"] = new JArray(TokensOfUnit(api, v.Long("DonViXuLyID"), r.Form("NguoiPhanHoi")).Select(t => new JObject { ["ID"] = v["ViPhamID"], ["Tokens"] = new JArray(t) })),
                    ["PhanAnhList"] = new JArray(store.Rows("vp_phananh", p => p.Str("ViPhamId") == v.Str("ViPhamID")).OrderBy(p => RowDate(p, "CreateDate"))),
                };
            });

            // ---- statistics: counted from the rows ----
            // The statistic tiles; each name is also the TinhTrang that the drill-down lists send.
            var tiles = new Dictionary<string, Func<JObject, bool>>
            {
                ["Nhan"] = v => true,
                ["Ton"] = v => Open.Contains(v.Long("TinhTrangID")) && DueIs(v, "QH"),
                ["BienBan"] = v => !string.IsNullOrEmpty(v.Str("SoBB")),
                ["BaoCao"] = v => v.Long("TinhTrangID") == 4 || v.Long("TinhTrangID") == 5,
                ["DangXL"] = v => Open.Contains(v.Long("TinhTrangID")),
                ["DaQD"] = v => !string.IsNullOrEmpty(v.Str("SoQD")),
                ["ChuaQD"] = v => v.Long("TinhTrangID") == 2,
                ["SoLuotTruyCap"] = v => true,
                ["SoDaXuLy"] = v => Done.Contains(v.Long("TinhTrangID")),
                ["SoDangXuLy"] = v => Open.Contains(v.Long("TinhTrangID")),
            };
            JObject Counts(List<JObject> rows) => new JObject(tiles.Select(t => new JProperty(t.Key, rows.Count(t.Value))));
            bool OfWard(JObject v, string maPhuong) => !Has(maPhuong) || store.Find("vp_phuong", p => p.Str("PhuongID") == v.Str("PhuongID"))?.Is("MaPhuong", maPhuong) == true;
            bool TabIs(JObject v, string tab) => !Has(tab) ? true : tiles.TryGetValue(tab, out var f) ? f(v) : StatusIs(v, tab);
            List<JObject> Stat(Call r) => store.Rows("vipham", v => !v.Is("IsDelete", "true") && InDates(v, r) && OfWard(v, r.Form("MaPhuong")));

            api.Post(P + "ThongKeTinhHinhXL", r => new JArray(Counts(Stat(r))));
            api.Get(P + "ThongKe_LuyKe", r => new JArray(Counts(store.Rows("vipham", v => !v.Is("IsDelete", "true")))));
            api.Post(P + "ThongKeTinhHinhXLTheoLoaiVP", r => new JArray(Stat(r).Where(v => TabIs(v, r.Form("TinhTrang")))
                .GroupBy(v => v.Str("LoaiViPhamID")).Select(g => new JObject { ["LoaiViPhamID"] = g.First()["LoaiViPhamID"], ["TenLoaiViPham"] = g.First()["TenLoaiViPham"], ["SoLoaiViPham"] = g.Count() })));
            api.Post(P + "ThongKeTinhHinhXLList", r => Page(Stat(r).Where(v => TabIs(v, r.Form("TinhTrang")) && InList(r.Form("LoaiViPhamID"), v.Str("LoaiViPhamID"))), r));
        }
    }
}
