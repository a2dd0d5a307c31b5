// Stand-in for the classic ASP.NET SignalR 2 realtime service (hub "chat") at
// .../ServiceRealtime/signalr/*, long polling only (negotiate says TryWebSockets=false and the
// server-sent-events connect is refused, so the client falls back to long polling).
// Hub methods: realTimeData(DataRealtime) -> reLoadData(loai, groupId, userId) to the other
// connections; realTimeMessageChat(objdata) -> newMessage(objdata). A connect sends
// refreshUser("online", userID) and an abort disConnected_hub("offline", userID) to the others.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public class Realtime
    {
        public class Connection
        {
            public string Id;
            public string UserID;
            public string Token;
            /// <summary>The realtime root the client used, e.g. vptt.example/App/ServiceRealtime.</summary>
            public string Root;
            internal long MessageId;
            internal readonly List<JObject> Pending = new List<JObject>();
            internal TaskCompletionSource<bool> Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private static readonly Regex route = new Regex("^(.*)/signalr/(negotiate|connect|reconnect|start|poll|send|ping|abort)/?$", RegexOptions.IgnoreCase);
        private readonly StandInServer server;
        private readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();

        /// <summary>How long a poll is held open when there is nothing to send.</summary>
        public TimeSpan PollHold = TimeSpan.FromSeconds(10);

        public Realtime(StandInServer server)
        {
            this.server = server;
        }

        public List<Connection> Connections
        {
            get { lock (connections) return connections.Values.ToList(); }
        }

        internal void Stop() => stopping.Cancel();

        /// <summary>Calls a client method of hub "chat" on every connection of <paramref name="userId"/> (all connections when null).</summary>
        public void Send(string userId, string method, params object[] args) =>
            SendWhere(c => userId == null || c.UserID == userId, method, args);

        public void SendWhere(Func<Connection, bool> to, string method, params object[] args)
        {
            var message = new JObject { ["H"] = "chat", ["M"] = method, ["A"] = JArray.FromObject(args) };
            foreach (var c in Connections.Where(to))
            {
                lock (c)
                {
                    c.Pending.Add(message);
                    c.Signal.TrySetResult(true);
                }
            }
        }

        internal async Task<bool> TryHandle(HttpContext ctx)
        {
            var m = route.Match(ctx.Request.Path.Value ?? "");
            if (!m.Success) return false;
            var root = ctx.Request.Host + m.Groups[1].Value;
            var q = ctx.Request.Query;
            var id = q["connectionToken"].ToString();
            Connection c;
            lock (connections) connections.TryGetValue(id, out c);
            switch (m.Groups[2].Value.ToLowerInvariant())
            {
                case "negotiate":
                    var newId = Guid.NewGuid().ToString();
                    lock (connections)
                        connections[newId] = new Connection { Id = newId, UserID = q["UserID"], Token = q["Token"], Root = root };
                    // The connection token handed out here is the same string as the connection id
                    // and is looked up as it stands. SignalR itself returns a protected token that
                    // wraps the connection id together with the user's identity, and it checks
                    // that token on later requests.
                    await Api.Write(ctx, new JObject
                    {
                        ["Url"] = m.Groups[1].Value + "/signalr",
                        ["ConnectionToken"] = newId,
                        ["ConnectionId"] = newId,
                        ["KeepAliveTimeout"] = null,
                        ["DisconnectTimeout"] = 30.0,
                        ["ConnectionTimeout"] = PollHold.TotalSeconds,
                        ["TryWebSockets"] = false,
                        ["ProtocolVersion"] = q["clientProtocol"].ToString() is { Length: > 0 } v ? v : "1.5",
                        ["TransportConnectTimeout"] = 5.0,
                        ["LongPollDelay"] = 0.0,
                    });
                    return true;
                case "connect":
                case "reconnect":
                    if (c == null || q["transport"] != "longPolling")
                    {
                        await Api.Write(ctx, Reply.Plain("transport not available", 400));
                        return true;
                    }
                    if (m.Groups[2].Value == "connect")
                        SendWhere(o => o != c, "refreshUser", "online", ParseInt(c.UserID));
                    await Api.Write(ctx, new JObject { ["C"] = c.MessageId.ToString(), ["S"] = 1, ["M"] = new JArray() });
                    return true;
                case "start":
                    await Api.Write(ctx, new JObject { ["Response"] = "started" });
                    return true;
                case "ping":
                    await Api.Write(ctx, new JObject { ["Response"] = "pong" });
                    return true;
                case "poll":
                    if (c == null)
                    {
                        await Api.Write(ctx, Reply.Plain("unknown connection", 404));
                        return true;
                    }
                    await Api.Write(ctx, await Poll(c, ctx.RequestAborted));
                    return true;
                case "send":
                    // The client posts "data=<JSON>" url-encoded, without a form Content-Type.
                    string body;
                    using (var reader = new System.IO.StreamReader(ctx.Request.Body)) body = await reader.ReadToEndAsync();
                    var data = JObject.Parse(Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(body)["data"].ToString());
                    if (c != null) Invoke(c, (string)data["M"], (JArray)data["A"] ?? new JArray());
                    await Api.Write(ctx, new JObject { ["I"] = data["I"] });
                    return true;
                case "abort":
                    if (c != null)
                    {
                        lock (connections) connections.Remove(c.Id);
                        lock (c) c.Signal.TrySetResult(true);
                        SendWhere(o => o != c, "disConnected_hub", "offline", ParseInt(c.UserID));
                    }
                    await Api.Write(ctx, Reply.Plain(""));
                    return true;
            }
            return false;
        }

        private async Task<JObject> Poll(Connection c, CancellationToken aborted)
        {
            Task wait;
            lock (c) wait = c.Pending.Count > 0 ? Task.CompletedTask : c.Signal.Task;
            await Task.WhenAny(wait, Task.Delay(PollHold, CancellationTokenSource.CreateLinkedTokenSource(aborted, stopping.Token).Token).ContinueWith(_ => { }));
            lock (c)
            {
                var messages = new JArray(c.Pending);
                c.Pending.Clear();
                c.Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                if (messages.Count > 0) c.MessageId++;
                // The cursor "C" in this stub is a plain counter that goes up by one for each poll
                // that returns messages. SignalR instead sends an encoded cursor of message-bus
                // positions, and the client echoes that back as messageId.
                return new JObject { ["C"] = c.MessageId.ToString(), ["M"] = messages };
            }
        }

        /// <summary>The hub methods the app invokes.</summary>
        private void Invoke(Connection from, string method, JArray args)
        {
            server.Log.Write($"hub chat.{method} from user {from.UserID}: {args.ToString(Newtonsoft.Json.Formatting.None)}");
            var arg = args.FirstOrDefault() as JObject;
            switch (method?.ToLowerInvariant())
            {
                case "realtimedata":
                    if (arg == null) return;
                    var loai = (string)arg["loai"] ?? "";
                    var groupId = (long?)arg["groupId"] ?? 0;
                    // A read receipt (CHAT) goes to the group's members when the group is known; other kinds (GV) to everyone.
                    var members = loai == "CHAT" ? server.Store.Rows("chatmembers", m => m.Long("groupId") == groupId).Select(m => m.Str("userID")).ToHashSet() : null;
                    SendWhere(o => o != from && (members == null || members.Count == 0 || members.Contains(o.UserID)), "reLoadData", loai, groupId, (long?)arg["userId"] ?? 0);
                    break;
                case "realtimemessagechat":
                    if (arg == null) return;
                    SendWhere(o => o != from, "newMessage", arg);
                    break;
            }
        }

        private static int ParseInt(string s) => int.TryParse(s, out var v) ? v : 0;
    }
}
