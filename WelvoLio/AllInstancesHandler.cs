/*
 * Serves a read-only JSON list of every instance across all loaded products, wrapped in a JSend
 * success envelope. Get flattens each product's Instances collection into one list of LCdriver
 * values. When running under Crestron Home it refreshes platform info, then writes the envelope.
 * Post and the helper methods answer with JSend fail or error envelopes instead.
 */
using Crestron.SimplSharp.WebScripting;
using System.Linq;
using System.Collections.Generic;
using static WelvoLio.DorriDex;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// All instances Controller Web Api Base Handler
    /// </summary>
    /// 
    internal class AllInstancesHandler : BaseCoreRequestHandler
    {
        private string RootPath; 

        public AllInstancesHandler(string cwspath, string cwshint, Controller controller) :
            base(cwspath, cwshint, controller)
        {

            this.RootPath = cwspath;
        }

        protected override void Get()
        {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            var response = new List<LCdriver>();
            // SelectMany walks every product and keeps only the Value of each entry in its
            // Instances collection, so two products holding two and three instances give a list of
            // five, in product order.
            response.AddRange(DorriDex.products?.Values.ToList()
                .SelectMany(product => product.Instances, 
                (product, instance) => instance.Value)); //LCdriver

            // The list is gathered before this refresh; the instance objects are only read again
            // when serialized below.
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
            // A fail envelope still goes out with HTTP 200, after any earlier headers and output
            // are cleared; the failure shows only in the JSend status and message.
            Response.StatusCode = 200;

            Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.fail, Message = customMessage }, Formatting.Indented), true);
        }

        protected void HandleApiError(int statuscode, string status, string errorMessage)
        {
            Response.Clear();
            Response.ClearHeaders();
            // Unlike HandleFail, the caller chooses the HTTP status code and description, and the
            // JSend status is error.
            Response.StatusCode = statuscode;
            Response.StatusDescription = status;

            Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.error, Message = errorMessage }, Formatting.Indented), true);
        }
    }
}
