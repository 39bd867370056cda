/*
 * Opens a TCP connection to a destination through a SOCKS5 proxy. ContactDest connects to the
 * proxy and negotiates either no authentication or username/password. It then sends a CONNECT
 * request for the destination and reads the reply's bound address and port into RemoteBindAddress
 * and RemoteBindPort. Each reply step relies on ReceiveData returning exactly the requested number
 * of bytes. Failures surface as exceptions with a message.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
namespace Simple.Net
{
    /// <summary>
    /// Socks 第5版代理。
    /// </summary>
    public class Socks5Proxy : ProxyBase
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="host">代理服务器主机。</param>
        /// <param name="port">代理服务器端口。</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        public Socks5Proxy(string host, int port, string username, string password)
        {
            this.Host = host;
            this.Port = port;
            this.UserName = username;
            this.PassWord = password;
        }
        /// <summary>
        /// Null credentials mean the proxy must pick method 0x00; if it picks 0x02, empty name and
        /// password fields are sent.
        /// </summary>
        public Socks5Proxy(string host, int port)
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
            //记录绑定在代理服务器的地址和端口。
            //因为在UDP的情况下，如果目标主机有多个IP,响应方会从其它IP地址回复，
            //此时会出现目的主（IP，PORT)不匹配的情况，可以用此地址对代理服务器再次请求试图
            //解决匹配问题。
            //注意: 如果 是TCP情况下，无需理睬。
            this.RemoteBindAddress = null;
            this.RemoteBindPort = 0;

            string host = Host;
            // A host that is not an IP literal is replaced by the result of
            // SimUtils.GetContactHost, which IPAddress.Parse below must accept.
            if (!Util.IsIP(host))
                host = SimUtils.GetContactHost(host, null);
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                ProtocolType.Tcp);
            client.Bind(new IPEndPoint(IPAddress.Any, 0));
            client.Connect(new IPEndPoint(IPAddress.Parse(host), Port));
            // The 60000 ms limit also bounds ReceiveData's polling loop during the whole
            // handshake.
            client.SendTimeout = client.ReceiveTimeout = 60000;
            //在Socks5里基本步骤都相同请求，迭代初始版本，支持方法
            client.Send(new byte[] { 0x05, 0x02, 0x00, 0x02 },SocketFlags.None);
            // The greeting offered two methods, 0x00 (none) and 0x02 (username/password); the
            // reply is the version byte and the chosen method.
            byte[] buf = this.ReceiveData(client, 2);
            if (!buf[0].Equals((byte)0x05))
                throw new Exception("代理服务器版本与协议可是别不匹配。");
            // Any method other than 0x02 or 0x00, such as 0xFF for no acceptable method, ends in
            // the unsupported-method exception.
            if (buf[1].Equals((byte)0x02))                    //需要验证
            {
                byte[] nameByte = Expansion.IsNullOrEmpty(this.UserName)
                                        ? new byte[0]
                                        : Encoding.Default.GetBytes(this.UserName);          //用户名
                byte[] passByte = Expansion.IsNullOrEmpty(this.PassWord)
                                        ? new byte[0]
                                        : Encoding.Default.GetBytes(this.PassWord);          //密码

                // The first byte sent here is the sub-negotiation version 0x01 (RFC 1929), followed
                // by a one-byte length. Names or passwords longer than 255 bytes get their length
                // truncated by the byte cast.
                client.Send(new byte[] { 0x01, (byte)nameByte.Length },SocketFlags.None);    //长度
                client.Send(nameByte,SocketFlags.None);
                client.Send(new byte[] { (byte)passByte.Length},SocketFlags.None);           //长度
                client.Send(passByte,SocketFlags.None);
                // The reply is a version byte and a status byte, and only status 0x00 counts as
                // success.
                buf = this.ReceiveData(client, 2);
                if (!buf[1].Equals((byte)0x00))
                {
                    throw new Exception("代理服务器验证失败。");
                }
            }
            else if (!buf[1].Equals((byte)0x00))
            {
                throw new Exception("代理服务器所需要的验证方式是不被支持的。");
            }

            // The address type is 0x01 (IPv4 bytes) for an IP literal and 0x03 (length-prefixed
            // name) otherwise.
            bool isIP = Util.IsIP(destHost);
            client.Send(new byte[] { 0x05, //ver
                                    0x01, //conn
                                    0x00, //RSV
                                    (byte)( isIP ? 0x01 : 0x03)},//type
                                    SocketFlags.None);

            if (isIP)
            {
                byte[] ipbuf = IPAddress.Parse(destHost).GetAddressBytes();
                client.Send(ipbuf,SocketFlags.None);
            }
            else
            {
                // The length goes out as one byte, so a name longer than 255 bytes has its length
                // truncated by the cast.
                byte[] domain = Encoding.Default.GetBytes(destHost);
                client.Send(new byte[] { (byte)domain.Length },SocketFlags.None);  //域名长度
                client.Send(domain,SocketFlags.None);                          //域名
            }

            //传入的为网络顺序
            client.Send(BitConverter.GetBytes((ushort)destPort).Reverse().ToArray(),SocketFlags.None); //端口 0x1f 0x90 == 8080
            // The first four reply bytes are version, reply code, reserved and address type; the
            // address type decides how many bytes follow.
            buf = this.ReceiveData(client, 4);
            if (!buf[0].Equals((byte)0x05))
                throw new Exception("代理服务器版本与协议可是别不匹配。");
            if (!buf[1].Equals((byte)0x00))
                throw new Exception("代理服务器建立远端连接失败。");
            // Type 0x01 reads 4 address bytes, 0x03 reads a length byte and then that many name
            // bytes, and 0x04 reads 16. Any other type reads no address and leaves
            // RemoteBindAddress null, and the next two bytes are still taken as the port.
            switch (buf[3])
            {
                case 0x01:
                    this.RemoteBindAddress = new IPAddress(this.ReceiveData(client, 4)).ToString();
                    break;
                case 0x03:
                    buf = this.ReceiveData(client, 1);
                    // For example, a length byte of 9 is followed by a 9-byte name.
                    buf = this.ReceiveData(client, buf[0]);
                    this.RemoteBindAddress = Encoding.Default.GetString(buf);
                    break;
                case 0x04:
                    this.RemoteBindAddress = new IPAddress(this.ReceiveData(client, 16)).ToString();
                    break;
            }
            //返回的为协议顺序
            this.RemoteBindPort = BitConverter.ToUInt16(this.ReceiveData(client, 2).Reverse().ToArray(),0);

            // A timeout of 0 means no limit, so the returned socket blocks indefinitely for the
            // caller.
            client.SendTimeout = client.ReceiveTimeout = 0;
            return client;
        }
        /// <summary>
        /// 远程代理服务器建立指定目标的连接的本地地址。
        /// </summary>
        public string RemoteBindAddress { get; private set; }
        /// <summary>
        /// 远程代理服务器建立指定目标的连接的本地端口。
        /// </summary>
        public int RemoteBindPort { get; private set; }
        /// <summary>
        /// 接受数据。
        /// </summary>
        /// <param name="client">客户端。</param>
        /// <param name="size">要返回的数据长度。</param>
        /// <returns>返回数据。</returns>
        private byte[] ReceiveData(Socket client, int size)
        {
            // The method fills exactly size bytes, or it throws.
            byte[] data = new byte[size];
            int received = 0;
            int count = 0;
            int totals = 0;
            while (received < size)
            {
                // A count of 0 means the proxy closed its side. The loop then retries every 10 ms
                // and throws once the empty tries add up to ReceiveTimeout, for example 6000 tries
                // at 60000 ms.
                count = client.Receive(data, received, size - received, SocketFlags.None);
                received += count;
                if (count < 1)
                {
                    System.Threading.Thread.Sleep(10);
                    totals += 10;
                    if (totals < client.ReceiveTimeout) continue;//判断超时                   
                    throw new Exception("Receive timeout.");
                }             
                // Any successful read resets the counter, so the limit applies only to consecutive
                // empty reads.
                if (totals > 0) totals = 0;
            }
            return data;
        }
    }
}
