using System;
using System.Collections.Generic;

namespace Simple.Collection
{
    /// <summary>
    /// 集合（数组）工具类。
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>
        /// 遍叠每一个元素。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enums"></param>
        /// <param name="action"></param>
        public static void Foreach<T>(this IEnumerable<T> enums, Action<T> action)
        {
            foreach (var v in enums)
                action(v);
        }

        /// <summary>
        /// 对数组遍叠处理每一个元素，并带元素序位参数。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enums"></param>
        /// <param name="action"></param>
        public static void Foreach<T>(this IEnumerable<T> enums, Action<T, int> action)
        {
            // Counts from 0 in enumeration order, so the number matches a list index only when
            // enums enumerates in index order.
            int k = 0;
            foreach (var v in enums)
            {
                action(v, k);
                k++;
            }
        }

        /// <summary>
        /// 将会对指定列表索引的元素并且顺序地执行action委托。
        /// </summary>
        /// <typeparam name="T">列表的和索引的元素的类型。</typeparam>
        /// <param name="list">获取索引指向的列表。</param>
        /// <param name="action">想要执行的委托。</param>
        /// <param name="indexs">顺序的列表索引。</param>
        public static void Switch<T>(this IList<T> list, Action<T> action, params int[] indexs)
        {
            // Indices run in the given order. A repeated index runs the action again, and an empty
            // index list does nothing.
            foreach (var i in indexs)
            {
                action(list[i]);
            }
        }
        /// <summary>
        /// 将会对指定列表索引的元素并且顺序地执行action委托，并带元素序位参数。
        /// </summary>
        /// <typeparam name="T">列表的和索引的元素的类型。</typeparam>
        /// <param name="list">获取索引指向的列表。</param>
        /// <param name="action">想要执行的委托。</param>
        /// <param name="indexs">顺序的列表索引。</param>
        public static void Switch<T>(this IList<T> list, Action<T, int> action, params int[] indexs)
        {
            foreach (var i in indexs)
            {
                // The second argument is the list index, not the position within indexs. Indices
                // 3, 1 give action(list[3], 3) then action(list[1], 1).
                action(list[i], i);
            }
        }
    }
}
