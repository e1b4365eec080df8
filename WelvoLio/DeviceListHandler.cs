using Crestron.SimplSharp.CrestronIO;
using WelvoLio.Auth;
using Newtonsoft.Json;
using System.Linq;
using Crestron.SimplSharp.WebScripting;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal class DeviceListHandler : RouteListHandler
    {
        #region Fields

        private string route;

        private IWelvoLio device;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        public DeviceListHandler(IWelvoLio driver, string route, string description, CwsServerHost server, AccessOptions sec = null) : base(route, description, server, sec)
        {
            SetDevice(driver);
            this.route = route;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the driver associated with the HttpCsw.
        /// </summary>
        /// <returns>The driver associated with the HttpCsw.</returns>
        public IWelvoLio GetDevice() => device;

        /// <summary>
        /// Sets the value of the driver field.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetDevice(IWelvoLio value)
        {
            this.device = value;
        }

        /// <summary>
        /// Sends the list of routes below the requested path.
        /// </summary>
        protected override void HandleMainMethod()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
            {
                Status = ResponseStatus.Success,
                Data = CwsHandlerBase.Registry.Links.Where(MatchesRequestPath).ToList()
            }, Formatting.Indented), true);
        }

        /// <summary>
        /// Sends a JSON response with a specific message.
        /// </summary>
        /// <param name="message">The message to be included in the response.</param>
        protected override void SendJsonMessage(string message)
        {
            GetResponse().Clear();
            GetResponse().ClearHeaders();
            GetResponse().StatusCode = 200;
            GetResponse().Write(JsonConvert.SerializeObject(new StatusMessageResponse
            {
                Status = ResponseStatus.Info,
                Message = message
            }, Formatting.Indented), true);
        }

        /// <summary>
        /// Processes an HTTP CWS error and returns a JSON-formatted error response.
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the error.</param>
        /// <param name="error">The error message.</param>
        /// <param name="raw">The raw error data.</param>
        protected new void SendErrorDetails(int statusCode, string error, string raw)
        {
            this.GetResponse().Clear();
            this.GetResponse().ClearHeaders();
            this.GetResponse().StatusCode = statusCode;
            this.GetResponse().StatusDescription = error;
            string body = JsonConvert.SerializeObject(new StatusMessageResponse { Status = ResponseStatus.Error, Message = raw }, Formatting.Indented);
            this.GetResponse().Write(body, true);
        }

        /// <summary>
        /// Processes the alternative request.
        /// </summary>
        protected override void HandleAltMethod()
        {
            SendJsonMessage(StringDecryptor.Decrypt("ms82wKWYHTiFyY/4hvbc0r1WDBK+ln/Qt0VjVg=="));
        }

        /// <summary>
        /// Determines whether the link lies on the requested path.
        /// </summary>
        /// <param name="link">The link to check.</param>
        /// <returns>True if the link's root branch contains the requested path; otherwise, false.</returns>
        private bool MatchesRequestPath(Link link)
        {
            return link.RootBranch.Contains(GetRequest().Path);
        }

        #endregion Methods
    }
}
