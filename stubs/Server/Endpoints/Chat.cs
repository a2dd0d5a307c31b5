// Stand-in for the chat service's calls on the login path: conversation history,
// recent messages of all the user's groups, and push-token registration and removal.
// Tables: chatgroups, chatmembers, messages, tokens.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Chat : IEndpointArea
    {
        public static DateTime When(JObject message) =>
            DateTime.TryParse(message.Str("CreateDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;

        public static bool Seen(JObject message, string userId) =>
            message.Str("senderID") == userId || ("," + message.Str("Viewer")).Contains("," + userId + ",");

        public static JObject MessageRow(Store store, JObject m)
        {
            var sender = store.Find("users", u => u.Long("UserID") == m.Long("senderID"));
            return new JObject
            {
                ["MessageID"] = m["MessageID"], ["groupId"] = m["groupId"], ["Message"] = m["Message"], ["MessageType"] = m.Str("MessageType"),
                ["senderID"] = m["senderID"], ["FullName"] = sender?["FullName"], ["Avatar"] = sender?["UrlImage"],
                ["IsDelete"] = m["IsDelete"] ?? false, ["CreateDate"] = When(m).ToString("yyyy-MM-dd HH:mm:ss"), ["fileName"] = m["fileName"],
                ["Viewer"] = m["Viewer"], ["ViewerNumber"] = m["ViewerNumber"] ?? 0,
            };
        }

        public void Map(Api api)
        {
            var store = api.Store;

            // One row per group of the user, with its last message, newest first.
            api.Post(Hosts.ChatApi + "/api/Chat_GetHistory", r =>
            {
                var userId = r.Form("userID");
                var pageSize = Math.Max(1, (int)r.FormLong("PageSize"));
                var page = Math.Max(0, (int)r.FormLong("PageNumber") - 1);
                var groups = store.Rows("chatmembers", m => m.Str("userID") == userId).Select(m => m.Long("groupId")).ToHashSet();
                var rows = store.Rows("chatgroups", g => groups.Contains(g.Long("groupId"))).Select(g =>
                {
                    var msgs = store.Rows("messages", m => m.Long("groupId") == g.Long("groupId") && !((bool?)m["IsDelete"] ?? false));
                    var last = msgs.OrderBy(When).ThenBy(m => m.Long("MessageID")).LastOrDefault();
                    var row = new JObject
                    {
                        ["groupId"] = g["groupId"], ["groupCode"] = g["groupCode"], ["groupName"] = g["groupName"], ["donviID"] = g.Str("donviID"),
                        ["createdUserid"] = g["CreatedUserID"],
                        // A work group points at its record, a unit's group at its unit; 0 for a personal group.
                        ["FlagIDGroup"] = g["ID"] ?? 0,
                        ["messageid"] = last?["MessageID"] ?? 0, ["message"] = last?["Message"] ?? "", ["imgFlag"] = (int)(last?.Long("MessageType") ?? 0),
                        ["senderid"] = last?["senderID"] ?? 0, ["createDate"] = last == null ? "" : When(last).ToString("yyyy-MM-dd HH:mm:ss"),
                        ["unReadCount"] = msgs.Count(m => !Seen(m, userId)),
                    };
                    if (g.Str("groupCode") == "6")
                    {
                        // A private conversation shows the other person.
                        var otherId = store.Rows("chatmembers", m => m.Long("groupId") == g.Long("groupId") && m.Str("userID") != userId).Select(m => m.Str("userID")).FirstOrDefault();
                        var other = store.Find("users", u => u.Str("UserID") == otherId);
                        row["receiverid"] = otherId;
                        row["FullName"] = other?["FullName"];
                        row["Avatar"] = other?["UrlImage"];
                        row["groupName"] = other?["FullName"];
                    }
                    else
                    {
                        row["receiverid"] = "";
                        row["FullName"] = g["groupName"];
                    }
                    return (last: last == null ? DateTime.MinValue : When(last), row);
                }).OrderByDescending(x => x.last).Select(x => x.row);
                return new JArray(rows.Skip(page * pageSize).Take(pageSize));
            });

            // Messages of one group (groupId=0: every group of the user) since lastDate.
            api.Post(Hosts.ChatApi + "/api/Chat_GetListMessageByGroupId", r =>
            {
                var userId = r.Form("userID");
                var groupId = r.FormLong("groupId");
                var since = DateTime.TryParse(r.Form("lastDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
                var groups = store.Rows("chatmembers", m => m.Str("userID") == userId).Select(m => m.Long("groupId")).ToHashSet();
                var list = store.Rows("messages", m => (groupId == 0 ? groups.Contains(m.Long("groupId")) : m.Long("groupId") == groupId) && When(m) >= since)
                    .OrderByDescending(When).ThenByDescending(m => m.Long("MessageID")).AsEnumerable();
                if (int.TryParse(r.Form("pageSize"), out var size) && size > 0)
                    list = list.Skip(Math.Max(0, (int)r.FormLong("pageNumber") - 1) * size).Take(size);
                return new JArray(list.Select(m => MessageRow(store, m)));
            });

            // Register the device's push token for the user (one row per token).
            api.Post(Hosts.PortalApi + "/api/Chat_InsertToken", r =>
            {
                var token = r.Form("token");
                if (string.IsNullOrEmpty(token)) return "";
                store.Delete("tokens", t => t.Is("token", token));
                store.Insert("tokens", new JObject { ["userID"] = r.FormLong("userID"), ["donviID"] = r.FormLong("donviID"), ["token"] = token, ["CreatedAt"] = DateTime.Now });
                return token;
            });

            // Logout removes the device's token (userName holds the numeric UserID).
            api.Post(Hosts.ChatApi + "/api/Chat_RemoveUserOnline", r =>
                store.Delete("tokens", t => t.Is("token", r.Form("token")) && t.Str("userID") == r.Form("userName")) > 0);
        }
    }
}
