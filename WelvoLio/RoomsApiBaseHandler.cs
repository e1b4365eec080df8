/*
 * Returns every room from the system locations as a JSend success envelope. Each room carries the
 * drivers whose CHRoomID equals its RegistryId.
 */
using Crestron.SimplSharp.WebScripting;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System.Collections.Generic;
using static WelvoLio.DorriDex;
using System.Linq;

namespace WelvoLio
{
    internal class RoomsApiBaseHandler : BaseCoreRequestHandler
    {
        private string _rootPath;

        public RoomsApiBaseHandler(string cwsPath, string cwsHint, Controller controller) :
            base(cwsPath, cwsHint, controller)
        {
            _rootPath = cwsPath;
        }

        protected override void Get()
        {
            // Set Response
            Response.StatusCode = 200;
            Response.ContentType = "application/json";

            List<Room> rooms = DorriDex.SystemLocations.Rooms;
            
            foreach (Room location in rooms)
            {
                // The room's list is rebuilt on each request, replacing earlier contents. For
                // RegistryId 5 with drivers in rooms 5 and 7, only the first is kept, and a room
                // with no match gets an empty list.
                location._instances = DorriDex.drivers.Select(kvp => kvp.Value).Where(driver => location.RegistryId == driver.CHRoomID).ToList();
            }

            Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = rooms }, Formatting.Indented), true);
        }
    }
}
