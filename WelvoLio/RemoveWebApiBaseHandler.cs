/*
 * Handles Post by asking DorriDex to remove the web application and reports the outcome as a JSend
 * envelope. Both outcomes use HTTP 200.
 */
using System;

using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// Remove Web Api Base Handler
    /// Forces removal of Web Application.
    /// </summary>
    /// 

    internal class RemoveWebApiBaseHandler : BaseCoreRequestHandler
    {
        public RemoveWebApiBaseHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null) :
            base(cwspath, cwshelp, controller, authenticationPolicy)
        {
        }

        protected override void Post()
        {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            try
            {
                // Any exception from the removal becomes a fail envelope carrying only its
                // message. The early return keeps the success envelope from being written after
                // it.
                DorriDex.RemoveWebapp();
            }
            catch (Exception e)
            {
                Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.fail, Data = new { error = e.Message } }, Formatting.Indented), true);
                return;
            }

            // On success Data is null, so the client learns only the status.
            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = null }, Formatting.Indented), true);
        }
    }
}
