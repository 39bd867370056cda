using System;
using System.Net.Sockets;
using System.Text;
using System.Net;
namespace Simple.Net
{
    /// <summary>
    /// Http代理。
    /// </summary>
    public class HttpProxy : ProxyBase
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="host">代理服务器主机。</param>
        /// <param name="port">代理服务器端口。</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        public HttpProxy(string host, int port, string username, string password)
        {
            this.Host = host;
            this.Port = port;
            this.UserName = username;
            this.PassWord = password;
        }
        public HttpProxy(string host, int port)
            : this(host, port, null, null) { }

        /// <summary>
        /// 连接目标主机。
        /// </summary>
        /// <param name="destHost">目标主机。</param>
        /// <param name="destPort">目标端口。</param>
        /// <returns>客户端套接字。</returns>
        public override Socket ContactDest(string destHost, int destPort)
        {
            Socket client = null;
            string host = Host;
            if (!Util.IsIP(host))
                host = SimUtils.GetContactHost(host, null);
            // A non-IP proxy host is resolved first, because IPAddress.Parse below accepts only a
            // literal address.
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                ProtocolType.Tcp);
            // Binding to IPAddress.Any with port 0 lets the OS choose the local interface and an
            // ephemeral port.
            client.Bind(new IPEndPoint(IPAddress.Any, 0));
            client.Connect(new IPEndPoint(IPAddress.Parse(host), Port));

            // The 60-second timeouts cover only the CONNECT handshake. RecveiveData also uses
            // ReceiveTimeout as its polling limit.
            client.SendTimeout = client.ReceiveTimeout = 60000;
            try
            {
                this.SendData(client, destHost, destPort);
                string info = this.RecveiveData(client);

                // Any reply without " 200 " fails, and the whole status text becomes the exception
                // message, e.g. "HTTP/1.1 407 Proxy Authentication Required".
                if (info.IndexOf(" 200 ") < 0)
                    throw new Exception(info);
            }
            catch
            {
                // A failed handshake closes the socket before the error goes on to the caller.
                client.Close();
                throw;
            }

            // Zero means no timeout, so the tunnelled socket blocks indefinitely once it is
            // returned to the caller.
            client.SendTimeout = client.ReceiveTimeout = 0;
            return client;
        }
        #region -----私有方法-----
        /// <summary>
        /// 发送数据。
        /// </summary>
        /// <param name="client">客户端。</param>
        /// <param name="destHost">目标主机。</param>
        /// <param name="destPort">目标端口。</param>
        private void SendData(Socket client, string destHost, int destPort)
        {
            string reqstr = "CONNECT {0}:{1} HTTP/1.1\r\nProxy-Connection: Keep-Alive\r\nContent-Length: 0\r\nHost: {0}\r\nProxy-Authorization:Basic {2}\r\nUser-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; .NET CLR 2.0.50727)\r\n\r\n";
            // With no user name, the Proxy-Authorization header is still sent, with an empty Basic
            // value. Otherwise it carries Base64 of "user:password".
            reqstr = string.Format(reqstr, destHost, destPort, Expansion.IsNullOrEmpty(UserName) ? "" : TextEncoder.Base64Encode(UserName + ":" + PassWord));

            byte[] data = Encoding.Default.GetBytes(reqstr);
            client.Send(data, SocketFlags.None);
        }
        /// <summary>
        /// 接受数据。
        /// </summary>
        /// <param name="client">客户端。</param>
        /// <returns>状态信息。</returns>
        private string RecveiveData(Socket client)
        {
            byte[] recv = new byte[1024];
            int received = 0;
            int avail = 0;
            int totals = 0;
            // The loop stops only when the bytes read so far hold the blank line (CR LF CR LF) that
            // ends the headers, so a reply without one keeps reading until the timeout.
            while (Encoding.Default.GetString(recv, 0, received).IndexOf("\r\n\r\n") < 0)
            {
                avail = client.Available;
                if (avail < 1)
                {
                    System.Threading.Thread.Sleep(10);
                    totals += 10;
                    // The timeout counts only idle time in 10 ms steps. With ReceiveTimeout at
                    // 60000 that is about 6000 idle polls.
                    if (totals < client.ReceiveTimeout) continue;//判断超时

                    throw new Exception("Receive timeout.");
                }
                // Any data that arrives resets the idle counter, so a slow but steady proxy never
                // times out.
                if (totals > 0) totals = 0;
                // Only the bytes reported as available are read; the buffer grows to hold a reply
                // longer than 1024 bytes.
                if (received + avail > recv.Length) Array.Resize(ref recv, received + avail);
                received += client.Receive(recv, received, avail < 1 ? 1 : avail, SocketFlags.None);
            }
            return Encoding.Default.GetString(recv, 0, received);
        }
        #endregion
    }
}
