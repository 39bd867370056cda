// Bus.Core sync: DataLoader.SyncData against the stand-in fills the local database (garden, classes, terms, teachers,
// children, login and upload statistics, SMS counts, child record values, a template changed on the server); the offline
// login path loads it back.
using System;
using System.Linq;
using System.Threading;
using Bus.Core;
using Bus.Tools;
using MasterBus;
using Xunit;

[Collection("StandIn")]
public class CoreSyncTests
{
    [Fact]
    public void SyncFillsTheGardenAndOfflineInitReadsItBack()
    {
        StandInHost.Ensure();
        var res = ReqHelper.Get("UserCore.UserService:GMasterLogin", "yz", "123456");
        ReqHelper.SessionCode = res.ReceiveText().Split('|')[0];
        res.Dispose();
        var done = new ManualResetEventSlim();
        Action completed = done.Set;
        DataLoader.RecordUpdateCompleted += completed;
        try
        {
            DataLoader.SyncData(1, () => { }, s => { });

            var c1 = GardenInfo.Current[1];
            Assert.Equal(4, GardenInfo.Current.Classes.Length);
            Assert.Equal("小一班", c1.CurrentTerm.ClassName);
            Assert.Equal(1, c1.CurrentTerm.ModelID);
            Assert.Equal(new[] { "李老师", "赵老师" }, c1.Teachers.Select(t => t.GetDisplayName()));
            Assert.Equal(4, c1.CurrentTerm.Children.Count);
            Assert.Equal("Face/2.png", ChildInfo.GetChild(1002).HeadPic);
            Assert.Equal(PersonSex.Girl, ChildInfo.GetChild(1002).Sex);
            Assert.Equal("王园长", UserInfo.Current.GetDisplayName());
            Assert.Equal(1000, GardenInfo.Current.TermInfo.MaxSms);
            Assert.Equal(3, FileStat.Get(11).CountTerm);
            LoginInfo.LoadLoginInfos(1);
            Assert.Equal(3, LoginInfo.Get(1, 1001).CountTerm);
            Assert.Equal("10.0.0.22", LoginInfo.Get(1, 1001).LastIP);
            Assert.Equal(1, LoginInfo.Get(1, 1002).CountTerm);   // the other login was before the term
            Assert.Equal(string.Empty, LoginInfo.Get(1, 1003).LastIP);   // never logged in
            // record values come in the background, after the templates
            Assert.True(done.Wait(60000), "record sync did not complete");
            Assert.NotEqual(XDate.MinValue, RecordValue.LastChange(1005, 2, 1));
        }
        finally { DataLoader.RecordUpdateCompleted -= completed; }

        // a template changed on the server after the local copy: its pages come again and refill the stored ones in order
        using (var db = new Simple.DB.SQLiter())
            db.ExeSql("UPDATE Model SET Change='2026-01-01T00:00:00' WHERE ID=1;");
        var model = new RecordModel(1, GardenInfo.Current[1].CurrentTerm);
        model.SyncModelInfo();
        Assert.Equal(new[] { "family:1", "health:2", "growth:3" }, model.Pages.Select(p => p.Name + ":" + p.Sort));

        // offline login (WinLoad): from the local database only
        GardenInfo.InitCurrent(1);
        UserInfo.InitCurrent("YZ", "123456");
        Assert.Equal(1, UserInfo.Current.ID);
        Assert.Equal(new[] { 1008, 1009, 1010 }, GardenInfo.Current[3].CurrentTerm.Children.Select(c => c.ID));
    }
}
