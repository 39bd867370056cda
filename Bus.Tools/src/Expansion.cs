using System;
using System.Text;
using System.Xml.Linq;

namespace Bus.Tools
{
    /// <summary>
    /// Bus 的扩展方法；其余通用扩展在 Simple.Expansion 中
    /// </summary>
    public static class Expansion
    {
        /// <summary>
        /// 放入 SQL 单引号内的文本
        /// </summary>
        public static string SqlFmt(this string s)
        {
            return s == null ? string.Empty : s.Replace("'", "''");
        }
        /// <summary>
        /// 时间格式 yyyy-MM-ddTHH:mm:ss
        /// </summary>
        public static string SqlFmt(this DateTime d)
        {
            return d.ToString("s");
        }
        /// <summary>
        /// XML 文本，单引号写作 &amp;apos; 以便既可放入 SQL 单引号内也仍是合法的 XML
        /// </summary>
        /// <param name="disableFormatting">是否去掉缩进换行</param>
        public static string SqlFmt(this XElement x, bool disableFormatting)
        {
            return x.ToString(disableFormatting ? SaveOptions.DisableFormatting : SaveOptions.None).Replace("'", "&apos;");
        }
        /// <summary>
        /// 不带缩进换行的 XML 文本
        /// </summary>
        public static string Trim(this XElement x)
        {
            return x.ToString(SaveOptions.DisableFormatting);
        }
        public static void Clear(StringBuilder sb)
        {
            sb.Length = 0;
        }
        public static bool IsNullOrEmpty(string s)
        {
            return Simple.Expansion.IsNullOrEmpty(s);
        }
        public static int ToInt32(string s, int def)
        {
            return Simple.Expansion.ToInt32(s, def);
        }
    }
}
