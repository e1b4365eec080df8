// Stand-in for namespaces of the host driver framework (Crestron.RAD.Common.Logging, .Exceptions,
// .Interfaces.Driver) that the code imports but uses nothing from. A namespace exists for the
// compiler only when it holds a type, so each one holds an internal marker and nothing else.
namespace Crestron.RAD.Common.Logging
{
    internal static class NamespaceMarker
    {
    }
}

namespace Crestron.RAD.Common.Exceptions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Crestron.RAD.Common.Interfaces.Driver
{
    internal static class NamespaceMarker
    {
    }
}
