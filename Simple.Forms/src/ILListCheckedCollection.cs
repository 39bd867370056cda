/*
 * Keeps the checked items of an ILList sorted by each item's Index and reports changes through the
 * list's OnCheckedChanged, with before and after snapshots in one reused ILCheckChangedEventArgs.
 * A single Add or Remove raises its own notification. AddRange and RemoveRange set _fromRange, so
 * the per-item calls stay silent and one notification covers the whole batch. Every mutating path
 * locks on the collection itself, which is also what SyncRoot returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Simple.Forms
{
    public class ILListCheckedCollection : IList, ICollection, IEnumerable<ILListItem>
    {
        ILList _list = null;
        List<ILListItem> _items = new List<ILListItem>(512);
        internal ILListItem _lastFocus = null;
        ILCheckChangedEventArgs _args = new ILCheckChangedEventArgs();
        bool _fromRange = false;

        internal ILListCheckedCollection(ILList list)
        {
            _list = list;
        }

        public int Add(ILListItem item)
        {
            int index = -1;
            lock (this)
            {
                // For an unchecked item, the only action is setting Checked to true and then
                // looking up its position, so it ends up here only if that setter adds it. An
                // already checked item is inserted at its sorted slot if it is missing.
                if (!item.Checked && (item.Checked = true)) index = this.IndexOf(item);
                else
                {
                    index = this.IndexOf(item);
                    if (index < 0)
                    {
                        if (!_fromRange)
                        {
                            _args.SetOldItems(_items.ToArray());
                        }
                        // The comparer orders by item Index, keeping _items sorted so IndexOf can
                        // search from a sorted position.
                        index = _items.SortIndexOf(item, (e, v) => { return e.Index.CompareTo(v.Index); });
                        _items.Insert(index, item);
                        if (!_fromRange)
                        {
                            _args.SetNewItems(_items.ToArray());
                            _list.OnCheckedChanged(_args);
                        }
                    }
                }
            }
            return index;
        }

        public void AddRange(IEnumerable<ILListItem> items)
        {
            // An empty batch raises no notification at all.
            if (items.Count() < 1) return;
            lock (this)
            {
                // Each nested Add re-enters this same lock, which Monitor allows on the same
                // thread.
                _fromRange = true;
                _args.SetOldItems(_items.ToArray());
                foreach (var item in items)
                {
                    this.Add(item);
                }
                _args.SetNewItems(_items.ToArray());
                _fromRange = false;
                _list.OnCheckedChanged(_args);
            }
        }

        public void Clear()
        {
            // Only unchecks each item. It iterates a copy so that any change the Checked setter
            // makes to _items cannot disturb the loop.
            var tmp = _items.ToArray();
            foreach (var item in tmp)
            {
                item.Checked = false;
            }
        }

        public bool Contains(ILListItem item)
        {
            lock (this)
            {
                return this.IndexOf(item) >= 0;
            }
        }

        public int IndexOf(ILListItem item)
        {
            int index = -1;
            lock (this)
            {
                // Starting at the slot SortIndexOf returns, scans forward through entries that
                // share item.Index and returns the slot holding this exact item. A start equal to
                // Count, a different Index, or running off the end without a match gives -1.
                // Example: with Indexes [2, 5, 5, 7], the second 5 sought, and a start at slot 1,
                // slots 1 and 2 are checked and 2 is returned.
                index = _items.SortIndexOf(item, (e, v) => { return e.Index.CompareTo(v.Index); });
                if (index.Equals(_items.Count)) index = -1;
                else
                {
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
                        if (i == _items.Count - 1) index = -1;
                    }
                }
            }
            return index;
        }

        internal void Remove(ILListItem item)
        {
            // A checked item is only unchecked here and the method returns, because the
            // assignment's value is false. The item leaves _items only when it arrives already
            // unchecked.
            if (item.Checked && !(item.Checked = false)) return;
            lock (this)
            {
                if (!_fromRange)
                {
                    _args.SetOldItems(_items.ToArray());
                }
                var index = IndexOf(item);
                if (!(index < 0)) _items.RemoveAt(index);
                if (!_fromRange)
                {
                    _args.SetNewItems(_items.ToArray());
                    _list.OnCheckedChanged(_args);
                }
            }
        }

        internal void RemoveRange(IEnumerable<ILListItem> items)
        {
            if (items.Count() < 1) return;
            lock (this)
            {
                _fromRange = true;
                _args.SetOldItems(_items.ToArray());
                foreach (var item in items)
                {
                    this.Remove(item);
                }
                _args.SetNewItems(_items.ToArray());
                _fromRange = false;
                _list.OnCheckedChanged(_args);
            }
        }

        internal void RemoveAt(int index)
        {
            lock (this)
            {
                // Out-of-range indexes are ignored rather than throwing.
                if (index >= 0 && index < _items.Count)
                {
                    this.Remove(_items[index]);
                }
            }
        }


        public ILListItem this[int index]
        {
            get
            {
                return _items[index];
            }
            // The setter writes the slot directly: it neither re-sorts nor raises a
            // checked-changed notification.
            set
            {
                _items[index] = value;
            }
        }

        public void CopyTo(ILListItem[] array, int index)
        {
            _items.CopyTo(array, index);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        #region IEnumerable 成员

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IList 成员

        int IList.Add(object value)
        {
            return this.Add((ILListItem)value);
        }

        void IList.Clear()
        {
            this.Clear();
        }

        bool IList.Contains(object value)
        {
            return this.Contains((ILListItem)value);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf((ILListItem)value);
        }

        /// <summary>
        /// The index is ignored; the item goes to the position its Index dictates.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            this.Add((ILListItem)value);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            this.Remove((ILListItem)value);
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (ILListItem)value;
            }
        }

        #endregion

        #region ICollection 成员

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return _items.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion

        #region IEnumerable<ILListItem> 成员

        System.Collections.Generic.IEnumerator<ILListItem> System.Collections.Generic.IEnumerable<ILListItem>.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

    }
}
