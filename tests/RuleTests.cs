/*
 * Checks the helpers the network jobs depend on, one rule per test: INI reads and writes, turning
 * native route rows into routes, finding adapters from saved configuration and from the route
 * table, and parsing subnet masks. Tests that touch the INI or adapters call Harness.Reset first
 * so they start from the harness's known state. The notifier test makes its calls through
 * Harness.Run and then polls the open forms until all three notices have appeared.
 */
using wangka;
using wangka.Models;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on: the INI store, route rows, adapter lookup and masks.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void IniReadsTheLatestValueOfTheKeyInItsOwnSection()
        {
            Harness.Reset(false);
            var ini = IniHelper.defaultInstance;
            ini.Write("routes", "inner", "|10.1.0.0/16");
            ini.Write("setting", "isoKeepNetwork", "inner");
            // The key is written twice with a write to another section in between, so the read
            // must return the newer value.
            ini.Write("routes", "inner", "|10.2.0.0/16");
            Assert.Equal("|10.2.0.0/16", ini.Read("routes", "inner"));
            // The same key name under another section must not be found, and a missing key reads
            // as an empty string.
            Assert.Equal("", ini.Read("routes", "isoKeepNetwork"));
            Assert.Equal("inner", ini.Read("setting", "isoKeepNetwork"));
        }

        [Fact]
        public void NotificationsAskedForTogetherAreShownASecondApart()
        {
            const string title = "throttled";
            Harness.Run(() =>
            {
                // All three calls go out back to back with the same title, so any spacing between
                // the notices comes from the notifier.
                for (int i = 0; i < 3; i++) ThrottledNotifier.ShowThrottled("notice " + i, Sunny.UI.UINotifierType.INFO, title);
            });
            var shownAt = new Dictionary<string, DateTime>();
            Harness.WaitUntil(() =>
            {
                // Each poll records the first moment a notice text is seen on a form with the
                // title. A text seen again keeps its earlier time.
                foreach (var text in Harness.Run(() => Application.OpenForms.Cast<Form>().Where(x => x.Text == title).Select(x => x.Controls[0].Text).ToList()))
                    if (!shownAt.ContainsKey(text)) shownAt[text] = DateTime.Now;
                return shownAt.Count == 3;
            }, 10);
            // Times are taken at polling, so the check allows 0.3 s less than the one-second
            // spacing in the test name.
            Assert.True(shownAt["notice 2"] - shownAt["notice 1"] > TimeSpan.FromSeconds(0.7));
        }

        [Fact]
        public void ConvertToRouteGivesDottedAddressesPrefixMetricAndInterface()
        {
            var row = new MIB_IPFORWARDROW { dwForwardDest = 0x0000A8C0, dwForwardMask = 0x0000FFFF, dwForwardNextHop = 0x0114007F, dwForwardIfIndex = 12, dwForwardMetric1 = 5 };
            var route = row.ConvertToRoute();
            Assert.Equal(("192.168.0.0", "255.255.0.0", "127.0.20.1", 16, 5, "12"), (route.Destination, route.Mask, route.Gateway, route.CIDR, route.Metric, route.Interface));
            // The extension call and the static call must give the same result.
            Assert.Equal(route.Gateway, UtilsRouter.ConvertToRoute(row).Gateway);
        }

        [Fact]
        public void GetAdapterInfoReadsTheLiveAdapterOrNullWhenItIsGone()
        {
            Harness.Reset();
            var inner = UtilsAdapter.GetAdapterInfo(IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner"));
            Assert.Equal((Harness.Inner, "127.0.20.2", "127.0.20.1", true), (inner.netConnectionId, inner.Ipv4s, inner.defaultGateWay, inner.WasEnabled));
            // A GUID and MAC that match no live adapter must give null.
            Assert.Null(UtilsAdapter.GetAdapterInfo(new AdapterConfigInfos { Guid = "{00000000-0000-0000-0000-000000000000}", MAC = "00:00:00:00:00:00" }));
        }

        [Fact]
        public void GetRoutingAdapterTakesTheLongestPrefix()
        {
            Harness.Reset();
            File.AppendAllText(Path.Combine(Harness.HostDir, "routes.txt"), "10.1.0.0 255.255.0.0 127.0.10.1 11 1 3\n");
            Assert.Equal(Harness.Outer, UtilsAdapter.GetRoutingAdapter("10.1.2.3").Name);
            Assert.Equal(Harness.Inner, UtilsAdapter.GetRoutingAdapter("10.2.0.1").Name);
            Assert.Equal(Harness.Outer, UtilsAdapter.GetRoutingAdapter("8.8.8.8").Name);
            Assert.True(UtilsAdapter.isOuterAdapter(Harness.Outer));
            Assert.False(UtilsAdapter.isOuterAdapter(Harness.Inner));
        }

        /// <summary>
        /// An expected value of -1 marks input that must be rejected: a mask with a gap, an IPv6
        /// mask, a prefix above 32, and plain text.
        /// </summary>
        [Theory]
        [InlineData("255.255.255.0", 24)]
        [InlineData("24", 24)]
        [InlineData("0.0.0.0", 0)]
        [InlineData("255.0.255.0", -1)]
        [InlineData("ffff:ffff::", -1)]
        [InlineData("33", -1)]
        [InlineData("mask", -1)]
        public void SubnetMasksAreAcceptedOnlyWhenContiguousIpv4(string mask, int cidr)
        {
            Assert.Equal(cidr >= 0, SubnetMaskConverter.TryConvertMaskToCidr(mask, out int result));
            // On rejected input, result must also come back as -1, not 0.
            Assert.Equal(cidr, result);
        }

        [Fact]
        public void CidrToMaskAndItsRange()
        {
            // Twenty set bits fill two octets and the top four bits of the third, 11110000, which
            // is 240.
            Assert.Equal("255.255.240.0", SubnetMaskConverter.ConvertCidrToMask(20));
            Assert.Equal("0.0.0.0", SubnetMaskConverter.ConvertCidrToMask(0));
            Assert.Throws<ArgumentException>(() => SubnetMaskConverter.ConvertCidrToMask(33));
        }
    }
}
