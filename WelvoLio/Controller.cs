/*
 * Runs a web server under one base path and turns each registered handler into a route below it.
 * Requests that match no route get a JSend fail with status 404. The server is disposed when the
 * program reports Stopping. It is created and registered in the constructor, so RegisterHandler
 * can be called any time after construction.
 */
using System;

using Crestron.SimplSharp;
using Crestron.SimplSharp.WebScripting;

using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// DorriDex's own CWS server: one route per registered handler under /cws/{basePath}/.
    /// </summary>
    internal class Controller
    {
        private readonly HttpCwsServer server;

        public string BasePath { get; }

        public Controller(string basePath)
        {
            BasePath = basePath;
            server = new HttpCwsServer(basePath);

            // A failed registration is only logged; the object is still built and routes can still
            // be added.
            if (!server.Register())
                ErrorLog.Error("[LCD] DorriDex web server could not register path {0}", basePath);

            server.ReceivedRequestEvent += Server_ReceivedRequestEvent;
            // This subscription is what lets the server be disposed when the program reports
            // Stopping.
            CrestronEnvironment.ProgramStatusEventHandler += CrestronEnvironment_ProgramStatusEventHandler;

            CrestronConsole.PrintLine("DorriDex API at {0}", BaseUrlIp);
        }

        /// <summary>
        /// Address of the server's root with a trailing slash, so a route path can be appended
        /// directly, e.g. http://127.0.0.1:50080/cws/LCDCore/ + "drivers".
        /// </summary>
        public string BaseUrlIp
        {
            get
            {
                var adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
                var address = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS, adapterId);
                var port = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_PORT_NUMBER, adapterId);

                return $"http://{address}{(string.IsNullOrEmpty(port) || port == "80" ? "" : ":" + port)}/cws/{BasePath.Trim('/')}/";
            }
        }

        public void RegisterHandler(BaseCoreRequestHandler handler)
        {
            var route = new HttpCwsRoute(handler.Path)
            {
                RouteHandler = handler
            };
            server.AddRoute(route);
        }

        /// <summary>
        /// Requests that match no route arrive here and get a JSend fail with 404.
        /// </summary>
        private void Server_ReceivedRequestEvent(object sender, HttpCwsRequestEventArgs e)
        {
            // A request with RouteData matched a route and is answered by that route's handler, so
            // only unmatched requests go on.
            if (e.Context.Request.RouteData != null)
                return;

            try
            {
                e.Context.Response.StatusCode = 404;
                e.Context.Response.ContentType = "application/json";
                e.Context.Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse
                {
                    Status = Apistatus.fail,
                    Message = "No route for " + e.Context.Request.Path
                }, Formatting.Indented), true);
            }
            catch (Exception ex)
            {
                // Failures while writing the reply are logged and are not rethrown out of the
                // event.
                ErrorLog.Error("[LCD] DorriDex web server: {0}", ex.Message);
            }
        }

        private void CrestronEnvironment_ProgramStatusEventHandler(eProgramStatusEventType programEventType)
        {
            if (programEventType == eProgramStatusEventType.Stopping)
            {
                server.Dispose();
            }
        }
    }
}
