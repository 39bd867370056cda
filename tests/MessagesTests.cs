// Messages: 园内消息 (UISchMsg) and 我的消息 (UIMailSender) against the stand-in's <messages> and <tags>, logged in as yz.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Bus.Core;
using Bus.Tools;
using MasterBus;
using MasterBus.SubUI;
using Simple;
using Simple.DB;
using Simple.Forms;
using Xunit;

/// <summary>
/// The "StandIn" collection runs these tests one after another with other classes in that
/// collection, so they don't use the shared server process and the static session at the same time.
/// </summary>
[Collection("StandIn")]
public class MessagesTests
{
    public MessagesTests()
    {
        StandInHost.Ensure();
        NetWatcher.Initialization();
        // Login and sync are skipped once GardenInfo.Current is set, so only the first test
        // instance in the process waits for them.
        if (GardenInfo.Current != null) return;
        // as WinLoad (and CoreMailTests): log in, sync, wait for the background record sync
        var res = ReqHelper.Get("UserCore.UserService:GMasterLogin", "yz", "123456");
        // The text before the first '|' of the login reply is the session code that later requests
        // carry.
        ReqHelper.SessionCode = res.ReceiveText().Split('|')[0];
        res.Dispose();
        // The event handler is subscribed before SyncData starts, so a completion raised early is
        // not missed; the wait ends on that completion or after 60 000 ms.
        var done = new System.Threading.ManualResetEventSlim();
        Action completed = done.Set;
        DataLoader.RecordUpdateCompleted += completed;
        DataLoader.SyncData(1, () => { }, s => { });
        done.Wait(60000);
        // Unsubscribing keeps later syncs from calling Set on this event.
        DataLoader.RecordUpdateCompleted -= completed;
    }

    static T Get<T>(object o, string name)
    {
        // If the field name is misspelled, GetField returns null and GetValue throws a
        // NullReferenceException.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Call(object o, string name, params object[] args)
    {
        // An exception thrown by the private method reaches the test wrapped in a
        // TargetInvocationException.
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static void Activate(Control ui, ILListItem item)
    {
        var e = new ILListItemEventArgs();
        // The item can only be set through the non-public SetItem, so the handler then receives
        // the row as a user activation would deliver it, with a null sender.
        typeof(ILListItemEventArgs).GetMethod("SetItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(e, new object[] { item });
        Call(ui, "listData_ItemActive", null, e);
    }

    /// <summary>Runs act; the dialog it opens is read (texts of all its controls) and closed.</summary>
    static string Dialog(Action act)
    {
        string texts = null;
        Func<Control, IEnumerable<Control>> all = null;
        // Flattens depth-first: a control, then each of its descendants, so the joined texts keep
        // neighbouring labels next to each other.
        all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
        // act blocks inside the dialog's modal loop, which still processes this timer. Each 300 ms
        // tick looks for the newest modal form. The first tick that finds one stops the timer,
        // records the texts and closes the form, so act can return. If no modal form opens, texts
        // stays null.
        var t = new Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
            if (f == null) return;
            t.Stop();
            texts = string.Join("|", all(f).Select(c => c.Text));
            f.Close();
        };
        t.Start();
        act();
        t.Dispose();
        return texts;
    }

    static Form Show(Control ui)
    {
        // A shown form creates the control's handles and runs its layout; disposing the returned
        // form also disposes the hosted control.
        var f = new Form { ClientSize = new Size(1000, 620) };
        f.Controls.Add(ui);
        f.Show();
        return f;
    }

    static XElement StoredMsg(string title)
    {
        // Reloads data.xml on every call, so it reflects what the server has just written; returns
        // null when no msg has that title.
        return XDocument.Load(Path.Combine(StandInHost.Work, "data.xml")).Descendants("msg").FirstOrDefault(m => (string)m.Attribute("title") == title);
    }

    static ILListItem Item(ILList list, int id)
    {
        // Returns null when no row's BusMail has that ID, which the deletion checks rely on.
        return list.Items.FirstOrDefault(i => ((BusMail)i.Tag).ID == id);
    }

    [Fact]
    public void GardenMessagesAreListedAndOneOpensWithItsAttachment()
    {
        var ui = new UISchMsg();
        using (Show(ui))
        {
            Get<DateTimePicker>(ui, "dtpStart").Value = new DateTime(2026, 12, 1);
            Get<DateTimePicker>(ui, "dtpEnd").Value = new DateTime(2026, 12, 31);
            Call(ui, "btnQuery_Click", null, EventArgs.Empty);
            var list = Get<ILList>(ui, "listData");
            // Subset rather than equality, so extra messages in the December range don't fail the
            // test.
            Assert.Subset(new HashSet<string>(list.Items.Select(i => i.Text)), new HashSet<string> { "[园内通知]元旦放假通知", "[园长消息]亲子运动会" });

            var shown = Dialog(() => Activate(ui, Item(list, 2)));
            // The surrounding '|' separators require the attachment name to be the whole text of
            // one control.
            Assert.Contains("|活动安排.txt|", shown);
            Assert.Contains("张小明,李佳怡", shown);
        }
    }

    [Fact]
    public void ReceivedMessagesAreReadTaggedAndDeleted()
    {
        var ui = new UIMailSender();
        using (Show(ui))
        {
            // 小一班本周情况 (id 3): CoreMailTests works on 中一班采购申请
            var list = Get<ILList>(ui, "listData");
            // The bitwise AND isolates the Inbox flag from any other state bits.
            Assert.All(list.Items, i => Assert.Equal(MessageState.Inbox, ((BusMail)i.Tag).State & MessageState.Inbox));
            Assert.Equal("未读", Item(list, 3).SubItems[1].Text);

            // Opening the mail must turn column 1 to read and make the server store a receipt,
            // seen here as stus="8" on the message's r element.
            Dialog(() => Activate(ui, Item(list, 3)));
            Assert.Equal("已读", Item(list, 3).SubItems[1].Text);
            Assert.Equal("8", (string)StoredMsg("小一班本周情况").Element("r").Attribute("stus"));

            Item(list, 3).Selected = true;
            var tags = Get<ContextMenuStrip>(ui, "cmsTag");
            Call(ui, "btnTag_Click", null, EventArgs.Empty);
            // The tag menu is closed afterwards because btnTag_Click may have shown it.
            Call(ui, "cmsTag_ItemClicked", tags, new ToolStripItemClickedEventArgs(tags.Items.Cast<ToolStripItem>().First(i => i.Text == "重要")));
            tags.Close();
            Assert.Equal("重要", Item(list, 3).SubItems[2].Text);

            Item(list, 3).Selected = true;
            // After the row disappears, receiving again and relisting shows that the deletion
            // reached the server and did not only change the list.
            Call(ui, "btnDelete_Click", null, EventArgs.Empty);
            Assert.Null(Item(list, 3));
            BusMail.Receive();
            Call(ui, "ListMails");
            Assert.Null(Item(list, 3));
        }
    }

    [Fact]
    public void MessageWithTwoAttachmentsIsSentToTwoParentsPickedAtTheSide()
    {
        var files = new[] { CoreMailTests.TempFile("体检.txt", "体检安排"), CoreMailTests.TempFile("场地.jpg", "场地照片") };
        var ui = new UIMailSender();
        using (var f = Show(ui))
        {
            // RightArea is a separate control; adding it to the form gives its parent list handles
            // and a layout.
            f.Controls.Add(ui.RightArea);
            StartDriver.Click(ui, "btnWrite");
            StartDriver.Find(ui, "txtTitle").Text = "体检通知";
            StartDriver.Find(ui, "txtBody").Text = "周五体检。";
            // Wrapping files in object[] passes the string array as the single argument; passed
            // alone, it would be taken as the params array and spread into two arguments.
            Call(ui, "AddFiles", new object[] { files });   // what btnAddFile does with the dialog's files
            var parents = ((ILList)StartDriver.Find(ui.RightArea, "listData")).Items;   // 小一班
            parents[2].Checked = parents[3].Checked = true;   // as a click on each tile
            Assert.Equal("王浩,赵欣", StartDriver.Find(ui, "txtSendTo").Text);
            StartDriver.Click(ui, "btnSend");
        }

        var stored = StoredMsg("体检通知");
        // Recipient ids are comma-joined in the order the parents were checked.
        Assert.Equal("1003,1004", (string)stored.Attribute("cids"));
        Assert.Equal("周五体检。", System.Net.WebUtility.HtmlDecode(stored.Element("body").Value));   // HTML, as WinMailShow shows it
        // The files attribute holds '?'-separated tokens; the display names must keep the order in
        // which the files were added.
        var sent = ((string)stored.Attribute("files")).Split('?').Select(t => new MailFile(t, true)).ToArray();
        Assert.Equal(new[] { "体检.txt", "场地.jpg" }, sent.Select(m => m.DisplayName));

        // the history opened again (as UISchMsg) shows it with its receipts
        BusMail.GetSchHistory(GardenInfo.Current.ID, XDate.Now.Date.AddMonths(-1), XDate.Now.Date.AddDays(1));
        // After the history reload, the local MsgRelat table must hold one row for each of the two
        // recipients.
        using (var db = new SQLiter())
            Assert.Equal(2, db.GetScalar("SELECT COUNT(1) FROM MsgRelat WHERE MsgID=@id", new Dictionary<string, object> { { "@id", (int)stored.Attribute("id") } }).ToInt32(0));
        // as WinMailShow opens an attachment
        var save = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // Builds the relative path the way the attachment is opened: MsgFile/, the URL-encoded
        // upper-case extension (".jpg" becomes ".JPG"), the first four characters of the stored
        // name, the stored name, and {$name=display name}.
        DownHelper.DownFile(string.Format("MsgFile/{0}/{1}/{2}{{$name={3}}}", TextEncoder.UrlEncode(Path.GetExtension(sent[1].FileNamae).ToUpper(), Encoding.UTF8),
            sent[1].FileNamae.Substring(0, 4), sent[1].FileNamae, sent[1].DisplayName), save, RemoteFileNameType.RelativeUri);
        Assert.Equal(File.ReadAllBytes(files[1]), File.ReadAllBytes(save));
    }
}
