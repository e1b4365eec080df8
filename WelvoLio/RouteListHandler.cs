using Crestron.SimplSharp.CrestronIO;
using WelvoLio;
using Newtonsoft.Json;
using System.Linq;
using Crestron.SimplSharp.WebScripting;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal class RouteListHandler : CwsHandlerBase
    {
        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        public RouteListHandler(string route, string description, CwsServerHost server, AccessOptions sec = null) : base(route, description, server, sec)
        {
        }

        #endregion Constructors

        #region Methods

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
        protected virtual void SendJsonMessage(string message)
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
