// Stand-in for the directory services: the contacts list (the units' staff, not the outside
// accounts without a unit) and the unit and position catalogs (each with how many
// users it has), read from tables users, donvi, phongban and chucvu.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Contacts : IEndpointArea
    {
        public static JObject Unit(Store store, JObject user) => store.Find("donvi", d => d.Long("DonViID") == user.Long("DonViID"));
        public static JObject Department(Store store, JObject user) => store.Find("phongban", p => p.Long("PhongBanID") == user.Long("PhongBanID") && user.Long("PhongBanID") != 0);
        public static JObject Position(Store store, JObject user) => store.Find("chucvu", c => c.Long("id") == user.Long("ChucVuID"));

        /// <summary>A user as a contact row (DanhBaObject).</summary>
        public static JObject Contact(Store store, JObject u) => new JObject
        {
            ["Id"] = u["UserID"],
            ["UserId"] = u["UserID"],
            ["UserName"] = u["UserName"],
            ["UserPortal"] = u.Str("User_PortalID"),
            ["FullName"] = u["FullName"],
            ["UrlImage"] = u["UrlImage"],
            ["Avatar"] = u["UrlImage"],
            ["DonViId"] = u["DonViID"],
            ["MaDonVi"] = Unit(store, u)?["MaDonVi"],
            ["TenDonVi"] = Unit(store, u)?["TenDonVi"],
            ["TenPhongBan"] = Department(store, u)?["TenPhongBan"],
            ["TenChucVu"] = Position(store, u)?["tenChucVu"],
            ["ChucVuID"] = u.Str("ChucVuID"),
            ["IsLanhDaoDonVi"] = u["IsLanhDaoDonVi"],
            ["SoDienThoai"] = u["Phone"],
            ["Email"] = u["Email"],
            ["ThuTu"] = u["ThuTu"],
        };

        public void Map(Api api)
        {
            // The whole contacts list (the app always sends the literal segment "null").
            api.Get(Hosts.PortalApi + "/api/DanhSachUserMaster/{userid}", r =>
                new JArray(api.Store.Rows("users", u => u.Long("DonViID") != 0).OrderBy(u => u.Long("ThuTu")).Select(u => Contact(api.Store, u))));

            // Positions.
            api.Get(Hosts.ChatApi + "/api/getchucvu", r =>
                new JArray(api.Store.Rows("chucvu").Select(c => new JObject
                {
                    ["id"] = c["id"], ["maChucVu"] = c["maChucVu"], ["tenChucVu"] = c["tenChucVu"],
                    ["intThanhVien"] = api.Store.Rows("users", u => u.Long("ChucVuID") == c.Long("id")).Count,
                })));

            // Units.
            api.Get(Hosts.ChatApi + "/api/GetListDonVi_V2", r =>
                new JArray(api.Store.Rows("donvi").Select(d => new JObject
                {
                    ["ID"] = d["ID"], ["DonViID"] = d["DonViID"], ["MaDonVi"] = d["MaDonVi"], ["TenDonVi"] = d["TenDonVi"],
                    ["intPhongBan"] = api.Store.Rows("users", u => u.Long("DonViID") == d.Long("DonViID")).Count, ["Quan"] = d["Quan"],
                })));
        }
    }
}
