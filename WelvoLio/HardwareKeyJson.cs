/*
 * Serializes the given ID string under the JSON key "macaddress"; HardwareKeyHandler passes it the
 * server's hardware ID.
 */
using Newtonsoft.Json;
namespace WelvoLio
{
	public class HardwareKeyJson
	{
		private readonly string _macAddress;

		public HardwareKeyJson(string macAddress)
		{
			_macAddress = macAddress;
		}

		[JsonProperty("macaddress")]
		public string MacAddress => _macAddress;
	}
}
