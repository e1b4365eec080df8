using System;
using Crestron.SimplSharp;

namespace WelvoLio
{
	public static class LCHelpers
	{
		/// <summary>
		/// A stable id of this controller: the hash of its LAN adapter's MAC address (upper case,
		/// separators removed), so the address itself is not sent to the licence server.
		/// </summary>
		public static string GetHardwareID()
		{
			short adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
			string mac = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, adapterId);
			if (string.IsNullOrWhiteSpace(mac))
				throw new InvalidOperationException("The controller's MAC address is not available.");

			return LicenceTools.Hash(mac.Replace(":", "").Replace("-", "").Trim().ToUpperInvariant(), 1);
		}
	}
}
