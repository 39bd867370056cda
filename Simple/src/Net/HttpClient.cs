/*
 * Downloads a resource over plain HTTP/1.0 with a raw TcpClient, optionally resuming after a given
 * byte count. Request opens a fresh connection, sends the GET with an optional Range header and
 * reads the response head byte by byte. The private Download then streams the body from the same
 * connection into the target, raising BeginDownload, then OnDownloading for each block and
 * Downloaded at the end. The connection lives in _tcp, is replaced by each request and is closed
 * in finally after every download or length query, so one instance handles one transfer at a time.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Simple.Net
{
    /// <summary>
    /// HTTP文件下载客户端，支持从指定位置续传。主机名经SimUtils解析，故保留域名设置对其有效。
    /// </summary>
    public class HttpClient
    {
        private string _url;
        private string _host;
        private string _path;
        /// <summary>
        /// Shared by Request, Download and Close. Each Request closes and replaces it.
        /// </summary>
        private TcpClient _tcp;

        public HttpClient() { }
        public HttpClient(string url) { _url = url; }

        /// <summary>
        /// 主机（可带端口），与RequestPath一起组成未给出URL时的请求地址。
        /// </summary>
        public string Host { set { _host = value; _url = null; } }
        /// <summary>
        /// Assigning either part clears a URL given to the constructor, so Url is rebuilt from Host
        /// and RequestPath.
        /// </summary>
        public string RequestPath { set { _path = value; _url = null; } }

        private string Url { get { return _url ?? "http://" + _host + "/" + (_path ?? string.Empty).TrimStart('/'); } }

        public event HttpClientEventHandler BeginDownload;
        public event HttpClientEventHandler OnDownloading;
        public event HttpClientEventHandler Downloaded;

        /// <summary>
        /// 下载到文件。startPos小于0时从头下载并覆盖文件，否则保留文件的前startPos字节并续传。
        /// </summary>
        public void Download(string url, FileInfo file, long startPos)
        {
            // Create truncates the file for a fresh download, while OpenOrCreate keeps the
            // existing bytes for a resume.
            using (var fs = file.Open(startPos < 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
            {
                if (startPos > 0)
                {
                    // Cutting the file to startPos drops any bytes past the resume point before
                    // seeking there.
                    fs.SetLength(startPos);
                    fs.Seek(startPos, SeekOrigin.Begin);
                }
                Download(url, fs, startPos);
            }
            // Refresh updates the cached FileInfo state, such as Length, after writing.
            file.Refresh();
        }

        public void Download(string url, string savePath, long startPos)
        {
            Download(url, new FileInfo(savePath), startPos);
        }

        /// <summary>
        /// 下载到流的当前位置，流中已有startPos字节。
        /// </summary>
        public void Download(Stream target, long startPos)
        {
            Download(Url, target, startPos);
        }

        public void Download(Stream target)
        {
            Download(Url, target, -1);
        }

        /// <summary>
        /// 获取远程文件的长度（回复头中的Content-Length）。
        /// </summary>
        public long GetFileLength(string url)
        {
            try
            {
                // A negative startPos sends no Range header. Only the head is read before finally
                // closes the connection.
                return Request(url, -1).ContentLength;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 断开当前连接，正在进行的下载随之失败。
        /// </summary>
        public void Close()
        {
            var tcp = _tcp;
            _tcp = null;
            if (tcp != null)
                tcp.Close();
        }

        private void Download(string url, Stream target, long startPos)
        {
            try
            {
                var head = Request(url, startPos);
                var args = new HttpClientEventArgs();
                args.SetRequestUrlInternal(url);
                args.SetResponseHeaderInternal(head.HeadString);
                args.SetResponseHeadInfoInternal(head);
                args.LocalStream = target;
                // A 206 status means the server honoured the Range header and the body starts at
                // startPos.
                bool partial = head.RespCode.StartsWith("206");
                // 不支持Range的服务器回复整个文件，此时跳过本地已有的部分。
                long skip = !partial && startPos > 0 ? startPos : 0;
                long have = startPos > 0 ? startPos : 0;
                // The reported length is the full file size: resuming at 1000 with a 206 of 4000
                // bytes gives 5000, and a 200 of 5000 bytes also gives 5000. It is 0 when
                // ContentLength is not positive.
                args.SetResponseLengthInternal(head.ContentLength > 0 ? (partial ? have : 0) + head.ContentLength : 0);
                if (BeginDownload != null)
                    BeginDownload(this, args);

                var ns = _tcp.GetStream();
                byte[] buf = new byte[8192];
                long total = 0;
                int n;
                // With a known length the loop reads exactly that many bytes. Otherwise it reads
                // until the server closes the connection, which Connection: close makes the end of
                // the body.
                while ((head.ContentLength <= 0 || total < head.ContentLength)
                    && (n = ns.Read(buf, 0, head.ContentLength > 0 ? (int)Math.Min(buf.Length, head.ContentLength - total) : buf.Length)) > 0)
                {
                    total += n;
                    // skip is used up from the first blocks: with skip 1000 and a first read of
                    // 5000 bytes, 4000 bytes are written starting at offset 1000.
                    int off = (int)Math.Min(skip, n);
                    skip -= off;
                    target.Write(buf, off, n - off);
                    // Progress counts raw bytes received, including skipped ones, so it tracks the
                    // server's ContentLength.
                    args.SetBlockReceivedLengthInternal(n);
                    args.SetTotalReceivedLengthInternal(total);
                    if (OnDownloading != null)
                        OnDownloading(this, args);
                }
                // A connection that closes early with a known length is treated as a failure
                // rather than a short file.
                if (head.ContentLength > 0 && total < head.ContentLength)
                    throw new IOException(string.Format("下载“{0}”未完成：收到{1}字节，应为{2}字节。", url, total, head.ContentLength));
                target.Flush();
                if (Downloaded != null)
                    Downloaded(this, args);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// 发送GET请求（HTTP/1.0，回复不分块），读完回复头。startPos大于0时请求从该位置开始的内容。
        /// </summary>
        private HttpHeadInfo Request(string url, long startPos)
        {
            var uri = new Uri(url);
            Close();
            _tcp = new TcpClient();
            // Both timeouts are 60 seconds.
            _tcp.ReceiveTimeout = _tcp.SendTimeout = 60000;
            // Connects to the host that SimUtils.GetContactHost returns for the URL's host, on the
            // URL's port (80 by default for http).
            _tcp.Connect(SimUtils.GetContactHost(uri.Host, null), uri.Port);
            var ns = _tcp.GetStream();
            string req = string.Format("GET {0} HTTP/1.0\r\nHost: {1}\r\n{2}Connection: close\r\n\r\n",
                uri.PathAndQuery, uri.Authority, startPos > 0 ? "Range: bytes=" + startPos + "-\r\n" : string.Empty);
            byte[] data = Encoding.ASCII.GetBytes(req);
            ns.Write(data, 0, data.Length);

            var head = new StringBuilder();
            // Reads one byte at a time so that no body bytes are taken from the stream before
            // Download reads them.
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = ns.ReadByte();
                if (b < 0)
                    throw new IOException("服务器在回复头结束前关闭了连接。");
                head.Append((char)b);
            }
            var info = new HttpHeadInfo(head.ToString());
            // Any non-2xx status, including redirects, throws. Both callers close the connection
            // in their finally blocks.
            if (!info.RespCode.StartsWith("2"))
                throw new System.Net.WebException(string.Format("请求“{0}”失败：{1}", url, info.RespCode));
            return info;
        }
    }
}
