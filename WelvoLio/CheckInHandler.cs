/*
 * Answers a check-in request by asking the server to check in the driver's licence key together
 * with the hardware ID and product ID, then writing a JSON envelope; every branch replies with
 * HTTP 200, so the outcome travels only in the JSON status fields.
 */
using System;
using Newtonsoft.Json;

namespace WelvoLio
{
	internal sealed class CheckInHandler : DriverHttpHandler
	{
		internal CheckInHandler(IWelvoLio driver, Licence licence, string route, string description, CwsServerHost server)
			: base(driver, licence, route, description, server, null)
		{
		}
		protected override void HandleMainMethod()
		{
			var checkIn = new UpdateResult();
			// A null settings object and a null key both fall to the else branch, which reports
			// Failed with empty data and never contacts the server.
			if (GetDriver().BaseDriverSettings?.LicenceKey != null)
			{
				// Try to checkin using our license key
				var result = GetServer().CheckIn(!GetServer().Pset, GetDriver().BaseDriverSettings.LicenceKey, GetServer().GetHardwareID(), GetDriver().ProductId).Result;

				if (result)
				{
					checkIn.Status = ResponseStatus.Success;
					checkIn.Data = "";
				}
				else
				{
					checkIn.Status = ResponseStatus.Failed;
					checkIn.Data = StringDecryptor.Decrypt("mc0/0KquAF6byyiVkqwJF7GECMe97SQdoc0q1LCkChD1wjPH5KAKDLCENduiog==");
				}
				GetResponse().StatusCode = 200;
				GetResponse().ContentType = "application/json";
				// The outer envelope is Success whenever a key exists; the check-in outcome itself
				// sits in the nested UpdateResult, so clients must read Data.Status.
				var licenceResponse = new JsonResponse()
				{
					Status = ResponseStatus.Success,
					Data = checkIn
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
