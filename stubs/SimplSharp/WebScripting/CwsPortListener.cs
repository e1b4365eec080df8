// Stand-in for the controller SDK's web server front end (the part of Crestron.SimplSharp.WebScripting that
// receives HTTP): one System.Net.HttpListener per port at http://127.0.0.1:<port>/cws/, shared by every
// registered HttpCwsServer, handing each request (on its own task) to the server whose path it falls under
// (compared without regard to case, longest path first) and sending the ended responses back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Crestron.SimplSharp.WebScripting
{
    internal sealed class CwsPortListener
    {
        private static readonly object registry = new object();
        private static readonly Dictionary<int, CwsPortListener> listeners = new Dictionary<int, CwsPortListener>();

        private readonly HttpListener listener;
        private readonly List<HttpCwsServer> servers = new List<HttpCwsServer>();

        private CwsPortListener(HttpListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Serves <paramref name="server"/> on <paramref name="port"/>, starting the port's listener if needed.
        /// </summary>
        internal static bool Add(int port, HttpCwsServer server, out string error)
        {
            lock (registry)
            {
                CwsPortListener entry;
                if (!listeners.TryGetValue(port, out entry))
                {
                    HttpListener started = new HttpListener();
                    try
                    {
                        started.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/cws/", port));
                        started.Start();
                    }
                    catch (Exception ex) when (ex is HttpListenerException || ex is InvalidOperationException || ex is ArgumentException)
                    {
                        started.Close();
                        error = ex.Message;
                        return false;
                    }

                    entry = new CwsPortListener(started);
                    listeners[port] = entry;
                    Task.Run(() => entry.AcceptLoop());
                }

                lock (entry.servers)
                {
                    if (entry.servers.Any(s => SamePath(s.BaseSegments, server.BaseSegments)))
                    {
                        error = "path already served";
                        return false;
                    }

                    entry.servers.Add(server);
                }

                error = null;
                return true;
            }
        }

        /// <summary>
        /// Stops serving <paramref name="server"/>; the port's listener closes with its last server.
        /// </summary>
        internal static void Remove(int port, HttpCwsServer server)
        {
            lock (registry)
            {
                CwsPortListener entry;
                if (!listeners.TryGetValue(port, out entry))
                {
                    return;
                }

                bool empty;
                lock (entry.servers)
                {
                    entry.servers.Remove(server);
                    empty = entry.servers.Count == 0;
                }

                if (empty)
                {
                    listeners.Remove(port);
                    try
                    {
                        entry.listener.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Copies an ended response (status, description, content type, headers, body) to the client.
        /// </summary>
        internal static void Send(HttpListenerContext received, HttpCwsResponse response)
        {
            HttpListenerResponse target = received.Response;
            try
            {
                target.StatusCode = response.StatusCode;
                if (!string.IsNullOrEmpty(response.StatusDescription))
                {
                    try
                    {
                        target.StatusDescription = response.StatusDescription;
                    }
                    catch (ArgumentException)
                    {
                    }
                }

                string contentType = response.ContentType;
                foreach (string name in response.Headers.AllKeys.Where(k => k != null))
                {
                    string[] values = response.Headers.GetValues(name) ?? new string[0];
                    if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = contentType ?? values.LastOrDefault();
                        continue;
                    }

                    if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    foreach (string value in values)
                    {
                        try
                        {
                            target.AppendHeader(name, value);
                        }
                        catch (ArgumentException ex)
                        {
                            ErrorLog.Notice("CWS response header {0} not sent: {1}", name, ex.Message);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(contentType))
                {
                    target.ContentType = contentType;
                }

                byte[] bytes = new UTF8Encoding(false).GetBytes(response.Body);
                if (string.Equals(received.Request.HttpMethod, "HEAD", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = new byte[0];
                }

                target.ContentLength64 = bytes.Length;
                if (bytes.Length > 0)
                {
                    target.OutputStream.Write(bytes, 0, bytes.Length);
                }

                target.Close();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException
                || ex is InvalidOperationException || ex is ProtocolViolationException)
            {
                response.MarkClientGone();
                try
                {
                    target.Abort();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private static bool SamePath(IReadOnlyList<string> a, IReadOnlyList<string> b)
        {
            return a.Count == b.Count && a.Zip(b, (x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase)).All(same => same);
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext received;
                try
                {
                    received = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    if (!listener.IsListening)
                    {
                        return;
                    }

                    continue;
                }

                _ = Task.Run(() => Route(received));
            }
        }

        /// <summary>
        /// Hands the request to the server with the longest root path it falls under; with none, answers 404.
        /// </summary>
        private void Route(HttpListenerContext received)
        {
            string[] raw = received.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> segments = raw.Select(Uri.UnescapeDataString).ToList();

            HttpCwsServer target = null;
            lock (servers)
            {
                foreach (HttpCwsServer server in servers)
                {
                    IReadOnlyList<string> root = server.BaseSegments;
                    if (root.Count <= segments.Count
                        && SamePath(root, segments.Take(root.Count).ToList())
                        && (target == null || root.Count > target.BaseSegments.Count))
                    {
                        target = server;
                    }
                }
            }

            if (target != null)
            {
                target.Serve(received, segments.Skip(target.BaseSegments.Count).ToList());
                return;
            }

            HttpCwsResponse notFound = new HttpCwsResponse
            {
                StatusCode = 404,
                StatusDescription = "Not Found",
                ContentType = "text/plain"
            };
            notFound.Write("Not Found", false);
            Send(received, notFound);
        }
    }
}
