/*
 * 替身服务器：代替程序连接的 THHP 协议服务器（ReqHelper，默认端口 8080）与文件下载服务器
 * （ReqHelper.DownHost 的 u.do / img.do 及更新包的普通 GET）。只监听 127.0.0.1，
 * 以工作目录中 data.xml 与 files/ 的副本作答，并把客户端送来的内容存回副本。
 * 用法：mono StandIn.exe [--work DIR] [--thhp PORT] [--http PORT] [--until-eof]（标准输入关闭时退出，供测试使用）
 * THHP 帧格式见 Simple/src/Net/THHPRequest.cs，读写方法与客户端共用。
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Simple.Net;

namespace StandIn
{
    /// <summary>一次 THHP 方法调用。</summary>
    public class Call
    {
        public string Method;
        public string[] Args;
        public int UserID;
        internal Socket Socket;
        internal Encoding CharSet;

        /// <summary>在同一连接上发送一帧中间响应。</summary>
        public void SendFrame(short code, string text)
        {
            THHPRequest.WriteFrame(Socket, THHPResponse.EncodeReply(code, text, CharSet));
        }

        /// <summary>读取一次上传：4 字节小端长度，随后为该长度的内容。</summary>
        public byte[] ReadUpload()
        {
            int len = BitConverter.ToInt32(THHPRequest.ReadExact(Socket, 4, false), 0);
            return THHPRequest.ReadExact(Socket, len, false);
        }
    }

    public class Reply
    {
        public short Code;
        public string Text;
        public static Reply Ok(string text) { return new Reply { Code = 0, Text = text }; }
        public static Reply Err(short code, string text) { return new Reply { Code = code, Text = text }; }
    }

    public static partial class Handlers
    {
        public static XDocument Data;
        public static string FilesDir;
        static string s_dataPath;
        static readonly Dictionary<string, Func<Call, Reply>> Map = new Dictionary<string, Func<Call, Reply>>();
        // 无需会话即可调用的方法
        static readonly HashSet<string> s_open = new HashSet<string> {
            "UserCore.UserService:GMasterLogin", "UserCore.UserService:TeacherLogin", "UserCore.UserService:TestGet" };
        // 会话校验码 -> 用户 ID
        static readonly Dictionary<string, int> s_sessions = new Dictionary<string, int>();

        static Handlers()
        {
            Map["UserCore.UserService:GMasterLogin"] = Login;
            Map["UserCore.UserService:TeacherLogin"] = Login;
            Map["UserCore.UserService:TestGet"] = c => Reply.Ok("1");
            Map["UserCore.FileService:FileLastWrite"] = FileLastWrite;
            RegisterGarden();
            RegisterRecords();
            RegisterMessages();
            RegisterUpdate();
        }

        static partial void RegisterGarden();
        static partial void RegisterRecords();
        static partial void RegisterMessages();
        static partial void RegisterUpdate();

        public static void Load(string dataPath, string filesDir)
        {
            s_dataPath = dataPath;
            FilesDir = filesDir;
            Data = XDocument.Load(dataPath);
        }

        /// <summary>把数据副本写回工作目录。</summary>
        public static void Save()
        {
            lock (Data) Data.Save(s_dataPath);
        }

        internal static Reply Dispatch(Call c, string session)
        {
            Func<Call, Reply> h;
            if (!Map.TryGetValue(c.Method, out h)) return Reply.Err(3, "未知的方法：" + c.Method);
            if (!s_open.Contains(c.Method))
            {
                int uid;
                lock (s_sessions)
                    if (!s_sessions.TryGetValue(session ?? string.Empty, out uid)) return Reply.Err(6, "会话校验码失效。");
                c.UserID = uid;
            }
            try { return h(c); }
            catch (Exception ex) { return Reply.Err(5, ex.Message); }
        }

        static Reply Login(Call c)
        {
            XElement u;
            lock (Data)
            {
                u = c.Args.Length < 2 ? null : Data.Descendants("user").FirstOrDefault(x => (string)x.Attribute("login") == c.Args[0]);
                if (u == null || (string)u.Attribute("pwd") != c.Args[1]) return Reply.Err(1, "用户名或密码错误。");
                u = new XElement("u", u.Attributes().Where(a => a.Name != "pwd"),
                    u.Ancestors("garden").Select(g => new XElement("g", g.Attributes())));
            }
            string session = Guid.NewGuid().ToString("N");
            lock (s_sessions) s_sessions[session] = (int?)u.Attribute("id") ?? 0;
            return Reply.Ok(session + "|" + u.ToString(SaveOptions.DisableFormatting));
        }

        static Reply FileLastWrite(Call c)
        {
            string path = Path.Combine(FilesDir, c.Args[0].Replace('\\', '/').TrimStart('/'));
            return Reply.Ok(File.Exists(path) ? File.GetLastWriteTime(path).ToString("s") : string.Empty);
        }
    }

    public static class Server
    {
        static readonly Regex s_scr = new Regex(@"__Y_(\d+)__E_(-?\d+)__S_(.+?)(?:__M_(\d+))?$");

        public static void Main(string[] args)
        {
            string work = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin-work");
            int thhp = 8080, http = 80;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--work") work = Path.GetFullPath(args[++i]);
                else if (args[i] == "--thhp") thhp = int.Parse(args[++i]);
                else if (args[i] == "--http") http = int.Parse(args[++i]);
                else if (args[i] == "--until-eof")
                    new Thread(() => { Console.In.ReadToEnd(); Environment.Exit(0); }) { IsBackground = true }.Start();
            }
            Directory.CreateDirectory(work);
            string data = Path.Combine(work, "data.xml"), files = Path.Combine(work, "files");
            if (!File.Exists(data)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), data);
            if (!Directory.Exists(files)) CopyDir(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files"), files);
            Handlers.Load(data, files);

            var t = new TcpListener(IPAddress.Loopback, thhp);
            var h = new TcpListener(IPAddress.Loopback, http);
            t.Start();
            h.Start();
            new Thread(() => Accept(h, ServeHttp)) { IsBackground = true }.Start();
            Console.WriteLine("StandIn: THHP {0}, HTTP {1}, work {2}", thhp, http, work);
            Accept(t, ServeThhp);
        }

        static void CopyDir(string src, string dst)
        {
            Directory.CreateDirectory(dst);
            if (!Directory.Exists(src)) return;
            foreach (string f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dst, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(src)) CopyDir(d, Path.Combine(dst, Path.GetFileName(d)));
        }

        static void Accept(TcpListener l, Action<Socket> serve)
        {
            while (true)
            {
                Socket s = l.AcceptSocket();
                new Thread(() =>
                {
                    try { serve(s); }
                    catch (Exception ex) { Console.WriteLine("  ! " + ex.Message); }
                    finally
                    {
                        try { s.Shutdown(SocketShutdown.Send); } catch (SocketException) { }
                        s.Close();
                    }
                }) { IsBackground = true }.Start();
            }
        }

        // 一个连接上的调用；KeepAlive 为 0 时调用后关闭，否则空闲 KeepAlive 分钟后关闭。
        static void ServeThhp(Socket s)
        {
            byte[] body;
            while ((body = THHPRequest.ReadFrame(s)) != null)
            {
                Encoding cs;
                byte alive;
                string session;
                string[] call = THHPRequest.DecodeCall(body, out cs, out alive, out session);
                var c = new Call { Method = call[0], Args = call.Skip(1).ToArray(), Socket = s, CharSet = cs };
                Reply r = Handlers.Dispatch(c, session);
                Console.WriteLine("{0} -> {1}", c.Method, r.Code);
                c.SendFrame(r.Code, r.Text);
                if (alive == 0) break;
                s.ReceiveTimeout = alive * 60000;
            }
        }

        // u.do / img.do 的扰码查询，或相对路径的普通 GET；支持 HEAD 与 Range: bytes=N-。
        static void ServeHttp(Socket s)
        {
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n") && s.Receive(one) == 1) head.Append((char)one[0]);
            string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0) return;
            string[] req = lines[0].Split(' ');
            string target = req[1], name = null;
            int q = target.IndexOf('?');
            string path = Uri.UnescapeDataString((q < 0 ? target : target.Substring(0, q)).TrimStart('/'));
            int scale = 0;
            if (q >= 0 && (path == "u.do" || path == "img.do"))
            {
                Match m = s_scr.Match(target.Substring(q + 1));
                var sr = new ScrambleRefer((short)(long.Parse(m.Groups[1].Value) & 0xFFFF));
                path = Encoding.UTF8.GetString(ScrambleRefer.ScrambleBytes(
                    ZlibCompress.DecompressBytes(Convert.FromBase64String(Uri.UnescapeDataString(m.Groups[3].Value))), sr.BodyScramble));
                if (m.Groups[4].Success) scale = int.Parse(m.Groups[4].Value);
                Match n = Regex.Match(path, @"\{\$name=(.*)\}$");
                if (n.Success)
                {
                    name = n.Groups[1].Value;
                    path = path.Substring(0, n.Index);
                }
                path = Uri.UnescapeDataString(path.TrimStart('/'));
            }
            string file = Path.Combine(Handlers.FilesDir, path);
            Console.WriteLine("HTTP {0} {1}", req[0], path);
            if (!File.Exists(file))
            {
                Send(s, "404 Not Found", null, new byte[0], 0, true);
                return;
            }
            byte[] data = File.ReadAllBytes(file);
            if (scale != 0)
                using (var img = Image.FromFile(file))
                using (var bmp = new Bitmap(img, scale >> 16, scale & 0xFFFF))
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, new ImageFormat(img.RawFormat.Guid));
                    data = ms.ToArray();
                }
            // Only the first number of a Range header is read. A request for bytes=100-199 is
            // served from byte 100 to the end of the file, and a suffix range such as bytes=-500
            // does not match, so the whole file goes out with 200. HTTP/1.1 would send exactly
            // bytes 100-199, or the last 500 bytes.
            string range = lines.Select(l => Regex.Match(l, @"^Range:\s*bytes=(\d+)-", RegexOptions.IgnoreCase))
                .Where(m => m.Success).Select(m => m.Groups[1].Value).FirstOrDefault();
            // A start past the end is clamped to the length. For a 10-byte file and bytes=50-, the
            // answer is a 206 with an empty body and Content-Range bytes 10-9/10, where HTTP/1.1
            // answers 416 Range Not Satisfiable.
            int start = range == null ? 0 : (int)Math.Min(long.Parse(range), data.Length);
            string extra = name == null ? null : "Content-Disposition: attachment; filename*=UTF-8''" + Uri.EscapeDataString(name) + "\r\n";
            if (range != null) extra += string.Format("Content-Range: bytes {0}-{1}/{2}\r\n", start, data.Length - 1, data.Length);
            Send(s, range == null ? "200 OK" : "206 Partial Content", extra, data, start, req[0] == "HEAD");
        }

        static void Send(Socket s, string status, string extra, byte[] data, int start, bool headOnly)
        {
            // Every answer here is labelled application/octet-stream whatever the file holds, and
            // every connection is closed after one answer. An HTTP/1.1 server keeps the connection
            // open for further requests unless told otherwise.
            byte[] h = Encoding.ASCII.GetBytes(string.Format(
                "HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\nContent-Length: {1}\r\n{2}Connection: close\r\n\r\n",
                status, data.Length - start, extra));
            s.Send(h);
            if (!headOnly) s.Send(data, start, data.Length - start, SocketFlags.None);
        }
    }
}
