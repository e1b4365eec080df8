// Stand-in for the controller SDK's lock (Crestron.SimplSharp.CCriticalSection): the code only constructs one
// (CwsServerHost keeps it in a field) and never enters it, so the stand-in carries no members.
namespace Crestron.SimplSharp
{
    public sealed class CCriticalSection
    {
    }
}
