using System.Net.Sockets;

namespace Simple.Net
{
    /// <summary>
    /// 代理服务器的基类。
    /// </summary>
    public abstract class ProxyBase
    {
        /// <summary>
        /// 代理服务器主机。
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// 代理服务器端口。
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// 用户名。
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 密码。
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 经代理连接目标主机。
        /// </summary>
        /// <param name="destHost">目标主机。</param>
        /// <param name="destPort">目标端口。</param>
        /// <returns>已连通目标的套接字。</returns>
        public abstract Socket ContactDest(string destHost, int destPort);
    }
}
