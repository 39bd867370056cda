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
            tServer = null;
            // One UDP socket is shared by every instance and is created when the type is first
            // used.
            tServer = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        }
        private static Socket tServer;

        private System.Net.IPEndPoint ipoint = null;

        public RemoteLogListener() { }
        /// <summary>
        /// 指定访问远程IP和端口。
        /// </summary>
        public System.Net.IPEndPoint RemoteEndPoint { get { return ipoint; } set { ipoint = value; } }


        /// <summary>
        /// Write and WriteLine ignore the message, so nothing is sent to RemoteEndPoint.
        /// </summary>
        public override void Write(string message) { }

        public override void WriteLine(string message) { }
    }
}
