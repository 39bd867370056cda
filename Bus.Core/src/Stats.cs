/*
 * Fetches login and upload statistics for the whole current garden over the shared channel, stores
 * them locally, and reads them back for display. Each Sync method queues a delete of the garden's
 * old rows ahead of the new REPLACE rows in one LocalData batch, so stats for children or teachers
 * missing from the reply disappear. Because Request runs before Run, a nonzero server code throws
 * and leaves the old rows in place. Login stats are then cached per class in memory, while
 * FileStat reads the database on every Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Simple;
using Simple.DB;
using Bus.Tools;

namespace Bus.Core
{
    /// <summary>
    /// 家长登录统计（按孩子）
    /// </summary>
    public class LoginInfo
    {
        /// <summary>
        /// Maps class ID to a dictionary of child ID to stats. Every read and write of it locks on
        /// this dictionary.
        /// </summary>
        static Dictionary<int, Dictionary<int, LoginInfo>> s_classes = new Dictionary<int, Dictionary<int, LoginInfo>>();

        public int CountTerm { get; private set; }
        public int CountIn30Day { get; private set; }
        public int CountIn7Day { get; private set; }
        /// <summary>
        /// 最后登录的IP，本学期未登录时为空
        /// </summary>
        public string LastIP { get; private set; } = string.Empty;
        public DateTime LastLoginTime { get; private set; }

        /// <summary>
        /// 取当前园全部孩子的登录统计存入本地库（共享通道）。应答：&lt;stats&gt;&lt;c id cid term d30 d7 ip last/&gt;…&lt;/stats&gt;
        /// </summary>
        public static void SyncLoginInfo()
        {
            int gid = GardenInfo.Current.ID;
            // Clears rows for every class of this garden, including disabled ones, before the
            // reply's rows are added.
            var batch = new LocalData().Add("DELETE FROM LoginStat WHERE CID IN (SELECT ID FROM Classes WHERE GID={0})", gid);
            foreach (var c in Stats.Request("UserCore.DataInfoService:GetLoginStats", gid).Elements("c"))
                batch.Add("REPLACE INTO LoginStat (ChildID, CID, CountTerm, CountIn30Day, CountIn7Day, LastIP, LastLoginTime) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
                    c.Attr("id"), c.Attr("cid"), c.Attr("term"), c.Attr("d30"), c.Attr("d7"), c.Attr("ip"), c.Attr("last"));
            batch.Run();
        }

        /// <summary>
        /// 从本地库载入班级的登录统计
        /// </summary>
        public static void LoadLoginInfos(int classId)
        {
            List<object[]> rows;
            // The query runs outside the lock, so the database read does not hold up Get callers;
            // only the swap into s_classes is locked.
            using (var db = new SQLiter())
                rows = db.GetArray("SELECT ChildID, CountTerm, CountIn30Day, CountIn7Day, LastIP, LastLoginTime FROM LoginStat WHERE CID=@p0", new Dictionary<string, object> { { "@p0", classId } });
            lock (s_classes)
                s_classes[classId] = rows.ToDictionary(r => r[0].ToInt32(), r => new LoginInfo
                {
                    CountTerm = r[1].ToInt32(),
                    CountIn30Day = r[2].ToInt32(),
                    CountIn7Day = r[3].ToInt32(),
                    LastIP = r[4].ToStringOrDefault(),
                    LastLoginTime = r[5].ToDateTime()
                });
        }

        public static void UnloadLoginfos(int classId)
        {
            lock (s_classes)
                s_classes.Remove(classId);
        }

        /// <summary>
        /// 取孩子的登录统计；没有载入或没有记录时为全0的统计
        /// </summary>
        public static LoginInfo Get(int classId, int childId)
        {
            Dictionary<int, LoginInfo> dict;
            LoginInfo li;
            lock (s_classes)
                if (s_classes.TryGetValue(classId, out dict) && dict.TryGetValue(childId, out li))
                    return li;
            // A fresh object with zero counts and an empty LastIP. Callers cannot tell whether the
            // class was not loaded or the child had no row.
            return new LoginInfo();
        }
    }

    /// <summary>
    /// 老师上传文件统计（按老师）
    /// </summary>
    public class FileStat
    {
        public int CountTerm { get; private set; }
        public int CountIn30Day { get; private set; }
        public int CountIn7Day { get; private set; }
        /// <summary>
        /// 最后上传时间，没有上传时为 DateTime.MinValue
        /// </summary>
        public DateTime LastTime { get; private set; }

        /// <summary>
        /// 取当前园老师的上传统计存入本地库（共享通道）。应答：&lt;stats&gt;&lt;u id term d30 d7 last/&gt;…&lt;/stats&gt;
        /// </summary>
        public static void SyncFileStats()
        {
            int gid = GardenInfo.Current.ID;
            // Deletes by SchID, so only this garden's teacher rows are cleared.
            var batch = new LocalData().Add("DELETE FROM FileStat WHERE SchID={0}", gid);
            foreach (var u in Stats.Request("UserCore.DataInfoService:GetFileStats", gid).Elements("u"))
                batch.Add("REPLACE INTO FileStat (UserID, SchID, CountTerm, CountIn30Day, CountIn7Day, LastTime) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                    u.Attr("id"), gid, u.Attr("term"), u.Attr("d30"), u.Attr("d7"), u.Attr("last"));
            batch.Run();
        }

        /// <summary>
        /// 取老师的上传统计；没有记录时为全0的统计
        /// </summary>
        public static FileStat Get(int userId)
        {
            object[] r;
            using (var db = new SQLiter())
                r = db.GetRow("SELECT CountTerm, CountIn30Day, CountIn7Day, LastTime FROM FileStat WHERE UserID=@p0", new Dictionary<string, object> { { "@p0", userId } });
            // An empty row array means no match and yields a FileStat with zero counts.
            return r.Length < 1 ? new FileStat() : new FileStat
            {
                CountTerm = r[0].ToInt32(),
                CountIn30Day = r[1].ToInt32(),
                CountIn7Day = r[2].ToInt32(),
                LastTime = r[3].ToDateTime()
            };
        }
    }

    static class Stats
    {
        /// <summary>
        /// 通过共享通道请求园的统计，应答码非0时抛出异常
        /// </summary>
        internal static XElement Request(string method, int gid)
        {
            var res = ReqHelper.GetByShare(method, gid);
            // The reply text is read before the code is checked, so the server's message can go
            // into the exception.
            string text = res.ReceiveText();
            if (!res.ResponseCode.Equals(0))
                throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, text));
            return XElement.Parse(text);
        }
    }
}
