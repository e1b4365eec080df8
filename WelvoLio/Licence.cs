using System;
using System.Threading.Tasks;
using Crestron.SimplSharp;

namespace WelvoLio
{
	/// <summary>
	/// The licence state the feature handlers and DorriDex read.
	/// </summary>
	public interface ILCLicence
	{
		bool Iset { get; }
		bool DemoActive { get; }
		string LicenceKey { get; }
	}

	/// <summary>
	/// A driver's licence. The key lives in the driver's settings; the product counts as licensed
	/// only while the vendor's licence server accepted that key on the last check (nothing else
	/// makes it licensed, and there is no trial period).
	/// </summary>
	public class Licence : ILCLicence
	{
		private const string ActivateCode = "activate";
		private const string CheckInCode = "checkin";

		private readonly IWelvoLio _driver;
		private readonly object _sync = new object();
		private bool _iset;
		private bool _checked;
		private string _checkedKey;
		private string _lastMessage = "the licence has not been checked with the licence server yet";

		public Licence(IWelvoLio driver)
		{
			_driver = driver ?? throw new ArgumentNullException(nameof(driver));
		}

		/// <summary>
		/// Raised after the licence key or the licensed state changed.
		/// </summary>
		public event EventHandler LicenceChanged;

		/// <summary>
		/// True only while the licence server accepted the stored key on the last check.
		/// </summary>
		public bool Iset
		{
			get { lock (_sync) { return _iset && _checkedKey == LicenceKey; } }
		}

		/// <summary>
		/// True while the product is not licensed.
		/// </summary>
		public bool DemoActive => !Iset;

		/// <summary>
		/// True once a licence key is stored.
		/// </summary>
		public bool Pset => !string.IsNullOrEmpty(LicenceKey);

		public string LicenceKey => _driver.BaseDriverSettings?.LicenceKey;

		public string GetHardwareID()
		{
			return LCHelpers.GetHardwareID();
		}

		/// <summary>
		/// Stores the key in the driver's settings, checks it with the licence server and tells
		/// the registry and the driver (LicenceChanged) about the outcome.
		/// </summary>
		public void UpdateLicenceKey(string key)
		{
			var settings = _driver.BaseDriverSettings;
			if (settings == null)
				throw new InvalidOperationException("The driver has no settings to store the licence key in.");

			settings.LicenceKey = key;

			var answer = AskServer(ActivateCode, key, GetHardwareID(), _driver.ProductId).GetAwaiter().GetResult();
			Apply(key, answer, true);
		}

		/// <summary>
		/// Checks the key with the licence server; true only when the server accepts it. When the
		/// key is the stored one, the answer becomes the licence state.
		/// </summary>
		/// <param name="a">True when no key is stored yet (first activation rather than a check-in).</param>
		public async Task<bool> CheckIn(bool a, string licenceKey, string hardwareId, string productId)
		{
			var answer = await AskServer(a ? ActivateCode : CheckInCode, licenceKey, hardwareId, productId).ConfigureAwait(false);
			if (licenceKey == LicenceKey)
				Apply(licenceKey, answer, false);
			return Accepted(answer);
		}

		/// <summary>
		/// Asks the licence server about the key and returns its verdict only; the licence state is
		/// not changed.
		/// </summary>
		/// <param name="a">True when no key is stored yet (first activation rather than a check-in).</param>
		public async Task<bool> CheckInRaw(bool a, string licenceKey, string hardwareId, string productId)
		{
			var answer = await AskServer(a ? ActivateCode : CheckInCode, licenceKey, hardwareId, productId).ConfigureAwait(false);
			lock (_sync)
			{
				_lastMessage = answer.message;
			}
			return Accepted(answer);
		}

		/// <summary>
		/// Prints the licence state and, when not licensed, the licence server's last answer.
		/// </summary>
		public void Log()
		{
			if (Iset)
			{
				CrestronConsole.PrintLine("{0}: licensed", _driver.ProductId);
				return;
			}

			string message;
			lock (_sync)
			{
				message = _checked && _checkedKey == LicenceKey ? _lastMessage : "the stored licence key has not been checked with the licence server yet";
			}
			CrestronConsole.PrintLine("{0}: not licensed ({1}); licensed operations are disabled", _driver.ProductId, Pset ? message : "no licence key is stored");
		}

		/// <summary>
		/// The licence status (key, Iset, DemoActive, last server message).
		/// </summary>
		/// <param name="a">Refresh: check the stored key with the licence server now.</param>
		/// <param name="b">Report only: never ask the server. With both false the server is asked
		/// only when the stored key has not been checked yet.</param>
		public async Task<object> __n05246845edeb07c738295a68(bool a, bool b = false)
		{
			bool checkedCurrent;
			lock (_sync)
			{
				checkedCurrent = _checked && _checkedKey == LicenceKey;
			}

			if (a || (!b && !checkedCurrent))
				await CheckIn(!Pset, LicenceKey, GetHardwareID(), _driver.ProductId).ConfigureAwait(false);

			string message;
			lock (_sync)
			{
				message = _lastMessage;
			}
			return new { LicenceKey, Iset, DemoActive, Message = message };
		}

		private static bool Accepted(LicenceTools.Response answer)
		{
			return answer != null && answer.status == "ok";
		}

		private static async Task<LicenceTools.Response> AskServer(string code, string licenceKey, string hardwareId, string productId)
		{
			if (string.IsNullOrWhiteSpace(licenceKey))
				return new LicenceTools.Response { status = "error", message = "no licence key" };

			return await LicenceTools.licencereq(code, licenceKey, productId, hardwareId).ConfigureAwait(false);
		}

		/// <summary>
		/// Makes the server's answer about <paramref name="key"/> the licence state and tells the
		/// registry and the driver when something changed.
		/// </summary>
		private void Apply(string key, LicenceTools.Response answer, bool keyChanged)
		{
			var accepted = Accepted(answer);
			bool changed;
			lock (_sync)
			{
				changed = keyChanged || _iset != accepted || _checkedKey != key;
				_iset = accepted;
				_checked = true;
				_checkedKey = key;
				_lastMessage = answer?.message ?? "";
			}

			if (!changed)
				return;

			if (keyChanged)
				DorriDex.UpdateKey(_driver, this);

			if (accepted)
				DorriDex.LicenceActivated(_driver, this);
			else
				DorriDex.LicenceDeActivated(_driver, this);

			LicenceChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
