/*
 * Checks Crestron user credentials and issues opaque session tokens that are verified on later
 * requests. Tokens live only in a static in-memory list guarded by one lock, and each is valid for
 * 30 minutes from creation. Expired entries are purged whenever a new token is created.
 */
using System;
using System.Collections.Generic;

using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronAuthentication;

using Newtonsoft.Json;
using System.Linq;

namespace WelvoLio.Auth
{
    public static class TokenHandler
    {

        static List<Token> tokens = new List<Token>();
        static object locker = new object();

        public static bool Authenticate(string username, string password)
        {
            // Blank or whitespace-only input returns false without calling the Crestron
            // authentication service.
            if (!String.IsNullOrWhiteSpace(username) && !String.IsNullOrWhiteSpace(password))
            {

                AuthenticationResults response = Authentication.ValidateUserInformation(username, password);

                if (response.Authenticated)
                {
                    return true;

                }

            }

            return false;

        }

        public static Token CreateToken()
        {
            Token token = new Token();
            token.Value = Guid.NewGuid().ToString();
            token.ExpiryTime = DateTimeOffset.Now.AddMinutes(30);

            lock (locker)
            {
                // ToList copies the expired matches first, so the list is not changed while it is
                // being enumerated.
                tokens.Where(x => x.ExpiryTime <= DateTimeOffset.Now).ToList().ForEach(x => tokens.Remove(x));
                tokens.Add(token);
            }

            return token;
        }


        public static bool VerifyToken(string token)
        {
            lock (locker)
            {
                // A token passes only if its value matches exactly and its expiry lies in the
                // future.
                if (tokens.Any(x => x.Value == token && x.ExpiryTime > DateTimeOffset.Now))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class Token
    {
        public string Value { get; set; }

        public DateTimeOffset ExpiryTime { get; set; }
    }
}
