/*
 * Per-method flags; a true flag makes that HTTP method require a valid token.
 */
namespace WelvoLio
{
    internal class AuthenticationPolicy
    {
        public bool Get { get; set; }
        public bool Post { get; set; }
        public bool Put { get; set; }
        public bool Delete { get; set; }
        public bool Patch { get; set; }
        public bool Options { get; set; }
    }
}
