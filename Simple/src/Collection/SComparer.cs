using System;
using System.Collections.Generic;

namespace Simple.Collection
{
    /// <summary>
    /// Simple比较器，可以是使用委托的是否相等的判断。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SComparer<T> : IEqualityComparer<T>
    {
        /// <summary>
        ///  Is Equals 函数。
        /// </summary>
        public Func<T, T, bool> EqualsFunc { get; set; }

        #region IEqualityComparer<T> 成员

        /// <summary>
        /// Equals的封装。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(T x, T y)
        {
            // Without EqualsFunc this calls x.Equals(y), so x must not be null.
            return EqualsFunc == null ? x.Equals(y) : EqualsFunc(x, y);
        }

        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(T obj)
        {
            // Items that EqualsFunc treats as equal must also have equal hash codes here, or
            // hashed collections will not match them; with EqualsFunc all share one code.
            return EqualsFunc == null ? obj.GetHashCode() : 0;
        }

        #endregion
    }

}
