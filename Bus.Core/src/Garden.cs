/*
 * Loads the logged-in garden from the local database into an in-memory snapshot of enabled
 * classes, their current terms, teachers and children, and writes server sync replies back into
 * that database. GardenInfo.InitCurrent must run before UserInfo.InitCurrent and
 * ChildInfo.GetChild, because both read GardenInfo.Current. Most entities pair LastChange, which
 * reads the newest stored Change time for a garden, with Upgrade, which turns an XML reply into
 * REPLACE statements. Every write goes through LocalData, which gathers statements with numbered
 * parameters and sends them in one ExeSql call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Simple;
using Simple.Collection;
using Simple.DB;
using Bus.Tools;

namespace Bus.Core
{
    #region 园

    /// <summary>
    /// 当前登录的园。班级、当前学期、老师和孩子都从本地库载入（同步后与离线时相同）。
    /// </summary>
    public class GardenInfo
    {
        /// <summary>
        /// Set only by InitCurrent. It stays null until that runs, and each later call replaces the
        /// whole object instead of updating it.
        /// </summary>
        public static GardenInfo Current { get; private set; }

        public int ID { get; private set; }
        /// <summary>
        /// 启用的班级（Stus&amp;1=1），按ID排序
        /// </summary>
        public ClassInfo[] Classes { get; private set; }
        /// <summary>
        /// 本学期的短信账户，每次同步时由服务器取得
        /// </summary>
        public TermInfo TermInfo { get; private set; }

        /// <summary>
        /// 按班级ID取班级，没有时为 null
        /// </summary>
        public ClassInfo this[int classId]
        {
            // Linear search by ID over enabled classes only, so asking for a disabled or unknown
            // class ID returns null.
            get { return Classes.FirstOrDefault(c => c.ID == classId); }
        }

        /// <summary>
        /// 从本地库载入园为当前园
        /// </summary>
        public static void InitCurrent(int gardenId)
        {
            // The snapshot is built in a local and published to Current only at the end. Readers
            // never see a half-filled garden, and an exception while loading leaves the previous
            // Current in place.
            var g = new GardenInfo { ID = gardenId, TermInfo = new TermInfo() };
            // Subquery shared by three queries so relations, terms and children are limited to the
            // same enabled classes (bit 1 of Stus set) as the class list below.
            string cids = "(SELECT ID FROM Classes WHERE GID=@gid AND Stus&1=1)";
            var pars = new Dictionary<string, object> { { "@gid", gardenId } };
            using (var db = new SQLiter())
            {
                // Keyed by user ID so teacher links can be resolved. ToDictionary throws if two
                // rows share an ID.
                var users = db.GetArray("SELECT ID, uName, RealName FROM Users WHERE SchID=@gid", pars)
                    .Select(UserInfo.FromRow).ToDictionary(u => u.ID);
                var rels = db.GetArray("SELECT CID, UserID FROM TClassRelat WHERE CID IN " + cids, pars);
                // ORDER BY ID is what lets the later LastOrDefault pick the highest ID among a
                // class's enabled terms.
                var terms = db.GetArray("SELECT ID, CID, ModelID FROM ClassTerms WHERE Stus&1=1 AND CID IN " + cids + " ORDER BY ID", pars);
                // Children of all enabled classes are fetched at once and split per class in
                // memory.
                var childs = db.GetArray("SELECT ID, CID, Name, Sex, GMobile, HeadPic FROM Children WHERE CID IN " + cids + " ORDER BY ID", pars);
                // Every lookup inside this lambda uses rows already fetched, so mapping the
                // classes makes no further queries while db is open.
                g.Classes = db.GetArray("SELECT ID, tName FROM Classes WHERE GID=@gid AND Stus&1=1 ORDER BY ID", pars).Select(r =>
                {
                    int id = r[0].ToInt32();
                    var ci = new ClassInfo
                    {
                        ID = id,
                        Teachers = rels.Where(t => t[0].ToInt32() == id && users.ContainsKey(t[1].ToInt32())).Select(t => users[t[1].ToInt32()]).ToArray()
                    };
                    // 同一班级有多个启用的学期时取ID最大的
                    var term = terms.LastOrDefault(t => t[1].ToInt32() == id);
                    // A class without an enabled term keeps CurrentTerm null. Its children are
                    // then not loaded, and its name is not kept, because ClassName lives on the
                    // term.
                    if (term != null)
                        ci.CurrentTerm = new ClassTerm
                        {
                            ID = term[0].ToInt32(),
                            ModelID = term[2].ToInt32(),
                            ClassName = r[1].ToStringOrDefault(),
                            Children = new ReadOnlyList<ChildInfo>(childs.Where(c => c[1].ToInt32() == id).Select(c => new ChildInfo
                            {
                                ID = c[0].ToInt32(),
                                Name = c[2].ToStringOrDefault(),
                                Sex = (PersonSex)c[3].ToInt32(),
                                GMobile = c[4].ToStringOrDefault(),
                                HeadPic = c[5].ToStringOrDefault()
                            }))
                        };
                    return ci;
                }).ToArray();
            }
            Current = g;
        }

        public static DateTime LastChange(int gid)
        {
            // Reads only this garden's row. The result is XDate.MinValue when no row exists.
            return LocalData.Last("SELECT MAX(Change) FROM Garden WHERE ID={0}", gid);
        }

        /// <summary>
        /// 写入 SchoolUpdate 的应答：&lt;school id name time/&gt;
        /// </summary>
        public static void Upgrade(XElement reply)
        {
            // Attribute values are bound as parameters. REPLACE overwrites any row that conflicts
            // on a key, so repeated replies do not pile up rows.
            new LocalData().Add("REPLACE INTO Garden (ID, Name, Change) VALUES ({0}, {1}, {2})",
                reply.Attr("id"), reply.Attr("name"), reply.Attr("time")).Run();
        }
    }

    /// <summary>
    /// 园本学期的短信账户
    /// </summary>
    public class TermInfo
    {
        /// <summary>
        /// InitCurrent only creates an empty TermInfo, so all four counters read 0 unless code
        /// outside this method sets them.
        /// </summary>
        public int MaxSms { get; set; }
        public int SentSms { get; set; }
        public int MonthMaxSms { get; set; }
        public int MonthSentSms { get; set; }
    }

    /// <summary>
    /// 年级（只同步到本地库）
    /// </summary>
    public static class GradeInfo
    {
        public static DateTime LastChange(int gid)
        {
            // Newest Change over all grades of the garden.
            return LocalData.Last("SELECT MAX(Change) FROM Grades WHERE GID={0}", gid);
        }

        /// <summary>
        /// 写入 GradeUpdate 的应答：&lt;grades&gt;&lt;grade id name time/&gt;…&lt;/grades&gt;
        /// </summary>
        /// <param name="id">园ID</param>
        public static void Upgrade(int id, XElement reply)
        {
            // One batch for the whole reply. A reply with no grade elements adds nothing, and Run
            // then skips the database.
            var batch = new LocalData();
            foreach (var g in reply.Elements("grade"))
                batch.Add("REPLACE INTO Grades (ID, GID, Name, Change) VALUES ({0}, {1}, {2}, {3})", g.Attr("id"), id, g.Attr("name"), g.Attr("time"));
            batch.Run();
        }
    }

    #endregion

    #region 班级

    public class ClassInfo
    {
        public int ID { get; internal set; }
        /// <summary>
        /// 当前学期，班级没有启用的学期时为 null
        /// </summary>
        public ClassTerm CurrentTerm { get; internal set; }
        /// <summary>
        /// 班级的老师
        /// </summary>
        public IEnumerable<UserInfo> Teachers { get; internal set; }

        public static DateTime LastChange(int gid)
        {
            // Includes disabled classes, because this query does not test Stus.
            return LocalData.Last("SELECT MAX(Change) FROM Classes WHERE GID={0}", gid);
        }

        /// <summary>
        /// 写入 ClassUpdateEx 应答中的 &lt;class id gid name stus time&gt;（含 &lt;teacher id/&gt;）；班级未改变时没有该元素
        /// </summary>
        public static void Upgrade(int classId, XElement reply)
        {
            var c = reply.Element("class");
            // No class element means the class is unchanged, so its teacher links are left
            // untouched as well.
            if (c == null) return;
            // The delete is queued after the class row and before the inserts, so the links end up
            // exactly matching the reply. A class element with no teacher children clears them
            // all.
            var batch = new LocalData()
                .Add("REPLACE INTO Classes (ID, GID, tName, Stus, Change) VALUES ({0}, {1}, {2}, {3}, {4})", classId, c.Attr("gid"), c.Attr("name"), c.Attr("stus"), c.Attr("time"))
                .Add("DELETE FROM TClassRelat WHERE CID={0}", classId);
            foreach (var t in c.Elements("teacher"))
                batch.Add("INSERT INTO TClassRelat (CID, UserID) VALUES ({0}, {1})", classId, t.Attr("id"));
            batch.Run();
        }
    }

    /// <summary>
    /// 班级的学期
    /// </summary>
    public class ClassTerm
    {
        /// <summary>
        /// Filled once by LoadModel and then shared by every reader of RecordModel.
        /// </summary>
        RecordModel _model = null;

        public int ID { get; internal set; }
        public string ClassName { get; internal set; }
        /// <summary>
        /// 学期使用的档案模版ID，小于1为没有模版
        /// </summary>
        public int ModelID { get; internal set; }
        public ReadOnlyList<ChildInfo> Children { get; internal set; }

        /// <summary>
        /// 档案模版，没有模版时为 null；首次读取时从本地库载入
        /// </summary>
        public RecordModel RecordModel
        {
            get
            {
                // A ModelID of 0 or less never triggers a load, so the getter keeps returning
                // null. The null test here runs outside the lock, and LoadModel repeats it under
                // the lock.
                if (!ModelLoaded && ModelID > 0) LoadModel();
                return _model;
            }
        }

        /// <summary>
        /// Stays false for a term without a model, because only LoadModel assigns _model.
        /// </summary>
        public bool ModelLoaded { get { return _model != null; } }

        /// <summary>
        /// 从本地库载入档案模版（界面与后台同步线程都可能调用，只载入一次）
        /// </summary>
        public void LoadModel()
        {
            // Locks on the term itself and re-tests _model, so two threads calling at once create
            // only one RecordModel. Unlike the getter, this method does not check ModelID.
            lock (this)
                if (_model == null) _model = new RecordModel(ModelID, this);
        }

        /// <summary>
        /// 写入 ClassUpdateEx 应答中 &lt;class&gt; 下的 &lt;term id model stus/&gt;
        /// </summary>
        public static void Upgrade(XElement reply)
        {
            var batch = new LocalData();
            // Descendants finds term elements at any depth. Each one takes its class ID from its
            // direct parent's id, so a term must sit directly under its class element.
            foreach (var t in reply.Descendants("term"))
                batch.Add("REPLACE INTO ClassTerms (ID, CID, ModelID, Stus) VALUES ({0}, {1}, {2}, {3})", t.Attr("id"), t.Parent.Attr("id"), t.Attr("model"), t.Attr("stus"));
            batch.Run();
        }

        /// <summary>
        /// 写入 GetSchTrace 的应答：&lt;schtrace&gt;&lt;trace oid time&gt;页面值&lt;/trace&gt;…&lt;/schtrace&gt;。
        /// Intime 取服务器时间，作为下次同步的起点（RecordValue.LastChange）。
        /// </summary>
        public static void WriteChildValue(int childId, int termId, int modelId, XElement reply)
        {
            var batch = new LocalData();
            foreach (var t in reply.Elements("trace"))
            {
                // The first child element of a trace is the page. First() throws when a trace has
                // none, and because Run comes last, nothing from the reply is then written.
                var page = t.Elements().First();
                // Change records the local write time, while Intime keeps the server time from the
                // reply. Stus is read from the page element and defaults to 0 when absent.
                batch.Add("REPLACE INTO RecordData (ChildID, CTID, MID, OID, Data, Stus, Change, Intime) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                    childId, termId, modelId, t.Attr("oid"), page.Trim(), page.Attr("stus", 0), XDate.Now, t.Attr("time"));
            }
            batch.Run();
        }
    }

    #endregion

    #region 人员

    public enum PersonSex
    {
        /// <summary>
        /// The casts in InitCurrent pass any stored Sex number through unchanged, including numbers
        /// other than 1 and 2.
        /// </summary>
        Boy = 1,
        Girl = 2
    }

    public class ChildInfo
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        /// <summary>
        /// 家长手机
        /// </summary>
        public string GMobile { get; internal set; }
        /// <summary>
        /// 头像的服务器路径，如 Face/1.png
        /// </summary>
        public string HeadPic { get; internal set; }
        public PersonSex Sex { get; internal set; }
        /// <summary>
        /// Not filled by GardenInfo.InitCurrent; it stays null until some caller assigns it.
        /// </summary>
        public LoginInfo LoginInfo { get; set; }

        /// <summary>
        /// 在当前园各班的当前学期中找孩子，没有时为 null
        /// </summary>
        public static ChildInfo GetChild(int childId)
        {
            // Searches only classes that have a current term, and the first child with the ID
            // wins. GardenInfo.InitCurrent must have run, or Current is null here.
            return GardenInfo.Current.Classes.Where(c => c.CurrentTerm != null)
                .SelectMany(c => c.CurrentTerm.Children).FirstOrDefault(c => c.ID == childId);
        }

        public static DateTime LastChange(int gid)
        {
            // Covers children of disabled classes too, since the subquery does not test Stus.
            return LocalData.Last("SELECT MAX(Change) FROM Children WHERE CID IN (SELECT ID FROM Classes WHERE GID={0})", gid);
        }

        /// <summary>
        /// 写入 ClassUpdateEx 应答中的 &lt;child id name sex mobile pic time/&gt;
        /// </summary>
        public static void Upgrade(XElement reply, int classId)
        {
            var batch = new LocalData();
            // The classId argument is stored as CID for every child in the reply.
            foreach (var c in reply.Elements("child"))
                batch.Add("REPLACE INTO Children (ID, CID, Name, Sex, GMobile, HeadPic, Change) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
                    c.Attr("id"), classId, c.Attr("name"), c.Attr("sex"), c.Attr("mobile"), c.Attr("pic"), c.Attr("time"));
            batch.Run();
        }
    }

    /// <summary>
    /// 园的帐号（园长、老师）
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Filled by FromRow. GetDisplayName prefers the real name and falls back to the login
        /// name.
        /// </summary>
        string _login = string.Empty;
        string _name = string.Empty;

        public static UserInfo Current { get; private set; }

        public int ID { get; private set; }

        public string GetDisplayName()
        {
            // Example: login "teacher1" with an empty RealName displays "teacher1".
            return _name.IsNullOrEmpty() ? _login : _name;
        }

        /// <summary>
        /// 在当前园的帐号中按登录名取当前用户；密码已由登录核对（在线由服务器，离线由最近登录记录）
        /// </summary>
        public static void InitCurrent(string loginName, string password)
        {
            // Login names are compared case-insensitively in memory over every user of the current
            // garden. Current becomes null when none matches, and when names repeat, the first row
            // wins.
            using (var db = new SQLiter())
                Current = db.GetArray("SELECT ID, uName, RealName FROM Users WHERE SchID=@p0", new Dictionary<string, object> { { "@p0", GardenInfo.Current.ID } })
                    .Select(FromRow).FirstOrDefault(u => u._login.EqualsIgnoreCase(loginName));
        }

        /// <summary>
        /// 按ID取帐号，没有时为 null
        /// </summary>
        public static UserInfo GetUser(int id)
        {
            // Looks the user up by ID alone, not limited to the current garden.
            using (var db = new SQLiter())
                return db.GetArray("SELECT ID, uName, RealName FROM Users WHERE ID=@p0", new Dictionary<string, object> { { "@p0", id } }).Select(FromRow).FirstOrDefault();
        }

        internal static UserInfo FromRow(object[] r)
        {
            // Columns must come in the order ID, login name, real name, as every SELECT that feeds
            // this method does.
            return new UserInfo { ID = r[0].ToInt32(), _login = r[1].ToStringOrDefault(), _name = r[2].ToStringOrDefault() };
        }

        public static DateTime LastChange(int gardenId)
        {
            return LocalData.Last("SELECT MAX(Change) FROM Users WHERE SchID={0}", gardenId);
        }

        /// <summary>
        /// 写入 UsersUpdate 的应答：&lt;users&gt;&lt;user id login name time/&gt;…&lt;/users&gt;
        /// </summary>
        /// <param name="id">园ID</param>
        public static void Upgrade(XElement reply, int id)
        {
            var batch = new LocalData();
            foreach (var u in reply.Elements("user"))
                batch.Add("REPLACE INTO Users (ID, SchID, uName, RealName, Change) VALUES ({0}, {1}, {2}, {3}, {4})", u.Attr("id"), id, u.Attr("login"), u.Attr("name"), u.Attr("time"));
            batch.Run();
        }
    }

    #endregion

    /// <summary>
    /// 同步数据写入本地库：各语句的 {0}、{1}… 处以参数传值，全部语句在一个事务中执行
    /// </summary>
    internal class LocalData
    {
        /// <summary>
        /// _sql and _pars grow together. Each Add appends one statement and its parameters, and
        /// parameter numbering continues across calls.
        /// </summary>
        StringBuilder _sql = new StringBuilder();
        Dictionary<string, object> _pars = new Dictionary<string, object>();

        internal LocalData Add(string sql, params object[] args)
        {
            var names = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Names come from the running parameter count. A first Add with 3 arguments binds
                // @p0 to @p2, and the next Add starts at @p3.
                names[i] = "@p" + _pars.Count;
                // DateTime arguments become text in the sortable "s" format, for example
                // 2001-02-03T04:05:06. Other values are bound as they are.
                _pars.Add((string)names[i], args[i] is DateTime ? ((DateTime)args[i]).ToString("s") : args[i]);
            }
            // AppendFormat puts parameter names, never values, into the {0}, {1}… slots. The
            // trailing ';' separates statements that Run sends together.
            _sql.AppendFormat(sql, names).Append(';');
            return this;
        }

        internal void Run()
        {
            // An empty batch never opens the database.
            if (_sql.Length > 0)
                using (var db = new SQLiter())
                    db.ExeSql(_sql.ToString(), _pars);
        }

        /// <summary>
        /// 最后改变时间，没有记录时为 XDate.MinValue
        /// </summary>
        internal static DateTime Last(string sql, int id)
        {
            using (var db = new SQLiter())
                return db.GetScalar(string.Format(sql, "@p0"), new Dictionary<string, object> { { "@p0", id } }).ToDateTime(XDate.MinValue);
        }
    }
}
