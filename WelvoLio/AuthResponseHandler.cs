using Crestron.SimplSharp;                          // For Basic SIMPL# Classes
using Crestron.SimplSharp.CrestronIO;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// get the auth schema back 
    /// </summary>
    sealed class AuthResponseHandler<T0, T1> : RouteListHandler where T0: class, IAuth where T1 : IAuth, new()
    {
        private IWelvoLio _driver;
        internal AuthResponseHandler(IWelvoLio driver, string contentType, string actionName, CwsServerHost server, AccessOptions options = null) : base(contentType, actionName, server, options)
        {
            if (driver is T0)
            {
                SetCommon(driver);
            }
            else
            {
                CrestronConsole.PrintLine(DriversCommonMetadata.LCLogLightKeyword + LCExtensionErrorStrings.requiredinterfaceauthnotimplemented);
            }
        }
        public IWelvoLio GetServer()
        {
            return _driver;
        }

        public void SetCommon(IWelvoLio driver)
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

            T1 klas = new T1();
            AuthMapper.Map<T0>(GetServer() as T0, klas as T0);

            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse()
            {
                Status = ResponseStatus.Success,
                Data = klas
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
            T1 klas = JsonConvert.DeserializeObject<T1>(result, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.None });
            AuthMapper.MapNotNull<T0>(klas as T0, GetServer() as T0);
            SendBackCurrentAuthvalues();
        }
    }
}
