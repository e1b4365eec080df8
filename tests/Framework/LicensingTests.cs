/*
 * Shows that the licence server refuses every key, so the driver stays in demo mode and features
 * stay locked. DriverScope gives each test its own settings folder and initialized driver. Tests
 * cover the licence key property and the static DorriDex.LicensingChanged event, the log text for
 * each licence state, direct check-in calls, a key loaded from a pre-written settings file at
 * connect, feature keys of different lengths, feature and silver unlocks, and the hashing that
 * builds the hardware id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using VELRAZO;
using WelvoLio;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// B2: licence keys are refused by the vendor server stand-in, so the driver and its features stay locked.
    /// </summary>
    public class LicensingTests
    {
        private const string Key = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        [Fact]
        public void Licence_key_property_is_refused_and_DorriDex_hears_of_it()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                var heard = new List<LicenceUpdateEventargs>();
                // DorriDex.LicensingChanged is static, so only events sent by this driver are
                // kept.
                EventHandler<LicenceUpdateEventargs> listener = (sender, e) => { if (sender == d) heard.Add(e); };
                DorriDex.LicensingChanged += listener;
                try
                {
                    Assert.True(d.Licence.DemoActive);
                    // The property change itself succeeds even though the key is later refused.
                    Assert.Equal(OperationResultCode.Success, d.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, Key).ResultCode);
                }
                finally
                {
                    // Unsubscribed in finally so the static event does not keep this handler after
                    // the test.
                    DorriDex.LicensingChanged -= listener;
                }

                // Refused: Iset stays false and demo mode stays on, but the key remains stored as
                // the property value.
                Assert.False(d.Licence.Iset);
                Assert.True(d.Licence.DemoActive);
                Assert.Equal(Key, d.PropertyValues[LcBaseExtension.LicenceKeyProperty]);
                // Exactly one event, a Deactivated one carrying this driver's product id and the
                // key.
                var change = Assert.Single(heard);
                Assert.Equal(LicenceAction.Deactivated, change.LicenceAction);
                Assert.Equal(d.ProductId, change.ProductId);
                Assert.Equal(Key, change.LicenceKey);
            }
        }

        [Fact]
        public void Log_says_why_the_driver_is_not_licensed()
        {
            using (var scope = new DriverScope())
            {
                var licence = scope.Driver.Licence;
                // The log covers three states in turn: no key, a key stored but not checked, and a
                // key refused after UpdateLicenceKey.
                Assert.Contains("no licence key is stored", Kit.Printed(licence.Log));

                // Setting the key on the settings object stores it without running a check.
                scope.Driver.BaseDriverSettings.LicenceKey = Key;
                Assert.Contains("has not been checked", Kit.Printed(licence.Log));

                licence.UpdateLicenceKey(Key);
                Assert.Contains("not licensed (licence refused)", Kit.Printed(licence.Log));
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData(Key)]
        public async Task No_key_passes_the_check(string key)
        {
            using (var scope = new DriverScope())
            {
                var licence = scope.Driver.Licence;
                // Both an empty key and a full key end unlicensed; CheckIn and CheckInRaw both
                // return false and demo mode stays on.
                licence.UpdateLicenceKey(key);
                Assert.False(licence.Iset);
                Assert.False(await licence.CheckIn(false, key, licence.GetHardwareID(), scope.Driver.ProductId));
                Assert.False(await licence.CheckInRaw(true, key, licence.GetHardwareID(), scope.Driver.ProductId));
                Assert.True(licence.DemoActive);
            }
        }

        [Fact]
        public void A_saved_key_is_checked_at_connect_and_refused()
        {
            // A settings file holding the key is written before Initialize, so the driver loads
            // the key and checks it at Connect.
            var folder = TestEnvironment.NewSettingsFolder();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, StringDecryptor.Decrypt("Z1NvQ11aUXhaWU0=") + ".json"),
                JsonConvert.SerializeObject(new InnerExtDriverSettings { LicenceKey = Key, UniqueID = "fw" }));
            var driver = new ZALNONEX();
            try
            {
                driver.Initialize();
                driver.Connect();
                Assert.Equal(Key, driver.Licence.LicenceKey);
                Assert.Contains("licence refused", Kit.Printed(driver.Licence.Log));
                Assert.False(driver.Licence.Iset);
            }
            finally
            {
                driver.Dispose();
            }
        }

        /// <summary>
        /// The rows are one short of, equal to and one over the licence key length.
        /// </summary>
        [Theory]
        [InlineData(LCFeature.LicenceKeyLength - 1)]
        [InlineData(LCFeature.LicenceKeyLength)]
        [InlineData(LCFeature.LicenceKeyLength + 1)]
        public void Feature_key_goes_to_the_server_only_at_its_full_length(int length)
        {
            using (var scope = new DriverScope())
            {
                scope.Driver.Features.Create("fw-sku", "Feature one");
                var feature = scope.Driver.Features.Features["fw-sku"];
                var key = new string('K', length);

                Assert.Equal(OperationResultCode.Success, feature.SetLicenceKey(key, "FwFeatureKey").ResultCode);
                Assert.Equal(key, scope.Driver.PropertyValues["FwFeatureKey"]);
                // The property always stores the key, but FeatureLicenceKey is set only at the
                // exact length, e.g. LicenceKeyLength+1 leaves it null.
                Assert.Equal(length == LCFeature.LicenceKeyLength ? key : null, feature.FeatureLicenceKey);
                Assert.False(feature.UnLocked);

                // A non-string value is rejected with Error and "Licence is invalid".
                var notText = feature.SetLicenceKey(42, "FwFeatureKey");
                Assert.Equal(OperationResultCode.Error, notText.ResultCode);
                Assert.Equal("Licence is invalid", notText.UserMessage);
            }
        }

        [Fact]
        public void Refused_feature_and_silver_unlocks_leave_everything_locked()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                d.Features.Create("fw-sku", "Feature one");
                var feature = d.Features.Features["fw-sku"];
                var locked = false;
                feature.FeatureLocked += (sender, e) => locked = true;

                // A refused unlock returns Success false with "licence refused", raises
                // FeatureLocked and writes a locked text to the feature's property.
                var answer = feature.TryUnlock(Key, null);
                Assert.False(answer.Success);
                Assert.Equal("licence refused", answer.message);
                Assert.True(locked);
                Assert.False(feature.UnLocked);
                Assert.Equal(StringDecryptor.Decrypt("k8E9wbG/AF6byyiVha4RF6PFKNCg"), d.PropertyValues[feature.LockedKeyPropertyString]);

                // The silver unlock is refused as well and leaves the earlier feature locked.
                Assert.False(d.Features.TryUnlockSilver(Key, Key).Success);
                Assert.False(d.Features.SilverFeatureUnlockedBool);
                Assert.False(feature.UnLocked);
            }
        }

        [Fact]
        public void Hash_is_repeated_sha256_hex_and_the_hardware_id_hides_the_mac()
        {
            // Zero rounds return the input; one round gives the lowercase hex SHA-256 of "abc";
            // two rounds hash that hex string again.
            Assert.Equal("abc", LicenceTools.Hash("abc", 0));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", LicenceTools.Hash("abc", 1));
            Assert.Equal(LicenceTools.Hash(LicenceTools.Hash("abc", 1), 1), LicenceTools.Hash("abc", 2));
            // A null input or a negative round count throws.
            Assert.Throws<ArgumentNullException>(() => LicenceTools.Hash(null, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => LicenceTools.Hash("abc", -1));

            var mac = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS,
                CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter));
            // The hardware id is one hash round of the LAN adapter's MAC, with the colons removed
            // and the letters upper-cased.
            Assert.Equal(LicenceTools.Hash(mac.Replace(":", "").ToUpperInvariant(), 1), LCHelpers.GetHardwareID());
        }
    }
}
