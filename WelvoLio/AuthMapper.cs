using System.Reflection;

namespace WelvoLio
{
    /// <summary>
    /// Copies the auth values of one object onto another through the auth interface T.
    /// </summary>
    public static class AuthMapper
    {
        public static void Map<T>(T source, T target)
        {
            Copy(source, target, false);
        }

        public static void MapNotNull<T>(T source, T target)
        {
            Copy(source, target, true);
        }

        private static void Copy<T>(T source, T target, bool skipNull)
        {
            if (source == null || target == null)
                return;

            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;

                var value = property.GetValue(source);
                if (skipNull && value == null)
                    continue;

                property.SetValue(target, value);
            }
        }
    }

    /// <summary>
    /// The open-auth values of a driver, as the auth routes send and receive them.
    /// </summary>
    public class OAuthResponse : IOpenAuth
    {
        public AuthType Type => AuthType.OpenAuth;
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string QueryParams { get; set; }
        public string Code { get; set; }
        public string APIroot { get; set; }
        public string AuthUrl { get; set; }
        public string ExchangeUrl { get; set; }
        public bool ReAuthRequired { get; set; }
        public string oAuthServiceName { get; set; }
    }

    /// <summary>
    /// The basic-auth values of a driver, as the auth routes send and receive them.
    /// </summary>
    public class BasicAuthResponse : IBasicAuth
    {
        public AuthType Type => AuthType.BasicAuth;
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
