using Newtonsoft.Json;
using Crestron.SimplSharp.WebScripting;

namespace WelvoLio
{
    /// <summary>
    /// Represents a CWS plugin HTTP handler.
    /// </summary>
    internal sealed class OpenAuthHandler : RouteListHandler
    {
        #region Fields

        private IWelvoLio device;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Represents a CWS plugin HTTP handler.
        /// </summary>
        internal OpenAuthHandler(IWelvoLio driver, string route, string description, CwsServerHost server, AccessOptions sec = null) : base(route, description, server, sec)
        {
            SetDevice(driver);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the device of this handler.
        /// </summary>
        /// <returns>The device of this handler.</returns>
        public IWelvoLio GetDevice() => device;

        /// <summary>
        /// Sets the device of this handler.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetDevice(IWelvoLio value)
        {
            device = value;
        }

        /// <summary>
        /// Clears the stored authentication code.
        /// </summary>
        protected override void HandleThirdMethod()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = StringDecryptor.Decrypt("kNYq8Ne4");
            (GetDevice() as IOpenAuth).Code = string.Empty;
            GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
            {
                Status = ResponseStatus.Success,
                Data = StringDecryptor.Decrypt("")
            }, Formatting.Indented), true);
        }

        #endregion Methods
    }
}
