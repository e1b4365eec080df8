/*
 * ZALNONEX connects a Crestron extension-device UI to a Hardware object from the
 * InnerRangeHardware library, which talks to an alarm controller. Connect loads the saved
 * InnerExtDriverSettings and copies credentials from the LCBaseProtocol. It then builds Hardware,
 * subscribes to its monitor and activity events, logs in and picks either an online or an offline
 * UI. UI actions arrive through SetDriverPropertyValue or through DoCommand, which runs
 * DoCommandCallback off-thread to arm or disarm the configured area. When a PIN is required, the
 * action is parked in CommandSet and DelaySet until CheckPin validates the PIN.
 * Hardware_MonitorUpdated tracks each reporting ID's state, updates UI feedback and fires the
 * per-area programmable events by reflection. A five-minute timer refreshes the area summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Crestron.RAD.Common;
using Crestron.RAD.Common.Attributes.Programming;
using Crestron.RAD.Common.Enums;
using Crestron.RAD.Common.ExtensionMethods;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using Crestron.RAD.Common.Logging;
using Crestron.RAD.Common.Transports;
using Crestron.RAD.DeviceTypes.ExtensionDevice;
using Crestron.RAD.DeviceTypes.Gateway;
using Crestron.SimplSharp;
using Crestron.SimplSharp.Net.Http;
using Crestron.SimplSharpPro;
using InnerRangeHardware;
using InnerRangeHardware.DTO;
using Microsoft.CSharp.RuntimeBinder;


using WelvoLio;
using System.Timers;
using InnerRangeHardware.Entity;
using InnerRangeHardware.EventArg;
using Crestron.RAD.Common.Interfaces;
using System.Text.RegularExpressions;
using System.Linq.Expressions;
using System.Reflection;
using LC.Debugger.LCDebugger;

namespace VELRAZO
{
    /// <summary>
    /// One instance drives the UI for a single area, the one whose id is stored in IROption.AreaID.
    /// The programmable operations and events further down can address any area with reporting ID 1
    /// to 20.
    /// </summary>
    public class ZALNONEX : LcBaseExtension, ICloudConnected, ISerial, IDebugContext

    {
        #region Fields      

        /// <summary>
        /// Typed view of BaseDriverSettings. It is reassigned every time BaseDriverSettings is
        /// replaced (in the constructor and in Connect), so both names always refer to the same
        /// object. Device and IROption are read and written through it.
        /// </summary>
        private InnerExtDriverSettings _driverSettings;
        /// <summary>
        /// Null until Connect constructs it. Code that uses ?. or checks for null tolerates a
        /// missing instance. The UI command handlers, CheckPin, UpdateZones, SetAreaState and the
        /// programmable operations dereference it directly, so they assume Connect has already run.
        /// </summary>
        Hardware hardware;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread, not the thread that
        /// called Connect.
        /// </summary>
        private readonly Timer pollTimer;
        /// <summary>
        /// Console debugger created in the constructor with MaximumLevel 4.
        /// </summary>
        private readonly IDebugger crestronConsoleDebugger;
        #endregion

        #region Constructor
        /// <summary>
        /// Standalone form: passes the product id from StringDecryptor.Decrypt to the private
        /// constructor, with isPlatformChild false and an empty hash.
        /// </summary>
        public ZALNONEX() : this(StringDecryptor.Decrypt("Z1NvQ11aUXhaWU0="), false, String.Empty)
        {
        }
        /// <summary>
        /// Platform-child form: same product id, but isPlatformChild is true and the caller's hash
        /// is passed through to the base class.
        /// </summary>
        public ZALNONEX(string hash) : this(StringDecryptor.Decrypt("Z1NvQ11aUXhaWU0="), true, hash)
        {

        }

        /// <summary>
        /// Set to 1 by OnHardwareDebugUpdated when hardware debug is switched on. Nothing in this
        /// class lowers it again when debug is switched off.
        /// </summary>
        public int DebugLevel { get; set; }

        /// <summary>
        /// Mirrors the hardware-debug flag last passed to OnHardwareDebugUpdated.
        /// </summary>
        public bool DebugEnabled { get; set; }

        /// <summary>
        /// Maps an area reporting ID to the last PublicState bitmask handled by
        /// Hardware_MonitorUpdated. FlagChanged reads the previous value from here before
        /// Hardware_MonitorUpdated overwrites it. An entry is added the first time a reporting ID
        /// is seen.
        /// </summary>
        Dictionary<int, int> currentStates = new Dictionary<int, int>();

        /// <summary>
        /// Backing field for CurrentArmActionIdentifier; only the property setter writes it.
        /// </summary>
        private string _currentArmActionIdentifier;

        /// <summary>
        /// Order matters here. The settings object must exist before Messages, Zones and the UI
        /// pieces that read it, and the timer is built disabled so nothing polls before Connect
        /// runs.
        /// </summary>
        private ZALNONEX(string productId, bool isPlatformChild, string hash) : base(productId, isPlatformChild, hash)
        {
            // Start time used by HoursSinceLoad and printed in each poll log line.
            Loaded = DateTime.Now;

            crestronConsoleDebugger = new CrestronConsoleDebugger() { MaximumLevel = 4 };

            // Default settings so the object is usable before Connect loads any persisted copy.
            // Connect gives this instance a GUID if nothing was saved.
            BaseDriverSettings = new InnerExtDriverSettings();

            // The cast always succeeds here because the object was created as
            // InnerExtDriverSettings on the previous line.
            _driverSettings = (InnerExtDriverSettings)BaseDriverSettings;

            // Created in the constructor so that SetDriverPropertyValue, RebuildUI and
            // ActivityUpdated can use Messages even before Connect.
            Messages = new ArmMessages(this, 10);

            // Starts empty; UpdateZones refills it each time RebuildUI runs.
            Zones = new List<zonesUI>();

            // Removes two base user attributes before the device definition and translations are
            // added.
            AdjustAttributes();

            // Registers translations and two string properties. It runs once, during construction.
            CreateDeviceDefinition();

            // 300000 ms is five minutes between polls. Enabled is false so polling starts only
            // when Connect calls Start.
            pollTimer = new Timer()
            {
                Interval = 300000d,
                Enabled = false
            };

            // Each tick requests the area summary and logs memory and uptime; see
            // PollTimer_Elapsed.
            pollTimer.Elapsed += PollTimer_Elapsed;

            // The instance is marked connected at construction, before any login has been
            // attempted. Real controller readiness is shown separately through
            // hardware.SystemReady in Refresh.
            Connected = true;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Set once in the constructor; HoursSinceLoad measures from it.
        /// </summary>
        public DateTime Loaded { get; set; }

        /// <summary>
        /// Whole hours since construction, truncated by the int cast. For example, 90 minutes after
        /// Loaded gives 1, and 59 minutes gives 0.
        /// </summary>
        public int HoursSinceLoad => (int)DateTime.Now.Subtract(Loaded).TotalHours;

        /// <summary>
        /// One zonesUI per area known to the hardware. This list is passed into ZALNONEXUI, so it
        /// must be refilled before a UI is built.
        /// </summary>
        public List<zonesUI> Zones { get; set; }

        #endregion
        #region UserInput
        /// <summary>
        /// Here Change value to hardware and restart UI
        /// </summary>
        /// <param name="propertyKey"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override IOperationResult SetDriverPropertyValue<T>(string propertyKey, T value)
        {
            // Each handled key stores its value, saves the settings and returns Success, even when
            // the value has the wrong type and nothing was stored. Keys not listed here go to the
            // base implementation.
            switch (propertyKey)
            {
                // Only the saved address changes here. The existing Hardware keeps the address it
                // was built with until the reconnect command calls ReConnect with the saved
                // settings.
                case UITags.HOSTNAME:

                    if (value is string sValue)
                    {
                        // Stored in Device. UpdateUserAttributes and the reconnect command later
                        // read the address from here.
                        _driverSettings.Device.IpAddress = sValue;

                        SetValueToProperty(propertyKey, sValue);

                        Commit();
                    }

                    // Saving and refreshing run even when value was not a string, so the UI is
                    // redrawn from the unchanged settings.
                    SaveDriverSettings();

                    Refresh(); 
                    
                    return new OperationResult(OperationResultCode.Success);

                // Same flow as the host name: stored in Device.UserName and used at the next
                // reconnect or attribute refresh.
                case UITags.USERNAME:

                    if (value is string uValue)
                    {
                        _driverSettings.Device.UserName = uValue;

                        SetValueToProperty(propertyKey, uValue);

                        Commit();
                    }

                    SaveDriverSettings();

                    Refresh();

                    return new OperationResult(OperationResultCode.Success);

                // Same flow for the password, stored in Device.Password.
                case UITags.PASS:

                    if (value is string pValue)
                    {
                        _driverSettings.Device.Password = pValue;

                        SetValueToProperty(propertyKey, pValue);

                        Commit();
                    }

                    SaveDriverSettings();
                    
                    Refresh();

                    return new OperationResult(OperationResultCode.Success);

                // Replaces the whole PIN buffer with the typed text instead of appending digits,
                // which the keypad command in DoCommandCallback does.
                case UITags.KEYPAD_PIN:

                    if (value is string fValue)
                    {
                        // Kept in memory only; SaveDriverSettings below does not persist
                        // EnteredPin.
                        EnteredPin = fValue;

                        SetValueToProperty(propertyKey, fValue);

                        Commit();
                    }

                    // system check for pin
                    if(EnteredPin.Length > 5)
                    {
                        // Runs only once the buffer holds 6 or more characters. For example,
                        // "12345" is ignored and "123456" is checked. The call blocks this thread
                        // until verification and any resulting arm or disarm request finish.
                        CheckPin().GetAwaiter().GetResult();
                    }

                    SaveDriverSettings();

                    Refresh();

                    return new OperationResult(OperationResultCode.Success);
                // Switching whether disarming needs a PIN rebuilds the UI definition, so the new
                // requirement shows up straight away.
                case UITags.DISARM_PIN_REQ:

                    if (value is bool disPin)
                    {
                        // Read by the disarm command case in DoCommandCallback to decide between
                        // showing the keypad and disarming at once.
                        _driverSettings.IROption.DisarmPinRequired = disPin;
 
                        Refresh();

                        // RebuildUI calls UpdateZones, which reads hardware.HardwareAreas, so this
                        // assumes Connect has created hardware.
                        RebuildUI();
                    }

                    SaveDriverSettings();

                    Refresh();

                    return new OperationResult(OperationResultCode.Success);
                // Switching whether the quick arm needs a PIN. It uses the same rebuild sequence
                // as the disarm flag but does no final Refresh.
                case UITags.QUARM_PIN_REQ:

                    if (value is bool qPin)
                    {
                        // Read by the command case whose name is the empty string.
                        _driverSettings.IROption.QuickArmPinRequired = qPin;

                        Refresh();

                        RebuildUI();
                    }

                    SaveDriverSettings();

                    return new OperationResult(OperationResultCode.Success);

                // Switching whether the six arm-away, arm-stay and arm-sleep command cases need a
                // PIN. It uses the same rebuild sequence.
                case UITags.ADARM_PIN_REQ:

                    if (value is bool aPin)
                    {
                        // One flag covers all six arm command cases in DoCommandCallback.
                        _driverSettings.IROption.AdvancedArmPinRequired = aPin;

                        Refresh();

                        RebuildUI();
                    }

                    SaveDriverSettings();

                    return new OperationResult(OperationResultCode.Success);
            }
            // Unhandled keys go to the base class, which may have its own handling.
            return base.SetDriverPropertyValue(propertyKey, value);
        }

        /// <summary>
        /// Builds a fresh online UI from the current settings, messages and zones, then tells the
        /// platform to reload the UI definition.
        /// </summary>
        private void RebuildUI()
        {
            // Must run before the UI is built, because ZALNONEXUI receives the Zones list.
            UpdateZones();

            // Call this function if you want to update the UI with new values
            UserInterface = new ZALNONEXUI(_driverSettings, this, Messages, Zones);

            DPrint(StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+OYp3Ki5RV6A7Q=="), string.Empty);

            // Without this event the platform keeps showing the previous UI definition.
            RaiseUiDefinitionChangedEvent();
        }


        /// <summary>
        /// The object-scoped overload ignores objectId and calls the base two-argument overload
        /// directly. Per-object property changes therefore skip the switch in the override above.
        /// </summary>
        protected override IOperationResult SetDriverPropertyValue<T>(string objectId, string propertyKey, T value)
        {
            return base.SetDriverPropertyValue(propertyKey, value);
        }
        /// <summary>
        /// Turning debug on raises DebugLevel to 1. Turning it off only clears DebugEnabled.
        /// </summary>
        protected override void OnHardwareDebugUpdated(bool hardwareDebug)
        {
            DPrint(string.Format(StringDecryptor.Decrypt("**********************Hardware Debug: {0}**************"), hardwareDebug), string.Empty);

            if (hardwareDebug)
            {
                DebugLevel = 1;
            }

            DebugEnabled = hardwareDebug;
        }

        #endregion

        /// <summary>
        /// Creates the transport and then a protocol over it, initialised from DriverData. Connect
        /// later reads the address and credentials from this protocol object.
        /// </summary>
        protected override void Init()
        {
            ConnectionTransport = new LCBaseTransport();

            DeviceProtocol = new LCBaseProtocol(ConnectionTransport, commsFeedbackEnabled: 1);

            DeviceProtocol.Initialize(DriverData);
        }

        /// <summary>
        /// Runs on a timer thread every five minutes once Connect has started the timer. The
        /// summary's return value is not used here, and nothing happens if hardware is still null.
        /// </summary>
        private void PollTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // get latest info

            hardware?.GetAreasSummary();

            // Logs free RAM, HoursSinceLoad and Loaded, formatted with a string from
            // StringDecryptor.Decrypt.
            LcdLogger.Event(Lcd.Logging.Abstractions.LogEventLevel.Verbose, string.Format("RAMFREE: {0} | Time running: {1} since {2}", CrestronEnvironment.SystemInfo.RamFree, HoursSinceLoad, Loaded.ToString(StringDecryptor.Decrypt("sg=="))));
        }

        /// <summary>
        /// No local changes; the base class resolves the UI definition from the folder path.
        /// </summary>
        protected override string GetUiDefinition(string uiFolderPath)
        {
            return base.GetUiDefinition(uiFolderPath);
        }

        /// <summary>
        /// Connects and sets states according to data in DriverSettings.
        /// </summary>
        public override void Connect()
        {
            // Load state
            object setting = GetDriverSettings();

            // With saved settings, both settings references switch to the loaded object. Otherwise
            // the constructor's defaults get a new GUID once and are saved, so later connects take
            // the first branch.
            if (setting != null)
            {
                BaseDriverSettings = setting as InnerExtDriverSettings;

                // Keeps _driverSettings pointing at the same object as BaseDriverSettings after
                // the swap.
                _driverSettings = (InnerExtDriverSettings)BaseDriverSettings;
            }
            else
            {
                // One time only - create new GUID id
                BaseDriverSettings.UniqueID = Guid.NewGuid().ToString();

                // The save happens right away, so the GUID stays the same across restarts instead
                // of being regenerated on every Connect.
                SaveDriverSettings(BaseDriverSettings);
            }

            // All controller work is inside this block. If the protocol is not an LCBaseProtocol,
            // hardware stays null and the offline UI is chosen further down.
            if (DeviceProtocol is LCBaseProtocol LCProt)
            {
                // this should set the adapter to not attempt hardware comms,
                // will not break anything, just wont do anything, for instances
                // when ip and password etc are blank. 

                try
                {
                    if(LCProt.Ipaddress != null)
                    {
                        DPrint(string.Empty, StringDecryptor.Decrypt("lssy26GuEQ=="));
                    }

                    // Protocol credentials overwrite the saved Device values on every Connect,
                    // including any values entered earlier through SetDriverPropertyValue. If this
                    // fails, it is only printed to the console and Connect carries on.
                    try
                    {
                        _driverSettings.Device.IpAddress = LCProt.Ipaddress;
                        _driverSettings.Device.UserName = LCProt.Username;
                        _driverSettings.Device.Password = LCProt.Password;
                        SaveDriverSettings();
                    }
                    catch (Exception ex)
                    {
                        CrestronConsole.PrintLine("============  driver setting Exception ====  " + ex.Message);
                    }
              

                    DPrint(StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+JU="), StringDecryptor.Decrypt("lssy26GuEQ=="));

                    // If any credential is null, empty or equal to one of the literals from
                    // StringDecryptor.Decrypt, all three are replaced with fixed literals.
                    // Hardware is still constructed with those values afterwards.
                    if (string.IsNullOrEmpty(LCProt.Ipaddress) || string.IsNullOrEmpty(LCProt.Username) || string.IsNullOrEmpty(LCProt.Password) || string.Equals(LCProt.Ipaddress, StringDecryptor.Decrypt("+A==")) || string.Equals(LCProt.Username, StringDecryptor.Decrypt("+Ik=")) || string.Equals(LCProt.Password, StringDecryptor.Decrypt("+Ik=")))
                    {
                        DPrint(string.Empty, StringDecryptor.Decrypt("lssy26GuEQ=="));


                        DPrint(string.Empty, StringDecryptor.Decrypt("lssy26GuEQ=="));
                        LCProt.Ipaddress = StringDecryptor.Decrypt("");
                        LCProt.Username = StringDecryptor.Decrypt("+Ik=");
                        LCProt.Password = StringDecryptor.Decrypt("+Ik=");

                        DPrint(string.Empty, StringDecryptor.Decrypt("lssy26GuEQ=="));
                    }
             

                    // A new Hardware is built with MonitorRequired.True and a fresh GUID on every
                    // Connect. Both event handlers are attached before LoginHardware runs.
                    try
                    {
                        hardware = new Hardware(LCProt.Ipaddress, LCProt.Username, LCProt.Password, LcdLogger, MonitorRequired.True, Guid.NewGuid().ToString());

                        // Area state changes reach the UI and the programmable events through this
                        // handler.
                        hardware.MonitorUpdated += Hardware_MonitorUpdated;

                        CurrentHardwareName = StringDecryptor.Decrypt("nPR8") + LCProt.Ipaddress;

                        // Activity messages for the configured area go to Messages through this
                        // handler.
                        hardware.ActivityUpdated += ActivityUpdated;

                        DPrint(string.Empty, StringDecryptor.Decrypt("lssy26GuEQ=="));
                    }
                    catch (Exception ex)
                    {
                        // If construction fails, hardware keeps whatever value it had before. On a
                        // first Connect that is null, which later leads to the offline UI.
                        LcdLogger.Exception(ex, StringDecryptor.Decrypt("kNw/0LS5DBG7hDXb5IUEDLHTPceh7SYMsMUo3Kuj"));
                    }


                    try
                    {
                        CurrentHardwareName = StringDecryptor.Decrypt("nPR8") + LCProt.Ipaddress;

                        // Takes at least three seconds because of the fixed delay inside
                        // LoginHardware. Exceptions from the login task are caught and logged
                        // here.
                        LoginHardware();
                    }
                    catch (Exception ex)
                    {
                        LcdLogger.Exception(ex, string.Empty);
                    }

                    try
                    {
                        // Pushes the post-login readiness into IROK and IRERR before the area
                        // summary is requested.
                        Refresh();

                        hardware?.GetAreasSummary();
                    }
                    catch (Exception ex)
                    {
                        LcdLogger.Exception(ex, string.Empty);
                    }   
                }
                catch (Exception ex)
                {
                    // Outer catch, so a failure anywhere in the controller setup still lets
                    // base.Connect and the UI selection run.
                    LcdLogger.Exception(ex, StringDecryptor.Decrypt("kNw/0LS5DBG7hDXb5O0mEbvKOdawpAoQ9ek5wayiAQ=="));
                }
            }

            try
            {
                // Base connection failures are logged but not rethrown, so the UI and the polling
                // timer are still set up.
                base.Connect();
            }
            catch (Exception ex)
            {
                LcdLogger.Exception(ex, string.Empty);
            }

            try
            {
                DPrint(StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+OYp3KipDBCyhAn8"), StringDecryptor.Decrypt("lssy26GuEQ=="));
               
                // The offline UI is used when there is no controller or it is not ready. Otherwise
                // the full UI is built and, if an area has been chosen, its current state is
                // pushed out.
                if (hardware == null || !hardware.SystemReady)
                {
                    UserInterface = new ZalnonexuiOffline(_driverSettings, this);

                    DPrint(StringDecryptor.Decrypt("************************** UI Loaded ***********************"), StringDecryptor.Decrypt("lssy26GuEQ=="));
                }
                else
                {
                    RebuildUI();

                    hardware?.GetAreasSummary();

                    // SetAreaState looks up AreaID in hardware.HardwareAreas.Areas with the
                    // indexer and does not check the key first. If that lookup throws, the catch
                    // below logs it.
                    if (!_driverSettings.IROption.AreaID.IsNullOrWhiteSpace())
                    {
                        // Set area state
                        SetAreaState();
                    }
                }
            }
            catch (Exception e)
            {
                LcdLogger.Exception(e, string.Format(StringDecryptor.Decrypt("hcUowrygQQamRgJGBpQ==\n smsgCz"), e));
            }

            // Polling starts only after the UI has been chosen. A later Connect calls Start again
            // on the same timer.
            pollTimer.Start();

            // Final push of the settings and readiness flags, whichever UI was chosen.
            Refresh();
        }

        /// <summary>
        /// Starts the login, waits a fixed 3000 ms, then blocks until the login task completes. A
        /// fast login still costs three seconds, and an exception from the task is rethrown to the
        /// caller.
        /// </summary>
        private void LoginHardware()
        {
            if (hardware != null)
            {
                Task login = hardware.Login();

                DPrint(StringDecryptor.Decrypt("************************** Login In ***********************"), StringDecryptor.Decrypt("=============================================================="));

                // This fixed pause comes before the wait on the login task itself, so the two
                // waits add up rather than overlap.
                Task.Delay(3000).GetAwaiter().GetResult();

                // GetAwaiter().GetResult() rethrows the task's original exception rather than an
                // AggregateException.
                login.GetAwaiter().GetResult();

                // Readiness is judged only by SystemReady after the login finishes. Only a ready
                // controller updates the three connection text lines and the connection type.
                if (hardware.SystemReady)
                {
                    DPrint(StringDecryptor.Decrypt("}cUowrygQQamAmKm5q4="), StringDecryptor.Decrypt("hcUowrygQQamkjHAsrADJrXGEuSnowmsk/E="));

                    SetConnectionInfo(true, StringDecryptor.Decrypt("KcE3zKugERCwvTbMoKIEAdg="), StringDecryptor.Decrypt("eskswqijCxam1Sg="));
                }
                else
                {
                    DPrint(StringDecryptor.Decrypt("hcUowrygQQamkjHAsrADJrXGEuSnoiEJqN8="), StringDecryptor.Decrypt("=============================================================="));
                }
            }
            else
            {
                DPrint(StringDecryptor.Decrypt("************************** Hardware Null ***********************"), StringDecryptor.Decrypt("=============================================================="));
            }
        }

        /// <summary>
        /// Rebuilds Zones from scratch, one zonesUI per entry in hardware.HardwareAreas.Areas, in
        /// the dictionary's enumeration order. With no areas, the list ends up empty.
        /// </summary>
        private void UpdateZones()
        {
            Zones.Clear();

            foreach (var item in hardware.HardwareAreas.Areas)
            {
                DPrint(String.Format("************************** UPDATE ZONES {0} ***********************", item.Value.EntityInfo), StringDecryptor.Decrypt("=============================================================="));

                Zones.Add(new zonesUI(item.Value.EntityInfo));
            }
        }

        /// <summary>
        /// Activity for other areas is only logged. Each message for the configured area is merged
        /// into Messages through AddUpdateFields.
        /// </summary>
        private void ActivityUpdated(object sender, InnerRangeActivityEventArgs e)
        {
            DPrint(StringDecryptor.Decrypt("doo7zqE=") + e.UnityIdentifier + StringDecryptor.Decrypt("9YlxmOngRQ==") + _driverSettings.IROption.AreaID, StringDecryptor.Decrypt("=============================================================="));

            // For this area
            if (e.UnityIdentifier == _driverSettings.IROption.AreaID)
            {
                foreach (var item in e.Messages)
                {
                    Messages.AddUpdateFields(item);
                }
            }
        }

        /// <summary>
        /// Writes the three text lines and commits them once. A null status leaves CONNECTIONTYPE
        /// unchanged, while true and false select one of two literals from StringDecryptor.Decrypt.
        /// </summary>
        private void SetConnectionInfo(bool? status, string line1 = "", string line2 = "", string line3 = "")
        {
            DPrint(StringDecryptor.Decrypt("hsEo9qujCxu20DXaqoQLGLo="), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhP"));
            SetValueToProperty(UITags.TEXTLINE1, line1);
            DPrint(StringDecryptor.Decrypt("hsEo9qujCxu20DXaqoQLGLo="), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhM"));
            SetValueToProperty(UITags.TEXTLINE2, line2);
            DPrint(StringDecryptor.Decrypt("hsEo9qujCxu20DXaqoQLGLo="), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhN"));
            SetValueToProperty(UITags.TEXTLINE3, line3);
            DPrint(StringDecryptor.Decrypt("hsEo9qujCxu20DXaqoQLGLo="), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhK"));
            // Passing null, as the reconnect command does first, changes only the text lines and
            // leaves the connection type as it was.
            if (status != null)
            {
                SetValueToProperty(UITags.CONNECTIONTYPE, status.Value ? StringDecryptor.Decrypt("so4Ypp2VBg==") : StringDecryptor.Decrypt("i+ozwYeiCxCwxyjQoA=="));
            }

            // A single Commit publishes all the properties set above together.
            Commit();

        }

        private void SetErrorInfo(InceptionDevice setting, string message, string messageDetail = "")
        {
            DPrint(StringDecryptor.Decrypt("hsEo8La/Cgycyjra"), 
                StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhP"));

            SetValueToProperty(UITags.TEXTLINE1, string.Empty);

            DPrint(StringDecryptor.Decrypt("hsEo8La/Cgycyjra"), 
                StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhM"));

            SetValueToProperty(UITags.TEXTLINE2, message);

            DPrint(StringDecryptor.Decrypt("hsEo8La/Cgycyjra"), 
                StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhN"));

            SetValueToProperty(UITags.TEXTLINE3, messageDetail);

            DPrint(StringDecryptor.Decrypt("hsEo8La/Cgycyjra"), 
                StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhK"));

            Commit();

            // With a null setting, as in the reconnect command's missing-device case, only the
            // text lines change.
            if (setting != null)
            {
                setting.IsConnected = false;

                SetValueToProperty(UITags.CONNECTIONTYPE, StringDecryptor.Decrypt("i+ozwYeiCxCwxyjQoA=="));
            }

            // Saving persists the IsConnected change made above when a device was supplied.
            SaveDriverSettings();

            Refresh();
        }

        /// <summary>
        /// Assigning any value, even the current one, first hides the arm messages through
        /// OnNewArmActivitySet and then stores the new value.
        /// </summary>
        public string CurrentArmActionIdentifier
        {
            get
            {
                return _currentArmActionIdentifier;
            }
            set
            {
                OnNewArmActivitySet();
                _currentArmActionIdentifier = value;
            }
        }

        /// <summary>
        /// Runs before every direct arm or disarm request in DoCommandCallback and on each
        /// CurrentArmActionIdentifier assignment.
        /// </summary>
        private void OnNewArmActivitySet()
        {
            DPrint(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("msoS0LOMFxOUxyjcsqQRB4bBKA=="));

            ClearArmMessages();
        }

        /// <summary>
        /// Hides Messages without removing its entries.
        /// </summary>
        private void ClearArmMessages()
        {
            Messages.Hide();
        }

        /// <summary>
        /// Created in the constructor. ActivityUpdated fills it, and the UI built in RebuildUI
        /// receives it.
        /// </summary>
        public ArmMessages Messages { get; set; }
        /// <summary>
        /// Queues DoCommandCallback on the thread pool and returns the base result at once. The
        /// callback's OperationResult and any exception it throws are never seen by this method.
        /// </summary>
        protected override IOperationResult DoCommand(string command, string[] parameters)
        {

            // Command and parameters are wrapped in an anonymous object; DoCommandCallback reads
            // them back through dynamic.
            Task.Run(() => DoCommandCallback(new { Command = command, Parameters = parameters }));

            return base.DoCommand(command, parameters);
        }

        /// <summary>
        /// Picks a case by comparing the command with literals from StringDecryptor.Decrypt. Cases
        /// that end with break fall through to the final return. Their result only matters to a
        /// caller that awaits this task, and DoCommand does not.
        /// </summary>
        async Task<object> DoCommandCallback(object data)
        {
            string command = ((dynamic)data).Command as string;

            string[] parameters = ((dynamic)data).Parameters as string[];

            DPrint(string.Empty, string.Empty);

            switch (command)
            {
                // Status case. If the controller reports ready, the connected text is rewritten.
                // The UI is refreshed either way.
                case string c when c == StringDecryptor.Decrypt("gcUu24+WBxKuwDjBuw=="):

                    DPrint(string.Empty, StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhP"));

                    if (hardware.SystemReady)

                    {
                        SetConnectionInfo(true, StringDecryptor.Decrypt("cMg9x6mRAVXGw3Cgg7U0"), string.Empty);
                    }

                    Refresh();

                    break;

                // Reconnect case. Checks that a device with credentials is configured, asks the
                // existing Hardware to reconnect with the saved address and credentials, then logs
                // in again and reports the result.
                case string c when c == StringDecryptor.Decrypt("gcUu2aivCxSgxjfBs6Q="):

                    DPrint(StringDecryptor.Decrypt("hcc2zZqgWkmSyDjb4ogqZ4zhrrOqkAMFrIk="), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhM"));

                    SetConnectionInfo(null, StringDecryptor.Decrypt("h8EtwKG+EV6GwTLRraMCXw=="));

                    InceptionDevice device = _driverSettings.Device;

                    // Both early returns show the problem through SetErrorInfo before returning an
                    // Error result.
                    if (device == null)
                    {
                        SetErrorInfo
                            (device, StringDecryptor.Decrypt("hsEowa2jAl62yynZoO0LEaGEPtDkrwoLu8A="));

                        return new OperationResult(OperationResultCode.Error, StringDecryptor.Decrypt("hsEowa2jAl62yynZoO0LEaGEPtDkrwoLu8A="));
                    }
                    else if (string.IsNullOrEmpty(device.UserName) || string.IsNullOrEmpty(device.Password))
                    {
                        SetErrorInfo
                            (device, StringDecryptor.Decrypt(""));

                        return new OperationResult(OperationResultCode.Error, StringDecryptor.Decrypt(""));
                    }

                    // The Hardware returned here is only used for the log line below. The login
                    // and readiness checks that follow use the hardware field.
                    Hardware reconnected = await hardware.ReConnect(new ReConnectRequestDTO
                    {
                        IPAddress = _driverSettings.Device.IpAddress,

                        Password = _driverSettings.Device.Password,

                        UserName = _driverSettings.Device.UserName
                    });

                    DPrint(string.Format(StringDecryptor.Decrypt("lssy26GuEQmRxjncoQ=="), reconnected.SystemReady, reconnected.Username, reconnected.MonitorList.Count), 
                        StringDecryptor.Decrypt("hcUowrygQQamkjHAsrABLw=="));

                    Task login = hardware.Login();

                    // Task.WhenAny over a single task finishes when the login does, without
                    // rethrowing its exception. That is why login.Exception can be inspected
                    // below.
                    await Task.WhenAny(login);

                    // On failure, the login exception text is shown if there is one; otherwise a
                    // fixed message is shown. Either way the device is marked disconnected by
                    // SetErrorInfo.
                    if (hardware.SystemReady == false)
                    {

                        if (login.Exception != null)
                        {
                            SetErrorInfo
                                (device, login.Exception.ToString(), StringDecryptor.Decrypt("gcw5laeiCxCwxyjcq6NFHbrRMNHkowoK9cY5laeiCxCwxyjQoO1E"));
                        }
                        else
                        {
                            SetErrorInfo
                                (device, StringDecryptor.Decrypt("lssy26GuERe6ynzzpaQJG7E="), StringDecryptor.Decrypt("gcw5laeiCxCwxyjcq6NFHbrRMNHkowoK9cY5laeiCxCwxyjQoO1E"));
                        }

                        return new OperationResult(OperationResultCode.Error, string.Empty);
                    }
                    else
                    {
                        // On success, the user attributes are re-registered with the current
                        // credentials, the device is marked connected and saved, and the UI is
                        // refreshed and rebuilt.
                        SetConnectionInfo(true, StringDecryptor.Decrypt("kszYyZimHhGo2y3o2q9M"), string.Empty);

                        UpdateUserAttributes();

                        device.IsConnected = true;

                        SaveDriverSettings();

                        Refresh();

                        RebuildUI();

                        return new OperationResult(OperationResultCode.Success, "");
                    }


                // Area selection. The first parameter becomes the controlled area, so parameters
                // must hold at least one element. SetAreaInfo fills in the name and reporting ID
                // if the controller knows that area.
                case string c when c == StringDecryptor.Decrypt("hsEo9LaoBA=="):

                    DPrint(StringDecryptor.Decrypt("======"), StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4Eg="));

                    // Saved at the top of the case, before SetAreaInfo checks that the id exists.
                    // An unknown id is still saved.
                    _driverSettings.IROption.AreaID = parameters[0];

                    DPrint(StringDecryptor.Decrypt("======"), StringDecryptor.Decrypt("+IlxmOngSFP4") + parameters[0] + StringDecryptor.Decrypt("+Ilx") + _driverSettings.IROption.AreaID + StringDecryptor.Decrypt("+IlxmOngSFP4iXE="));

                    SetAreaInfo();

                    SaveDriverSettings();

                    Refresh();

                    break;

                // Arm-away without exit delay. With AdvancedArmPinRequired, the keypad is shown
                // and the action is parked in CommandSet and DelaySet for CheckPin. Otherwise the
                // request is sent at once with SealCheck.
                case string c when c == StringDecryptor.Decrypt("gck/4ZmoJkGVxg=="):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        // CheckPin reads CommandSet and DelaySet once six or more PIN characters
                        // arrive. These two values are the only link between this case and the
                        // request that is finally sent.
                        CommandSet = (int)AreaControlTypes.ArmAway;

                        DelaySet = false;

                        break;
                    }
                    else
                    {
                        HideKeypad();

                        OnNewArmActivitySet();

                        // Without a PIN requirement, this goes to the configured area at once;
                        // ExitDelay is left at its default.
                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmAway,

                                SealCheck = true,
                            }
                        );

                    }

                    break;

                // Arm-away with exit delay. Same pattern as above; DelaySet is true on the PIN
                // path and ExitDelay is true on the direct path.
                case string c when c == StringDecryptor.Decrypt("gck/4ZmoJkGVxmahMg=="):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.ArmAway;

                        DelaySet = true;

                        break;
                    }
                    else
                    {
                        HideKeypad();

                        OnNewArmActivitySet();

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmAway,

                                SealCheck = true,

                                ExitDelay = true
                            }
                        );

                    }

                    break;

                // Arm-stay with exit delay. It uses the same advanced-PIN pattern with ArmStay and
                // an exit delay.
                case string c when c == StringDecryptor.Decrypt("gck44ZSLFw=="):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.ArmStay;
                        
                        DelaySet = true;

                        break;
                    }
                    else
                    {
                        HideKeypad();

                        OnNewArmActivitySet();

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmStay,

                                SealCheck = true,

                                ExitDelay = true
                            }
                        );

                    }

                    break;

                // Arm-stay without exit delay. On the direct path DelaySet is also reset to false
                // before sending.
                case string c when c == StringDecryptor.Decrypt("lNYx5aG/CD26yTHUqqk="):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.ArmStay;
                        
                        DelaySet = false;

                        break;
                    }
                    else
                    {
                        HideKeypad();
                        
                        OnNewArmActivitySet();

                        DelaySet = false;

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmStay,

                                SealCheck = true
                            }
                        );

                    }

                    break;

                // Arm-sleep without exit delay, following the same advanced-PIN pattern.
                case string c when c == StringDecryptor.Decrypt("lNYx5qioAA6WyzHYpaMB"):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.ArmSleep;

                        DelaySet = false;

                        break;
                    }
                    else
                    {
                        HideKeypad();

                        OnNewArmActivitySet();

                        DelaySet = false;

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmSleep,

                                SealCheck = true
                            }
                        );

                    }

                    break;

                // Arm-sleep with exit delay, following the same advanced-PIN pattern.
                case string c when c == StringDecryptor.Decrypt("gckq4ZmoJkGVxmahMg=="):

                    if (_driverSettings.IROption.AdvancedArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.ArmSleep;
                        
                        DelaySet = true;

                        break;
                    }
                    else
                    {
                        HideKeypad();
                        
                        OnNewArmActivitySet();

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmSleep,

                                SealCheck = true,

                                ExitDelay = true
                            }
                        );

                    }

                    break;

                // Command name equal to the empty string. It is controlled by QuickArmPinRequired
                // rather than the advanced flag. Both paths end in an ArmAway request with
                // SealCheck false. The QuickDisarm value stored in CommandSet is only a marker
                // that CheckPin recognises.
                case string c when c == string.Empty:

                    if (_driverSettings.IROption.QuickArmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        // CheckPin treats this marker specially and sends ArmAway with SealCheck
                        // false rather than a disarm.
                        CommandSet = (int)AreaControlTypes.QuickDisarm;

                        DelaySet = false;

                        break;
                    }
                    else
                    {
                        HideKeypad();

                        DelaySet = false;

                        OnNewArmActivitySet();

                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.ArmAway,

                                SealCheck = false
                            }
                        );

                    }

                    break;

                // Disarm case, controlled by DisarmPinRequired. The PIN branch has no break of its
                // own and reaches the shared break at the end of the case.
                case string c when c == StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DL"):

                    if (_driverSettings.IROption.DisarmPinRequired)
                    {
                        ShowKeypad();

                        ClearArmMessages();

                        CommandSet = (int)AreaControlTypes.Disarmed;

                        DelaySet = false;
                        
                    }
                    else
                    {
                        HideKeypad();

                        OnNewArmActivitySet();

                        DelaySet = false;

                        // The direct disarm sets only AreaControlType; SealCheck and ExitDelay
                        // keep their defaults.
                        await hardware.SetAreaActivity(_driverSettings.IROption.AreaID, new IRApiControlArea()
                        {
                            AreaControlType = AreaControlTypes.Disarmed,

                        });

                    }

                    break;

                // Keypad entry. One particular literal from StringDecryptor.Decrypt clears the
                // buffer; any other value is appended. CheckPin then acts once the buffer is 6 or
                // more characters long. For example, entering 1 to 6 one at a time triggers the
                // check on the sixth key.
                case string c when c == StringDecryptor.Decrypt("lMAq1KquABqU1jHnobwQF6fBL+Wtow=="):

                    DPrint(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("hcUowrygQQamkjHAsrABLw=="));

                    var cNumber = parameters[0];

                    DPrint(StringDecryptor.Decrypt(""), "*");

                    if (cNumber == StringDecryptor.Decrypt("5JQ="))
                    {
                        EnteredPin = "";
                    }
                    else
                    {
                        // If EnteredPin is still null, += treats it as an empty string, so the
                        // first key gives a one-character buffer.
                        EnteredPin += cNumber;
                    }

                    // The check runs after every key. A rejected PIN is not cleared, so later keys
                    // lengthen it and each new length is checked again.
                    await CheckPin();

                    Refresh();

                    break;

            }

            return new OperationResult(OperationResultCode.Error);
        }

        /// <summary>
        /// Sends pin token to hardware
        /// </summary>
        /// <returns></returns>
        private async Task CheckPin()
        {
            // Does nothing below six characters. Verification runs against the configured area and
            // blocks on .Result. Only a valid PIN sends the parked action and clears the buffer.
            if (EnteredPin.Length > 5)
            {
                bool isValid = hardware.VerifyUserPermissions(EnteredPin, _driverSettings.IROption.AreaID).Result;

                DPrint(String.Format("************************** Pin Valid {0} ***********************", isValid), StringDecryptor.Decrypt("lsw51q+dDBA="));

                // An invalid PIN leaves the keypad visible and EnteredPin unchanged. For example,
                // "123456" rejected followed by "7" is checked as "1234567".
                if (isValid == true)
                {
                    HideKeypad();

                    // The quick marker becomes an ArmAway request with SealCheck false, sent as
                    // another user with the entered PIN and an empty third argument.
                    if (CommandSet == (int)AreaControlTypes.QuickDisarm)
                    {
                        await hardware.SetAreaActivityByPin(_driverSettings.IROption.AreaID,
                        new IRApiControlArea()
                        {
                            AreaControlType = AreaControlTypes.ArmAway,

                            SealCheck = false,

                            ExecuteAsOtherUser = true,

                            OtherUserPIN = EnteredPin,
                        },
                        "");
                    }
                    else
                    {
                        // ArmAway and ArmSleep pass the PIN as OtherUserPIN with
                        // ExecuteAsOtherUser, while ArmStay and Disarmed pass it as the third
                        // argument. Any CommandSet value not listed sends nothing, but the buffer
                        // is still cleared below.
                        switch ((AreaControlTypes)CommandSet)
                        {
                            case AreaControlTypes.ArmAway:

                                await hardware.SetAreaActivityByPin(_driverSettings.IROption.AreaID,
                                new IRApiControlArea()
                                {
                                    AreaControlType = AreaControlTypes.ArmAway,

                                    SealCheck = true,

                                    ExecuteAsOtherUser = true,

                                    OtherUserPIN = EnteredPin,

                                    ExitDelay = DelaySet,

                                }, "");

                                break;

                            case AreaControlTypes.ArmSleep:

                                await hardware.SetAreaActivityByPin(_driverSettings.IROption.AreaID,
                                new IRApiControlArea()
                                {
                                    AreaControlType = AreaControlTypes.ArmSleep,

                                    SealCheck = true,

                                    ExecuteAsOtherUser = true,

                                    OtherUserPIN = EnteredPin,

                                    ExitDelay = DelaySet,

                                }, "");

                                break;

                            case AreaControlTypes.ArmStay:

                                await hardware.SetAreaActivityByPin(_driverSettings.IROption.AreaID,
                                new IRApiControlArea()
                                {
                                    AreaControlType = AreaControlTypes.ArmStay,

                                    SealCheck = true,

                                    ExitDelay = DelaySet,

                                }, EnteredPin);

                                break;
                            case AreaControlTypes.Disarmed:

                                await hardware.SetAreaActivityByPin(_driverSettings.IROption.AreaID,
                            new IRApiControlArea()
                            {
                                AreaControlType = AreaControlTypes.Disarmed,

                                SealCheck = true,

                                ExitDelay = DelaySet,

                            }, EnteredPin);

                                break;
                        }
                    }

                    // The buffer is cleared only after a valid PIN, whether or not a request
                    // matched.
                    EnteredPin = string.Empty;
                }
            }
        }

        /// <summary>
        /// Determines if the user wants a delay for the area that is set.
        /// </summary>
        public bool DelaySet { get; set; }

        /// <summary>
        /// Removes and then re-adds the three connection attributes, with the current address, user
        /// name and password as defaults. Running it after every successful reconnect replaces the
        /// old defaults. Failures are logged and do not stop the reconnect.
        /// </summary>
        private void UpdateUserAttributes()
        {
            try
            {
                RemoveUserAttributeCustom(StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="));
                RemoveUserAttributeCustom(StringDecryptor.Decrypt("mshE9sOzwzZVyjxG2g=="));
                RemoveUserAttributeCustom(StringDecryptor.Decrypt("kszY0qOkwzZVyjxGsKfowg=="));

                // All three attributes use UserAttributeType.TCPPort and the Text data type, and
                // are marked as needed for the connection.
                base.AddUserAttribute(UserAttributeType.TCPPort, StringDecryptor.Decrypt
                    ("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="), StringDecryptor.Decrypt("nPR8/KA="), StringDecryptor.Decrypt(""),
                      true,
                      UserAttributeRequiredForConnectionType.CONNECTION,
                      UserAttributeDataType.Text,
                      _driverSettings.Device.IpAddress);

                base.AddUserAttribute(UserAttributeType.TCPPort, StringDecryptor.Decrypt("mshE9sOzwzZVyjxG2g=="), StringDecryptor.Decrypt("n8ox0YO8"), "",
                      true,
                      UserAttributeRequiredForConnectionType.CONNECTION,
                      UserAttributeDataType.Text,
                      _driverSettings.Device.UserName);

                base.AddUserAttribute(UserAttributeType.TCPPort, StringDecryptor.Decrypt("kszY0qOkwzZVyjxGsKfowg=="), StringDecryptor.Decrypt("pcUvxrOiFxo="), "",
                      true,
                      UserAttributeRequiredForConnectionType.CONNECTION,
                      UserAttributeDataType.Text,
                      _driverSettings.Device.Password);
            }
            catch(Exception e)
            {
                LcdLogger.Exception(e, StringDecryptor.Decrypt(""), e);
            }
        }

        /// <summary>
        /// Shows the keypad and blanks the displayed PIN field. EnteredPin itself is untouched, so
        /// the next Refresh writes the buffer back to that field.
        /// </summary>
        private void ShowKeypad()
        {
            SetValueToProperty(UITags.VIS_PIN, true);

            SetValueToProperty(UITags.KEYPAD_PIN, String.Empty);

            Commit();
        }

        /// <summary>
        /// Hides the keypad. As with ShowKeypad, only the displayed field is blanked, not
        /// EnteredPin.
        /// </summary>
        private void HideKeypad()
        {
            SetValueToProperty(UITags.VIS_PIN, false);

            SetValueToProperty(UITags.KEYPAD_PIN, String.Empty);

            Commit();
        }

        /// <summary>
        /// Digit buffer shared by the keypad property, the keypad command and CheckPin. It starts
        /// as null and is reset to empty only after a valid PIN or the clear key.
        /// </summary>
        public string EnteredPin { get; set; }

        /// <summary>
        /// Stores an AreaControlTypes value as an int for CheckPin. It is 0 until a PIN-protected
        /// command case sets it.
        /// </summary>
        public int CommandSet { get; set; }

        /// <summary>
        /// Remove requirements if needed, 
        /// </summary>
        private void AdjustAttributes()
        {
            // Removes two base-class user attributes, named by literals from
            // StringDecryptor.Decrypt. It runs once, in the constructor.
            base.RemoveUserAttribute(StringDecryptor.Decrypt("n/2ixrGiCC64yCnctrUECA=="));
            base.RemoveUserAttribute(StringDecryptor.Decrypt("iecB8rGjCC64yCnctrUECA=="));
        }

        /// <summary>
        /// Here Add or change UI Texts in all languages
        /// </summary>
        private void CreateDeviceDefinition()

        {
            // Every call registers one translation pair with the same first argument. Nothing else
            // in this class reads these entries back.
            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kcEq3KeoMA2w1hLUqag="),
                               StringDecryptor.Decrypt("kcEq3KeoRSumwS7bpaAA"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kcEq3KeoLA6UwDjHob4W"),
                                StringDecryptor.Decrypt("ncws16meKw2329XNqaowCrbDKNM="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("p8ET14Wi"),
                               StringDecryptor.Decrypt("hNE11q/t"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lssy26GuETK0xjnZ"),
                               StringDecryptor.Decrypt("pcUvzKo="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                               StringDecryptor.Decrypt("pcUvzKqgITA="),
                               StringDecryptor.Decrypt("pcUvzKqg")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("pcUvzKqgJxmTzhbVp4Y="),
                                "");

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("tsg51LY="),
                               StringDecryptor.Decrypt("lsg51LY=")
                               );
            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lNYx5KiRMg6Q1BDc"),
                               StringDecryptor.Decrypt("h9oNx6eBJAqeyQ==")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("nssrxayz"),
                               StringDecryptor.Decrypt("nssrxayz")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("hc0y"),
                                StringDecryptor.Decrypt("hc0y"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gck/4ZmoJkGV"),
                               StringDecryptor.Decrypt("h8EtxayiCxG5xTXU")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kc0v1LagKxuwwC/lraM="),
                               StringDecryptor.Decrypt("h8EtxayiCxG5xTWpMU7j")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gck44ZSLFw=="),
                                StringDecryptor.Decrypt("gck44ZSLFw=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lNYx5rCsEQum"),
                                StringDecryptor.Decrypt("lNYxlZe5BAqg1w=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gck44ZSLFxm5lw=="),
                                StringDecryptor.Decrypt("lNYxlYeiCwqnyzDG"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("gckq4ZmoJkG7wQ=="),
                                 StringDecryptor.Decrypt("gckq4ZmoJkG7wQ=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("lNY51JeoCRu20DXaqg=="),
                                 StringDecryptor.Decrypt("lNY51OSeABKwxyjcq6M="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("gckq4ZmoJkGVxmahMg=="),
                                 StringDecryptor.Decrypt("gckq4ZmoJkGVxmahMg=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("gckq4Z+hLA2Goyw="),
                                 StringDecryptor.Decrypt("nNoFx57MMT2WwDXc"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("hsEw0Ke5JAywxQ=="),
                               StringDecryptor.Decrypt("nNYM1KCyPA6QnhnPoKIu3ak="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("gckm4qCkCxGq16bfoYo="),
                                 StringDecryptor.Decrypt("gckm4qCkCxGq16bfoYo="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lssy26GuERux"),
                                StringDecryptor.Decrypt("lssy26GuERux"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DLkavnqgcQq9M="),
                                StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DL4M72pg=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("mt895LqsH++awCg="),
                               StringDecryptor.Decrypt("mt895LqsH++aw1Lsng=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lNY51I2J"),
                                StringDecryptor.Decrypt("lNY51OSEIQ=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lNM9zIW/CA=="),
                               StringDecryptor.Decrypt("lNM9zOSMFxM="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                               StringDecryptor.Decrypt("mt89w7CkMwqHzCrH"),
                               StringDecryptor.Decrypt("m8073bDtJAy4"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("htA9zIW/CA=="),
                                StringDecryptor.Decrypt("htA9zIW/")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kc0v1LagABo="),
                               StringDecryptor.Decrypt("kc0v1LagABo="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kMoox72JABK03Q=="),
                               StringDecryptor.Decrypt("kMoox73tIRu5xSU="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                 StringDecryptor.Decrypt("kNw/0LS5DBGR8wXM"),
                                 StringDecryptor.Decrypt("kNw1weSJABK03Q=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("hsEowa2jAj26yjLQp7k2CrTQKcaIrAcbuQ=="),
                                StringDecryptor.Decrypt("kcEq3KeoRT26yjLQp7kMEbuED8GluRAN"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                               StringDecryptor.Decrypt("lNYx+aWvABI="),
                               StringDecryptor.Decrypt("gY822oWuCA6suA=="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gY822oWiDSaUyjTJp7k7"),
                               StringDecryptor.Decrypt("gY822oWiDSaUyjTJp7k7"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("n8ox0YO8"),
                                StringDecryptor.Decrypt("n8ox0YO8")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("pcUvzKo="),
                                StringDecryptor.Decrypt("lNYxlYqkAhahhBHaoKg=")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kckg3ZOhKq6gywDBraQ="),
                                StringDecryptor.Decrypt("kckg3ZOhKq6gywDBraQ=")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gcw5oL+/BRvVwA=="),
                                            StringDecryptor.Decrypt("lNYxlZSoFxe4wSjQtu0oEbHB")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gcw5oL+/BRvVwC/Zq7k0"),
                                StringDecryptor.Decrypt("gcw5oLy2GATDsyk=")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                               StringDecryptor.Decrypt("gcw5oL+/BRvVwAzbvM8="),
                               StringDecryptor.Decrypt("gcw5oL+/BRvVwAzbvM8=")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("vJUkwZ+hCxC2F5bZ"),
                                StringDecryptor.Decrypt("gY8zy6WkERqmxyjJpr9PF5zhfqo=")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("hNE11q/t"),
                               StringDecryptor.Decrypt("hNE11q/tJAy4")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("tsopyZu+IByT0w=="),
                                StringDecryptor.Decrypt("tsopyZu+IByT0w==")
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("kc0v1Lag"),
                                StringDecryptor.Decrypt("kc0v1Lag"));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                               StringDecryptor.Decrypt("lMg9x7+jHgGpvA=="),
                               StringDecryptor.Decrypt("hMO31p8="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("m8073bDtJA2oxag="),
                                StringDecryptor.Decrypt("lsuu1bDtJA2oxag="));

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("lMAq1KquABqU1jHnobwQF6fBL+Wtow=="),
                                ""
                               );

            translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("hMO31p8mFia3"),
                                StringDecryptor.Decrypt("hMO31p8mFia3"));

            // Sets two string properties; the first starts as the security-on icon name and the
            // second as an empty string.
            this.AddStringProperty(StringDecryptor.Decrypt("y48MwL2x"),
                                 IconsAll.icSecurityOn.ToString());

            this.AddStringProperty(StringDecryptor.Decrypt("mt894K+ESA6isDTE"),
                                    string.Empty);
        }


        /// <summary>
        /// Sets driver settings with latest data from hardware
        /// </summary>
        /// <param name="currentHubID"></param>
        /// <returns></returns>
        private async Task GetLatestStatusOfHub(string currentHubID)
        {
            // After a fixed three-second wait, marks CurrentState as 1 and picks one of two status
            // literals by hardware.SystemReady. It then saves and refreshes.
            await Task.Delay(3000);

            _driverSettings.CurrentState = 1;

            _driverSettings.CurrentStatus = hardware.SystemReady ? StringDecryptor.Decrypt("kcEq3KeoLA66ygjQsaQrC4vnKFOMvbbqob8=") : StringDecryptor.Decrypt("kcEq3KeoLA66ygjQsaQrC4vnKFOMkw==");

            SaveDriverSettings();

            Refresh();

        }

        /// <summary>
        /// Pushes the PIN buffer, controller readiness and all stored settings into UI properties,
        /// then commits once. It is safe to call before Connect because hardware is accessed with
        /// ?..
        /// </summary>
        private void Refresh()
        {
            SetValueToProperty(UITags.KEYPAD_PIN, EnteredPin);

            // IROK is true only when hardware exists and is ready. IRERR on the next line is its
            // exact complement, so a null hardware shows the error flag.
            SetValueToProperty(UITags.IROK, hardware?.SystemReady == true);

            SetValueToProperty(UITags.IRERR, hardware?.SystemReady != true);

            SetValueToProperty(UITags.QUARM_PIN_REQ, _driverSettings.IROption.QuickArmPinRequired);

            SetValueToProperty(UITags.ADARM_PIN_REQ, _driverSettings.IROption.AdvancedArmPinRequired);

            SetValueToProperty(UITags.DISARM_PIN_REQ, _driverSettings.IROption.DisarmPinRequired);

            SetValueToProperty(UITags.HOSTNAME, _driverSettings.Device.IpAddress);

            SetValueToProperty(UITags.USERNAME, _driverSettings.Device.UserName);

            SetValueToProperty(UITags.PASS, _driverSettings.Device.Password);

            SetValueToProperty(UITags.DISARM_PIN_REQ, _driverSettings.IROption.DisarmPinRequired);

            SetValueToProperty(UITags.QUARM_PIN_REQ, _driverSettings.IROption.QuickArmPinRequired);

            SetValueToProperty(UITags.ADARM_PIN_REQ, _driverSettings.IROption.AdvancedArmPinRequired);

            Commit();
        }

        /// <summary>
        /// Copies the configured area's name and reporting ID into settings and the UI, then
        /// applies its current arm state. It returns quietly if the controller is not ready or does
        /// not know the area.
        /// </summary>
        private void SetAreaInfo()
        {
            DPrint(StringDecryptor.Decrypt("======"), StringDecryptor.Decrypt("=============================================================="));

            if (hardware == null || !hardware.SystemReady)
            {
                return;
            }

            // find it in areas dictionary
            if (!hardware.HardwareAreas.Areas.ContainsKey(_driverSettings.IROption.AreaID))
            {
                // An unknown AreaID leaves the UI unchanged. The caller in DoCommandCallback saves
                // the id anyway.
                return;
            }

            DPrint(StringDecryptor.Decrypt("hsEolYW/AB/14DnBpaQJ"), StringDecryptor.Decrypt("hcUowrygQQamkjHAsrALw=="));

            EntityInfo ent = hardware.HardwareAreas.Areas[_driverSettings.IROption.AreaID].EntityInfo;

            DPrint(hardware.HardwareAreas.Areas[_driverSettings.IROption.AreaID].EntityInfo.Id ?? "", StringDecryptor.Decrypt("hcUowrygQQamkjHAsrAMLhfRFav14JL9q84="));

            // set
            _driverSettings.IROption.AreaName = ent.Name;

            // Name and reporting ID are updated only in memory; the caller's SaveDriverSettings
            // persists them.
            _driverSettings.IROption.ReportingID = ent.ReportingID;

            SetValueToProperty(UITags.TEXTLINE2, ent.Name);

            SetValueToProperty(UITags.TEXTLINE11, string.Format(StringDecryptor.Decrypt("icsM5LqsBwy8y2jEq4Q="), ent.ReportingID));

            SetValueToProperty(UITags.TEXTLINE15, StringDecryptor.Decrypt("lssy26GuEQ==") + _driverSettings.IROption.AreaID);

            SetValueToProperty(UITags.VIS_DISARMED, true);

            SetValueToProperty(UITags.VIS_INFO_TEXT, false);

            // The presence check above guarantees that SetAreaState's indexer lookup finds the
            // area.
            SetAreaState();

            Commit();

        }
        /// <summary>
        /// Reads the configured area's current state from the hardware's area dictionary, casts it
        /// to AreaPublicState flags and hands it to SetAlarmState. It requires hardware and an
        /// AreaID present in that dictionary.
        /// </summary>
        private void SetAreaState()
        {

            var areaState = (AreaPublicState)hardware.HardwareAreas.Areas[_driverSettings.IROption.AreaID].CurrentState;

            SetAlarmState
                (areaState,
                _driverSettings.IROption.AreaID);
        }

        /// <summary>
        /// Handles controller updates for the configured area only. It refreshes the UI state on
        /// every update, but fires events and toggles feedback only when the bitmask differs from
        /// the one stored for that reporting ID.
        /// </summary>
        private void Hardware_MonitorUpdated(object sender, InnerRangeMonitorEventArgs e)
        {
            DPrint(_driverSettings.IROption.AreaID + StringDecryptor.Decrypt("+Ik=") + e.data.Id, StringDecryptor.Decrypt("=============================================================="));


            if (_driverSettings.IROption.AreaID != e.data.Id)
            {
                return;
            }

            DPrint(StringDecryptor.Decrypt("************************** Hardware_MonitorUpdated ***********************"), StringDecryptor.Decrypt("=============================================================="));

            DPrint(e.ID, StringDecryptor.Decrypt("=============================================================="));

            DPrint(e.data.ToString(), StringDecryptor.Decrypt("=============================================================="));

            DPrint(e.data.ReportingId.ToString(), StringDecryptor.Decrypt("=============================================================="));

            int? reportingID = e?.data.ReportingId;

            int state = e.data.PublicState;

            AreaPublicState arm = (AreaPublicState)e.data.PublicState;

            var id = e.data.Id;
           
            // Reporting IDs above 20 stop here, so only IDs with a matching set of declared events
            // reach the change logic.
            if (reportingID > 20)
            {
                DPrint(string.Format(string.Empty, 20), string.Empty);

                return;
            }

            // Set States
            SetAlarmState(arm, id);

            bool stateChanged = false;

            bool firstSet = false;

            // The first update for an ID is stored straight away. FlagChanged would then compare
            // the new state with itself, so firstSet forces each present flag to fire once.
            if (!currentStates.ContainsKey(reportingID.Value))
            {
                currentStates.Add(reportingID.Value, state);

                stateChanged = true;
                firstSet = true;
            }
            else
            {
                DPrint(string.Format(StringDecryptor.Decrypt("lvEO54GDMUSulCGPiogyBeTZ")
                    , currentStates[reportingID.Value], state), StringDecryptor.Decrypt("=============================================================="));

                if (currentStates[reportingID.Value] != state)
                {
                    stateChanged = true;
                }
            }

            // A repeated identical state stops here, so events fire only on changes.
            if (stateChanged == false)
            {
                return;
            }

            // When the alarm bit is set, the event fires if the bit is newly set or this is the
            // first update, and alarm feedback is shown. Without the bit, the feedback is cleared,
            // which also blanks the TEXTLINE3 that SetAlarmState just wrote.
            if ((arm & AreaPublicState.Alarm) == AreaPublicState.Alarm)
            {
                if (FlagChanged(AreaPublicState.Alarm, reportingID.Value, state) || firstSet)
                {
                    // The second argument is a regex pattern that TriggerEvent matches against
                    // event names to choose which event to fire.
                    TriggerEvent(reportingID, StringDecryptor.Decrypt("lMg9x6mRAVU="));
                }

                SetAlarmFeedback();
            }
            else
            {
                ClearAlarmFeedback();
            }

            if ((arm & AreaPublicState.StayArmed) == AreaPublicState.StayArmed)
            {
                if (FlagChanged(AreaPublicState.StayArmed, reportingID.Value, state) || firstSet)
                {
                    // An empty pattern matches every event name, so TriggerEvent relies only on
                    // its reporting-ID match. The same applies to the next two calls.
                    TriggerEvent(reportingID, string.Empty);
                }
            }



            if ((arm & AreaPublicState.ArmReady) == AreaPublicState.ArmReady)
            {
                if (FlagChanged(AreaPublicState.ArmReady, reportingID.Value, state) || firstSet)
                {
                    TriggerEvent(reportingID, string.Empty);
                }
            }

            if ((arm & AreaPublicState.SleepArmed) == AreaPublicState.SleepArmed)
            {
                if (FlagChanged(AreaPublicState.SleepArmed, reportingID.Value, state) || firstSet)
                {
                    TriggerEvent(reportingID, string.Empty);
                }
            }

            // FlagChanged also returns true when the walk-test bit is absent both before and
            // after. This block therefore runs on every changed update, showing or hiding the
            // message line according to the new bit.
            if (FlagChanged(AreaPublicState.WalkTestActive, reportingID.Value, state) || firstSet)
            {
                this.translationsDictionary.AddTranslation(StringDecryptor.Decrypt(""),
                                StringDecryptor.Decrypt("gck44ZSLFxm5lw=="),
                               StringDecryptor.Decrypt("gck44ZSLFxm5lw=="));

                if ((arm & AreaPublicState.WalkTestActive) == AreaPublicState.WalkTestActive)
                {
                    SetValueToProperty(UITags.MESSAGE, string.Empty);

                    SetValueToProperty(UITags.ArmIcon, IconsAll.icDoorUnkownDisabled.ToString());

                    SetValueToProperty(UITags.VIS_MESSAGE_LINE, true);
                }
                else
                {
                    SetValueToProperty(UITags.VIS_MESSAGE_LINE, false);
                }
            }



            // Stored last, so every FlagChanged call above compared against the previous state.
            // The single Commit publishes the feedback written by the helpers, which do not commit
            // themselves.
            currentStates[reportingID.Value] = state;

            Commit();

        }

        /// <summary>
        /// Updates the icon and the two status lines from the arm bits, only for the configured
        /// area. Among the armed sub-states, later checks overwrite earlier ones. For example,
        /// Armed|SleepArmed|EntryDelay ends with the entry-delay text and the spinner icon.
        /// </summary>
        private void SetAlarmState(AreaPublicState armState, string areaId)
        {
            DPrint(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("hcUowrygQQamRuAK/bcA"));

            DPrint(StringDecryptor.Decrypt("hc0onKuqPByWwSjb/rcE0LPZD+iE") + areaId + StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/g=") + _driverSettings.IROption.AreaID + StringDecryptor.Decrypt("+IlxmOngSFP4iXGY6eBIU/iJcZjp4EhT+IlxmOngSFP4iXGY6Q=="), StringDecryptor.Decrypt("hcUowrygQQamkjHAsrALw=="));

            try
            {

                // Updates for other areas return here without touching the UI.
                if (_driverSettings.IROption.AreaID != areaId)
                {
                    return;
                }

                if ((armState & AreaPublicState.Armed) == AreaPublicState.Armed)
                {
                    string message = string.Empty;

                    message = StringDecryptor.Decrypt("kc0v1LagQx26yirc+poU");

                    SetValueToProperty(UITags.ArmIcon, IconsAll.icSecurityOn.ToString());

                    SetValueToProperty(UITags.ArmIcon, IconsAll.icSecurityOn.ToString());

                    // The StayArmed, Disarmed, SleepArmed and EntryDelay checks run in sequence,
                    // so the last matching flag's message is the one shown.
                    if ((armState & AreaPublicState.StayArmed) == AreaPublicState.StayArmed)
                    {
                        DPrint(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("hcUowrygQQamRuAK/bcA"));
  
                        message = StringDecryptor.Decrypt("kNw/0LS5DBHQzzHLsKE=");
                    }

                    if ((armState & AreaPublicState.Disarmed) == AreaPublicState.Disarmed)
                    {
                        DPrint(StringDecryptor.Decrypt("hcc2zZqgWkmVxhexsqwDLti"), StringDecryptor.Decrypt("=================================hcUowrygQQamRuAK/bcA============="));

                        message = StringDecryptor.Decrypt("hNE11q/tCCmrwQ==");
                    }

                    if ((armState & AreaPublicState.SleepArmed) == AreaPublicState.SleepArmed)
                    {
                        DPrint(StringDecryptor.Decrypt("hcc2zZqgWkmVxhexsqwDLhef4fYBXjgDJ7O4GJ+3cg=="), StringDecryptor.Decrypt("=============================================================="));

                        message = StringDecryptor.Decrypt("l8EzxayiCxGwsQASOKk=");
                    }

                    if ((armState & AreaPublicState.EntryDelay) == AreaPublicState.EntryDelay)
                    {
                        message = StringDecryptor.Decrypt("i+Eywba0IRu5xSU=");

                        SetValueToProperty(UITags.ArmIcon, IconsAll.icSpinner.ToString());

                        SetValueToProperty(UITags.ArmIcon, IconsAll.icSpinner.ToString());

                    }

                    // Both status lines get the same armed message.
                    SetValueToProperty(UITags.TEXTLINE2, message);

                    SetValueToProperty(UITags.TEXTLINE3, message);
                    
                }
                else
                {
                    SetValueToProperty(UITags.TEXTLINE3, StringDecryptor.Decrypt("lement7JA0B"));

                    SetValueToProperty(UITags.ArmIcon, IconsAll.icSecurityOff.ToString());

                    SetValueToProperty(UITags.TEXTLINE2, StringDecryptor.Decrypt("lement7JA0B"));

                    SetValueToProperty(UITags.ArmIcon, IconsAll.icSecurityOff.ToString());

                    if ((armState & AreaPublicState.ExitDelay) == AreaPublicState.ExitDelay)
                    {
                        SetValueToProperty(UITags.TEXTLINE3, StringDecryptor.Decrypt("i+Ek3LCJABK03Q=="));

                        SetValueToProperty(UITags.ArmIcon, IconsAll.icSpinner.ToString());
                    }
                }

                // Exceptions are only printed, so a failure leaves the UI properties as they were
                // before this call.
                Commit();
            }
            catch (Exception e)
            {
                DPrint(String.Format(StringDecryptor.Decrypt("kNw/0LS5DBG7hGaV5LZVAw=="), e), StringDecryptor.Decrypt("hcUowrygQQamRuAK/bcA"));
            }
        }

        /// <summary>
        /// <see cref="AreaPublicState.Alarm"/>
        /// </summary>
        private void SetAlarmFeedback()
        {
            // Sets the alarm text, alarm icon and alarm-feedback visibility without committing.
            // Hardware_MonitorUpdated commits them at its end.
            SetValueToProperty(UITags.TEXTLINE3, StringDecryptor.Decrypt("gY8ow6ShCxCwxw=="));

            SetValueToProperty(UITags.ArmIcon, IconsAll.icAlertRegular.ToString());

            SetValueToProperty(UITags.VIS_ALARM_FEEDBACK, true);
        }
        /// <summary>
        /// Clears the alarm state from alarm and arm state.
        /// </summary>
        private void ClearAlarmFeedback()
        {
            SetValueToProperty(UITags.TEXTLINE3, string.Empty);

            SetValueToProperty(UITags.VIS_ALARM_FEEDBACK, false);
        }

        /// <summary>
        /// Evaluates if the state has changed
        /// </summary>
        /// <param name="statetocheck"></param>
        /// <param name="reportingID"></param>
        /// <param name="newState"></param>
        /// <returns></returns>
        private bool FlagChanged(AreaPublicState statetocheck, int reportingID, int newState)
        {
            //have to check an enum otherwise flags dont work
            var oldstate = (AreaPublicState)currentStates[reportingID];

            // The old value is read from currentStates, so an entry for reportingID must already
            // exist. Hardware_MonitorUpdated adds it before any call.
            var newstate = (AreaPublicState)newState;


            // Returns false only when the flag is set in both states. For example, old 0 and new
            // Alarm gives true, Alarm in both gives false, and the flag absent in both also gives
            // true.
            if ((oldstate & statetocheck) == statetocheck)
            {
                if ((newstate & statetocheck) == statetocheck)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fires at most one public event whose name passes regexPattern and whose regex-extracted
        /// number equals the reporting ID. IDs below 0 or above 20 are ignored.
        /// </summary>
        private void TriggerEvent(int? number, string regexPattern)
        {
            DPrint(string.Format(StringDecryptor.Decrypt("kcEq3KeoLA6UuRnUrqA5Daq8"), number), StringDecryptor.Decrypt("gdY10qOoFzujwTLB"));

            if (number < 0 || number > 20)
            {
                DPrint(string.Format(StringDecryptor.Decrypt("kcEq3KeoLA6UuRnUrqA5Daq8"), number), StringDecryptor.Decrypt("gdY10qOoFzujwTLB"));

                return;
            }
            // GetEvents returns only the public events, which includes the 160 area events
            // declared below.
            EventInfo[] eventInfos = GetType().GetEvents();

            for (int i = 0; i < eventInfos.Length; i++)
            {
                EventInfo e = eventInfos[i];

                // For reporting ID 7, number.ToString() is "7". That must equal the text the
                // second regex extracts from the event name.
                if (Regex.IsMatch(e.Name, regexPattern) && Regex.Match(e.Name, StringDecryptor.Decrypt("icB3")).Value == number.ToString())
                {
                    // A field-like event is stored in a private instance field with the same name,
                    // which holds the current delegate.
                    var eventField = this.GetType().GetField(e.Name, BindingFlags.Instance | BindingFlags.NonPublic);

                    // With no subscribers the field value is null and the ?.Invoke does nothing.
                    var handler = eventField?.GetValue(this);

                    ((Action)handler)?.Invoke();

                    // Stops at the first matching event, so at most one event fires per call.
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the area whose ReportingID equals the argument from a blocking summary request
        /// and takes its Id, or null if there is none. Only when Licence.Iset is set does it send
        /// an away-arm request; otherwise it just calls Licence.Log.
        /// </summary>
        [ProgrammableOperation("Arm Away")]
        public void ArmAway([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            // Min(1) and Max(20) declare the allowed range to the programming tools. This method
            // itself does not check it.
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                // Unlike the UI commands, these operations set Type to SetArea and leave SealCheck
                // at its default. The call blocks until the controller replies.
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmAway
                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx9LOsHA=="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Same lookup and licence check, adding ExitDelay to the away-arm request.
        /// </summary>
        [ProgrammableOperation("Arm Away Delay")]
        public void ArmAwayDelay([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmAway, ExitDelay = true

                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("hcUowrygQQamGhucq6kMFrCOPA=="));
            }
            else
            {

                Licence.Log();
            }
        }

        /// <summary>
        /// Same lookup and licence check. The request goes through SetAreaActivityByPin with the
        /// supplied password as the third argument and no exit delay.
        /// </summary>
        [ProgrammableOperation("Arm Away with Pin")]
        public void ArmAwayPin([Display("Reporting ID")][Min(1)][Max(20)] int area, string password)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivityByPin(e, new IRApiControlArea()
                {
                    Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmAway

                }, password).GetAwaiter().GetResult();
                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx9LOsHC68yg=="));

            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Stay-arm version of the lookup, licence check and blocking request.
        /// </summary>
        [ProgrammableOperation("Arm Stay")]
        public void ArmStay([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmStay
                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx5rCsHA=="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Stay-arm with ExitDelay set.
        /// </summary>
        [ProgrammableOperation("Arm Stay Delay")]
        public void ArmStayDelay([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmStay, ExitDelay = true

                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("hcUowrygQQamGhucq6kMFrCOPA=="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Stay-arm sent through SetAreaActivityByPin with the supplied password.
        /// </summary>
        [ProgrammableOperation("Arm Stay with Pin")]
        public void ArmStayPin([Display("Reporting ID")][Min(1)][Max(20)] int area, string password)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivityByPin(e, new IRApiControlArea()
                {
                    Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmStay

                }, password).GetAwaiter().GetResult();
                DPrint(r.Response.Message, StringDecryptor.Decrypt("kMoox4yuGjCigzLB0aA="));

            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Sleep-arm version of the lookup, licence check and blocking request.
        /// </summary>
        [ProgrammableOperation("Arm Sleep")]
        public void ArmSleep([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmSleep
                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx5qioAA4="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Sleep-arm with ExitDelay set.
        /// </summary>
        [ProgrammableOperation("Arm Sleep Delay")]
        public void ArmSleepDelay([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmSleep, ExitDelay = true

                    }).GetAwaiter().GetResult();
                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx5qioAA6RwTDUvQ=="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Sleep-arm sent through SetAreaActivityByPin with the supplied password.
        /// </summary>
        [ProgrammableOperation("Arm Sleep with Pin")]
        public void ArmSleepPin([Display("Reporting ID")][Min(1)][Max(20)] int area, string password)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivityByPin(e, new IRApiControlArea()
                {
                    Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.ArmSleep

                }, password).GetAwaiter().GetResult();
                DPrint(r.Response.Message, StringDecryptor.Decrypt("lNYx5qioAA6FzTI="));

            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Disarm version of the lookup, licence check and blocking request, with no delay or PIN.
        /// </summary>
        [ProgrammableOperation("Disarm")]
        public void Disarm([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.Disarmed
                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("kc0v1Lag"));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Disarm request with ExitDelay set to true.
        /// </summary>
        [ProgrammableOperation("Disarm Delay")]
        public void DisarmDelay([Display("Reporting ID")][Min(1)][Max(20)] int area)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivity(e,
                    new IRApiControlArea()
                    {
                        Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.Disarmed, ExitDelay = true

                    }).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("hcUowrygQQamAmKm5q4MHbzWP+OawQ=="));
            }
            else
            {
                Licence.Log();

            }
        }

        /// <summary>
        /// Disarm sent through SetAreaActivityByPin with the supplied password.
        /// </summary>
        [ProgrammableOperation("Disarm with Pin")]
        public void DisarmPin([Display("Reporting ID")][Min(1)][Max(20)] int area, string password)
        {
            string e = hardware.GetAreasSummary().Result.Areas.Values.FirstOrDefault(a => a.EntityInfo.ReportingID ==
                area)?.EntityInfo.Id;

            if (Licence.Iset)
            {
                AreasActivityResponseDTO r = hardware.SetAreaActivityByPin(e, new IRApiControlArea()
                {
                    Type = IRApiActivityType.SetArea, AreaControlType = AreaControlTypes.Disarmed

                }, password).GetAwaiter().GetResult();

                DPrint(r.Response.Message, StringDecryptor.Decrypt("kMoox6WqGjCigzLB0aA="));

            }
            else
            {
                Licence.Log();

            }
        }

        #region Programmable Events

        /// <summary>
        /// Eight parameterless events for each area 1 to 20, 160 in all. TriggerEvent finds them by
        /// name through reflection, so renaming one changes which monitor update, if any, raises
        /// it.
        /// </summary>
        [ProgrammableEvent("Area 1 Alarm")]
        public event Action AreaAlarm1;
        [ProgrammableEvent("Area 1 ArmAway")]
        public event Action AreaArmAway1;
        [ProgrammableEvent("Area 1 Disarmed")]
        public event Action AreaDisarmed1;
        [ProgrammableEvent("Area 1 StayArm")]
        public event Action AreaStayArm1;
        [ProgrammableEvent("Area 1 Alarm Delay")]
        public event Action AreaAlarmDelay1;
        [ProgrammableEvent("Area 1 ArmAway Delay")]
        public event Action AreaArmAwayDelay1;
        [ProgrammableEvent("Area 1 Disarmed Delay")]
        public event Action AreaDisarmedDelay1;
        [ProgrammableEvent("Area 1 StayArm Delay")]
        public event Action AreaStayArmDelay1;
        [ProgrammableEvent("Area 2 Alarm")]
        public event Action AreaAlarm2;
        [ProgrammableEvent("Area 2 ArmAway")]
        public event Action AreaArmAway2;
        [ProgrammableEvent("Area 2 Disarmed")]
        public event Action AreaDisarmed2;
        [ProgrammableEvent("Area 2 StayArm")]
        public event Action AreaStayArm2;
        [ProgrammableEvent("Area 2 Alarm Delay")]
        public event Action AreaAlarmDelay2;
        [ProgrammableEvent("Area 2 ArmAway Delay")]
        public event Action AreaArmAwayDelay2;
        [ProgrammableEvent("Area 2 Disarmed Delay")]
        public event Action AreaDisarmedDelay2;
        [ProgrammableEvent("Area 2 StayArm Delay")]
        public event Action AreaStayArmDelay2;
        [ProgrammableEvent("Area 3 Alarm")]
        public event Action AreaAlarm3;
        [ProgrammableEvent("Area 3 ArmAway")]
        public event Action AreaArmAway3;
        [ProgrammableEvent("Area 3 Disarmed")]
        public event Action AreaDisarmed3;
        [ProgrammableEvent("Area 3 StayArm")]
        public event Action AreaStayArm3;
        [ProgrammableEvent("Area 3 Alarm Delay")]
        public event Action AreaAlarmDelay3;
        [ProgrammableEvent("Area 3 ArmAway Delay")]
        public event Action AreaArmAwayDelay3;
        [ProgrammableEvent("Area 3 Disarmed Delay")]
        public event Action AreaDisarmedDelay3;
        [ProgrammableEvent("Area 3 StayArm Delay")]
        public event Action AreaStayArmDelay3;
        [ProgrammableEvent("Area 4 Alarm")]
        public event Action AreaAlarm4;
        [ProgrammableEvent("Area 4 ArmAway")]
        public event Action AreaArmAway4;
        [ProgrammableEvent("Area 4 Disarmed")]
        public event Action AreaDisarmed4;
        [ProgrammableEvent("Area 4 StayArm")]
        public event Action AreaStayArm4;
        [ProgrammableEvent("Area 4 Alarm Delay")]
        public event Action AreaAlarmDelay4;
        [ProgrammableEvent("Area 4 ArmAway Delay")]
        public event Action AreaArmAwayDelay4;
        [ProgrammableEvent("Area 4 Disarmed Delay")]
        public event Action AreaDisarmedDelay4;
        [ProgrammableEvent("Area 4 StayArm Delay")]
        public event Action AreaStayArmDelay4;
        [ProgrammableEvent("Area 5 Alarm")]
        public event Action AreaAlarm5;
        [ProgrammableEvent("Area 5 ArmAway")]
        public event Action AreaArmAway5;
        [ProgrammableEvent("Area 5 Disarmed")]
        public event Action AreaDisarmed5;
        [ProgrammableEvent("Area 5 StayArm")]
        public event Action AreaStayArm5;
        [ProgrammableEvent("Area 5 Alarm Delay")]
        public event Action AreaAlarmDelay5;
        [ProgrammableEvent("Area 5 ArmAway Delay")]
        public event Action AreaArmAwayDelay5;
        [ProgrammableEvent("Area 5 Disarmed Delay")]
        public event Action AreaDisarmedDelay5;
        [ProgrammableEvent("Area 5 StayArm Delay")]
        public event Action AreaStayArmDelay5;
        [ProgrammableEvent("Area 6 Alarm")]
        public event Action AreaAlarm6;
        [ProgrammableEvent("Area 6 ArmAway")]
        public event Action AreaArmAway6;
        [ProgrammableEvent("Area 6 Disarmed")]
        public event Action AreaDisarmed6;
        [ProgrammableEvent("Area 6 StayArm")]
        public event Action AreaStayArm6;
        [ProgrammableEvent("Area 6 Alarm Delay")]
        public event Action AreaAlarmDelay6;
        [ProgrammableEvent("Area 6 ArmAway Delay")]
        public event Action AreaArmAwayDelay6;
        [ProgrammableEvent("Area 6 Disarmed Delay")]
        public event Action AreaDisarmedDelay6;
        [ProgrammableEvent("Area 6 StayArm Delay")]
        public event Action AreaStayArmDelay6;
        [ProgrammableEvent("Area 7 Alarm")]
        public event Action AreaAlarm7;
        [ProgrammableEvent("Area 7 ArmAway")]
        public event Action AreaArmAway7;
        [ProgrammableEvent("Area 7 Disarmed")]
        public event Action AreaDisarmed7;
        [ProgrammableEvent("Area 7 StayArm")]
        public event Action AreaStayArm7;
        [ProgrammableEvent("Area 7 Alarm Delay")]
        public event Action AreaAlarmDelay7;
        [ProgrammableEvent("Area 7 ArmAway Delay")]
        public event Action AreaArmAwayDelay7;
        [ProgrammableEvent("Area 7 Disarmed Delay")]
        public event Action AreaDisarmedDelay7;
        [ProgrammableEvent("Area 7 StayArm Delay")]
        public event Action AreaStayArmDelay7;
        [ProgrammableEvent("Area 8 Alarm")]
        public event Action AreaAlarm8;
        [ProgrammableEvent("Area 8 ArmAway")]
        public event Action AreaArmAway8;
        [ProgrammableEvent("Area 8 Disarmed")]
        public event Action AreaDisarmed8;
        [ProgrammableEvent("Area 8 StayArm")]
        public event Action AreaStayArm8;
        [ProgrammableEvent("Area 8 Alarm Delay")]
        public event Action AreaAlarmDelay8;
        [ProgrammableEvent("Area 8 ArmAway Delay")]
        public event Action AreaArmAwayDelay8;
        [ProgrammableEvent("Area 8 Disarmed Delay")]
        public event Action AreaDisarmedDelay8;
        [ProgrammableEvent("Area 8 StayArm Delay")]
        public event Action AreaStayArmDelay8;
        [ProgrammableEvent("Area 9 Alarm")]
        public event Action AreaAlarm9;
        [ProgrammableEvent("Area 9 ArmAway")]
        public event Action AreaArmAway9;
        [ProgrammableEvent("Area 9 Disarmed")]
        public event Action AreaDisarmed9;
        [ProgrammableEvent("Area 9 StayArm")]
        public event Action AreaStayArm9;
        [ProgrammableEvent("Area 9 Alarm Delay")]
        public event Action AreaAlarmDelay9;
        [ProgrammableEvent("Area 9 ArmAway Delay")]
        public event Action AreaArmAwayDelay9;
        [ProgrammableEvent("Area 9 Disarmed Delay")]
        public event Action AreaDisarmedDelay9;
        [ProgrammableEvent("Area 9 StayArm Delay")]
        public event Action AreaStayArmDelay9;
        [ProgrammableEvent("Area 10 Alarm")]
        public event Action Area10Alarm10;
        [ProgrammableEvent("Area 10 ArmAway")]
        public event Action AreaArmAway10;
        [ProgrammableEvent("Area 10 Disarmed")]
        public event Action AreaDisarmed10;
        [ProgrammableEvent("Area 10 StayArm")]
        public event Action AreaStayArm10;
        [ProgrammableEvent("Area 10 Alarm Delay")]
        public event Action AreaAlarmDelay10;
        [ProgrammableEvent("Area 10 ArmAway Delay")]
        public event Action AreaArmAwayDelay10;
        [ProgrammableEvent("Area 10 Disarmed Delay")]
        public event Action AreaDisarmedDelay10;
        [ProgrammableEvent("Area 10 StayArm Delay")]
        public event Action AreaStayArmDelay10;
        [ProgrammableEvent("Area 11 Alarm")]
        public event Action AreaAlarm11;
        [ProgrammableEvent("Area 11 ArmAway")]
        public event Action AreaArmAway11;
        [ProgrammableEvent("Area 11 Disarmed")]
        public event Action AreaDisarmed11;
        [ProgrammableEvent("Area 11 StayArm")]
        public event Action AreaStayArm11;
        [ProgrammableEvent("Area 11 Alarm Delay")]
        public event Action AreaAlarmDelay11;
        [ProgrammableEvent("Area 11 ArmAway Delay")]
        public event Action AreaArmAwayDelay11;
        [ProgrammableEvent("Area 11 Disarmed Delay")]
        public event Action AreaDisarmedDelay11;
        [ProgrammableEvent("Area 11 StayArm Delay")]
        public event Action AreaStayArmDelay11;
        [ProgrammableEvent("Area 12 Alarm")]
        public event Action AreaAlarm12;
        [ProgrammableEvent("Area 12 ArmAway")]
        public event Action AreaArmAway12;
        [ProgrammableEvent("Area 12 Disarmed")]
        public event Action AreaDisarmed12;
        [ProgrammableEvent("Area 12 StayArm")]
        public event Action AreaStayArm12;
        [ProgrammableEvent("Area 12 Alarm Delay")]
        public event Action AreaAlarmDelay12;
        [ProgrammableEvent("Area 12 ArmAway Delay")]
        public event Action AreaArmAwayDelay12;
        [ProgrammableEvent("Area 12 Disarmed Delay")]
        public event Action AreaDisarmedDelay12;
        [ProgrammableEvent("Area 12 StayArm Delay")]
        public event Action AreaStayArmDelay12;
        [ProgrammableEvent("Area 13 Alarm")]
        public event Action AreaAlarm13;
        [ProgrammableEvent("Area 13 ArmAway")]
        public event Action AreaArmAway13;
        [ProgrammableEvent("Area 13 Disarmed")]
        public event Action AreaDisarmed13;
        [ProgrammableEvent("Area 13 StayArm")]
        public event Action AreaStayArm13;
        [ProgrammableEvent("Area 13 Alarm Delay")]
        public event Action AreaAlarmDelay13;
        [ProgrammableEvent("Area 13 ArmAway Delay")]
        public event Action AreaArmAwayDelay13;
        [ProgrammableEvent("Area 13 Disarmed Delay")]
        public event Action AreaDisarmedDelay13;
        [ProgrammableEvent("Area 13 StayArm Delay")]
        public event Action AreaStayArmDelay13;
        [ProgrammableEvent("Area 14 Alarm")]
        public event Action AreaAlarm14;
        [ProgrammableEvent("Area 14 ArmAway")]
        public event Action AreaArmAway14;
        [ProgrammableEvent("Area 14 Disarmed")]
        public event Action AreaDisarmed14;
        [ProgrammableEvent("Area 14 StayArm")]
        public event Action AreaStayArm14;
        [ProgrammableEvent("Area 14 Alarm Delay")]
        public event Action AreaAlarmDelay14;
        [ProgrammableEvent("Area 14 ArmAway Delay")]
        public event Action AreaArmAwayDelay14;
        [ProgrammableEvent("Area 14 Disarmed Delay")]
        public event Action AreaDisarmedDelay14;
        [ProgrammableEvent("Area 14 StayArm Delay")]
        public event Action AreaStayArmDelay14;
        [ProgrammableEvent("Area 15 Alarm")]
        public event Action AreaAlarm15;
        [ProgrammableEvent("Area 15 ArmAway")]
        public event Action AreaArmAway15;
        [ProgrammableEvent("Area 15 Disarmed")]
        public event Action AreaDisarmed15;
        [ProgrammableEvent("Area 15 StayArm")]
        public event Action AreaStayArm15;
        [ProgrammableEvent("Area 15 Alarm Delay")]
        public event Action AreaAlarmDelay15;
        [ProgrammableEvent("Area 15 ArmAway Delay")]
        public event Action AreaArmAwayDelay15;
        [ProgrammableEvent("Area 15 Disarmed Delay")]
        public event Action AreaDisarmedDelay15;
        [ProgrammableEvent("Area 15 StayArm Delay")]
        public event Action AreaStayArmDelay15;
        [ProgrammableEvent("Area 16 Alarm")]
        public event Action AreaAlarm16;
        [ProgrammableEvent("Area 16 ArmAway")]
        public event Action AreaArmAway16;
        [ProgrammableEvent("Area 16 Disarmed")]
        public event Action AreaDisarmed16;
        [ProgrammableEvent("Area 16 StayArm")]
        public event Action AreaStayArm16;
        [ProgrammableEvent("Area 16 Alarm Delay")]
        public event Action AreaAlarmDelay16;
        [ProgrammableEvent("Area 16 ArmAway Delay")]
        public event Action AreaArmAwayDelay16;
        [ProgrammableEvent("Area 16 Disarmed Delay")]
        public event Action AreaDisarmedDelay16;
        [ProgrammableEvent("Area 16 StayArm Delay")]
        public event Action AreaStayArmDelay16;
        [ProgrammableEvent("Area 17 Alarm")]
        public event Action AreaAlarm17;
        [ProgrammableEvent("Area 17 ArmAway")]
        public event Action AreaArmAway17;
        [ProgrammableEvent("Area 17 Disarmed")]
        public event Action AreaDisarmed17;
        [ProgrammableEvent("Area 17 StayArm")]
        public event Action AreaStayArm17;
        [ProgrammableEvent("Area 17 Alarm Delay")]
        public event Action AreaAlarmDelay17;
        [ProgrammableEvent("Area 17 ArmAway Delay")]
        public event Action AreaArmAwayDelay17;
        [ProgrammableEvent("Area 17 Disarmed Delay")]
        public event Action AreaDisarmedDelay17;
        [ProgrammableEvent("Area 17 StayArm Delay")]
        public event Action AreaStayArmDelay17;
        [ProgrammableEvent("Area 18 Alarm")]
        public event Action AreaAlarm18;
        [ProgrammableEvent("Area 18 ArmAway")]
        public event Action AreaArmAway18;
        [ProgrammableEvent("Area 18 Disarmed")]
        public event Action AreaDisarmed18;
        [ProgrammableEvent("Area 18 StayArm")]
        public event Action AreaStayArm18;
        [ProgrammableEvent("Area 18 Alarm Delay")]
        public event Action AreaAlarmDelay18;
        [ProgrammableEvent("Area 18 ArmAway Delay")]
        public event Action AreaArmAwayDelay18;
        [ProgrammableEvent("Area 18 Disarmed Delay")]
        public event Action AreaDisarmedDelay18;
        [ProgrammableEvent("Area 18 StayArm Delay")]
        public event Action AreaStayArmDelay18;
        [ProgrammableEvent("Area 19 Alarm")]
        public event Action AreaAlarm19;
        [ProgrammableEvent("Area 19 ArmAway")]
        public event Action AreaArmAway19;
        [ProgrammableEvent("Area 19 Disarmed")]
        public event Action AreaDisarmed19;
        [ProgrammableEvent("Area 19 StayArm")]
        public event Action AreaStayArm19;
        [ProgrammableEvent("Area 19 Alarm Delay")]
        public event Action AreaAlarmDelay19;
        [ProgrammableEvent("Area 19 ArmAway Delay")]
        public event Action AreaArmAwayDelay19;
        [ProgrammableEvent("Area 19 Disarmed Delay")]
        public event Action AreaDisarmedDelay19;
        [ProgrammableEvent("Area 19 StayArm Delay")]
        public event Action AreaStayArmDelay19;
        [ProgrammableEvent("Area 20 Alarm")]
        public event Action AreaAlarm20;
        [ProgrammableEvent("Area 20 ArmAway")]
        public event Action AreaArmAway20;
        [ProgrammableEvent("Area 20 Disarmed")]
        public event Action AreaDisarmed20;
        [ProgrammableEvent("Area 20 StayArm")]
        public event Action AreaStayArm20;
        [ProgrammableEvent("Area 20 Alarm Delay")]
        public event Action AreaAlarmDelay20;
        [ProgrammableEvent("Area 20 ArmAway Delay")]
        public event Action AreaArmAwayDelay20;
        [ProgrammableEvent("Area 20 Disarmed Delay")]
        public event Action AreaDisarmedDelay20;
        [ProgrammableEvent("Area 20 StayArm Delay")]
        public event Action AreaStayArmDelay20;
        #endregion

        #region Clean up code

        /// <summary>
        /// Clean up the device
        /// </summary>
        public override void Dispose()
        {
            // The timer is disposed first so no poll runs against a disposed Hardware. Both calls
            // use ?. and tolerate a missing instance.
            pollTimer?.Dispose();

            hardware?.Dispose();

            // Base cleanup runs last, after this class's own resources are released.
            base.Dispose();
        }

        #endregion

        public GatewayPairedDeviceInformation pairedDeviceInfo { get; set; }
    }


}
