// Stand-in for Firebase Cloud Messaging: POST https://fcm.googleapis.com/fcm/send keeps each
// message for each target token (table "fcm_held"); the device stand-in collects them with
// GET https://fcm.googleapis.com/fcm/standin/receive?token=X (a JSON array, removed once read).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn.Endpoints
{
    public class Fcm : IEndpointArea
    {
        /// <summary>Holds <paramref name="message"/> (the FCM payload) for the device of <paramref name="token"/>.</summary>
        public static void Hold(Store store, string token, JObject message) =>
            store.Insert("fcm_held", new JObject { ["token"] = token, ["message"] = message.DeepClone() }, "id");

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
