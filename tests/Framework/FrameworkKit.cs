using System;
using System.IO;
using System.Net.Http;
using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json.Linq;
using VELRAZO;
using WelvoLio;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// A panel driver made as the host makes it (own settings folder), with a spare web server for handlers
    /// the tests build themselves; both end with the scope.
    /// </summary>
    internal sealed class DriverScope : IDisposable
    {
        private CwsServerHost _host;

        public DriverScope()
        {
            TestEnvironment.NewSettingsFolder();
            Driver = new ZALNONEX();
            Driver.Initialize();
        }

        public ZALNONEX Driver { get; }

        public CwsServerHost Host => _host ??= new CwsServerHost("fwtests/" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            _host?.Stop();
            Driver.Dispose();
        }
    }

    internal static class Kit
    {
        public static string MainMethod => StringDecryptor.Decrypt("kuEI");

        public static string AltMethod => StringDecryptor.Decrypt("hesP4Q==");

        public static string ThirdMethod => StringDecryptor.Decrypt("heUI9ow=");

        /// <summary>
        /// The code's error page text (CwsHandlerBase.SendErrorPage).
        /// </summary>
        public static string ErrorPage(int code, string description, string error) =>
            string.Format(StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKM+chDmR1yfxqPwglKXAt0fZ+9eV0/Kgjmgiicna53/n6N1RlRTz6hmV"), code, description, error);

        /// <summary>
        /// Hands a matched request (RouteData set) to the handler and gives back its response.
        /// </summary>
        public static HttpCwsResponse Call(IHttpCwsHandler handler, string method, string path = "/", string body = "")
        {
            var context = new HttpCwsContext(new HttpCwsRequest(method, path, body) { RouteData = new HttpCwsRouteData() }, new HttpCwsResponse());
            handler.ProcessRequest(context);
            return context.Response;
        }

        public static (int Status, string Body) Send(string method, string url)
        {
            using (var response = TestEnvironment.Http.Send(new HttpRequestMessage(new HttpMethod(method), url)))
                return ((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public static JToken Data(string body, string status = "Success")
        {
            var json = JObject.Parse(body);
            Assert.Equal(status, (string)json["status"]);
            return json["data"];
        }

        /// <summary>
        /// What the action printed on the console.
        /// </summary>
        public static string Printed(Action action)
        {
            var previous = Console.Out;
            var text = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(text));
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }

            return text.ToString();
        }
    }
}
