using Crestron.RAD.Common.BasicDriver;
using Crestron.RAD.Common.Transports;

namespace WelvoLio
{
    /// <summary>
    /// Protocol of an extension driver: keeps the device address and login the host hands over as user attributes.
    /// </summary>
    public class LCBaseProtocol : ABaseDriverProtocol
    {
        public string Ipaddress;
        public string Username;
        public string Password;

        public LCBaseProtocol(ISerialTransport transport, int commsFeedbackEnabled) : base(transport)
        {
        }

        public override void SetUserAttribute(string attributeId, string attributeValue)
        {
            if (attributeId == StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="))
                Ipaddress = attributeValue;
            if (attributeId == StringDecryptor.Decrypt("mshE9sOzwzZVyjxG2g=="))
                Username = attributeValue;
            if (attributeId == StringDecryptor.Decrypt("kszY0qOkwzZVyjxGsKfowg=="))
                Password = attributeValue;

            base.SetUserAttribute(attributeId, attributeValue);
        }
    }
}
