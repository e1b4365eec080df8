using Crestron.RAD.Common.Transports;

namespace WelvoLio
{
    /// <summary>
    /// Transport of an extension driver that talks to its device through its own library:
    /// the host's serial transport carries nothing.
    /// </summary>
    public class LCBaseTransport : ISerialTransport
    {
    }
}
