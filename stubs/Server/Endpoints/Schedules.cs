// Stand-in for the work-schedule service, answered from
// tables lichcongtac (entries; daDuyet 0 waiting, 1 approved, 2 postponed, 3 not approved), lct_diadiem (rooms),
// lct_thanhphan (attendees), lichcanhan (personal entries) and nhacnho (key-task reminders).
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Schedules : IEndpointArea
    {
        static readonly string[] Formats = { "HH:mm MM/dd/yyyy", "dd/MM/yyyy HH:mm", "MM/dd/yyyy HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };

        static DateTime When(string s) =>
            DateTime.TryParseExact(s ?? "", Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d
            : DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.Today;

        public void Map(Api api)
        {
            var store = api.Store;
            JObject ByPortal(string id) => store.Find("users", u => u.Str("User_PortalID") == id);
            JObject ByMaster(string id) => store.Find("users", u => u.Str("User_MasterID") == id);
            string TenLoaiLich(string id) => store.Find("donvi", d => d.Str("DonViID") == id) is JObject d ? "Lịch " + d.Str("TenDonVi") : null; // the calendar list's name for an id
            JArray Files(JObject l) => JArray.Parse(string.IsNullOrEmpty(l.Str("fileDinhKem")) ? "[]" : l.Str("fileDinhKem")); // the app's ListFile_Upload rows

            // Approved entries from this week on, the user's own ("User": chaired or attended, and their
            // personal entries that have not ended before this week) or the unit's ("DV").
            api.Post(Hosts.PortalApi + "/api/LichCongTac/", r =>
            {
                var u = ByPortal(r.Form("UserID"));
                var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                var rows = store.Rows("lichcongtac", l => l.Long("daDuyet") == 1 && l.Str("donViID") == r.Form("DonViID")
                    && When(l.Str("ngayHop")) >= monday
                    && (r.Form("LoaiLich") != "User" || u == null || (l.Str("nguoiChuTri") ?? "") == u.Str("FullName")
                        || (l.Str("thanhPhan") ?? "").Contains(u.Str("FullName"))));
                if (r.Form("LoaiLich") == "User" && u != null)
                    rows.AddRange(store.Rows("lichcanhan", c => c.Str("UserID") == u.Str("User_PortalID") && When(c.Str("NgayKetThuc")) >= monday).Select(c => new JObject
                    {
                        ["lichCongTacID"] = 0, ["ngayHop"] = c["NgayBatDau"], ["nguoiChuTri"] = u["FullName"], ["noiDungCongViec"] = c["NoiDung"], ["fileDinhKem"] = "",
                    }));
                return new JArray(rows.OrderBy(l => When(l.Str("ngayHop"))).Select(l => new JObject
                {
                    ["LichCongTacID"] = l.Long("lichCongTacID"), ["NgayHop"] = When(l.Str("ngayHop")).ToString("dd/MM/yyyy"),
                    ["GioHop"] = When(l.Str("ngayHop")).ToString("HH:mm"), ["NguoiChuTri"] = l["nguoiChuTri"], ["ThanhPhanThamDu"] = l["thanhPhan"],
                    ["NoiDungCongViec"] = l["noiDungCongViec"], ["TenPhongHop"] = l["tenPhongHop"], ["DanhSachDinhKem"] = string.Join("☺", Files(l).Select(f => f["UrlFile"] + "|" + f["FileName"])),
                    ["strSangChieu"] = When(l.Str("ngayHop")).Hour < 12 ? "Sáng" : "Chiều",
                }));
            });

            // Entries waiting for approval; approve (type 1) / reject (2), postpone, delete.
            api.Get(Hosts.LctApi + "/api/DanhSachDuyetLich/", r =>
                new JArray(store.Rows("lichcongtac", l => l.Long("daDuyet") != 1).OrderBy(l => When(l.Str("ngayHop")))));
            api.Get(Hosts.LctApi + "/api/DuyetLich/{id}/{master}/{type}", r =>
                store.Update("lichcongtac", l => l.Str("lichCongTacID") == r.Route("id"), l =>
                {
                    l["daDuyet"] = r.Route("type") == "1" ? 1 : 3; l["tinhTrang"] = r.Route("type") == "1" ? "Đã duyệt" : "Không duyệt"; l["nguoiDuyet"] = ByMaster(r.Route("master"))?["FullName"];
                }));
            api.Get(Hosts.LctApi + "/api/HoanLich/{id}/{master}", r =>
                store.Update("lichcongtac", l => l.Str("lichCongTacID") == r.Route("id"), l => { l["daDuyet"] = 2; l["tinhTrang"] = "Hoãn"; }));
            api.Get(Hosts.LctApi + "/api/XoaLich/{id}/{master}", r => store.Delete("lichcongtac", l => l.Str("lichCongTacID") == r.Route("id")));

            // One entry; attendee, room, chair and calendar lists.
            api.Get(Hosts.LctApi + "/api/TimLichCongTac/{id}", r =>
            {
                var l = store.Find("lichcongtac", x => x.Str("lichCongTacID") == r.Route("id"));
                if (l == null) return null;
                var lich = new JObject
                {
                    ["LichCongTacID"] = l.Long("lichCongTacID"), ["NoiDungCongViec"] = l["noiDungCongViec"], ["NgayHop"] = When(l.Str("ngayHop")).ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["DMPhongHopID"] = l.Long("phongHopID"), ["TenPhongHop"] = l["tenPhongHop"], ["NguoiChuTri"] = l["nguoiChuTri"], ["CanBoID_ChuTri"] = l["canBoID_ChuTri"],
                    ["LoaiLichID"] = l.Long("loaiLich"), ["ChuanBi"] = l["chuanBi"], ["ThanhPhanThamDuNgoai"] = l["thanhPhanNgoai"], ["DiaDiemKhac"] = l["diaDiemKhac"],
                };
                return new JObject
                {
                    ["LichCongTac"] = lich, ["ThanhPhanTrongID"] = l["thanhPhanID"], ["TenThanhPhanTrong"] = l["thanhPhan"],
                    ["ThanhPhanNgoaiID"] = "", ["TenThanhPhanNgoai"] = l["thanhPhanNgoai"],
                    ["TepDinhKem"] = new JArray(Files(l).Select(f => new JObject { ["FileName"] = f["FileName"], ["FilePath"] = f["FilePath"], ["UploadName"] = f["UrlFile"], ["LichCongTacID"] = l.Long("lichCongTacID") })),
                };
            });
            api.Post(Hosts.LctApi + "/api/GetListThanhPhan/", r => new JArray(store.Rows("users", u => u.Str("DonViID") == r.Form("DonViID"))
                .Select(u => new JObject { ["Ma"] = u.Str("User_PortalID"), ["Ten"] = u["FullName"] })));
            api.Post(Hosts.LctApi + "/api/GetListDiaDiem/", r => new JArray(store.Rows("lct_diadiem")));
            api.Get(Hosts.LctApi + "/api/GetListNguoiChuTri/{portal}/{donvi}", r => new JArray(store.Rows("users", u => u.Str("DonViID") == r.Route("donvi"))
                .Select(u => new JObject { ["CanBoID"] = u.Long("User_PortalID"), ["NguoiChuTri"] = u["FullName"], ["HoTen"] = u["FullName"] })));
            api.Get(Hosts.LctApi + "/api/GetListLichLamViecCua/", r => new JArray(store.Rows("donvi").Select(d => new JObject
            {
                ["DonViID"] = d.Long("DonViID"), ["LoaiLichID"] = d.Long("DonViID"), ["TenDonVi"] = d["TenDonVi"], ["TenLoaiLich"] = TenLoaiLich(d.Str("DonViID")), ["MoTa"] = "", ["Used"] = true,
            })));

            // Edit or add an entry (added entries wait for approval).
            Action<JObject> Fill(Call r) => l =>
            {
                l["noiDungCongViec"] = r.Form("Noidung"); l["thanhPhanID"] = r.Form("ThanhPhan"); l["ngayHop"] = When(r.Form("NgayHop")).ToString("yyyy-MM-ddTHH:mm:ss");
                l["phongHopID"] = r.Form("PhongBanID"); l["tenPhongHop"] = string.IsNullOrEmpty(r.Form("diaDiemKhac")) ? r.Form("PhongBan") : r.Form("diaDiemKhac");
                l["nguoiChuTri"] = r.Form("NguoiChuTri"); l["canBoID_ChuTri"] = r.Form("CanBoID_ChuTri"); l["loaiLich"] = r.Form("LoaiLich"); l["tenLoaiLich"] = TenLoaiLich(r.Form("LoaiLich"));
                l["thanhPhanNgoai"] = r.Form("ThanhPhanThamDuNgoai"); l["chuanBi"] = r.Form("ChuanBi"); l["fileDinhKem"] = r.Form("tepDinhKem");
                l["diaDiemKhac"] = r.Form("diaDiemKhac"); l["donViID"] = r.FormLong("DonviID");
                l["thanhPhan"] = string.Join(", ", (r.Form("ThanhPhan") ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => ByPortal(id.Trim())?.Str("FullName") ?? id.Trim()));
            };
            api.Post(Hosts.LctApi + "/api/SuaLichCongTac/", r => store.Update("lichcongtac", l => l.Str("lichCongTacID") == r.Form("LichCongTacID"), Fill(r)) > 0 ? r.FormLong("LichCongTacID") : -1);
            api.Post(Hosts.LctApi + "/api/ThemMoiLichCongTac/", r =>
            {
                if (string.IsNullOrWhiteSpace(r.Form("Noidung"))) return -1;
                var u = store.Find("users", x => x.Str("UserName") == r.Form("UserName"));
                var l = new JObject { ["daDuyet"] = 0, ["tinhTrang"] = "Chờ duyệt", ["nguoiDangKy"] = r.Form("UserName"),
                    ["phongBanDangKy"] = store.Find("phongban", b => u != null && b.Str("PhongBanID") == u.Str("PhongBanID"))?["TenPhongBan"] };
                Fill(r)(l);
                return store.Insert("lichcongtac", l, "lichCongTacID").Long("lichCongTacID");
            });

            // Reschedule and/or change room.
            api.Post(Hosts.LctApi + "/api/DoiLich/", r => store.Update("lichcongtac", l => l.Str("lichCongTacID") == r.Form("LichCongTacID"), l =>
            {
                l["ngayHop"] = When(r.Form("NgayHop")).ToString("yyyy-MM-ddTHH:mm:ss"); l["lyDoDoi"] = r.Form("LyDo");
                if (!string.IsNullOrEmpty(r.Form("TenPhongHopDoi"))) { l["phongHopID"] = r.Form("PhongHopID"); l["tenPhongHop"] = r.Form("TenPhongHopDoi"); }
            }) > 0 ? r.FormLong("LichCongTacID") : -1);

            // A personal entry.
            api.Post(Hosts.LctApi + "/api/DangKyLichCaNhan/", r =>
            {
                if (string.IsNullOrWhiteSpace(r.Form("NoiDung"))) return -1;
                return store.Insert("lichcanhan", new JObject
                {
                    ["UserID"] = r.FormLong("UserID"), ["NoiDung"] = r.Form("NoiDung"),
                    ["NgayBatDau"] = When(r.Form("NgayBatDau")).ToString("yyyy-MM-ddTHH:mm:ss"), ["NgayKetThuc"] = When(r.Form("NgayKetThuc")).ToString("yyyy-MM-ddTHH:mm:ss"),
                }, "ID").Long("ID");
            });

            // The user's key-task reminders; delete, edit, add.
            api.Post(Hosts.LctApi + "/api/GetListNhacNho/", r => new JArray(store.Rows("nhacnho", n => n.Is("UserName", r.Form("UserName"))).OrderBy(n => n.Long("ID"))));
            api.Get(Hosts.LctApi + "/api/ListNhacNho_Del/{id}", r => store.Delete("nhacnho", n => n.Str("ID") == r.Route("id")));
            Action<JObject> Reminder(Call r) => n =>
            {
                n["DonViID"] = r.FormLong("DonViID"); n["TieuDe"] = r.Form("TieuDe"); n["NoiDung"] = r.Form("NoiDung"); n["LapLai"] = r.Form("LapLai");
                n["NgayNhacNho"] = r.Form("NgayNhacNho"); n["NgayKetThuc"] = r.Form("NgayKetThuc"); n["UserName"] = r.Form("UserName");
                n["NgayCapNhat"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            };
            api.Post(Hosts.LctApi + "/api/ListNhacNho_Upd/", r => store.Update("nhacnho", n => n.Str("ID") == r.Form("ID"), Reminder(r)));
            api.Post(Hosts.LctApi + "/api/ListNhacNho_Ins/", r =>
            {
                var n = new JObject { ["NgayTao"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") };
                Reminder(r)(n);
                return store.Insert("nhacnho", n, "ID").Long("ID");
            });
        }
    }
}
