// Stand-in for the chat service's other calls (ChatsDb.cs): private and group conversations,
// sending (kept as FCM pushes for each receiver's token), read marks, deleting, group info,
// members, personal/unit/work groups. (The chat uploads are answered by CoreScreens.cs.)
// Tables: chatgroups, chatmembers, messages, tokens, users.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class ChatMessages : IEndpointArea
    {
        private const string Now = "yyyy-MM-dd HH:mm:ss";

        private static List<string> Members(Store store, long groupId) =>
            store.Rows("chatmembers", m => m.Long("groupId") == groupId).Select(m => m.Str("userID")).Distinct().ToList();

        private static string IdList(IEnumerable<string> ids) => string.Concat(ids.Select(i => i + ","));

        private static IEnumerable<string> Split(string list) =>
            (list ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).Distinct();

        private static void SetMembers(Store store, long groupId, IEnumerable<string> ids)
        {
            store.Delete("chatmembers", m => m.Long("groupId") == groupId);
            foreach (var id in ids.Distinct())
                store.Insert("chatmembers", new JObject { ["groupId"] = groupId, ["userID"] = long.TryParse(id, out var v) ? v : 0 });
        }

        private static JObject NewGroup(Store store, string name, string code, long flagId, long creator, long donvi, IEnumerable<string> members)
        {
            var g = store.Insert("chatgroups", new JObject
            {
                ["groupName"] = name, ["groupCode"] = code, ["ID"] = flagId, ["CreatedUserID"] = creator, ["donviID"] = donvi,
            }, "groupId");
            SetMembers(store, g.Long("groupId"), members);
            return g;
        }

        private static JObject GroupReply(Store store, JObject g, string userId, string thongBao = "") => new JObject
        {
            ["groupId"] = g.Long("groupId"), ["groupName"] = g["groupName"], ["groupCode"] = g.Str("groupCode"),
            ["isCreate"] = g.Str("CreatedUserID") == userId, ["ID"] = g.Long("ID"),
            ["counter"] = Members(store, g.Long("groupId")).Count.ToString(), ["CreatedUserID"] = g.Long("CreatedUserID"), ["ThongBao"] = thongBao,
        };

        private static JObject GroupInfo(Store store, JObject g)
        {
            if (g == null) return new JObject { ["ThongBao"] = 0, ["IsDelete"] = false, ["Exixts"] = 0, ["SoLuong"] = 0, ["ListUserID"] = "" };
            var ids = Members(store, g.Long("groupId"));
            return new JObject { ["ThongBao"] = g.Long("CreatedUserID"), ["IsDelete"] = false, ["Exixts"] = 1, ["SoLuong"] = ids.Count, ["ListUserID"] = IdList(ids) };
        }

        private static JObject PrivateGroup(Store store, string me, string other)
        {
            var mine = store.Rows("chatmembers", m => m.Str("userID") == me).Select(m => m.Long("groupId")).ToHashSet();
            return store.Rows("chatgroups", x => x.Str("groupCode") == "6" && mine.Contains(x.Long("groupId")))
                .FirstOrDefault(x => Members(store, x.Long("groupId")).Contains(other));
        }

        /// <summary>Stores the message and keeps the app's push payload for every receiver's device.</summary>
        private static JObject Send(Api api, Call r, long groupId, string sender, IEnumerable<string> receivers)
        {
            var store = api.Store;
            var m = store.Insert("messages", new JObject
            {
                ["groupId"] = groupId, ["senderID"] = long.TryParse(sender, out var s) ? s : 0, ["Message"] = r.Form("message") ?? "",
                ["MessageType"] = r.Form("imgFlag") ?? "0", ["CreateDate"] = DateTime.Now.ToString(Now), ["Viewer"] = sender + ",", ["ViewerNumber"] = 0,
                ["IsDelete"] = false, ["fileName"] = "",
            }, "MessageID");
            JObject payload = null;
            try { payload = JObject.Parse(r.Form("classFirebase") ?? ""); } catch (JsonException) { }
            if (payload != null)
            {
                if (payload["data"] is JObject data)
                {
                    data["messageId"] = m.Long("MessageID").ToString();
                    data["groupId"] = groupId.ToString();
                }
                Fcm.Push(api, receivers.Where(x => x != sender), payload, "chat");
            }
            return new JObject { ["MessageID"] = m.Long("MessageID"), ["senderId"] = m.Long("senderID"), ["receiverId"] = IdList(receivers), ["message"] = m["Message"] };
        }

        public void Map(Api api)
        {
            var store = api.Store;
            string P(string name) => Hosts.ChatApi + "/api/" + name;

            // Users with an open realtime connection, other than the caller.
            api.Post(P("Chat_GetListUserOnline"), r =>
            {
                var online = api.Server.Realtime.Connections.Select(c => c.UserID).ToHashSet();
                return new JArray(store.Rows("users", u => online.Contains(u.Str("UserID")) && u.Str("UserID") != r.Form("userID")).Select(u => new JObject
                {
                    ["Id"] = u["UserID"], ["FullName"] = u["FullName"], ["UserName"] = u["UserName"], ["Avatar"] = u["UrlImage"], ["Email"] = u["Email"], ["IsOnline"] = true,
                }));
            });

            // The private group (code 6) of two users, made on first use.
            api.Post(P("Chat_Insert_GroupPrivate"), r =>
            {
                string me = r.Form("userID"), other = r.Form("toUserID");
                var g = PrivateGroup(store, me, other)
                    ?? NewGroup(store, "", "6", 0, r.FormLong("userID"), r.FormLong("donviID"), new[] { me, other });
                var otherUser = store.Find("users", u => u.Str("UserID") == other);
                return new JObject
                {
                    ["groupId"] = g.Long("groupId"), ["ListUserName"] = otherUser?["UserName"],
                    ["Token"] = store.Rows("tokens", t => t.Str("userID") == other).Select(t => t.Str("token")).LastOrDefault(),
                };
            });

            // A conversation's messages, newest first; PageNumber is the number of rows already shown.
            api.Post(P("Chat_GetListMessageByUserID"), r =>
            {
                var groupId = r.FormLong("groupId");
                if (groupId == 0 && r.Form("groupCode") == "6")
                    groupId = PrivateGroup(store, r.Form("userID"), r.Form("toUserID"))?.Long("groupId") ?? -1;
                var size = Math.Max(1, (int)r.FormLong("PageSize"));
                return new JArray(store.Rows("messages", m => m.Long("groupId") == groupId).OrderByDescending(Chat.When).ThenByDescending(m => m.Long("MessageID"))
                    .Skip(Math.Max(0, (int)r.FormLong("PageNumber"))).Take(size).Select(m => Chat.MessageRow(store, m)));
            });

            api.Post(P("Chat_InsertMessages"), r => Send(api, r, r.FormLong("groupId"), r.Form("userID"), new[] { r.Form("toUserID") }));

            api.Post(P("Chat_InsertMessageInGroup"), r =>
            {
                var groupId = r.FormLong("groupId");
                var to = Split(r.Form("receiverID")).ToList();
                if (to.Count == 0) to = Members(store, groupId);
                return Send(api, r, groupId, r.Form("senderID") ?? r.Form("userID"), to);
            });

            // Marks every message of the group as seen by the user.
            api.Post(P("Chat_UpdateMessageUnRead"), r =>
            {
                var me = r.Form("userID");
                return store.Update("messages", m => m.Long("groupId") == r.FormLong("groupId") && !Chat.Seen(m, me), m =>
                {
                    m["Viewer"] = (m.Str("Viewer") ?? "") + me + ",";
                    m["ViewerNumber"] = m.Long("ViewerNumber") + 1;
                }).ToString();
            });

            api.Post(P("Chat_DeleteMessage"), r =>
                store.Update("messages", m => m.Long("MessageID") == r.FormLong("messageID") && m.Long("groupId") == r.FormLong("groupId")
                    && m.Str("senderID") == r.Form("userID"), m => m["IsDelete"] = true).ToString());

            // Leaving a group.
            api.Post(P("Chat_MoveGroup"), r =>
                store.Delete("chatmembers", m => m.Long("groupId") == r.FormLong("groupId") && m.Str("userID") == r.Form("userID")) > 0 ? "1" : null);

            api.Post(P("Chat_GetInfoGroup"), r => GroupInfo(store, store.Find("chatgroups", g => g.Long("groupId") == r.FormLong("groupId"))));

            // A work group by its id, else by (code, record id).
            api.Post(P("Chat_GetAllInfoGroup"), r => GroupInfo(store,
                store.Find("chatgroups", g => g.Long("groupId") == r.FormLong("groupId") && r.FormLong("groupId") > 0)
                ?? store.Find("chatgroups", g => g.Str("groupCode") == r.Form("groupCode") && g.Str("ID") == r.Form("ID"))));

            api.Post(P("Chat_GetListUserByGroupId"), r =>
            {
                var ids = Members(store, r.FormLong("groupId")).ToHashSet();
                // idFlag: the group's creator, whom the member list marks.
                var creator = store.Find("chatgroups", g => g.Long("groupId") == r.FormLong("groupId"))?.Long("CreatedUserID") ?? 0;
                return new JArray(store.Rows("users", u => ids.Contains(u.Str("UserID"))).Select(u =>
                {
                    var c = Contacts.Contact(store, u);
                    c["idFlag"] = creator;
                    return c;
                }));
            });

            // The user's personal and unit groups (code 2).
            api.Post(P("Chat_GetListGroup"), r =>
            {
                var me = r.Form("userID");
                var mine = store.Rows("chatmembers", m => m.Str("userID") == me).Select(m => m.Long("groupId")).ToHashSet();
                return new JArray(store.Rows("chatgroups", g => g.Str("groupCode") == "2" && mine.Contains(g.Long("groupId"))).Select(g => GroupReply(store, g, me)));
            });

            // Creates (groupId 0) or edits a personal group; receiverID lists the members.
            api.Post(P("Chat_InsertGroupCaNhan"), r =>
            {
                var me = r.Form("userID");
                var ids = Split(r.Form("receiverID")).Append(me).ToList();
                var groupId = r.FormLong("groupId");
                var g = groupId > 0 ? store.Find("chatgroups", x => x.Long("groupId") == groupId) : null;
                if (g == null)
                    g = NewGroup(store, r.Form("groupName"), r.Form("groupCode") ?? "2", r.FormLong("ID"), r.FormLong("userID"), r.FormLong("donviID"), ids);
                else
                {
                    store.Update("chatgroups", x => x.Long("groupId") == groupId, x => x["groupName"] = r.Form("groupName") ?? x["groupName"]);
                    SetMembers(store, groupId, ids);
                    g = store.Find("chatgroups", x => x.Long("groupId") == groupId);
                }
                return GroupReply(store, g, me);
            });

            api.Post(P("Chat_EditGroupCongViec"), r =>
            {
                var groupId = r.FormLong("groupId");
                var g = store.Find("chatgroups", x => x.Long("groupId") == groupId);
                if (g == null) return GroupReply(store, new JObject(), r.Form("userID"), "Nhóm không tồn tại");
                SetMembers(store, groupId, Split(r.Form("listUserId")));
                return GroupReply(store, g, r.Form("userID"));
            });

            // A unit's group (code 2, ID = unit id) with the unit's users, made on first use.
            api.Post(P("Chat_InsertGroupDonVi"), r =>
            {
                var unit = r.FormLong("ID");
                var g = store.Find("chatgroups", x => x.Str("groupCode") == "2" && x.Long("ID") == unit && x.Long("donviID") == unit && unit > 0);
                if (g == null)
                {
                    var users = store.Rows("users", u => u.Long("DonViID") == unit).Select(u => u.Str("UserID")).ToList();
                    if (users.Count == 0) return GroupReply(store, new JObject(), r.Form("userID"), "Đơn vị chưa có người dùng");
                    g = NewGroup(store, r.Form("groupName"), "2", unit, r.FormLong("userID"), unit, users.Append(r.Form("userID")));
                }
                return GroupReply(store, g, r.Form("userID"));
            });

            // The work group of a record (code, record id), made on first use with the user in it.
            api.Post(P("Chat_CheckGroupCongViec"), r =>
            {
                var g = store.Find("chatgroups", x => x.Str("groupCode") == r.Form("groupCode") && x.Str("ID") == r.Form("ID"))
                    ?? NewGroup(store, r.Form("groupName"), r.Form("groupCode"), r.FormLong("ID"), r.FormLong("userID"), r.FormLong("donviID"), new[] { r.Form("userID") });
                return GroupReply(store, g, r.Form("userID"));
            });

            // Adds the user to the group; replies with the new member id list.
            api.Post(P("Chat_InsertUserInGroup"), r =>
            {
                var groupId = r.FormLong("groupId");
                var ids = Members(store, groupId);
                if (!ids.Contains(r.Form("userID")))
                    store.Insert("chatmembers", new JObject { ["groupId"] = groupId, ["userID"] = r.FormLong("userID") });
                return IdList(Members(store, groupId));
            });

            api.Post(P("Chat_GetAllMessageUnreadByUserId"), r =>
            {
                var me = r.Form("userID");
                var mine = store.Rows("chatmembers", m => m.Str("userID") == me).Select(m => m.Long("groupId")).ToHashSet();
                return new JArray(store.Rows("messages", m => mine.Contains(m.Long("groupId")) && !Chat.Seen(m, me)).OrderBy(Chat.When).ThenBy(m => m.Long("MessageID")).Select(m => Chat.MessageRow(store, m)));
            });
        }
    }
}
