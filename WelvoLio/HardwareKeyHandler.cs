/*
 * Replies to the main request method with the server's hardware ID, wrapped in HardwareKeyJson
 * inside a Success envelope with HTTP 200; the alternate method is left to the base handler.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace WelvoLio
{
	internal sealed class HardwareKeyHandler : DriverHttpHandler
	{
		internal HardwareKeyHandler(IWelvoLio driver, Licence licence, string route, string description, CwsServerHost server)
			: base(driver, licence, route, description, server, null)
		{
		}
		protected override void HandleMainMethod()
		{
			this.WriteHardwareKey();
		}

		private void WriteHardwareKey()
		{
			GetResponse().StatusCode = 200;
			GetResponse().ContentType = "application/json";

			var hardwareKeyResponse = new JsonResponse()
			{
				Status = ResponseStatus.Success,
				Data = new HardwareKeyJson(GetServer().GetHardwareID())
			};

			GetResponse().Write(JsonConvert.SerializeObject(hardwareKeyResponse, Formatting.Indented), true);
		}
	}
}
