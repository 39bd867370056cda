/*
 * Turns a host name into the address text used for connecting, checking a process-wide name table
 * that only AddDnsCache fills. Answers from DNS are not stored back into that table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Simple.Net;

namespace Simple
{
    /// <summary>
    /// 主机名解析：先查保留域名，再查AddDnsCache登记的映射，最后查询DNS。
    /// </summary>
    public static class SimUtils
    {
        /// <summary>
        /// Keys compare case-insensitively, so "HOST" and "host" share one entry; the dictionary
        /// itself is the lock for every access.
        /// </summary>
        private static Dictionary<string, string> s_dnsCache = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 登记主机名对应的IP地址，之后GetContactHost优先使用。
        /// </summary>
        public static void AddDnsCache(string host, string ip)
        {
            lock (s_dnsCache)
                s_dnsCache[host] = ip;
        }

        /// <summary>
        /// 获取连接主机所用的IP地址文本。
        /// </summary>
        /// <param name="host">主机名或IP地址。</param>
        /// <param name="reserveDns">保留域名，可为null。</param>
        public static string GetContactHost(string host, SimpReserveDns reserveDns)
        {
            if (Util.IsIP(host))
                return host;
            IPAddress ip = reserveDns == null ? null : reserveDns[host];
            if (ip != null)
                return ip.ToString();
            string cached;
            lock (s_dnsCache)
                if (s_dnsCache.TryGetValue(host, out cached))
                    return cached;
            var addrs = Dns.GetHostAddresses(host);
            // Prefers the first IPv4 address; when DNS returns only IPv6 addresses, the first of
            // those is used.
            return (addrs.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addrs[0]).ToString();
        }
    }
}
