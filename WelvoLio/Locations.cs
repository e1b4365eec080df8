/*
 * Data model for a set of locations, mapping the JSON keys $id, $type and Locations onto Id, Type
 * and Rooms.
 */
using static WelvoLio.DorriDex;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelvoLio
{
    public class Locations
    {
        [JsonProperty("$id")]
        public string Id { get; set; }

        [JsonProperty("$type")]
        public string Type { get; set; }

        [JsonProperty("Locations")]
        public List<Room> Rooms { get; set; }

        public int SchemaVersion { get; set; }
    }
}
