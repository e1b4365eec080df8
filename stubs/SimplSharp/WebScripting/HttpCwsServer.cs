// Stand-in for the controller SDK's web server (Crestron.SimplSharp.WebScripting.HttpCwsServer): serves
// http://127.0.0.1:<WELVOLIO_CWS_PORT>/cws/<path>/ through System.Net.HttpListener (servers with different
// paths share the port's listener, see CwsPortListener). A request matching a route goes to the route's
// handler with RouteData set; any other request raises ReceivedRequestEvent (RouteData null). Each request runs on its own task; what the handler
// wrote is sent when it ends the response or returns; an exception answers 500.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Crestron.SimplSharp.WebScripting
{
    public class HttpCwsServer : IDisposable
    {
        private readonly object sync = new object();
        private readonly List<HttpCwsRoute> routes = new List<HttpCwsRoute>();
        private readonly string[] baseSegments;
        private readonly int port;
        private bool registered;
        private bool disposed;

        public HttpCwsServer(string path)
        {
            string trimmed = (path ?? string.Empty).Trim('/');
            baseSegments = new[] { "cws" }.Concat(trimmed.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            port = SimplSharpSettings.CwsPort;
        }

        public event EventHandler<HttpCwsRequestEventArgs> ReceivedRequestEvent;

        /// <summary>
        /// The segments of this server's root path ("cws" and the path it was made with).
        /// </summary>
        internal IReadOnlyList<string> BaseSegments => baseSegments;

        /// <summary>
        /// Starts serving. False (and an error log entry) when the port cannot be served or another server
        /// already serves this path.
        /// </summary>
        public bool Register()
        {
            lock (sync)
            {
                if (disposed)
                {
                    return false;
                }

                if (registered)
                {
                    return true;
                }

                string error;
                registered = CwsPortListener.Add(port, this, out error);
                if (!registered)
                {
                    ErrorLog.Error("CWS server /{0}/ on port {1} could not start: {2}", string.Join("/", baseSegments), port, error);
                }

                return registered;
            }
        }

        public void AddRoute(HttpCwsRoute route)
        {
            if (route == null)
            {
                throw new ArgumentNullException(nameof(route));
            }

            lock (sync)
            {
                routes.Add(route);
            }
        }

        public void Dispose()
        {
            bool wasRegistered;
            lock (sync)
            {
                disposed = true;
                wasRegistered = registered;
                registered = false;
            }

            if (wasRegistered)
            {
                CwsPortListener.Remove(port, this);
            }
        }

        /// <summary>
        /// Serves one request the port's listener found below this server's root.
        /// </summary>
        internal void Serve(HttpListenerContext received, List<string> relative)
        {
            HttpCwsRequest request = new HttpCwsRequest(received.Request, Uri.UnescapeDataString(received.Request.Url.AbsolutePath));
            HttpCwsResponse response = new HttpCwsResponse();
            response.Ended += ended => CwsPortListener.Send(received, ended);
            HttpCwsContext context = new HttpCwsContext(request, response);

            try
            {
                Dispatch(context, relative);
            }
            catch (Exception ex)
            {
                ErrorLog.Error("CWS request {0} {1} failed: {2}", request.HttpMethod, request.Path, ex.Message);
                if (!response.IsEnded)
                {
                    response.Clear();
                    response.ClearHeaders();
                    response.StatusCode = 500;
                    response.StatusDescription = "Internal Server Error";
                    response.ContentType = "text/plain";
                    response.Write("Internal Server Error: " + ex.Message, true);
                }
            }
            finally
            {
                response.End();
            }
        }

        /// <summary>
        /// Hands the request to the route it matches, or raises ReceivedRequestEvent; with neither, answers 404.
        /// </summary>
        private void Dispatch(HttpCwsContext context, List<string> relative)
        {
            HttpCwsRoute matched = null;
            HttpCwsRouteData matchedData = null;
            if (relative != null)
            {
                List<HttpCwsRoute> snapshot;
                lock (sync)
                {
                    snapshot = routes.ToList();
                }

                foreach (HttpCwsRoute route in snapshot)
                {
                    HttpCwsRouteData data;
                    if (route.RouteHandler != null && route.TryMatch(relative, out data)
                        && (matched == null || route.LiteralCount > matched.LiteralCount))
                    {
                        matched = route;
                        matchedData = data;
                    }
                }
            }

            if (matched != null)
            {
                context.Request.RouteData = matchedData;
                matched.RouteHandler.ProcessRequest(context);
                return;
            }

            context.Request.RouteData = null;
            EventHandler<HttpCwsRequestEventArgs> handlers = ReceivedRequestEvent;
            if (handlers != null)
            {
                handlers(this, new HttpCwsRequestEventArgs(context));
                return;
            }

            context.Response.StatusCode = 404;
            context.Response.StatusDescription = "Not Found";
            context.Response.ContentType = "text/plain";
            context.Response.Write("Not Found", true);
        }
    }
}
