/*
 * Keeps a process-wide, in-memory list of recent logins from the recent_login table, and a map
 * from class name to account name built from Classes, TClassRelat and Users. The static
 * constructor calls Open, which fills both collections once. Set updates the cached list and then
 * writes the same change back through IntoDB, where LoginItem.State picks UPDATE or INSERT. The
 * lookup methods read the two shared static collections. Close drops the login list, so IsOpen
 * turns false and a later Open reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Simple;
using Simple.Config;
using Simple.DB;

namespace Bus.Tools
{
    public class RecentLogin
    {
        /// <summary>
        /// Holds entries newest first as loaded, and Set moves updated entries to the front. Null
        /// means the data is not open, which is what IsOpen reports.
        /// </summary>
        static List<LoginItem> s_logins = null;
        /// <summary>
        /// Maps each class name to one account name; when a class name repeats, the first row read
        /// is kept.
        /// </summary>
        static Dictionary<string, string> s_udict = null;   // 班级获取账号的索引键值对列表
        /// <summary>
        /// Runs once before the class is first used, so callers get loaded data without calling
        /// Open themselves.
        /// </summary>
        static RecentLogin()
        {
            Open();
        }
        public static void Open()
        {
            // Returns early when the list already exists, so repeated calls don't query again.
            if (IsOpen) return;

            using (SQLiter sq = new SQLiter() { KeepConnect = true })
            {
                List<object[]> re;
                object[] arr;
                try
                {
                    // The list is created before any query runs, so if loading fails IsOpen still
                    // turns true and later Open calls won't retry.
                    s_logins = new List<LoginItem>(32);
                    try
                    {
                        // 载入登录历史记录
                        re = sq.GetArray("SELECT uname, upwd, autologin, lastlogin FROM recent_login order by lastlogin desc");
                        foreach (object[] o in re)
                        {
                            arr = o;
                            // autologin counts as true only when its text is exactly "1"; State 0
                            // marks an entry that has not changed since it was loaded.
                            s_logins.Add(new LoginItem
                            {
                                UserName = arr[0].ToString(),
                                UserPwd = arr[1].ToString(),
                                AutoLogin = arr[2].ToString().Equals("1"),
                                LastLogin = (DateTime)arr[3],
                                State = 0
                            });
                        }

                        // 获取该幼儿园下全部班级频道名称和微笑宝贝名称
                        s_udict = new Dictionary<string, string>(32);
                        try
                        {
                            // The GID comes from config under the key "GID_" plus the newest
                            // account name, which is first because of the ORDER BY; for example
                            // newest "abc" gives key "GID_abc". Any failure here is swallowed,
                            // which leaves the map empty and makes GetClassNames return an empty
                            // array.
                            re = sq.GetArray(string.Format("SELECT c.tName, u.uName FROM Classes c LEFT JOIN TClassRelat r ON c.Stus&1=1 AND c.ID=r.CID INNER JOIN Users u ON r.UserID=u.ID WHERE GID={0};", AppConfig.DefaultDbSettings["GID_" + (s_logins.Count > 0 ? s_logins[0].UserName : "")]));
                            foreach (object[] o in re)
                            {
                                arr = o;
                                string key = arr[0].ToString();
                                // The join can return several users for one class, so only the
                                // first account per class name is kept.
                                if (!s_udict.ContainsKey(key)) s_udict.Add(key, arr[1].ToString());
                            }
                            re.Clear();
                        }
                        catch { }

                        re = null;
                    }
                    catch (Exception err)
                    {
                        Simple.Simlog.TraceError("初始化登录历史失败。", err);
                    }
                }
                finally
                {
                }
            }
        }
        /// <summary>
        /// Only the login list is released; the class-name map keeps its contents.
        /// </summary>
        public static void Close()
        {
            s_logins.Clear();
            s_logins = null;
        }
        /// <summary>
        /// 设置登录人账号密码及自动登录状态
        /// </summary>
        /// <param name="uname">登录账号</param>
        /// <param name="upwd">登录账号密码</param>
        /// <param name="auto">是否自动登录</param>
        public static void Set(string uname, string upwd, bool auto)
        {
            string un = uname;
            un = un.ToLower();
            // Matching ignores case, but a new entry stores the lowercased name.
            LoginItem[] old = s_logins.Where(li => li.UserName.EqualsIgnoreCase(un)).ToArray();
            LoginItem change = null;
            if (old.Length > 0)
            {
                // Moving the entry to the front keeps the list most-recent-first; State 1 makes
                // IntoDB issue an UPDATE.
                s_logins.Remove(old[0]);
                s_logins.Insert(0, old[0]);
                old[0].UserPwd = upwd;
                old[0].LastLogin = XDate.Now;
                old[0].State = 1;                   // 标记为修改
                old[0].AutoLogin = auto;
                change = old[0];
            }
            else
            {
                // A new entry goes to the end of the list; State 2 makes IntoDB issue an INSERT.
                s_logins.Add(change = new LoginItem
                {
                    UserName = un,
                    UserPwd = upwd,
                    LastLogin = XDate.Now,
                    AutoLogin = auto,
                    State = 2
                });
            }

            IntoDB(change);
        }
        static string SqlText(string value)
        {
            // Doubles single quotes so a value fits inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }
        static void IntoDB(LoginItem change)
        {
            string sql = string.Empty;
            if (change.State == 1)
            {
                // The "s" format writes the time as yyyy-MM-ddTHH:mm:ss.
                sql = string.Format("UPDATE recent_login SET upwd='{0}', autologin={1}, lastlogin='{2}' WHERE uname='{3}'", SqlText(change.UserPwd), change.AutoLogin ? 1 : 0, change.LastLogin.ToString("s"), SqlText(change.UserName));
            }
            else if (change.State == 2)
            {
                sql = string.Format("INSERT INTO recent_login (uname, upwd, autologin, lastlogin) VALUES ('{0}', '{1}', {2}, '{3}')", SqlText(change.UserName), SqlText(change.UserPwd), change.AutoLogin ? 1 : 0, change.LastLogin.ToString("s"));
            }

            using (SQLiter sq = new SQLiter())
            {
                sq.ExeSql(sql);
            }
        }
        /// <summary>
        /// 获取该幼儿园下全部班级频道名称和微笑宝贝名称
        /// </summary>
        /// <returns></returns>
        public static string[] GetClassNames()
        {
            string[] cps;
            if (s_udict != null && s_udict.Count > 0)
            {
                // Starts from the map's keys, then moves classes with saved logins to the front.
                List<string> names = s_udict.Keys.ToList();
                if (s_logins.Count > 0)
                {
                    // 将有登录的班级置顶
                    IEnumerable<string> cs = s_logins.Join(s_udict, lg => lg.UserName.ToLower(), ud => ud.Value.ToLower(), (lg, ud) => ud.Key);
                    foreach (string c in cs)
                    {
                        names.Remove(c);
                    }
                    // cs is lazy and is evaluated again here, but it reads only s_logins and
                    // s_udict, so it yields the same names that were just removed.
                    names.InsertRange(0, cs);
                }

                // 返回打包到数组中
                cps = names.ToArray();
            }
            else cps = new string[0];

            return cps;
        }
        /// <summary>
        /// 获取保存的用户账号
        /// </summary>
        /// <returns></returns>
        public static LoginItem[] GetLogins()
        {
            // Returns a copy, so callers cannot reorder or change the cached list.
            if (s_logins != null) return s_logins.ToArray();
            else return new LoginItem[0];
        }
        /// <summary>
        /// 获取班级对应的账号
        /// </summary>
        /// <param name="cName"></param>
        /// <returns></returns>
        public static string GetUserName(string cName)
        {
            string un = string.Empty;
            // TryGetValue sets un to null when the key is missing, which the next line turns into
            // an empty string.
            if (s_udict != null && s_udict.Count > 0) s_udict.TryGetValue(cName, out un);
            return (un == null ? string.Empty : un);
        }
        /// <summary>
        /// 按班级获取登录历史记录
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static LoginItem GetRecentLoginByClassName(string name)
        {
            if (s_udict == null) return null;
            // The parameter is reused: after this line it holds the account mapped to the class
            // name.
            s_udict.TryGetValue(name, out name);
            return s_logins.Where(l => l.UserName.EqualsIgnoreCase(name)).FirstOrDefault();
        }
        /// <summary>
        /// 获取最近登录的某个班级账号
        /// </summary>
        /// <param name="uName">班级账号</param>
        /// <returns>获取到最近登录账号实例</returns>
        public static LoginItem GetRecentLogin(string uName)
        {
            // Matching ignores case; returns null when no entry matches.
            return s_logins.Where(l => l.UserName.EqualsIgnoreCase(uName)).FirstOrDefault();
        }
        /// <summary>
        /// 是否打开了Recent数据
        /// </summary>
        public static bool IsOpen
        {
            get { return s_logins != null; }
        }

        /// <summary>
        /// 表示一条登录历史记录
        /// </summary>
        public class LoginItem
        {
            /// <summary>
            /// 登录用户名
            /// </summary>
            public string UserName { get; set; }
            /// <summary>
            /// 登录的用户密码
            /// </summary>
            public string UserPwd { get; set; }
            /// <summary>
            /// 是否自动登录
            /// </summary>
            public bool AutoLogin { get; set; }
            /// <summary>
            /// 最后一次登录时间
            /// </summary>
            public DateTime LastLogin { get; set; }
            /// <summary>
            /// 状态值，0 (stateless) ; 1 (access state change) ; 2 (new)
            /// </summary>
            public int State { get; set; }
            /// <summary>
            /// Shows the account name, or an empty string when none is set.
            /// </summary>
            public override string ToString()
            {
                return UserName ?? "";
            }
        }
    } // class
}
