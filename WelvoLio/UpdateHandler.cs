/*
 * Starts an update through LCCoreUpdater on the alternative HTTP method and answers with a JSON
 * success message. It then runs a control system command and prints its reply to the console. GET
 * listing and authorization come from AuthenticatedListHandler and the AccessOptions passed in.
 */
using Crestron.SimplSharp.CrestronIO;
using CommonShared.BaseDrivers.ExtensionDevice.API;
using WelvoLio;
using Newtonsoft.Json;
using Crestron.SimplSharp.WebScripting;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal sealed class UpdateHandler : AuthenticatedListHandler
    {
        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        internal UpdateHandler(IWelvoLio driver, string route, string description, CwsServerHost server = null, AccessOptions sec = null) : base(driver, route, description, server, sec)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Starts the update and runs a control system command afterwards.
        /// </summary>
        protected override void HandleAltMethod()
        {
            try
            {
                GetResponse().StatusCode = 200;
                GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
                // Runs synchronously, so the JSON reply is written only after it returns. If it
                // throws, SendErrorPage clears the status and content type set above.
                LCCoreUpdater.Update();
                GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                {
                    Status = ResponseStatus.Success,
                    Data = StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKPKv+pG+6nR93lUV7lQGxEuDpgc=")
                }, Formatting.Indented), true);
                string response = string.Empty;
                // Runs after the reply is written. The response variable must be initialized
                // because it is passed by ref and receives the command's output.
                Crestron.SimplSharp.CrestronConsole.SendControlSystemCommand(StringDecryptor.Decrypt("lP8j5OqELial"), ref response);
                Crestron.SimplSharp.CrestronConsole.PrintLine(StringDecryptor.Decrypt("mPcq0KWOED29O3WbbcMbVino+oGVIgo3"), response);
            }
            catch (System.Exception ex)
            {
                SendErrorPage(200, StringDecryptor.Decrypt("mMst1eArFTi3/xkz3VVTLD1R"), ex.Message);
            }
        }

        #endregion Methods
    }
}
