using Newtonsoft.Json;

namespace WelvoLio
{
    public enum AuthType
    {
        BasicAuth = 0,
        OpenAuth = 1,
    }

    /// <summary>
    /// to add a new security mechanism to https with your plugin, simply inherit this interface.
    /// name your class as a classification of that security type. i.e., if you were creating "BasicAuth" you would call your class BasicAuth
    /// inside that class, create properties exactly equal to the coding standard used in HTTPS, since they match 1:1, to avoid duplication,.
    /// so BasicAuth inherits from Auth would have the properties username and password in it.
    /// these interfaces are simply data models used for deserializing and serializing. 
    /// </summary>
    public interface IAuth
    {
        AuthType Type { get; }
    }
    /// <summary>
    /// if you need a basic username/password provider, inherit this interface
    /// to get both your username and password,
    /// all you have to do is implement this interface on your class, and it can then be referenced
    /// </summary>
    public interface IBasicAuth : IAuth
    {
        string Username { get; set; }
        string Password { get; set; }
    }
    /// <summary>
    /// if you need a basic oAUTH 2.0 provider, inherit this interface
    /// to get back the ClientID, Client Secret, QueryParams, Code, ApiRoot, AuthURl and ExchangeURL from your class, all you have to do is implement this interface on your class, and it can then be referenced
    /// </summary>
    public interface IOpenAuth : IAuth
    {
        string ClientId { get; set; }

        string ClientSecret { get; set; }

        string QueryParams { get; set; }

        string Code { get; set; }

        string APIroot { get; set; }

        string AuthUrl { get; set; }

        string ExchangeUrl { get; set; }

        bool ReAuthRequired { get; set; }

        string oAuthServiceName { get; set; }
    }

    /// <summary>
    /// if you need a token based authorization provider, inherit this interface
    /// all you have to do is implement this interface on your class, and it can then be referenced
    /// </summary>
    public interface ITokenAuth
    {
        string AuthToken { get; set; }
        string AuthKey { get; set; }
    }
}
