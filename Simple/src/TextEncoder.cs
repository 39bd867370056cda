using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Simple
{

    /// <summary>
    /// 提供一系列字符串编码与解码的方法
    /// </summary>
    public class TextEncoder
    {

        /// <summary>
        /// 生成一个当前区域性的 <see cref="CultureInfo"/>
        /// </summary>
        public static readonly CultureInfo CurrentCultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// 获取全角字符的字符串
        /// </summary>
        public static string GetFullWidth(object obj)
        {
            char[] cArr = obj.ToString().ToCharArray();
            for (int i = 0; i < cArr.Length; i++)
            {
                byte[] bArr = Encoding.Unicode.GetBytes(cArr, i, 1);
                if (bArr.Length == 2)
                {
                    // Only printable ASCII has full-width forms (U+FF01-U+FF5E); the space becomes
                    // U+3000 and other characters stay as they are.
                    if (bArr[1] == 0 && bArr[0] > 32 && bArr[0] < 127)
                    {
                        bArr[0] -= 32;
                        bArr[1] = 255;
                        cArr[i] = Encoding.Unicode.GetChars(bArr)[0];
                    }
                    else if (cArr[i] == ' ')
                        cArr[i] = '\u3000';
                }
            }
            return new string(cArr);
        }

        /// <summary>
        /// 获取半角字符的字符串
        /// </summary>
        public static string GetHalfWidth(object obj)
        {
            char[] cArr = obj.ToString().ToCharArray();
            for (int i = 0; i < cArr.Length; i++)
            {
                byte[] bArr = Encoding.Unicode.GetBytes(cArr, i, 1);
                if (bArr.Length == 2)
                {
                    // Only U+FF01-U+FF5E map back to ASCII; U+3000 becomes the space.
                    if (bArr[1] == 255 && bArr[0] > 0 && bArr[0] < 95)
                    {
                        bArr[0] += 32;
                        bArr[1] = 0;
                        cArr[i] = Encoding.Unicode.GetChars(bArr)[0];
                    }
                    else if (cArr[i] == '\u3000')
                        cArr[i] = ' ';
                }
            }
            return new string(cArr);
        }
        /// <summary>
        /// 返回 Html 编码字符串
        /// </summary>
        public static string HtmlEncode(string s)
        {
            if (!Expansion.IsNullOrEmpty(s))
                s = HttpUtility.HtmlEncode(Regex.Replace(s, "[\\x00-\\x08\\x0b\\x0c\\x0e-\\x1f]", string.Empty));//移除无效字符
            return s;
        }

        /// <summary>
        /// 返回 Html 解码字符串
        /// </summary>
        public static string HtmlDecode(string s)
        {
            if (!Expansion.IsNullOrEmpty(s))
                s = HttpUtility.HtmlDecode(s);
            return s;
        }

        /// <summary>
        /// 返回 Url 编码字符串
        /// </summary>
        public static string UrlEncode(string s, Encoding e)
        {
            if (!Expansion.IsNullOrEmpty(s))
                s = HttpUtility.UrlEncode(s, e);
            return s;
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回 Url 编码字符串
        /// </summary>
        public static string UrlEncode(string s)
        {
            return UrlEncode(s, Encoding.Default);
        }
        /// <summary>
        /// 返回 Url 解码字符串
        /// </summary>
        public static string UrlDecode(string s, Encoding e)
        {
            if (!Expansion.IsNullOrEmpty(s))
                s = HttpUtility.UrlDecode(s, e);
            return s;
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回 Url 解码字符串
        /// </summary>
        public static string UrlDecode(string s)
        {
            return UrlDecode(s, Encoding.Default);
        }

        /// <summary>
        /// 返回 Base64 编码字符串
        /// </summary>
        public static string Base64Encode(string s, Encoding e)
        {
            return Convert.ToBase64String(e.GetBytes(s));
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回 Base64 编码字符串
        /// </summary>
        public static string Base64Encode(string s)
        {
            return Base64Encode(s, Encoding.Default);
        }

        /// <summary>
        /// 返回 Base64 解码字符串
        /// </summary>
        public static string Base64Decode(string s, Encoding e)
        {
            return e.GetString(Convert.FromBase64String(s));
        }


        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回 Base64 解码字符串
        /// </summary>
        public static string Base64Decode(string s)
        {
            return Base64Decode(s, Encoding.Default);
        }

        /// <summary>
        /// 使用指定的编码方式，根据一个指定的密码来返回一个加密过的字符串。加密类型基于 Simple 类库的加解密复杂方式，密码为一个 Int16 类型的数字（用户必须同时牢记该密码）
        /// </summary>
        /// <param name="s">需要加密的字符串</param>
        /// <param name="encryptKey">设定加密密钥</param>
        /// <param name="e">需要加密的文字编码方式</param>
        public static string Encrypt(string s, Int16 encryptKey, Encoding e)
        {
            if (Expansion.IsNullOrEmpty(s)) return string.Empty;
            var _srr = new Net.ScrambleRefer(encryptKey);
            var _bytes = e.GetBytes(s);
            Net.ScrambleRefer.ScrambleBytes(_bytes, _srr.BodyScramble);
            return Convert.ToBase64String(_bytes);
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回加密过的字符串。加密类型基于 Simple 类库的加解密复杂方式，密码为一个 Int16 类型的数字（用户必须同时牢记该密码）
        /// </summary>
        /// <param name="s">需要加密的字符串</param>
        /// <param name="encryptKey">设定加密密钥</param>
        public static string Encrypt(string s, Int16 encryptKey)
        {
            return Encrypt(s, encryptKey, Encoding.Default);
        }

        /// <summary>
        /// 使用指定的编码方式，返回一个加密过的字符串。加密类型基于 Simple 类库的加解密复杂方式，密码为本次方法随机生成的数字
        /// </summary>
        /// <param name="s">需要加密的字符串</param>
        /// <param name="e">需要加密的文字编码方式</param>
        public static string Encrypt(string s, Encoding e)
        {
            if (Expansion.IsNullOrEmpty(s)) return string.Empty;
            var _srr = new Net.ScrambleRefer((Int16)new Random().Next());
            var _bytes = e.GetBytes(s);
            var _temp = new byte[_bytes.Length + 2];
            Net.ScrambleRefer.ScrambleBytes(_bytes, _srr.BodyScramble);
            Buffer.BlockCopy(_srr.ScrambleSource, 0, _temp, 0, 2);
            Buffer.BlockCopy(_bytes, 0, _temp, 2, _bytes.Length);
            return Convert.ToBase64String(_temp);
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式返回一个加密过的字符串。加密类型基于 Simple 类库的加解密复杂方式，密码为本次方法随机生成的数字
        /// </summary>
        /// <param name="s">需要加密的字符串</param>
        public static string Encrypt(string s)
        {
            return Encrypt(s, Encoding.Default);
        }


        /// <summary>
        /// 使用指定的编码方式，将一串由加密密钥指定的密码和指定的字符串重新还原
        /// </summary>
        /// <param name="encryptKey">密钥</param>
        /// <param name="s">需要解密的字符串</param>
        /// <param name="e">解密后的文本字符编码方式</param>
        public static string Decrypt(Int16 encryptKey, string s, Encoding e)
        {
            if (Expansion.IsNullOrEmpty(s)) return string.Empty;
            var _srr = new Net.ScrambleRefer(encryptKey);
            var _bytes = Convert.FromBase64String(s);
            Net.ScrambleRefer.ScrambleBytes(_bytes, _srr.BodyScramble);
            return e.GetString(_bytes);
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式将一串由加密密钥指定的密码和指定的字符串重新还原
        /// </summary>
        /// <param name="encryptKey">密钥</param>
        /// <param name="s">需要解密的字符串</param>
        public static string Decrypt(Int16 encryptKey, string s)
        {
            return Decrypt(encryptKey, s, Encoding.Default);
        }

        /// <summary>
        /// 使用指定的编码方式将指定的字符串重新还原
        /// </summary>
        /// <param name="s">需要解密的字符串</param>
        /// <param name="e">解密后的文本字符编码方式</param>
        public static string Decrypt(string s, Encoding e)
        {
            if (Expansion.IsNullOrEmpty(s)) return string.Empty;
            var _bytes = Convert.FromBase64String(s);
            var _sr = new Net.ScrambleRefer(_bytes);
            var _temp = new byte[_bytes.Length - 2];
            Buffer.BlockCopy(_bytes, 2, _temp, 0, _bytes.Length - 2);
            Net.ScrambleRefer.ScrambleBytes(_temp, _sr.BodyScramble);
            return e.GetString(_temp);
        }

        /// <summary>
        /// 使用 <see cref="Encoding.Default"/> 编码方式将指定的字符串重新还原
        /// </summary>
        /// <param name="s">需要解密的字符串</param>
        public static string Decrypt(string s)
        {
            return Decrypt(s, Encoding.Default);
        }

        /// <summary>
        /// 不区分大小写的字符串对比, 不是完全相同但相似的字符也被认同为是相同的字符串
        /// </summary>
        public static StringIgnoreCaseEqualiter StringIgnoreCaseEqualiter = new StringIgnoreCaseEqualiter();
    }

    /// <summary>
    /// 不区分大小写的字符串对比器, 不是完全相同但相似的字符也被认同为是相同的字符串
    /// </summary>
    public class StringIgnoreCaseEqualiter : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x.Equals(y, StringComparison.CurrentCultureIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj);
        }
    }

}
