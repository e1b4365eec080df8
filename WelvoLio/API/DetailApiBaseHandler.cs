/*
 * Serves GET requests that look up one driver instance, or else all instances of one product, by
 * the route value named data. It writes the match as an indented JSend success body. The value is
 * first tried as an instance ID across every product's instances, and only if no instance matches
 * is it tried as a product ID. When the platform is CrestronHome, DorriDex.UpdateCHInfo runs
 * before either lookup. A request without route data, or one where neither lookup finds anything,
 * ends with a 404 fail body.
 */
using System.Collections.Generic;
using System.Linq;

using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.WebScripting;

using static WelvoLio.DorriDex;

using Newtonsoft.Json;

namespace WelvoLio.API;


internal class DetailApiBaseHandler : BaseCoreRequestHandler
{
    public DetailApiBaseHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null)
        : base(cwspath, cwshelp, controller, authenticationPolicy)
    {
    }

    protected override void Get()
    {
        Response.ContentType = "application/json";

        LCdriver desiredInstance = null;
        IEnumerable<LCdriver> productInstances = null;
        var productList = DorriDex.products?.Values.ToList();

        if (DorriDex.Platform == "CrestronHome")
            DorriDex.UpdateCHInfo();

        if (Request.RouteData != null)
        {
            Response.StatusCode = 200;
            var instanceId = Request.RouteData.Values["data"].ToString();

            // The outer search finds the first product that owns an instance with this ID, and the
            // inner search picks that same instance out of it. A null product list or a null
            // Instances collection leaves desiredInstance null.
            desiredInstance = productList?
                .FirstOrDefault(x =>
                    x.Instances?.Values.FirstOrDefault(y => y.InstanceID == instanceId) != null)?.Instances?.Values
                .FirstOrDefault(x => x.InstanceID == instanceId);
        }


        if (Request.RouteData != null && desiredInstance == null)
        {
            Response.StatusCode = 200;
            var productId = Request.RouteData.Values["data"].ToString();

            // Where returns a sequence rather than null, so a matching product gives a success
            // body even when no instance passes the filter. Only a missing product or null
            // Instances leads to the 404.
            productInstances = productList?.FirstOrDefault(x => x.ProductId == productId)?.Instances?.Values
                .Where(x => x.ProductId == productId);
        }

        if (desiredInstance != null)
        {
            Response.Write(JsonConvert.SerializeObject(new JsendResponse
            {
                Status = Apistatus.success,
                Data = desiredInstance
            }, Formatting.Indented), true);
            return;
        }



        if (productInstances != null)
        {
            Response.Write(JsonConvert.SerializeObject(new JsendResponse
            {
                Status = Apistatus.success,
                Data = productInstances
            }, Formatting.Indented), true);
            return;
        }


        Response.StatusCode = 404;
        Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse
        {
            Status = Apistatus.fail,
            Message = "Room or Product not found"
        }, Formatting.Indented), true);
    }

}
