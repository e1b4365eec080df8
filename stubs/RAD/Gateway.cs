// Stand-in for the host driver framework's gateway protocol (Crestron.RAD.DeviceTypes.Gateway):
// keeps the paired devices in memory, reports the connection state and carries the user-attribute event args.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Crestron.RAD.Common.BasicDriver;
using Crestron.RAD.Common.Transports;

namespace Crestron.RAD.DeviceTypes.Gateway
{
    /// <summary>
    /// Paired drivers are kept in a concurrent dictionary keyed by device id, so adding the same id
    /// again replaces the earlier driver. ConnectionChangedEvent sets IsConnected before raising
    /// ConnectionChanged, so handlers read the new state.
    /// </summary>
    public abstract class AGatewayProtocol : ABaseDriverProtocol
    {
        private readonly ConcurrentDictionary<string, ABasicDriver> pairedDevices = new ConcurrentDictionary<string, ABasicDriver>();

        protected AGatewayProtocol(ISerialTransport transport, byte id) : base(transport)
        {
            Id = id;
        }

        public byte Id { get; }

        public bool IsConnected { get; private set; }

        public IReadOnlyDictionary<string, ABasicDriver> PairedDevices => pairedDevices;

        public event EventHandler<bool> ConnectionChanged;

        protected void AddPairedDevice(GatewayPairedDeviceInformation info, ABasicDriver driver)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            pairedDevices[info.DeviceId] = driver;
        }

        protected void ConnectionChangedEvent(bool connected)
        {
            IsConnected = connected;

            ConnectionChanged?.Invoke(this, connected);
        }
    }

    public class GatewayPairedDeviceInformation
    {
        public GatewayPairedDeviceInformation(string deviceId, string name)
        {
            DeviceId = deviceId;
            Name = name;
        }

        public string DeviceId { get; }

        public string Name { get; }
    }

    public class UserAttributeValueEventArgs : EventArgs
    {
        protected UserAttributeValueEventArgs(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class UserAttributeStringValueListEventArgs : UserAttributeValueEventArgs
    {
        public UserAttributeStringValueListEventArgs(string id, string value) : base(id)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class UserAttributeBoolValueEventArgs : UserAttributeValueEventArgs
    {
        public UserAttributeBoolValueEventArgs(string id, bool value) : base(id)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class UserAttributeUshortValueEventArgs : UserAttributeValueEventArgs
    {
        public UserAttributeUshortValueEventArgs(string id, ushort value) : base(id)
        {
            Value = value;
        }

        public ushort Value { get; }
    }
}
