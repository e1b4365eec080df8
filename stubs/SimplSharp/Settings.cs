// Stand-in for the controller SDK's own configuration (what a controller knows about itself):
// the settings the Crestron.SimplSharp* stand-ins read, each an environment variable with a working default.
using System;
using System.Globalization;

namespace Crestron.SimplSharp
{
    internal static class SimplSharpSettings
    {
        internal const int DefaultCwsPort = 50080;
        internal const string DefaultAccounts = "admin:admin";

        /// <summary>
        /// Port of the CWS web server stand-in (WELVOLIO_CWS_PORT, default 50080).
        /// </summary>
        internal static int CwsPort
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("WELVOLIO_CWS_PORT");
                int port;
                if (!string.IsNullOrWhiteSpace(value)
                    && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out port)
                    && port > 0 && port < 65536)
                {
                    return port;
                }

                return DefaultCwsPort;
            }
        }

        /// <summary>
        /// The controller's accounts, "user:password[,user:password...]" (CONTROLLER_ACCOUNTS, default "admin:admin").
        /// </summary>
        internal static string Accounts
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("CONTROLLER_ACCOUNTS");
                return string.IsNullOrWhiteSpace(value) ? DefaultAccounts : value;
            }
        }
    }
}
