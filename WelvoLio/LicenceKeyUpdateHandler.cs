/*
 * Reads and sets the driver licence key over HTTP: the main method returns the current key, and
 * the alternate method parses a JSON body, passes the new key to the server, then reports whether
 * the driver settings now hold that key.
 */
using System;
using System.Text;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Newtonsoft.Json;

namespace WelvoLio
{
	internal sealed class LicenceKeyUpdateHandler : DriverHttpHandler
	{
		internal LicenceKeyUpdateHandler(IWelvoLio driver, Licence licence, string route, string description, CwsServerHost server, AccessOptions options = null)
			: base(driver, licence, route, description, server, options)
		{
		}
		protected override void HandleMainMethod()
		{
			this.WriteLicenceKey();
		}

		protected override void HandleAltMethod()
		{

			// With no route data the method returns without writing any response.
			if (GetRequest().RouteData != null)
			{
				try
				{
					string body;
					using (var inputStream = GetRequest().InputStream)
					{
						using (var reader = new StreamReader(inputStream, Encoding.UTF8))
						{
							body = reader.ReadToEnd();
						}
					}

					CrestronConsole.PrintLine(StringDecryptor.Decrypt("rpQh"), body.Length);

					// An empty body deserializes to null, so requestObject.LicenceKey throws
					// NullReferenceException, which the general catch turns into an error page
					// with status 200.
					var requestObject = JsonConvert.DeserializeObject<LicenceKeyJson>(body);
					GetServer().UpdateLicenceKey(requestObject.LicenceKey);
					this.WriteUpdateResult(requestObject.LicenceKey);
				}
				catch (JsonSerializationException e)
				{
					// Reached when the JSON does not fit LicenceKeyJson; this catch has to stay
					// ahead of the general Exception catch.
					SendJsonMessage(string.Format("JSON deserialization failed for {0}", e));
				}
				catch (Exception e)
				{
					SendErrorPage(200, "application/json", e.Message);
					return;
				}
			}
		}

		private void WriteLicenceKey()
		{
			GetResponse().StatusCode = 200;
			GetResponse().ContentType = "application/json";
			GetResponse().Write(
				JsonConvert.SerializeObject(
					new JsonResponse()
					{
						Status = ResponseStatus.Success,
						Data = new LicenceKeyJson()
						{
							LicenceKey = GetDriver().BaseDriverSettings.LicenceKey
						}
					}, Formatting.Indented), true);
		}

		private void WriteUpdateResult(string licenceKey)
		{
			GetResponse().StatusCode = 200;
			GetResponse().ContentType = "application/json";
			// Compares the requested key with the settings after the update: a match gives Success
			// with the key, a difference gives Invalid with empty data.
			if (licenceKey != GetDriver().BaseDriverSettings.LicenceKey)
			{
				GetResponse().Write(
					JsonConvert.SerializeObject(
						new JsonResponse()
						{
							Status = ResponseStatus.Invalid,
							Data = ""
						}, Formatting.Indented), true);
			}
			else
			{
				GetResponse().Write(
					JsonConvert.SerializeObject(
						new JsonResponse()
						{
							Status = ResponseStatus.Success,
							Data = new LicenceKeyJson()
							{
								LicenceKey = GetDriver().BaseDriverSettings.LicenceKey
							}
						}, Formatting.Indented), true);
			}
		}
	}
}
