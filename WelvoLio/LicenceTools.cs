using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace WelvoLio
{
	/// <summary>
	/// Client of the vendor's server (licence checks and product versions). The server's address
	/// comes from the VENDOR_SERVER_URL setting.
	/// </summary>
	public static class LicenceTools
	{
		internal const string DefaultServerUrl = "http://127.0.0.1:50099/";

		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		public class Response
		{
			public string status { get; set; }
			public string message { get; set; }
			public string licence_status { get; set; }
			public string licence_start { get; set; }
			public string licence_expire { get; set; }
			public string hash { get; set; }
		}

		public class VersionMessage
		{
			public string version { get; set; }
			public string last_updated { get; set; }
		}

		/// <summary>
		/// The vendor server's base address, always ending in '/'.
		/// </summary>
		internal static string ServerUrl
		{
			get
			{
				var url = Environment.GetEnvironmentVariable("VENDOR_SERVER_URL");
				if (string.IsNullOrWhiteSpace(url))
					url = DefaultServerUrl;
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		/// <summary>
		/// Asks the licence server about a key. A failed request, a refused HTTP status or an
		/// answer without a status come back as status "error" with the reason as message.
		/// </summary>
		public static async Task<Response> licencereq(string code, string licenceKey, string sku, string hardwareId)
		{
			var url = string.Format("{0}licence?code={1}&licence_key={2}&sku={3}&hardware_id={4}", ServerUrl,
				Uri.EscapeDataString(code ?? ""), Uri.EscapeDataString(licenceKey ?? ""),
				Uri.EscapeDataString(sku ?? ""), Uri.EscapeDataString(hardwareId ?? ""));
			try
			{
				using (var response = await client.GetAsync(url).ConfigureAwait(false))
				{
					if (!response.IsSuccessStatusCode)
						return Error(string.Format("licence server answered HTTP {0} {1}", (int)response.StatusCode, response.ReasonPhrase));

					var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					var answer = JsonConvert.DeserializeObject<Response>(body);
					if (answer == null || string.IsNullOrEmpty(answer.status))
						return Error("licence server answer has no status");
					return answer;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
			{
				return Error("licence server request failed: " + e.Message);
			}
		}

		/// <summary>
		/// The latest version of a product. Throws when the server cannot be asked or does not
		/// know the product.
		/// </summary>
		public static async Task<Version> GetVersion(string productId)
		{
			var info = await RequestVersion(productId).ConfigureAwait(false);
			return new Version(info.version);
		}

		/// <summary>
		/// The version record of a product, or null when the server cannot be asked or does not
		/// know the product.
		/// </summary>
		public static async Task<VersionMessage> GetAllVersionInfo(string productId)
		{
			try
			{
				return await RequestVersion(productId).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				CrestronConsole.PrintLine("Version info for {0} not available: {1}", productId, e.Message);
				return null;
			}
		}

		/// <summary>
		/// SHA-256 of the input as lower-case hex, applied <paramref name="rounds"/> times (each
		/// round hashes the previous round's hex text).
		/// </summary>
		public static string Hash(string input, int rounds)
		{
			if (input == null)
				throw new ArgumentNullException(nameof(input));
			if (rounds < 0)
				throw new ArgumentOutOfRangeException(nameof(rounds));

			var text = input;
			for (var i = 0; i < rounds; i++)
				text = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
			return text;
		}

		private static async Task<VersionMessage> RequestVersion(string productId)
		{
			var url = ServerUrl + "version/" + Uri.EscapeDataString(productId ?? "");
			using (var response = await client.GetAsync(url).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
					throw new HttpRequestException(string.Format("version server answered HTTP {0} {1} for {2}", (int)response.StatusCode, response.ReasonPhrase, productId));

				var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				var info = JsonConvert.DeserializeObject<VersionMessage>(body);
				if (info == null || string.IsNullOrWhiteSpace(info.version))
					throw new FormatException("version server answer has no version for " + productId);
				return info;
			}
		}

		private static Response Error(string message)
		{
			return new Response { status = "error", message = message };
		}
	}
}
