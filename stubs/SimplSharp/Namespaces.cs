// Stand-in for parts of the controller SDK (Crestron.SimplSharp.CrestronSockets, Crestron.SimplSharp.Net.Http,
// Crestron.SimplSharpPro) that the code imports but takes nothing from: each namespace only has to exist.
namespace Crestron.SimplSharp.CrestronSockets
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Crestron.SimplSharp.Net.Http
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Crestron.SimplSharpPro
{
    internal static class NamespacePlaceholder
    {
    }
}
