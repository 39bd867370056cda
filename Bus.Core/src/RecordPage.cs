/*
 * RecordPage wraps one page element of a model's XML. On construction it reads the page's id, name
 * and state, and counts its direct child controls by the role bits in each control's "type"
 * attribute. It also keeps one answer value per child in a RecordValueCollection keyed by child
 * ID. LoadValueData fills those values from the RecordData table, filtered by this page's OID, the
 * model's term ID and the model ID. GetTeacherDoneCount uses the same keys to read one stored
 * answer. The two copy methods build a region document with one child entry per child and send it
 * to the SubChildsTraceEx service. If the service reports success, they write the copied values
 * back into the collection and call Update(false) on them.
 */
namespace Bus.Core
{
    #region Using Directive

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Simple.Net;
    using Bus.Tools;
    using Simple.DB;

    #endregion

    /// <summary>
    /// 答题页面数据模型。
    /// </summary>
    public class RecordPage : IComparable, IComparable<RecordPage>
    {
        #region Private Fields

        /// <summary>
        /// Filled by int.TryParse in AnalysePage, so a non-numeric "id" attribute leaves it at 0.
        /// </summary>
        private int _id = 0;
        private int _teacherCtrl;
        private int _sort = 0;
        private string _name = string.Empty;
        private XElement _xPage = null;
        private int _userCtrl = 0;
        /// <summary>
        /// Counts role hits, not elements: a control carrying both role bits adds 2 here, so this
        /// can exceed the number of controls.
        /// </summary>
        private int _totalCtrl = 0;
        private RecordModel _parent = null;
        private RecordValueCollection _values = null;
        /// <summary>
        /// Stays Enable unless the page node has a "stus" attribute; AnalysePage resets it on every
        /// call.
        /// </summary>
        private GeneralState _state = GeneralState.Enable;

        /// <summary>
        /// Key used both in RecordData queries (OID column) and as the "oid" attribute written into
        /// copied answer XML.
        /// </summary>
        private int _oid;

        #endregion

        #region Public Properties

        /// <summary>
        /// 获取原始的数据库ID
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// 获取在界面中的标识
        /// </summary>
        public int OID { get => _oid; private set => _oid = value; }

        /// <summary>
        /// 获取或设置页面次序
        /// </summary>
        public int Sort
        {
            get
            {
                return _sort;
            }
            set
            {
                _sort = value;
            }
        }

        /// <summary>
        /// 获取或设置页面名称（英文名称）
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// 获取原始的模型Page节点
        /// </summary>
        public XElement XPage
        {
            get
            {
                return _xPage;
            }
        }

        /// <summary>
        /// 获取用户可操作的控件数
        /// </summary>
        public int UserCtrlCount
        {
            get
            {
                return _userCtrl;
            }
        }

        /// <summary>
        /// 获取老师可操作的控件数
        /// </summary>
        public int TeacherCtrlCount
        {
            get
            {
                return _teacherCtrl;
            }
        }

        /// <summary>
        /// 获取控件总数
        /// </summary>
        public int TotalCtrlCount
        {
            get
            {
                return _totalCtrl;
            }
        }

        /// <summary>
        /// 获取该页面所属的模型
        /// </summary>
        public RecordModel Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// 获取答题过程数据
        /// </summary>
        public RecordValueCollection Values
        {
            get
            {
                return _values;
            }
        }

        /// <summary>
        /// 获取或设置当前页面的操作状态
        /// </summary>
        public GeneralState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The value collection is created before AnalysePage runs and is sized from the term's
        /// child count. AnalysePage then overwrites the state, id, name and counters from the node.
        /// </summary>
        internal RecordPage(RecordModel owner, int oid, int sort, XElement pageNode)
        {
            _parent = owner;
            _xPage = pageNode;
            OID = oid;
            _sort = sort;
            _values = new RecordValueCollection(this, owner.TermInfo.Children.Count);
            AnalysePage();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 分析当前页面信息
        /// </summary>
        public void AnalysePage()
        {
            // A null node skips parsing and leaves the fields as they were; on construction that
            // means id 0, an empty name, zero counts and Enable.
            if (_xPage == null) return;
            // Both "id" and "ename" must be present: reading .Value from a missing attribute
            // throws a NullReferenceException.
            int.TryParse(_xPage.Attribute("id").Value, out _id);
            _name = _xPage.Attribute("ename").Value;

            if (_xPage.Attribute("stus") != null)
            {
                // The parsed number is cast without a range check, so any integer becomes a
                // GeneralState, even one with no named member; a non-numeric value throws.
                _state = (GeneralState)int.Parse(_xPage.Attribute("stus").Value);
            }
            else
                _state = GeneralState.Enable;

            XElement[] ctrls = _xPage.Elements().ToArray();
            // Resetting first keeps repeated calls from adding to earlier totals.
            _totalCtrl = _userCtrl = _teacherCtrl = 0;
            
            int type;
            foreach (XElement ctrl in ctrls)
            {
                if (ctrl.Attribute("type") != null)
                {
                    type = int.Parse(ctrl.Attribute("type").Value);
                    // The role tests are independent bit tests. A type holding both role bits
                    // raises the user, teacher and total counts. A type holding neither, or a
                    // control with no "type" attribute, is not counted at all.
                    if ((type & (int)RecordModel.ControlMode.UserRole) == (int)RecordModel.ControlMode.UserRole)
                    {
                        _userCtrl++;
                        _totalCtrl++;
                    }
                    if ((type & (int)RecordModel.ControlMode.TeacherRole) == (int)RecordModel.ControlMode.TeacherRole)
                    {
                        _teacherCtrl++;
                        _totalCtrl++;
                    }
                }
            }
        }

        /// <summary>
        /// 加载当前页面的测评数据
        /// </summary>
        public void LoadValueData()
        {
            // Opens and disposes its own connection; the overload below lets a caller reuse one
            // connection across several pages.
            using (SQLiter dbConnecter = new SQLiter())
            {
                LoadValueData(dbConnecter);
            }
        }

        /// <summary>
        /// 加载当前页面的测评数据
        /// </summary>
        public void LoadValueData(SQLiter dbConnecter)
        {
            // Each returned row adds one child's answer. The ChildID column is unboxed straight to
            // int, and the Data column must parse as XML, otherwise XElement.Parse throws and the
            // rest of the rows are not loaded.
            List<object[]> data = dbConnecter.GetArray(string.Format("SELECT ChildID,Data,Stus FROM RecordData WHERE OID={0} AND CTID={1} AND MID={2};", OID, Parent.TermInfo.ID, Parent.ID));
            if (data != null && data.Count > 0)
            {
                foreach (object[] item in data)
                {
                    _values.Add((int)item[0], XElement.Parse(item[1].ToString()));
                }
            }
        }

        /// <summary>
        /// Returns the English name, which is empty until AnalysePage has read an "ename".
        /// </summary>
        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Orders by Sort alone; a null argument returns -1, so null entries sort after every page,
        /// and pages with equal Sort compare as 0.
        /// </summary>
        public int CompareTo(RecordPage other)
        {
            if (other == null) return -1;
            return _sort.CompareTo(other._sort);
        }

        public int CompareTo(object obj)
        {
            // Objects that are not RecordPage become null here, so they are treated like null.
            return CompareTo(obj as RecordPage);
        }

        /// <summary>
        /// 获取老师手动评估项的完成数
        /// </summary>
        /// <param name="childID">测评的小孩标识</param>
        /// <returns>控件完成的个数</returns>
        public int GetTeacherDoneCount(int childID)
        {
            using (SQLiter dbConnecter = new SQLiter())
            {
                return GetTeacherDoneCount(dbConnecter, childID);
            }
        }

        /// <summary>
        /// 获取老师手动评估项的完成数
        /// </summary>
        /// <param name="childID">测评的小孩标识</param>
        /// <returns>控件完成的个数</returns>
        public int GetTeacherDoneCount(SQLiter dbConnecter, int childID)
        {
            // The result is 0 when no row matches or when the stored text is not valid XML,
            // because the parse failure is swallowed below.
            int count = 0;
            XElement xvalue = null;
            // Like LoadValueData this lookup is limited to the model's term.
            object dbValue = dbConnecter.GetScalar(string.Format("SELECT Data FROM RecordData WHERE ChildID={0} AND MID={1} AND OID={2} AND CTID={3};", childID, _parent.ID, OID, _parent.TermInfo.ID));
            if (dbValue != null)
            {
                try
                {
                    xvalue = XElement.Parse(dbValue.ToString(), LoadOptions.None);
                }
                catch
                {
                    xvalue = null;
                }
            }

            if (xvalue != null)
            {
                // Joins the page's controls with the answer's elements by the string value of
                // "id". Every element on both sides must carry an "id" attribute, or .Value
                // throws. An answer element that matches two controls is counted once per control.
                var items = from o in _xPage.Elements()
                            join i in xvalue.Elements() on o.Attribute("id").Value equals i.Attribute("id").Value
                            select new { Ctrl = o, Value = i };

                foreach (var item in items.ToArray())
                {
                    // Only teacher-role controls whose answer element has non-empty text count as
                    // done, so a control answered only through attributes is not counted; controls
                    // without a "type" attribute are skipped as in AnalysePage.
                    if (item.Ctrl.Attribute("type") != null && (int.Parse(item.Ctrl.Attribute("type").Value) & (int)RecordModel.ControlMode.TeacherRole) == (int)RecordModel.ControlMode.TeacherRole && !string.IsNullOrEmpty(item.Value.Value))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 复制屏障测评结果数据到指定的小孩身上
        /// </summary>
        /// <param name="data">测评数据</param>
        /// <param name="childs">测评的小孩</param>
        /// <param name="viewTime">测评数据的产生时间</param>
        public void CopyPDataToChilds(string data, ChildInfo[] childs, DateTime viewTime)
        {
            // With no children, nothing is sent and no value changes.
            if (childs == null || childs.Length < 1) return;
            StringBuilder sb = new StringBuilder(1024);
            // The data must be a single well-formed element. When it lacks "oid", it is
            // re-serialized from the element so that every child's copy carries this page's OID.
            XElement xdata = XElement.Parse(data);
            if (xdata.Attribute("oid") == null)
            {
                xdata.SetAttributeValue("oid", OID);
                data = xdata.SqlFmt(true);
            }
            sb.Append("<region>");
            foreach (ChildInfo item in childs)
            {
                // The same answer text is inserted raw under every child id, so it must already be
                // valid XML.
                sb.AppendFormat("<child id=\"{0}\">{1}</child>", item.ID, data);
            }
            sb.Append("</region>");
            string xmlData = sb.ToString();

            // Sends the term ID, the model ID, the formatted view time and the region document as
            // arguments.
            THHPResponse response = ReqHelper.Get("UserCore.ModelService:SubChildsTraceEx",
                Parent.TermInfo.ID,
                Parent.ID,
                viewTime.SqlFmt(),
                xmlData);
            string result = response.ReceiveText();
            response.Close();
            response.Dispose();
            // Success needs response code 0 and a result that reads as a number of at least 1;
            // otherwise the code and the raw result are thrown together, and no local value is
            // touched.
            if (!response.ResponseCode.Equals(0) || Simple.Expansion.ToInt32(result, 0) < 1)
            {
                throw new Exception(string.Format("Server Error : {0}\r\n{1}", response.ResponseCode, result));
            }

            // Re-parses the exact text that was sent, so each child's local value matches the
            // server copy. Element("page") expects the data's root element to be named page, or
            // the value receives null.
            XElement[] xItems = XElement.Parse(xmlData).Elements("child").ToArray();
            int cid = 0;
            foreach (XElement item in xItems)
            {
                cid = Simple.Expansion.ToInt32(item.Attribute("id").Value, 0);
                // A non-empty value keeps its object and only has its XML replaced; an empty slot
                // gets a new RecordValue converted from the element.
                if (!Values[cid].IsEmpty)
                    Values[cid].XValue = item.Element("page");
                else
                    Values[cid] = (RecordValue)item.Element("page");
                Values[cid].Update(false);
            }
        }

        /// <summary>
        /// 复制评估方案的评估结果数据到指定的小孩身上
        /// </summary>
        /// <param name="data">测评数据</param>
        /// <param name="childs">测评的小孩</param>
        /// <param name="viewTime">测评数据的产生时间</param>
        public void CopyEDataToChilds(string data, int max, ChildInfo[] childs, DateTime viewTime)
        {
            if (childs == null || childs.Length < 1) return;
            XElement xdata = XElement.Parse(data);
            XElement xvalue = null;
            string value = string.Empty;
            XElement[] items = null;
            StringBuilder sb = new StringBuilder(1024);
            sb.Append("<region>");

            foreach (ChildInfo child in childs)
            {
                // A child with no answer yet gets a fresh page element that wraps the data,
                // stamped with id, oid, viewtime and change in the sortable "s" format.
                if (_values[child.ID].IsEmpty)
                {
                    value = string.Format("<page id=\"{0}\" oid=\"{1}\" viewtime=\"{3:s}\" change=\"{4:s}\">{2}</page>", _id, OID, data, viewTime, XDate.Now);
                }
                else
                {
                    // A child with an existing answer gets the data merged into it: the first
                    // control with the same element name and "id" is updated, or a new control
                    // holding only that id is appended and filled.
                    xvalue =(XElement)_values[child.ID];
                    items = xvalue.Elements(xdata.Name).Where(e=>
                    {
                        return e.Attribute("id") != null && xdata.Attribute("id") != null && e.Attribute("id").Value.Equals(xdata.Attribute("id").Value);
                    }).ToArray();

                    if (items.Length > 0)
                        SetECopyData(xdata, items.First(), max);
                    else
                    {
                        XElement xctrl = new XElement(xdata.Name, xdata.Attribute("id"));
                        SetECopyData(xdata, xctrl, max);
                        xvalue.Add(xctrl);
                    }

                    // Both timestamps are refreshed on every merge, while "oid" is added only when
                    // absent.
                    xvalue.SetAttributeValue("viewtime", viewTime.ToString("s"));
                    xvalue.SetAttributeValue("change", XDate.Now.ToString("s"));
                    if(xvalue.Attribute("oid") == null)
                        xvalue.SetAttributeValue("oid", OID);
                    value = xvalue.Trim();
                }
                sb.AppendFormat("<child id=\"{0}\">{1}</child>", child.ID, value);
                // The local value is replaced before the request, so a server error thrown below
                // leaves it replaced but not passed to Update.
                _values[child.ID] = (RecordValue)value;
            }
            sb.Append("</region>");
            THHPResponse response = ReqHelper.Get("UserCore.ModelService:SubChildsTraceEx",
                Parent.TermInfo.ID,
                Parent.ID,
                viewTime.SqlFmt(),
                sb.ToString());

            string result = response.ReceiveText();
            response.Close();
            response.Dispose();
            if (!response.ResponseCode.Equals(0) || Simple.Expansion.ToInt32(result, 0) < 1)
            {
                throw new Exception(string.Format("Server Error : {0}\r\n{1}", response.ResponseCode, result));
            }
            Expansion.Clear(sb);
            sb = null;

            // Update(false) runs only after the server accepts the whole region, once per child in
            // the original array.
            foreach (ChildInfo child in childs)
            {
                RecordValue selvalue = _values[child.ID];
                if (!selvalue.IsEmpty)
                    selvalue.Update(false);
            }
        }

        /// <summary>
        /// Applies one copied control to a child's control element. An "input" control has its
        /// "data" attribute overwritten. An "album" or "video" control gets the first item from the
        /// copied data appended, but only while it holds fewer than max items and no existing item
        /// has the same path, ignoring case under the current culture. For example, with max 3,
        /// existing paths a.jpg and B.jpg, and an incoming b.jpg, nothing is added; an incoming
        /// c.jpg is added, and after that no more items fit. Other element names change nothing.
        /// </summary>
        private void SetECopyData(XElement xdata, XElement xvalue, int max)
        {
            switch (xdata.Name.ToString())
            {
                case "input":
                    xvalue.SetAttributeValue("data", xdata.Attribute("data").Value);
                    break;
                case "album":
                case "video":
                    if (xvalue.Elements().Count() < max)
                    {
                        // The item still belongs to xdata, so Add copies it into xvalue instead of
                        // moving it. First() throws if the copied control has no child items, and
                        // every item needs a "path" attribute for the comparison.
                        XElement xdataItem = xdata.Elements().First();

                        if (xvalue.Elements().Where(v => v.Attribute("path").Value.
                            Equals(xdataItem.Attribute("path").Value,StringComparison.CurrentCultureIgnoreCase)).Count() < 1)
                            xvalue.Add(xdataItem);
                    }
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// 页面的操作状态（页面的 stus）
    /// </summary>
    public enum GeneralState { Enable = 1 }
}
