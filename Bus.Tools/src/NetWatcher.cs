/*
 * Checks reachability by opening a TCP connection to ReqHelper's server host and port and keeps
 * the result in Connected.
 */
using System;
using System.Net.Sockets;

namespace Bus.Tools
{
    /// <summary>
    /// 网络状态监视：THHP 服务器是否可以连接
    /// </summary>
    public static class NetWatcher
    {
        /// <summary>
        /// 最近一次检测时服务器是否可以连接
        /// </summary>
        public static bool Connected { get; private set; }

        public static void Initialization()
        {
            CheckNow();
        }

        /// <summary>
        /// 立即检测服务器端口能否在3秒内连通
        /// </summary>
        public static void CheckNow()
        {
            try
            {
                using (TcpClient tc = new TcpClient())
                {
                    // Connected is true only if the connection finishes within 3000 ms and the
                    // socket reports it is connected. A refused connection surfaces as an
                    // exception from Wait and sets false.
                    Connected = tc.ConnectAsync(ReqHelper.ServerHost, ReqHelper.ServerTHHPPort).Wait(3000) && tc.Connected;
                }
            }
            catch
            {
                Connected = false;
            }
        }
    }

    public class NetRepliedEventArgs : EventArgs
    {
    }
}
