// The start: does what the Android head's MainActivity (and its Application class) would do, and no
// more: starts the server stand-in on loopback and points the app's HTTP at it, inits the device
// stand-in (Forms.Init), registers the platform services, loads and starts the app, then reads
// device commands from standard input until quit, printing the screen after each one.
using System;
using System.Threading;
using DeviceStandIn;
using DeviceStandIn.Platform;
using ServerStandIn;

namespace AppDashBoard.Start
{
    public static class Program
    {
        /// <summary>The server stand-in, the device and the running app, as MainActivity leaves them.</summary>
        public static (StandInServer Server, Phone Phone) Launch(string dataDirectory = null)
        {
            var server = StandInServer.StartAsync().GetAwaiter().GetResult();
            System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(server.ProxyUri);
            StandInServer.TrustCa();

            // Forms.Init(this, bundle), UserDialogs.Init(this), the head's DependencyService registrations.
            var phone = Phone.Init(new[] { typeof(global::AppDashBoard.App).Assembly }, dataDirectory);
            DevicePlatform.Register();
            phone.LoadApplication(() => new global::AppDashBoard.App());
            Pushes.Receive(phone, CancellationToken.None);
            return (server, phone);
        }

        static int Main()
        {
            var (server, phone) = Launch();
            server.Log.Written += line => Console.Error.WriteLine("[server] " + line);

            phone.Settle();
            Console.Write(phone.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(DeviceCommands.Run(phone, line));
                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
            }
            phone.Quit();
            server.Stop();
            return 0;
        }
    }
}
