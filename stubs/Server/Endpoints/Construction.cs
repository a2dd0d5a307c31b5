// Stand-in for the construction-management service (Service_QLXD) that QLXayDungModule posts to:
// POST {host}/App/Service_QLXD/api/<Method>/ with form fields named like each *_Param's properties.
// Reports (qlxd_phananh), their decisions (qlxd_quyetdinh) and the look-up lists (qlxd_*) come from the store.
using System;
using System.Collections.Generic;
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
            api.Post(Qlxd + "PhanAnhVPXD_TraCuuTinhTrangQuyetDinh/", r => new JArray(Page(Reports(r), r).Cast<JObject>().Select(WithState)));
            api.Post(Qlxd + "PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID/", r =>
                new JArray(store.Rows("qlxd_phananh", p => p.Str("GiayPhepXayDungID") == r.Form("GiayPhepXayDungID")).Select(WithState)));
            api.Post(Qlxd + "PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG/", r =>
                new JArray(store.Rows("qlxd_phananh", p => p.Is("MaLoaiViPham", "XDKP") && p.Str("DiaChiQLKPID") == r.Form("DiaChiQLKPID")).Select(WithState)));
            api.Post(Qlxd + "ChiTietPhanAnh/", r =>
            {
                var p = store.Find("qlxd_phananh", x => x.Str("ID") == r.Form("ViPhamID"));
                return p == null ? (object)JValue.CreateNull() : WithState(p);
            });
            api.Post(Qlxd + "PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID/", r =>
                new JArray(store.Rows("qlxd_quyetdinh", q => q.Str("PhanAnhID") == (r.Form("PhanAnhID") ?? r.Form("ID")))));

            foreach (var step in NextState)
            {
                api.Post(Qlxd + step.Key + "/", r =>
                {
                    var id = r.Form("ID") ?? r.Form("ViPhamID") ?? r.Form("PhanAnhID");
                    var changed = store.Update("qlxd_phananh", p => p.Str("ID") == id, p =>
                    {
                        p["TinhTrangID"] = step.Value;
                        foreach (var f in new[] { "NoiDungXuLy", "SoBienBan", "Sufix", "TepDinhKemBienBan", "TepDinhKemXuLy", "StrThuaDats", "ThanhPhanKiemTra", "DonViNhanID" })
                            if (r.Form(f) != null) p[f] = r.Form(f);
                        p["Ngay_" + step.Key] = DateTime.Now.ToString("s");
                    });
                    if (changed > 0 && step.Key == "XuLy_PhanAnhVPXD_LapQuyetDinh")
                        store.Insert("qlxd_quyetdinh", new JObject
                        {
                            ["PhanAnhID"] = long.Parse(id), ["SoQD"] = r.Form("SoQuyetDinh") ?? r.Form("SoQD"), ["SufixSoQD"] = r.Form("Sufix"),
                            ["LoaiQuyetDinhID"] = r.Form("LoaiQuyetDinhID"), ["NoiDung"] = r.Form("NoiDungXuLy"),
                            ["StrThongTinXuLyQD"] = r.Form("StrThongTinXuLyQD"), ["NgayQD"] = DateTime.Now.ToString("s"), ["DaThiHanh"] = false,
                        }, "QuyetDinhID");
                    if (changed > 0 && step.Key == "XuLy_PhanAnhVPXD_ThiHanhQuyetDinh")
                        store.Update("qlxd_quyetdinh", q => q.Str("QuyetDinhID") == r.Form("QuyetDinhID"), q => q["DaThiHanh"] = true);
                    return changed > 0;
                });
            }

            // Look-up lists (DanhMucDb): wards filter by district, streets by ward.
            foreach (var host in DanhMucHosts)
            {
                api.Post(host + "GetListQuanHuyen/", r => new JArray(store.Rows("qlxd_quanhuyen")));
                api.Post(host + "GetListPhuongXa/", r => new JArray(store.Rows("qlxd_phuongxa", x =>
                    string.IsNullOrEmpty(r.Form("MaQuan")) || x.Is("MaQuan", r.Form("MaQuan")))));
                api.Post(host + "GetListDuong/", r => new JArray(store.Rows("qlxd_duong", x =>
                    string.IsNullOrEmpty(r.Form("MaPhuong")) || x.Is("MaPhuong", r.Form("MaPhuong")))));
                api.Post(host + "GetListTinhTrang/", r => new JArray(store.Rows("qlxd_tinhtrang")));
                api.Post(host + "GetListDonVi/", r => new JArray(store.Rows("qlxd_donvi")));
                api.Post(host + "GetListLoaiQuyetDinh/", r => new JArray(store.Rows("qlxd_loaiquyetdinh")));
            }
        }
    }
}
