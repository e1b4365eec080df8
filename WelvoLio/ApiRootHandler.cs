/*
 * Serves the API root: GET lists the registered REST resources whose root branch contains the
 * request path, and POST answers with a JSend fail body.
 */
using System.Linq;

using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.WebScripting;

using static WelvoLio.DorriDex;

using Newtonsoft.Json;

namespace WelvoLio
{
    internal class ApiRootHandler : BaseCoreRequestHandler
    {
        public ApiRootHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null)
            : base(cwspath, cwshelp, controller, authenticationPolicy)
        {
        }

        protected override void Get()
        {
            Response.StatusCode = 200;
            Response.ContentType = "application/json";


            var jsonResponse = JsonConvert.SerializeObject(
                new JsendResponse()
                {
                    Status = Apistatus.success,
                    Data = routes.ResourceList.Where(res => res.Root.Contains(Request.Path)).ToList()
                
                }, Formatting.Indented);

            Response.Write(jsonResponse, true);
        }

        /// <summary>
        /// Clears any partial output and headers, then sends the fail envelope with HTTP 200, so
        /// callers must read the status field rather than the HTTP code.
        /// </summary>
        protected virtual void HandleFail(string customMessage)
        {
            Response.Clear();
            Response.ClearHeaders();
            Response.StatusCode = 200;

            var jsonResponse = JsonConvert.SerializeObject(
                new JsendErrorResponse()
                {
                    Status = Apistatus.fail,
                    Message = customMessage
                },
                Formatting.Indented);

            Response.Write(jsonResponse, true);
        }

        protected override void Post()
        {
            
            HandleFail("Post not supported for this endpoint ");
        }
    }
}
