/*
 * Serves GET requests for one room and returns that room's _instances as a JSend success body. The
 * room is matched by comparing each room's RegistryId as text with the route value named data.
 * Missing route data, or no matching room, gives a 404 fail body.
 */
using System.Linq;

using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.WebScripting;

using static WelvoLio.DorriDex;

using Newtonsoft.Json;

namespace WelvoLio.API;


internal class RoomDetailApiBaseHandler : BaseCoreRequestHandler
{
    public RoomDetailApiBaseHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null)
        : base(cwspath, cwshelp, controller, authenticationPolicy)
    {
    }

    protected override void Get()
    {
        Response.ContentType = "application/json";

        Room desiredRoom = null;

        if (Request.RouteData != null)
        {
            Response.StatusCode = 200;
            var roomId = Request.RouteData.Values["data"].ToString();

            // This is an exact string comparison against RegistryId.ToString(), so the route value
            // must match that text form character for character.
            desiredRoom = DorriDex.SystemLocations.Rooms.FirstOrDefault(x => x.RegistryId.ToString() == roomId);
        }

        if (desiredRoom == null)
        {
            Response.StatusCode = 404;

            Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse
            {
                Status = Apistatus.fail,
                Message = "Room not found"
            }, Formatting.Indented), true);
            return;
        }



        Response.Write(JsonConvert.SerializeObject(new JsendResponse
        {
            Status = Apistatus.success,
            Data = desiredRoom?._instances
        }, Formatting.Indented), true);
    }

}
