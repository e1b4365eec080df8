/*
 * Answers Get with a JSend success envelope holding a summary of the loaded products and the
 * platform name, and rejects Post with a fail envelope. On Crestron Home the platform info is
 * refreshed first. LCCoreResponse reads DorriDex only when it is serialized, so the written values
 * are read after that refresh.
 */
using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// Core Controller Web Api Base Handler
    /// </summary>
    /// 

    internal class CoreApiBaseHandler : BaseCoreRequestHandler
    {
        private string RootPath; 

        public CoreApiBaseHandler(string cwspath, string cwshint, Controller controller) :
            base(cwspath, cwshint, controller)
        {

            this.RootPath = cwspath;
        }

        protected override void Get()
        {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            // The object holds no data of its own; its values are read from DorriDex while Write
            // serializes it.
            LCCoreResponse response = new LCCoreResponse();
            if (DorriDex.Platform == "CrestronHome")
            {
                DorriDex.UpdateCHInfo();
            }

            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = response }, Formatting.Indented), true);
        }

        protected override void Post()
        {
            HandleFail("Post not supported for this endpoint ");
        }

        protected void HandleFail(string customMessage)
        {
            Response.Clear();
            Response.ClearHeaders();
            // Fail replies keep HTTP 200 and clear prior headers and output before writing.
            Response.StatusCode = 200;

            Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.fail, Message = customMessage }, Formatting.Indented),true);
        }

        protected void HandleApiError(int statuscode, string status, string errorMessage)
        {
            Response.Clear();
            Response.ClearHeaders();
            // Error replies carry the caller's status code and description together with the JSend
            // error status.
            Response.StatusCode = statuscode;
            Response.StatusDescription = status;

            Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.error, Message = errorMessage }, Formatting.Indented),true);
        }
    }
}
