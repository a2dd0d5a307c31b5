// Stand-in plumbing shared by every endpoint file: the host names and service roots that the app
// calls, a way to map "host/path" routes, and request/reply helpers. An endpoint file is a class
// implementing IEndpointArea; StandInServer finds and maps every such class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>One area of endpoints (one file per area, e.g. Endpoints/Auth.cs).</summary>
    public interface IEndpointArea
    {
        void Map(Api api);
    }

    /// <summary>Service roots as "host/path", the way the app writes them.</summary>
    public static class Hosts
    {
        public const string PortalApi = "portal.example/App.Portal/ServiceAPI";          // PORTAL_API
        public const string ChatApi = "office-portal.example/App.Portal/ServiceAPI";     // CHAT_API
        public const string LctApi = "office.example/App.Office/ServiceAPI";             // LCT_API
        public const string VanBanApi = "vanban.example/App/ServiceAPI";                 // VANBAN_API
        public const string OfficeApi = "office.example/App/ServiceAPI";                 // OFFICE_API
        public const string OfficeWeb = "office.example/App/WebSite";                    // OFFICE_WEB
        public const string VpdtDash = "vpdt.example/vi-dashboard-api-1.0";              // VPDT_DASH (https)
        public const string DashDash = "dashboard.example/vi-dashboard-api-1.0";         // DASH_DASH (https)
        public const string PortalDash = "portal.example/vi-dashboard-api-1.0";          // PORTAL_DASH (https)
        public const string PortalLr = "portal.example/ui-servicemobile-portlet/api";    // PORTAL_LR (https)
        public const string QlxdOffice = "office.example/App/Service_QLXD";              // QLXD_OFFICE
        public const string QlxdPortal = "qlxd-portal.example/App/Service_QLXD";         // QLXD_PORTAL
        public const string LanToken = "192.168.1.124:8007/ServiceApi";                   // LAN_TOKEN
        public const string Fcm = "fcm.googleapis.com";
    }

    /// <summary>A reply that is not JSON-serialised: status, raw text and content type.</summary>
    public class Reply
    {
        public int Status = 200;
        public string Text = "";
        public string ContentType = "text/plain; charset=utf-8";

        public static Reply Plain(string text, int status = 200) => new Reply { Text = text ?? "", Status = status };
        public static Reply RawJson(string json, int status = 200) => new Reply { Text = json, Status = status, ContentType = "application/json; charset=utf-8" };
    }

    /// <summary>One request as an endpoint sees it. Form and query keys are case-insensitive.</summary>
    public class Call
    {
        public HttpContext Context;
        public IFormCollection FormData;
        public string Body = "";

        /// <summary>A form field (x-www-form-urlencoded or multipart), else a query value, else null.</summary>
        public string Form(string key)
        {
            if (FormData != null && FormData.TryGetValue(key, out var v)) return v.ToString();
            return Query(key);
        }

        public string Query(string key) => Context.Request.Query.TryGetValue(key, out var v) ? v.ToString() : null;

        /// <summary>A {name} segment of the route, unescaped.</summary>
        public string Route(string key) => Context.Request.RouteValues.TryGetValue(key, out var v) ? Uri.UnescapeDataString(v?.ToString() ?? "") : null;

        public long FormLong(string key) => long.TryParse(Form(key), out var v) ? v : 0;

        public JToken Json => string.IsNullOrWhiteSpace(Body) ? null : JToken.Parse(Body);

        /// <summary>Keeps the uploaded part (the one named part, else the first) in "uploads" as "Upload/&lt;its name&gt;" and answers that path; null without a file.</summary>
        public string KeepUpload(Store store, string part = null)
        {
            var file = (part == null ? null : FormData?.Files.GetFile(part)) ?? FormData?.Files.FirstOrDefault();
            if (file == null) return null;
            using var ms = new MemoryStream();
            file.CopyTo(ms);
            var path = "Upload/" + Path.GetFileName(file.FileName);
            store.Delete("uploads", u => u.Str("Path") == path);
            store.Insert("uploads", new JObject { ["Path"] = path, ["Base64"] = Convert.ToBase64String(ms.ToArray()) });
            return path;
        }
    }

    public class Api
    {
        internal WebApplication App;
        public StandInServer Server { get; internal set; }
        public Store Store => Server.Store;
        public ServerLog Log => Server.Log;

        public void Get(string hostAndPath, Func<Call, object> handler) => Map("GET", hostAndPath, handler);
        public void Post(string hostAndPath, Func<Call, object> handler) => Map("POST", hostAndPath, handler);

        /// <summary>
        /// Maps "host/path" (path may hold {name} segments; the host may carry a port). The handler's
        /// value is written as JSON (so a string becomes a quoted JSON string, null becomes null),
        /// unless it is a <see cref="Reply"/>.
        /// </summary>
        public void Map(string method, string hostAndPath, Func<Call, object> handler)
        {
            var slash = hostAndPath.IndexOf('/');
            var host = hostAndPath.Substring(0, slash);
            var path = hostAndPath.Substring(slash);
            App.MapMethods(path, new[] { method }, (RequestDelegate)(async ctx =>
            {
                var call = new Call { Context = ctx };
                if (ctx.Request.HasFormContentType)
                    call.FormData = await ctx.Request.ReadFormAsync();
                else
                    using (var r = new StreamReader(ctx.Request.Body))
                        call.Body = await r.ReadToEndAsync();
                object result;
                lock (Store.Sync)
                    result = handler(call);
                await Write(ctx, result);
            })).RequireHost(host);
        }

        public static Task Write(HttpContext ctx, object result)
        {
            var reply = result as Reply ?? Reply.RawJson(JsonConvert.SerializeObject(result));
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            var bytes = System.Text.Encoding.UTF8.GetBytes(reply.Text);
            ctx.Response.ContentLength = bytes.Length;
            return ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
