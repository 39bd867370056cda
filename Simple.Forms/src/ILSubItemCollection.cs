/*
 * Keeps the ordered entries of one ILListItem row and keeps each entry's Index equal to its
 * position in the list. Adding stamps the entry's Index and owner row, then lays the row out again
 * if it has a parent. Removing drops the entry, takes its hosted controls off the row and shifts
 * the Index of every later entry down by one. IndexOf relies on that ordering by Index to search.
 * The public mutating and search members lock on the collection instance, and the non-generic
 * IList and ICollection members forward to the typed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Simple.Forms
{
    [ListBindable(false)]
    public class ILSubItemCollection : IList, ICollection, IEnumerable<ILSubItem>
    {
        #region Field & Property

        /// <summary>
        /// Owning row: every added entry gets it as FirstItem, it hosts the entries' controls, and
        /// SyncRoot returns it.
        /// </summary>
        private ILListItem _first = null;
        /// <summary>
        /// Entries in position order; each entry's Index matches its slot here, which IndexOf
        /// depends on.
        /// </summary>
        private List<ILSubItem> _subItems = new List<ILSubItem>(20);

        internal ILSubItemCollection(ILListItem first)
        {
            this._first = first;
        }

        #region IList 成员

        /// <summary>
        /// The new entry's Index is the count before appending, so adding to a list of 3 gives it
        /// Index 3 and returns 3. Layout is requested only while the row has a parent.
        /// </summary>
        public int Add(ILSubItem item)
        {
            lock (this)
            {
                int result = _subItems.Count;
                item.SetIndex(result);
                _subItems.Add(item);

                item.FirstItem = this._first;
                if (this._first.Parent != null) this._first.PerformLayout();

                return result;
            }
        }
        /// <summary>
        /// Wraps the text in a new entry, appends it through Add, and returns the entry rather than
        /// its position.
        /// </summary>
        public ILSubItem Add(string text)
        {
            ILSubItem item = new ILSubItem(text);

            this.Add(item);

            return item;
        }
        /// <summary>
        /// Each entry goes through Add, so indexes continue from the current count; Add re-enters
        /// the lock on the same thread, which Monitor allows.
        /// </summary>
        public void AddRange(ILSubItemCollection items)
        {
            lock(this)
            {
                foreach(ILSubItem item in items)
                {
                    this.Add(item);
                }
            }
        }
        public void AddRange(ILSubItem[] items)
        {
            lock (this)
            {
                foreach (var item in items)
                {
                    this.Add(item);
                }
            }
        }
        public void Clear()
        {
            lock (this)
            {
                // The row's only child controls are those its entries host.
                _first.Controls.Clear();
                _subItems.Clear();
            }
        }
        public bool Contains(ILSubItem item)
        {
            return this.IndexOf(item) >= 0;
        }
        /// <summary>
        /// Finds the exact entry, not just one with the same Index.
        /// </summary>
        public int IndexOf(ILSubItem item)
        {
            int result = -1;

            lock (this)
            {
                // SortIndexOf compares by Index; a result equal to Count is treated as not found,
                // otherwise the scan below starts at that position.
                result = this._subItems.SortIndexOf(item, (e, v) => e.Index.CompareTo(v.Index));
                if (result == this._subItems.Count)
                    result = -1;
                else
                {
                    // Walks forward only while entries share the item's Index, returning the first
                    // one that Equals it; a different Index, or reaching the end without a match,
                    // gives -1.
                    for (int i = result; i < this._subItems.Count; i++)
                    {
                        if(!this._subItems[i].Index.Equals(item.Index))
                        {
                            result = -1;
                            break;
                        }
                        if(this._subItems[i].Equals(item))
                        {
                            result = i;
                            break;
                        }
                        if (i == this._subItems.Count - 1) result = -1;
                    }
                }
            }

            return result;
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
        /// An entry that is not in the collection is ignored without error.
        /// </summary>
        public void Remove(ILSubItem item)
        {
            lock (this)
            {
                int index=this.IndexOf(item);
                if (index < 0) return;

                this._subItems.RemoveAt(index);
                // The row loses only the controls this entry hosts.
                foreach (Control c in item.Controls) this._first.Controls.Remove(c);

                // Closes the gap: removing Index 1 from four entries moves the old 2 and 3 into
                // slots 1 and 2 and decrements their Index to match.
                for (int i = index; i < this._subItems.Count; i++)
                {
                    ILSubItem subItem = this._subItems[i];
                    subItem.SetIndex(subItem.Index - 1);
                }
            }
        }

        /// <summary>
        /// Same as Remove but by position, with no bounds check of its own, so an out-of-range
        /// index throws from List.
        /// </summary>
        public void RemoveAt(int index)
        {
            lock (this)
            {
                ILSubItem item = this._subItems[index];
                this._subItems.RemoveAt(index);
                foreach (Control c in item.Controls) this._first.Controls.Remove(c);

                for (int i = index; i < this._subItems.Count; i++)
                {
                    ILSubItem subItem = this._subItems[i];
                    subItem.SetIndex(subItem.Index - 1);
                }
            }
        }

        public ILSubItem this[int index]
        {
            get
            {
                return this._subItems[index];
            }
        }
  
        #endregion

        #region ICollection 成员

        public void CopyTo(ILSubItem[] array, int index)
        {
            this._subItems.CopyTo(array, index);
        }

        public int Count
        {
            get 
            {
                return this._subItems.Count;
            }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // Exposes the owning row as the synchronization object.
            get { return this._first; }
        }

        #endregion

        int IList.Add(object value)
        {
            return this.Add((ILSubItem)value);
        }

        void IList.Clear()
        {
            this.Clear();
        }

        bool IList.Contains(object value)
        {
            return this.Contains((ILSubItem)value);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf((ILSubItem)value);
        }

        /// <summary>
        /// The index argument is not used; the value is appended with Add and takes Index equal to
        /// the current count.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            this.Add((ILSubItem)value);
        }

        bool IList.IsFixedSize
        {
            get
            {
                return this.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return this.IsReadOnly;
            }
        }

        void IList.Remove(object value)
        {
            this.Remove((ILSubItem)value);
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
            // Entries can be read by position through IList but not replaced.
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies through the list's non-generic CopyTo, which checks that the array's element type
        /// accepts ILSubItem.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this._subItems).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get
            {
                return this.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return this.IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this.SyncRoot;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IEnumerator<ILSubItem> IEnumerable<ILSubItem>.GetEnumerator()
        {
            return this._subItems.GetEnumerator();
        }


        #endregion

        #region Function

        /// <summary>
        /// Enumerates the backing list directly, so changing the collection during a foreach makes
        /// the enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this._subItems.GetEnumerator();
        }
        #endregion
    }
}
