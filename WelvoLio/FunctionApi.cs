using Crestron.SimplSharp;


namespace WelvoLio
{
	public class FunctionApi
	{
		private readonly CwsServerHost _eventResponses;
		private IWelvoLio _driver;


		internal FunctionApi(CwsServerHost eventResponses, IWelvoLio driver)
		{
			_eventResponses = eventResponses;
			Driver = driver;
			var handler = new FeatureListHandler(Driver, "", "", eventResponses, null);
			eventResponses.AddRoute(handler);
		}

		public IWelvoLio Driver
		{
			get => _driver;
			set => _driver = value;
		}

		internal void RegisterRoute(FeatureListHandler pathComponents)
		{
			_eventResponses.AddRoute(pathComponents);
		}
	}
}
