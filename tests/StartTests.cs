// The start (issue 8): WinLogin shows WinLoad as WinMain's constructor joins them, against the stand-in server.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Bus.Core;
using Bus.Tools;
using MasterBus;
using Simple.Config;
using Simple.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// Drives WinLogin from inside its own modal loop. ShowLogin blocks in ShowDialog, so every click
/// is scheduled through Later on a WinForms timer, whose ticks are dispatched by whichever modal
/// loop is then pumping on the UI thread.
/// </summary>
static class StartDriver
{
    /// <summary>
    /// Set only after a full online login and record sync have passed, so later LoginOnline calls
    /// in the same process skip the login; it is static and never cleared.
    /// </summary>
    static bool s_online;

    internal static Control Find(Control parent, string name)
    {
        // Searches the whole control tree, since searchAllChildren is true; a name with no match
        // makes the indexing throw IndexOutOfRangeException instead of returning null.
        return parent.Controls.Find(name, true)[0];
    }

    internal static void Click(Control parent, string name)
    {
        ((Button)Find(parent, name)).PerformClick();
    }

    internal static void Pump(Func<bool> until, int ms = 30000)
    {
        // The condition is checked before each pump, with a 20 ms sleep between passes; on timeout
        // it returns silently, so the caller has to check the condition again itself.
        for (var end = DateTime.Now.AddMilliseconds(ms); !until() && DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    /// <summary>Runs act on the UI thread once the next timer tick comes (inside any modal loop then running).</summary>
    internal static void Later(Action act, Func<bool> when = null)
    {
        // The tick is a window message, so it fires only while some message loop on this thread is
        // pumping, ShowDialog's included.
        var t = new Timer { Interval = 100 };
        // The when condition is polled on every tick; the timer is stopped before act runs, so an
        // act that opens a modal form cannot be entered again by a later tick of this timer.
        t.Tick += (s, e) => { if (when != null && !when()) return; t.Stop(); act(); };
        t.Start();
    }

    /// <summary>Shows WinLogin modally as WinMain does and runs act on it once it is up.</summary>
    internal static DialogResult ShowLogin(Action<WinLogin> act)
    {
        // A form shown with ShowDialog is hidden, not disposed, when it closes, so the using block
        // disposes it after the dialog returns.
        using (var login = new WinLogin())
        {
            // The timer is started before ShowDialog blocks, and it waits for Visible so the act
            // never clicks a form that is not yet on screen.
            Later(() => act(login), () => login.Visible);
            return login.ShowDialog();
        }
    }

    internal static void Fill(WinLogin login, string user, string pwd, bool remember)
    {
        // chkAutoLog is always unchecked here, whatever remember is.
        Find(login, "cmbUser").Text = user;
        Find(login, "txtPwd").Text = pwd;
        ((CheckBox)Find(login, "chkRemPwd")).Checked = remember;
        ((CheckBox)Find(login, "chkAutoLog")).Checked = false;
    }

    /// <summary>Logs in online through WinLogin and WinLoad and waits for the background record sync.</summary>
    internal static void LoginOnline()
    {
        // Ensure runs even when the early return below is taken.
        StandInHost.Ensure();
        if (s_online) return;
        // The event is set rather than pulsed, so Wait still succeeds if RecordUpdateCompleted was
        // raised before Wait is reached.
        var done = new ManualResetEventSlim();
        // The delegate is kept in a variable because the same instance has to be passed to the
        // removal in finally.
        Action completed = done.Set;
        DataLoader.RecordUpdateCompleted += completed;
        try
        {
            Assert.Equal(DialogResult.OK, ShowLogin(l => { Fill(l, "yz", "123456", true); Click(l, "btnLogin"); }));
            // The sync can still be running after the dialog returns OK, so this waits up to 60 s
            // for the completion event.
            Assert.True(done.Wait(60000), "record sync did not complete");
        }
        finally { DataLoader.RecordUpdateCompleted -= completed; }
        // This is reached only if both asserts passed; after a failure s_online stays false and
        // the next call logs in again.
        s_online = true;
    }
}

/// <summary>
/// Tests in one xUnit collection run one after another, which these need because they change shared
/// statics such as ReqHelper.ServerTHHPPort, RecentLogin and AppConfig.DefaultDbSettings.
/// </summary>
[Collection("StandIn")]
public class StartTests
{
    [Fact]
    public void OnlineLoginSyncsSavesTheRecentLoginAndWalksAllSteps()
    {
        StandInHost.Ensure();
        ProgressBar bar = null;
        // Application.Idle fires whenever the UI thread's queue empties, WinLoad's loop included,
        // so bar ends up holding the progress bar of the last WinLoad seen; if none was ever open,
        // bar stays null and the asserts below throw.
        EventHandler idle = (s, e) =>
        {
            var load = Application.OpenForms.OfType<WinLoad>().FirstOrDefault();
            if (load != null) bar = (ProgressBar)StartDriver.Find(load, "proBar");
        };
        // The handler is removed in finally, so later tests do not keep capturing bars.
        Application.Idle += idle;
        DialogResult result;
        try { result = StartDriver.ShowLogin(l => { StartDriver.Fill(l, "yz", "123456", true); StartDriver.Click(l, "btnLogin"); }); }
        finally { Application.Idle -= idle; }

        Assert.Equal(DialogResult.OK, result);
        // A full bar at 9 means WinLoad ran all nine steps.
        Assert.Equal(bar.Maximum, bar.Value);
        Assert.Equal(9, bar.Value);
        // The password was saved because Fill checked chkRemPwd.
        Assert.Equal("123456", RecentLogin.GetRecentLogin("yz").UserPwd);
        Assert.Equal("1", AppConfig.DefaultDbSettings["GID_yz"]);
        Assert.Equal(4, GardenInfo.Current.Classes.Length);
        Assert.Equal("王园长", UserInfo.Current.GetDisplayName());
    }

    [Fact]
    public void WrongPasswordShowsTheServersErrorAndTheDialogStays()
    {
        StandInHost.Ensure();
        string shown = null;
        bool stayed = false;
        // The MsgBox opens inside the btnLogin click and runs its own modal loop; this tick fires
        // in that loop and clicks OK, which lets PerformClick return.
        StartDriver.Later(() =>
        {
            var box = Application.OpenForms.OfType<MsgBox>().First();
            shown = StartDriver.Find(box, "labMsg").Text;
            StartDriver.Click(box, "btnOK");
        }, () => Application.OpenForms.OfType<MsgBox>().Any());

        var result = StartDriver.ShowLogin(l =>
        {
            StartDriver.Fill(l, "yz", "wrong", false);
            StartDriver.Click(l, "btnLogin");
            // This is read after the click returns, that is, after the message box has been
            // dismissed.
            stayed = l.Visible;
            // Closing a modal form ends ShowDialog with a result that is not OK, so the test can
            // go on.
            l.Close();
        });

        Assert.Equal("登录失败。用户名或密码错误。", shown);
        Assert.True(stayed);
        Assert.NotEqual(DialogResult.OK, result);
    }

    [Fact]
    public void OfflineLoginFromARememberedRecentLoginWithTheServerDown()
    {
        StandInHost.Ensure();
        // The first login is online, so RecentLogin stores yz with the password, for the second
        // one to read back.
        Assert.Equal(DialogResult.OK, StartDriver.ShowLogin(l => { StartDriver.Fill(l, "yz", "123456", true); StartDriver.Click(l, "btnLogin"); }));
        // The old port is restored in finally, so later tests reach StandInHost again.
        int port = ServerDown();
        RecentLogin.Close(); RecentLogin.Open(); // the program started again: recent logins newest first
        try
        {
            string user = null, pwd = null;
            // Nothing is typed here, so user and pwd show what WinLogin filled in from RecentLogin
            // on its own.
            var result = StartDriver.ShowLogin(l =>
            {
                user = StartDriver.Find(l, "cmbUser").Text;
                pwd = StartDriver.Find(l, "txtPwd").Text;
                StartDriver.Click(l, "btnLogin");
            });

            Assert.Equal(DialogResult.OK, result);
            // The login succeeded while not connected, which shows it took the offline path.
            Assert.False(NetWatcher.Connected);
            Assert.Equal("yz", user);
            Assert.Equal("123456", pwd);
            Assert.Equal(new[] { 1008, 1009, 1010 }, GardenInfo.Current[3].CurrentTerm.Children.Select(c => c.ID));
        }
        finally { ReqHelper.ServerTHHPPort = port; }
    }

    [Fact]
    public void StartsFromAMovedFolderBeforeAnyoneLoggedIn()
    {
        // MasterBus/bin/Debug, taken three levels above the test output folder.
        string from = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../MasterBus/bin/Debug"));
        string dir = Path.Combine(Path.GetTempPath(), "masterbus-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // set.config and IBus.dll are left out, so the new folder starts with neither a config nor
        // a database beside the program.
        foreach (var f in Directory.GetFiles(from).Where(f => !new[] { "set.config", "IBus.dll" }.Contains(Path.GetFileName(f))))
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        string before = Path.Combine(dir, "before", "IBus.dll");   // the database where it ran before
        Directory.CreateDirectory(Path.GetDirectoryName(before));
        File.Copy(Path.Combine(from, "../../res/IBus.dll"), before);
        var set = XElement.Load(Path.Combine(from, "../../res/set.config"));
        // Only the first connString element is changed, to point at the database in the subfolder.
        set.Descendants("connString").First().SetAttributeValue("string", before);
        set.Save(Path.Combine(dir, "set.config"));
        // With UseShellExecute false, program is the mono process itself, so Kill below ends the
        // program.
        var program = Process.Start(new ProcessStartInfo("mono", "MasterBus.exe") { WorkingDirectory = dir, UseShellExecute = false });
        try
        {
            // WaitForExit returns false while the program is still running after 8 s; true means
            // it exited during startup.
            Assert.False(program.WaitForExit(8000), "the program ended at its start");
            // The program rewrote connString to the IBus.dll in its own folder.
            Assert.Equal(Path.Combine(dir, "IBus.dll"), XElement.Load(Path.Combine(dir, "set.config")).Descendants("connString").First().Attribute("string").Value);
        }
        finally { if (!program.HasExited) program.Kill(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void OfflineLoginRefusesAWrongCasePasswordAndAnAccountWithNoStoredGarden()
    {
        StandInHost.Ensure();
        int port = ServerDown();
        try
        {
            RecentLogin.Set("yz", "Abc123", false);   // remembered at an earlier login
            // abc123 differs from the stored Abc123 only in case, and it is refused.
            Assert.Equal("用户名或密码错误。", OfflineLoginRefused("abc123"));
            AppConfig.DefaultDbSettings["GID_yz"] = "";   // its garden was never synced here
            // The right password with an empty GID_yz is refused with a different message.
            Assert.Equal("请检查计算机是否正确连接到互联网。", OfflineLoginRefused("Abc123"));
        }
        finally
        {
            // These restore the port, the recent login and the garden ID that the other tests log
            // in with.
            ReqHelper.ServerTHHPPort = port;
            RecentLogin.Set("yz", "123456", false);
            AppConfig.DefaultDbSettings["GID_yz"] = "1";
        }
    }

    [Fact]
    public void SyncOfAGardenTheServerDoesNotKnowReportsFailure()
    {
        StandInHost.Ensure();
        // Garden 99 is expected to fail; finally sets the current garden back to 1 whether or not
        // the assert passes.
        try { Assert.False(DataLoader.SyncData(99, () => { }, t => { })); }
        finally { GardenInfo.InitCurrent(1); }
    }

    /// <summary>Points the program at a closed port and returns the stand-in's.</summary>
    static int ServerDown()
    {
        int port = ReqHelper.ServerTHHPPort;
        // Port 0 lets the system choose a free loopback port; once the listener stops, nothing
        // listens on it, so connections there are refused.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        ReqHelper.ServerTHHPPort = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        // The previous port is returned so the caller can restore it in finally.
        return port;
    }

    /// <summary>Logs in as yz with pwd; returns the message WinLoad shows (its dialog is closed after 20 s).</summary>
    static string OfflineLoginRefused(string pwd)
    {
        string shown = null;
        bool done = false;
        var end = DateTime.Now.AddSeconds(20);
        // The first timer reads and dismisses the refusal message while it is shown.
        StartDriver.Later(() =>
        {
            var box = Application.OpenForms.OfType<MsgBox>().First();
            shown = StartDriver.Find(box, "labMsg").Text;
            StartDriver.Click(box, "btnOK");
        }, () => Application.OpenForms.OfType<MsgBox>().Any());
        // The second timer closes any open WinLoad once 20 s have passed; if the login returns
        // first, done is true, the act does nothing and the timer just stops.
        StartDriver.Later(() => { if (!done) Application.OpenForms.OfType<WinLoad>().ToList().ForEach(f => f.Close()); }, () => done || DateTime.Now > end);
        // Close after the click ends the dialog whether or not the login went on.
        var result = StartDriver.ShowLogin(l => { StartDriver.Fill(l, "yz", pwd, true); StartDriver.Click(l, "btnLogin"); l.Close(); });
        done = true;
        Assert.NotEqual(DialogResult.OK, result);
        return shown;
    }

    [Fact]
    public void ContactSetSavesAProxySettingIntoSetConfig()
    {
        StandInHost.Ensure();
        try
        {
            // SaveProxy drives FrmContactSet and its btnOK, which is what writes the setting.
            SaveProxy("radHTTP", "127.0.0.1", "3128");

            // This is the set.config that LoadSetConfigAttribute loads from the test base
            // directory.
            var proxy = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "set.config")).Descendants("ProxySettings").Single();
            Assert.Equal("HTTP", (string)proxy.Attribute("proxy"));
            Assert.Equal("127.0.0.1", proxy.Elements().Single(e => (string)e.Attribute("key") == "host").Attribute("value").Value);
            Assert.Equal("3128", proxy.Elements().Single(e => (string)e.Attribute("key") == "port").Attribute("value").Value);
        }
        finally { SaveProxy("radNoProxy", "", ""); }
    }

    [Fact]
    public void ContactSetTestButtonReachesTheStandInThroughTinyproxy()
    {
        StandInHost.Ensure();
        // A free port is found as in ServerDown; tinyproxy is expected to bind it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string conf = Path.Combine(StandInHost.Work, "tinyproxy.conf");
        // ConnectPort limits CONNECT to the port of the server that ReqHelper uses.
        File.WriteAllLines(conf, new[] { "Port " + port, "Listen 127.0.0.1", "Allow 127.0.0.1", "ConnectPort " + ReqHelper.ServerTHHPPort });
        var ready = new ManualResetEventSlim();
        // -d keeps tinyproxy in the foreground, so Kill in finally stops it.
        var proxy = new Process { StartInfo = new ProcessStartInfo("tinyproxy", "-d -c \"" + conf + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
        // Readiness is taken from the first stdout line containing "Accepting connections".
        proxy.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("Accepting connections")) ready.Set(); };
        proxy.Start();
        proxy.BeginOutputReadLine();
        // Both redirected streams are read asynchronously, so neither pipe can fill up and block
        // tinyproxy.
        proxy.BeginErrorReadLine();
        try
        {
            Assert.True(ready.Wait(10000), "tinyproxy did not start");
            string shown = null;
            StartDriver.ShowLogin(l =>
            {
                // This waits for FrmContactSet, which the btnSet click below opens modally; inside
                // that form's loop it fills in the proxy and clicks btnTest.
                StartDriver.Later(() =>
                {
                    var set = Application.OpenForms.OfType<FrmContactSet>().First();
                    ((RadioButton)StartDriver.Find(set, "radHTTP")).Checked = true;
                    StartDriver.Find(set, "txtHost").Text = "127.0.0.1";
                    StartDriver.Find(set, "txtPort").Text = port.ToString();
                    // This is registered before btnTest is clicked, so it is already polling when
                    // the MsgBox opens.
                    StartDriver.Later(() =>
                    {
                        var box = Application.OpenForms.OfType<MsgBox>().First();
                        shown = StartDriver.Find(box, "labMsg").Text;
                        StartDriver.Click(box, "btnOK");
                        // btnCancel is clicked only once btnTest is enabled again.
                        StartDriver.Later(() => StartDriver.Click(set, "btnCancel"), () => StartDriver.Find(set, "btnTest").Enabled);
                    }, () => Application.OpenForms.OfType<MsgBox>().Any());
                    StartDriver.Click(set, "btnTest");
                }, () => Application.OpenForms.OfType<FrmContactSet>().Any(f => f.Visible));
                // This returns only after FrmContactSet has closed; Close then ends the login
                // dialog, whose result is not checked.
                StartDriver.Click(l, "btnSet");
                l.Close();
            });
            Assert.Equal("代理服务器可用！", shown);
        }
        finally { proxy.Kill(); proxy.WaitForExit(); }
    }

    static void SaveProxy(string radio, string host, string port)
    {
        using (var set = new FrmContactSet())
        {
            // Show creates and shows the form, so its controls can be found and clicked without a
            // modal loop; using disposes it after btnOK.
            set.Show();
            ((RadioButton)StartDriver.Find(set, radio)).Checked = true;
            StartDriver.Find(set, "txtHost").Text = host;
            StartDriver.Find(set, "txtPort").Text = port;
            StartDriver.Click(set, "btnOK");
        }
    }
}
