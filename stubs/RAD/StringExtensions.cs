// Stand-in for the host driver framework's string extension methods (Crestron.RAD.Common.ExtensionMethods).
namespace Crestron.RAD.Common.ExtensionMethods
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }
    }
}
