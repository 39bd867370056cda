// The main window (its five views and side panels) and its usage and record views (issue 9), after a login through WinLogin/WinLoad against the stand-in.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AxShockwaveFlashObjects;
using Bus.Core;
using Bus.Max;
using Bus.Tools;
using MasterBus;
using MasterBus.SubUI;
using Simple.Forms;
using Xunit;

[Collection("StandIn")]
public class ViewsTests
{
    /// <summary>Shows the view with its side panel as WinMain does.</summary>
    static Form Host(Control view)
    {
        // The 1012 by 590 client area holds the view from the left edge and the side panel from x
        // 844. The Pump condition never becomes true, so it runs the message loop for its whole
        // 300 limit, giving both controls time to lay out and paint before the test reads them.
        var f = new Form { ClientSize = new Size(1012, 590) };
        view.Location = Point.Empty;
        f.Controls.Add(view);
        // The cast throws for a view that does not implement IMaxChild. A null RightArea fails on
        // the next line, so Host only suits views that have a side panel.
        var right = ((IMaxChild)view).RightArea;
        right.Location = new Point(844, 0);
        f.Controls.Add(right);
        f.Show();
        StartDriver.Pump(() => false, 300);
        return f;
    }

    static ILListItem[] Items(Control view)
    {
        // The list control is found by its name listData. Cast throws if it holds anything other
        // than ILListItem.
        return ((ILList)StartDriver.Find(view, "listData")).Items.Cast<ILListItem>().ToArray();
    }

    static string[] Row(ILListItem item)
    {
        // Index 0 is the item text and each later index is the next sub-item, so Row(item)[4] is
        // the fifth column.
        return new[] { item.Text }.Concat(item.SubItems.Cast<ILSubItem>().Select(s => s.Text)).ToArray();
    }

    [Fact]
    public void MainWindowOpensEachViewOnceWithItsSidePanel()
    {
        StandInHost.Ensure();
        // WinMain's constructor shows WinLogin; log in through it and wait for the background record sync.
        var done = new ManualResetEventSlim();
        // The handler is kept in a local so the finally block removes exactly the one that was
        // added.
        Action completed = done.Set;
        DataLoader.RecordUpdateCompleted += completed;
        // The login is scheduled before WinMain is built, because the constructor shows WinLogin.
        // The action runs once a visible WinLogin exists.
        StartDriver.Later(() =>
        {
            var login = Application.OpenForms.OfType<WinLogin>().Single();
            StartDriver.Fill(login, "yz", "123456", true);
            StartDriver.Click(login, "btnLogin");
        }, () => Application.OpenForms.OfType<WinLogin>().Any(l => l.Visible));
        WinMain main;
        try
        {
            main = new WinMain();
            // Fails after 60000 ms if RecordUpdateCompleted never fired during construction.
            Assert.True(done.Wait(60000), "record sync did not complete");
        }
        finally { DataLoader.RecordUpdateCompleted -= completed; }

        using (main)
        {
            main.Show();
            var split = (SplitPanel)StartDriver.Find(main, "pnlMain");
            // Single also asserts that Panel1 holds exactly one view at startup.
            var first = split.Panel1.Controls.Cast<Control>().Single();
            Assert.IsType<UIUserCount>(first);
            // Slot 0 is seeded with the startup view, so the first btnUCount click must bring back
            // that same instance rather than a new one.
            var seen = new[] { first, null, null, null, null };
            var navs = new[] { "btnUCount", "btnTCount", "btnRCount", "btnMCount", "btnMsg" };
            var types = new[] { typeof(UIUserCount), typeof(UITeachCount), typeof(UIRecordCount), typeof(UISchMsg), typeof(UIMailSender) };
            // The first round records the instance shown for each button, and the second round
            // checks that each click reuses it.
            for (int round = 0; round < 2; round++)
                for (int i = 0; i < navs.Length; i++)
                {
                    StartDriver.Click(main, navs[i]);
                    var view = split.Panel1.Controls.Cast<Control>().Single();
                    Assert.IsType(types[i], view);
                    // On first sight the ?? stores the view and compares it with itself.
                    // Afterwards it must be the stored instance.
                    Assert.Same(seen[i] ?? (seen[i] = view), view);
                    var right = ((IMaxChild)view).RightArea;
                    // UISchMsg has no side panel: WinMain then hides Panel2.
                    Assert.Equal(right == null ? new Control[0] : new[] { right }, split.Panel2.Controls.Cast<Control>());
                    Assert.Equal(right != null, split.Panel2.Visible);
                    Assert.True(right == null || right.Visible);
                }
        }
    }

    [Fact]
    public void UserCountListsEachChildsLoginsAndFetchesTheAvatars()
    {
        StartDriver.LoginOnline();
        // The saved avatar files are deleted first, so the File.Exists checks below prove that the
        // view downloaded them again.
        var faces = GardenInfo.Current[1].CurrentTerm.Children.Select(c => c.HeadPic.GetImageUrlSavePath()).ToArray();
        foreach (var f in faces) File.Delete(f);

        var view = new UIUserCount();
        using (Host(view))
        {
            var items = Items(view);
            // Columns 0 and 1 are the child's name and login count. Column 4 holds the last login,
            // or a fixed text for a child with no logins.
            Assert.Equal(new[] { "张小明", "3" }, Row(items[0]).Take(2));
            Assert.Equal("2026-12-12 21:00", Row(items[0])[4]);
            Assert.Equal(new[] { "王浩", "0" }, Row(items[2]).Take(2));
            Assert.Equal("本学期尚未登录", Row(items[2])[4]);

            // The default pictures show until the download queue has fetched each avatar.
            var defaults = new[] { "DefBoy", "DefGirl", "DefBog" }.Select(Images.ReadRes).ToArray();
            // Pumps until no item still shows one of the three default images.
            StartDriver.Pump(() => items.All(i => !defaults.Contains(i.ItemImage)));
            Assert.All(faces, f => Assert.True(File.Exists(f)));
            Assert.All(items, i => Assert.DoesNotContain(i.ItemImage, defaults));
        }
    }

    [Fact]
    public void TeachCountListsEachTeachersUploadsPerClass()
    {
        StartDriver.LoginOnline();
        var view = new UITeachCount();
        using (Host(view))
        {
            Assert.Equal(new[] { new[] { "李老师", "3" }, new[] { "赵老师", "1" } }, Items(view).Select(i => Row(i).Take(2).ToArray()));
            Assert.Equal("2026-12-10 09:10", Row(Items(view)[0])[4]);

            ((UIClassList)view.RightArea).SetSelectedIndex(1);
            Assert.Equal(new[] { new[] { "陈老师", "1" }, new[] { "刘老师", "0" } }, Items(view).Select(i => Row(i).Take(2).ToArray()));
            Assert.Equal("本学期尚未上传", Row(Items(view)[1])[4]);
        }
    }

    [Fact]
    public void RecordCountShowsEachChildsCompletion()
    {
        StartDriver.LoginOnline();
        var view = new UIRecordCount();
        using (Host(view))
        {
            // Class 1's model has 4 teacher controls: 张小明 has filled 3, 李佳怡 1.
            var texts = Items(view).Select(i => i.Text).ToArray();
            // Completion is filled controls over the model's 4. For example, 3 of 4 gives 75% and
            // 1 of 4 gives 25%.
            Assert.Equal("张小明\r\n\r\n档案完成：75%", texts[0]);
            Assert.Equal("李佳怡\r\n\r\n档案完成：25%", texts[1]);
        }
    }

    [Fact]
    public void RecordViewWalksPagesAndChildrenWithThatChildsPageData()
    {
        StartDriver.LoginOnline();
        using (var win = new WinRecordView(GardenInfo.Current[1], ChildInfo.GetChild(1001)))
        {
            win.Show();
            var flash = (AxShockwaveFlash)StartDriver.Find(win, "flaRec");
            // Waits for the first page-data call. The next line checks that the model XML was sent
            // into the movie before any page data.
            StartDriver.Pump(() => flash.Calls.Any(c => c.Contains("SetPageData")));
            Assert.Contains("SetModelXml", flash.Calls[0]);
            Assert.Equal(new[] { "1", "爸爸妈妈和我" }, LastPage(flash));   // 张小明, page 1

            // The S buttons step between children and keep the page. The P buttons step between
            // pages and keep the child.
            StartDriver.Click(win, "btnSNext");
            Assert.Equal(new[] { "1", "4" }, LastPage(flash));   // 李佳怡, page 1
            StartDriver.Click(win, "btnPNext");
            // Null comes from FirstOrDefault when the page element has no i children.
            Assert.Equal(new[] { "2", null }, LastPage(flash));  // 李佳怡 has nothing on page 2
            StartDriver.Click(win, "btnSPrev");
            Assert.Equal(new[] { "2", "102cm" }, LastPage(flash));   // 张小明, page 2
        }
    }

    /// <summary>Page id and first value of the last page data sent into the movie.</summary>
    static string[] LastPage(AxShockwaveFlash flash)
    {
        // Each recorded call is an XML invoke string whose name attribute is the function called.
        var call = XElement.Parse(flash.Calls.Last());
        Assert.Equal("SetPageData", (string)call.Attribute("name"));
        // The first string argument carries the page XML as text, so it is parsed a second time.
        var page = XElement.Parse(call.Element("arguments").Element("string").Value);
        // Casting a missing attribute to string yields null instead of throwing.
        return new[] { (string)page.Attribute("id"), (string)page.Elements("i").Select(i => i.Attribute("v")).FirstOrDefault() };
    }
}
