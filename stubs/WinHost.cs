// Stand-in for the Windows host's state: the adapters and the IPv4 route table, kept in the host folder's files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace WinHostStub
{
    internal static class WinHost
    {
        /// <summary>Metric of the default route via an adapter's gateway and of `route add` without `metric`.</summary>
        public const uint DefaultMetric = 1;

        /// <summary>Metric of an adapter's on-link subnet route.</summary>
        public const uint OnLinkMetric = 256;

        public static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("WINHOST_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "winhost") : dir;
            }
        }

        public static string FilePath(string name)
        {
            return Path.Combine(Dir, name);
        }

        public static List<Adapter> LoadAdapters()
        {
            string path = FilePath("adapters.json");
            if (!File.Exists(path))
            {
                return new List<Adapter>();
            }
            return JsonConvert.DeserializeObject<List<Adapter>>(File.ReadAllText(path)) ?? new List<Adapter>();
        }

        public static void SaveAdapters(List<Adapter> adapters)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented };
            WriteWhole("adapters.json", JsonConvert.SerializeObject(adapters, settings));
        }

        public static List<Route> LoadRoutes()
        {
            var routes = new List<Route>();
            string path = FilePath("routes.txt");
            if (!File.Exists(path))
            {
                return routes;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 6 && TryParseIp(f[0], out uint dest) && TryParseIp(f[1], out uint mask) && TryParseIp(f[2], out uint hop)
                    && uint.TryParse(f[3], out uint ifIndex) && uint.TryParse(f[4], out uint metric) && uint.TryParse(f[5], out uint proto))
                {
                    routes.Add(new Route { Dest = dest, Mask = mask, NextHop = hop, IfIndex = ifIndex, Metric = metric, Proto = proto });
                }
            }
            return routes;
        }

        /// <summary>
        /// Holds the host folder's lock file until disposed, so that changes made by several
        /// processes at once (cmd.exe, WMI, iphlpapi) do not overwrite each other.
        /// </summary>
        public static IDisposable Lock()
        {
            Directory.CreateDirectory(Dir);
            var stream = new FileStream(FilePath("lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            flock((int)stream.SafeFileHandle.DangerousGetHandle(), 2);
            return stream;
        }

        [DllImport("libc")]
        private static extern int flock(int fd, int operation);

        public static void SaveRoutes(List<Route> routes)
        {
            WriteWhole("routes.txt", string.Concat(routes.Select(r => r + "\n")));
        }

        /// <summary>Writes a file of the host folder through a temporary file renamed over it, so that no reader sees half of it.</summary>
        private static void WriteWhole(string name, string text)
        {
            Directory.CreateDirectory(Dir);
            string path = FilePath(name);
            string temp = path + "." + Process.GetCurrentProcess().Id + ".tmp";
            File.WriteAllText(temp, text);
            if (File.Exists(path))
            {
                File.Replace(temp, path, null);
            }
            else
            {
                File.Move(temp, path);
            }
        }

        /// <summary>
        /// Brings routes.txt in line with the adapter, as Windows does: a disabled adapter has no routes; an enabled
        /// one gets its on-link subnet routes and the default route via its gateway anew; other routes stay.
        /// </summary>
        public static void SyncRoutes(Adapter adapter)
        {
            var routes = LoadRoutes();
            routes.RemoveAll(r => r.IfIndex == adapter.InterfaceIndex && (!adapter.NetEnabled || r.Proto == 2 || r.Dest == 0 && r.Mask == 0));
            if (adapter.NetEnabled)
            {
                foreach (var (ip, mask) in adapter.Ipv4Subnets())
                {
                    var route = new Route { Dest = ip & mask, Mask = mask, NextHop = ip, IfIndex = adapter.InterfaceIndex, Metric = OnLinkMetric, Proto = 2 };
                    if (!routes.Any(r => r.SameAs(route)))
                    {
                        routes.Add(route);
                    }
                }
                foreach (string gateway in adapter.DefaultIPGateway ?? new string[0])
                {
                    if (TryParseIp(gateway, out uint hop))
                    {
                        routes.Add(new Route { NextHop = hop, IfIndex = adapter.InterfaceIndex, Metric = DefaultMetric, Proto = 3 });
                    }
                }
            }
            SaveRoutes(routes);
        }

        /// <summary>The file services/NAME that registers a service by its command line.</summary>
        public static string ServiceFile(string name)
        {
            return Path.Combine(Dir, "services", name);
        }

        /// <summary>The process id in services/NAME.pid while that process lives, else 0.</summary>
        public static int RunningServicePid(string name)
        {
            try
            {
                int pid = int.Parse(File.ReadAllText(ServiceFile(name) + ".pid").Trim(), CultureInfo.InvariantCulture);
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                return stat[stat.LastIndexOf(')') + 2] == 'Z' ? 0 : pid;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Parses a dotted IPv4 address into a number whose highest byte is the first one.</summary>
        public static bool TryParseIp(string text, out uint ip)
        {
            ip = 0;
            if (text == null || !IPAddress.TryParse(text, out IPAddress address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }
            byte[] b = address.GetAddressBytes();
            ip = (uint)b[0] << 24 | (uint)b[1] << 16 | (uint)b[2] << 8 | b[3];
            return true;
        }

        public static string FormatIp(uint ip)
        {
            return string.Join(".", ip >> 24, (ip >> 16) & 255, (ip >> 8) & 255, ip & 255);
        }

        /// <summary>One adapter in adapters.json, with the WMI property names.</summary>
        internal class Adapter
        {
            public string GUID { get; set; }
            public string Name { get; set; }
            public string NetConnectionID { get; set; }
            public string MACAddress { get; set; }
            public uint InterfaceIndex { get; set; }
            public bool NetEnabled { get; set; }
            public bool PhysicalAdapter { get; set; }
            public string PNPDeviceID { get; set; }
            public ushort? NetConnectionStatus { get; set; }
            public bool DHCPEnabled { get; set; }
            public string[] IPAddress { get; set; }
            public string[] IPSubnet { get; set; }
            public string[] DefaultIPGateway { get; set; }
            public string[] DNSServerSearchOrder { get; set; }

            public void SetEnabled(bool enabled)
            {
                NetEnabled = enabled;
                NetConnectionStatus = (ushort)(enabled ? 2 : 0);
            }

            /// <summary>The IPv4 addresses paired with their subnet masks.</summary>
            public IEnumerable<(uint Ip, uint Mask)> Ipv4Subnets()
            {
                for (int i = 0; i < (IPAddress?.Length ?? 0) && i < (IPSubnet?.Length ?? 0); i++)
                {
                    if (TryParseIp(IPAddress[i], out uint ip) && TryParseIp(IPSubnet[i], out uint mask))
                    {
                        yield return (ip, mask);
                    }
                }
            }
        }

        /// <summary>One line of routes.txt.</summary>
        internal class Route
        {
            public uint Dest;
            public uint Mask;
            public uint NextHop;
            public uint IfIndex;
            public uint Metric;
            public uint Proto;

            public bool SameAs(Route other)
            {
                return Dest == other.Dest && Mask == other.Mask && NextHop == other.NextHop && IfIndex == other.IfIndex;
            }

            public override string ToString()
            {
                return string.Join(" ", FormatIp(Dest), FormatIp(Mask), FormatIp(NextHop),
                    IfIndex.ToString(CultureInfo.InvariantCulture), Metric.ToString(CultureInfo.InvariantCulture), Proto.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
