/*
 * Answers GET requests with DorriDex.SystemDevices wrapped in a JSend success envelope and written
 * as indented JSON.
 */
using Crestron.SimplSharp.WebScripting;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using static WelvoLio.DorriDex;

namespace WelvoLio
{
    /// <summary>
    /// Returns DorriDex.SystemDevices as it stands, with no refresh or filtering.
    /// </summary>
    internal class DevicesApiBaseHandler : BaseCoreRequestHandler
    {
        private string _rootPath;

        public DevicesApiBaseHandler(string cwsPath, string cwsHint, Controller controller) :
            base(cwsPath, cwsHint, controller)
        {
            _rootPath = cwsPath;
        }

        protected override void Get()
        {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            // SystemDevices is read when the request arrives, so each GET reflects its current
            // contents, and the status and content type are already set before this write.
            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = DorriDex.SystemDevices }, Formatting.Indented), true);
        }
    }
}
