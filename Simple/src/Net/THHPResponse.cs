/*
 * Reads a THHPRequest's reply frames from its socket one frame at a time. WaitResponse fetches a
 * frame through THHPRequest.ReadFrame and parses its leading 16-bit code, and ReceiveText decodes
 * the rest with the request's CharSet and marks the frame consumed. EncodeReply builds a body in
 * the same code-then-text layout, and closing goes through the request.
 */
using System;
using System.Net.Sockets;

namespace Simple.Net
{
    /// <summary>
    /// THHP 协议响应，帧格式见 THHPRequest.cs。
    /// </summary>
    public class THHPResponse : IDisposable
    {
        /// <summary>
        /// 服务器响应代码。
        /// </summary>
        public enum ServerErrorType
        {
            noError = 0,
            wait = 2,
            sessionExpired = 6
        }

        Socket _socket;
        byte[] _body;
        /// <summary>
        /// Set when a frame has been read but its text not yet taken, so checking ResponseCode
        /// through WaitResponse and then calling ReceiveText reads one frame, not two.
        /// </summary>
        bool _unread;

        internal THHPResponse(THHPRequest request, Socket socket)
        {
            Request = request;
            _socket = socket;
        }

        /// <summary>
        /// 发出本响应的请求。
        /// </summary>
        public THHPRequest Request { get; private set; }
        /// <summary>
        /// 接收超时（毫秒）。
        /// </summary>
        public int ReceiveTimeOut { set { _socket.ReceiveTimeout = value; } }
        /// <summary>
        /// 最近一帧的响应代码。
        /// </summary>
        public short ResponseCode { get; private set; }

        /// <summary>
        /// 等待下一帧响应；当前帧尚未读取时立即返回。
        /// </summary>
        public void WaitResponse()
        {
            if (_unread) return;
            _body = THHPRequest.ReadFrame(_socket);
            // A null frame is taken as the peer dropping the connection.
            if (_body == null) throw new SocketException((int)SocketError.ConnectionReset);
            ResponseCode = BitConverter.ToInt16(_body, 0);
            _unread = true;
        }

        /// <summary>
        /// 读取当前帧的文本。
        /// </summary>
        public string ReceiveText()
        {
            WaitResponse();
            _unread = false;
            // Skips the two code bytes, so a body of only a code gives an empty string.
            return Request.CharSet.GetString(_body, 2, _body.Length - 2);
        }

        /// <summary>
        /// 关闭连接。
        /// </summary>
        public void Close()
        {
            Request.Close();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// 生成响应正文。
        /// </summary>
        public static byte[] EncodeReply(short code, string text, System.Text.Encoding charset)
        {
            byte[] t = charset.GetBytes(text ?? string.Empty);
            byte[] body = new byte[t.Length + 2];
            // BitConverter writes the code in the machine's byte order, which matches how
            // WaitResponse reads it back with BitConverter.ToInt16; code 2 with "ok" in UTF-8
            // gives 4 bytes, the code pair followed by 'o' and 'k'.
            Buffer.BlockCopy(BitConverter.GetBytes(code), 0, body, 0, 2);
            Buffer.BlockCopy(t, 0, body, 2, t.Length);
            return body;
        }
    }
}
