/*
 * Exercises the Simple library directly, without the StandIn server. The tests cover AppConfig
 * files and a SQLite settings table, SQLiter, HttpClient downloads with resume and the DNS cache,
 * SortedArray, width and path encoding, error and log helpers, and SOCKS5 and HTTP CONNECT
 * tunnels. Network calls are answered by small loopback servers on background threads, each on a
 * port chosen by the OS. Serve keeps answering ranged GET requests; ServeOnce runs one scripted
 * exchange, built on Read's exact-length reads, and Pong checks the tunnel at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Simple;
using Simple.Collection;
using Simple.Config;
using Simple.DB;
using Simple.Net;
using Xunit;

public class SimpleTests
{
    static string TempDir()
    {
        // A fresh folder on each call keeps tests from sharing files.
        var d = Path.Combine(Path.GetTempPath(), "simple-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    /// <summary>One-file HTTP server on 127.0.0.1 that honours "Range: bytes=N-"; records the request heads.</summary>
    static int Serve(byte[] file, List<string> heads)
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        // The accept loop runs until the process ends; as a background thread it does not keep the
        // test run alive.
        new Thread(() =>
        {
            while (true)
                using (var c = l.AcceptTcpClient())
                using (var s = c.GetStream())
                {
                    var h = new StringBuilder();
                    while (!h.ToString().EndsWith("\r\n\r\n")) h.Append((char)s.ReadByte());
                    lock (heads) heads.Add(h.ToString());
                    var m = System.Text.RegularExpressions.Regex.Match(h.ToString(), @"Range: bytes=(\d+)-");
                    // With "Range: bytes=20000-" on the 50 000-byte file, the reply is 206 with
                    // Content-Length 30000, followed by bytes 20000..49999.
                    int from = m.Success ? int.Parse(m.Groups[1].Value) : 0;
                    var head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.0 {0}\r\nContent-Length: {1}\r\n\r\n",
                        m.Success ? "206 Partial Content" : "200 OK", file.Length - from));
                    s.Write(head, 0, head.Length);
                    // An IOException from a client that hangs up early is ignored, so the loop
                    // keeps serving.
                    try { s.Write(file, from, file.Length - from); } catch (IOException) { }
                }
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    [Fact]
    public void SettingWrittenThroughAppConfigIsReadBackAfterReload()
    {
        var file = Path.Combine(TempDir(), "set.config");
        File.WriteAllText(file, "<appSettings><set key=\"ServerHost\" value=\"127.0.0.1\"/></appSettings>");
        var cfg = new AppConfig("SimpleTests.write", file, false);
        // The group must not exist before this test adds it, so the read-back below proves the
        // write.
        Assert.Null(cfg.Groups["ProxySettings"]);
        // As FrmContactSet does: a new group, its attribute and items, then Flush.
        var ps = new SettingsCollection(new XElement("ProxySettings"), "set", "key", "value", true, false);
        cfg.Groups.Add(ps);
        ps.Attributes["proxy"] = "HTTP";
        ps["host"] = "proxy.local";
        cfg.CustomSettings["Theme"] = "blue";
        cfg.Flush();

        // A new instance on the same file must see the group's attribute and item, the custom
        // setting and the original set entry; an absent item reads as null.
        var again = new AppConfig("SimpleTests.read", file, false);
        Assert.Equal("HTTP", again.Groups["ProxySettings"].Attributes["proxy"]);
        Assert.Equal("proxy.local", again.Groups["ProxySettings"]["host"]);
        Assert.Null(again.Groups["ProxySettings"]["port"]);
        Assert.Equal("blue", again.CustomSettings["Theme"]);
        Assert.Equal("127.0.0.1", again["ServerHost"]);
    }

    [Fact]
    public void DbSettingsAreStoredInTheSQLiteTableAndReadBackAfterReload()
    {
        var dir = TempDir();
        // The database file only has to be a SQLite file; the config selects SQLite, the table
        // name and the Default connection string that points to it.
        var db = Path.Combine(dir, "IBus.dll");
        using (var sq = SQLiter.CreateNewFile(db))
            sq.ExeSql("CREATE TABLE local_settings (Key TEXT PRIMARY KEY, Value TEXT);");
        var file = Path.Combine(dir, "set.config");
        File.WriteAllText(file, "<appSettings><set key=\"DBSetType\" value=\"SQLite\"/><set key=\"DBSetTable\" value=\"local_settings\"/>"
            + "<SqlConactStrings><connString name=\"Default\" string=\"" + db + "\"/></SqlConactStrings></appSettings>");

        // Written through one instance and read through another, so the value must have reached
        // the table; the lookup below shows the key is case-insensitive.
        new AppConfig("SimpleTests.db1", file, false).DbSettings["GID_Anna"] = "12";
        var cfg = new AppConfig("SimpleTests.db2", file, false);
        var again = cfg.DbSettings;
        Assert.Equal("12", again["gid_anna"]);
        again["GID_Anna"] = "13";
        Assert.Equal("13", new AppConfig("SimpleTests.db3", file, false).DbSettings["GID_Anna"]);
        Assert.Null(again["GardenID"]);

        // The file changes but its database setting does not: the loaded settings stay.
        File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
        // The write time moves forward without any change to the database settings, and the value
        // written earlier must survive Refresh.
        cfg.Refresh();
        Assert.Equal("13", cfg.DbSettings["GID_Anna"]);
    }

    [Fact]
    public void AMissingOrHalfWrittenSetFileIsReportedAndALaterSaveIsLoaded()
    {
        var file = Path.Combine(TempDir(), "set.config");
        // Loading on a task lets a hang be detected: it must fault within 5 s.
        var missing = Task.Run(() => new AppConfig("SimpleTests.missing", file, false));
        Assert.True(((IAsyncResult)missing).AsyncWaitHandle.WaitOne(5000), "loading a missing file hangs");
        Assert.True(missing.IsFaulted);

        File.WriteAllText(file, "<appSettings><set key=\"ServerHost\" value=\"127.0.0.1\"/></appSettings>");
        var cfg = new AppConfig("SimpleTests.watch", file, true);
        // A half-written file with a newer write time comes first, then a valid file with a still
        // later time; the poll of up to 10 s (100 × 100 ms) shows the broken content did not stop
        // the later save from loading.
        File.WriteAllText(file, "<appSettings><set key=\"ServerHost\" ");
        File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
        Thread.Sleep(3000);
        File.WriteAllText(file, "<appSettings><set key=\"ServerHost\" value=\"10.0.0.2\"/></appSettings>");
        File.SetLastWriteTime(file, DateTime.Now.AddMinutes(2));
        for (int i = 0; i < 100 && cfg["ServerHost"] != "10.0.0.2"; i++) Thread.Sleep(100);
        Assert.Equal("10.0.0.2", cfg["ServerHost"]);
    }

    [Fact]
    public void SQLiterReadsAndWritesARealFile()
    {
        var db = Path.Combine(TempDir(), "t.db");
        using (var sq = SQLiter.CreateNewFile(db))
        {
            sq.ExeSql("CREATE TABLE Msg (ID INT, Title TEXT, Intime DATETIME);");
            // The apostrophe goes through a parameter, and the DATETIME column is filled from
            // text.
            sq.ExeSql("INSERT INTO Msg VALUES (@id, @t, @in);",
                new Dictionary<string, object> { { "@id", 7 }, { "@t", "it's" }, { "@in", "2024-05-01 08:30:00" } });
        }
        using (var sq = new SQLiter(db) { KeepConnect = true })
        {
            var row = sq.GetArray("SELECT ID, Title, Intime FROM Msg;").Single();
            // The checks require INT to come back as int and the stored DATETIME text as DateTime.
            Assert.Equal(7, Assert.IsType<int>(row[0]));
            Assert.Equal("it's", row[1]);
            Assert.Equal(new DateTime(2024, 5, 1, 8, 30, 0), Assert.IsType<DateTime>(row[2]));
            Assert.Equal(1, sq.GetScalar("SELECT COUNT(1) FROM Msg;").ToInt32(0));
        }
    }

    [Fact]
    public void HttpClientDownloadsAndResumesAFile()
    {
        // The 50 000 bytes are i*7 truncated to a byte, so offsets cannot be mixed up without
        // changing the content.
        var content = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
        var heads = new List<string>();
        var url = "http://127.0.0.1:" + Serve(content, heads) + "/u.do?abc";
        var path = Path.Combine(TempDir(), "f.bin");
        var hc = new HttpClient();
        long reported = 0;
        // Records the length reported by the last Downloaded event; after the resume it must be
        // the full 50 000, not the 30 000 bytes sent.
        hc.Downloaded += (s, e) => reported = e.ResponseLength;

        hc.Download(url, path, -1);
        Assert.Equal(content, File.ReadAllBytes(path));
        Assert.Equal(content.Length, hc.GetFileLength(url));

        File.WriteAllBytes(path, content.Take(20000).ToArray());
        // Resumes from byte 20000: the request must carry the Range header, and the file must end
        // up complete.
        hc.Download(url, new FileInfo(path), 20000);
        Assert.Equal(content, File.ReadAllBytes(path));
        Assert.Contains("Range: bytes=20000-", heads.Last());
        Assert.Equal(content.Length, reported);
    }

    [Fact]
    public void DnsCacheEntryDecidesWhereAHostNameConnects()
    {
        var content = Encoding.UTF8.GetBytes("avatar");
        var port = Serve(content, new List<string>());
        var path = Path.Combine(TempDir(), "a.jpg");
        // As ReqHelper does for each set.config ReserveDns entry.
        SimUtils.AddDnsCache("files.simple-tests.invalid", "127.0.0.1");
        new HttpClient().Download("http://files.simple-tests.invalid:" + port + "/u.do?x", path, -1);
        Assert.Equal(content, File.ReadAllBytes(path));
    }

    [Fact]
    public void SortedArrayKeepsOrderAndFindsTies()
    {
        var asc = new SortedArray<int>(4, false);
        var desc = new SortedArray<int>(4, true);
        // Duplicates are kept. In ascending order IndexOf(3) finds the first of the two 3s at
        // index 1, and the absent 4 gives -1.
        foreach (var i in new[] { 5, 1, 3, 3, 9 }) { asc.Add(i); desc.Add(i); }
        Assert.Equal(new[] { 1, 3, 3, 5, 9 }, asc.ToArray());
        Assert.Equal(new[] { 9, 5, 3, 3, 1 }, desc.ToArray());
        Assert.Equal(1, asc.IndexOf(3));
        Assert.Equal(-1, desc.IndexOf(4));
    }

    [Fact]
    public void WidthConversionAndPathEncodingKeepTheText()
    {
        // ASCII letters, digits and the space become full-width, while \n, \t and é stay as they
        // are; in the reverse conversion the full-width space and digit return to ASCII, and ￥
        // stays unchanged.
        Assert.Equal("ＡＢ１　ａ\n\té", TextEncoder.GetFullWidth("AB1 a\n\té"));
        Assert.Equal("AB1 a ￥5", TextEncoder.GetHalfWidth("ＡＢ１　ａ　￥５"));
        // The space becomes %20, slashes and the query part are kept, and non-ASCII characters
        // become lowercase UTF-8 escapes (中 → %e4%b8%ad).
        Assert.Equal("/a%20b/c/", SimpEncoder.PathEncode("/a b/c/", Encoding.UTF8));
        Assert.Equal("/a/?x=1", SimpEncoder.PathEncode("/a/?x=1", Encoding.UTF8));
        Assert.Equal("/a/%e4%b8%ad.txt?x=1", SimpEncoder.PathEncode("/a/中.txt?x=1", Encoding.UTF8));
    }

    [Fact]
    public void ErrorsQueriesAndComparersHandleTheirPlainCases()
    {
        var ex = ErrBuilder.NewException(null, "出错了");
        // An exception built without a code reports an empty code, not null.
        Assert.Equal("", ex.GetErrCode());
        Assert.StartsWith("出错了", ex.ToTipMessage());

        var q = new SQLQuery("SELECT 1");
        q.SetParmValue(1);
        // Setting a value on a query with no parameters leaves Parameters null.
        Assert.Null(q.Parameters);
        // No server listens there: the failure reaches the caller instead of an empty result.
        Assert.ThrowsAny<Exception>(() => new SQLer("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p").GetDataTable(q));

        var noCase = new SComparer<string> { EqualsFunc = (a, b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase) };
        // The first of "a" and "A" is kept, so the comparer's EqualsFunc decides the duplicates.
        Assert.Equal(new[] { "a", "b" }, new[] { "a", "A", "b" }.Distinct(noCase).ToArray());

        var log = new SimLogs(new StreamWriter(new MemoryStream()));
        int calls = 0;
        // The handler throws on its first 49 calls; calls == 1 shows Log calls it once, does not
        // retry, and does not let the exception escape.
        log.LogingEvent += i => { if (++calls < 50) throw new InvalidOperationException("handler"); };
        log.Log("entry");
        Assert.Equal(1, calls);
    }

    /// <summary>Accepts one connection on 127.0.0.1 and runs <paramref name="talk"/> on it.</summary>
    static int ServeOnce(Action<NetworkStream> talk)
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        new Thread(() =>
        {
            // Exactly one connection is accepted. An IOException from the client closing early is
            // ignored, and the listener then stops.
            using (var c = l.AcceptTcpClient())
            using (var s = c.GetStream())
                try { talk(s); } catch (IOException) { }
            l.Stop();
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    static byte[] Read(Stream s, int n)
    {
        var b = new byte[n];
        // Stream.Read may return fewer bytes than asked, so this loops until n bytes have arrived;
        // 0 means the peer closed.
        for (int i = 0, r; i < n; i += r)
            if ((r = s.Read(b, i, n - i)) == 0) throw new IOException("closed");
        return b;
    }

    static string Pong(Socket s)
    {
        s.Send(Encoding.ASCII.GetBytes("ping"));
        var b = new byte[4];
        int n = 0;
        // Stops after 4 bytes or when Receive returns 0, so a closed tunnel gives a shorter string
        // instead of hanging.
        for (int r = 1; n < 4 && r > 0; n += r) r = s.Receive(b, n, 4 - n, SocketFlags.None);
        return Encoding.ASCII.GetString(b, 0, n);
    }

    [Fact]
    public void ProxiesOpenATunnelToTheDestination()
    {
        // SOCKS5 with user name and password (RFC 1929 sub-negotiation version 1).
        string user = null;
        var socks = new Socks5Proxy("127.0.0.1", ServeOnce(s =>
        {
            // Greeting: version, a count of two methods, and the two method bytes; the reply
            // selects method 2 (user name and password).
            Read(s, 4);
            s.Write(new byte[] { 5, 2 }, 0, 2);
            var head = Read(s, 2);
            user = Encoding.ASCII.GetString(Read(s, head[1])) + ":" + Encoding.ASCII.GetString(Read(s, Read(s, 1)[0]));
            // Status 0 only when the sub-negotiation version byte was 1, otherwise 0xFF.
            s.Write(new byte[] { 1, (byte)(head[0] == 1 ? 0 : 0xFF) }, 0, 2);
            // Request head (version, command, reserved, address type), then a length-prefixed
            // domain followed by a 2-byte port.
            Read(s, 4);
            Read(s, Read(s, 1)[0] + 2);
            s.Write(new byte[] { 5, 0, 0, 1, 127, 0, 0, 1, 0x1F, 0x90 }, 0, 10);
            Read(s, 4);
            s.Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
        }), "u", "p");
        using (var t = socks.ContactDest("dest.simple-tests.invalid", 80))
            Assert.Equal("pong", Pong(t));
        Assert.Equal("u:p", user);
        Assert.Equal(8080, socks.RemoteBindPort);

        // HTTP CONNECT whose reply comes in two segments, with a long header.
        var http = new HttpProxy("127.0.0.1", ServeOnce(s =>
        {
            var h = new StringBuilder();
            while (!h.ToString().EndsWith("\r\n\r\n")) h.Append((char)Read(s, 1)[0]);
            // The status line comes alone; 300 ms later the remaining headers follow, including a
            // 1200-character line, so the client must keep reading across segments until the blank
            // line before the tunnel carries "ping".
            var first = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n");
            s.Write(first, 0, first.Length);
            Thread.Sleep(300);
            var rest = Encoding.ASCII.GetBytes("Proxy-agent: fake\r\nX-Pad: " + new string('a', 1200) + "\r\n\r\n");
            s.Write(rest, 0, rest.Length);
            Read(s, 4);
            s.Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
        }));
        using (var t = http.ContactDest("dest.simple-tests.invalid", 80))
            Assert.Equal("pong", Pong(t));
    }
}
