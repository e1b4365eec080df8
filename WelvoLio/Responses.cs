using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelvoLio
{
    /// <summary>
    /// The outcome carried in every driver web API envelope.
    /// </summary>
    public enum ResponseStatus
    {
        Success,
        Failed,
        Failure,
        Info,
        Error,
        Invalid
    }

    /// <summary>
    /// Represents a JSON response with a status and a message.
    /// </summary>
    internal sealed class StatusMessageResponse
    {
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("status")]
        public ResponseStatus Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Represents the result of a licence check-in.
    /// </summary>
    internal sealed class UpdateResult
    {
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("status")]
        public ResponseStatus Status { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
