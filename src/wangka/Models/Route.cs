namespace wangka.Models
{
    public class Route
    {
        public string Destination { get; set; }
        public string Mask { get; set; }
        public string Gateway { get; set; }
        public int Metric { get; set; }
        public string Interface { get; set; }

        /// <summary>
        /// The prefix length of Mask, or -1 when Mask is not a contiguous IPv4 mask.
        /// </summary>
        public int CIDR => SubnetMaskConverter.TryConvertMaskToCidr(Mask, out int cidr) ? cidr : -1;
    }
}
