// Stand-in for Windows' cmd.exe: runs `/c route add|delete` and `/c netsh interface ...` on the host folder's files.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace WinHostStub
{
    internal static class Program
    {
        private const string PersistentRoutesKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\PersistentRoutes";

        private static int Main(string[] args)
        {
            try
            {
                using var hostLock = WinHost.Lock();
                if (args.Length > 1 && args[0].Equals("/c", StringComparison.OrdinalIgnoreCase))
                {
                    var words = args.Skip(1).ToList();
                    bool persistent = words[0].Equals("route", StringComparison.OrdinalIgnoreCase)
                        && words.RemoveAll(w => w.Equals("-p", StringComparison.OrdinalIgnoreCase)) > 0;
                    string command = string.Join(" ", words.Take(5)).ToLowerInvariant() + " ";
                    if (command.StartsWith("route add "))
                    {
                        return RouteAdd(words.Skip(2).ToList(), persistent);
                    }
                    if (command.StartsWith("route delete "))
                    {
                        return RouteDelete(words.Skip(2).ToList(), persistent);
                    }
                    if (command.StartsWith("netsh interface set interface ") && words.Count > 5)
                    {
                        return SetInterface(Name(words.Skip(4).Take(words.Count - 5)), words.Last());
                    }
                    if (command.StartsWith("netsh interface ip set address ") || command.StartsWith("netsh interface ipv4 set address "))
                    {
                        return SetAddress(words.Skip(5).ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                return Fail("cmd stand-in: " + ex.Message);
            }
            // Any command line other than these four forms fails here with exit code 1, whereas
            // cmd.exe would run whatever program the command names.
            return Fail("cmd stand-in cannot run: " + string.Join(" ", args));
        }

        /// <summary>route add D mask M G [metric N], on the enabled adapter whose subnet holds G.</summary>
        private static int RouteAdd(List<string> w, bool persistent)
        {
            uint metric = WinHost.DefaultMetric;
            // Only the four-word form and the form with a metric pass here. route.exe also takes
            // an IF option that names the interface, and that option fails this check; the
            // interface is instead taken as the first enabled adapter whose subnet holds the
            // gateway.
            if (!(w.Count == 4 || w.Count == 6 && w[4].Equals("metric", StringComparison.OrdinalIgnoreCase) && uint.TryParse(w[5], out metric))
                || !w[1].Equals("mask", StringComparison.OrdinalIgnoreCase)
                || !WinHost.TryParseIp(w[0], out uint dest) || !WinHost.TryParseIp(w[2], out uint mask) || !WinHost.TryParseIp(w[3], out uint gateway))
            {
                return Fail("route: bad arguments for route add");
            }
            var adapter = WinHost.LoadAdapters().FirstOrDefault(a => a.NetEnabled && a.Ipv4Subnets().Any(s => (gateway & s.Mask) == (s.Ip & s.Mask)));
            if (adapter == null)
            {
                return Fail("The route addition failed: the gateway does not lie on the network of any enabled interface.");
            }
            var route = new WinHost.Route { Dest = dest, Mask = mask, NextHop = gateway, IfIndex = adapter.InterfaceIndex, Metric = metric, Proto = 3 };
            var routes = WinHost.LoadRoutes();
            if (routes.Any(r => r.SameAs(route)))
            {
                return Fail("The route addition failed: The object already exists.");
            }
            routes.Add(route);
            WinHost.SaveRoutes(routes);
            if (persistent)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PersistentRoutesKey))
                {
                    key.SetValue(string.Join(",", WinHost.FormatIp(dest), WinHost.FormatIp(mask), WinHost.FormatIp(gateway), metric), "");
                }
            }
            Console.WriteLine(" OK!");
            return 0;
        }

        /// <summary>route delete D [mask M] [G]: every route to D, narrowed by mask and gateway when given.</summary>
        private static int RouteDelete(List<string> w, bool persistent)
        {
            bool hasMask = w.Count > 1 && w[1].Equals("mask", StringComparison.OrdinalIgnoreCase);
            int gatewayAt = hasMask ? 3 : 1;
            uint mask = 0;
            uint gateway = 0;
            if (w.Count == 0 || w.Count > gatewayAt + 1 || !WinHost.TryParseIp(w[0], out uint dest)
                || hasMask && (w.Count < 3 || !WinHost.TryParseIp(w[2], out mask))
                || w.Count > gatewayAt && !WinHost.TryParseIp(w[gatewayAt], out gateway))
            {
                return Fail("route: bad arguments for route delete");
            }
            bool hasGateway = w.Count > gatewayAt;
            Func<uint, uint, uint, bool> matches = (d, m, g) => d == dest && (!hasMask || m == mask) && (!hasGateway || g == gateway);

            var routes = WinHost.LoadRoutes();
            int removed = routes.RemoveAll(r => matches(r.Dest, r.Mask, r.NextHop));
            WinHost.SaveRoutes(routes);
            if (persistent)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PersistentRoutesKey, true))
                {
                    foreach (string name in key?.GetValueNames() ?? new string[0])
                    {
                        string[] f = name.Split(',');
                        if (f.Length >= 3 && WinHost.TryParseIp(f[0], out uint d) && WinHost.TryParseIp(f[1], out uint m)
                            && WinHost.TryParseIp(f[2], out uint g) && matches(d, m, g))
                        {
                            key.DeleteValue(name);
                            removed++;
                        }
                    }
                }
            }
            if (removed == 0)
            {
                return Fail("The route deletion failed: Element not found.");
            }
            Console.WriteLine(" OK!");
            return 0;
        }

        /// <summary>netsh interface set interface NAME admin=enable|disable.</summary>
        private static int SetInterface(string name, string admin)
        {
            admin = admin.ToLowerInvariant();
            if (!admin.StartsWith("admin=enable") && !admin.StartsWith("admin=disable"))
            {
                return Fail("netsh: expected admin=enable or admin=disable");
            }
            return ChangeAdapter(name, a => a.SetEnabled(admin.StartsWith("admin=enable")));
        }

        /// <summary>netsh interface ip|ipv4 set address [name=]NAME static IP MASK [GW].</summary>
        private static int SetAddress(List<string> w)
        {
            int at = w.FindLastIndex(x => x.Equals("static", StringComparison.OrdinalIgnoreCase));
            // Only positional values after the word static are read. netsh also takes keyword
            // forms such as source=static, address=, mask= and gateway=, and those fail this
            // check.
            if (at < 1 || w.Count < at + 3 || !WinHost.TryParseIp(w[at + 1], out _) || !WinHost.TryParseIp(w[at + 2], out _)
                || w.Count > at + 3 && !WinHost.TryParseIp(w[at + 3], out _))
            {
                return Fail("netsh: expected name=NAME static IP MASK [GATEWAY]");
            }
            return ChangeAdapter(Name(w.Take(at)), a =>
            {
                a.IPAddress = new[] { w[at + 1] };
                a.IPSubnet = new[] { w[at + 2] };
                a.DefaultIPGateway = w.Count > at + 3 ? new[] { w[at + 3] } : new string[0];
                a.DHCPEnabled = false;
            });
        }

        private static int ChangeAdapter(string name, Action<WinHost.Adapter> change)
        {
            var adapters = WinHost.LoadAdapters();
            var adapter = adapters.FirstOrDefault(a => string.Equals(a.NetConnectionID, name, StringComparison.OrdinalIgnoreCase));
            if (adapter == null)
            {
                return Fail("netsh: no interface named \"" + name + "\"");
            }
            change(adapter);
            WinHost.SaveAdapters(adapters);
            WinHost.SyncRoutes(adapter);
            Console.WriteLine("Ok.");
            return 0;
        }

        /// <summary>An interface name that arrived as one or more words, with or without "name=".</summary>
        private static string Name(IEnumerable<string> words)
        {
            string name = string.Join(" ", words).Trim('"');
            return name.StartsWith("name=", StringComparison.OrdinalIgnoreCase) ? name.Substring(5).Trim('"') : name;
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }
    }
}
