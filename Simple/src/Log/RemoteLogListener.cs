/*
 * A trace listener that keeps a remote IP endpoint, settable through RemoteEndPoint, plus one UDP
 * datagram socket shared by every instance and created once by the static constructor before the
 * type is first used.
 */
using System.Diagnostics;
using System.Net.Sockets;
using System.Net;
namespace Simple.Log
{
    /// <summary>
    /// 远程日日志监听器。
    /// </summary>
    public class RemoteLogListener : TraceListener
    {
        static RemoteLogListener()
        {
            s_socket = null;
            s_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        }
        private static Socket s_socket;

        private System.Net.IPEndPoint remoteEndPoint = null;

        public RemoteLogListener() { }
        /// <summary>
        /// 指定访问远程IP和端口。
        /// </summary>
        public System.Net.IPEndPoint RemoteEndPoint { get { return remoteEndPoint; } set { remoteEndPoint = value; } }


        public override void Write(string message) { }

        public override void WriteLine(string message) { }
    }
}
