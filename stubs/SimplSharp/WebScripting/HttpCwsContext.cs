// Stand-in for the controller SDK's web server request objects (Crestron.SimplSharp.WebScripting: HttpCwsContext,
// HttpCwsRequest, HttpCwsResponse, HttpCwsRouteData, HttpCwsRequestEventArgs, IHttpCwsHandler). They do not
// depend on the network: HttpCwsServer fills them from System.Net.HttpListener, and tests may build them by hand.
// The response buffers what the handler writes; the server sends it when the handler ends the response.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Crestron.SimplSharp.WebScripting
{
    public interface IHttpCwsHandler
    {
        void ProcessRequest(HttpCwsContext context);
    }

    public class HttpCwsContext
    {
        public HttpCwsContext(HttpCwsRequest request, HttpCwsResponse response)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));
            Response = response ?? throw new ArgumentNullException(nameof(response));
        }

        public HttpCwsRequest Request { get; }

        public HttpCwsResponse Response { get; }
    }

    public class HttpCwsRequestEventArgs : EventArgs
    {
        public HttpCwsRequestEventArgs(HttpCwsContext context)
        {
            Context = context;
        }

        public HttpCwsContext Context { get; }
    }

    /// <summary>
    /// The values a route template's {name} segments took from the request path.
    /// </summary>
    public class HttpCwsRouteData
    {
        public HttpCwsRouteData()
            : this(null)
        {
        }

        public HttpCwsRouteData(IDictionary<string, object> values)
        {
            Values = values == null
                ? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        public IDictionary<string, object> Values { get; }
    }

    public class HttpCwsRequest
    {
        private readonly CrestronIO.Stream inputStream;

        /// <summary>
        /// A request built by hand (tests): the body is sent as UTF-8 (or the charset of <paramref name="contentType"/>).
        /// </summary>
        public HttpCwsRequest(string httpMethod, string path, string body = "", NameValueCollection headers = null, string contentType = null)
        {
            if (string.IsNullOrEmpty(httpMethod))
            {
                throw new ArgumentException("An HTTP method is required.", nameof(httpMethod));
            }

            HttpMethod = httpMethod;
            Path = string.IsNullOrEmpty(path) ? "/" : path;
            PhysicalPath = Path;
            Headers = headers ?? new NameValueCollection();
            if (contentType != null && Headers["Content-Type"] == null)
            {
                Headers["Content-Type"] = contentType;
            }

            ContentType = contentType ?? Headers["Content-Type"];
            ContentEncoding = EncodingOf(ContentType);
            byte[] bytes = ContentEncoding.GetBytes(body ?? string.Empty);
            ContentLength = bytes.Length;
            inputStream = new CrestronIO.Stream(new System.IO.MemoryStream(bytes, false));
        }

        /// <summary>
        /// A request built by hand (tests) whose body is read from <paramref name="body"/> as it arrives.
        /// </summary>
        public HttpCwsRequest(string httpMethod, string path, System.IO.Stream body)
            : this(httpMethod, path)
        {
            ContentLength = -1;
            inputStream = new CrestronIO.Stream(body);
        }

        /// <summary>
        /// A request received by HttpCwsServer.
        /// </summary>
        internal HttpCwsRequest(HttpListenerRequest request, string path)
        {
            HttpMethod = request.HttpMethod;
            Path = path;
            PhysicalPath = path;
            Headers = new NameValueCollection();
            Headers.Add(request.Headers);
            ContentType = request.ContentType;
            ContentEncoding = request.ContentEncoding ?? Encoding.UTF8;
            ContentLength = request.ContentLength64;
            inputStream = new CrestronIO.Stream(request.InputStream);
        }

        public Encoding ContentEncoding { get; }

        /// <summary>
        /// Length of the body in bytes; -1 when the client did not say.
        /// </summary>
        public long ContentLength { get; }

        public string ContentType { get; }

        public NameValueCollection Headers { get; }

        public string HttpMethod { get; }

        public CrestronIO.Stream InputStream => inputStream;

        /// <summary>
        /// The request's URL path, e.g. /cws/LCDCore/instances.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Where the request points on the server; the stand-in serves no files, so this is the URL path too.
        /// </summary>
        public string PhysicalPath { get; }

        /// <summary>
        /// Set when the request matched a route (values of the route's {name} segments); null otherwise.
        /// </summary>
        public HttpCwsRouteData RouteData { get; set; }

        private static Encoding EncodingOf(string contentType)
        {
            if (!string.IsNullOrEmpty(contentType))
            {
                foreach (string part in contentType.Split(';'))
                {
                    string item = part.Trim();
                    if (item.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            return Encoding.GetEncoding(item.Substring("charset=".Length).Trim('"', ' '));
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }

            return Encoding.UTF8;
        }
    }

    public class HttpCwsResponse
    {
        private readonly object sync = new object();
        private readonly StringBuilder body = new StringBuilder();
        private bool ended;
        private bool clientGone;

        public HttpCwsResponse()
        {
            Headers = new NameValueCollection();
            StatusCode = 200;
        }

        /// <summary>
        /// Raised once, when the response ends (Write with endResponse, or the server ending it after the handler).
        /// </summary>
        internal event Action<HttpCwsResponse> Ended;

        public string ContentType { get; set; }

        public NameValueCollection Headers { get; }

        public int StatusCode { get; set; }

        public string StatusDescription { get; set; }

        /// <summary>
        /// False once sending the response to the client failed.
        /// </summary>
        public bool IsClientConnected => !clientGone;

        /// <summary>
        /// The text written so far.
        /// </summary>
        public string Body
        {
            get
            {
                lock (sync)
                {
                    return body.ToString();
                }
            }
        }

        /// <summary>
        /// True once the response has ended; later writes are ignored.
        /// </summary>
        public bool IsEnded
        {
            get
            {
                lock (sync)
                {
                    return ended;
                }
            }
        }

        /// <summary>
        /// Drops the body written so far.
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                if (!ended)
                {
                    body.Clear();
                }
            }
        }

        public void ClearHeaders()
        {
            lock (sync)
            {
                if (!ended)
                {
                    Headers.Clear();
                }
            }
        }

        public void Write(string data, bool endResponse)
        {
            lock (sync)
            {
                if (ended)
                {
                    return;
                }

                body.Append(data);
            }

            if (endResponse)
            {
                End();
            }
        }

        /// <summary>
        /// Ends the response (once) and tells whoever sends it.
        /// </summary>
        internal void End()
        {
            lock (sync)
            {
                if (ended)
                {
                    return;
                }

                ended = true;
            }

            Ended?.Invoke(this);
        }

        internal void MarkClientGone()
        {
            clientGone = true;
        }
    }
}
