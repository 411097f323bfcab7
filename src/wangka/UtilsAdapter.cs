using System.Management;
using System.Net;
using wangka.Models;

namespace wangka
{
    /// <summary>
    /// Finds adapters and their configurations through WMI, reads their live state into
    /// AdapterConfigInfos and invokes their WMI methods.
    /// </summary>
    public static class UtilsAdapter
    {
        public static ManagementObject FindAdapterByMAC(string guid, string mac) => Find("Win32_NetworkAdapter", "GUID", guid, mac);

        public static ManagementObject FindConfigByMAC(string guid, string mac) => Find("Win32_NetworkAdapterConfiguration", "SettingID", guid, mac);

        /// <summary>
        /// Looks the adapter up by its GUID first and by its MAC address when the GUID finds
        /// nothing; null when neither does.
        /// </summary>
        static ManagementObject Find(string wmiClass, string guidProperty, string guid, string mac)
        {
            foreach (var (property, value) in new[] { (guidProperty, guid), ("MACAddress", mac) })
            {
                if (string.IsNullOrEmpty(value)) continue;
                using var searcher = new ManagementObjectSearcher($"SELECT * FROM {wmiClass} WHERE {property} = '{value}'");
                var found = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The live state of a saved adapter; null when the adapter is gone.
        /// </summary>
        public static AdapterConfigInfos GetAdapterInfo(AdapterConfigInfos adapter)
        {
            using var mo = FindAdapterByMAC(adapter?.Guid, adapter?.MAC);
            if (mo == null) return null;
            WaitForGetAdapterInfo(mo, out var info, 1);
            return info;
        }

        /// <summary>
        /// Reads the adapter's identity and state and, from its configuration, its addresses,
        /// gateway and DNS servers. An enabled adapter that has no IPv4 address yet is read again a
        /// second later, up to tries reads in all; false when it still has none.
        /// </summary>
        public static bool WaitForGetAdapterInfo(ManagementObject adapter, out AdapterConfigInfos info, int tries)
        {
            info = new AdapterConfigInfos
            {
                Guid = adapter["GUID"] as string,
                WasEnabled = adapter["NetEnabled"] as bool? ?? false,
                OriginalState = Convert.ToUInt32(adapter["NetConnectionStatus"] ?? 0),
                netConnectionId = adapter["NetConnectionID"]?.ToString(),
                deviceName = adapter["Name"]?.ToString(),
                MAC = adapter["MACAddress"]?.ToString()
            };
            for (int i = 0; i < tries; i++)
            {
                if (i > 0) Thread.Sleep(1000);
                using var conf = FindConfigByMAC(info.Guid, info.MAC);
                if (conf == null) continue;
                var addresses = conf["IPAddress"] as string[] ?? new string[0];
                var masks = conf["IPSubnet"] as string[] ?? new string[0];
                info.DHCPEnabled = conf["DHCPEnabled"] as bool? ?? false;
                info.IPAddresses = addresses.Select((address, k) => new IPAddressInfo { Address = address, SubnetMask = k < masks.Length ? masks[k] : "" }).ToList();
                info.defaultGateWay = (conf["DefaultIPGateway"] as string[])?.FirstOrDefault(x => !x.Contains(":"));
                info.DNSServers = (conf["DNSServerSearchOrder"] as string[] ?? new string[0]).ToList();
                if (!info.WasEnabled || info.Ipv4s != "") return true;
            }
            return false;
        }

        public static uint InvokeWmiMethod(ManagementObject mo, string methodName, object[] args = null)
        {
            return Convert.ToUInt32(mo.InvokeMethod(methodName, args ?? new object[0]));
        }

        /// <summary>
        /// Waits, up to seconds, until the adapter's configuration reports IP enabled.
        /// </summary>
        public static bool WaitForAdapterReady(ManagementObject mo, int seconds)
        {
            for (int i = 0; i < seconds; i++)
            {
                using (var conf = FindConfigByMAC(mo["GUID"] as string, mo["MACAddress"] as string))
                {
                    if (conf?["IPEnabled"] as bool? == true) return true;
                }
                Thread.Sleep(1000);
            }
            return false;
        }

        public static void WriteAdapter(AdapterConfigInfos info, string key)
        {
            IniHelper.defaultInstance.MapToFile(info, key);
        }

        /// <summary>
        /// The adapter whose route the address takes: the longest matching prefix in the route
        /// table, then the lowest metric. Name is its connection name, null when no route matches.
        /// </summary>
        public static (string Name, uint InterfaceIndex) GetRoutingAdapter(string ip)
        {
            uint target = BitConverter.ToUInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
            var route = NewRouteBackupRestore.GetIpRowRouteTable()
                .Where(x => (target & x.dwForwardMask) == x.dwForwardDest)
                .OrderByDescending(x => x.ConvertToRoute().CIDR).ThenBy(x => x.dwForwardMetric1)
                .Select(x => (uint?)x.dwForwardIfIndex).FirstOrDefault();
            if (route == null) return (null, 0);
            using var searcher = new ManagementObjectSearcher($"SELECT * FROM Win32_NetworkAdapter WHERE InterfaceIndex = {route}");
            return (searcher.Get().OfType<ManagementObject>().FirstOrDefault()?["NetConnectionID"]?.ToString(), route.Value);
        }

        /// <summary>
        /// True when the connection name is that of the adapter saved as "outer".
        /// </summary>
        public static bool isOuterAdapter(string netConnectionId)
        {
            return netConnectionId != null && netConnectionId == IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer").netConnectionId;
        }
    }
}
