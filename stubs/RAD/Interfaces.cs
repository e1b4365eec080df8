// Stand-in for the host driver framework's marker interfaces (Crestron.RAD.Common.Interfaces):
// ZALNONEX implements them; their members are unknown and nothing calls any.
namespace Crestron.RAD.Common.Interfaces
{
    public interface ICloudConnected
    {
    }

    public interface ISerial
    {
    }
}
