namespace WelvoLio
{
    /// <summary>
    /// Represents a JSON response with a status and data.
    /// </summary>
    internal sealed class JsonResponse
    {
        #region Properties

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonProperty("status")]
        internal ResponseStatus Status { get; set; }

        [Newtonsoft.Json.JsonProperty("data")]
        public object Data { get; set; }

        #endregion Properties
    }
}
