/*
 * Answers Get with the version of the running assembly inside a JSend success envelope, as an
 * object with a single version field.
 */
using System;
using Crestron.SimplSharp.Reflection;

using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;

namespace WelvoLio {
    /// <summary>
    /// Version Web Api Base Handler
    /// </summary>
    /// 

    internal class VersionApiBaseHandler : BaseCoreRequestHandler {
        public VersionApiBaseHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null) :
            base(cwspath, cwshelp, controller, authenticationPolicy) {
        }

        protected override void Get() {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            // Taken from the name of the executing assembly, the one holding this handler, and
            // turned into its dotted string form.
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = new { version = version } }, Formatting.Indented), true);
        }
    }
}
