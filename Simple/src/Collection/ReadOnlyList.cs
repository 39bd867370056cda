/*
 * Holds a fixed array of values and gives read-only access by index, search and enumeration, while
 * Dispose empties the array. An array argument is kept as is, but any other sequence is first
 * copied with ToArray, so only the array form shares storage with the caller. Count, the indexer
 * and IndexOf all read that one array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;

namespace Simple.Collection
{
    /// <summary>
    /// 只读列表类，与System.Collections.ObjectModel.ReadOnlyCollection类似，其提供内存优化和安全性优化。
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class ReadOnlyList<TValue> : IEnumerable<TValue>, IDisposable
    {
        #region ReadObject Methods

        /// <summary>
        /// 判断指定的值是否在列表中。
        /// </summary>
        /// <param name="value">指定的值。</param>
        /// <returns></returns>
        public bool Contains(TValue value)
        {
            return _conts.Contains(value);
        }

        /// <summary>
        /// 指定索引获取的列表内值（零开始）。
        /// </summary>
        /// <param name="index">指定的索引。</param>
        /// <returns></returns>
        public TValue this[int index]
        {
            get { return _conts[index]; }
        }

        /// <summary>
        /// 获取列表的总体元素个数。
        /// </summary>
        public int Count
        {
            get { return _conts.Length; }
        }

        /// <summary>
        /// 搜索指定的 System.Object 并返回整个 simple开始（基于零）的列表内的第一个匹配项的索引。
        /// </summary>
        /// <param name="value">指定的列表内 System.Object。对于引用类型，该值可以为零。</param>
        /// <returns></returns>
        public int IndexOf(TValue value)
        {
            // Returns -1 when the value is absent, comparing with the element type's default
            // equality.
            return Array.IndexOf(_conts, value);
        }
        #endregion

        private TValue[] _conts = null;
        private IEnumerator<TValue> _enumerator = null;

        public ReadOnlyList(TValue[] range)
        {
            // A null array leaves both fields null, and the instance then holds no storage.
            if (range == null)
                return;
            _conts = range;
            _enumerator = _conts.OfType<TValue>().GetEnumerator();
        }

        /// <summary>
        /// 初始化列表类实例。
        /// </summary>
        /// <param name="range"></param>
        public ReadOnlyList(IEnumerable<TValue> range)
        {
            // ToArray takes a snapshot, so later changes to the source sequence are not seen here.
            _conts = range.ToArray();
            _enumerator = _conts.OfType<TValue>().GetEnumerator();
        }

        #region IEnumerable Methods

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _conts.GetEnumerator();
        }

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return ((IEnumerable<TValue>)_conts).GetEnumerator();
        }
        #endregion

        #region IDisposable 成员
        public void Dispose()
        {
            // Sets every slot to default(TValue) but keeps the length, so Count is unchanged after
            // Dispose. When the instance was built from an array, the caller's own array is
            // cleared as well.
            Array.Clear(_conts, 0, _conts.Length);
            _enumerator = null;
        }
        #endregion
    }


}
