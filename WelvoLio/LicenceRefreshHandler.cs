/*
 * Handles the alternate request method only: with a licence key set it asks the server for a
 * refresh result, passing true, and returns it as Data in a Success envelope; without settings or
 * a key it returns Failed with empty data.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace WelvoLio
{
	internal sealed class LicenceRefreshHandler : DriverHttpHandler
	{
		internal LicenceRefreshHandler(IWelvoLio driver, Licence licence, string route, string description, CwsServerHost server)
			: base(driver, licence, route, description, server, null)
		{
		}
		protected override void HandleAltMethod()
		{
			if (GetDriver().BaseDriverSettings?.LicenceKey != null)
			{
				// Reading Result waits for the server call to finish before any response is
				// written.
				var rc = this.GetServer().__n05246845edeb07c738295a68(true).Result;

				GetResponse().StatusCode = 200;
				GetResponse().ContentType = "application/json";
				var licenceResponse = new JsonResponse()
				{
					Status = ResponseStatus.Success,
					Data = rc
				};

				GetResponse().Write(JsonConvert.SerializeObject(licenceResponse, Formatting.Indented), true);
			}
			else
			{
				GetResponse().StatusCode = 200;
				GetResponse().ContentType = "application/json";
				var licenceResponse = new JsonResponse()
				{
					Status = ResponseStatus.Failed,
					Data = ""
				};

				GetResponse().Write(JsonConvert.SerializeObject(licenceResponse, Formatting.Indented), true);
			}
		}
	}
}
