// Stand-in for the public-services (DVC) design-unit endpoints
// on PORTAL_API: design units that registered (table dvc_donvithietke, DaDuyet
// false = awaiting approval) and the files that owners handed to a design unit (dvc_hosodanop).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class PublicServices : IEndpointArea
    {
        const string P = Hosts.PortalApi + "/api/";

        static JArray Page(IEnumerable<JObject> rows, Call r)
        {
            int.TryParse(r.Form("PageIndex"), out var page); int.TryParse(r.Form("PageSize"), out var size);
            if (page < 1) page = 1; if (size < 1) size = 10;
            return new JArray(rows.Skip((page - 1) * size).Take(size));
        }

        static bool Match(JObject u, string key, params string[] fields) => string.IsNullOrWhiteSpace(key) ||
            fields.Any(k => (u.Str(k) ?? "").IndexOf(key.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);

        static string Day(string v) => DateTime.TryParse(v, out var d) ? d.ToString("dd/MM/yyyy") : "";

        public void Map(Api api)
        {
            var store = api.Store;
            List<JObject> Units(Call r, bool approved) => store.Rows("dvc_donvithietke", u =>
                ((bool?)u["DaDuyet"] ?? false) == approved && Match(u, r.Form("KeySearch"), "TenDonViThietKe", "UserName", "SoDT", "Email", "DiaChi"))
                .OrderByDescending(u => u.Str("NgayDK")).ToList();

            // Awaiting approval.
            api.Post(P + "DVC_DonViThietKe_LstChuaDuyet", r => Page(Units(r, false).Select(u =>
            {
                u["NgayDK_str"] = Day(u.Str("NgayDK")); u["IsShow"] = false;
                return u;
            }), r));

            // Approved, with the files handed to each.
            api.Post(P + "DVC_DonViThietKe_LstDaDuyet", r => Page(Units(r, true).Select(u =>
            {
                u["NgayDKStr"] = Day(u.Str("NgayDK")); u["IsShow"] = false;
                u["TongSoLan"] = store.Rows("dvc_hosodanop", h => h.Long("DonViThietKeID") == u.Long("DonViThietKeID")).Count;
                return u;
            }), r));

            // Files handed to a design unit that the owner has not rated yet.
            api.Post(P + "DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV", r => Page(store.Rows("dvc_hosodanop", h => !((bool?)h["DaDanhGia"] ?? false) &&
                (string.IsNullOrEmpty(r.Form("DonViID")) || r.Form("DonViID") == "0" || h.Str("DonViID") == r.Form("DonViID")) &&
                Match(h, r.Form("KeySearch"), "TenChuDat", "DiaChiChuDat", "SoTo", "SoThua")).Select(h =>
            {
                var u = store.Find("dvc_donvithietke", x => x.Long("DonViThietKeID") == h.Long("DonViThietKeID"));
                return new JObject
                {
                    ["TenChuDat"] = h["TenChuDat"], ["SoTo"] = h["SoTo"], ["SoThua"] = h["SoThua"], ["DiaChiChuDat"] = h["DiaChiChuDat"], ["NgayTaoStr"] = Day(h.Str("NgayTao")),
                    ["TenDonViThietKe"] = u?["TenDonViThietKe"], ["SoDTDonVi"] = u?["SoDT"], ["Email"] = u?["Email"], ["DiaChi"] = u?["DiaChi"],
                };
            }), r));

            // Approve; the reply is the FCM tokens of the unit's account, which the app then notifies.
            api.Post(P + "DVC_DonViThietKe_XacNhanDuyet", r =>
            {
                var id = r.Form("DonViThietKeID");
                var n = store.Update("dvc_donvithietke", u => u.Str("DonViThietKeID") == id && !((bool?)u["DaDuyet"] ?? false), u =>
                {
                    u["DaDuyet"] = true; u["UserIDDuyet"] = r.FormLong("UserIDDuyet"); u["DonViIDDuyet"] = r.FormLong("DonViIDDuyet"); u["NgayDuyet"] = DateTime.Now;
                });
                if (n == 0) return new JArray();
                var user = Auth.UserByName(store, r.Form("UserName"));
                return new JArray(store.Rows("tokens", t => user != null && t.Long("userID") == user.Long("UserID")).Select(t => t.Str("token")));
            });

            // Delete a registration.
            api.Post(P + "DVC_DonViThietKe_Delete", r => store.Delete("dvc_donvithietke", u => u.Str("DonViThietKeID") == r.Form("DonViThietKeID")) > 0);
        }
    }
}
