/*
 * Gathers extension methods for loose conversion, string tests, XML attribute access, hashing,
 * status bit flags and binary search over sorted lists. The To* converters all go through Conv.
 * Conv maps null and DBNull to the caller's default, turns an XElement into its text and other
 * non-IConvertible objects into their ToString, and turns any exception from the final conversion
 * into that default. Numeric and date conversions use the invariant culture, so "1.5" parses with
 * a dot separator whatever the current culture is.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Simple
{
    /// <summary>
    /// Simple的扩展方法。转换失败或值为null/DBNull时返回给定的默认值。
    /// </summary>
    public static class Expansion
    {
        /// <summary>
        /// 转换的公共步骤：null/DBNull给默认值，XElement取其Value，其它非IConvertible的对象（如Regex的Group）取ToString()。
        /// </summary>
        private static T Conv<T>(object v, T def, Func<object, T> conv)
        {
            if (v == null || v is DBNull)
                return def;
            if (v is XElement)
                v = ((XElement)v).Value;
            else if (!(v is IConvertible))
                v = v.ToString();
            // Every exception from conv becomes def, including format and overflow errors, so
            // "abc" or "3000000000" passed to ToInt32 yields the default.
            try { return conv(v); }
            catch { return def; }
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static bool IsNull(this object o)
        {
            return o == null || o is DBNull;
        }

        public static bool EqualsIgnoreCase(this string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithIgnoreCase(this string a, string b)
        {
            // A null a gives false.
            return a != null && a.EndsWith(b, StringComparison.OrdinalIgnoreCase);
        }

        public static int ToInt32(this object v, int def = 0)
        {
            // A double input is rounded by Convert.ToInt32 (3.7 gives 4), while the string "3.7"
            // fails to parse and gives def.
            return Conv(v, def, o => Convert.ToInt32(o, CultureInfo.InvariantCulture));
        }

        public static double ToDouble(this object v, double def = 0)
        {
            return Conv(v, def, o => Convert.ToDouble(o, CultureInfo.InvariantCulture));
        }

        public static float ToFloat(this string v, float def)
        {
            return Conv(v, def, o => Convert.ToSingle(o, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// "1"/"0"与"true"/"false"（忽略大小写）都可转换。
        /// </summary>
        public static bool ToBool(this object v, bool def)
        {
            int n;
            // A string that parses as an int is true when non-zero ("2" gives true, "0" gives
            // false). Other strings, such as "True", go to Convert.ToBoolean.
            return Conv(v, def, o => o is string && int.TryParse((string)o, out n) ? n != 0 : Convert.ToBoolean(o, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 无默认值时转换失败返回DateTime.MinValue。
        /// </summary>
        public static DateTime ToDateTime(this object v, DateTime def = default(DateTime))
        {
            return Conv(v, def, o => Convert.ToDateTime(o, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 字符串按名称（忽略大小写）或数字转换，数值按枚举值转换。
        /// </summary>
        public static T ToEnum<T>(this object v, T def) where T : struct
        {
            // Enum.Parse also accepts numeric text, so "5" yields the value 5 even if no member
            // has it. Non-integer objects such as a double make Enum.ToObject throw and yield def.
            return Conv(v, def, o => o is string ? (T)Enum.Parse(typeof(T), (string)o, true) : (T)Enum.ToObject(typeof(T), o));
        }

        public static string ToStringOrDefault(this object o)
        {
            return o == null || o is DBNull ? string.Empty : o.ToString();
        }

        /// <summary>
        /// 获取属性值，属性不存在时返回null。
        /// </summary>
        public static string Attr(this XElement e, string name)
        {
            var a = e.Attribute(name);
            return a == null ? null : a.Value;
        }

        /// <summary>
        /// 获取属性值，属性不存在时返回默认值的字符串。
        /// </summary>
        public static string Attr(this XElement e, string name, int def)
        {
            // def is formatted with the current culture's ToString.
            return e.Attr(name) ?? def.ToString();
        }

        public static string GetFullWidth(this object o)
        {
            return TextEncoder.GetFullWidth(o);
        }

        /// <summary>
        /// 字符串UTF-8编码的MD5值，32位小写十六进制。
        /// </summary>
        public static string GetMD5(this string s)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder(32);
                // Each of the 16 hash bytes becomes two lowercase hex digits. A null s throws
                // inside GetBytes before any hashing.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 状态值中掩码的各位是否都已设置。
        /// </summary>
        public static bool GetStatus(this IStatusble o, int mask)
        {
            // With StatusNumber 6 (binary 110), mask 4 gives true and mask 5 gives false. A mask
            // of 0 is always true.
            return (o.StatusNumber & mask) == mask;
        }

        public static void SetStatus(this IStatusble o, int mask, bool on)
        {
            // Turning on ORs the mask in. Turning off clears exactly the mask bits and leaves the
            // others.
            o.StatusNumber = on ? o.StatusNumber | mask : o.StatusNumber & ~mask;
        }

        /// <summary>
        /// 在按升序排列的列表中二分查找，返回第一个不小于value的位置（都小于时为Count）。
        /// </summary>
        public static int SortIndexOf<T, V>(this List<T> list, V value, Func<T, V, int> compare)
        {
            // hi starts at Count, so an empty list returns 0 and a value greater than every
            // element returns Count.
            int lo = 0, hi = list.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                // Elements that compare less than value move lo past mid, while equal ones pull hi
                // down, so the first of several equal items is found; for example, [1,3,3,5] with
                // 3 narrows to index 1.
                if (compare(list[mid], value) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        public static int SortIndexOf<T>(this List<T> list, T item) where T : IComparable<T>
        {
            return list.SortIndexOf(item, (e, v) => e.CompareTo(v));
        }

        /// <summary>
        /// 在按降序排列的列表中二分查找，返回第一个不大于item的位置（都大于时为Count）。
        /// </summary>
        public static int SortDescIndexOf<T>(this List<T> list, T item) where T : IComparable<T>
        {
            // The CompareTo arguments are swapped so the ascending search works on a descending
            // list; for example, [5,3,1] with 3 gives 1.
            return list.SortIndexOf(item, (e, v) => v.CompareTo(e));
        }
    }
}
