/*
 * Keeps a List<T> in sorted order by inserting each new item at the position returned by the
 * SortIndexOf or SortDescIndexOf list extensions. The order is ascending by CompareTo, or
 * descending when chosen at construction. Lookups start at that position and then walk the run of
 * neighbours that compare equal, so items with the same sort key but different Equals can sit side
 * by side and still be found one by one. The indexer setter, Remove and Contains build on Add and
 * IndexOf. The explicit IList insert puts items wherever the caller says, and Sort can restore
 * order afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Simple.Collection
{
    /// <summary>
    /// Simple的动态数组类。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SortedArray<T> : IList<T>
        where T : IComparable<T>
    {
        private List<T> _list = null;
        /// <summary>
        /// Chosen once in the constructor and read by every search and Add; nothing changes it
        /// afterwards.
        /// </summary>
        private bool _isDesc = false;

        /// <summary>
        /// 初始化Simple.Collection.SortedArray类的实例。
        /// </summary>
        /// <param name="capcity">该动态数组的总体容量。</param>
        /// <param name="isDescending">动态数组的值是否是降序。</param>
        public SortedArray(int capcity, bool isDescending)
        {
            _list = new List<T>(capcity);
            _isDesc = isDescending;
        }

        /// <summary>
        /// 初始化Simple.Collection.SortedArray类的实例。
        /// </summary>
        /// <param name="capacity">该动态数组的总体容量。</param>
        public SortedArray(int capacity)
            : this(capacity, false)
        { }

        /// <summary>
        /// 初始化Simple.Collection.SortedArray类的实例，
        /// </summary>
        public SortedArray()
            : this(64)
        { }

        /// <summary>
        /// 动态数组排序顺序为降序（反之为升序）。
        /// </summary>
        public bool IsDescending { get { return _isDesc; } }

        #region IList<T> Methods

        /// <summary>
        /// 使用二叉搜索算法，搜索指定的值并且返回第一次发现的索引。如果未查询到相关的值则为-1。.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(T item)
        {
            // The extension's result is used as an insertion position from 0 to Count. Count means
            // the item would go after every element, and that case is reported as not found.
            int index = -1;
            int count = _list.Count;
            if (_isDesc)
                index = _list.SortDescIndexOf(item);
            else
                index = _list.SortIndexOf(item);
            if (index.Equals(count))
                index = -1;
            else if (index < count)
            {
                T t = default(T);
                // Scans forward through elements whose CompareTo is 0 and takes the first one that
                // also Equals item. Example: ascending [1, 3a, 3b, 5], item 3b, start position 1.
                // At 1, 3a compares equal but is not Equal, so the scan moves on, and 3b at 2 is
                // returned.
                for (int i = index; i < count; i++)
                {
                    t = _list[i];
                    if (!t.CompareTo(item).Equals(0) || !t.Equals(item) && i + 1 >= count)
                    {
                        // Reached when the scan meets an element that sorts differently, or a last
                        // element that compares equal but is not Equal. The search then walks
                        // left, but only if the element before the start also compares equal. It
                        // returns the first Equal one it finds and gives -1 on reaching an element
                        // that sorts differently.
                        if (index > 0 && _list[index - 1].CompareTo(item).Equals(0))
                        {
                            for (int j = index - 1; j > -1; j--)
                            {
                                t = _list[j];
                                if (!t.CompareTo(item).Equals(0))
                                {
                                    index = -1;
                                    break;
                                }
                                else if (t.Equals(item))
                                {
                                    index = j;
                                    break;
                                }
                            }
                        }
                        else
                            index = -1;
                        break;
                    }
                    else if (t.Equals(item))
                    {
                        index = i;
                        break;
                    }
                }
                // Whatever path set index, the element there must Equal item, otherwise the result
                // is -1.
                if (index > -1 && !_list[index].Equals(item))
                    index = -1;
            }
            return index;
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return _list[index]; }
            set
            {
                // A value that sorts the same as the old one keeps its slot. Any other value is
                // removed and re-added to keep the list ordered, so it can end up at a different
                // index than the one assigned.
                if (_list[index].CompareTo(value).Equals(0))
                    _list[index] = value;
                else
                {
                    RemoveAt(index);
                    Add(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// 重排当前动态数组。
        /// </summary>
        public void Sort()
        {
            // Restores order after the explicit IList insert, or after elements changed in ways
            // that alter CompareTo. For descending order the operands are swapped.
            if (_isDesc)
                _list.Sort((x, y) => y.CompareTo(x));
            else
                _list.Sort((x, y) => x.CompareTo(y));
        }

        /// <summary>
        /// 向当前动态数组添加一项。
        /// </summary>
        /// <param name="item">.</param>
        public int Add(T item)
        {
            int index = -1;
            if (_isDesc)
                index = _list.SortDescIndexOf(item);
            else
                index = _list.SortIndexOf(item);
            // Inserting at the search position keeps the list ordered without a full sort. The
            // returned index is where the item now sits.
            _list.Insert(index, item);
            return index;
        }

        /// <summary>
        /// 移除动态数组内的所有值。
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(T item)
        { return IndexOf(item) >= 0; }

        public void CopyTo(T[] array, int arrayIndex)
        { _list.CopyTo(array, arrayIndex); }

        /// <summary>
        /// 总体含有的元数个数。
        /// </summary>
        public int Count { get { return _list.Count; } }

        public bool Remove(T item)
        {
            // Removes only the element IndexOf finds, one that both compares equal and Equals
            // item, and returns false when there is none.
            int index = IndexOf(item);
            if (index >= 0)
            {
                _list.RemoveAt(index);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 指示动态数组是否为只读。
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #region IList 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        #region ICollection<T> 成员

        void ICollection<T>.Add(T item)
        {
            int index = -1;
            if (_isDesc)
                index = _list.SortDescIndexOf(item);
            else
                index = _list.SortIndexOf(item);
            _list.Insert(index, item);
        }

        int IList<T>.IndexOf(T item)
        {
            return IndexOf(item);
        }
        void IList<T>.Insert(int index, T item)
        {
            // Places the item exactly at the given index with no order check. An out-of-order
            // index breaks the sorted order that IndexOf and Add rely on until Sort is called.
            _list.Insert(index, item);
        }
        void IList<T>.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        T IList<T>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = value;
            }
        }

        void ICollection<T>.Clear()
        {
            Clear();
        }

        bool ICollection<T>.Contains(T item)
        {
            return Contains(item);
        }
        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            CopyTo(array, arrayIndex);
        }

        int ICollection<T>.Count
        {
            get { return _list.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        bool ICollection<T>.Remove(T item)
        {
            return Remove(item);
        }
        #endregion

        #region IEnumerable<T> 成员

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }

}
