// Stand-in for the intrusion-alarm panel library (InnerRangeHardware): the panel's data file. The panel is held
// in memory, loaded from a JSON data file: address, users (name, password, PIN, optional area ids), areas (id,
// name, reporting id, state flags) and activity lines (area id, message).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace InnerRangeHardware
{
    internal class PanelData
    {
        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("users")]
        public List<PanelUser> Users { get; set; }

        [JsonProperty("areas")]
        public List<PanelArea> Areas { get; set; }

        [JsonProperty("activity")]
        public List<PanelActivity> Activity { get; set; }

        /// <summary>
        /// Reads and parses the file. A file being written (empty, cut short, locked) is read again a few times;
        /// after the last try the error is thrown.
        /// </summary>
        public static PanelData Read(string path, int attempts = 10, int retryDelayMs = 50)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    PanelData data = JsonConvert.DeserializeObject<PanelData>(File.ReadAllText(path));

                    if (data == null)
                        throw new InvalidDataException("The panel data file " + path + " is empty.");

                    data.Users = data.Users ?? new List<PanelUser>();
                    data.Areas = data.Areas ?? new List<PanelArea>();
                    data.Activity = data.Activity ?? new List<PanelActivity>();

                    return data;
                }
                catch (Exception ex) when (attempt < attempts && !(ex is FileNotFoundException) && !(ex is DirectoryNotFoundException)
                                           && (ex is IOException || ex is JsonException || ex is UnauthorizedAccessException))
                {
                    Thread.Sleep(retryDelayMs);
                }
            }
        }
    }

    internal class PanelUser
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("pin")]
        public string Pin { get; set; }

        /// <summary>Area ids this user may operate; none listed means every area.</summary>
        [JsonProperty("areas")]
        public List<string> Areas { get; set; }

        public bool MayOperate(string areaId)
        {
            return Areas == null || Areas.Count == 0 || Areas.Contains(areaId);
        }
    }

    internal class PanelArea
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("reportingId")]
        public int ReportingId { get; set; }

        /// <summary>AreaPublicState flags as a number.</summary>
        [JsonProperty("state")]
        public int State { get; set; }
    }

    internal class PanelActivity
    {
        [JsonProperty("areaId")]
        public string AreaId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
