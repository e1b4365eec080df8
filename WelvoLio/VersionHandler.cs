/*
 * Answers GET with the version that LicenceTools reports for a fixed name, as a JSON string. Other
 * methods behave as in AuthenticatedListHandler.
 */
using Crestron.SimplSharp.CrestronIO;
using WelvoLio;
using Newtonsoft.Json;
using Crestron.SimplSharp.WebScripting;
using static WelvoLio.CwsHandlerBase;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal sealed class VersionHandler : AuthenticatedListHandler
    {
        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        internal VersionHandler(IWelvoLio driver, string route, string description, CwsServerHost server = null, AccessOptions sec = null) : base(driver, route, description, server, sec)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Retrieves the version of a library.
        /// </summary>
        protected override void HandleMainMethod()
        {
            try
            {
                GetResponse().StatusCode = 200;
                GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
                // Result blocks the request thread until the task ends. A faulted task throws an
                // AggregateException, so the catch reports that wrapper's message. A null version
                // throws on ToString and lands there too.
                System.Version version = LicenceTools.GetVersion(StringDecryptor.Decrypt("mecf+paI")).Result;
                GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                {
                    Status = ResponseStatus.Success,
                    Data = version.ToString()
                }, Formatting.Indented), true);
            }
            catch (System.Exception ex)
            {
                // The base error page is sent with status 200 and replaces the status and content
                // type set above.
                SendErrorPage(200, StringDecryptor.Decrypt("mMst1eArFTi3/xkz3VVTLD1R"), ex.Message);
            }
        }

        #endregion Methods
    }
}
