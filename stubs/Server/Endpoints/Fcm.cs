// Stand-in for Firebase Cloud Messaging: POST https://fcm.googleapis.com/fcm/send keeps each
// message for each target token (table "fcm_held"); the device stand-in collects them with
// GET https://fcm.googleapis.com/fcm/standin/receive?token=X (a JSON array, removed once read).
// The servers' own pushes (chat, reports) are held the same way by Push.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Fcm : IEndpointArea
    {
        /// <summary>Holds <paramref name="message"/> (the FCM payload) for the device of <paramref name="token"/>.</summary>
        public static void Hold(Store store, string token, JObject message) =>
            store.Insert("fcm_held", new JObject { ["token"] = token, ["message"] = message.DeepClone() }, "id");

        /// <summary>Sends <paramref name="payload"/> to every device token of each user, as the servers push (chat, reports): each copy addressed "to" its token.</summary>
        public static void Push(Api api, IEnumerable<string> userIds, JObject payload, string what)
        {
            foreach (var to in userIds.Distinct())
                foreach (var t in api.Store.Rows("tokens", t => t.Str("userID") == to))
                {
                    var push = (JObject)payload.DeepClone();
                    push["to"] = t.Str("token");
                    Hold(api.Store, t.Str("token"), push);
                    api.Log.Write($"{what} push to user {to}: {push["notification"]?["title"]} / {push["data"]?["text"] ?? push["data"]?["key"]}");
                }
        }

        /// <summary>The push of a report's event: the app shows "Có 1 phản ánh từ người dân" and opens the route of <paramref name="key"/> for <paramref name="id"/>.</summary>
        public static JObject Notice(string key, string id) => new JObject
        {
            ["notification"] = new JObject { ["title"] = "Thông báo", ["body"] = "Có 1 phản ánh từ người dân" },
            ["data"] = new JObject { ["key"] = key, ["ID"] = id },
        };

        public void Map(Api api)
        {
            api.Post(Hosts.Fcm + "/fcm/send", r =>
            {
                if (r.Json is not JObject message)
                    return Reply.Plain("JSON_PARSING_ERROR", 400);
                var tokens = (message["registration_ids"] as JArray)?.Select(t => (string)t).ToList() ?? new System.Collections.Generic.List<string>();
                if (!string.IsNullOrEmpty((string)message["to"])) tokens.Add((string)message["to"]);
                var results = new JArray();
                foreach (var token in tokens.Where(t => !string.IsNullOrEmpty(t)))
                {
                    Hold(api.Store, token, message);
                    api.Log.Write($"FCM to {token}: {message["notification"]?["title"]} / {message["notification"]?["body"] ?? message["data"]?["text"]}");
                    results.Add(new JObject { ["message_id"] = "0:" + Guid.NewGuid().ToString("N") });
                }
                return new JObject
                {
                    ["multicast_id"] = DateTime.Now.Ticks,
                    ["success"] = results.Count,
                    ["failure"] = 0,
                    ["canonical_ids"] = 0,
                    ["results"] = results,
                };
            });

            api.Get(Hosts.Fcm + "/fcm/standin/receive", r =>
            {
                var token = r.Query("token");
                var held = api.Store.Rows("fcm_held", m => m.Is("token", token));
                api.Store.Delete("fcm_held", m => m.Is("token", token));
                return new JArray(held.Select(m => m["message"]));
            });
        }
    }
}
