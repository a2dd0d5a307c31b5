// Stand-in for the login and profile services and the SMS gateway: the user is
// found by user name, an activation code is made, kept per phone number (table "login_codes")
// and "sent" by writing "SMS to <phone>: ... <code>" to the server log; the code check logs in.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    /// <summary>
    /// LoginCheckUserName takes ISFIRST from the user row when it is a stored boolean, else treats
    /// a user without a phone as first-time, and sends a returning user a new code at once.
    /// Insert_UserLogin_First refuses unknown users, empty phones and phones held by another user,
    /// then saves the phone (and any e-mail) and sends the code. Each SendCode replaces earlier
    /// codes for that phone with a six-digit one, zero-padded, so 42 becomes "000042".
    /// CheckCodeByUser_Login matches the phone and code, deletes that phone's codes and sets
    /// ISFIRST to false. Both token services need grant_type client_credentials and a client_secret
    /// whose Base64 decodes to ASCII starting with client_id followed by "@". The chat service also
    /// needs client_id to be a stored UserID. The tokens they hand out are random and kept nowhere.
    /// </summary>
    public class Auth : IEndpointArea
    {
        public static JObject UserByName(Store store, string userName) => store.Find("users", u => u.Is("UserName", userName?.Trim()));

        private static JObject Token() => new JObject
        {
            ["access_token"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
            ["token_type"] = "bearer",
            ["expires_in"] = 86399,
        };

        private static bool SecretFits(string clientId, string secret)
        {
            try { return Encoding.ASCII.GetString(Convert.FromBase64String(secret ?? "")).StartsWith(clientId + "@", StringComparison.Ordinal); }
            catch (FormatException) { return false; }
        }

        // The SMS gateway: a new activation code for the user, kept and "sent" to the phone.
        private static void SendCode(Api api, JObject u, string phone)
        {
            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            api.Store.Delete("login_codes", c => c.Is("Phone", phone));
            api.Store.Insert("login_codes", new JObject { ["UserName"] = u["UserName"], ["Phone"] = phone, ["Code"] = code, ["CreatedAt"] = DateTime.Now });
            api.Log.Write($"SMS to {phone}: Ma kich hoat tai khoan {u["UserName"]} la {code}");
        }

        public void Map(Api api)
        {
            var store = api.Store;

            // Two calls, same answer: who is this user name, and is it their first login?
            Func<Call, object> checkUserName = r =>
            {
                var u = UserByName(store, r.Form("UserName"));
                if (u == null)
                    return new JObject { ["ISFIRST"] = null, ["ThongBao"] = "Tài khoản không tồn tại.", ["StatusCode"] = "404" };
                var unit = Contacts.Unit(store, u);
                var first = u["ISFIRST"]?.Type == JTokenType.Boolean ? u.Value<bool>("ISFIRST") : string.IsNullOrEmpty(u.Str("Phone"));
                // A known user goes straight to the code page: the code goes to the phone on record.
                if (!first) SendCode(api, u, u.Str("Phone"));
                return new JObject
                {
                    ["ISFIRST"] = first,
                    ["UserID"] = u["UserID"],
                    ["UserName"] = u["UserName"],
                    ["User_PortalID"] = u["User_PortalID"],
                    ["User_MasterID"] = u["User_MasterID"],
                    ["DonViID"] = u["DonViID"],
                    ["FullName"] = u["FullName"],
                    ["UrlImage"] = u["UrlImage"],
                    ["Phone"] = u["Phone"],
                    ["Email"] = u["Email"],
                    ["MaDonVi"] = unit?["MaDonVi"],
                    ["TenDonVi"] = unit?["TenDonVi"],
                    ["TenChucVu"] = Contacts.Position(store, u)?["tenChucVu"],
                    ["RoleName"] = u["RoleName"],
                    ["RoleNameXayDung"] = u["RoleNameXayDung"],
                    ["PhongBanID"] = u["PhongBanID"],
                    ["PhuongXaID"] = unit?["PhuongXaID"] ?? 0,
                    ["MaPhuongXa"] = unit?["MaPhuongXa"],
                    ["QuanHuyenID"] = unit?["QuanHuyenID"] ?? 0,
                    ["ThongBao"] = "",
                    ["StatusCode"] = "200",
                };
            };
            api.Post(Hosts.PortalApi + "/api/LoginCheckUserName", checkUserName);
            api.Post(Hosts.PortalApi + "/api/LoginCheckUserName_Dashboard", checkUserName);

            // The user's roles.
            api.Get(Hosts.PortalApi + "/api/UserRoles_GetRolesByUserName/{username}", r =>
            {
                var u = UserByName(store, r.Route("username"));
                if (u == null) return new JArray();
                var stamp = new DateTime(2020, 1, 1);
                return new JArray(store.Rows("userroles", ur => ur.Long("UserID") == u.Long("UserID")).Select(ur =>
                {
                    var role = store.Find("roles", x => x.Long("roleID") == ur.Long("roleID")) ?? new JObject();
                    return new JObject
                    {
                        ["userRoleID"] = ur["userRoleID"], ["userID"] = u["UserID"], ["roleID"] = ur["roleID"],
                        ["roleName"] = role["roleName"], ["roleGroupID"] = role["roleGroupID"], ["roleGroupName"] = role["roleGroupName"],
                        ["description"] = role["description"], ["portalID"] = 0, ["status"] = 1, ["isOwner"] = false, ["isTrialUsed"] = false,
                        ["createdByUserID"] = -1, ["createdOnDate"] = stamp, ["lastModifiedByUserID"] = -1, ["lastModifiedOnDate"] = stamp,
                        ["effectiveDate"] = stamp, ["expiryDate"] = new DateTime(2099, 12, 31),
                    };
                }));
            });

            // Record e-mail and phone, make an activation code and "send" it by SMS.
            api.Post(Hosts.PortalApi + "/api/Insert_UserLogin_First", r =>
            {
                var userName = r.Form("UserName");
                var email = r.Form("Email") ?? "";
                var phone = (r.Form("Phone") ?? "").Trim();
                var u = UserByName(store, userName);
                var result = new JObject { ["UserName"] = userName, ["Email"] = email, ["Phone"] = phone, ["EXIST"] = 0, ["Success"] = false };
                if (u == null)
                {
                    result["Message"] = "Tài khoản không tồn tại.";
                    return result;
                }
                if (phone.Length == 0)
                {
                    result["Message"] = "Số điện thoại không được để trống.";
                    return result;
                }
                var other = store.Find("users", x => x.Is("Phone", phone) && !x.Is("UserName", u.Str("UserName")));
                if (other != null)
                {
                    result["EXIST"] = 1;
                    result["Message"] = "Số điện thoại đã được đăng ký cho tài khoản khác.";
                    return result;
                }
                store.Update("users", x => x.Is("UserName", u.Str("UserName")), x =>
                {
                    x["Phone"] = phone;
                    if (email.Length > 0) x["Email"] = email;
                });
                SendCode(api, u, phone);
                result["Success"] = true;
                result["EXIST"] = string.IsNullOrEmpty(u.Str("Phone")) ? 0 : 1;
                result["Message"] = "Mã kích hoạt đã được gửi tới số điện thoại " + phone + ".";
                return result;
            });

            // Check the code sent to this phone (the app sends the phone as UserName).
            api.Post(Hosts.PortalApi + "/api/CheckCodeByUser_Login", r =>
            {
                var phone = (r.Form("UserName") ?? "").Trim();
                var code = (r.Form("Code") ?? "").Trim();
                var kept = store.Find("login_codes", c => c.Is("Phone", phone) && c.Is("Code", code));
                if (kept == null) return false;
                store.Delete("login_codes", c => c.Is("Phone", phone));
                store.Update("users", u => u.Is("UserName", kept.Str("UserName")), u => u["ISFIRST"] = false);
                api.Log.Write($"login: {kept["UserName"]} activated with the code sent to {phone}");
                return true;
            });

            // The chat service and the LAN token service: client-credentials tokens.
            api.Post(Hosts.ChatApi + "/getToken", r =>
            {
                var id = r.Form("client_id");
                if (r.Form("grant_type") != "client_credentials" || store.Find("users", u => u.Str("UserID") == id) == null || !SecretFits(id, r.Form("client_secret")))
                    return Reply.RawJson("{\"error\":\"invalid_client\"}", 400);
                return Token();
            });
            api.Post(Hosts.LanToken + "/getToken", r =>
            {
                var id = r.Form("client_id");
                if (r.Form("grant_type") != "client_credentials" || string.IsNullOrEmpty(id) || !SecretFits(id, r.Form("client_secret")))
                    return Reply.RawJson("{\"error\":\"invalid_client\"}", 400);
                return Token();
            });

            // Session check (password is not checked: the app has none).
            api.Post(Hosts.PortalApi + "/api/CheckLogin", r =>
            {
                var u = UserByName(store, r.Form("username"));
                return new JObject
                {
                    ["id"] = u?["UserID"] ?? 0, ["userName"] = r.Form("username"),
                    ["complete"] = u != null, ["dateExpire"] = DateTime.Now.AddDays(30),
                };
            });

            // Profile.
            api.Get(Hosts.PortalApi + "/api/GetThongTinUser/{userid}", r =>
            {
                var u = store.Find("users", x => x.Str("UserID") == r.Route("userid"));
                if (u == null) return null;
                return new JObject
                {
                    ["Id"] = u["UserID"], ["UserName"] = u["UserName"], ["FullName"] = u["FullName"], ["Email"] = u["Email"],
                    ["Phone"] = u["Phone"], ["Address"] = u["Address"], ["Avatar"] = u["UrlImage"], ["ChucVuID"] = u.Str("ChucVuID"),
                    ["NgaySinh"] = u["NgaySinh"], ["User_PortalID"] = u["User_PortalID"], ["ThoiGianHetHan"] = 365,
                };
            });

            // Profile update.
            api.Post(Hosts.PortalApi + "/api/GetModuleChangeUser", r =>
            {
                var id = r.Form("UserID");
                return store.Update("users", u => u.Str("UserID") == id, u =>
                {
                    u["FullName"] = r.Form("FullName") ?? u["FullName"];
                    u["Email"] = r.Form("Email") ?? u["Email"];
                    u["Address"] = r.Form("Address") ?? u["Address"];
                    u["Phone"] = r.Form("Phone") ?? u["Phone"];
                    if (!string.IsNullOrEmpty(r.Form("Avatar"))) u["UrlImage"] = r.Form("Avatar");
                    if (long.TryParse(r.Form("chucvuID"), out var cv)) u["ChucVuID"] = cv;
                }) > 0;
            });
        }
    }
}
