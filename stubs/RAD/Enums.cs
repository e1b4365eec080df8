// Stand-in for the host driver framework's user-attribute enums (Crestron.RAD.Common.Enums):
// only the members the driver uses.
namespace Crestron.RAD.Common.Enums
{
    public enum UserAttributeType
    {
        TCPPort
    }

    public enum UserAttributeRequiredForConnectionType
    {
        CONNECTION
    }

    public enum UserAttributeDataType
    {
        Text
    }
}
