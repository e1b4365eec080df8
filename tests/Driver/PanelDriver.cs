using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using InnerRangeHardware;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELRAZO;
using WelvoLio;
using Xunit;

namespace Tests.Driver
{
    /// <summary>
    /// The panel driver as the host makes and joins it (new, Initialize, user attributes, Connect), on a fresh
    /// copy of the sample panel data and its own settings folder.
    /// </summary>
    internal sealed class PanelDriver : IDisposable
    {
        public const string Ground = "6f1c2a9e-4b7d-4e2a-9c31-0a1b2c3d4e01";
        public const string Garage = "6f1c2a9e-4b7d-4e2a-9c31-0a1b2c3d4e02";
        public const string First = "6f1c2a9e-4b7d-4e2a-9c31-0a1b2c3d4e03";
        public const string Warehouse = "6f1c2a9e-4b7d-4e2a-9c31-0a1b2c3d4e21";

        // Values as ZALNONEX compares and shows them
        public static readonly string Select = StringDecryptor.Decrypt("hsEo9LaoBA==");
        public static readonly string Key = StringDecryptor.Decrypt("lMAq1KquABqU1jHnobwQF6fBL+Wtow==");
        public static readonly string ClearKey = StringDecryptor.Decrypt("5JQ=");
        public static readonly string Disarm = StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DL");
        public static readonly string ArmedText = StringDecryptor.Decrypt("kc0v1LagQx26yirc+poU");
        public static readonly string DisarmedText = StringDecryptor.Decrypt("lement7JA0B");
        public static readonly string AlarmText = StringDecryptor.Decrypt("gY8ow6ShCxCwxw==");
        public static readonly string Online = StringDecryptor.Decrypt("so4Ypp2VBg==");
        public static readonly string Offline = StringDecryptor.Decrypt("i+ozwYeiCxCwxyjQoA==");
        public static readonly string AreaLinePrefix = StringDecryptor.Decrypt("lssy26GuEQ==");

        public readonly string SettingsFolder;
        public readonly string PanelFile;
        public readonly ZALNONEX Driver;

        /// <param name="settingsFolder">A folder an earlier driver saved to (the next start), else a new one.</param>
        /// <param name="panel">Changes to the sample panel data before the driver starts.</param>
        public PanelDriver(string settingsFolder = null, Action<JObject> panel = null)
        {
            SettingsFolder = settingsFolder ?? TestEnvironment.NewSettingsFolder();
            Environment.SetEnvironmentVariable("WELVOLIO_SETTINGS_DIR", SettingsFolder);
            PanelFile = TestEnvironment.NewPanelFile();
            if (panel != null)
                EditPanel(panel);
            Driver = new ZALNONEX();
            Driver.Initialize();
        }

        public PanelDriver Connect(string address = "127.0.0.1", string user = "installer", string password = "panel-pass")
        {
            Driver.SetUserAttribute(StringDecryptor.Decrypt("mecD9qugCBG7+xfQvZIsDpTAOMehvhY="), address);
            Driver.SetUserAttribute(StringDecryptor.Decrypt("mshE9sOzwzZVyjxG2g=="), user);
            Driver.SetUserAttribute(StringDecryptor.Decrypt("kszY0qOkwzZVyjxGsKfowg=="), password);
            Driver.Connect();
            return this;
        }

        public object this[string key] => Driver.PropertyValues.TryGetValue(key, out object value) ? value : null;

        /// <summary>The panel connection the driver made (the stand-in holds the panel's areas).</summary>
        public Hardware Panel => (Hardware)typeof(ZALNONEX).GetField("hardware", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Driver);

        public int State(string area) => Panel.GetAreasSummary().Result.Areas[area].CurrentState;

        /// <summary>
        /// Waits (up to 5 s) until the saved settings file passes <paramref name="check"/> and gives it. The driver may be
        /// writing it on another task: a file that is missing, empty or half written counts as not yet saved.
        /// </summary>
        public InnerExtDriverSettings Saved(Func<InnerExtDriverSettings, bool> check)
        {
            InnerExtDriverSettings saved = null;
            Until(() => (saved = ReadSaved()) != null && check(saved), () => "saved settings " + JsonConvert.SerializeObject(saved));
            return saved;
        }

        private InnerExtDriverSettings ReadSaved()
        {
            try { return JsonConvert.DeserializeObject<InnerExtDriverSettings>(File.ReadAllText(Directory.GetFiles(SettingsFolder, "*.json").Single())); }
            catch (Exception e) when (e is IOException || e is JsonException || e is InvalidOperationException) { return null; }
        }

        public void Command(string command, params string[] parameters) => Driver.SendCommand(command, parameters);

        public void SelectArea(string area)
        {
            Command(Select, area);
            WaitFor((UITags.TEXTLINE15, AreaLinePrefix + area));
        }

        /// <summary>Waits (up to 5 s) until every property has its value.</summary>
        public void WaitFor(params (string Key, object Value)[] expected)
        {
            Until(() => expected.All(e => Equals(this[e.Key], e.Value)),
                () => string.Join(", ", expected.Select(e => e.Key + " = " + this[e.Key] + " (expected " + e.Value + ")")));
        }

        public static void Until(Func<bool> done, Func<string> what)
        {
            for (var start = DateTime.UtcNow; !done(); Thread.Sleep(20))
                Assert.False(DateTime.UtcNow - start > TimeSpan.FromSeconds(5), "Timed out: " + what());
        }

        /// <summary>Presses the keypad digits one at a time, as a user does.</summary>
        public void TypePin(string pin)
        {
            for (int i = 1; i < pin.Length; i++)
            {
                Command(Key, pin[i - 1].ToString());
                WaitFor((UITags.KEYPAD_PIN, pin.Substring(0, i)));
            }

            Command(Key, pin.Substring(pin.Length - 1));
        }

        /// <summary>Records the states the panel reports for an area (after the driver has handled each).</summary>
        public List<int> Watch(string area)
        {
            var seen = new List<int>();
            Panel.MonitorUpdated += (sender, e) => { if (e.data.Id == area) lock (seen) seen.Add(e.data.PublicState); };
            return seen;
        }

        public static void WaitStates(List<int> seen, params int[] expected)
        {
            Until(() => { lock (seen) return seen.SequenceEqual(expected); }, () => { lock (seen) return "states " + string.Join(",", seen); });
        }

        public void EditPanel(Action<JObject> edit)
        {
            var data = JObject.Parse(File.ReadAllText(PanelFile));
            edit(data);
            File.WriteAllText(PanelFile, data.ToString());
        }

        public static void SetState(JObject data, string area, int state) =>
            data["areas"].First(a => (string)a["id"] == area)["state"] = state;

        public static void AddActivity(JObject data, string area, string message) =>
            ((JArray)data["activity"]).Add(new JObject { ["areaId"] = area, ["message"] = message });

        public void Dispose() => Driver.Dispose();
    }
}
