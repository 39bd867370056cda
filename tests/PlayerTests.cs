// Bus.PubUI: BMPlayer with its BMPlayerBar plays a clip made by ffmpeg through Util\mplayer.exe (the stubs/Util launcher of Debian's mplayer).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bus.PubUI;
using Bus.Tools;
using Xunit;

public class PlayerTests
{
    static void Pump(int ms)
    {
        for (var end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    static void WaitFor(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(15); !done(); Pump(100))
            Assert.True(DateTime.Now < end, "timed out");
    }

    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void BMPlayerPlaysPausesSeeksWithTheBarAndStops()
    {
        // Util\mplayer.exe beside the program: the launcher of stubs/Util running Debian's mplayer.
        Directory.CreateDirectory(Path.Combine(Pather.DomainPath, "Util"));
        File.Copy(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/Util/mplayer.exe")),
            Path.Combine(Pather.DomainPath, "Util/mplayer.exe"), true);
        var clip = Path.Combine(Path.GetTempPath(), "bmplayer-clip.avi");
        Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=size=160x120:rate=10 -f lavfi -i sine -t 30 -c:v mpeg4 -c:a mp2 -shortest " + clip).WaitForExit();

        var form = new Form { ClientSize = new Size(665, 511) };
        var player = new BMPlayer { AutoPlay = true, Dock = DockStyle.Fill };
        form.Controls.Add(player);
        form.Show();
        try
        {
            // a click on the bar's track while stopped seeks nothing, drops its time tip, and the slider follows the playback
            var bar = (BMPlayerBar)Field(player, "m_playbar");
            var track = Field(bar, "tbProc");
            var line = (Control)Field(track, "line");
            Action clickMiddle = () =>
            {
                Cursor.Position = line.PointToScreen(new Point(line.Width / 2, line.Height / 2));
                track.GetType().GetMethod("line_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(track, new object[] { line, EventArgs.Empty });
            };
            clickMiddle();
            Assert.False(((Form)Field(bar, "m_tipTime")).Visible);
            player.Play(clip);
            WaitFor(() => player.CheckStatus(PlayerStatus.Play) && player.Duration >= 29 && player.Position > 0.5);
            WaitFor(() => bar.Position >= 2);
            // the bar's volume (50) is on the player's command line
            Assert.Contains(Directory.GetDirectories("/proc").Select(d => { try { return File.ReadAllText(d + "/cmdline"); } catch { return ""; } }),
                c => c.Contains(clip) && c.Contains("\0-volume\0" + "50\0"));

            player.Pause();
            Assert.True(player.CheckStatus(PlayerStatus.Pause));
            player.RefreshPos();
            Pump(500);
            var paused = player.Position;
            Pump(1000);
            player.RefreshPos();
            Pump(500);
            Assert.InRange(player.Position, paused - 0.3, paused + 0.3);

            // Play while paused stops the paused file first (its length is dropped), then plays it again
            player.Play();
            Assert.Equal(0, player.Duration);
            WaitFor(() => player.CheckStatus(PlayerStatus.Play) && player.Duration >= 29 && player.Position > 0.5);

            // a click in the middle of the bar's track seeks the player there
            clickMiddle();
            Assert.InRange(bar.Position, 12, 16);
            WaitFor(() => { player.RefreshPos(); return Math.Abs(player.Position - bar.Position) < 1.5; });

            player.Stop();
            WaitFor(() => player.CheckStatus(PlayerStatus.Stop));
        }
        finally
        {
            form.Dispose();
        }
    }
}
