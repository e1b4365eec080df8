/*
 * Keeps the web server and driver, registers one FeatureListHandler with empty route and
 * description on construction, and lets further handlers be added to the same server through
 * RegisterRoute.
 */
using Crestron.SimplSharp;


namespace WelvoLio
{
	public class FunctionApi
	{
		private readonly CwsServerHost _server;
		private IWelvoLio _driver;


		internal FunctionApi(CwsServerHost server, IWelvoLio driver)
		{
			_server = server;
			Driver = driver;
			server.AddRoute(new FeatureListHandler(Driver, "", "", server, null));
		}

		public IWelvoLio Driver
		{
			get => _driver;
			set => _driver = value;
		}

		internal void RegisterRoute(FeatureListHandler handler)
		{
			_server.AddRoute(handler);
		}
	}
}
