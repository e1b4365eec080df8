using Crestron.SimplSharp;
using Crestron.SimplSharp.WebScripting;
using System;

namespace WelvoLio
{
    /// <summary>
    /// Generic httpsCsw
    /// </summary>
    internal sealed class CwsServerHost
    {
        #region Fields

        /// <summary>
        /// HTTP CWS Server
        /// </summary>
        private readonly HttpCwsServer server;

        public string BasePath;

        private CwsHandlerBase handler;

        private CCriticalSection criticalSection = new CCriticalSection();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Generic httpsCsw
        /// </summary>
        /// <param name="basePath">The base path of the server.</param>
        public CwsServerHost(string basePath)
        {
            BasePath = basePath;
            server = new HttpCwsServer(basePath);
            server.Register();
            AddRoute(new RouteListHandler("", StringDecryptor.Decrypt("ms82wKWYHTiFyY/4hvbc0r1SACFb5SJFsEaV/Q=="), this));
            CrestronConsole.PrintLine(StringDecryptor.Decrypt("uPNN07vSDi+rlRv9t+RXVa5QR1ATiepcspvWlmObb+uu"), basePath);
            CrestronConsole.PrintLine(StringDecryptor.Decrypt("lM8x0LmGGhmlsBHsrq9XM7HQK1GTiWBVipvPlmOkau2e"), GetNetworkSummary());
            CrestronConsole.PrintLine(StringDecryptor.Decrypt("tI5405XHIj3Qwif6pq8PeodgPZ4='"), GetNetworkAddress());
            ErrorLog.Notice(StringDecryptor.Decrypt("jugf8eSOMi2IhA/Bpb8RF7vDfPaTnkU/he185qG/ExunhCeFue0="), basePath);
            server.ReceivedRequestEvent += Server_ReceivedRequestEvent;
            CrestronEnvironment.ProgramStatusEventHandler += CrestronEnvironment_ProgramStatusEventHandler;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the network settings of the server.
        /// </summary>
        /// <returns>The network settings of the server.</returns>
        public string GetNetworkSummary()
        {
            short adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
            string ipAddress = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS, adapterId);
            string ipMask = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_MASK, adapterId);
            string defaultGateway = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_ROUTER, adapterId);
            return string.Format(StringDecryptor.Decrypt("lsEzwqyICTi7t33qqvB4Q0pKhw=="), ipAddress, ipMask.Length > 0 ? StringDecryptor.Decrypt("+w==") + ipMask : "",
                            defaultGateway == StringDecryptor.Decrypt("7ZQ=") ? string.Empty : StringDecryptor.Decrypt("7w==") + defaultGateway,
                            BasePath.StartsWith(StringDecryptor.Decrypt("+g==")) ? BasePath : StringDecryptor.Decrypt("+g==") + BasePath);
        }

        /// <summary>
        /// Returns the network address of the server.
        /// </summary>
        /// <returns>The network address of the server.</returns>
        public string GetNetworkAddress()
        {
            short adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
            string hostName = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_HOSTNAME, adapterId);
            string defaultGateway = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_ROUTER, adapterId);
            string path = BasePath.StartsWith(StringDecryptor.Decrypt("+g==")) ? BasePath : StringDecryptor.Decrypt("+g==") + BasePath;
            return string.Format(StringDecryptor.Decrypt("td9p7tysIyy268P/ptUOADOi5Ge+di4QsIzCmQ=="), hostName, defaultGateway == StringDecryptor.Decrypt("7ZQ=") ? string.Empty : StringDecryptor.Decrypt("7w==") + defaultGateway, path);
        }

        /// <summary>
        /// Returns the default handler.
        /// </summary>
        /// <returns>The default handler.</returns>
        public CwsHandlerBase GetHandler() => handler;

        /// <summary>
        /// Sets the default handler.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetHandler(CwsHandlerBase value)
        {
            handler = value;
        }

        /// <summary>
        /// Adds a route to the server.
        /// </summary>
        /// <param name="route">The route to be added.</param>
        public void AddRoute(CwsHandlerBase route)
        {
            HttpCwsRoute httpRoute = new HttpCwsRoute(route.Path)
            {
                RouteHandler = route
            };
            server.AddRoute(httpRoute);
        }

        /// <summary>
        /// Handles an HTTP response with the specified status code and descriptions.
        /// </summary>
        /// <param name="context">The HTTP CWS context.</param>
        /// <param name="statusCode">The HTTP status code.</param>
        /// <param name="statusDescription">The short description of the status code.</param>
        /// <param name="error">The detailed error description.</param>
        protected void WriteErrorResponse(HttpCwsContext context, int statusCode, string statusDescription, string error)
        {
            context.Response.Clear();
            context.Response.ClearHeaders();
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
            string body = string.Format(StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKM+chDmR1yfxqPwglKXAt0fZ+9eV0/Kgjmgiicna53/n6N1RlRTz6hmV"), statusCode, statusDescription, error);
            context.Response.Write(body, true);
        }

        /// <summary>
        /// Disposes the server.
        /// </summary>
        public void Stop()
        {
            server.Dispose();
        }

        /// <summary>
        /// Handles the ReceivedRequestEvent of the server.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments containing the HTTP request.</param>
        private void Server_ReceivedRequestEvent(object sender, HttpCwsRequestEventArgs e)
        {
            try
            {
                if (e.Context.Request.RouteData == null)
                {
                    if (GetHandler() == null)
                    {
                        WriteErrorResponse(e.Context, 404, StringDecryptor.Decrypt("m8solYKiEBCx"), StringDecryptor.Decrypt("gcw5lbaoFAuw1yjQoO0XG6bLKcenqEUausEvlaqiEV6w3DXGsA=="));
                    }
                    else if (e.Context.Request.PhysicalPath != string.Format(StringDecryptor.Decrypt("iewI+IiRHk6o"), BasePath) && e.Context.Request.PhysicalPath != string.Format(StringDecryptor.Decrypt("juwh6cOA"), this.BasePath))
                    {
                        GetHandler().ProcessRequest(e.Context);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorResponse(e.Context, 500, StringDecryptor.Decrypt("mMst1eArHD+c8Nkz3k0="), string.Format(StringDecryptor.Decrypt("jsw1wKmOcifK5xnbltH0TC42Y8p7MNI/k9wLWg=="), ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Disposes the server when the program stops.
        /// </summary>
        /// <param name="programEventType">The program status event type.</param>
        private void CrestronEnvironment_ProgramStatusEventHandler(eProgramStatusEventType programEventType)
        {
            if (programEventType == eProgramStatusEventType.Stopping)
            {
                server.Dispose();
            }
        }

        #endregion Methods
    }
}
