/*
 * Gateway protocol that stores the hardware, login, address, licence and feedback settings passed
 * in through SetUserAttribute, and re-raises every attribute change, recognised or not, through
 * the UserAttributeValueChanged event. Drivers registered by AddStaticDevice are handed to the
 * base gateway and also kept in a keyed dictionary. Dispose walks that dictionary to dispose each
 * driver, then clears it and disposes the base. Connect only raises the connected state.
 */
using System;
using System.Collections.Concurrent;
using Crestron.RAD.Common.BasicDriver;
using Crestron.RAD.Common.Enums;
using Crestron.RAD.Common.Exceptions;
using Crestron.RAD.Common.Interfaces;
using Crestron.RAD.Common.Interfaces.Driver;
using Crestron.RAD.Common.Transports;
using Crestron.RAD.DeviceTypes.Gateway;
using Crestron.SimplSharp;

namespace WelvoLio
{
	public class LcBaseGatewayProtocol : AGatewayProtocol
	{
		public string CurrentHardware;

		public string Username;
		public string Password;
		public string Ipaddress;
		public string LicenceKey;
		/// <summary>
		/// Keyed by the caller's key from AddStaticDevice. It holds only drivers whose key was new,
		/// and Dispose empties it.
		/// </summary>
		public readonly ConcurrentDictionary<string, ABasicDriver> _pairedDevices = new ConcurrentDictionary<string, ABasicDriver>();
		public bool _enablefeedback = false;

		public LcBaseGatewayProtocol(ISerialTransport transport, byte id) : base(transport, id)
		{
			CrestronConsole.PrintLine("Base Gateway");
		}

		public event EventHandler<UserAttributeValueEventArgs> UserAttributeValueChanged;


		/// <summary>
		/// Each check is a separate, case-sensitive comparison with no else. An id that matches
		/// none of them changes no field but is still passed on to UserAttributeValueChanged.
		/// </summary>
		public override void SetUserAttribute(string attributeId, string attributeValue)
		{
			if (attributeId == "Hardware List")
			{
				this.CurrentHardware = attributeValue;
			}
			if (attributeId == "Username")
				this.Username = attributeValue;
			if (attributeId == "APIPassword")
				this.Password = attributeValue;
			if (attributeId == StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="))
				this.Ipaddress = attributeValue;
			if (attributeId == StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIpF7bBMtahhgAH"))
				this.LicenceKey = attributeValue;

			this.UserAttributeStringValueChanged(attributeId, attributeValue);
		}

		/// <summary>
		/// Only the feedback flag is stored. Any other bool id is just forwarded as an event.
		/// </summary>
		public override void SetUserAttribute(string attributeId, bool attributeValue)
		{
			if (attributeId == "Enable CP4R Feedback")
				this._enablefeedback = attributeValue;

			this.UserAttributeBoolValueChanged(attributeId, attributeValue);
		}

		private void UserAttributeStringValueChanged(string attributeId, string attributeValue)
		{
			UserAttributeValueChanged?.Invoke(this, new UserAttributeStringValueListEventArgs(attributeId, attributeValue));
		}
		private void UserAttributeBoolValueChanged(string attributeId, bool attributeValue)
		{
			UserAttributeValueChanged?.Invoke(this, new UserAttributeBoolValueEventArgs(attributeId, attributeValue));
		}

		/// <summary>
		/// Stores nothing, so ushort attributes are only forwarded as events.
		/// </summary>
		public override void SetUserAttribute(string attributeId, ushort attributeValue)
		{
			UserAttributeValueChanged?.Invoke(this, new UserAttributeUshortValueEventArgs(attributeId, attributeValue));
		}


		public override void Dispose()
		{
			CrestronConsole.PrintLine(StringDecryptor.Decrypt("ksUo0LOsHC6nyyjap6IJUJHNL8WrvgBE9eA1xrSiFhe7w3zaou0eTqiEOMetuwAMpoo="), _pairedDevices.Count);
			// Values is a snapshot, so drivers added during the loop are not disposed here, and
			// null entries are skipped.
			foreach (ABasicDriver device in _pairedDevices.Values)
			{
				device?.Dispose();
			}

			// Clearing after the loop means a second Dispose call finds no drivers to dispose
			// again.
			_pairedDevices.Clear();
			base.Dispose();
		}

		public void AddStaticDevice(GatewayPairedDeviceInformation deviceinfo, ABasicDriver driver, string key)
		{
			AddPairedDevice(deviceinfo, driver);
			// If the key is already present, TryAdd returns false. The driver then stays
			// registered with the base but is not disposed by Dispose.
			_pairedDevices.TryAdd(key, driver);
		}

		/// <summary>
		/// Reports the connected state without opening or checking anything in this method.
		/// </summary>
		public void Connect()
		{
			ConnectionChangedEvent(true);
		}
	}
}
