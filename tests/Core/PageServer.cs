using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Core
{
    /// <summary>
    /// A local HTTP proxy on 127.0.0.1 for the searcher tests: while it lives it is the default
    /// proxy, so the searchers' requests for the engines' addresses reach it. route maps each
    /// requested address to a page under Data/Core ("redirect:URL" answers 302, null answers 404).
    /// Every answer sets the cookie sid, and each request is recorded.
    /// </summary>
    public sealed class PageServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which the constructor reads back for the proxy.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Captured when the server is built, so Dispose can put back whatever proxy was default
        /// before it.
        /// </summary>
        private readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;
        private readonly Func<Uri, string> route;

        public readonly List<string> Requests = new List<string>();

        public PageServer(Func<Uri, string> route)
        {
            this.route = route;
            this.listener.Start();
            // Only requests that use WebRequest's default proxy reach this server. A proxied
            // request line names the absolute address, so route gets a full URI.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)this.listener.LocalEndpoint).Port);
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Core", name);
        }

        private void Serve()
        {
            try
            {
                // One connection at a time; each answer says Connection: close, so every request
                // arrives on a fresh connection.
                while (true)
                    using (var client = this.listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var request = new StringBuilder();
                        // Reads only the header lines, up to the blank line; no request body is
                        // read.
                        for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                            request.AppendLine(line);
                        // Locked because the tests read Requests from their own thread while this
                        // one adds to it.
                        lock (this.Requests)
                            this.Requests.Add(request.ToString());

                        var target = this.route(new Uri(request.ToString().Split(' ')[1]));
                        var head = "HTTP/1.1 404 Not Found\r\n";
                        var body = new byte[0];
                        // Substring(9) drops the 9 characters of "redirect:". A null target keeps
                        // the 404 head.
                        if (target != null && target.StartsWith("redirect:"))
                            head = "HTTP/1.1 302 Found\r\nLocation: " + target.Substring(9) + "\r\n";
                        else if (target != null)
                        {
                            head = "HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\n";
                            body = File.ReadAllBytes(DataPath(target));
                        }
                        // Content-Length counts body bytes, so a 302 or 404 answer sends 0.
                        head += "Set-Cookie: sid=s1; path=/\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                        var bytes = Encoding.ASCII.GetBytes(head);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Write(body, 0, body.Length);
                    }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        /// <summary>
        /// The proxy is restored before the listener stops, so no later request is sent to a closed
        /// port.
        /// </summary>
        public void Dispose()
        {
            WebRequest.DefaultWebProxy = this.oldProxy;
            this.listener.Stop();
        }
    }
}
