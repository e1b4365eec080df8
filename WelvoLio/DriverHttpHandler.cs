namespace WelvoLio
{
    /// <summary>
    /// A driver web API route that works on the driver and its licence.
    /// </summary>
    internal abstract class DriverHttpHandler : RouteListHandler
    {
        private readonly IWelvoLio _driver;
        private readonly Licence _licence;

        internal DriverHttpHandler(IWelvoLio driver, Licence licence, string route, string description, CwsServerHost server, AccessOptions sec)
            : base(route, description, server, sec)
        {
            _driver = driver;
            _licence = licence;
        }

        public IWelvoLio GetDriver() => _driver;

        public new Licence GetServer() => _licence;
    }
}
