/*
 * Checks DorriDex's static registry through drivers made by Dx.NewDriver: the drivers and products
 * maps, key updates, removal, licence lookups and events, and the console listing. The registry is
 * static and shared with other tests' drivers, so the removal test counts instances relative to
 * what was already loaded rather than as absolutes. Each driver is disposed at the end of its
 * test, and disposal removes it from both maps.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C4: the registry's calls, and C5: the console command DorriDex.
    /// </summary>
    public class RegistryTests
    {
        [Fact]
        public void A_driver_registers_itself_and_a_second_UpdateKey_replaces_the_products_entry()
        {
            using (var driver = Dx.NewDriver())
            {
                // Both maps must hold the very same entry object for an instance, which is why
                // Assert.Same is used rather than Equal.
                Assert.Same(DorriDex.drivers[driver.InstanceId], DorriDex.products[driver.ProductId].Instances[driver.InstanceId]);

                // Setting the driver id attribute runs UpdateKey again for an instance that is
                // already registered; the products entry must be replaced, not duplicated, and
                // drivers must point at the new entry.
                driver.SetUserAttribute(LcBaseExtension.DriverIdAttribute, "ZALNONEX-0001"); // UpdateKey for the same instance

                var entry = DorriDex.products[driver.ProductId].Instances[driver.InstanceId];
                Assert.Equal("ZALNONEX-0001", entry.DriverId);
                Assert.Same(DorriDex.drivers[driver.InstanceId], entry);
            }
        }

        [Fact]
        public void UpdateKey_ignores_a_blank_instance_id()
        {
            using (var driver = Dx.NewDriver())
            {
                // The blank id is set only for the direct UpdateKey call and restored right after,
                // so Dispose at the end still removes the real instance.
                var id = driver.InstanceId;
                driver.InstanceId = " ";
                DorriDex.UpdateKey(driver, driver.Licence);
                driver.InstanceId = id;

                // A whitespace-only id must create no entry in either map.
                Assert.False(DorriDex.drivers.ContainsKey(" "));
                Assert.False(DorriDex.products[driver.ProductId].Instances.ContainsKey(" "));
            }
        }

        [Fact]
        public void Remove_drops_the_instance_and_the_product_with_its_last_instance()
        {
            var first = Dx.NewDriver();
            var second = Dx.NewDriver();
            var product = first.ProductId;
            // Other tests' drivers may share this product, so the number of its instances besides
            // these two is recorded first.
            var others = DorriDex.products[product].InstanceCount - 2;

            first.Dispose();
            Assert.False(DorriDex.drivers.ContainsKey(first.InstanceId));
            Assert.False(DorriDex.products[product].Instances.ContainsKey(first.InstanceId));

            second.Dispose();
            // Example: InstanceCount 2 gives others 0, so disposing both must drop the product;
            // with 3, others is 1 and the product must stay.
            Assert.Equal(others == 0, !DorriDex.products.ContainsKey(product));

            // Null and unknown ids must be ignored; the test passes only if neither call throws.
            DorriDex.Remove(null);
            DorriDex.Remove("no-such-instance");
        }

        [Fact]
        public void Licence_lookups_count_no_refused_licence()
        {
            using (var driver = Dx.NewDriver())
            {
                // After a key is set that is never activated, the product reports "-" and no
                // licence, just as an unknown product does.
                driver.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, "KEY-7");

                Assert.Equal("-", DorriDex.GetExsistingLicence(driver.ProductId));
                Assert.False(DorriDex.CheckifLicenceExsists(driver.ProductId));
                Assert.Equal("-", DorriDex.GetExsistingLicence("no-such-product"));
                Assert.False(DorriDex.CheckifLicenceExsists("no-such-product"));
            }
        }

        [Fact]
        public void LicensingChanged_tells_a_refused_key_and_an_activation()
        {
            using (var driver = Dx.NewDriver())
            {
                var seen = new List<LicenceUpdateEventargs>();
                // LicensingChanged is static, so the handler keeps only events whose sender is
                // this driver and ignores other tests' drivers.
                EventHandler<LicenceUpdateEventargs> handler = (sender, e) => { if (sender == driver) seen.Add(e); };
                DorriDex.LicensingChanged += handler;
                try
                {
                    driver.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, "KEY-REFUSED");
                    DorriDex.LicenceActivated(driver, driver.Licence);
                }
                finally
                {
                    // Unsubscribing in finally keeps the static event from holding this handler
                    // after the test, even when a call throws.
                    DorriDex.LicensingChanged -= handler;
                }

                // Setting the key raises Deactivated first; the explicit LicenceActivated call
                // then raises Activated carrying the same key.
                Assert.Collection(seen,
                    e => Assert.Equal((LicenceAction.Deactivated, driver.ProductId, "KEY-REFUSED"), (e.LicenceAction, e.ProductId, e.LicenceKey)),
                    e => Assert.Equal((LicenceAction.Activated, driver.ProductId, "KEY-REFUSED"), (e.LicenceAction, e.ProductId, e.LicenceKey)));
            }
        }

        [Fact]
        public void PrintDriverstoConsole_lists_each_product_and_instance()
        {
            using (var driver = Dx.NewDriver())
            {
                var text = Dx.CaptureConsole(DorriDex.PrintDriverstoConsole);

                Assert.Contains("Driver: " + driver.ProductId, text);
                // The instance line is prefixed with ":Driver: " and followed by " False"; Matches
                // reads the instance id as part of a regex pattern.
                Assert.Matches(@":Driver: " + driver.InstanceId + " False", text);
            }
        }

        [Fact]
        public void WebAppUrl_is_on_the_controller_and_legal_text_is_the_licence_notice()
        {
            // The URL is built on loopback with the CWS port and the LCD web app's index page.
            Assert.Equal("http://127.0.0.1:" + TestEnvironment.CwsPort + "/LCD/index.html", DorriDex.getWebAppUrl());
            Assert.Contains("Is subject to a licence.", DorriDex.GetLegalText());
        }

        [Fact]
        public void Console_command_DorriDex_prints_products_and_instances()
        {
            // With driver id ZALNONEX-0002, the listing is expected to show the instance as
            // LCZALNONEX-0002.
            using (var driver = Dx.NewDriver("ZALNONEX-0002"))
            {
                var response = string.Empty;
                CrestronConsole.SendControlSystemCommand("DorriDex", ref response);

                // Every line of the reply ends in CRLF, and the listing is framed by the start and
                // end header lines.
                Assert.StartsWith("|---- LCD Core ----|\r\n", response);
                Assert.Contains("|---- Product Loaded " + driver.ProductId + "\r\n", response);
                Assert.Contains("|---- ---- Instance LCZALNONEX-0002\r\n", response);
                Assert.EndsWith("|---- LCD Core end ----|\r\n", response);
            }
        }
    }
}
