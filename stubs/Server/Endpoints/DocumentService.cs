// Stand-in for the document service (VANBAN_API): form posts and path
// parameters in, bare JSON out (arrays, objects, ints, dates). Rows come from tables vb_vanban
// (incoming "Den" and outgoing "Di" documents, with their source unit NoiPhatHanhID and files as
// qlvb_files ids), vb_quatrinh (one work step per person: LoaiXuLy 0 = awaiting the leader's
// annotation, 1 = handle, 2 = coordinate, 3 = follow; ChiDao marks a leader's directive) and
// vb_noidungxuly (processing notes, written here); users/phongban are shared.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class DocumentService : IEndpointArea
    {
        private const string Vb = Hosts.VanBanApi + "/api";

        private static DateTime? When(JObject row, string field) =>
            DateTime.TryParse(row.Str(field) ?? "", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;
        private static string Stamp(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
        private static bool Done(JObject q) => (bool?)q["DaXuLy"] ?? false;
        private static bool Late(JObject q) => !Done(q) && When(q, "HanXuLy") is DateTime h && h < DateTime.Today;

        /// <summary>Pages a list and writes TotalCount into each row, as the callers expect.</summary>
        private static JArray Page(IEnumerable<JObject> rows, Call r)
        {
            var all = rows.ToList();
            int num = Math.Max(1, (int)r.FormLong("PageNum")), size = Math.Max(1, r.FormLong("PageSize") > 0 ? (int)r.FormLong("PageSize") : 10);
            return new JArray(all.Skip((num - 1) * size).Take(size).Select(x => { x["TotalCount"] = all.Count; return x; }));
        }

        public void Map(Api api)
        {
            var store = api.Store;
            JObject Doc(long id) => store.Find("vb_vanban", d => d.Long("VanBanID") == id);
            JObject User(long id) => store.Find("users", u => u.Long("UserID") == id);
            string Name(long id) => User(id)?.Str("FullName");
            JArray Files(JObject d) => new JArray((d?["Files"] as JArray ?? new JArray()).Select(f => f.DeepClone()));
            IEnumerable<JObject> Steps(Func<JObject, bool> where) => store.Rows("vb_quatrinh", where);

            // One list row (LstVanBanModel) from a document and, for incoming work, its step.
            JObject ListRow(JObject d, JObject q)
            {
                var den = d.Is("Loai", "Den");
                return new JObject
                {
                    ["VanBanID"] = d["VanBanID"], ["VanBanDenID"] = den ? d["VanBanID"] : 0, ["VanBanDiID"] = den ? 0 : d["VanBanID"],
                    ["QuaTrinhID"] = q?["QuaTrinhID"] ?? 0, ["SoDen"] = d["SoDen"], ["SoVanBan"] = d["SoVanBan"], ["TrichYeu"] = d["TrichYeu"],
                    ["NgayDen"] = d["NgayDen"], ["NgayVanBan"] = d["NgayVanBan"], ["HanXuLy"] = q?["HanXuLy"] ?? d["HanXuLy"],
                    ["TenNoiPhatHanh"] = d["TenNoiPhatHanh"], ["NoiPhatHanhID"] = d["NoiPhatHanhID"], ["TenLoaiVanBan"] = d["TenLoaiVanBan"],
                    ["TrangThai"] = q == null ? d["TrangThai"] : Done(q) ? "Đã xử lý" : "Chưa xử lý", ["ButPhe"] = q?["ButPhe"] ?? "",
                    ["LoaiXuLy"] = q?["LoaiXuLy"], ["NguoiXuLyID"] = q?["NguoiXuLyID"] ?? 0, ["NguoiChuyen"] = q == null ? null : Name(q.Long("NguoiChuyenID")),
                    ["IsVanBanChiDao"] = (bool?)q?["ChiDao"] ?? false, ["DinhKem"] = Files(d).Count.ToString(), ["Lst_FileDinhKem"] = Files(d),
                };
            }

            // Incoming documents still open, grouped by source unit.
            List<JObject> BySource()
            {
                var open = Steps(q => q.Long("LoaiXuLy") == 1 && !Done(q)).ToList();
                return store.Rows("vb_vanban", d => d.Is("Loai", "Den")).GroupBy(d => d.Long("NoiPhatHanhID")).Select((g, i) =>
                {
                    var steps = open.Where(q => g.Any(d => d.Long("VanBanID") == q.Long("VanBanID"))).ToList();
                    return new JObject
                    {
                        ["stt"] = i + 1, ["xuLy"] = g.First()["TenNoiPhatHanh"], ["xuLyID"] = g.Key, ["phongBanID"] = 0,
                        ["nhanTrongKy"] = g.Count(), ["chuaXuLy"] = steps.Count, ["chuaXuLyConHan"] = steps.Count(q => !Late(q)), ["chuaXuLyQuaHan"] = steps.Count(Late),
                    };
                }).ToList();
            }

            // The login user's open work: documents to handle, directives, annotations awaited.
            api.Get(Vb + "/CongViecChuaXuLyByUserID/{user}/{dv}", r =>
            {
                var mine = Steps(q => q.Str("NguoiXuLyID") == r.Route("user") && !Done(q)).ToList();
                return new JObject { ["VB"] = mine.Count(q => q.Long("LoaiXuLy") > 0), ["CD"] = mine.Count(q => (bool?)q["ChiDao"] ?? false), ["TM"] = mine.Count(q => q.Long("LoaiXuLy") == 0) };
            });

            // Outgoing documents issued / awaiting issue.
            api.Get(Vb + "/ThongKeVanBanDi/{pb}/{x}/{user}/{dv}", r =>
            {
                var di = store.Rows("vb_vanban", d => d.Is("Loai", "Di"));
                int issued = di.Count(d => (bool?)d["DaPhatHanh"] ?? false);
                return new JArray(new JObject { ["DaPhatHanh"] = issued, ["ChoPhatHanh"] = di.Count - issued, ["TongCong"] = di.Count });
            });

            // Open incoming documents by source unit.
            api.Get(Vb + "/ThongKeVanBanDen_new/{pb}/{x}/{user}/{dv}", r => new JObject { ["lstDonVi"] = new JArray(BySource()) });
            api.Get(Vb + "/ThongKeVanBanDen/{pb}/{x}/{user}/{dv}", r => new JObject { ["lstDonVi"] = new JArray(BySource()) });
            api.Get(Vb + "/ThongKeVanBanTheoNguonDen/", r => new JArray(BySource()));

            // The login user's documents by step kind (1 handle, 2 coordinate, 3 follow; 4 = finished).
            api.Post(Vb + "/DanhSachVanBanCXL", r =>
            {
                var kind = r.FormLong("LoaiXuLy");
                var steps = Steps(q => q.Str("NguoiXuLyID") == r.Form("UserID") && q.Long("LoaiXuLy") > 0 && (kind == 4 ? Done(q) : !Done(q) && q.Long("LoaiXuLy") == kind));
                return Page(steps.OrderByDescending(q => q.Long("QuaTrinhID")).Select(q => ListRow(Doc(q.Long("VanBanID")), q)), r);
            });

            // Incoming documents of one source unit (XuLyID), open within (CH) or past (QH) the deadline.
            Func<Call, object> incoming = r =>
            {
                var src = r.FormLong("XuLyID");
                var state = r.Form("trangThai");
                var steps = Steps(q => q.Long("LoaiXuLy") == 1 && !Done(q) && (state == "QH" ? Late(q) : state == "CH" ? !Late(q) : true))
                    .Where(q => src == 0 || Doc(q.Long("VanBanID"))?.Long("NoiPhatHanhID") == src);
                return Page(steps.Select(q => ListRow(Doc(q.Long("VanBanID")), q)), r);
            };
            api.Post(Vb + "/ThongKeVanBanDen_Lst", incoming);
            api.Post(Vb + "/ThongKeVanBanDen_Lst_new_Tong", incoming);

            // Outgoing documents, issued (DPH) or awaiting issue (CPH).
            api.Post(Vb + "/ThongKeVanBanDi_Lst", r =>
            {
                var state = r.Form("trangThai");
                return Page(store.Rows("vb_vanban", d => d.Is("Loai", "Di") && (state == "DPH" ? (bool?)d["DaPhatHanh"] ?? false : state == "CPH" ? !((bool?)d["DaPhatHanh"] ?? false) : true))
                    .Select(d => ListRow(d, null)), r);
            });

            // Documents awaiting the login user's annotation.
            api.Post(Vb + "/ThongKeButPheChuaXuLy", r =>
                Page(Steps(q => q.Str("NguoiXuLyID") == r.Form("UserID") && q.Long("LoaiXuLy") == 0 && !Done(q)).Select(q => ListRow(Doc(q.Long("VanBanID")), q)), r));

            // A document's processing history.
            JObject Step(JObject q)
            {
                var u = User(q.Long("NguoiXuLyID"));
                var pb = u == null ? null : store.Find("phongban", p => p.Long("PhongBanID") == u.Long("PhongBanID"));
                var kind = q.Long("LoaiXuLy");
                return new JObject
                {
                    ["quaTrinhID"] = q["QuaTrinhID"], ["vanBanID"] = q["VanBanID"], ["nguoiXuLyID"] = q["NguoiXuLyID"], ["nguoiXuLy"] = u?["FullName"],
                    ["nguoiChuyenID"] = q["NguoiChuyenID"], ["noiDungXuLy"] = q["NoiDungXuLy"], ["butPhe"] = q["ButPhe"], ["ngayChuyen"] = q["NgayChuyen"],
                    ["hanXuLy"] = q["HanXuLy"], ["tenPhongBan"] = pb?["TenPhongBan"], ["loaiXuLy"] = kind.ToString(),
                    ["tenLoaiXuLy"] = kind == 0 ? "Bút phê" : kind == 1 ? "Xử lý chính" : kind == 2 ? "Phối hợp" : "Theo dõi",
                    ["trangThai"] = Done(q) ? "Đã xử lý" : "Chưa xử lý", ["Lst_FileDinhKem"] = new JArray(),
                };
            }
            api.Get(Vb + "/QuaTrinhVanBanByID/{id}/{loai}", r => new JArray(Steps(q => q.Str("VanBanID") == r.Route("id")).Select(Step)));

            // A document with its files.
            Func<Call, object> detail = r =>
            {
                var d = Doc(long.TryParse(r.Route("id"), out var id) ? id : 0);
                if (d == null) return null;
                var den = d.Is("Loai", "Den");
                var body = new JObject
                {
                    ["VanBanDenID"] = den ? d["VanBanID"] : null, ["VanBanDiID"] = den ? null : d["VanBanID"], ["SoDen"] = d["SoDen"], ["SoVanBan"] = d["SoVanBan"],
                    ["TrichYeu"] = d["TrichYeu"], ["NgayDen"] = d["NgayDen"], ["NgayVanBan"] = d["NgayVanBan"], ["HanXuLy"] = d["HanXuLy"],
                    ["TenDonViPhatHanh"] = d["TenNoiPhatHanh"], ["NguoiKy"] = d["NguoiKy"], ["TrangThai"] = d["TrangThai"], ["NgaySoan"] = d["NgayVanBan"], ["CreatedDate"] = d["NgayDen"], ["LastUpdDate"] = d["NgayDen"],
                };
                return new JObject
                {
                    ["loaiVanBan"] = den ? "I" : "O", [den ? "vbden" : "vbdi"] = body, ["UserIDLogin"] = long.TryParse(r.Route("user"), out var u) ? u : 0, ["DonViIDLogin"] = 1,
                    ["fileVB"] = new JArray(Files(d).Select(f => new JObject { ["DinhKemID"] = f["FileEntryId"], ["FileID"] = f["FileEntryId"], ["TenFile"] = f["TenFile"], ["VanBanID"] = d["VanBanID"] })),
                };
            };
            api.Get(Vb + "/ChiTietVanBanCXL/{id}/{user}/{dv}", detail);
            api.Get(Vb + "/ChiTietVanBan/{id}/{loai}/{user}/{dv}", detail);

            // An incoming document (camelCase) with its history, for the directive and annotation screens.
            api.Get(Vb + "/ChiTietButPheVanBan/{id}/{user}/{dv}/{loai}", r =>
            {
                var d = Doc(long.TryParse(r.Route("id"), out var id) ? id : 0);
                if (d == null) return null;
                var mine = Steps(q => q.Long("VanBanID") == id && q.Str("NguoiXuLyID") == r.Route("user") && !Done(q)).FirstOrDefault();
                return new JObject
                {
                    ["vanban"] = new JObject
                    {
                        ["vanBanDenID"] = d["VanBanID"], ["soDen"] = d["SoDen"], ["soVanBan"] = d["SoVanBan"], ["trichYeu"] = d["TrichYeu"], ["ngayDen"] = d["NgayDen"],
                        ["ngayVanBan"] = d["NgayVanBan"], ["hanXuLy"] = d["HanXuLy"], ["tenDonViPhatHanh"] = d["TenNoiPhatHanh"], ["nguoiKy"] = d["NguoiKy"],
                        ["createdDate"] = d["NgayDen"], ["isVanBanChiDao"] = true, ["QuaTrinhID"] = mine?.Str("QuaTrinhID"),
                    },
                    ["quatrinh"] = new JArray(Steps(q => q.Long("VanBanID") == id).Select(Step)),
                    ["userIDLogin"] = int.TryParse(r.Route("user"), out var u) ? u : 0, ["donViIDLogin"] = int.TryParse(r.Route("dv"), out var dv) ? dv : 0,
                };
            });

            // One work step.
            api.Get(Vb + "/GetByQuaTrinhID/{id}", r =>
            {
                var q = store.Find("vb_quatrinh", x => x.Str("QuaTrinhID") == r.Route("id"));
                return q == null ? null : Step(q);
            });

            // The step's current opinion and deadline.
            api.Get(Vb + "/YKXL_ChuyenVanBan/{id}", r =>
            {
                var q = store.Find("vb_quatrinh", x => x.Str("QuaTrinhID") == r.Route("id"));
                return new JObject { ["ykxl"] = q?["NoiDungXuLy"], ["hanxuly"] = q?["HanXuLy"] };
            });

            // NgayBD (yyyy/MM/dd) + soNgay working days.
            api.Post(Vb + "/GetDate/", r =>
            {
                var day = DateTime.TryParseExact(r.Form("NgayBD") ?? "", "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var b) ? b : DateTime.Today;
                for (var n = r.FormLong("soNgay"); n > 0;)
                {
                    day = day.AddDays(1);
                    if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday) n--;
                }
                return day;
            });

            // A document's attachment (qlvb_files) by its file id: its name and bytes.
            api.Post(Hosts.OfficeApi + "/api/DownloadFileQLVB/", r =>
            {
                var f = store.Find("qlvb_files", x => x.Str("FileEntryId") == r.Form("fileID"));
                return f == null ? null : new JObject { ["fileName"] = f["TenFile"], ["bytes"] = f["Base64File"] };
            });

            // People of the unit, departments.
            api.Get(Vb + "/GetDanhSachNguoiDung/{dv}/{pb}", r => new JArray(store.Rows("users", u => u.Str("DonViID") == r.Route("dv")).Select(u =>
            {
                var cv = store.Find("chucvu", c => c.Long("id") == u.Long("ChucVuID"));
                var pb = store.Find("phongban", p => p.Long("PhongBanID") == u.Long("PhongBanID"));
                return new JObject
                {
                    ["NguoiDungID"] = u["UserID"], ["ID"] = u["UserID"], ["HoTen"] = u["FullName"], ["UserName"] = u["UserName"], ["PhongBanID"] = u["PhongBanID"],
                    ["TenPhongBan"] = pb?["TenPhongBan"], ["ChucVuID"] = u["ChucVuID"], ["TenChucVu"] = cv?["tenChucVu"],
                };
            })));
            api.Get(Vb + "/GetDanhSachPhongBan/{user}/{dv}", r => new JArray(store.Rows("phongban").Select(p => new JObject
            {
                ["NguoiDungID"] = -p.Long("PhongBanID"), ["PhongBanID"] = p["PhongBanID"], ["DonViID"] = p["DonViID"], ["TenDonVi"] = p["TenPhongBan"], ["TenVietTat"] = p["TenPhongBan"], ["MaDonVi"] = "PB" + p.Str("PhongBanID"), ["Cap"] = 1,
            })));

            // Annotate and forward: each listed person (userId=phongBanId; a department picked whole
            // comes as -phongBanId=phongBanId, the id its picker row carries) gets a step; then the sender's step is done.
            api.Post(Vb + "/VanBanDenChuyen", r =>
            {
                var vanBanId = r.FormLong("VanBanID");
                if (Doc(vanBanId) == null) return -1;
                var from = r.FormLong("UserID");
                var deadline = DateTime.TryParseExact(r.Form("HanXuLy") ?? "", "HH:mm MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var h) ? Stamp(h) : null;
                var leader = (bool?)User(from)?["IsLanhDaoDonVi"] ?? false;
                var to = new List<(long user, int kind)>();
                foreach (var (list, kind) in new[] { ("DanhSachXuLyChinh_json", 1), ("DanhSachPhoiHop_json", 2), ("DanhSachTheoDoi_json", 3) })
                    foreach (var pair in (r.Form(list) ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
                    foreach (var user in long.Parse(pair.Split('=')[0]) <= 0 ? store.Rows("users", u => u.Str("PhongBanID") == pair.Split('=')[1]).Select(u => u.Long("UserID")) : new[] { long.Parse(pair.Split('=')[0]) })
                        to.Add((user, kind));
                if (to.Count == 0) return 0;
                store.Update("vb_quatrinh", q => q.Long("VanBanID") == vanBanId && q.Long("NguoiXuLyID") == from && !Done(q), q =>
                {
                    q["DaXuLy"] = true; q["NoiDungXuLy"] = r.Form("YKienXuLy"); q["ButPhe"] = r.Form("NoiDungButPhe");
                });
                foreach (var (user, kind) in to)
                    store.Insert("vb_quatrinh", new JObject
                    {
                        ["VanBanID"] = vanBanId, ["NguoiXuLyID"] = user, ["NguoiChuyenID"] = from, ["LoaiXuLy"] = kind,
                        ["ButPhe"] = r.Form("NoiDungButPhe"), ["NoiDungXuLy"] = r.Form("YKienXuLy"), ["HanXuLy"] = deadline,
                        ["NgayChuyen"] = Stamp(DateTime.Now), ["ChiDao"] = leader, ["DaXuLy"] = false,
                    }, "QuaTrinhID");
                return to.Count;
            });

            // Finish a step (and the document when it is the main handler's).
            api.Post(Vb + "/VANBANDEN_KetThuc", r =>
            {
                JObject step = null;
                store.Update("vb_quatrinh", q => q.Str("QuaTrinhID") == r.Form("quaTrinhID"), q =>
                {
                    q["DaXuLy"] = true; q["NoiDungXuLy"] = r.Form("NoiDungKetThuc"); q["NgayKetThuc"] = Stamp(DateTime.Now); step = q;
                });
                if (step == null) return -1;
                if (step.Long("LoaiXuLy") == 1)
                    store.Update("vb_vanban", d => d.Long("VanBanID") == step.Long("VanBanID"), d => d["TrangThai"] = "Đã kết thúc");
                return 1;
            });

            // A processing note.
            api.Post(Vb + "/VANBANDEN_Ins_NoiDungXuLy_Dashboard", r =>
            {
                if (Doc(r.FormLong("VanBanID")) == null) return -1;
                return store.Insert("vb_noidungxuly", new JObject
                {
                    ["VanBanID"] = r.FormLong("VanBanID"), ["UserID"] = r.FormLong("UserID"), ["NoiDungXL"] = r.Form("NoiDungXL"), ["Ngay"] = Stamp(DateTime.Now),
                }, "ID").Long("ID");
            });

            // Directive rows (ThongKeChiDaoModel / ThongKeChiDaoList_Model).
            JObject Directive(JObject q)
            {
                var d = Doc(q.Long("VanBanID"));
                return new JObject
                {
                    ["QuaTrinhID"] = q["QuaTrinhID"], ["VanBanDenID"] = q["VanBanID"], ["SoDen"] = d?["SoDen"], ["SoVanBan"] = d?["SoVanBan"], ["NgayDen"] = d?["NgayDen"],
                    ["NgayVanBan"] = d?["NgayVanBan"], ["NoiPhatHanh"] = d?["TenNoiPhatHanh"], ["NoiDung"] = d?["TrichYeu"], ["NgayChiDao"] = q["NgayChuyen"],
                    ["HanXuLy"] = q["HanXuLy"], ["NguoiChiDao"] = Name(q.Long("NguoiChuyenID")), ["NguoiThucHien"] = Name(q.Long("NguoiXuLyID")),
                    ["TrangThai"] = Done(q) ? "Đã xử lý" : Late(q) ? "Quá hạn" : "Còn hạn", ["ButPhe"] = q["ButPhe"], ["DinhKem"] = Files(d).Count.ToString(),
                    ["Lst_FileDinhKem"] = Files(d),
                };
            }
            IEnumerable<JObject> OpenDirectives() => Steps(q => ((bool?)q["ChiDao"] ?? false) && !Done(q));

            // Open directives addressed to a user.
            api.Get(Vb + "/CongViecChuaXuLyByUser_DanhSachChiDao/{user}", r =>
                new JArray(OpenDirectives().Where(q => q.Str("NguoiXuLyID") == r.Route("user")).Select(Directive)));

            // Open directives counted by the documents' source unit (BoSoID).
            api.Post(Vb + "/ThongKeChiDaoSo/", r =>
            {
                var open = OpenDirectives().ToList();
                var by = open.GroupBy(q => Doc(q.Long("VanBanID"))?.Long("NoiPhatHanhID") ?? 0).Select((g, i) => new JObject
                {
                    ["STT"] = i + 1, ["BoSoID"] = g.Key, ["XuLyID"] = g.Key, ["PhongBanID"] = 0, ["TenBoSo"] = Doc(g.First().Long("VanBanID"))?["TenNoiPhatHanh"],
                    ["XuLy"] = Doc(g.First().Long("VanBanID"))?["TenNoiPhatHanh"], ["ChuaXuLyConHan"] = g.Count(q => !Late(q)), ["ChuaXuLyQuaHan"] = g.Count(Late),
                    ["ChuaXuLyKhongCoHan"] = g.Count(q => q["HanXuLy"] == null || q["HanXuLy"].Type == JTokenType.Null), ["LoaiTK"] = r.Form("LoaiThongKe"),
                });
                return new JObject
                {
                    ["Tong"] = open.Count, ["ConHan"] = open.Count(q => !Late(q)), ["QuaHan"] = open.Count(Late),
                    ["KhongHan"] = open.Count(q => q["HanXuLy"] == null || q["HanXuLy"].Type == JTokenType.Null), ["DanhSachXuLy"] = new JArray(by),
                };
            });

            // One source unit's open directives, within (1) or past (2) the deadline, paged.
            api.Post(Vb + "/ThongKeChiDaoList/", r =>
            {
                var src = r.FormLong("BoSoID");
                var state = r.Form("TrangThai");
                return Page(OpenDirectives().Where(q => (src == 0 || Doc(q.Long("VanBanID"))?.Long("NoiPhatHanhID") == src)
                    && (state == "1" ? !Late(q) : state == "2" ? Late(q) : true)).Select(Directive), r);
            });
        }
    }
}
