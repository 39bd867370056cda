/*
 * Tells IP address text apart from host names, as used by SimUtils.GetContactHost.
 */
using System.Net;
using System.Net.Sockets;

namespace Simple.Net
{
    /// <summary>
    /// 网络工具方法。
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 是否为IP地址文本（IPv4须为四段点分形式）。
        /// </summary>
        public static bool IsIP(string host)
        {
            IPAddress ip;
            // TryParse also accepts short IPv4 forms such as "10.1" or a bare number, so IPv4 text
            // must have exactly four dot-separated parts.
            return IPAddress.TryParse(host, out ip)
                && (ip.AddressFamily == AddressFamily.InterNetworkV6 || host.Split('.').Length == 4);
        }
    }
}
