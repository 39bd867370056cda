// Bus.Tools: recent logins, the download queue, the image cache, the updater and the video encoder.
// Needs set.config and the local SQLite database beside the tests, stubs/StandIn built, mono, ffmpeg, mencoder and HandBrakeCLI
// on PATH, MONO_IOMAP=all.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Bus.Tools;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// CallerFilePath fills f with the path of this source file at compile time, so the folder
    /// above tests is found wherever the tests run from.
    /// </summary>
    static string Repo([CallerFilePath] string f = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(f), "..")); }

    static string TempDir()
    {
        // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder;
        // none is deleted.
        string d = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    [Fact]
    public void RecentLoginIsSavedAndReadBack()
    {
        // A random user name keeps this entry apart from the yz entry that other tests use.
        string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
        RecentLogin.Set(user, "pwd1", true);
        // Close and Open make the next read come from what was stored, not from memory.
        RecentLogin.Close();
        RecentLogin.Open();
        var li = RecentLogin.GetRecentLogin(user);
        Assert.Equal("pwd1", li.UserPwd);
        Assert.True(li.AutoLogin);

        RecentLogin.Set(user, string.Empty, false);   // password not remembered
        RecentLogin.Close();
        RecentLogin.Open();
        li = RecentLogin.GetRecentLogin(user);
        Assert.Equal(string.Empty, li.UserPwd);
        Assert.False(li.AutoLogin);
    }

    /// <summary>
    /// Every successful download is served these five bytes, so saved files can be compared byte
    /// for byte.
    /// </summary>
    static readonly byte[] Body = { 1, 2, 3, 4, 5 };

    /// <summary>Answers each download with Body, or 404 where ok() says no, and points ReqHelper.DownHost at itself.</summary>
    static HttpListener Serve(Func<bool> ok)
    {
        int port = FreePort();
        var http = new HttpListener();
        http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        http.Start();
        // ok is called once per request, so a test can switch between 200 and 404 while the
        // listener runs.
        new Thread(() =>
        {
            while (http.IsListening)
            {
                var ctx = http.GetContext();
                bool y = ok();
                ctx.Response.StatusCode = y ? 200 : 404;
                ctx.Response.ContentLength64 = y ? Body.Length : 0;
                if (y) ctx.Response.OutputStream.Write(Body, 0, Body.Length);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
        // DownHost now points here; callers save the old value first and restore it in finally.
        ReqHelper.DownHost = string.Format("http://127.0.0.1:{0}/", port);
        return http;
    }

    [Fact]
    public void QueuedDownloadReportsSuccessThenFailure()
    {
        byte[] body = Body;
        bool ok = true;
        string host = ReqHelper.DownHost, dir = TempDir();
        var http = Serve(() => ok);
        var done = new BlockingCollection<QueueDownloadedEventArgs>();
        QueueDownloadedEventArgs args;
        try
        {
            DownPool.QueueWorkItem("ChildFace", "Face/1.png", Path.Combine(dir, "1.png"), a => done.Add(a));
            // Callbacks arrive on a queue worker, so each one is awaited through the
            // BlockingCollection with a 20 s timeout.
            Assert.True(done.TryTake(out args, 20000));
            Assert.Equal(DownloadedState.Success, args.State);
            Assert.Equal(body, File.ReadAllBytes(Path.Combine(dir, "1.png")));

            ok = false;
            DownPool.QueueWorkItem("ChildFace", "Face/2.png", Path.Combine(dir, "2.png"), a => done.Add(a));
            Assert.True(done.TryTake(out args, 20000));
            Assert.Equal(DownloadedState.Failed, args.State);
            // A 404 leaves no file behind.
            Assert.False(File.Exists(Path.Combine(dir, "2.png")));
        }
        finally
        {
            ReqHelper.DownHost = host;
            http.Close();
        }
    }

    [Fact]
    public void QueueGoesOnAfterCallbacksFailAndItemsAreRemoved()
    {
        string host = ReqHelper.DownHost, dir = TempDir(), f;
        int requests = 0;
        var gates = new[] { new ManualResetEventSlim(), new ManualResetEventSlim() };   // hold the 4th and 5th download
        // n is the request count minus 4: requests 1 to 3 give negative n and pass at once, the
        // fourth (n = 0) waits on gates[0], the fifth (n = 1) on gates[1], and any later ones
        // pass.
        var http = Serve(() => { int n = Interlocked.Increment(ref requests) - 4; if (n == 0 || n == 1) gates[n].Wait(20000); return true; });
        var done = new BlockingCollection<string>();
        int max = DownPool.DomainDefaultMaxRequest;
        try
        {
            // a callback failing on a released COM object ends its worker; the next items still download
            for (int i = 0; i < 3; i++)
            {
                f = Path.Combine(dir, i + ".png");
                // Each callback records its path before it throws, so TryTake shows that the
                // callback ran and that the next item still ran after the previous worker ended.
                DownPool.QueueWorkItem("Rcw", "Face/" + i + ".png", f, a => { done.Add(a.DownloadInfoItem.SavePath); throw new InvalidComObjectException("COM object that has been separated from its underlying RCW cannot be used."); });
                Assert.True(done.TryTake(out f, 10000));
            }

            // one at a time: a waiting item is removed while a runs, then b while it runs; each runs once
            DownPool.DomainDefaultMaxRequest = 1;
            QueueWorkItemInfo a1 = DownPool.QueueWorkItem("Remove", "Face/a.png", Path.Combine(dir, "a.png"), a => done.Add("a " + a.State));
            while (Volatile.Read(ref requests) < 4) Thread.Sleep(10);
            // With one request allowed at a time, b and c wait behind a.
            QueueWorkItemInfo b1 = DownPool.QueueWorkItem("Remove", "Face/b.png", Path.Combine(dir, "b.png"), a => done.Add("b " + a.State));
            QueueWorkItemInfo c1 = DownPool.QueueWorkItem("Remove", "Face/c.png", Path.Combine(dir, "c.png"), a => done.Add("c " + a.State));
            // RemoveItem is private, so it is called through reflection on the domain that a1
            // belongs to.
            var remove = typeof(QueueWorkDomain).GetMethod("RemoveItem", BindingFlags.NonPublic | BindingFlags.Instance);
            remove.Invoke(a1.Domain, new object[] { c1.Key });
            gates[0].Set();
            Assert.True(done.TryTake(out f, 10000));
            Assert.Equal("a Success", f);
            while (Volatile.Read(ref requests) < 5) Thread.Sleep(10);
            remove.Invoke(a1.Domain, new object[] { b1.Key });
            gates[1].Set();
            Assert.True(done.TryTake(out f, 10000));
            Assert.Equal("b Success", f);
            // No callback for c arrives within a second.
            Assert.False(done.TryTake(out f, 1000));
            // Five requests: the three items that threw, then a and b.
            Assert.Equal(5, requests);
        }
        finally
        {
            DownPool.DomainDefaultMaxRequest = max;
            // Both gates are set again, so no listener thread stays blocked if an assert failed.
            gates[0].Set();
            gates[1].Set();
            ReqHelper.DownHost = host;
            http.Close();
        }
    }

    [Fact]
    public void DownloadCallbacksRunForTheirOwnDownloadAndHearOfFailure()
    {
        bool ok = true;
        string host = ReqHelper.DownHost, dir = TempDir();
        var http = Serve(() => ok);
        var hc = new Simple.Net.HttpClient();
        int first = 0;
        var failed = new BlockingCollection<DownloadedArgs>();
        DownloadedArgs args;
        try
        {
            DownHelper.DownFile(hc, "a.bin", Path.Combine(dir, "a.bin"), RemoteFileNameType.RelativeUri, null, null, a => first++);
            DownHelper.DownFile(hc, "b.bin", Path.Combine(dir, "b.bin"), RemoteFileNameType.RelativeUri);
            // This is checked right after the calls, without waiting: a's callback ran once and
            // b's download did not call it again.
            Assert.Equal(1, first);

            ok = false;
            DownHelper.DownFile(hc, "c.bin", Path.Combine(dir, "c.bin"), RemoteFileNameType.RelativeUri, null, null, a => failed.Add(a), true);
            Assert.True(failed.TryTake(out args, 10000));
            Assert.Equal(DownloadedState.Failed, args.State);
        }
        finally
        {
            ReqHelper.DownHost = host;
            http.Close();
        }
    }

    [Fact]
    public void DomainNameKeepsHyphensAndSecureScheme()
    {
        Assert.Equal("a-1.service.example", ReqHelper.GetDomainName("http://a-1.service.example/u.do"));
        Assert.Equal("a.service.example", ReqHelper.GetDomainName("https://a.service.example/"));
    }

    [Fact]
    public void ImagesAreSharedUntilTheLastReferenceIsReleased()
    {
        string file = Path.Combine(TempDir(), "a.png");
        using (var b = new Bitmap(4, 4)) b.Save(file);
        var img = Images.ReadFile(file);
        // The second read returns the cached instance, so the image now has two references.
        Assert.Same(img, Images.ReadFile(file));
        // The first release leaves one reference, so the resource is kept; the second one drops
        // it.
        img.RemoveEx();
        Assert.True(img.ContainsRes());
        img.RemoveEx();
        Assert.False(img.ContainsRes());
    }

    [Fact]
    public void UpdaterAppliesPatchFromStandIn()
    {
        // a copy of the program folder, at version 1.0.0.0, with a leftover file the patch removes
        string prog = TempDir(), work = TempDir();
        foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            File.Copy(f, Path.Combine(prog, Path.GetFileName(f)));
        // This config holds only the version and server host that the updater reads.
        File.WriteAllText(Path.Combine(prog, "set.config"), "<config><set key=\"version\" value=\"1.0.0.0\" /><set key=\"ServerHost\" value=\"127.0.0.1\" /></config>");
        Directory.CreateDirectory(Path.Combine(prog, "Res"));
        Directory.CreateDirectory(Path.Combine(prog, "Util"));
        File.WriteAllText(Path.Combine(prog, "Util", "tempCoder.coder"), "x");

        int thhp = FreePort(), port = FreePort();
        var server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --work \"{1}\" --thhp {2} --http {3}",
            Path.Combine(Repo(), "stubs", "StandIn", "bin", "Debug", "StandIn.exe"), work, thhp, port)) { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            // The first line StandIn.exe prints is taken as the sign that it is listening.
            server.StandardOutput.ReadLine();   // listening
            // A new domain whose base is the copy, with a trailing separator, runs the type
            // initializers of ReqHelper and Updater again against the copy's set.config.
            var dom = AppDomain.CreateDomain("prog", null, new AppDomainSetup { ApplicationBase = prog + Path.DirectorySeparatorChar });
            dom.SetData("thhp", thhp);
            dom.SetData("http", port);
            // RunUpdate is static, so DoCallBack runs it in the new domain, where it reaches the
            // ports and results only through SetData and GetData.
            dom.DoCallBack(RunUpdate);
            Assert.Equal("1.0.1.0", dom.GetData("status"));
            // corrupt is set only when the damaged patch throws; if it does not throw, GetData
            // returns null and this assert fails.
            Assert.Equal(false, dom.GetData("corrupt"));
        }
        finally
        {
            server.Kill();
        }
        Assert.Equal("1.0.1.0\n", File.ReadAllText(Path.Combine(prog, "Res", "version.txt")));
        Assert.False(File.Exists(Path.Combine(prog, "Util", "tempCoder.coder")));
        Assert.Contains("value=\"1.0.1.0\"", File.ReadAllText(Path.Combine(prog, "set.config")));
    }

    static void RunUpdate()
    {
        var d = AppDomain.CurrentDomain;
        // These statics belong to the new domain, so the test domain's settings are not touched.
        ReqHelper.ServerTHHPPort = (int)d.GetData("thhp");
        ReqHelper.DownHost = string.Format("http://127.0.0.1:{0}/", d.GetData("http"));
        if (Updater.CheckVersion() == VersionStatus.Optional)
        {
            Updater.DownloadPatch();
            // a patch whose second file fails its check is not unpacked; once whole again, it is
            string zip = Pather.TempPath + @"Update\" + Path.GetFileName(Updater.DownloadUrl);
            byte[] good = File.ReadAllBytes(zip), bad = (byte[])good.Clone();
            // ASCII gives one char per byte, so string indexes are byte offsets; in a ZIP local
            // file header the CRC-32 starts 14 bytes after the signature, and flipping one bit of
            // it damages the last entry in the file.
            bad[System.Text.Encoding.ASCII.GetString(bad).LastIndexOf("PK\u0003\u0004") + 14] ^= 1;   // its CRC
            File.WriteAllBytes(zip, bad);
            try { Updater.UnZipPatch(); } catch (Exception) { d.SetData("corrupt", Updater.CheckFree()); }
            // The original bytes are written back, so the second unzip works on the whole patch.
            File.WriteAllBytes(zip, good);
            Updater.UnZipPatch();
            Updater.ApplyUpdate();
        }
        d.SetData("status", Updater.Version.ToString());
    }

    /// <summary>Copies launchers from stubs/Util into Util beside the program, as the README says.</summary>
    static void CopyLaunchers(params string[] names)
    {
        // DomainPath is the program folder of the running domain; existing launchers are
        // overwritten.
        Directory.CreateDirectory(Path.Combine(Pather.DomainPath, "Util"));
        foreach (var exe in names)
            File.Copy(Path.Combine(Repo(), "stubs", "Util", exe), Path.Combine(Pather.DomainPath, "Util", exe), true);
    }

    /// <summary>Makes a 3-second 320x240 flv with 44.1 kHz mp3 sound.</summary>
    static string Clip(string video)
    {
        // testsrc and sine are generated sources and -t 3 cuts the output to 3 s; the exit code is
        // not checked, so a failed encode shows up only in the asserts that follow.
        Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -f lavfi -i testsrc=size=320x240:rate=25 -f lavfi -i sine=sample_rate=44100 -t 3 -c:v flv1 -c:a libmp3lame -b:a 64k \"" + video + "\"") { UseShellExecute = false }).WaitForExit();
        return video;
    }

    [Fact]
    public void VideoEncoderReadsInfoAndMakesThumbnails()
    {
        CopyLaunchers("ffmpeg.exe");
        string dir = TempDir();
        // the digit at index 34 of the name is the number of sizes, index 35 is replaced by each size's number
        string name = "0123456789abcdef0123456789abcdef_v30", video = Clip(Path.Combine(dir, name + ".flv"));

        // the processes run to their end, so none stays in BProcessor's registry of running ones
        var procs = (System.Collections.IDictionary)typeof(BProcessor).GetField("s_procs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        int running = procs.Count;
        var info = VideoEncoder.GetInfo(video);
        Assert.Equal(new Size(320, 240), info.Size);
        Assert.Equal(TimeSpan.FromSeconds(3), info.Duration);
        Assert.Equal(44100, info.AudioRate);

        VideoEncoder.ZoomImage(1, video, dir, 320, 240);
        Assert.Equal(running, procs.Count);
        Assert.Equal(new Size(320, 240), Images.GetImageSize(Path.Combine(dir, name + ".jpg")));
        // name.Remove(35) keeps the name up to "_v3"; adding "2" gives the 120x90 image and adding
        // "1" the 320x240 one.
        Assert.Equal(new Size(120, 90), Images.GetImageSize(Path.Combine(dir, name.Remove(35) + "2.jpg")));
        Assert.Equal(new Size(320, 240), Images.GetImageSize(Path.Combine(dir, name.Remove(35) + "1.jpg")));
    }

    [Fact]
    public void VideoEncoderConvertsThroughMP4CreatorAndHandBrake()
    {
        CopyLaunchers("ffmpeg.exe", "mencoder.exe", "mp4creator.exe", "HandBrakeCLI.exe");
        string video = Clip(Path.Combine(TempDir(), "clip.flv"));

        // Each pass encodes the same clip, first with HighCompatible off and then on, into its own
        // fresh folders.
        foreach (bool compatible in new[] { false, true })
        {
            // The trailing slash is needed because the output file is found by concatenating
            // "clip.mp4" to this path.
            string tmp = TempDir() + "/", output = TempDir() + "/";
            var encoder = new VideoEncoder { HighCompatible = compatible };
            int percent = 0;
            // Only Converting events count, and percent keeps the highest value seen.
            encoder.ConvertStateChanged += (sender, e) => { if (e.State == VideoConvertState.Converting) percent = Math.Max(percent, e.Percent); };
            encoder.DoConvert(video, tmp, output, VideoEncoder.DefaultQuality);
            // mencoder's "Pos:" lines report the progress; HandBrakeCLI prints its own only at the end of so short a clip
            if (!compatible) Assert.InRange(percent, 90, 100);
            var info = VideoEncoder.GetInfo(output + "clip.mp4");
            Assert.Equal(TimeSpan.FromSeconds(3), info.Duration);
            // The width may be anywhere from 200 to 320, while the height has to stay exactly 240.
            Assert.InRange(info.Size.Width, 200, 320);
            Assert.Equal(240, info.Size.Height);
            Assert.Equal(44100, info.AudioRate);
            // mp4creator -optimize moved the index ahead of the media data
            string mp4 = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(output + "clip.mp4"));
            // The lower bound of 0 also fails if "moov" is missing, since IndexOf then returns -1.
            Assert.InRange(mp4.IndexOf("moov"), 0, mp4.IndexOf("mdat"));
        }
    }
}
