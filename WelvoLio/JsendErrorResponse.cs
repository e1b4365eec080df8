/*
 * JSend failure envelope; the internal Status still serializes, as an enum name, through
 * JsonProperty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelvoLio
{
    class JsendErrorResponse
    {
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal Apistatus Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
