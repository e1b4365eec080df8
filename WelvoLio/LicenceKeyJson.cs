/*
 * Holds a single licence key as a settable string property.
 */
namespace WelvoLio
{
	public class LicenceKeyJson
	{
		public string LicenceKey { get; set; }
	}
}
