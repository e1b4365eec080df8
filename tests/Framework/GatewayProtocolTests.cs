/*
 * Exercises LcBaseGatewayProtocol directly, without a host. The first test shows that every
 * SetUserAttribute call raises an event typed by its value, and that some names also fill fields.
 * The second pairs a device, connects, and checks that Dispose disposes paired devices and empties
 * the internal table.
 */
using System.Collections.Generic;
using Crestron.RAD.Common.BasicDriver;
using Crestron.RAD.DeviceTypes.Gateway;
using WelvoLio;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// B5: the gateway protocol base keeps user attributes, pairs devices, reports the connection and disposes.
    /// </summary>
    public class GatewayProtocolTests
    {
        [Fact]
        public void User_attributes_set_fields_and_raise_their_events()
        {
            // Made with null and 1 as its arguments; nothing else is set up.
            var protocol = new LcBaseGatewayProtocol(null, 1);
            var raised = new List<UserAttributeValueEventArgs>();
            protocol.UserAttributeValueChanged += (sender, e) => raised.Add(e);

            // Known names fill their fields: hardware, user name, password, address and licence
            // key.
            protocol.SetUserAttribute("Hardware List", "panel");
            protocol.SetUserAttribute("Username", "installer");
            protocol.SetUserAttribute("APIPassword", "panel-pass");
            protocol.SetUserAttribute(StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="), "127.0.0.1");
            protocol.SetUserAttribute(StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIpF7bBMtahhgAH"), "KEY");
            // An unknown name is not an error: it fills no field but still raises an event.
            protocol.SetUserAttribute("Other", "ignored");
            protocol.SetUserAttribute("Enable CP4R Feedback", true);
            protocol.SetUserAttribute("Other flag", false);
            protocol.SetUserAttribute("Port", (ushort)41794);

            Assert.Equal(new[] { "panel", "installer", "panel-pass", "127.0.0.1", "KEY" },
                new[] { protocol.CurrentHardware, protocol.Username, protocol.Password, protocol.Ipaddress, protocol.LicenceKey });
            Assert.True(protocol._enablefeedback);
            // Nine calls, nine events, so known names raise one too.
            Assert.Equal(9, raised.Count);
            // Index 5 is the sixth call, "Other"; the event type follows the value's type (string,
            // bool or ushort).
            var text = Assert.IsType<UserAttributeStringValueListEventArgs>(raised[5]);
            Assert.Equal(("Other", "ignored"), (text.Id, text.Value));
            var flag = Assert.IsType<UserAttributeBoolValueEventArgs>(raised[7]);
            Assert.Equal(("Other flag", false), (flag.Id, flag.Value));
            var number = Assert.IsType<UserAttributeUshortValueEventArgs>(raised[8]);
            Assert.Equal(("Port", (ushort)41794), (number.Id, number.Value));
        }

        [Fact]
        public void Paired_devices_are_kept_connected_and_disposed()
        {
            var protocol = new LcBaseGatewayProtocol(null, 1);
            var device = new ABasicDriver();
            bool? reported = null;
            protocol.ConnectionChanged += (sender, connected) => reported = connected;

            // The device is found under its pairing id in PairedDevices and under the key in
            // _pairedDevices.
            protocol.AddStaticDevice(new GatewayPairedDeviceInformation("area-1", "Ground Floor"), device, "key-1");
            Assert.Same(device, protocol.PairedDevices["area-1"]);
            Assert.Same(device, protocol._pairedDevices["key-1"]);

            // Connect reports true through ConnectionChanged and sets IsConnected.
            protocol.Connect();
            Assert.True(reported);
            Assert.True(protocol.IsConnected);

            // Dispose disposes each paired device and clears _pairedDevices.
            protocol.Dispose();
            Assert.True(device.IsDisposed);
            Assert.Empty(protocol._pairedDevices);
        }
    }
}
