using Newtonsoft.Json;
using System.Collections.Generic;
using Crestron.SimplSharp.WebScripting;
using System;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal sealed class HomeTileHandler : AuthenticatedListHandler
    {
        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        internal HomeTileHandler(IWelvoLio driver, string route, string description, CwsServerHost server) : base(driver, route, description, server, null)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Updates the home tile status based on the request path and sends the status.
        /// </summary>
        protected override void HandleAltMethod()
        {
            if (GetRequest().Path.Contains(StringDecryptor.Decrypt("vc040A==")))
            {
                ((IHomeTile)base.GetDevice()).SetHometile(false);
            }
            else
            {
                ((IHomeTile)base.GetDevice()).SetHometile(true);
            }
            SendHomeTileStatus();
        }

        /// <summary>
        /// Retrieves the home tile status and sends a response with the status.
        /// </summary>
        protected override void HandleMainMethod()
        {
            SendHomeTileStatus();
        }

        /// <summary>
        /// Sends the home tile status as a response.
        /// </summary>
        private void SendHomeTileStatus()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            dictionary.Add(StringDecryptor.Decrypt("ctti8+aR"), base.GetDevice().BaseDriverSettings.HomeTileEnable);
            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
            {
                Status = ResponseStatus.Success,
                Data = dictionary
            }, Formatting.Indented), true);
        }

        #endregion Methods
    }
}
