using System.Net;
using wangka.Models;

namespace wangka
{
    public static class UtilsRouter
    {
        /// <summary>
        /// The row as dotted addresses, with its metric and interface index.
        /// </summary>
        public static Route ConvertToRoute(this MIB_IPFORWARDROW row)
        {
            return new Route
            {
                Destination = new IPAddress(row.dwForwardDest).ToString(),
                Mask = new IPAddress(row.dwForwardMask).ToString(),
                Gateway = new IPAddress(row.dwForwardNextHop).ToString(),
                Metric = (int)row.dwForwardMetric1,
                Interface = row.dwForwardIfIndex.ToString()
            };
        }
    }
}
