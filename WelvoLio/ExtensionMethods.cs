/*
 * Adds a JToken test that treats null, a JSON null, an empty array, an empty object and an empty
 * string alike as empty.
 */
using Newtonsoft.Json.Linq;

namespace WelvoLio
{
    public static class ExtensionMethods
    {
        public static bool IsNullOrEmpty(this JToken token)
        {
            // A string holding one space, or the number 0, is not empty by this test.
            return (token == null) ||
            (token.Type == JTokenType.Array && !token.HasValues) ||
            (token.Type == JTokenType.Object && !token.HasValues) ||
            (token.Type == JTokenType.String && token.ToString() == string.Empty) ||
            (token.Type == JTokenType.Null);
        }
    }
}
