// Stand-in for the controller SDK's sign-in (Crestron.SimplSharp.CrestronAuthentication): checks a user name and
// password against the controller's accounts, taken from the setting CONTROLLER_ACCOUNTS
// ("user:password[,user:password...]", default "admin:admin"). Anything else is refused.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Crestron.SimplSharp.CrestronAuthentication
{
    public static class Authentication
    {
        public static AuthenticationResults ValidateUserInformation(string user, string password)
        {
            if (string.IsNullOrEmpty(user) || password == null)
            {
                return new AuthenticationResults(false);
            }

            bool authenticated = false;
            foreach (string account in SimplSharpSettings.Accounts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string entry = account.Trim();
                int colon = entry.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                string accountUser = entry.Substring(0, colon);
                string accountPassword = entry.Substring(colon + 1);
                if (string.Equals(accountUser, user, StringComparison.Ordinal)
                    && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(accountPassword), Encoding.UTF8.GetBytes(password)))
                {
                    authenticated = true;
                }
            }

            return new AuthenticationResults(authenticated);
        }
    }

    public class AuthenticationResults
    {
        internal AuthenticationResults(bool authenticated)
        {
            Authenticated = authenticated;
        }

        public bool Authenticated { get; }
    }
}
