/*
 * Keeps the selected items of an ILList in a list ordered by each item's Index and reports changes
 * through the owning list's OnSelectedChanged. Add inserts only items already flagged Selected,
 * and reads Control.ModifierKeys at call time to choose between single selection, additive
 * selection and a Shift range measured from the anchor _lastFocus. Remove likewise only clears a
 * selected item's flag and takes out entries whose flag is already false. One reused event-args
 * object gets an old snapshot before each change and a new one after it. fromRange folds a whole
 * SetSelectedItems call into one notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Simple.Forms {
    /// <summary>
    /// 选项集合
    /// </summary>
    public class ILListSelectionCollection:IList,ICollection, IEnumerable<ILListItem> {
        
        private ILListSelectionCollection() {
            
        }
        /// <summary>
        /// Binds to the owning list, whose MultiSelect, Items and OnSelectedChanged drive the
        /// selection logic.
        /// </summary>
        internal ILListSelectionCollection(ILList list) {
            this._list = list;
        }
        private ILList _list = null;
        /// <summary>
        /// Kept in ascending Index order; IndexOf, Add and the Shift trimming all rely on it.
        /// </summary>
        private List<ILListItem> _items = new List<ILListItem>(512);
        /// <summary>
        /// Becomes Shift only while Add extends a range, so any Add that runs meanwhile skips the
        /// range branch and raises no event.
        /// </summary>
        private Keys _modifierKeys = Keys.None;
        /// <summary>
        /// Anchor for Shift ranges; Add sets it when Shift is not held, and Clear, SelfClear,
        /// Remove and RemoveAt reset it.
        /// </summary>
        internal ILListItem _lastFocus = null;
        /// <summary>
        /// A single args object is reused for every notification, its old and new arrays
        /// overwritten each time.
        /// </summary>
        private ILSelectChangedEventArgs _args = new ILSelectChangedEventArgs();
        /// <summary>
        /// True during SetSelectedItems, where per-item snapshots and events are skipped and Add
        /// does not clear other selections.
        /// </summary>
        private bool fromRange = false;

        internal int Add(ILListItem item) {
            int index = -1;
            lock (this) {
                // For an unflagged item this only sets Selected (the assignment yields true) and
                // looks the item up; insertion and events below run only for an item whose flag is
                // already true.
                if (!item.Selected && (item.Selected = true)) {
                    index = IndexOf(item);
                } else {
                    // Shift range: taken only with MultiSelect, Shift held and no range already in
                    // progress.
                    if (this._list.MultiSelect && this._modifierKeys == Keys.None && Control.ModifierKeys == Keys.Shift) {
                        this._modifierKeys = Keys.Shift;

                        if (!fromRange)
                            _args.SetOldItems(_items.ToArray());

                        int startIndex = 0;
                        int endIndex = item.Index;


                        // With no anchor the range starts from the first list item.
                        if (_lastFocus == null && _list.Items.Count > 0) {
                            _lastFocus = _list.Items[0];
                        }
                        // With two or more selected, entries on the far side of the anchor and
                        // entries from the clicked item's position onward are dropped, leaving
                        // only those between anchor and click.
                        if (_items.Count > 1) {
                            int lastIndex = _lastFocus.Index;
                            if (item.Index > lastIndex) {
                                //向下选择
                                startIndex = lastIndex;
                                //之前选择的
                                int prevSelIndex = IndexOf(_lastFocus) - 1;
                                // Counts down so the indices still to be dropped stay valid as the
                                // list shrinks.
                                for (int i = prevSelIndex; i >= 0; i--) {
                                    Drop(i);
                                }
                                lastIndex = _items.SortIndexOf<ILListItem, ILListItem>(item, (e, v) => e.Index.CompareTo(v.Index));
                                // The index stays fixed because each Drop shifts the next entry
                                // into it.
                                while (lastIndex < _items.Count) {
                                    Drop(lastIndex);
                                }
                            } else {
                                //向上选择
                                startIndex = item.Index;
                                endIndex = lastIndex;
                                //下一个选择的
                                int nextSelIndex = IndexOf(_lastFocus) + 1;
                                while (nextSelIndex < this._items.Count) {
                                    Drop(nextSelIndex);
                                }
                                lastIndex = _items.SortIndexOf<ILListItem, ILListItem>(item, (e, v) => e.Index.CompareTo(v.Index));
                                for (int i = lastIndex - 1; i >= 0; i--) {
                                    Drop(i);
                                }
                            }
                        }else if (_items.Count == 1) {
                            // Example: one selected item at Index 5 and a click at Index 2 give
                            // the range 2 to 5; a click at Index 8 gives 5 to 8.
                            if (_items[0].Index > item.Index) {
                                startIndex = item.Index;
                                endIndex = _items[0].Index;
                            } else {
                                startIndex = _items[0].Index;
                            }
                        }
                        // With nothing selected the range runs from list index 0 to the clicked
                        // item.
                        for (; startIndex <= endIndex; startIndex++) {
                            this._list.Items[startIndex].Selected = true;
                        }

                        this._modifierKeys = Keys.None;

                    } else if (!this._list.MultiSelect || !fromRange && Control.ModifierKeys != Keys.Shift && Control.ModifierKeys != Keys.Control) {
                        // Without MultiSelect, or with neither Shift nor Control held, everything
                        // else is unselected first, except inside a batch.
                        if (!fromRange) {
                            _args.SetOldItems(_items.ToArray());
                            SelfClear();
                        }
                    } else if (this._modifierKeys == Keys.None && Control.ModifierKeys != Keys.Shift) {
                        // Control held with MultiSelect, or a batch: existing selections stay.
                        if (!fromRange)
                            _args.SetOldItems(_items.ToArray());
                    }
                    // Inserted at the SortIndexOf position so _items stays ordered by Index.
                    index = this._items.SortIndexOf(item, ( 
                        e, v) => e.Index.CompareTo(v.Index));
                    this._items.Insert(index, item);
                    // Only a non-Shift add moves the anchor; a top-level Shift click keeps it but
                    // still notifies, while adds made during a range extension do neither.
                    if (this._modifierKeys == Keys.None && Control.ModifierKeys != Keys.Shift) {
                        this._lastFocus = item;
                        if (!fromRange) {
                            _args.SetNewItems(_items.ToArray());
                            this._list.OnSelectedChanged(_args);
                        }
                    } else if (this._modifierKeys == Keys.None && Control.ModifierKeys == Keys.Shift) {
                        if (!fromRange) {
                            _args.SetNewItems(_items.ToArray());
                            this._list.OnSelectedChanged(_args);
                        }
                    }
                }

            }
            return index;
        }
        /// <summary>
        /// Takes the entry at index out of the selection, then clears its flag (the setter then
        /// finds nothing left to remove).
        /// </summary>
        private void Drop(int index) {
            ILListItem item = _items[index];
            _items.RemoveAt(index);
            item.Selected = false;
        }
        /// <summary>
        /// 清空选定项目
        /// </summary>
        public void Clear() {

            // Unlike SelfClear, this snapshots and always raises the event, even when nothing was
            // selected and regardless of fromRange.
            ILListItem[] old = _items.ToArray();

            _args.SetOldItems(old);

            while (this._items.Count > 0) {
                ILListItem item = this._items[0];
                this._items.RemoveAt(0);
                item.Selected = false;
            }
            _lastFocus = null;

            _args.SetNewItems(_items.ToArray());

            _list.OnSelectedChanged(_args);
        }
        private void SelfClear() {
            // Same removal as Clear but silent; Add takes the old snapshot itself before calling
            // this.
            while (this._items.Count > 0) {
                ILListItem item = this._items[0];
                this._items.RemoveAt(0);
                item.Selected = false;
            }
            _lastFocus = null;
        }
        /// <summary>
        /// 清除选择并排除条件项
        /// </summary>
        /// <param name="withoutItem">排除的项</param>
        public void ClearWithout(ILListItem withoutItem) {

            // Iterating a snapshot lets entries leave _items inside the loop; the anchor is left
            // as it was.
            ILListItem[] snapshot = _items.ToArray();

            if (!fromRange)
                _args.SetOldItems(snapshot);

            foreach (ILListItem item in snapshot) {
                if (item.Equals(withoutItem)) continue;
                this._items.Remove(item);
                item.Selected = false;
            }

            if (!fromRange) {
                _args.SetNewItems(_items.ToArray());
                _list.OnSelectedChanged(_args);
            }

        }

        internal void ShiftClick(ILListItem item) {
            //上一次Focus项之下的项恢复
            int i;
            // Unselects entries after the item when it lies below the anchor, otherwise those
            // before it. The while loop only moves on if clearing Selected takes the entry out of
            // _items.
            if (item.Index > _lastFocus.Index) {
                i = IndexOf(item) + 1;
                while (i < _items.Count)
                    _items[i].Selected = false;
            } else {
                i = IndexOf(item) - 1;
                for (; i >= 0; i--)
                    _items[i].Selected = false;
            }
        }

        /// <summary>
        /// 确定某项是否在集合中。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(ILListItem item) {
            lock (this) {
                return IndexOf(item) >= 0;
            }
        }
        /// <summary>
        /// 确定某项的索引
        /// </summary>
        /// <param name="item">ILListItem</param>
        /// <returns>若未找到,则返回-1</returns>
        public int IndexOf(ILListItem item) {
            int result = -1;
            int fi;
            lock (this) {
                // Several entries can share one Index, so the scan walks forward from the
                // SortIndexOf position through entries with the item's Index and returns the one
                // that is Equal. A different Index or the end of the list gives -1.
                result = this._items.SortIndexOf(item, (x, y) => x.Index.CompareTo(y.Index));
                if (result.Equals(this._items.Count))
                    result = -1;
                else {
                    for (fi = result; fi < _items.Count; fi++) {
                        if (_items[fi].Index.Equals(item.Index)) {
                            if (_items[fi].Equals(item)) {
                                result = fi;
                                break;
                            }
                        } else {
                            result = -1;
                            break;
                        }
                    }
                    if (fi == _items.Count) result = -1;
                }
            }
            return result;
        }
        internal void Remove(ILListItem item) {
            // A selected item only has its flag cleared here and the method returns; the list
            // removal below runs for an item already flagged unselected.
            if (item.Selected ? !(item.Selected = false) : false) return;

            lock (this) {

                int index = IndexOf(item);

                if (index >= 0) {
                    ILListItem[] old = _items.ToArray();

                    if (!fromRange)
                        _args.SetOldItems(old);

                    this._items.RemoveAt(index);

                    // Losing the anchor means the next Shift range starts from the first list
                    // item.
                    if (item == _lastFocus) {
                        _lastFocus = null;
                    }
                    if (!fromRange) {
                        _args.SetNewItems(_items.ToArray());
                        _list.OnSelectedChanged(_args);
                    }
                }

            }
        }
        internal void RemoveAt(int index) {
            // Unlike Remove, this leaves the item's Selected flag as it was and notifies even
            // inside a batch.
            if (index >= 0 && index < this._items.Count) {
                lock (this) {

                    ILListItem[] old = _items.ToArray();
                    _args.SetOldItems(old);


                    ILListItem item = this._items[index];
                    this._items.RemoveAt(index);


                    if (item == _lastFocus) {
                        _lastFocus = null;
                    }

                    _args.SetNewItems(_items.ToArray());
                    _list.OnSelectedChanged(_args);
                }
            }
        }
        /// <summary>
        /// 获取或设置指定索引处的元素
        /// </summary>
        /// <param name="index">索引位置</param>
        /// <returns></returns>
        public ILListItem this[int index] {
            get { return _items[index]; }
            // Assigns straight into the list without reordering, touching Selected flags or
            // notifying.
            set { _items[index] = value; }
        }
        /// <summary>
        /// 从特定的数据集索引开始,将数组的元素复制到集合中
        /// </summary>
        /// <param name="array">目标数组</param>
        /// <param name="index">目标数组的开始索引</param>
        public void CopyTo(ILListItem[] array, int index) {
            _items.CopyTo(array, index);
        }
        /// <summary>
        /// 获取集合中的元素数.
        /// </summary>
        public int Count {
            get { return _items.Count; }
        }
        /// <summary>
        /// 返回循环访问集合的枚举器
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator() {
            return _items.GetEnumerator();
        }

        int IList.Add(object value) {
            return Add((ILListItem)value);
        }

        void IList.Clear() {
            Clear();
        }

        bool IList.Contains(object value) {
            return Contains((ILListItem)value);
        }

        int IList.IndexOf(object value) {
            return IndexOf((ILListItem)value);
        }

        void IList.Insert(int index, object value) {
            // The index is ignored; Add decides the position from the item's Index.
            Add((ILListItem)value);
        }

        bool IList.IsFixedSize {
            get { return false; }
        }

        bool IList.IsReadOnly {
            get { return false; }
        }

        void IList.Remove(object value) {
            Remove((ILListItem)value);
        }

        void IList.RemoveAt(int index) {
            RemoveAt(index);
        }

        object IList.this[int index] {
            get {
                return this[index];
            }
            set {
                this[index] = (ILListItem)value;
            }
        }

        void ICollection.CopyTo(Array array, int index) {
            ((ICollection)_items).CopyTo(array, index);
        }

        int ICollection.Count {
            get { return _items.Count; }
        }

        bool ICollection.IsSynchronized {
            get { return false; }
        }

        object ICollection.SyncRoot {
            // The same object that Add, Contains, IndexOf, Remove and RemoveAt lock on.
            get { return this; }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return _items.GetEnumerator();
        }

        IEnumerator<ILListItem> IEnumerable<ILListItem>.GetEnumerator() {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// 设置范围列表
        /// </summary>
        /// <param name="items">顺序序列</param>
        internal void SetSelectedItems(IEnumerable<ILListItem> items) {
            // Old items are captured once for the whole batch. Entries missing from the new
            // sequence go through Remove and unflagged new ones through Add, then one event
            // follows.
            fromRange = true;
            _args.SetOldItems(_items.ToArray());
            ILListItem[] other = _items.Where(i => !items.Contains(i)).ToArray();
            foreach (ILListItem item in other)
                Remove(item);
            foreach (ILListItem item in items) {
                if (!item.Selected)
                    Add(item);
            }
            fromRange = false;
            // The new snapshot is the sequence as given, not _items, so it keeps the caller's
            // order.
            _args.SetNewItems(items.ToArray());
            _list.OnSelectedChanged(_args);
        }
        public static implicit operator ILListSelectionCollection(ILListItem[] items) {
            // Neither conversion sets an owning ILList; the array form copies into a new list,
            // while the List form below uses the caller's list object itself as storage.
            return new ILListSelectionCollection() { _items = items.ToList() };
        }
        public static implicit operator ILListSelectionCollection(List<ILListItem> items) {
            return new ILListSelectionCollection() { _items = items };
        }
    }
}
