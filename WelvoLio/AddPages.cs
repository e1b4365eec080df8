/*
 * Provides two pieces of route wiring for the web server host. FeatureListHandler answers its main
 * method with an indented JSON success envelope that lists the entries of Registry.Links whose
 * RootBranch contains the request path. Its alternate method answers with a JSON failure message.
 * AuthRouteRegistrar, during construction, inspects the interfaces the driver implements and adds
 * auth handler routes for IOpenAuth and for IBasicAuth, so a driver implementing both gets both
 * sets. RegisterRoute lets callers add further DeviceListHandler routes to the same host
 * afterwards.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// returns the registered links whose root branch contains the requested path.
    /// </summary>
    sealed class FeatureListHandler : RouteListHandler
    {
        private IWelvoLio _driver;

        public FeatureListHandler(IWelvoLio driver, string route, string description, CwsServerHost server, AccessOptions options = null) : base(route, description, server, options)
        {
            // The driver is stored so callers can reach it through GetDriver; the request handling
            // below reads Registry and the request, not the driver.
            SetDriver(driver);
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
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = DriversCommonMetadata.appJsonMimeType;
            // The filter runs and is copied into a list before serialization, so the response
            // reflects Registry.Links as it stands when the request arrives.
            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse()
            {
                Status = ResponseStatus.Success,
                Data = Registry.Links.Where(i => i.RootBranch.Contains(GetRequest().Path)).ToList()
            },
                Formatting.Indented), true);
        }

        protected override void HandleAltMethod()
        {
            // Any request that reaches the alternate method gets the generic unhandled-error text
            // as a failure message.
            SendJsonMessage(LCExtensionErrorStrings.UnhandledError);
        }

        protected override void SendJsonMessage(string message)
        {
            // Clearing the buffered body and headers first drops anything already written, so the
            // failure envelope is the whole response; the status stays 200 and the failure shows
            // only in the Status field.
            GetResponse().Clear();
            GetResponse().ClearHeaders();
            GetResponse().StatusCode = 200;
            GetResponse().Write(JsonConvert.SerializeObject(new StatusMessageResponse()
            {
                Status = ResponseStatus.Failure,
                Message = message
            }, Formatting.Indented), true);
        }
    }

    /// <summary>
    /// binds the auth routes into the web server for each auth interface the driver implements.
    /// </summary>
    sealed class AuthRouteRegistrar
    {
        internal CwsServerHost Routes;
        private IWelvoLio _driver;
        public AuthRouteRegistrar(CwsServerHost server, IWelvoLio driver)
        {
            Routes = server;
            SetDriver(driver);
            // GetInterfaces returns every interface the runtime type implements, including
            // inherited ones, so a driver whose interface derives from IOpenAuth or IBasicAuth
            // still matches the checks below.
            System.Type[] interfaces = GetDriver().GetType().GetInterfaces();

            if (interfaces.Any(c => c == typeof(IOpenAuth)))
            {
                AccessOptions openAuthOptions = new AccessOptions();
                // Both OAuth routes require the second access level, while the basic-auth route
                // below passes null options.
                openAuthOptions.SetSecondAccessRequired(true);
                Routes.AddRoute(new AuthResponseHandler<IOpenAuth, OAuthResponse>(GetDriver(), DriversCommonMetadata.appJsonMimeType, StringDecryptor.Decrypt("mtQ524W4ERY="), server, openAuthOptions));

                AccessOptions oauthPageOptions = new AccessOptions();
                oauthPageOptions.SetSecondAccessRequired(true);
                // The route is the OAuth base followed by the callback format with an empty
                // argument, so with the shown constants "oauth/" + "callback{0}" formatted with ""
                // gives "oauth/callback".
                Routes.AddRoute(new OpenAuthHandler(GetDriver(), DriversCommonMetadata.appJsonMimeType, DriversCommonMetadata.oauthbase + String.Format(DriversCommonMetadata.OAuthquerystring, String.Empty), server, oauthPageOptions));
            }
            if (interfaces.Any(c => c == typeof(IBasicAuth)))
            {
                Routes.AddRoute(new AuthResponseHandler<IBasicAuth, BasicAuthResponse>(GetDriver(), DriversCommonMetadata.appJsonMimeType, StringDecryptor.Decrypt("l8Uv3KeMEAq9"), server, null));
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

        /// <summary>
        /// this function is used to add a route (usually from a feature or feature collection)
        /// </summary>
        /// <param name="route"></param>
        public void RegisterRoute(DeviceListHandler route)
        {
            // Routes added here after construction go to the same host that the auth routes were
            // bound to.
            Routes.AddRoute(route);
        }
    }
}
