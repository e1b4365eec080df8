namespace WelvoLio
{
    /// <summary>
    /// Security options for HttpCsw
    /// </summary>
    internal sealed class AccessOptions
    {
        #region Constructors

        /// <summary>
        /// Security options for HttpCsw
        /// </summary>
        public AccessOptions()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets whether the main method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, otherwise false.</returns>
        public bool GetMainAccessRequired() => this.mainAccessRequired;

        /// <summary>
        /// Sets whether the main method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetMainAccessRequired(bool value)
        {
            this.mainAccessRequired = value;
        }

        /// <summary>
        /// Gets whether the alternative method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, otherwise false.</returns>
        public bool GetAltAccessRequired() => this.altAccessRequired;

        /// <summary>
        /// Sets whether the alternative method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetAltAccessRequired(bool value)
        {
            this.altAccessRequired = value;
        }

        /// <summary>
        /// Gets whether the second method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, otherwise false.</returns>
        public bool GetSecondAccessRequired() => this.secondAccessRequired;

        /// <summary>
        /// Sets whether the second method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetSecondAccessRequired(bool value)
        {
            this.secondAccessRequired = value;
        }

        /// <summary>
        /// Gets whether the fourth method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, otherwise false.</returns>
        public bool GetFourthAccessRequired() => this.fourthAccessRequired;

        /// <summary>
        /// Sets whether the fourth method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetFourthAccessRequired(bool value)
        {
            this.fourthAccessRequired = value;
        }

        /// <summary>
        /// Gets whether the third method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, false otherwise.</returns>
        public bool GetThirdAccessRequired() => this.thirdAccessRequired;

        /// <summary>
        /// Sets whether the third method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetThirdAccessRequired(bool value)
        {
            this.thirdAccessRequired = value;
        }

        /// <summary>
        /// Gets whether the inline method requires authorization.
        /// </summary>
        /// <returns>True if authorization is required, false otherwise.</returns>
        public bool GetInlineAccessRequired() => this.inlineAccessRequired;

        /// <summary>
        /// Sets whether the inline method requires authorization.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetInlineAccessRequired(bool value)
        {
            this.inlineAccessRequired = value;
        }

        #endregion Methods

        #region Fields

        private bool mainAccessRequired;

        private bool altAccessRequired;

        private bool secondAccessRequired;

        private bool fourthAccessRequired;

        private bool thirdAccessRequired;

        private bool inlineAccessRequired;

        #endregion Fields
    }
}
