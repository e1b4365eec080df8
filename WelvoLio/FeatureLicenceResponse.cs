/*
 * Holds the result of a collection unlock attempt; TryUnlockSilver fills Success and message but
 * leaves Hash unset.
 */
namespace WelvoLio
{
	public class FeatureLicenceResponse
	{
		private string _hash;
		private bool _success;
		private string _message;


		public string Hash
		{
			get => _hash;
			set => _hash = value;
		}

		public bool Success
		{
			get => _success;
			set => _success = value;
		}

		public string message
		{
			get => _message;
			set => _message = value;
		}
	}
}
