/*
 * Starts the StandIn server once per test run as a mono child process, with a temporary work
 * folder and two loopback ports, and points ReqHelper's static host, ports and relogin credentials
 * at it. ProtocolTests then checks login replies, the automatic relogin of a stale session for
 * plain and shared requests, a download that resumes from a partial local file, and server-side
 * image resizing. Each test class calls StandInHost.Ensure in its constructor before making any
 * request. PutFile places files in the folder the server serves from.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Bus.Tools;
using Simple.Net;
using Xunit;

/// <summary>Starts stubs/StandIn once per test run on free ports (temp work folder) and points ReqHelper at it.</summary>
public static class StandInHost
{
    /// <summary>
    /// Set by Ensure. PutFile writes under it, and other tests read the server's data.xml from it.
    /// </summary>
    public static string Work;
    static Process s_proc;

    public static void Ensure()
    {
        // The lock makes concurrent first calls start a single process; a non-null s_proc means it
        // is already running.
        lock (typeof(StandInHost))
        {
            if (s_proc != null) return;
            LoadSetConfigAttribute.Load();
            string exeDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/StandIn/bin/Debug"));
            Work = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Work);
            int thhp = FreePort(), http = FreePort();
            s_proc = new Process { StartInfo = new ProcessStartInfo("mono",
                string.Format("\"{0}\" --work \"{1}\" --thhp {2} --http {3} --until-eof", Path.Combine(exeDir, "StandIn.exe"), Work, thhp, http))
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true } };
            var ready = new ManualResetEventSlim();
            // The server counts as ready at its first stdout line starting with "StandIn:".
            // Asynchronous reading must begin after Start, and if that line does not arrive within
            // 30 s the test fails.
            s_proc.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("StandIn:")) ready.Set(); };
            s_proc.Start();
            s_proc.BeginOutputReadLine();
            Assert.True(ready.Wait(30000), "stand-in did not start");
            ReqHelper.ServerHost = IPAddress.Loopback.ToString();
            ReqHelper.ServerTHHPPort = thhp;
            ReqHelper.DownHost = string.Format("http://{0}:{1}/", IPAddress.Loopback, http);
            // These settings let ReqHelper log in again when a session is rejected, which the
            // stale-session tests rely on.
            ReqHelper.ReloginMethod = "UserCore.UserService:GMasterLogin";
            ReqHelper.ReloginArgs = new object[] { "yz", "123456" };
        }
    }

    static int FreePort()
    {
        // Port 0 asks the OS for a free port; the port is read and then released so the server can
        // bind it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Writes a file under the stand-in's files folder.</summary>
    public static string PutFile(string rel, byte[] content)
    {
        string path = Path.Combine(Work, "files", rel);
        // rel may name subfolders, so they are created before writing.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content);
        return path;
    }
}

public class ProtocolTests
{
    public ProtocolTests() { StandInHost.Ensure(); }

    static string Login(string pwd, out short code)
    {
        using (var resp = ReqHelper.Get("UserCore.UserService:GMasterLogin", "yz", pwd))
        {
            resp.WaitResponse();
            string text = resp.ReceiveText();
            resp.Close();
            // ResponseCode is read after the reply has been waited for, read and closed.
            code = resp.ResponseCode;
            return text;
        }
    }

    [Fact]
    public void GMasterLoginRightPasswordGivesSessionAndGarden()
    {
        short code;
        // At most two parts, so the garden XML after the first '|' stays whole.
        string[] parts = Login("123456", out code).Split(new[] { '|' }, 2);
        Assert.Equal(0, code);
        Assert.NotEmpty(parts[0]);
        Assert.True((int)XElement.Parse(parts[1]).Element("g").Attribute("id") > 0);
    }

    [Fact]
    public void GMasterLoginWrongPasswordGivesServerText()
    {
        short code;
        string text = Login("wrong", out code);
        Assert.NotEqual(0, code);
        Assert.Equal("用户名或密码错误。", text);
    }

    [Fact]
    public void StaleSessionLogsInAgainOnGet()
    {
        string path = StandInHost.PutFile("t/when.txt", new byte[] { 1 });
        // A fixed timestamp lets the server's reported time be compared exactly.
        File.SetLastWriteTime(path, new DateTime(2020, 5, 6, 7, 8, 9));
        ReqHelper.SessionCode = "stale";
        // The request starts with a bad session; it must still return the time and leave a new
        // session code behind.
        Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), Pather.GetServerFileLastWrite("t/when.txt"));
        Assert.NotEqual("stale", ReqHelper.SessionCode);
    }

    [Fact]
    public void GetByShareReloginsAndKeepsTheChannel()
    {
        StandInHost.PutFile("t/share.txt", new byte[] { 1 });
        ReqHelper.SessionCode = "stale";
        ReqHelper.OpenShareRequester();
        try
        {
            // The first call has to log in again over the shared channel; the second shows the
            // channel still works afterwards.
            for (int i = 0; i < 2; i++)
            {
                var resp = ReqHelper.GetByShare("UserCore.FileService:FileLastWrite", "t/share.txt");
                Assert.NotEmpty(resp.ReceiveText());
                Assert.Equal(0, resp.ResponseCode);
            }
            Assert.True(ReqHelper.ShareRequesterAlive);
        }
        finally { ReqHelper.CloseShareRequester(); }
    }

    [Fact]
    public void ScrambledDownloadResumesFromLocalLength()
    {
        // 5000 bytes cycling 0..255. The local file already holds the first 1234, so only the rest
        // must be fetched and appended; the name's CJK character and space exercise path encoding.
        byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
        StandInHost.PutFile("t/中 a.bin", content);
        string save = Path.GetTempFileName();
        File.WriteAllBytes(save, content.Take(1234).ToArray());
        DownHelper.DownFile(new HttpClient(), "t/中 a.bin", save, RemoteFileNameType.RelativeUri, -2, null, null, null);
        Assert.Equal(content, File.ReadAllBytes(save));
    }

    [Fact]
    public void ImgDoResizesTheImage()
    {
        using (var bmp = new Bitmap(64, 48))
        using (var ms = new MemoryStream())
        {
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            StandInHost.PutFile("t/face.png", ms.ToArray());
        }
        string save = Path.GetTempFileName();
        // The 64×48 source must come back exactly 20×10, even though its aspect ratio differs.
        DownHelper.DownFile(new HttpClient(), "t/face.png", save, RemoteFileNameType.RelativeUri, -1, null, null, null, new Size(20, 10));
        using (var img = Image.FromFile(save))
            Assert.Equal(new Size(20, 10), img.Size);
    }
}
