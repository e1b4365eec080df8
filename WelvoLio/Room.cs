/*
 * Data model of a room from the location list, plus a list of driver instances that
 * RoomsApiBaseHandler fills on each request.
 */
using static WelvoLio.DorriDex;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WelvoLio
{
    public class Room
    {
        public int RegistryId { get; set; }
        public string Name { get; set; }
        public int ParentLocationId { get; set; }
        public List<int> ContainedRegistryIds { get; set; }
        //Include LogicCore Instances to Return in get
        public List<LCdriver> _instances = new List<LCdriver>();

    }   
}
