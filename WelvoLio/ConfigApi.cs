namespace WelvoLio
{
    /// <summary>
    /// Adds the configuration routes (licensing, features) to the driver's web server.
    /// </summary>
    public class ConfigApi
    {
        private readonly CwsServerHost _server;

        internal ConfigApi(CwsServerHost server)
        {
            _server = server;
        }

        internal void AddConfigItem(CwsHandlerBase handler)
        {
            _server.AddRoute(handler);
        }
    }
}
