using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.WebScripting;
using WelvoLio.Auth;
using Newtonsoft.Json;
using System;
using System.Threading;

namespace WelvoLio
{
    /// <summary>
    /// Represents the base class for handling HTTP requests and generating HTTP responses.
    /// </summary>
    internal abstract class CwsHandlerBase : IHttpCwsHandler
    {
        #region Fields

        /// <summary>
        /// Contains a list of all implemented HTTP pages and descriptions.
        /// </summary>
        internal static LinkCollection Registry;

        /// <summary>
        /// Represents the security configuration for an HTTP server.
        /// </summary>
        private readonly AccessOptions security;

        /// <summary>
        /// The private field that stores the context of the HTTP request being served on the current call chain
        /// (one handler serves concurrent requests to its route).
        /// </summary>
        private readonly AsyncLocal<HttpCwsContext> context = new AsyncLocal<HttpCwsContext>();

        /// <summary>
        /// The description of the HTTP route.
        /// </summary>
        public string Name;

        /// <summary>
        /// The path of the HTTP route.
        /// </summary>
        public string Path;

        /// <summary>
        /// Represents the server for an HTTP server.
        /// </summary>
        private CwsServerHost server;

        /// <summary>
        /// Represents a private field that stores an object value.
        /// </summary>
        private object state;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CwsHandlerBase"/> class.
        /// </summary>
        /// <param name="route">The route for the HTTP server.</param>
        /// <param name="description">The description for the HTTP server.</param>
        /// <param name="server">The HTTP CWS server.</param>
        /// <param name="sec">The optional security options.</param>
        internal CwsHandlerBase(string route, string description, CwsServerHost server, AccessOptions sec = null)
        {
            Path = route;
            Name = description;
            SetServer(server);
            security = sec;
            if (Registry == null)
            {
                Registry = new LinkCollection();
            }

            Registry.AddLink(new Link(GetServer(), Path, Name));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the server that hosts this handler.
        /// </summary>
        /// <returns>The server that hosts this handler.</returns>
        internal CwsServerHost GetServer() => server;

        /// <summary>
        /// Sets the server that hosts this handler.
        /// </summary>
        /// <param name="server">The value to set.</param>
        internal void SetServer(CwsServerHost server) => this.server = server;

        /// <summary>
        /// Returns the response from the HTTP CWS context.
        /// </summary>
        /// <returns>The HttpCwsResponse object representing the response from the HTTP CWS context.</returns>
        public HttpCwsResponse GetResponse()
        {
            return context.Value.Response;
        }

        /// <summary>
        /// Retrieves the stored state.
        /// </summary>
        /// <returns>The stored state.</returns>
        public object GetState() => state;

        /// <summary>
        /// Sets the stored state.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetState(object value)
        {
            state = value;
        }

        /// <summary>
        /// Returns the HTTP request associated with the current CWS context.
        /// </summary>
        /// <returns>The HTTP request associated with the current CWS context.</returns>
        public HttpCwsRequest GetRequest()
        {
            return context.Value.Request;
        }

        /// <summary>
        /// Processes the HTTP request and generates an HTTP response.
        /// </summary>
        /// <param name="context">The HTTP CWS context.</param>
        public virtual void ProcessRequest(HttpCwsContext context)
        {
            try
            {
                if (context.Response.Headers[StringDecryptor.Decrypt("lMc/0Lc=")] == null)
                {
                    context.Response.Headers.Add(StringDecryptor.Decrypt("lMc/0Lc="), StringDecryptor.Decrypt("/w=="));
                }

                this.context.Value = context;
                string method = this.context.Value.Request.HttpMethod;
                if (method == StringDecryptor.Decrypt("kuEI"))
                {
                    try
                    {
                        if (security != null && security.GetMainAccessRequired())
                        {
                            if (!Authorize(context))
                            {
                                return;
                            }
                        }

                        HandleMainMethod();
                    }
                    catch (Exception e)
                    {
                        if (e is NotImplementedException)
                        {
                            SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                        }
                        else
                        {
                            HandleException(e);
                        }
                    }
                }
                else if (method == StringDecryptor.Decrypt("hesP4Q=="))
                {
                    try
                    {
                        if (security != null && security.GetAltAccessRequired())
                        {
                            if (!Authorize(context))
                            {
                                return;
                            }
                        }

                        HandleAltMethod();
                    }
                    catch (Exception e)
                    {
                        if (e is NotImplementedException)
                        {
                            SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                        }
                        else
                        {
                            HandleException(e);
                        }
                    }
                }
                else if (method == StringDecryptor.Decrypt("FA=="))
                {
                    if (security != null && security.GetInlineAccessRequired())
                    {
                        if (!Authorize(context))
                        {
                            return;
                        }
                    }

                    context.Response.StatusCode = 200;
                    context.Response.Headers.Add(StringDecryptor.Decrypt("lMc/0Lc="), StringDecryptor.Decrypt("kuEImeSFID+RiHzli54xUvX0CeHo7SE7meEI8OjtJjGb6hn2kOFFMYXwFfqKnklegfYd9oHhRS6U8B/9"));
                    context.Response.Headers.Add(StringDecryptor.Decrypt("lMc/0Le+SD26yijHq6FIP7nIM8LphQAfscEuxg=="), StringDecryptor.Decrypt("EA=="));
                    context.Response.Headers.Add(StringDecryptor.Decrypt("lMc/0KRWSj297Q=="), StringDecryptor.Decrypt("mcZl+iLV"));
                    context.Response.Headers.Add(StringDecryptor.Decrypt("vss31tuvRDO6gy3b3+sdO7X2D/7o6z88"), StringDecryptor.Decrypt("45Rs"));
                    context.Response.Write(string.Empty, true);
                }
                else if (method == StringDecryptor.Decrypt("hfEI"))
                {
                    try
                    {
                        if (security != null && security.GetSecondAccessRequired())
                        {
                            if (!Authorize(context))
                            {
                                return;
                            }
                        }

                        HandleSecondMethod();
                    }
                    catch (Exception e)
                    {
                        if (e is NotImplementedException)
                        {
                            SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                        }
                        else
                        {
                            HandleException(e);
                        }
                    }
                }
                else if (method == StringDecryptor.Decrypt("heUI9ow="))
                {
                    try
                    {
                        if (security != null && security.GetThirdAccessRequired())
                        {
                            if (!Authorize(context))
                            {
                                return;
                            }
                        }

                        HandleThirdMethod();
                    }
                    catch (Exception e)
                    {
                        if (e is NotImplementedException)
                        {
                            SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                        }
                        else
                        {
                            HandleException(e);
                        }
                    }
                }
                else if (method == StringDecryptor.Decrypt("keEQ8JCI"))
                {
                    try
                    {
                        if (security != null && security.GetFourthAccessRequired())
                        {
                            if (!Authorize(context))
                            {
                                return;
                            }
                        }

                        HandleFourthMethod();
                    }
                    catch (Exception e)
                    {
                        if (e is NotImplementedException)
                        {
                            SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                        }
                        else
                        {
                            HandleException(e);
                        }
                    }
                }
                else
                {
                    SendError(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"));
                }

                if (GetResponse().IsClientConnected)
                {
                    GetResponse().Write(string.Empty, true);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Verifies the authentication credentials provided in the request headers.
        /// </summary>
        /// <param name="context">The HTTP CWS context.</param>
        /// <returns>True if the authentication credentials are valid; otherwise, false.</returns>
        private bool Authorize(HttpCwsContext context)
        {
            string token = context.Request.Headers[StringDecryptor.Decrypt("kMUq5LCPMy6g11/Zpw==")]?.Trim();
            Crestron.SimplSharp.CrestronConsole.PrintLine(StringDecryptor.Decrypt("lNEo3au/DAS00DXaqu0NG7TAOcfkuwQSoMFmlQ==") + (string.IsNullOrEmpty(token) ? string.Empty : "***"));
            if (string.IsNullOrWhiteSpace(token) || !TokenHandler.VerifyToken(token))
            {
                context.Response.StatusCode = 401;
                context.Response.Write(string.Empty, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an internal server error response for the given exception.
        /// </summary>
        /// <param name="ex">The exception that occurred.</param>
        protected void HandleException(Exception ex)
        {
            SendErrorPage(500, StringDecryptor.Decrypt("mMst1eArHD+c8Q=="), ex.Message);
        }

        /// <summary>
        /// Returns an error response with the specified status code and description.
        /// </summary>
        /// <param name="statusCode">The status code to be returned in the response.</param>
        /// <param name="statusDescription">The description of the status code.</param>
        protected void SendError(int statusCode, string statusDescription)
        {
            SendErrorPage(statusCode, statusDescription, string.Empty);
        }

        /// <summary>
        /// Returns an error response with the specified status code, description and message.
        /// </summary>
        /// <param name="statusCode">The status code to be returned in the response.</param>
        /// <param name="statusDescription">The description of the status code.</param>
        /// <param name="error">The message to be included in the response body.</param>
        protected void SendErrorDetails(int statusCode, string statusDescription, string error)
        {
            SendErrorPage(statusCode, statusDescription, error);
        }

        /// <summary>
        /// Returns an internal server error response with the exception message and stack trace.
        /// </summary>
        /// <param name="ex">The exception to handle.</param>
        protected void SendExceptionDetails(Exception ex)
        {
            SendErrorPage(500, ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// Writes an error response with the specified status code, status description, and error message.
        /// </summary>
        /// <param name="statusCode">The status code of the response.</param>
        /// <param name="statusDescription">The description of the status code.</param>
        /// <param name="error">The error message.</param>
        protected virtual void SendErrorPage(int statusCode, string statusDescription, string error)
        {
            this.GetResponse().Clear();
            this.GetResponse().ClearHeaders();
            this.GetResponse().StatusCode = statusCode;
            this.GetResponse().StatusDescription = statusDescription;
            string body = string.Format(StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKM+chDmR1yfxqPwglKXAt0fZ+9eV0/Kgjmgiicna53/n6N1RlRTz6hmV"), statusCode, statusDescription, error);
            this.GetResponse().Write(body, true);
        }

        /// <summary>
        /// Clears the current response, clears all headers, sets the status code to 405
        /// and writes an error page.
        /// </summary>
        /// <remarks>
        /// This method is used when a request is made to a route that does not support the requested HTTP method.
        /// </remarks>
        protected virtual void SendMethodNotAllowed()
        {
            GetResponse().Clear();
            GetResponse().ClearHeaders();
            GetResponse().StatusCode = 405;
            GetResponse().StatusDescription = StringDecryptor.Decrypt("mMEo3aupRTC60Hz0qKEKCbDA");
            string text = string.Format(StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKM+chDmR1yfxqPwglLDuyCq5UA=="), 405, StringDecryptor.Decrypt("mMEo3aupRTC60Hz0qKEKCbDA"), string.Empty);
            GetResponse().Write(text, true);
        }

        /// <summary>
        /// Handles the main HTTP method of the route.
        /// </summary>
        protected virtual void HandleMainMethod()
        {
            SendMethodNotAllowed();
        }

        /// <summary>
        /// Handles the alternative HTTP method of the route.
        /// </summary>
        protected virtual void HandleAltMethod()
        {
            SendMethodNotAllowed();
        }

        /// <summary>
        /// Handles the second HTTP method of the route.
        /// </summary>
        protected virtual void HandleSecondMethod()
        {
            SendMethodNotAllowed();
        }

        /// <summary>
        /// Handles the third HTTP method of the route.
        /// </summary>
        protected virtual void HandleThirdMethod()
        {
            SendMethodNotAllowed();
        }

        /// <summary>
        /// Handles the fourth HTTP method of the route.
        /// </summary>
        protected virtual void HandleFourthMethod()
        {
            SendMethodNotAllowed();
        }

        #endregion Methods
    }
}
