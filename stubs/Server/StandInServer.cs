// Stand-in for the ~20 government hosts (and FCM) that the app calls: an ASP.NET Core app on a
// loopback port behind a loopback HTTP proxy (ProxyFront). The caller points the app at it with
// HttpClient.DefaultProxy = new WebProxy(server.ProxyUri); no request leaves the machine.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace ServerStandIn
{
    public class StandInServer
    {
        private WebApplication app;
        private ProxyFront front;

        public Store Store { get; private set; }
        public ServerLog Log { get; } = new ServerLog();
        public Realtime Realtime { get; private set; }

        /// <summary>The proxy address to give to HttpClient.DefaultProxy (http://127.0.0.1:port).</summary>
        public Uri ProxyUri { get; private set; }

        /// <summary>The data file shipped beside the assembly (data/sample.json).</summary>
        public static string DefaultDataFile => Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "data", "sample.json");

        /// <summary>Adds the local CA behind the https hosts to the current user's Root store.</summary>
        public static void TrustCa() => Certificates.TrustCa();

        public static async Task<StandInServer> StartAsync(string dataFile = default)
        {
            var server = new StandInServer();
            server.Store = Store.Load(dataFile ?? DefaultDataFile);
            server.Realtime = new Realtime(server);

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
                ContentRootPath = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location),
                Args = Array.Empty<string>(),
            });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, 0));
            var app = builder.Build();
            server.app = app;

            app.Use(async (ctx, next) =>
            {
                try { await next(); }
                catch (Exception e)
                {
                    server.Log.Write($"ERROR {ctx.Request.Method} {ctx.Request.Host}{ctx.Request.Path}: {e}");
                    throw;
                }
                var r = ctx.Request;
                server.Log.Write($"{r.Method} {r.Host}{r.Path}{r.QueryString} -> {ctx.Response.StatusCode}");
            });
            app.Use(async (ctx, next) =>
            {
                if (!await server.Realtime.TryHandle(ctx)) await next();
            });
            var api = new Api { App = app, Server = server };
            foreach (var t in typeof(StandInServer).Assembly.GetTypes().Where(t => typeof(IEndpointArea).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract).OrderBy(t => t.Name))
                ((IEndpointArea)Activator.CreateInstance(t)).Map(api);
            app.MapFallback(ctx =>
            {
                ctx.Response.StatusCode = 404;
                server.Log.Write($"NOT STOOD IN: {ctx.Request.Method} {ctx.Request.Host}{ctx.Request.Path}");
                return Task.CompletedTask;
            });

            await app.StartAsync();
            var address = app.Services.GetService(typeof(IServer)) is IServer s ? s.Features.Get<IServerAddressesFeature>().Addresses.First() : null;
            server.front = new ProxyFront(new Uri(address).Port);
            server.front.Start();
            server.ProxyUri = new Uri($"http://127.0.0.1:{server.front.Port}/");
            server.Log.Write($"server stand-in: proxy {server.ProxyUri}, web app {address}");
            return server;
        }

        public void Stop()
        {
            front?.Stop();
            Realtime?.Stop();
            app?.StopAsync().GetAwaiter().GetResult();
            app?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = null;
        }
    }
}
