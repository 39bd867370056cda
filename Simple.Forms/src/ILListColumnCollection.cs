/*
 * Keeps the ordered list of column controls for a column panel and mirrors every add and remove in
 * the panel's Controls collection. Each column carries its position through SetIndex: Add gives it
 * the current count, and both remove methods move every later column's Index down by one so stored
 * indexes keep matching list positions. IndexOf relies on that ordering, searching by Index and
 * then confirming identity. The non-generic IList and ICollection members forward to the typed
 * ones, casting their object arguments. Mutators lock on the collection itself, and AddRange's
 * calls to Add re-enter that same lock.
 */
using System;
using System.Collections.Generic;
using Simple;

namespace Simple.Forms {

    #region 列表列集合 - [ ILListColumnCollection ] + ILListColumnCollection()

    /// <summary>
    /// 列表列集合
    /// </summary>
    [System.ComponentModel.ListBindable(false)]
    public class ILListColumnCollection : System.Collections.IList, System.Collections.ICollection, System.Collections.Generic.IEnumerable<ILListColumn>, System.Collections.IEnumerable {

        #region 字段

        /// <summary>
        /// Panel hosting the column controls; set by the internal constructor and used without a
        /// null check by Add and both remove methods.
        /// </summary>
        ILColumnPanel _panel = null;
        List<ILListColumn> _cols = new List<ILListColumn>(20);
        ILListColumn _autoCol = null;

        #endregion

        #region 列表列集合 - ILListColumnCollection();

        internal ILListColumnCollection(ILColumnPanel panel) {
            _panel = panel;
        }

        #endregion

        #region 方法

        #region Add(…); AddRange(…); Clear()

        /// <summary>
        /// 加入列
        /// </summary>
        public int Add(ILListColumn column) {
            // 异常
            if (column == null) {
                // A null column is not added; -1 is returned instead of an index.
                return -1;
            }

            lock(this) {

                System.Diagnostics.Debug.Assert(_panel != null, "错误的引用地址");

                // 加入控件
                int index = _cols.Count;
                // The new column's Index is its list position, e.g. 3 when three columns are
                // already held.
                column.SetIndex(index);

                column.Visible = true;
                _panel.Controls.Add(column);
                _cols.Add(column);
                // Each column is made as tall as the panel.
                column.Height = _panel.Height;

                ILListColumn preCol;
                System.Drawing.Point p;
                if (column.AutoColumn) {
                    // A column flagged AutoColumn is passed to the panel's ChangeAutoCloumn before
                    // the placement check below reads AutoCloumn.
                    _panel.ChangeAutoCloumn(column);
                }
                if (_panel.AutoCloumn != null) {
                    // Only when the panel has an auto column is a later column placed here: right
                    // after the previous one and anchored top-right, e.g. a previous column at
                    // (100,0) with width 80 puts this one at (180,0). The first column keeps its
                    // own location.
                    if (index > 0) {
                        preCol = _cols[index - 1];
                        p = preCol.Location;
                        p.Offset(preCol.Width, 0);
                        column.Location = p;
                        column.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// 加入列
        /// </summary>
        public ILListColumn Add(string text) {
            ILListColumn column = new ILListColumn(text);
            Add(column);
            return column;
        }

        /// <summary>
        /// 加入列集合
        /// </summary>
        public void AddRange(ILListColumnCollection columns) {
            lock(this) {
                // Add takes the same lock again; a C# lock is re-entrant on one thread, so each
                // column goes through the full Add path and null entries just yield -1.
                foreach(ILListColumn col in columns) {
                    Add(col);
                }
            }
        }

        /// <summary>
        /// 加入列集合
        /// </summary>
        public void AddRange(ILListColumn[] columns) {
            lock(this) {
                foreach(var col in columns) {
                    Add(col);
                }
            }
        }

        /// <summary>
        /// 清除列集合
        /// </summary>
        public void Clear() {
            lock(this) {
                // Only the columns leave the panel; the "check all" box stays.
                foreach (ILListColumn col in _cols) _panel.Controls.Remove(col);
                // _autoCol is reset as well; nothing is renumbered because the list is now empty.
                _cols.Clear();
                _autoCol = null;
            }
        }
        #endregion

        #region Contains(…); IndexOf(…)

        /// <summary>
        /// 是否包含列
        /// </summary>
        public bool Contains(ILListColumn column) {
            return IndexOf(column) >= 0;
        }

        /// <summary>
        /// 正取目标项
        /// </summary>
        public int IndexOf(ILListColumn column) {
            int index = -1;
            lock(this) {

                // SortIndexOf is given a comparer on Index only, so columns sharing one Index are
                // not told apart here; a result equal to Count means no start position and gives
                // -1.
                index = _cols.SortIndexOf(column, (e, v) => e.Index.CompareTo(v.Index));
                if(index.Equals(_cols.Count)) {
                    index = -1;
                } else {
                    // Scan forward while Index still matches, returning the first position holding
                    // this very column; a different Index, or reaching the end without a match,
                    // gives -1.
                    for(int i = index; i < _cols.Count; i++) {
                        if(!_cols[i].Index.Equals(column.Index)) {
                            index = -1;
                            break;
                        } else if(_cols[i].Equals(column)) {
                            index = i;
                            break;
                        }
                        if(i == _cols.Count - 1) index = -1;
                    }
                }
            }
            return index;
        }

        #endregion

        #region 移除…；RemoveAt(…)

        /// <summary>
        /// 移除指定的项
        /// </summary>
        public void Remove(ILListColumn column) {
            lock(this) {
                int index = IndexOf(column);
                if(index < 0) {
                    // A column not in the collection is ignored.
                    return;
                }
                // The column leaves both list and panel; later columns take an Index one lower, so
                // removing position 1 from indexes 0,1,2,3 leaves 0,1,2.
                _cols.RemoveAt(index);
                _panel.Controls.Remove(column);
                ILListColumn col;
                for(int i = index; i < _cols.Count; i++) {
                    col = _cols[i];
                    col.SetIndex(col.Index - 1);
                }
            }
        }

        /// <summary>
        /// 移除目标索引项
        /// </summary>
        public void RemoveAt(int index) {
            lock(this) {
                // No range check here: an out-of-range index makes the List indexer throw
                // ArgumentOutOfRangeException.
                ILListColumn col = _cols[index];
                _cols.RemoveAt(index);
                _panel.Controls.Remove(col);

                for(int i = index; i < _cols.Count; i++) {
                    col = _cols[i];
                    col.SetIndex(col.Index - 1);
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// 目标列
        /// </summary>
        public ILListColumn this[int index] {
            get { return _cols[index]; }
        }

        /// <summary>
        /// 复制到数组
        /// </summary>
        public void CopyTo(ILListColumn[] array, int index) {
            _cols.CopyTo(array, index);
        }

        /// <summary>
        /// 获取集合中元素的数目
        /// </summary>
        public int Count {
            get { return _cols.Count; }
        }

        /// <summary>
        /// 是否拥有固定大小
        /// </summary>
        public bool IsFixedSize {
            get { return false; }
        }
        /// <summary>
        /// 是否为只读项 
        /// </summary>
        public bool IsReadOnly {
            get { return false; }
        }
        /// <summary>
        /// 是否为线程同步
        /// </summary>
        public bool IsSynchronized {
            get { return false; }
        }

        /// <summary>
        /// 获取可用于同步 Array 访问的对象
        /// </summary>
        public object SyncRoot {
            get { return _panel; }
        }

        #region System.Collections.IEnumerable 成员

        public System.Collections.IEnumerator GetEnumerator() {
            return _cols.GetEnumerator();
        }

        #endregion

        #region System.Collections.IList 成员

        int System.Collections.IList.Add(object value) {
            // A value that is not an ILListColumn fails the cast with InvalidCastException; null
            // passes through and yields -1.
            return Add((ILListColumn)value);
        }

        void System.Collections.IList.Clear() {
            Clear();
        }

        bool System.Collections.IList.Contains(object value) {
            return Contains((ILListColumn)value);
        }

        int System.Collections.IList.IndexOf(object value) {
            return IndexOf((ILListColumn)value);
        }

        void System.Collections.IList.Insert(int index, object value) {
            // The index argument is ignored and the column is appended as in Add.
            Add((ILListColumn)value);
        }

        bool System.Collections.IList.IsFixedSize {
            get { return IsFixedSize; }
        }

        bool System.Collections.IList.IsReadOnly {
            get { return IsReadOnly; }
        }

        void System.Collections.IList.Remove(object value) {
            Remove((ILListColumn)value);
        }

        void System.Collections.IList.RemoveAt(int index) {
            RemoveAt(index);
        }

        object System.Collections.IList.this[int index] {
            get { return this[index]; }
            // Columns cannot be replaced through the non-generic indexer.
            set { throw new NotSupportedException(); }
        }
        #endregion

        #region System.Collections.ICollection 成员

        void System.Collections.ICollection.CopyTo(Array array, int index) {
            ((System.Collections.ICollection)_cols).CopyTo(array, index);
        }

        int System.Collections.ICollection.Count {
            get { return Count; }
        }

        bool System.Collections.ICollection.IsSynchronized {
            get { return IsSynchronized; }
        }

        object System.Collections.ICollection.SyncRoot {
            get { return SyncRoot; }
        }

        #endregion

        #region System.Collections.Generic.IEnumerable<ILListColumn> 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<ILListColumn> System.Collections.Generic.IEnumerable<ILListColumn>.GetEnumerator() {
            // Both enumerators walk the inner List directly, so adding or removing columns during
            // enumeration makes the enumerator throw InvalidOperationException.
            return _cols.GetEnumerator();
        }
        #endregion

    }
    #endregion
}
