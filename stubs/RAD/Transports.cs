// Stand-in for the host driver framework's transport interface (Crestron.RAD.Common.Transports):
// the type a driver's protocol is built on. The host's members are unknown and the code calls none.
namespace Crestron.RAD.Common.Transports
{
    public interface ISerialTransport
    {
    }
}
