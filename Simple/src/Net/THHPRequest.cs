/*
 * THHP 帧格式（客户端与 stubs/StandIn 服务端共用本文件与 THHPResponse.cs 中的读写方法）：
 *   每一帧 = int32 正文长度（小端）+ 正文。字符串 str = int32 字节数（小端）+ 字节。
 *   请求正文 = int32 ClientVersion | byte KeepAlive | str 字符集名（ASCII）| str SessionCode | str ExtendHeader
 *             | str 方法全名 | int16 参数个数 | 各参数 str（DateTime 为 "s" 格式，其余为 InvariantCulture 文本）；请求正文中除字符集名外的字符串均按该字符集编码。
 *   响应正文 = int16 响应代码 | 其余字节为按请求字符集编码的文本。上传（SendBytes/SendStream）直接写入套接字，不加帧。
 * KeepAlive 为 0 时服务端在本次调用结束后关闭连接，大于 0 时连接保持以接受后续调用。
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Simple.Net
{
    /// <summary>
    /// THHP 协议请求。
    /// </summary>
    public class THHPRequest
    {
        /// <summary>
        /// Set by Contact and used by every send. Close resets it to null.
        /// </summary>
        Socket _socket;
        string _session = string.Empty;
        /// <summary>
        /// Defaults to UTF-8, and the CharSet setter also falls back to UTF-8 for null.
        /// </summary>
        Encoding _charset = Encoding.UTF8;

        /// <summary>
        /// 客户端版本号。
        /// </summary>
        public static int ClientVersion { get; set; }
        /// <summary>
        /// 请求文本的字符集。
        /// </summary>
        public Encoding CharSet { get { return _charset; } set { _charset = value ?? Encoding.UTF8; } }
        /// <summary>
        /// 发送超时（毫秒）。
        /// </summary>
        public int SendTimeOut { get; set; }
        /// <summary>
        /// 保留域名解析。
        /// </summary>
        public SimpReserveDns ReserveDns { get; set; }
        /// <summary>
        /// 保持连接的时间限制，0 表示调用后即断开。
        /// </summary>
        public byte KeepAlive { get; set; }
        /// <summary>
        /// 代理服务器，为 null 时直接连接。
        /// </summary>
        public ProxyBase Proxy { get; set; }
        /// <summary>
        /// 扩展头信息。
        /// </summary>
        public string ExtendHeader { get; set; }
        /// <summary>
        /// 会话校验码。
        /// </summary>
        public string SessionCode { get { return _session; } set { _session = value; } }
        /// <summary>
        /// 当前请求的服务（方法全名中“:”之前的部分）。
        /// </summary>
        public string RequestService { get; set; }
        /// <summary>
        /// 是否已连接。
        /// </summary>
        public bool IsConnected { get { return _socket != null && _socket.Connected; } }

        /// <summary>
        /// 连接服务器。
        /// </summary>
        public void Contact(string host, int port)
        {
            // A null ReserveDns skips the lookup.
            IPAddress ip = ReserveDns == null ? null : ReserveDns[host];
            if (Proxy != null)
                _socket = Proxy.ContactDest(ip == null ? host : ip.ToString(), port);
            else
            {
                // IPAddress.Parse needs an address literal, so a host name returned here throws
                // FormatException.
                ip = IPAddress.Parse(SimUtils.GetContactHost(host, ReserveDns));
                _socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                _socket.Connect(ip, port);
            }
            // SendTimeOut defaults to 0, which Socket treats as no timeout.
            _socket.SendTimeout = SendTimeOut;
        }

        /// <summary>
        /// 以方法全名（服务:方法）发送请求。
        /// </summary>
        public THHPResponse ExecFullName(string fullName, params object[] args)
        {
            // LastIndexOf keeps earlier colons in the service part, so "a:b:Login" gives the
            // service "a:b". Without a colon, or with it at index 0, RequestService keeps its
            // previous value.
            int i = fullName.LastIndexOf(':');
            if (i > 0) RequestService = fullName.Substring(0, i);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // The field order must match the reads in DecodeCall exactly. BinaryWriter writes this
            // int32 and every length prefix little-endian.
            w.Write(ClientVersion);
            w.Write(KeepAlive);
            // The charset name goes first, in ASCII, so the reader can decode the remaining
            // strings.
            WriteStr(w, Encoding.ASCII.GetBytes(_charset.WebName));
            WriteStr(w, _charset.GetBytes(_session ?? string.Empty));
            WriteStr(w, _charset.GetBytes(ExtendHeader ?? string.Empty));
            WriteStr(w, _charset.GetBytes(fullName));
            // An explicit null array is sent as zero arguments.
            args = args ?? new object[0];
            // The count is cast to short, so more than 32767 arguments do not fit the field.
            w.Write((short)args.Length);
            foreach (object a in args)
                WriteStr(w, _charset.GetBytes(a is DateTime ? ((DateTime)a).ToString("s") : Convert.ToString(a, CultureInfo.InvariantCulture) ?? string.Empty));
            // The whole request is built in memory and sent as one frame.
            WriteFrame(_socket, ms.ToArray());
            return new THHPResponse(this, _socket);
        }

        /// <summary>
        /// 以当前服务 <see cref="RequestService"/> 的方法名发送请求。
        /// </summary>
        public THHPResponse ExecMethod(string methodName, params object[] args)
        {
            return ExecFullName(RequestService + ":" + methodName, args);
        }

        /// <summary>
        /// 在同一连接上直接发送字节。
        /// </summary>
        public void SendBytes(byte[] data)
        {
            // The bytes go out raw, with no length prefix.
            SendAll(_socket, data, data.Length);
        }

        /// <summary>
        /// 在同一连接上直接发送流的全部内容。
        /// </summary>
        public void SendStream(Stream stream)
        {
            byte[] buf = new byte[8192];
            int n;
            // Sends until Read returns 0, starting from the stream's current position. The stream
            // is not closed.
            while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                SendAll(_socket, buf, n);
        }

        /// <summary>
        /// 关闭连接。
        /// </summary>
        public void Close()
        {
            if (_socket != null)
            {
                // Shutdown on an already broken connection can throw SocketException, which is
                // ignored so that Close still runs.
                try { _socket.Shutdown(SocketShutdown.Both); }
                catch (SocketException) { }
                _socket.Close();
                // Clearing the field makes repeated Close calls do nothing and makes IsConnected
                // false.
                _socket = null;
            }
        }

        static void WriteStr(BinaryWriter w, byte[] b)
        {
            // The int32 byte count comes first, so an empty string is just four zero bytes.
            w.Write(b.Length);
            w.Write(b);
        }

        static void SendAll(Socket s, byte[] data, int count)
        {
            int sent = 0;
            while (sent < count)
                sent += s.Send(data, sent, count - sent, SocketFlags.None);
        }

        /// <summary>
        /// 写出一帧（长度 + 正文）。
        /// </summary>
        public static void WriteFrame(Socket s, byte[] body)
        {
            // The prefix and body share one buffer so that a single SendAll sends both.
            byte[] data = new byte[body.Length + 4];
            Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, data, 0, 4);
            Buffer.BlockCopy(body, 0, data, 4, body.Length);
            SendAll(s, data, data.Length);
        }

        /// <summary>
        /// 读取一帧的正文；连接在帧之间被关闭时返回 null。
        /// </summary>
        public static byte[] ReadFrame(Socket s)
        {
            // allowEnd is true only for the prefix, so a close before any prefix byte counts as a
            // clean end between frames.
            byte[] len = ReadExact(s, 4, true);
            if (len == null) return null;
            // The prefix bytes 05 00 00 00 read as 5 on a little-endian machine. A length of 0
            // returns an empty array.
            return ReadExact(s, BitConverter.ToInt32(len, 0), false);
        }

        /// <summary>
        /// 读取指定字节数，连接中断时抛出 <see cref="SocketException"/>。
        /// </summary>
        public static byte[] ReadExact(Socket s, int count, bool allowEnd)
        {
            byte[] buf = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = s.Receive(buf, got, count - got, SocketFlags.None);
                if (n == 0)
                {
                    // A close part way through the bytes is reported as ConnectionReset.
                    if (allowEnd && got == 0) return null;
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                got += n;
            }
            return buf;
        }

        /// <summary>
        /// 解析请求正文，返回方法全名与参数文本。
        /// </summary>
        public static string[] DecodeCall(byte[] body, out Encoding charset, out byte keepAlive, out string session)
        {
            var r = new BinaryReader(new MemoryStream(body));
            // ClientVersion is read and discarded.
            r.ReadInt32();
            keepAlive = r.ReadByte();
            // Encoding.GetEncoding throws for a name it does not know.
            charset = Encoding.GetEncoding(Encoding.ASCII.GetString(r.ReadBytes(r.ReadInt32())));
            session = charset.GetString(r.ReadBytes(r.ReadInt32()));
            // ExtendHeader is skipped.
            r.ReadBytes(r.ReadInt32());
            string fullName = charset.GetString(r.ReadBytes(r.ReadInt32()));
            // call[0] is the full name and the later entries are the arguments, so two arguments
            // give an array of length 3.
            string[] call = new string[r.ReadInt16() + 1];
            call[0] = fullName;
            for (int i = 1; i < call.Length; i++)
                call[i] = charset.GetString(r.ReadBytes(r.ReadInt32()));
            return call;
        }
    }
}
