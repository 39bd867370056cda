/*
 * Keeps an ILList's items in a List<ILListItem> and also, in the same order, as child controls of
 * its inner panel, so an item's position in _items, its position in the panel's Controls and its
 * own Index stay equal. Each insert or removal renumbers the items after it and relinks the
 * neighbours through SetNext, so each item points forward to the one after it. Adding or inserting
 * also sizes the item from the list's ItemSize and ListStyle. SetHeight stretches the panel to the
 * last visible item or to the list's height. Methods that change the list lock on the collection
 * itself, so nested calls such as Remove into IndexOf reenter the same lock.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Simple.Forms
{
    /// <summary>
    /// ListBindable(false) tells designers not to offer this collection as a data-binding source.
    /// </summary>
    [ListBindable(false)]
    public class ILListItemCollection : IList, ICollection, IEnumerable<ILListItem>
    {
        private ListInnerPanel _panel = null;
        private ILList _list = null;
        /// <summary>
        /// Backing store whose order defines every item's Index; the initial capacity of 512 only
        /// avoids early regrowth.
        /// </summary>
        private List<ILListItem> _items = new List<ILListItem>(512);

        #region Constructor

        /// <summary>
        /// Precondition: panel must be a ListInnerPanel whose Parent is an ILList; otherwise the
        /// as-casts leave _panel or _list null, and methods that use them throw
        /// NullReferenceException.
        /// </summary>
        internal ILListItemCollection(Control panel)
        {
            _panel = panel as ListInnerPanel;
            _list = panel.Parent as ILList;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// 向集合中添加项
        /// </summary>
        /// <param name="item">要添加的项</param>
        /// <returns>项的索引</returns>
        public int Add(ILListItem item)
        {
            // The new index is the count before appending, so the fourth item gets 3; Controls.Add
            // also appends, which keeps the panel's child order matching _items.
            int index = -1;
            lock (this)
            {
                // 获取所添加项的索引
                index = _items.Count;
                // 添加控件
                _panel.Controls.Add(item);
                // 保存项
                _items.Add(item);
                // 设置索引
                item.SetIndex(index);
                // 设置链表的下一个元素在 List 中的 Index
                if (index > 0)
                {
                    // The previous last entry now points to the new one.
                    ILListItem i = _items[index - 1];
                    i.SetNext(item);
                }
                // The new last entry points to nothing, whatever link it had before.
                item.SetNext(null);
                // 设置大小
                if (_list.ListStyle == ListStyle.List)
                {
                    // In List style an item spans the panel less a small margin and, anchored
                    // right, stretches when the panel is resized; other styles use the fixed
                    // ItemSize.
                    item.Width = _panel.Width - 4;
                    item.Height = _list.ItemSize.Height;
                    item.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                }
                else
                {
                    item.Width = _list.ItemSize.Width;
                    item.Height = _list.ItemSize.Height;
                    item.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                }
                // Add does not call SetHeight; it only sets the panel's ReLayout flag, and it does
                // so under the panel's own lock.
                lock (_panel)
                {
                    _panel.ReLayout = true;
                }
            }
            return index;
        }

        /// <summary>
        /// 向集合中添加一个只包含文本的项
        /// </summary>
        /// <param name="text">文本</param>
        /// <returns>添加项</returns>
        public ILListItem Add(string text)
        {
            ILListItem item = null;
            if (text == null) throw new ArgumentNullException("text");
            item = new ILListItem(text);
            Add(item);
            return item;
        }

        /// <summary>
        /// 向集合中添加一个具有多列文本的项
        /// </summary>
        /// <param name="itemTexts">文本</param>
        /// <returns>添加项</returns>
        public ILListItem Add(string[] itemTexts)
        {
            ILListItem item = null;
            // An empty array adds nothing and returns null, and a null array throws
            // NullReferenceException on Length. The first string becomes the item text and the
            // rest become sub-items in order, so {"a","b","c"} gives text a with sub-items b and
            // c.
            if (itemTexts.Length > 0)
            {
                item = new ILListItem(itemTexts[0]);
                for (int i = 1; i < itemTexts.Length; i++)
                {
                    item.SubItems.Add(itemTexts[i]);
                }
                Add(item);
            }
            return item;
        }

        /// <summary>
        /// 向集合中添加一组项
        /// </summary>
        /// <param name="items">项集合</param>
        public void AddRange(ILListItemCollection items)
        {
            // Each item goes through Add one at a time, so each gets its own index, link and size.
            foreach (ILListItem item in items)
                Add(item);
        }
        /// <summary>
        /// 向集合中添加一组项
        /// </summary>
        /// <param name="items">项数组</param>
        public void AddRange(ILListItem[] items)
        {
            foreach (ILListItem item in items)
                Add(item);
        }

        /// <summary>
        /// 清空集合中的所有项
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                // The checked and selected sets are emptied first so they hold no items that have
                // left the list. With no items left, SetHeight resets the panel to the list
                // height, less the column header in List style with columns.
                _list.CheckedItems.Clear();
                _list.SelectedItems.Clear();
                _panel.Controls.Clear();
                _items.Clear();
                SetHeight();
            }
        }

        public bool Contains(ILListItem value)
        {
            return IndexOf(value) >= 0;
        }

        public int IndexOf(ILListItem item)
        {
            int index = -1;
            lock (this)
            {
                // Searches by Index rather than by reference, which works because _items stays
                // ordered by Index. The returned position is the first candidate, and a value
                // equal to Count means there is no candidate.
                index = _items.SortIndexOf(item, (e, v) => { return e.Index.CompareTo(v.Index); });
                if (index.Equals(_items.Count)) index = -1;
                else
                {
                    // Scans forward while Index still matches and returns the first entry equal to
                    // item. With Index 0..4 and a foreign item carrying Index 2, slot 2 matches
                    // Index but not identity and slot 3 has Index 3, so the result is -1.
                    for (int i = index; i < _items.Count; i++)
                    {
                        if (!_items[i].Index.Equals(item.Index))
                        {
                            index = -1;
                            break;
                        }
                        if (_items[i].Equals(item))
                        {
                            index = i;
                            break;
                        }
                        // Reaching the last slot without a match also means not found.
                        if (i == _items.Count - 1) index = -1;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// 将项插入项集合指定的位置
        /// </summary>
        /// <param name="index">指定的位置</param>
        /// <param name="item">项</param>
        public void Insert(int index, ILListItem item)
        {
            lock (this)
            {
                // 判断 index 是否超出范围
                if (index >= _items.Count) Add(item);
                else
                {
                    // 对后面所有节点重新计算索引
                    if (index < 0) index = 0;
                    // Later items are renumbered before the new one is placed. Inserting at 1 into
                    // three items moves Index 1 and 2 to 2 and 3, and the new item takes 1.
                    for (int i = index; i < _items.Count; i++)
                    {
                        ILListItem li = _items[i];
                        li.SetIndex(li.Index + 1);
                    }
                    // 将项插入 _items
                    _items.Insert(index, item);
                    // 将项设置索引
                    item.SetIndex(index);
                    // 将控件插入 _panel
                    _panel.Controls.Add(item);
                    // Controls.Add appends the control, so SetChildIndex moves it to its position
                    // in _items; Remove and RemoveAt depend on that match when they remove by
                    // position.
                    _panel.Controls.SetChildIndex(item, index);

                    // 设置链表关系
                    #region 设置链表关系

                    // 设置前导节点的 Next
                    ILListItem previous = null;
                    // At index 0 there is no predecessor to relink.
                    if (index > 0)
                    {
                        previous = _items[index - 1];
                        previous.SetNext(item);
                    }
                    // 设置后续节点的 Next
                    int nextIndex = index + 1;
                    // The successor is the item that used to occupy index; it always exists here
                    // because index was below the old count.
                    if (nextIndex < _items.Count) item.SetNext(_items[nextIndex]);

                    #endregion

                    // 设置大小
                    if (_list.ListStyle == ListStyle.List)
                    {
                        // List style uses a margin of 2 here, with the same right anchoring as in
                        // Add.
                        item.Width = _panel.Width - 2;
                        item.Height = _list.ItemSize.Height;
                        item.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    }
                    else
                    {
                        item.Width = _list.ItemSize.Width;
                        item.Height = _list.ItemSize.Height;
                        item.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    }
                }
                // Runs on both branches, including the append path, so the panel height follows
                // the new last visible item.
                SetHeight();
            }
        }

        public ILListItem Insert(int index, string[] itemTexts)
        {
            if (itemTexts == null || itemTexts.Length < 1) throw new ArgumentNullException("itemTexts");
            ILListItem item = new ILListItem(itemTexts[0]);
            if (itemTexts.Length > 1)
            {
                for (int i = 1; i < itemTexts.Length; i++)
                {
                    item.SubItems.Add(itemTexts[i]);
                }
            }
            Insert(index, item);
            return item;
        }

        public ILListItem Insert(int index, string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            ILListItem item = new ILListItem(text);
            Insert(index, item);
            return item;
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// 移除指定的项
        /// </summary>
        /// <param name="item">要移除项</param>
        public void Remove(ILListItem item)
        {
            lock (this)
            {
                // IndexOf reenters this lock; an item that is not present makes Remove return
                // silently without changing anything.
                int index = IndexOf(item);
                if (index < 0) return;
                _list.CheckedItems.Remove(item);
                _list.SelectedItems.Remove(item);
                // The same position is removed from _items and from the panel's Controls, which
                // matches only while both keep the same order.
                _items.RemoveAt(index);
                _panel.Controls.RemoveAt(index);

                // 对后面所有节点重新计算索引
                for (int i = index; i < _items.Count; i++)
                {
                    // Items after the gap move down by one, which restores Index equal to
                    // position.
                    ILListItem li = _items[i];
                    li.SetIndex(li.Index - 1);
                }

                #region 设置前导节点的 Next

                // The predecessor now links to the item that slid into index, or to null when the
                // last item was removed; removing index 0 leaves no predecessor to fix.
                if (index > 0)
                {
                    ILListItem next = null;
                    if (index < _items.Count) next = _items[index];
                    _items[index - 1].SetNext(next);
                }

                #endregion

                // Recomputes from the remaining visible items, so the panel can shrink.
                SetHeight();
            }
        }

        /// <summary>
        /// 移除指定位置的项
        /// </summary>
        /// <param name="index">索引</param>
        public void RemoveAt(int index)
        {
            // Unlike Remove, an index outside 0..Count-1 makes the List<T> indexer throw
            // ArgumentOutOfRangeException before anything changes; the remaining steps mirror
            // Remove.
            lock (this)
            {
                // 获取要移除的项
                ILListItem item = _items[index];
                _list.CheckedItems.Remove(item);
                _list.SelectedItems.Remove(item);
                _items.RemoveAt(index);
                _panel.Controls.RemoveAt(index);

                // 对后面所有节点重新计算索引
                for (int i = index; i < _items.Count; i++)
                {
                    ILListItem li = _items[i];
                    li.SetIndex(li.Index - 1);
                }

                #region 设置前导节点的 Next

                if (index > 0)
                {
                    ILListItem next = null;
                    if (index < _items.Count) next = _items[index];
                    _items[index - 1].SetNext(next);
                }

                #endregion

                SetHeight();
            }
        }

        /// <summary>
        /// Read-only indexer; the IList setter below throws NotSupportedException.
        /// </summary>
        public ILListItem this[int index]
        {
            get { return _items[index]; }
        }

        public void CopyTo(Array array, int index)
        {
            // Copies from the panel's control collection, not from _items; the two hold the same
            // items in the same order only while Controls mirrors _items.
            _panel.Controls.CopyTo(array, index);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // Returns the panel's control collection, while the methods here lock on the
            // collection object itself.
            get { return _panel.Controls; }
        }

        /// <summary>
        /// 设置面板高度
        /// 就是重新计算 Panel 的总高度
        /// <para>也就是列表的最后一项的位置</para>
        /// <para>不用在运行过程中随时调用</para>
        /// <para>如果项的组合方式是可见在前，不可见在后，调用</para>
        /// </summary>
        internal void SetHeight(Control lastItem = null)
        {
            // With lastItem given, the height comes from that control; otherwise it comes from the
            // last visible entry of _items. The panel is at least as tall as the list, or, in List
            // style with columns, as tall as the list minus the column header and one pixel.
            int height = 0;
            if (lastItem != null)
            {
                if (_list.ListStyle != ListStyle.List || !_list.ShowColumns)
                {
                    // Adds a 2-pixel gap below the bottom item.
                    height = lastItem.Bottom + 2;
                    if (height < _list.Height) height = _list.Height;
                    _panel.Height = height;
                }
                else
                {
                    height = lastItem.Bottom + 2;
                    // With list height 300, ColumnHeight 24 and last bottom 100: 102 + 24 + 1 =
                    // 127 < 300, so the panel becomes 275 and fills the area under the header.
                    if (height + _list.ColumnHeight + 1 < _list.Height)
                        height = _list.Height - _list.ColumnHeight - 1;
                    _panel.Height = height;
                }
            }
            else
            {
                // Hidden items are skipped, so the height ends at the last visible item in list
                // order.
                List<ILListItem> items = _items.Where(v => v.Visible).ToList();
                if (items.Count > 0)
                {
                    ILListItem i;
                    if (_list.ListStyle != ListStyle.List || !_list.ShowColumns)
                    {
                        i = items[items.Count - 1];
                        height = i.Bottom + 2;
                        if (height < _list.Height) height = _list.Height;
                        _panel.Height = height;
                    }
                    else
                    {
                        i = items[items.Count - 1];
                        height = i.Bottom + 2;
                        if (height + _list.ColumnHeight + 1 < _list.Height)
                            height = _list.Height - _list.ColumnHeight - 1;
                        _panel.Height = height;
                    }
                    items.Clear();
                }
                else
                {
                    // With no visible item the panel just fills the list; Math.Max keeps the
                    // header case from going negative.
                    if (_list.ListStyle != ListStyle.List || !_list.ShowColumns) _panel.Height = _list.Height;
                    else _panel.Height = Math.Max(_list.Height - _list.ColumnHeight - 1, 0);
                }
                items = null;
            }
        }

        #endregion

        #region Explicit Interface Implementation

        #region IList Members

        int IList.Add(object value)
        {
            // The cast throws InvalidCastException for an object that is not an ILListItem; the
            // other object overloads cast the same way.
            return Add((ILListItem)value);
        }

        void IList.Clear()
        {
            Clear();
        }

        bool IList.Contains(object value)
        {
            return Contains((ILListItem)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((ILListItem)value);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (ILListItem)value);
        }

        bool IList.IsFixedSize
        {
            get { return IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            Remove((ILListItem)value);
        }

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set
            {
                // Items can be replaced only through Remove and Insert; direct assignment is
                // refused.
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        int ICollection.Count
        {
            get { return Count; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<ILListItem> Members

        public IEnumerator<ILListItem> GetEnumerator()
        {
            // Enumerates _items in Index order; List<T> throws InvalidOperationException if the
            // collection changes during enumeration.
            return _items.GetEnumerator();
        }

        #endregion

        #endregion
    }
}
