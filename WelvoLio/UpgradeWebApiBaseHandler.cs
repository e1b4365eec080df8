/*
 * Handles Post by asking DorriDex to verify the web application and answers with a JSend envelope
 * under HTTP 200.
 */
using System;

using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;

namespace WelvoLio {
    /// <summary>
    /// Upgrade Web Api Base Handler
    /// Forces Web App Upgrade.
    /// </summary>
    /// 

    internal class UpgradeWebApiBaseHandler : BaseCoreRequestHandler {
        public UpgradeWebApiBaseHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null) :
            base(cwspath, cwshelp, controller, authenticationPolicy) {
        }

        protected override void Post() {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            try {
                // An exception here becomes a fail envelope with its message, still under HTTP
                // 200, and the return stops the success reply from following it.
                DorriDex.VerifyWebapp();
            }
            catch (Exception e) {
                Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.fail, Data = new { error = e.Message } }, Formatting.Indented), true);
                return;
            }

            // Reached only when verification threw nothing; Data is null.
            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = null }, Formatting.Indented), true);
        }
    }
}
