/*
 * Wraps an existing dictionary and offers only lookup, counting and enumeration. The wrapped
 * dictionary is kept by reference, not copied, so any change made through the original object
 * shows up in every read here. Each member forwards to that inner dictionary, and the indexer adds
 * its own handling of missing keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;

namespace Simple.Collection
{
    /// <summary>
    /// 只读字典类。用于禁止自身的增删和相参数对象属性的变化。
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class ReadOnlyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        #region ReadObject Methods
        public bool ContainsKey(TKey key)
        {
            return _conts.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get { return _conts.Keys; }
        }

        /// <summary>
        /// 获取指定键值对的值（如果表示键值对的结果是true)。
        /// </summary>
        /// <param name="key">提供指定值的键。</param>
        /// <param name="value">键值对的值将通过过该参数被填充（当结果为true时）。</param>
        /// <returns>当存在这个键值对时将获取到true的值，否则将是false。</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _conts.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get { return _conts.Values; }
        }

        /// <summary>
        /// 获取指定键的值。如果没有找到键则返回默认値，引用为null。
        /// </summary>
        /// <param name="key">用以获取这个值的键。</param>
        /// <returns>如果没有找到键则返回默认値。</returns>
        public TValue this[TKey key]
        {
            // Unlike the inner dictionary's indexer, a missing key yields default(TValue) instead
            // of throwing: null for a reference type, 0 for int. A hit costs two lookups,
            // ContainsKey and then the indexer.
            get { return _conts.ContainsKey(key) ? _conts[key] : default(TValue); }
        }

        /// <summary>
        /// 确定字典是否包含特定值。
        /// </summary>
        /// <param name="item"></param>
        /// <returns>如果类model 的item存在那么将表示true，否则将为false。</returns>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return _conts.Contains(item);
        }

        public int Count
        {
            get { return _conts.Count; }
        }
        #endregion

        /// <summary>
        /// Set once by the constructor and never replaced afterwards. The argument is stored as
        /// given, with no null check.
        /// </summary>
        private IDictionary<TKey, TValue> _conts = null;

        /// <summary>
        /// 构造一个ReadOnlyDictionary实例。
        /// </summary>
        /// <param name="collection">ReadOnlyDictionary的新构造函数所使用的集合。</param>
        public ReadOnlyDictionary(IDictionary<TKey, TValue> collection)
        {
            _conts = collection;
        }

        #region IEnumerable Methods

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _conts.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _conts.GetEnumerator();
        }
        #endregion
    }
}
