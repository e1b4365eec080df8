/*
 * Provides a string-to-string dictionary base with a settable timestamp for the translation
 * tables. It also provides two helpers that parse an expiry string in MM-dd-yyyy form, with a
 * FormatException on any other form, and compare it with the given moment.
 */
using System;
using System.Globalization;

namespace WelvoLio
{
	public class WelvoLioCultureBase : System.Collections.Generic.Dictionary<string, string>
	{
		private DateTime _lastModifiedTime;

		public WelvoLioCultureBase()
			: base()
		{
		}

		public DateTime LastModifiedTime
		{
			get { return _lastModifiedTime; }
			set { _lastModifiedTime = value; }
		}
	}



	public static class WelvoLioHelpers
	{
		public static bool CheckExpireLessThan(string expireString, DateTime now, int daysbeforeexpire)
		{
			var expirationDate = DateTime.ParseExact(expireString,
				"MM-dd-yyyy", CultureInfo.InvariantCulture);
			// The parsed date is midnight of that day. An expiry 10.25 days after now returns true
			// for daysbeforeexpire 14, and any moment past that midnight returns false.
			return ((expirationDate - now).TotalDays >= 0) && ((expirationDate - now).TotalDays < daysbeforeexpire);
		}

		public static int DaysToExpire(string expireString, DateTime now)
		{
			var expirationDate = DateTime.ParseExact(expireString,
				"MM-dd-yyyy", CultureInfo.InvariantCulture);
			// The cast truncates toward zero, so 10.25 days gives 10 and half a day past expiry
			// gives 0.
			return (int)(expirationDate - now).TotalDays;
		}
	}



}
