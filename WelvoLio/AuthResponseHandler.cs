/*
 * Serves the driver's current auth settings as JSON and accepts updates to them. The handler is
 * typed by an auth interface TAuth and a concrete model TValues. The main method copies the
 * driver's TAuth members into a new TValues through AuthMapper.Map and writes it in a success
 * envelope. The third method deserializes the request body into TValues, maps it onto the driver
 * with AuthMapper.MapNotNull, and then replies with freshly read values.
 */
using Crestron.SimplSharp;                          // For Basic SIMPL# Classes
using Crestron.SimplSharp.CrestronIO;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// get the auth schema back 
    /// </summary>
    sealed class AuthResponseHandler<TAuth, TValues> : RouteListHandler where TAuth: class, IAuth where TValues : IAuth, new()
    {
        private IWelvoLio _driver;
        internal AuthResponseHandler(IWelvoLio driver, string route, string description, CwsServerHost server, AccessOptions options = null) : base(route, description, server, options)
        {
            // The driver is kept only when it implements TAuth; otherwise a console line is
            // printed and the driver field stays null.
            if (driver is TAuth)
            {
                SetDriver(driver);
            }
            else
            {
                CrestronConsole.PrintLine(DriversCommonMetadata.LCLogLightKeyword + LCExtensionErrorStrings.RequiredAuthInterfaceNotImplementedError);
            }
        }
        public IWelvoLio GetDriver()
        {
            return _driver;
        }

        public void SetDriver(IWelvoLio driver)
        {
            _driver = driver;
        }

        protected override void HandleMainMethod()
        {
            SendBackCurrentAuthvalues();
        }
        private void SendBackCurrentAuthvalues()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = DriversCommonMetadata.Json;

            TValues values = new TValues();
            // The as casts give non-null objects only when the driver implements TAuth and TValues
            // implements TAuth; the new TValues instance receives the driver's values.
            AuthMapper.Map<TAuth>(GetDriver() as TAuth, values as TAuth);

            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse()
            {
                Status = ResponseStatus.Success,
                Data = values
            },
                Formatting.Indented), true);
        }
        protected override void HandleThirdMethod()
        {
            string result;
            using (Stream inputStreamBody = GetRequest().InputStream)
            {
                using (StreamReader reader = new StreamReader(inputStreamBody, System.Text.Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
            }
            // TypeNameHandling.None ignores type names in the body, so the payload is bound to
            // TValues rather than to a type the client names.
            TValues values = JsonConvert.DeserializeObject<TValues>(result, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.None });
            // This goes in the reverse direction of the read path, from the posted values onto the
            // driver, and the reply that follows re-reads the driver so it shows what was stored.
            AuthMapper.MapNotNull<TAuth>(values as TAuth, GetDriver() as TAuth);
            SendBackCurrentAuthvalues();
        }
    }
}
