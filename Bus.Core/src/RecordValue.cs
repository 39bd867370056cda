/*
 * Holds the per-child answers for one page of a practice report and keeps them in step with the
 * server and a local SQLite cache. A RecordValue wraps the child's answer XML and, through
 * AnalyseValue, matches it against the page's control XML to count finished and reviewed controls
 * and to load the status bits. Update then needs that analysis done: it optionally submits the XML
 * to the server and writes it into the RecordData table. RecordValueCollection keys these values
 * by child ID for one page, attaching page and child before analysis. RecordMPRelat reads
 * page-link attributes from XML and orders them by Sort.
 */
using Bus.Tools;
using Simple;
using Simple.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Bus.Core
{
    /// <summary>
    /// 实践报告页面中记录的相关信息。根据 sort 进行排序，用于判断根据关联。
    /// </summary>
    public class RecordMPRelat : IComparable, IComparable<RecordMPRelat>
    {
        /// <summary>
        /// 页面ID
        /// </summary>
        public int PageID { get; private set; }
        /// <summary>
        /// 操作符ID
        /// </summary>
        public int OID { get; private set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Stus { get; private set; }
        /// <summary>
        /// 创建一个实践报告页面关联实例。
        /// </summary>
        /// <param name="r"></param>
        public RecordMPRelat(XElement r)
        {
            // Each attribute must be present: Attribute returns null when missing, and reading
            // Value then throws NullReferenceException.
            this.OID = r.Attribute("oid").Value.ToInt32();
            this.PageID = r.Attribute("pid").Value.ToInt32();
            this.Sort = r.Attribute("sort").Value.ToInt32();
            this.Stus = r.Attribute("stus").Value.ToInt32();
        }
        /// <summary>
        /// 用本实例与另一个实例进行比较。
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(RecordMPRelat other)
        {
            // Null counts as greater, so null entries sort after real ones.
            if (other == null) return -1;
            return Sort.CompareTo(other.Sort);
        }
        /// <summary>
        /// 用本实例与另一个对象进行比较。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Any object that is not a RecordMPRelat becomes null here and therefore also compares
            // as -1.
            return CompareTo(obj as RecordMPRelat);
        }
    }
    /// <summary>
    /// 实践报告中指定一个页面后对应的记录值。操作功能由 Bus.Core.Record 提供。
    /// </summary>
    public class RecordValue
    {
        #region 定义(内部)

        /// <summary>
        /// Page, child and XML are all null in the Empty sentinel and in values built from bare XML
        /// until SetPage, SetChild and AnalyseValue are called.
        /// </summary>
        RecordPage _page = null;
        ChildInfo _child = null;
        XElement _value = null;
        bool _isAnalyse = false;
        DateTime _change = XDate.Now;
        DateTime _vTime = XDate.Now;
        int _userDone = 0;
        int _teacherDone = 0;

        /// <summary>
        /// Bit field read from the XML "stus" attribute and written to the Stus column; bit 1 is
        /// the offline flag.
        /// </summary>
        int _classStatus = 0;

        /// <summary>
        /// Only used to build the Empty sentinel.
        /// </summary>
        RecordValue() { }

        #endregion

        #region 基本属性

        /// <summary>
        /// 记录所在的页面。
        /// </summary>
        public RecordPage Page { get { return _page; } }
        /// <summary>
        /// 参与活动的孩子。
        /// </summary>
        public ChildInfo Child { get { return _child; } }
        /// <summary>
        /// 是否为一个空记录,None 记录时为 true。
        /// </summary>
        public bool IsEmpty
        {
            // No Equals override exists on this class, so this is a reference check against the
            // single Empty instance.
            get { return Equals(Empty); }
        }
        /// <summary>
        /// 页面值对应的实际对象(不建议直接操作)。
        /// </summary>
        public XElement XValue
        {
            get
            {
                return _value;
            }
            set
            {
                // Assignments on the shared Empty sentinel are ignored, so it never gains data.
                // Any other assignment immediately recounts against the page, which therefore must
                // already be set.
                if (!IsEmpty)
                {
                    _value = value;
                    AnalyseValue();
                }
            }
        }
        /// <summary>
        /// 是否已经对值进行相关分析。
        /// </summary>
        public bool IsAnalyse
        {
            get { return _isAnalyse; }
        }
        /// <summary>
        /// 最后一次修改时间。
        /// </summary>
        public DateTime ChangeTime
        {
            get { return _change; }
            set { _change = value; }
        }
        /// <summary>
        /// 最后一次提交值时间。
        /// </summary>
        public DateTime ViewTime
        {
            get { return _vTime; }
            set
            {
                _vTime = value;
                // Mirrors the time into the XML so it travels with XValue when submitted or
                // cached.
                _value.SetAttributeValue("viewtime", _vTime);
            }
        }
        /// <summary>
        /// 已完成的活动数。
        /// </summary>
        public int UserDoneCount { get { return _userDone; } }
        /// <summary>
        /// 已审核的活动数。
        /// </summary>
        public int TeacherDoneCount { get { return _teacherDone; } }
        /// <summary>
        /// 离线标记
        /// </summary>
        public bool Offline
        {
            get { return GetStatus(1); }
            // Changes only _classStatus. Update persists it through the Stus column, but a later
            // AnalyseValue reloads _classStatus from the XML "stus" attribute when that attribute
            // exists.
            set { SetStatus(1, value); }
        }

        #endregion

        /// <summary>
        /// 获取孩子指定页面提交的值。
        /// </summary>
        /// <param name="page"></param>
        /// <param name="child"></param>
        /// <param name="vdata"></param>
        internal RecordValue(RecordPage page, ChildInfo child, XElement vdata)
        {
            _page = page;
            _child = child;
            _value = vdata;
            // Analysis runs at once, so a malformed page or value throws from the constructor.
            AnalyseValue();
        }
        /// <summary>
        /// 从提交到服务器的数据中获取数据。局部代码使用。
        /// </summary>
        /// <param name="vdata"></param>
        /// <param name="dontAnalyse"></param>
        internal RecordValue(XElement vdata, bool dontAnalyse = true)
        {
            // With the default dontAnalyse = true, page and child stay null and IsAnalyse stays
            // false, which blocks Update until the collection attaches them and analyses.
            _value = vdata;
            if (!dontAnalyse)
                AnalyseValue();
        }

        /// <summary>
        /// 对提交的值进行分析，计算已完成和已审核的数量。
        /// </summary>
        internal void AnalyseValue()
        {
            if (_value != null)
            {
                try
                {
                    // Inner join on the "id" attribute. Controls or answers without an id, and
                    // answers with no matching control, are dropped. A null _page makes this
                    // throw, and the catch below wraps that exception.
                    var ms = (from o in _page.XPage.Elements()
                              where o.Attribute("id") != null
                              join i in _value.Elements().Where(e => e.Attribute("id") != null)
                              on o.Attribute("id").Value equals i.Attribute("id").Value
                              select new { Ctrl = o, View = i })
                                   .ToArray();
                    // Counters reset before counting so a re-analysis after XValue changes does
                    // not add to old totals.
                    _userDone = _teacherDone = 0;
                    foreach (var r in ms)
                    {
                        if (r.Ctrl.Attribute("type") == null) continue;
                        int t = 0;
                        // A type that does not parse leaves t at 0, which matches no role, so the
                        // control is not counted.
                        int.TryParse(r.Ctrl.Attribute("type").Value, out t);
                        // The combined flag value counts for both sides. For example, controls
                        // typed UserRole, TeacherRole and both give user 2 and teacher 2.
                        if (t.Equals((int)RecordModel.ControlMode.UserRole))
                            _userDone++;
                        else if (t.Equals((int)RecordModel.ControlMode.TeacherRole))
                            _teacherDone++;
                        else if (t.Equals((int)(RecordModel.ControlMode.UserRole | RecordModel.ControlMode.TeacherRole)))
                        {
                            _userDone++;
                            _teacherDone++;
                        }
                    }
                    // When "stus" is absent, the previous status bits are kept. A non-numeric
                    // value throws and is wrapped below.
                    if (XValue.Attribute("stus") != null)
                        _classStatus = int.Parse(XValue.Attribute("stus").Value);
                    // Set only after every step has succeeded, so a failed analysis leaves the
                    // value blocked from Update.
                    _isAnalyse = true;
                }
                catch (Exception ex)
                {
                    // The offending value and page XML are attached to the exception's Data for
                    // inspection.
                    throw new Exception("无效的数据格式引发了异常。", ex)
                    {
                        Data = { { "XValue", _value }, { "XPage", _page == null ? null : _page.XPage } }
                    };
                }
            }
        }
        /// <summary>
        /// 更新记录值到本地缓存。
        /// </summary>
        public void Update(bool submit = true)
        {
            // Opens and disposes its own connection for this single write.
            using (var db = new SQLiter())
                Update(db, submit);
        }
        /// <summary>
        /// 更新记录值到本地缓存。
        /// </summary>
        public void Update(SQLiter dbConnecter, bool submit = true)
        {
            // Unanalysed values and the Empty sentinel are silently skipped, with no error.
            if (_isAnalyse && !Equals(RecordValue.Empty))
            {
                // Stamps the page's operator ID into the XML when it is missing, so the cached
                // data carries it.
                if (XValue.Attribute("oid") == null)
                    XValue.SetAttributeValue("oid", Page.OID);
                if (submit)
                {
                    using (var res = ReqHelper.Get("UserCore.ModelService:SubmitTraceEx",
                        Child.ID,
                        Page.Parent.TermInfo.ID,
                        Page.Parent.ID,
                        Page.OID,
                        ViewTime.SqlFmt(),
                        XValue.SqlFmt(true)))
                    {
                        string text = res.ReceiveText();
                        res.Close();
                        // The server must answer with code 0 and the body "1". Anything else
                        // throws before the local write, so the cache does not record a rejected
                        // submit.
                        if (!res.ResponseCode.Equals(0) || !text.Equals("1"))
                        {
                            throw new Exception(string.Format("Server Error : {0}\r\n{1}", res.ResponseCode, text));
                        }
                    }
                }
                // SQLite REPLACE overwrites any row that conflicts on the table's unique keys.
                // Change and Intime both receive the current time, and Stus stores the in-memory
                // status bits.
                var i = dbConnecter
                    .ExeSql(string.Format("REPLACE INTO RecordData (ChildID,CTID,MID,OID,Data,Stus,Change,Intime)" +
                    " VALUES({0},{1},{2},{3},'{4}',{5},'{6}','{7}');",
                    Child.ID,
                    Page.Parent.TermInfo.ID,
                    Page.Parent.ID,
                    Page.OID,
                    XValue.SqlFmt(true),
                    _classStatus,
                    XDate.Now.SqlFmt(),
                    XDate.Now.SqlFmt()
                    )
                    );
                // ExeSql's return is treated as the affected row count; below 1 means nothing was
                // stored.
                if(i < 1)
                {
                    throw new Exception("WriteRecordValueFailed.");
                }
            }
        }

        /// <summary>
        /// Null arguments leave the current page unchanged; the child setter below does the same.
        /// </summary>
        internal void SetPage(RecordPage page)
        {
            if (page != null)
                _page = page;
        }

        internal void SetChild(ChildInfo child)
        {
            if (child != null)
                _child = child;
        }

        /// <summary>
        /// 返回记录内部的XML
        /// </summary>
        public static implicit operator XElement(RecordValue v)
        {
            if (v != null)
                return v.XValue;
            return null;
        }
        /// <summary>
        /// 从以XML标记的值获取一个记录值对象
        /// </summary>
        public static implicit operator RecordValue(XElement x)
        {
            if (x != null)
                return new RecordValue(x, true);
            return null;
        }
        /// <summary>
        /// 从以XML 格式的字符串获取一个记录值对象
        /// </summary>
        public static implicit operator RecordValue(string xmlStr)
        {
            // XElement.Parse throws on malformed XML; null or empty strings give null instead.
            if (!string.IsNullOrEmpty(xmlStr))
                return new RecordValue(XElement.Parse(xmlStr), true);
            return null;
        }

        /// <summary>
        /// Returned by the collection indexer for missing children in place of null, so callers
        /// test IsEmpty.
        /// </summary>
        public static readonly RecordValue Empty = new RecordValue();


        /// <summary>
        /// For a single bit, this sets it or clears it. For a multi-bit mask, clearing removes only
        /// the bits currently set: with bitPos 6 and status 2, cur is 2 and the status becomes 0.
        /// Setting ORs in the whole mask.
        /// </summary>
        public void SetStatus(int bitPos, bool status)
        {
            int cur = _classStatus & bitPos;
            if (!cur.Equals(bitPos) && status)
            {
                _classStatus |= bitPos;
            }
            else if (cur.Equals(bitPos) && status == false)
            {
                _classStatus ^= bitPos;
            }
            else if(!cur.Equals(0) && !cur.Equals(bitPos) && !status)
            {
                _classStatus ^= cur;
            }
        }
        private bool GetStatus(int bitPos)
        {
            // True only when every bit of the mask is set.
            return (_classStatus & bitPos).Equals(bitPos);
        }


        /// <summary>
        /// 获取用户最后一次更新此记录的时间。
        /// </summary>
        public static DateTime LastChange(int childid, int termid, int hid)
        {
            using (SQLiter db = new SQLiter())
                return LastChange(db, childid, termid, hid);
        }

        /// <summary>
        /// 获取用户最后一次更新此记录的时间。
        /// </summary>
        public static DateTime LastChange(SQLiter dbConnctor, int childid, int termid, int hid)
        {
            var t = XDate.MinValue;
            // Takes the newest Intime for the child, term and MID, across all operator IDs.
            var scalar = dbConnctor.GetScalar(string.Format(
                    "SELECT Intime FROM RecordData" +
                    " WHERE ChildID={0} AND CTID={1} AND MID={2}" +
                    " ORDER BY Intime DESC LIMIT 1;",
                    childid, termid, hid));
            // The XDate.MinValue starting value is passed to ToDateTime together with the scalar.
            t = scalar.ToDateTime(t);
            return t;
        }
    }
    /// <summary>
    /// 以 ChildID 为键对实践报告中单个页面中对应记录的集合。
    /// </summary>
    public class RecordValueCollection : IEnumerable<KeyValuePair<int, RecordValue>>
    {
        Dictionary<int, RecordValue> _dict = null;
        RecordPage _page = null;

        internal RecordValueCollection(RecordPage page, Dictionary<int, XElement> vdict)
        {
            _page = page;
            // Each entry is built with its page and child and analysed at once, so one malformed
            // entry makes the whole constructor throw.
            _dict = vdict.ToDictionary(k => k.Key, v => new RecordValue(page, ChildInfo.GetChild(v.Key), v.Value));
        }

        internal RecordValueCollection(RecordPage page, int capacity)
        {
            _page = page;
            _dict = new Dictionary<int, RecordValue>(capacity);
        }



        /// <summary>
        /// Get never returns null: missing children give RecordValue.Empty.
        /// </summary>
        public RecordValue this[int childID]
        {
            get
            {
                RecordValue res = null;
                if (!_dict.TryGetValue(childID, out res))
                {
                    res = RecordValue.Empty;
                }
                return res;
            }
            set
            {
                // Assigning null is ignored; entries are never removed this way.
                if (value != null)
                {
                    RecordValue res = null;
                    if (_dict.TryGetValue(childID, out res))
                    {
                        // Keeps the stored instance and copies in the new XML through the implicit
                        // XElement conversion, so existing references stay valid and are
                        // re-analysed.
                        res.XValue = value;
                    }
                    else
                    {
                        // A value already analysed is stored as is, keeping whatever page and
                        // child it was built with.
                        if (!value.IsAnalyse)
                        {
                            value.SetPage(_page);
                            value.SetChild(ChildInfo.GetChild(childID));
                            value.AnalyseValue();
                        }
                        _dict.Add(childID, value);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the XML of an existing child or creates an analysed entry, and returns the
        /// stored instance either way.
        /// </summary>
        public RecordValue Add(int childID, XElement xvalue)
        {
            RecordValue rvalue = null;
            if (_dict.ContainsKey(childID))
            {
                rvalue = _dict[childID];
                rvalue.XValue = xvalue;
            }
            else
            {
                rvalue = new RecordValue(_page, ChildInfo.GetChild(childID), xvalue);
                _dict.Add(childID, rvalue);
            }
            return rvalue;
        }

        #region IEnumerable<KeyValuePair<int,RecordValue>> 成员

        /// <summary>
        /// This is the live dictionary enumerator, so adding a new child through the indexer or Add
        /// during enumeration makes it throw InvalidOperationException.
        /// </summary>
        public IEnumerator<KeyValuePair<int, RecordValue>> GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        #endregion
    }
}
