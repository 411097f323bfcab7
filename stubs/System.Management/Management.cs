// Stand-in for Windows' WMI (System.Management): Win32_NetworkAdapter and Win32_NetworkAdapterConfiguration as views of the host folder's adapters.json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using WinHostStub;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Empty in this stub. System.Management's EventArrivedEventArgs carries the event object in
    /// NewEvent, while handlers here learn only that adapters.json changed.
    /// </summary>
    public class EventArrivedEventArgs : EventArgs
    {
    }

    /// <summary>Runs a WQL query of the form SELECT * FROM Class [WHERE [NOT] Prop = value|LIKE 'pattern' [AND ...]].</summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex SelectPattern = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.*?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex ConditionPattern = new Regex(@"\G\s*(NOT\s+)?(\w+)\s*(=|LIKE\b)\s*(?:'((?:\\.|[^'\\])*)'|([^\s']+))\s*(?:AND\b|$)",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match select = SelectPattern.Match(query ?? "");
            if (!select.Success)
            {
                // A query or class outside the supported form throws ArgumentException here, while
                // System.Management reports an invalid query or class with a ManagementException.
                throw new ArgumentException("Unsupported WQL query: " + query);
            }
            string className = new[] { ManagementObject.AdapterClass, ManagementObject.ConfigurationClass }
                .FirstOrDefault(c => string.Equals(c, select.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
            if (className == null)
            {
                throw new ArgumentException("Unsupported WMI class: " + select.Groups[1].Value);
            }
            var conditions = new List<Predicate<ManagementObject>>();
            string where = select.Groups[2].Value;
            for (int pos = 0; pos < where.Length;)
            {
                Match m = ConditionPattern.Match(where, pos);
                if (!m.Success || m.Length == 0)
                {
                    throw new ArgumentException("Unsupported WQL condition in: " + query);
                }
                conditions.Add(Condition(m.Groups[1].Success, m.Groups[2].Value, m.Groups[3].Value.Length > 1,
                    m.Groups[4].Success ? Regex.Replace(m.Groups[4].Value, @"\\(.)", "$1") : m.Groups[5].Value));
                pos += m.Length;
            }
            var items = WinHost.LoadAdapters()
                .Select(a => new ManagementObject(className, a))
                .Where(o => conditions.All(c => c(o)))
                .ToList();
            return new ManagementObjectCollection(items);
        }

        public void Dispose()
        {
        }

        private static Predicate<ManagementObject> Condition(bool not, string property, bool like, string value)
        {
            // Only % and _ work as wildcards here. WQL LIKE also supports [ ] character ranges and
            // ^, which this stub escapes and matches as literal text.
            Regex pattern = like
                ? new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline)
                : null;
            return o =>
            {
                object actual = o[property];
                string text = Convert.ToString(actual, CultureInfo.InvariantCulture);
                bool hit = actual != null && (like ? pattern.IsMatch(text) : string.Equals(text, value, StringComparison.OrdinalIgnoreCase));
                return hit != not;
            };
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>One adapter as seen at query time; its methods act on adapters.json.</summary>
    public class ManagementObject : IDisposable
    {
        internal const string AdapterClass = "Win32_NetworkAdapter";
        internal const string ConfigurationClass = "Win32_NetworkAdapterConfiguration";

        private readonly string className;
        private readonly string guid;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string className, WinHost.Adapter a)
        {
            this.className = className;
            guid = a.GUID;
            properties["MACAddress"] = a.MACAddress;
            properties["InterfaceIndex"] = a.InterfaceIndex;
            if (className == AdapterClass)
            {
                properties["GUID"] = a.GUID;
                properties["Name"] = a.Name;
                properties["NetConnectionID"] = a.NetConnectionID;
                // WMI leaves NetEnabled null for an adapter that has no network connection.
                properties["NetEnabled"] = a.NetConnectionID == null ? null : (object)a.NetEnabled;
                properties["PhysicalAdapter"] = a.PhysicalAdapter;
                properties["PNPDeviceID"] = a.PNPDeviceID;
                properties["NetConnectionStatus"] = a.NetConnectionStatus ?? (ushort)(a.NetEnabled ? 2 : 0);
            }
            else
            {
                properties["SettingID"] = a.GUID;
                properties["Description"] = a.Name;
                properties["IPEnabled"] = a.NetEnabled;
                properties["DHCPEnabled"] = a.DHCPEnabled;
                properties["IPAddress"] = a.NetEnabled ? a.IPAddress : null;
                properties["IPSubnet"] = a.NetEnabled ? a.IPSubnet : null;
                properties["DefaultIPGateway"] = a.NetEnabled ? a.DefaultIPGateway : null;
                properties["DNSServerSearchOrder"] = a.NetEnabled ? a.DNSServerSearchOrder : null;
            }
        }

        /// <summary>
        /// A property name not set in the constructor gives null in this stub, unlike
        /// System.Management, which throws a ManagementException for a property the class lacks.
        /// </summary>
        public object this[string propertyName] => properties.TryGetValue(propertyName, out object value) ? value : null;

        /// <summary>Runs the method on the adapter with this object's GUID and returns its code as a boxed uint.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            using var hostLock = WinHost.Lock();
            var adapters = WinHost.LoadAdapters();
            var adapter = adapters.FirstOrDefault(a => string.Equals(a.GUID, guid, StringComparison.OrdinalIgnoreCase));
            if (adapter == null)
            {
                throw new InvalidOperationException("No adapter " + guid + " in adapters.json");
            }
            uint result = Invoke(adapter, methodName.ToLowerInvariant(), args ?? new object[0]);
            if (result == 0)
            {
                WinHost.SaveAdapters(adapters);
                WinHost.SyncRoutes(adapter);
            }
            return result;
        }

        public void Dispose()
        {
        }

        private uint Invoke(WinHost.Adapter a, string method, object[] args)
        {
            string[] first = args.Length > 0 ? args[0] as string[] : null;
            string[] second = args.Length > 1 ? args[1] as string[] : null;
            if (className == AdapterClass && (method == "enable" || method == "disable"))
            {
                a.SetEnabled(method == "enable");
                return 0;
            }
            if (className != ConfigurationClass)
            {
                throw new ArgumentException("Unsupported method " + className + "." + method);
            }
            if (!a.NetEnabled)
            {
                return 84;
            }
            switch (method)
            {
                case "enabledhcp":
                    a.DHCPEnabled = true;
                    return 0;
                case "enablestatic":
                    if (!AllIps(first))
                    {
                        return 70;
                    }
                    if (!AllIps(second) || second.Length != first.Length)
                    {
                        return 66;
                    }
                    a.IPAddress = first;
                    a.IPSubnet = second;
                    a.DHCPEnabled = false;
                    return 0;
                case "setgateways":
                    if (!AllIps(first))
                    {
                        return 71;
                    }
                    a.DefaultIPGateway = first;
                    return 0;
                case "setdnsserversearchorder":
                    if (first == null)
                    {
                        return 70;
                    }
                    a.DNSServerSearchOrder = first;
                    return 0;
            }
            throw new ArgumentException("Unsupported method " + className + "." + method);
        }

        private static bool AllIps(string[] values)
        {
            return values != null && values.Length > 0 && values.All(v => WinHost.TryParseIp(v, out _));
        }
    }

    /// <summary>Ignores its query: while started it checks adapters.json every second and raises EventArrived when it changed.</summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly object gate = new object();
        private Timer timer;
        private string last;

        public ManagementEventWatcher(string query)
        {
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            lock (gate)
            {
                if (timer == null)
                {
                    last = Snapshot();
                    timer = new Timer(Poll, null, 1000, Timeout.Infinite);
                }
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Poll(object state)
        {
            try
            {
                string now = Snapshot();
                if (now != null)
                {
                    bool changed = last != null && now != last;
                    last = now;
                    if (changed)
                    {
                        EventArrived?.Invoke(this, new EventArrivedEventArgs());
                    }
                }
            }
            catch (Exception)
            {
                // A failing handler must not end the process, as it would from a timer thread.
            }
            lock (gate)
            {
                timer?.Change(1000, Timeout.Infinite);
            }
        }

        private static string Snapshot()
        {
            try
            {
                return JsonConvert.SerializeObject(WinHost.LoadAdapters());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
