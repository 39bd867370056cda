// Messages: 园内消息 (UISchMsg) and 我的消息 (UIMailSender) against the stand-in's <messages> and <tags>, logged in as yz.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Bus.Core;
using Bus.Tools;
using MasterBus;
using MasterBus.SubUI;
using Simple.Forms;
using Xunit;

[Collection("StandIn")]
public class MessagesTests
{
    public MessagesTests()
    {
        StandInHost.Ensure();
        NetWatcher.Initialization();
        if (GardenInfo.Current != null) return;
        // as WinLoad (and CoreMailTests): log in, sync, wait for the background record sync
        var res = ReqHelper.Get("UserCore.UserService:GMasterLogin", "yz", "123456");
        ReqHelper.SessionCode = res.ReceiveText().Split('|')[0];
        res.Dispose();
        var done = new System.Threading.ManualResetEventSlim();
        Action completed = done.Set;
        DataLoader.RecordUpdateCompleted += completed;
        DataLoader.SyncData(1, () => { }, s => { });
        done.Wait(60000);
        DataLoader.RecordUpdateCompleted -= completed;
    }

    static T Get<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Call(object o, string name, params object[] args)
    {
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    static void Activate(Control ui, ILListItem item)
    {
        var e = new ILListItemEventArgs();
        typeof(ILListItemEventArgs).GetMethod("SetItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(e, new object[] { item });
        Call(ui, "listData_ItemActive", null, e);
    }

    /// <summary>Runs act; the dialog it opens is read (texts of all its controls) and closed.</summary>
    static string Dialog(Action act)
    {
        string texts = null;
        Func<Control, IEnumerable<Control>> all = null;
        all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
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
        var f = new Form { ClientSize = new Size(1000, 620) };
        f.Controls.Add(ui);
        f.Show();
        return f;
    }

    static XElement StoredMsg(string title)
    {
        return XDocument.Load(Path.Combine(StandInHost.Work, "data.xml")).Descendants("msg").FirstOrDefault(m => (string)m.Attribute("title") == title);
    }

    static ILListItem Item(ILList list, int id)
    {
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
            Assert.Subset(new HashSet<string>(list.Items.Select(i => i.Text)), new HashSet<string> { "[园内通知]元旦放假通知", "[园长消息]亲子运动会" });

            var shown = Dialog(() => Activate(ui, Item(list, 2)));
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
            Assert.All(list.Items, i => Assert.Equal(MessageState.Inbox, ((BusMail)i.Tag).State & MessageState.Inbox));
            Assert.Equal("未读", Item(list, 3).SubItems[1].Text);

            Dialog(() => Activate(ui, Item(list, 3)));
            Assert.Equal("已读", Item(list, 3).SubItems[1].Text);
            Assert.Equal("8", (string)StoredMsg("小一班本周情况").Element("r").Attribute("stus"));

            Item(list, 3).Selected = true;
            var tags = Get<ContextMenuStrip>(ui, "cmsTag");
            Call(ui, "btnTag_Click", null, EventArgs.Empty);
            Call(ui, "cmsTag_ItemClicked", tags, new ToolStripItemClickedEventArgs(tags.Items.Cast<ToolStripItem>().First(i => i.Text == "重要")));
            tags.Close();
            Assert.Equal("重要", Item(list, 3).SubItems[2].Text);

            Item(list, 3).Selected = true;
            Call(ui, "btnDelete_Click", null, EventArgs.Empty);
            Assert.Null(Item(list, 3));
            BusMail.Receive();
            Call(ui, "ListMails");
            Assert.Null(Item(list, 3));
        }
    }
}
