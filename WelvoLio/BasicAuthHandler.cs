/*
 * Handles the device's basic-authentication credentials over HTTP. A GET returns the device, cast
 * to IBasicAuth, as the JSON data field. The alternative method reads a JSON body and copies its
 * password and username onto that same device. This handler passes no AccessOptions, so the base
 * dispatch never calls Authorize for it.
 */
using Crestron.SimplSharp.CrestronIO;
using WelvoLio.Auth;
using Newtonsoft.Json;
using System;
using System.Text;
using Crestron.SimplSharp.WebScripting;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal sealed class BasicAuthHandler : DeviceListHandler
    {
        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        internal BasicAuthHandler(IWelvoLio driver, string route, string description, CwsServerHost server) : base(driver, route, description, server, null)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sends the current basic authentication settings.
        /// </summary>
        protected override void HandleMainMethod()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
            // If the device does not implement IBasicAuth, the cast yields null and the data field
            // is serialized as null instead of failing.
            IBasicAuth basic = this.GetDevice() as IBasicAuth;
            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
            {
                Status = ResponseStatus.Success,
                Data = basic
            }, Formatting.Indented), true);
        }

        /// <summary>
        /// Reads new basic authentication settings from the request body.
        /// </summary>
        protected override void HandleAltMethod()
        {
            // Without route data nothing is read or written here, and ProcessRequest finishes the
            // response with an empty write.
            if (GetRequest().RouteData != null)
            {
                try
                {
                    using (Crestron.SimplSharp.CrestronIO.Stream inputStream = this.GetRequest().InputStream)
                    {
                        using (Crestron.SimplSharp.CrestronIO.StreamReader reader = new Crestron.SimplSharp.CrestronIO.StreamReader(inputStream, Encoding.UTF8))
                        {
                            string text = reader.ReadToEnd();
                            // A body of "null", or a device without IBasicAuth, leaves a null
                            // reference that throws on the next line and lands in the general
                            // catch. On success nothing is written here, so the base's empty write
                            // sends the reply.
                            IBasicAuth basicAuth = JsonConvert.DeserializeObject<BasicAuthResponse>(text);
                            (this.GetDevice() as IBasicAuth).Password = basicAuth.Password;
                            (this.GetDevice() as IBasicAuth).Username = basicAuth.Username;
                        }
                    }
                }
                catch (JsonSerializationException ex)
                {
                    SendJsonMessage(string.Format(StringDecryptor.Decrypt("jsw1wKmOc8zj9HDbl9iRTlobfFZ/FZwqajv9m9HCQLWm70O6Ll2SNvH1aZ8ndMYCVIUCfPhFViKTtDM7lid3eClSHLsRhgboTSh8yrusQK+IOSIvYrRqA7ldT6jhZoZRQfCClRgAjA=="), ex));
                }
                catch (Exception ex)
                {
                    SendErrorPage(200, StringDecryptor.Decrypt("mMst1eArFTi3/xkz3VVTLD1R"), ex.Message);
                }
            }
        }

        #endregion Methods
    }
}
