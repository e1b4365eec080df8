// Stand-in for the obfuscator's string helper (WelvoLio.StringDecryptor): returns its argument unchanged;
// it decodes nothing.
namespace WelvoLio
{
    public static class StringDecryptor
    {
        public static string Decrypt(string s) => s;
    }
}
