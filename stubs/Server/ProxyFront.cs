// Stand-in for the network between the phone and the government hosts: an HTTP proxy on a
// loopback port. Plain requests (absolute-form) are passed to the stand-in's web app as they are;
// CONNECT host:443 is answered 200, TLS is ended here with a certificate for that host, and the
// decrypted requests are passed on the same way. It only ever connects to the loopback web app.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServerStandIn
{
    internal class ProxyFront
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly int appPort;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        public ProxyFront(int appPort)
        {
            this.appPort = appPort;
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            _ = AcceptLoop();
        }

        public void Stop()
        {
            stop.Cancel();
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(stop.Token); }
                catch { return; }
                _ = Serve(client);
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.NoDelay = true;
                    Stream down = client.GetStream();
                    var head = await ReadHead(down);
                    if (head == null) return;
                    var text = Encoding.ASCII.GetString(head);
                    var firstLine = text.Substring(0, text.IndexOf("\r\n", StringComparison.Ordinal));
                    var parts = firstLine.Split(' ');
                    if (parts.Length == 3 && parts[0] == "CONNECT")
                    {
                        var host = parts[1].Substring(0, parts[1].LastIndexOf(':'));
                        await down.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
                        var ssl = new SslStream(down, false);
                        await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                        {
                            ServerCertificate = Certificates.ForHost(host),
                            ApplicationProtocols = new System.Collections.Generic.List<SslApplicationProtocol> { SslApplicationProtocol.Http11 },
                        }, stop.Token);
                        down = ssl;
                        head = Array.Empty<byte>();
                    }
                    using var app = new TcpClient { NoDelay = true };
                    await app.ConnectAsync(IPAddress.Loopback, appPort, stop.Token);
                    var up = app.GetStream();
                    await up.WriteAsync(head, stop.Token);
                    // Either side closing ends the exchange.
                    await Task.WhenAny(down.CopyToAsync(up, stop.Token), up.CopyToAsync(down, stop.Token));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Reads the request line and headers (up to the blank line), byte by byte so nothing after them is consumed.</summary>
        private static async Task<byte[]> ReadHead(Stream s)
        {
            var buf = new MemoryStream();
            var one = new byte[1];
            while (buf.Length < 65536)
            {
                if (await s.ReadAsync(one, 0, 1) == 0) return null;
                buf.WriteByte(one[0]);
                var b = buf.GetBuffer();
                var n = (int)buf.Length;
                if (n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n')
                    return buf.ToArray();
            }
            return null;
        }
    }
}
