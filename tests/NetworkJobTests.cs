/*
 * These tests drive NetAdapterBackup and NewRouteBackupRestore after Harness.Reset has copied the
 * example host folder and saved both adapters in a fresh INI file. Each case is set up either
 * through Harness.Invoke, which calls WMI methods the way the program does, or by rewriting
 * adapters.json or routes.txt directly. Results are then read from those same files instead of
 * through the program.
 */
using wangka;
using wangka.Models;

namespace Tests
{
    /// <summary>
    /// The adapter and route jobs, through the program's own code on a world of the tests' own.
    /// </summary>
    public class NetworkJobTests
    {
        /// <summary>
        /// This reads the adapter's first IP address straight from adapters.json.
        /// </summary>
        private static string Address(string name) => (string)Harness.Adapter(name)["IPAddress"][0];

        /// <summary>
        /// This reads back the adapter settings that Reset saved under the given key.
        /// </summary>
        private static AdapterConfigInfos Saved(string key) => IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(key);

        [Fact]
        public void BackupThenRestoreBringsChangedAdaptersBack()
        {
            Harness.Reset();
            // An adapter with no network connection, whose NetEnabled WMI leaves null, comes first.
            string file = Path.Combine(Harness.HostDir, "adapters.json");
            // The extra entry is placed right after the opening bracket, so the file must begin
            // with a bracket and a newline. If that text is absent, Replace changes nothing and
            // the case is not tested.
            File.WriteAllText(file, File.ReadAllText(file).Replace("[\n", "[\n  { \"GUID\": \"{3D0C6A1E-0000-4B5F-8E21-5A7C9B1D0E33}\", \"Name\": \"WAN Miniport (IP)\", \"InterfaceIndex\": 30 },\n"));
            NetAdapterBackup.BackupAdapters("test");
            // The address is changed and the outer adapter disabled after the backup, so the
            // restore has both changes to undo.
            Harness.Invoke(Harness.Inner, "EnableStatic", new[] { "127.0.30.2" }, new[] { "255.255.255.0" });
            Harness.Invoke(Harness.Outer, "Disable");

            NetAdapterBackup.RestoreAdapters("test");

            Assert.True(Harness.Enabled(Harness.Outer));
            Assert.Equal("127.0.20.2", Address(Harness.Inner));
        }

        [Fact]
        public void RestoreWithoutBackupChangesNothingAndAGoneAdapterIsSkipped()
        {
            Harness.Reset();
            Harness.Invoke(Harness.Outer, "Disable");
            // A backup name that was never written leaves the outer adapter disabled.
            NetAdapterBackup.RestoreAdapters("never saved");
            Assert.False(Harness.Enabled(Harness.Outer));

            // This entry matches no adapter in the host folder and comes first, so the restore
            // must skip it and still apply the outer one.
            var gone = new AdapterConfigInfos { Guid = "{00000000-0000-0000-0000-000000000000}", MAC = "00:00:00:00:00:00", WasEnabled = true };
            NetAdapterBackup.RestoreAdapters(new List<AdapterConfigInfos> { gone, Saved("outer") });
            Assert.True(Harness.Enabled(Harness.Outer));
        }

        [Fact]
        public async Task BreakAdapterDisablesAnEnabledAdapterAndLeavesADisabledOneAlone()
        {
            Harness.Reset();
            await NetAdapterBackup.BreakAdapter(Saved("inner"));
            Assert.False(Harness.Enabled(Harness.Inner));
            // The route through the inner adapter goes away with it.
            Assert.False(Harness.HasRoute("10.0.0.0"));

            // The pauses let an unwanted rewrite show as a changed write time even on a coarse
            // clock, and let commands started without waiting finish before the comparison.
            Thread.Sleep(1000);
            string file = Path.Combine(Harness.HostDir, "adapters.json");
            var before = File.GetLastWriteTimeUtc(file);
            await NetAdapterBackup.BreakAdapter(Saved("inner"));
            Thread.Sleep(1000);
            Assert.Equal(before, File.GetLastWriteTimeUtc(file));
        }

        [Fact]
        public async Task RecoverAdaptAppliesTheSavedStaticSettingsOrDhcpWithoutAGateway()
        {
            Harness.Reset();
            // The inner adapter gets another static address and is disabled, so recovery must both
            // re-enable it and put back the saved 127.0.20.2.
            Harness.Invoke(Harness.Inner, "EnableStatic", new[] { "127.0.30.2" }, new[] { "255.255.255.0" });
            Harness.Invoke(Harness.Inner, "Disable");
            await NetAdapterBackup.RecoverAdapt("inner", false);
            Assert.True(Harness.Enabled(Harness.Inner));
            Assert.Equal("127.0.20.2", Address(Harness.Inner));
            Assert.False((bool)Harness.Adapter(Harness.Inner)["DHCPEnabled"]);

            var outer = Saved("outer");
            // With the saved gateway cleared, recovery switches the outer adapter to DHCP and
            // records that in the INI.
            outer.defaultGateWay = null;
            UtilsAdapter.WriteAdapter(outer, "outer");
            await NetAdapterBackup.RecoverAdapt("outer", false);
            Assert.True((bool)Harness.Adapter(Harness.Outer)["DHCPEnabled"]);
            Assert.True(Saved("outer").DHCPEnabled);
        }

        [Fact]
        public void FullBackupThenFullRestoreBringsTheRouteTableBack()
        {
            Harness.Reset();
            var before = Harness.Routes().OrderBy(x => x).ToList();
            NewRouteBackupRestore.FullBackupRoutes("test");
            string file = Path.Combine(Harness.HostDir, "routes.txt");
            // Dropping the 172.16 routes and adding a foreign 10.9 route means the full restore
            // must both add routes back and remove one.
            File.WriteAllLines(file, Harness.Routes().Where(x => !x.StartsWith("172.16.")).Append("10.9.0.0 255.255.0.0 127.0.10.1 11 1 3"));

            NewRouteBackupRestore.FullRestore("test");

            // Both sides are sorted, so the order in which the restore writes lines does not
            // matter.
            Assert.Equal(before, Harness.Routes().OrderBy(x => x).ToList());
        }

        [Fact]
        public async Task RecoverRouterAddsTheInnerListOrThePrivateRanges()
        {
            Harness.Reset();
            string file = Path.Combine(Harness.HostDir, "routes.txt");
            File.WriteAllLines(file, Harness.Routes().Where(x => !x.EndsWith(" 12 1 3")));
            IniHelper.defaultInstance.Write("routes", "inner", "|10.5.0.0/16");
            await NewRouteBackupRestore.RecoverRouter("inner");
            Assert.True(Harness.HasRoute("10.5.0.0", "127.0.20.1"));
            Assert.False(Harness.HasRoute("10.0.0.0"));

            IniHelper.defaultInstance.Write("routes", "inner", "");
            await NewRouteBackupRestore.RecoverRouter("inner");
            Assert.All(new[] { "10.0.0.0", "172.16.0.0", "192.168.0.0" }, x => Assert.True(Harness.HasRoute(x, "127.0.20.1")));
        }
    }
}
