/*
 * Describes one registered route for the API root listing and builds its full href and its root
 * branch from the controller's BaseUrlIp.
 */
using Newtonsoft.Json;
using System.Linq;

namespace WelvoLio
{

    class RestResource
    {

        internal RestResource(Controller controller, string path, string hint)
        {
            Hint = hint;
            cwsPath = path;
            Cwscontroller = controller;
        }

        [JsonProperty("href")]
        public string Uri
        {
            get
            {
                return $"{Cwscontroller.BaseUrlIp}{cwsPath}";

            }
        }

        [JsonProperty("Path")]
        public string cwsPath { get; set; }

        [JsonIgnore]
        internal Controller Cwscontroller { get; set; }

        [JsonProperty("hint")]
        public string Hint { get; set; }

        [JsonProperty("RootBranch")]
        public string Root
        {
            get
            {
                // Root keeps only the text before the first slash. The path api/rooms gives
                // BaseUrlIp plus api, while a path that starts with a slash or has no slash gives
                // BaseUrlIp alone.
                return cwsPath.Contains("/") ?
                    $"{Cwscontroller.BaseUrlIp}{cwsPath.Substring(0, cwsPath.IndexOf("/"))}"
                    : $"{Cwscontroller.BaseUrlIp}";
            }
        }
    }
}
