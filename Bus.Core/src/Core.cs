/*
 * Keeps two kinds of locally cached server data in SQLite: message tags in the MsgTag table and
 * class homework models in the Model table. For tags, SyncMailTag asks the server for changes
 * since GetLast, and Upgrade turns the returned tag elements into one batch of deletes and
 * replaces. For models, RecordModel loads the stored XML, splits it into relation entries and page
 * elements, and builds one RecordPage per relation. SyncModelInfo calls RequestModelXml to fetch
 * changes, merges them into the cached XML and objects, and writes the whole model back through
 * the static Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Simple;
using Bus.Tools;

namespace Bus.Core
{
    #region 标签分类

    public class MailTag
    {
        /// <summary>
        /// Primary key of the MsgTag row; Update, MsgCount and Delete all select rows by this
        /// value.
        /// </summary>
        private int _id = 0;
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _tag = string.Empty;
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        private DateTime _intime = XDate.Now;
        public DateTime CreateTime
        {
            get { return _intime; }
            set { _intime = value; }
        }

        /// <summary>
        /// Opens its own connection for one write; use the overload when a connection is already
        /// open.
        /// </summary>
        public void Update()
        {
            using (var dbConnecter = new Simple.DB.SQLiter())
                Update(dbConnecter);
        }
        /// <summary>
        /// REPLACE keys on ID, so an existing row with the same ID is overwritten. Quotes in the
        /// tag are doubled for the SQL literal, and the time is written in the sortable "s"
        /// pattern. The Change column is not written here.
        /// </summary>
        public void Update(Simple.DB.SQLiter dbConnecter)
        {
            dbConnecter.ExeSql(string.Format("REPLACE INTO MsgTag (ID, Tag, Intime) VALUES ({0}, '{1}', '{2:s}');"
                , _id, (_tag ?? string.Empty).Replace("'", "''"), _intime));
        }
        /// <summary>
        /// Counts Msg rows whose Tag column holds this tag's ID, not its text.
        /// </summary>
        public int MsgCount()
        {
            using (var dbConnecter = new Simple.DB.SQLiter())
                return dbConnecter.GetScalar(string.Format("SELECT COUNT(1) AS C FROM Msg WHERE Tag={0};", _id)).ToInt32(0);
        }
        /// <summary>
        /// The DELETE statement is run through GetScalar; its returned value is ignored.
        /// </summary>
        public void Delete()
        {
            using (var dbConnecter = new Simple.DB.SQLiter())
                dbConnecter.GetScalar(string.Format("DELETE FROM MsgTag WHERE ID={0};", _id));
        }

        /// <summary>
        /// Returns null rather than an empty list when GetArray yields null. Rows come newest
        /// first. Columns 0 and 2 are cast directly to int and DateTime, so any other stored type
        /// throws InvalidCastException.
        /// </summary>
        public static Simple.Collection.ReadOnlyList<MailTag> GetMailTags()
        {
            Simple.Collection.ReadOnlyList<MailTag> tags = null;
            List<object[]> arr = null;
            using (var dbConnecter = new Simple.DB.SQLiter())
            { arr = dbConnecter.GetArray("SELECT ID, Tag, Intime FROM MsgTag ORDER BY Intime DESC"); }
            if (arr != null)
                tags = new Simple.Collection.ReadOnlyList<MailTag>(arr.Select(dr =>
                    new MailTag()
                    { _id = (int)dr[0], _tag = dr[1].ToString(), _intime = (DateTime)dr[2] }
                    ));
            return tags;
        }
        /// <summary>
        /// Gives XDate.MinValue when no row has a Change value. Otherwise it adds one second to the
        /// newest Change, so the sync request starts just after the latest applied change.
        /// </summary>
        public static DateTime GetLast()
        {
            DateTime last = XDate.MinValue;
            using (var dbConnecter = new Simple.DB.SQLiter())
            {
                var value = dbConnecter.GetScalar("SELECT Change FROM MsgTag ORDER BY Change DESC LIMIT 1;");
                if (!value.IsNull())
                {
                    last = value.ToDateTime(last).AddSeconds(1);
                }
            }
            return last;
        }
        /// <summary>
        /// Each tag element with stus "0" becomes a DELETE by id. Any other stus becomes a REPLACE
        /// whose Change is stamped with the local current time, which is what GetLast reads on the
        /// next sync. All statements run in one ExeSql call. A missing stus, id, name or intime
        /// attribute throws NullReferenceException before anything is written.
        /// </summary>
        public static void Upgrade(System.Xml.Linq.XElement xdoc)
        {
            var ary = xdoc.Descendants("tag").ToArray();
            if (ary.Length > 0)
            {
                var sb = new System.Text.StringBuilder();
                foreach (var x in ary)
                {
                    if (x.Attribute("stus").Value.Equals("0"))
                        sb.AppendFormat("DELETE FROM MsgTag WHERE ID={0};", x.Attribute("id").Value.ToInt32(0));
                    else
                        sb.AppendFormat("REPLACE INTO MsgTag (ID, Tag, Change, Intime) VALUES ({0}, '{1}', '{2:s}', '{3:s}');"
                            , x.Attribute("id").Value.ToInt32(0), x.Attribute("name").Value.Replace("'", "''"), XDate.Now, x.Attribute("intime").Value.ToDateTime());
                }
                using (var dbConnecter = new Simple.DB.SQLiter())
                    dbConnecter.ExeSql(sb.ToString());
                sb.Remove(0, sb.Length);
                sb = null;
            }
        }
        /// <summary>
        /// The request is made before the try block, so a failure in GetByShare is not covered by
        /// the finally.
        /// </summary>
        public static void SyncMailTag()
        {
            var res = Tools.ReqHelper.GetByShare("UserCore.MessageService:GetMsgTagList", UserInfo.Current.ID, GetLast().ToString("s"));
            try
            {
                try
                {
                    // The body is read before Close and Dispose; ResponseCode is still read
                    // afterwards, and the finally closes the response a second time.
                    var text = res.ReceiveText();
                    res.Close();
                    res.Dispose();
                    // Only a zero response code with non-empty text is applied; every other result
                    // is ignored silently.
                    if (res.ResponseCode.Equals(0))
                    {
                        if (!text.IsNullOrEmpty())
                            Upgrade(System.Xml.Linq.XElement.Parse(text));
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally { if (res != null) res.Close(); }
        }
    }

    #endregion

    #region 班级作业首页模型

    /// <summary>
    /// Holds one homework model parsed from the Model table, together with its ordered relations
    /// and pages. The page objects read their page elements from _xPages.
    /// </summary>
    public class RecordModel : IDisposable
    {
        private int _id = 0;
        private System.Xml.Linq.XElement _modelXml = null;
        private string _mname = string.Empty;
        private DateTime _lastModify = XDate.MinValue;
        private DateTime _createTime = XDate.MinValue;
        private ClassTerm _termInfo = null;
        /// <summary>
        /// One RecordPage per relation entry, built in Refresh and kept in step with _relats by
        /// SyncModelInfo.
        /// </summary>
        private Simple.Collection.SortedArray<RecordPage> _pages = null;
        /// <summary>
        /// Sum of the pages' TeacherCtrlCount, recomputed after every load and sync.
        /// </summary>
        private int _teacherCtrlCount = 0;
        /// <summary>
        /// Maps a page id attribute to its page element. The elements are children of _modelXml, so
        /// editing one here also edits the stored XML.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Xml.Linq.XElement> _xPages = null;
        private Simple.Collection.SortedArray<RecordMPRelat> _relats = null;

        public int ID { get { return _id; } }
        public System.Xml.Linq.XElement ModelXml { get { return _modelXml; } }
        public string ModelName { get { return _mname; } }
        public DateTime LastModify { get { return _lastModify; } }
        public DateTime CreateTime { get { return _createTime; } }
        public ClassTerm TermInfo { get { return _termInfo; } }
        public Simple.Collection.SortedArray<RecordPage> Pages { get { return _pages; } }
        public int TeacherCtrlCount { get { return _teacherCtrlCount; } }
        /// <summary>
        /// Set by LoadPageValue so that page values are read only once; clearing it forces the next
        /// call to reload.
        /// </summary>
        private bool _loaded = false;
        public bool Loaded { get { return _loaded; } set { _loaded = value; } }

        /// <summary>
        /// 控件的操作角色（按位，页面控件的 type）
        /// </summary>
        [Flags]
        public enum ControlMode { UserRole = 1, TeacherRole = 2 }

        /// <summary>
        /// The term is attached before Refresh, and Refresh reads the database at once, so
        /// construction needs a reachable local database.
        /// </summary>
        public RecordModel(int id, ClassTerm term)
        {
            _id = id;
            SetTermInfo(term);
            Refresh();
        }

        /// <summary>
        /// 刷新作业内容
        /// </summary>
        public void Refresh()
        {
            object[] row = null;
            using (var dbConnecter = new Simple.DB.SQLiter())
            { row = dbConnecter.GetRow(string.Format("SELECT MXML, Change, Intime FROM Model WHERE ID={0}", _id)); }
            // A missing row, or a model with no r elements, both reset to an empty book with
            // capacity 96. In the latter case _lastModify stays at its earlier value.
            if (row != null && row.Length > 0)
            {
                _modelXml = System.Xml.Linq.XElement.Parse(row[0].ToString());
                var rs = _modelXml.Descendants("r").Select(r => new RecordMPRelat(r)).ToArray();
                if (rs.Length < 1)
                {
                    _modelXml = new System.Xml.Linq.XElement("book", new System.Xml.Linq.XAttribute("id", ID));
                    _pages = new Simple.Collection.SortedArray<RecordPage>(96);
                    _relats = new Simple.Collection.SortedArray<RecordMPRelat>(96);
                    _xPages = new Dictionary<int, System.Xml.Linq.XElement>(96);
                }
                else
                {
                    _lastModify = row[1].ToDateTime(XDate.MinValue);
                    _createTime = row[2].ToDateTime(XDate.MinValue);
                    _relats = new Simple.Collection.SortedArray<RecordMPRelat>(rs.Length);
                    foreach (var r in rs) _relats.Add(r);
                    // ToDictionary throws on two page elements with the same id, and the page
                    // lookup below throws KeyNotFoundException if a relation names a page that is
                    // absent.
                    _xPages = _modelXml.Descendants("page").ToDictionary(k => k.Attribute("id").Value.ToInt32(0), v => v);
                    _pages = new Simple.Collection.SortedArray<RecordPage>(_relats.Count);
                    foreach (var r in _relats) _pages.Add(new RecordPage(this, r.OID, r.Sort, _xPages[r.PageID]));
                    _teacherCtrlCount = _pages.Sum(p => p.TeacherCtrlCount);
                }
            }
            else
            {
                _modelXml = new System.Xml.Linq.XElement("book", new System.Xml.Linq.XAttribute("id", ID));
                _pages = new Simple.Collection.SortedArray<RecordPage>(96);
                _relats = new Simple.Collection.SortedArray<RecordMPRelat>(96);
                _xPages = new Dictionary<int, System.Xml.Linq.XElement>(96);
            }
        }
        /// <summary>
        /// 获取老师批改完毕的精确数
        /// </summary>
        public int GetTeacherDoneCount(int childID)
        {
            return _pages.Sum(p => p.Values[childID].TeacherDoneCount);
        }

        public void SyncModelInfo()
        {
            System.Xml.Linq.XElement xdata;
            // A model without an rs element requests changes from XDate.MinValue, which means the
            // full model, rather than from LastModify.
            xdata = RequestModelXml(ID, _modelXml.Element("rs") == null ? XDate.MinValue : LastModify);
            var ps = xdata.Descendants("page").ToArray();
            // Snapshot of the OIDs known before merging. Relations not in it are treated as new
            // when pages are created below.
            var rdict = _relats.ToDictionary(k => k.OID, v => v);

            // Attributes on the reply mark a changed relation set. Those attributes are copied
            // onto the book, then each reply r is matched to a known relation by oid.
            if (xdata.HasAttributes)
            {
                foreach (var a in xdata.Attributes()) ModelXml.SetAttributeValue(a.Name, a.Value);
                var rs = xdata.Descendants("r");
                var pairs = from o in rs join i in _relats on o.Attribute("oid").Value.ToInt32(0) equals i.OID
                         select new { Out = o, In = i };
                foreach (var j in pairs)
                {
                    // stus "0" removes the relation and the first page with the same OID. Any
                    // other status only takes the new sort value.
                    if (j.Out.Attr("stus", -1) == "0")
                    {
                        _relats.Remove(j.In);
                        var matches = _pages.Where(p => p.OID.Equals(j.In.OID)).ToArray();
                        if (matches.Length > 0)
                        {
                            _pages.Remove(matches[0]);
                        }
                    }
                    else
                        j.In.Sort = j.Out.Attribute("sort").Value.ToInt32(0);
                }
                foreach (var r in rs.Where(r => !rdict.ContainsKey(r.Attribute("oid").Value.ToInt32(0))))
                {
                    // Unknown oids are added only when stus is "1"; other statuses for unseen
                    // relations are dropped.
                    if (r.Attr("stus") == "1") _relats.Add(new RecordMPRelat(r));
                }
            }
            if (ps.Length > 0)
            {
                foreach (var p in ps)
                {
                    var pid = p.Attribute("id").Value.ToInt32(0);
                    // A known page element is updated in place. Attributes are merged, children
                    // are replaced, and every RecordPage built on it re-parses the page and takes
                    // its sort from the matching relation.
                    if (_xPages.ContainsKey(pid))
                    {
                        var xp = _xPages[pid];
                        foreach (var a in p.Attributes()) xp.SetAttributeValue(a.Name, a.Value);
                        xp.RemoveNodes();
                        System.Xml.Linq.XElement[] cn = p.Elements().ToArray();
                        xp.Add(cn);
                        foreach (var op in _pages.Where(op => op.ID.Equals(pid)))
                        {
                            op.AnalysePage();
                            op.Sort = _relats.First(r => r.OID.Equals(op.OID)).Sort;
                        }
                    }
                    else
                    {
                        // The new page is detached from the reply before it is attached to the
                        // model, so the same element now lives in ModelXml and in _xPages.
                        p.Remove();
                        ModelXml.Add(p);
                        _xPages.Add(pid, p);
                    }
                }

                // Pages for newly added relations are built only inside this branch, after all
                // page elements are merged, so that _xPages already contains their PageID.
                var rps = _relats.Where(r => !rdict.ContainsKey(r.OID));
                foreach (var r in rps)
                {
                    _pages.Add(new RecordPage(this, r.OID, r.Sort, _xPages[r.PageID]));
                }
            }
            if (xdata.HasAttributes || ps.Length > 0)
            {
                // The reply's rs element replaces the stored one as the book's first child. The
                // model is saved only when something changed.
                var xrs = xdata.Element("rs");
                if (xrs != null)
                {
                    var rsNode = ModelXml.Element("rs");
                    if (rsNode != null) rsNode.Remove();
                    xrs.Remove();
                    ModelXml.AddFirst(xrs);
                }
                Update(ModelXml);
            }
            _teacherCtrlCount = _pages.Sum(p => p.TeacherCtrlCount);
            rdict.Clear();
            rdict = null;
            ps = null;
        }
        /// <summary>
        /// Makes at most four attempts, first for the change list and then for each p reference.
        /// The page retry counter is reset only once before the loop, so attempts are counted
        /// across all pages together. A bad response code that hits the limit throws inside the
        /// try, is caught by the same catch, and is logged and wrapped. Each fetched page replaces
        /// its p placeholder in the returned element.
        /// </summary>
        public static System.Xml.Linq.XElement RequestModelXml(int mid, DateTime lastTime)
        {
            System.Xml.Linq.XElement x = null;
            Simple.Net.THHPResponse res = null;
            int trys = 0;
            try
            {
                #region 请求模版
                // Trace for a response code of 5: attempts 1 to 3 continue, and attempt 4 throws.
                while (true)
                {
                    try
                    {
                        res = Tools.ReqHelper.Get(7, 1, "UserCore.ModelService:GetSchModelChanges"
                            , mid, lastTime);
                        string txt = res.ReceiveText();
                        res.Dispose();
                        if (!res.ResponseCode.Equals(0))
                        {
                            if (++trys < 4)
                            {
                                continue;
                            }
                            throw new Exception(string.Format("获取模版异常：{0} --> {1}", res.ResponseCode, txt));
                        }
                        x = System.Xml.Linq.XElement.Parse(txt);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Simple.Simlog.TraceError("获取模版异常", ex);
                        if (res != null) res.Dispose();
                        if (++trys < 4)
                        {
                            continue;
                        }
                        throw new Exception("获取模版异常", ex);
                    }
                }
                #endregion
                #region 请求页面
                if (x != null)
                {
                    trys = 0;
                    System.Xml.Linq.XElement[] nd = x.Descendants("p").ToArray();
                    foreach (var n in nd)
                    {
                        while (true)
                        {
                            try
                            {
                                res = Tools.ReqHelper.Get(7, 1, "UserCore.ModelService:GetSchPage"
                                    , n.Attribute("id").Value);
                                string txt = res.ReceiveText();
                                res.Dispose();
                                if (!res.ResponseCode.Equals(0))
                                {
                                    if (++trys < 4)
                                    {
                                        continue;
                                    }
                                    throw new Exception(string.Format("获取页面异常：{0} --> {1}", res.ResponseCode, txt));
                                }
                                var xp = System.Xml.Linq.XElement.Parse(txt);
                                n.Remove();
                                x.Add(xp);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Simple.Simlog.TraceError("获取页面异常", ex);
                                if (res != null) res.Dispose();
                                if (++trys < 4)
                                {
                                    continue;
                                }
                                throw new Exception("获取页面异常", ex);
                            }
                        }
                    }
                }
                else throw new Exception("获取模版出现意料之外的异常。");
                #endregion
            }
            finally
            {
                if (res != null)
                    res.Dispose();
            }
            return x;
        }

        /// <summary>
        /// One connection with KeepConnect set is shared by every page's LoadValueData, so the
        /// pages are loaded over a single open connection.
        /// </summary>
        public void LoadPageValue()
        {
            if (!Loaded)
            {
                using (var dbConnecter = new Simple.DB.SQLiter() { KeepConnect = true })
                    foreach (var p in Pages) p.LoadValueData(dbConnecter);
                Loaded = true;
            }
        }
        /// <summary>
        /// A delete followed by an insert with the same ID replaces the row. Change gets the local
        /// current time and Intime comes from the in attribute, which must be present or the call
        /// throws.
        /// </summary>
        public static void Update(System.Xml.Linq.XElement data)
        {
            using (var dbConnecter = new Simple.DB.SQLiter())
                dbConnecter.ExeSql(string.Format("DELETE FROM Model WHERE ID={0};\r\nINSERT INTO Model (ID, MXML, Change, Intime) VALUES ({0}, '{1}', '{2:s}', '{3:s}');"
                    , data.Attribute("id").Value.ToInt32(0), data.SqlFmt(true), XDate.Now, data.Attribute("in").Value.ToDateTime()));
        }

        internal void SetTermInfo(ClassTerm t)
        {
            _termInfo = t;
        }

        /// <summary>
        /// Every page is deep-copied through ToString and Parse, so setting sort does not touch the
        /// cached elements. Pages follow the order of _relats.
        /// </summary>
        public string GetEditorModelXml()
        {
            System.Xml.Linq.XElement x = new System.Xml.Linq.XElement("book");
            foreach (var a in _modelXml.Attributes()) x.SetAttributeValue(a.Name, a.Value);
            System.Xml.Linq.XElement t;
            foreach (var p in _relats)
            {
                t = System.Xml.Linq.XElement.Parse(_xPages[p.PageID].ToString());
                t.SetAttributeValue("sort", p.Sort);
                x.Add(t);
            }
            return x.SqlFmt(true);
        }

        #region userfull

        /// <summary>
        /// After disposal _pages and _modelXml are null, so any later member that uses them throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            _pages.Clear();
            _pages = null;
            _modelXml.RemoveAll();
            _modelXml = null;
            _termInfo = null;
            GC.Collect();
        }

        #endregion

        #region static function
        public static DateTime LastChange(int id)
        {
            using (var dbConnecter = new Simple.DB.SQLiter())
                return LastChange(dbConnecter, id);
        }
        /// <summary>
        /// Returns XDate.MinValue when the model has no row or no Change value.
        /// </summary>
        public static DateTime LastChange(Simple.DB.SQLiter dbConnector, int id)
        {
            var scalar = dbConnector.GetScalar(string.Format("SELECT Change FROM Model WHERE ID={0}", id));
            return scalar.ToDateTime(XDate.MinValue);
        }
        #endregion
    }
    #endregion
}
