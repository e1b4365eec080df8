// Stand-in for the controller SDK's network settings (Crestron.SimplSharp.CrestronEthernetHelper): answers with
// this machine's loopback address (the stand-ins serve on 127.0.0.1 only), its host name and MAC address,
// and the CWS web server stand-in's port (WELVOLIO_CWS_PORT).
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Crestron.SimplSharp
{
    public enum EthernetAdapterType
    {
        EthernetLANAdapter
    }

    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET
        {
            GET_CURRENT_IP_ADDRESS,
            GET_CURRENT_IP_MASK,
            GET_CURRENT_ROUTER,
            GET_HOSTNAME,
            GET_CURRENT_PORT_NUMBER,
            GET_MAC_ADDRESS
        }

        private const short LanAdapterId = 0;

        public static short GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType type)
        {
            switch (type)
            {
                case EthernetAdapterType.EthernetLANAdapter:
                    return LanAdapterId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, "Unknown adapter type");
            }
        }

        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, short adapterId)
        {
            if (adapterId != LanAdapterId)
            {
                throw new ArgumentOutOfRangeException(nameof(adapterId), adapterId, "Unknown adapter");
            }

            switch (parameter)
            {
                case ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS:
                    return IPAddress.Loopback.ToString();
                // The mask and router are constants in this stub, whereas the controller SDK
                // reports the subnet mask and default gateway configured on the adapter.
                case ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_MASK:
                    return "255.0.0.0";
                case ETHERNET_PARAMETER_TO_GET.GET_CURRENT_ROUTER:
                    return "0.0.0.0";
                case ETHERNET_PARAMETER_TO_GET.GET_HOSTNAME:
                    return Dns.GetHostName();
                case ETHERNET_PARAMETER_TO_GET.GET_CURRENT_PORT_NUMBER:
                    return SimplSharpSettings.CwsPort.ToString(CultureInfo.InvariantCulture);
                case ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS:
                    return GetMacAddress();
                default:
                    throw new ArgumentOutOfRangeException(nameof(parameter), parameter, "Unknown parameter");
            }
        }

        /// <summary>
        /// The MAC address of this machine's first network interface that is not loopback, as aa:bb:cc:dd:ee:ff.
        /// </summary>
        private static string GetMacAddress()
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }

                    byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
                    if (bytes.Length == 6 && bytes.Any(b => b != 0))
                    {
                        return string.Join(":", bytes.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
                    }
                }
            }
            catch (NetworkInformationException)
            {
            }

            return "00:00:00:00:00:00";
        }
    }
}
