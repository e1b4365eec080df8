// Stand-in for the host driver framework's driver protocol and basic driver bases (Crestron.RAD.Common.BasicDriver).
// ABaseDriverProtocol keeps its transport and the driver data it is initialised with; the SetUserAttribute
// overloads are the host's hooks that protocols override (the base does nothing with a value).
using System;
using Crestron.RAD.Common.Transports;

namespace Crestron.RAD.Common.BasicDriver
{
    public abstract class ABaseDriverProtocol : IDisposable
    {
        protected ABaseDriverProtocol(ISerialTransport transport)
        {
            Transport = transport;
        }

        public ISerialTransport Transport { get; }

        public object DriverData { get; private set; }

        public virtual void Initialize(object driverData)
        {
            DriverData = driverData;
        }

        public virtual void SetUserAttribute(string attributeId, string attributeValue)
        {
        }

        public virtual void SetUserAttribute(string attributeId, bool attributeValue)
        {
        }

        public virtual void SetUserAttribute(string attributeId, ushort attributeValue)
        {
        }

        public virtual void Dispose()
        {
            (Transport as IDisposable)?.Dispose();
        }
    }

    public class ABasicDriver : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
