namespace wangka.Models
{
    /// <summary>
    /// One adapter's identity and settings, as saved under "outer", "inner" and the backup keys.
    /// </summary>
    public class AdapterConfigInfos
    {
        public string Guid { get; set; }
        public bool WasEnabled { get; set; }
        public uint OriginalState { get; set; }
        public string netConnectionId { get; set; }
        public string deviceName { get; set; }
        public string MAC { get; set; }
        public bool DHCPEnabled { get; set; }
        public List<IPAddressInfo> IPAddresses { get; set; } = new List<IPAddressInfo>();
        public string defaultGateWay { get; set; }
        public List<string> DNSServers { get; set; } = new List<string>();

        /// <summary>
        /// The IPv4 addresses joined by commas, e.g. "192.168.1.5,10.0.0.5".
        /// </summary>
        public string Ipv4s => string.Join(",", IPAddresses.Where(x => !x.Address.Contains(":")).Select(x => x.Address));
    }

    public class IPAddressInfo
    {
        public string Address { get; set; }
        public string SubnetMask { get; set; }
    }
}
