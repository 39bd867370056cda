// Bus.Core records and mail against the stand-in and the local database: record template and child values, a page's
// teacher done count, received mail (count, tag, state, delete), a send stopped by a removed attachment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Bus.Core;
using Bus.Tools;
using MasterBus;
using Xunit;

[Collection("StandIn")]
public class CoreMailTests
{
    static readonly MessageType All = MessageType.SystemAnnounce | MessageType.UserMessage;

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. Once a login and
    /// sync have filled the static GardenInfo.Current, every later test skips them.
    /// </summary>
    public CoreMailTests()
    {
        StandInHost.Ensure();
        NetWatcher.Initialization();
        if (GardenInfo.Current != null) return;
        // as WinLoad: log in, sync, wait for the templates and record values
        var res = ReqHelper.Get("UserCore.UserService:GMasterLogin", "yz", "123456");
        ReqHelper.SessionCode = res.ReceiveText().Split('|')[0];
        res.Dispose();
        var done = new ManualResetEventSlim();
        Action completed = done.Set;
        // The handler is attached before SyncData starts, so a completion raised during the sync
        // is not missed. If Wait times out after 60 seconds, its result is ignored and the tests
        // go on with whatever was stored.
        DataLoader.RecordUpdateCompleted += completed;
        DataLoader.SyncData(1, () => { }, s => { });
        done.Wait(60000);
        DataLoader.RecordUpdateCompleted -= completed;
    }

    static XDocument StandInData() { return XDocument.Load(Path.Combine(StandInHost.Work, "data.xml")); }

    /// <summary>
    /// Each call gets its own new directory, so the same file name can be asked for twice. A Guid
    /// is appended to the text, so two files made with equal text still differ in content.
    /// </summary>
    internal static string TempFile(string name, string text)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text + Guid.NewGuid());
        return path;
    }

    [Fact]
    public void RecordTemplateLoadsAndAChildValueIsSavedAndSubmitted()
    {
        var term = GardenInfo.Current[1].CurrentTerm;
        var model = new RecordModel(1, term);   // stored by the sync (DataLoader.UpdateModel)
        Assert.Equal(new[] { "family", "health", "growth" }, model.Pages.Select(p => p.Name));

        // Page 2 is "growth". The value is set for child 1003 and saved with Update.
        model.Pages[2].Values[1003] = (RecordValue)"<page id=\"3\"><i id=\"1\" v=\"好\" /></page>";
        model.Pages[2].Values[1003].Update();

        var again = new RecordModel(1, term);
        again.LoadPageValue();
        Assert.Equal(1, again.GetTeacherDoneCount(1003));
        Assert.Contains(StandInData().Descendants("trace"), t => (string)t.Attribute("cid") == "1003" && (string)t.Attribute("oid") == "3");
    }

    [Fact]
    public void PageTeacherDoneCountReadsTheModelsTermAndSkipsUntypedControls()
    {
        // a stored template whose page has a control without a type beside a teacher's one
        var term = GardenInfo.Current[1].CurrentTerm;
        RecordModel.Update(XElement.Parse("<book id=\"91\" in=\"2026-09-01T08:00:00\"><rs><r oid=\"1\" pid=\"9\" sort=\"1\" stus=\"1\" /></rs>"
            + "<page id=\"9\" ename=\"note\"><i id=\"1\" /><i id=\"2\" type=\"2\" /></page></book>"));
        var page = new RecordModel(91, term).Pages[0];
        // the same child's value for this page in another term, where the teacher did nothing
        using (var db = new Simple.DB.SQLiter())
            db.ExeSql("REPLACE INTO RecordData (ChildID, CTID, MID, OID, Data) VALUES (1003, @t, 91, 1, '<page><i id=\"1\">a</i></page>')",
                new Dictionary<string, object> { { "@t", term.ID - 1 } });
        // Both controls are filled here, but only control 2 has a type, so the expected count is
        // 1.
        page.Values[1003] = (RecordValue)"<page id=\"9\"><i id=\"1\">a</i><i id=\"2\">好</i></page>";
        page.Values[1003].Update(false);
        Assert.Equal(1, page.GetTeacherDoneCount(1003));
    }

    [Fact]
    public void ReceivedMailIsCountedTaggedReadAndDeleted()
    {
        BusMail.Receive();
        var inbox = BusMail.GetMessages(-1, 0, All, MessageState.Inbox, DateTime.MinValue, DateTime.MinValue);
        // The list and the count are asked with the same filters, so they must agree.
        Assert.Equal(inbox.Count, BusMail.GetMessageCount(-1, 0, All, MessageState.Inbox, DateTime.MinValue, DateTime.MinValue));
        var mail = inbox.First(m => m.Title == "中一班采购申请");
        Assert.Equal(MessageState.Inbox | MessageState.Unread, mail.State);

        ReqHelper.OpenShareRequester();
        // The finally block closes the shared requester even when the tag sync throws.
        try { MailTag.SyncMailTag(); }
        finally { ReqHelper.CloseShareRequester(); }
        var tag = MailTag.GetMailTags().First(t => t.Tag == "待办");
        mail.TagID = tag.ID;
        mail.Update();
        Assert.Equal(1, BusMail.GetMessageCount(tag.ID, 0, All, MessageState.Inbox, DateTime.MinValue, DateTime.MinValue));

        mail.ChangeState(mail.State ^ MessageState.Unread);
        Assert.Equal("8", StandInData().Descendants("msg").First(m => (string)m.Attribute("id") == mail.ID.ToString())
            .Elements("r").Single(r => (string)r.Attribute("uid") == UserInfo.Current.ID.ToString()).Attribute("stus").Value);

        BusMail.Remove(mail);
        // Receiving again after the removal must not bring the mail back, so the inbox count is
        // one lower than at the start.
        BusMail.Receive();
        Assert.Equal(inbox.Count - 1, BusMail.GetMessageCount(-1, 0, All, MessageState.Inbox, DateTime.MinValue, DateTime.MinValue));
    }

    [Fact]
    public void SendingARemovedAttachmentStopsAndSendsNothing()
    {
        var mail = new BusMail { Type = BusMailTypes.园长消息, Title = "已删除的附件", SenderID = UserInfo.Current.ID, ChildIDString = "1003" };
        var file = TempFile("说明.txt", "说明");
        mail.AddFile(file);
        File.Delete(file);
        var ex = Assert.Throws<Exception>(() => mail.Send());
        Assert.Equal(string.Format("本地文件“{0}”不存在！", file), ex.Message);
        Assert.DoesNotContain(StandInData().Descendants("msg"), m => (string)m.Attribute("title") == mail.Title);
    }
}
