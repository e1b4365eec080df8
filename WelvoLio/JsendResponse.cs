/*
 * JSend success envelope; Data serializes as whatever object it holds, Status as enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelvoLio
{
	class JsendResponse
	{
		[JsonProperty("status")]
		[JsonConverter(typeof(StringEnumConverter))]
		internal Apistatus Status { get; set; }

		[JsonProperty("data")]
		public object Data { get; set; }
	}
}
