/*
 * Base class for the web-scripting route handlers. It records each route in a shared resource
 * list, dispatches each request by HTTP method to an overridable handler, enforces token checks
 * per method, and turns failures into HTML error pages. ProcessRequest must store the request
 * context before Request or Response are read, because both properties resolve through it.
 * Subclasses override Get, Post, Put, Patch or Delete, and any method they leave alone answers 405
 * through HandleNotSupported. A set AuthenticationPolicy flag makes that method first pass
 * ValidateAuthentication, which checks the X-WELROFEN-Authorization header against TokenHandler.
 */
using System;
using System.Threading;

using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.WebScripting;

using WelvoLio.Auth;

namespace WelvoLio
{
    abstract class BaseCoreRequestHandler : IHttpCwsHandler
    {
        /// <summary>
        /// Shared by all handler instances and created by the first constructor; ApiRootHandler
        /// reads it to list the routes.
        /// </summary>
        internal static Resources routes;
        /// <summary>
        /// Null means no method requires a token.
        /// </summary>
        private readonly AuthenticationPolicy _authenticationPolicy;
        // The request being served on the current call chain: one handler serves concurrent requests to its route.
        readonly AsyncLocal<HttpCwsContext> _context = new AsyncLocal<HttpCwsContext>();
        internal Controller CwsController { get; set; }
        /// <summary>
        /// Reads the response from the context stored by ProcessRequest, so it works only after
        /// that context is set on the current call chain.
        /// </summary>
        public HttpCwsResponse Response
        {
            get
            {
                return _context.Value.Response;
            }
        }
        public object Name { get; set; }
        public HttpCwsRequest Request
        {
            get
            {
                return _context.Value.Request;
            }

        }
        public string Hint;
        public string Path;

        /// <summary>
        /// Each construction appends a RestResource for this path, so building the same route twice
        /// lists it twice.
        /// </summary>
        internal BaseCoreRequestHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null)
        {
            Path = cwspath;
            Hint = cwshelp;
            CwsController = controller;
            _authenticationPolicy = authenticationPolicy;

            if (routes == null)
                routes = new Resources();
            routes.Add(new RestResource(CwsController, Path, Hint));

        }
        public virtual void ProcessRequest(HttpCwsContext context)
        {
            try
            {
                // The wildcard CORS origin is added only if absent, so a value set earlier is
                // kept.
                if (context.Response.Headers["Access-Control-Allow-Origin"] == null)

                {
                    context.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                }

                // Stored before dispatch so that Request, Response and the Error helpers all refer
                // to this request.
                _context.Value = context;
                switch (_context.Value.Request.HttpMethod)
                {
                    case "GET":
                        try
                        {
                            // The token check runs only when a policy exists and its Get flag is
                            // set. A rejected request already has its 401 written, so the method
                            // returns and skips the trailing write.
                            if (_authenticationPolicy != null && _authenticationPolicy.Get)
                            {
                                if (!ValidateAuthentication(context))
                                {
                                    return;
                                }
                            }
                            Get();

                        }
                        catch (Exception ex)
                        {
                            // A handler that throws NotImplementedException is reported as 405.
                            // Any other exception becomes a 500 page carrying the exception
                            // message.
                            if (ex is System.NotImplementedException)
                                Error(405, "Method not allowed");
                            else
                                Error(ex);
                        }

                        break;
                    case "POST":

                        try
                        {
                            if (_authenticationPolicy != null && _authenticationPolicy.Post)
                            {
                                if (!ValidateAuthentication(context))
                                {
                                    return;
                                }
                            }
                            Post();

                        }
                        catch (Exception ex)
                        {
                            if (ex is System.NotImplementedException)
                                Error(405, "Method not allowed");
                            else
                                Error(ex);
                        }

                        break;
                    // Preflight answers list the allowed methods and headers, including the custom
                    // token header, and never call a handler override.
                    case "OPTIONS":
                        if (_authenticationPolicy != null && _authenticationPolicy.Options)
                        {
                            if (!ValidateAuthentication(context))
                            {
                                return;
                            }
                        }


                        context.Response.StatusCode = 200;
                        context.Response.Headers.Add("Access-Control-Allow-Methods",
                            "GET, HEAD, POST, PUT, DELETE, CONNECT, OPTIONS, TRACE, PATCH");
                        context.Response.Headers.Add("Access-Control-Allow-Headers",
                            "headers,body,authorization,Set-Cookie,Content-Type,Access-Control-Allow-Origin,Access-Control-Allow-Methods,Access-Control-Allow-Headers,X-Frame-Options,X-Content-Type-Options,X-XSS-Protection,Cache-Control,Pragma,Strict-Transport-Security,Content-Security-Policy,Date,Server, X-WELROFEN-Authorization");
                        context.Response.Headers.Add("Access-Control-Expose-Headers",
                            "headers,Set-Cookie, Content-Type, Access-Control-Allow-Origin, Access-Control-Allow-Methods, Access-Control-Allow-Headers, X-Frame-Options, X-Content-Type-Options, X-XSS-Protection, Cache-Control, Pragma, Strict-Transport-Security, Content-Security-Policy, Date, Server, X-WELROFEN-Authorization");
                        // Browsers may cache this preflight answer for 600 seconds.
                        context.Response.Headers.Add("Access-Control-Max-Age", "600");
                        context.Response.Write(String.Empty, true);
                        break;
                    case "PUT":
                        try
                        {
                            if (_authenticationPolicy != null && _authenticationPolicy.Put)
                            {
                                if (!ValidateAuthentication(context))
                                {
                                    return;
                                }
                            }
                            Put();
                        }
                        catch (Exception ex)
                        {
                            if (ex is System.NotImplementedException)
                                Error(405, "Method not allowed");
                            else
                                Error(ex);
                        }

                        break;
                    case "PATCH":
                        try
                        {
                            if (_authenticationPolicy != null && _authenticationPolicy.Patch)
                            {
                                if (!ValidateAuthentication(context))
                                {
                                    return;
                                }
                            }
                            Patch();
                        }
                        catch (Exception ex)
                        {
                            if (ex is System.NotImplementedException)
                                Error(405, "Method not allowed");
                            else
                                Error(ex);
                        }
                        break;
                    case "DELETE":
                        try
                        {
                            if (_authenticationPolicy != null && _authenticationPolicy.Delete)
                            {
                                if (!ValidateAuthentication(context))
                                {
                                    return;
                                }
                            }
                            Delete();
                        }
                        catch (Exception ex)
                        {
                            if (ex is System.NotImplementedException)
                                Error(405, "Method not allowed");
                            else
                                Error(ex);
                        }
                        break;
                    // Any other method, such as HEAD, gets 405 without reaching a handler or the
                    // token check.
                    default:
                        Error(405, "Method not allowed");
                        break;
                }

                // After a normal dispatch, one more empty write is sent if the client is still
                // connected.
                if (Response.IsClientConnected)
                    Response.Write("", true);



            }
            catch (Exception ex)
            {
                // Exceptions that no per-method catch handles, such as those from the header setup
                // or the OPTIONS branch, become a 500 page here.
                Error(ex);
            }
        }

        /// <summary>
        /// Returns true when the header holds an unexpired token known to TokenHandler. Otherwise
        /// it writes an empty 401 and returns false.
        /// </summary>
        private bool ValidateAuthentication(HttpCwsContext context)
        {
            string authHeader = context.Request.Headers["X-WELROFEN-Authorization"]?.Trim();

            // Only whether the header is present is logged, never its value.
            CrestronConsole.PrintLine("Authorization header present: " + !string.IsNullOrWhiteSpace(authHeader));

            // Reject a missing or unknown token
            if (string.IsNullOrWhiteSpace(authHeader) || !TokenHandler.VerifyToken(authHeader))
            {
                // Respond with HTTP 401 Unauthorized
                context.Response.StatusCode = 401;

                context.Response.Write(string.Empty, true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The Error overloads all forward to HandleError; an exception yields a 500 page with its
        /// message as the body.
        /// </summary>
        protected void Error(Exception e)
        {
            HandleError(500, "Server Error", e.Message);
        }

        protected void Error(int statusCode, string status)
        {
            HandleError(statusCode, status, string.Empty);
        }

        protected void Error(int statusCode, string status, string customMessage)
        {
            HandleError(statusCode, status, customMessage);
        }

        /// <summary>
        /// Unlike Error(Exception), this puts the exception message in the status description and
        /// the stack trace in the body.
        /// </summary>
        protected void HandleError(Exception e)
        {
            HandleError(500, e.Message, e.StackTrace);
        }

        protected virtual void HandleError(
            int statusCode,
            string status,
            string customMessage)
        {

            // Clearing removes earlier output and headers, including the CORS origin header added
            // in ProcessRequest, before the error page is written.
            Response.Clear();
            Response.ClearHeaders();
            Response.StatusCode = statusCode;
            Response.StatusDescription = status;

            // Example: Error(405, "Method not allowed") writes <H1>Error 405 <span>Method not
            // allowed</span></H1><pre></pre>.
            var errorText = String.Format("<H1>Error {0} <span>{1}</span></H1><pre>{2}</pre>", statusCode, status, customMessage);

            Response.Write(errorText, true);
        }

        protected virtual void HandleNotSupported()
        {
            Response.Clear();
            Response.ClearHeaders();
            Response.StatusCode = 405;
            Response.StatusDescription = "Method Not Allowed";

            var errorText = String.Format("<H1>Error {0} <span>{1}</span></H1><pre>{2}</pre>", 405, "Method Not Allowed", "HTTP Method is not supported for this route.");

            Response.Write(errorText, true);
        }

        /// <summary>
        /// These default method handlers each answer 405 unless a subclass overrides them.
        /// </summary>
        protected virtual void Get()
        {
            HandleNotSupported();
        }

        protected virtual void Post()
        {
            HandleNotSupported();
        }

        protected virtual void Put()
        {
            HandleNotSupported();
        }

        protected virtual void Patch()
        {
            HandleNotSupported();
        }
        protected virtual void Delete()
        {
            HandleNotSupported();
        }
    }
}
