/*
 * Parses an HTTP reply header block into a status part, a table of header fields and a content
 * length. The string constructor runs ReadHead once. The default constructor leaves every value
 * empty and the length at 0. Field names are stored upper-cased, and the indexer upper-cases the
 * name it is asked for, so lookups ignore case.
 */
using System;
using System.Collections.Generic;
namespace Simple.Net
{
    /// <summary>
    /// Http回复头部信息。
    /// </summary>
    public class HttpHeadInfo
    {
        /// <summary>
        /// 默认构造函数。
        /// </summary>
        public HttpHeadInfo() { }
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="headStr">用来分析的回复头部字符串。</param>
        public HttpHeadInfo(string headStr) { this.ReadHead(headStr); }
        #region -----成员定义-----
        private string head = string.Empty;
        private long contLen = 0L;
        private string respCode = string.Empty;
        private Dictionary<string, string> _headers = new Dictionary<string, string>(16);
        #endregion

        #region -----公开属性-----
        /// <summary>
        /// 获取回复的内容长度。
        /// </summary>
        public long ContentLength { get { return contLen; } }
        /// <summary>
        /// 获取回复头部字符串。
        /// </summary>
        public string HeadString { get { return head; } }
        /// <summary>
        /// 获取指定头标签对应的内容。
        /// </summary>
        /// <param name="headKey">头部标签。</param>
        /// <returns></returns>
        public string this[string headKey]
        {
            get
            {
                string key = headKey.ToUpper();
                if (this._headers.ContainsKey(key))
                    return this._headers[key];
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// 获取回复码。
        /// </summary>
        public string RespCode { get { return this.respCode; } }
        #endregion
        #region -----私有方法-----
        /// <summary>
        /// 读头部信息。
        /// </summary>
        /// <param name="str">回复socket头部字符串。</param>
        private void ReadHead(string str)
        {
            // Splitting on both CR and LF, with empty entries dropped, handles CRLF or bare LF
            // line ends and discards the blank line that closes the headers.
            string[] lineArr = str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] keyVal;

            foreach (string line in lineArr)
            {
                if (line.StartsWith("HTTP/", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Substring(9) skips the nine characters of "HTTP/1.1 ", so "HTTP/1.1 200 OK"
                    // gives "200 OK"; a status line shorter than nine characters throws.
                    this.respCode = line.Substring(9);
                    continue;
                }
                // Only the first colon splits, so "Host: a:80" keeps "a:80" as the value; each
                // line must contain a colon for keyVal[1] to exist, and a repeated field keeps its
                // last value.
                keyVal = line.Split(new char[] { ':' }, 2);
                string key = keyVal[0].Trim().ToUpper();
                if (!this._headers.ContainsKey(key))
                    this._headers.Add(key, keyVal[1].Trim());
                else
                    this._headers[key] = keyVal[1].Trim();
            }
            // A missing or non-numeric Content-Length makes TryParse write 0 into contLen.
            long.TryParse(this["Content-Length"], out this.contLen);
            this.head = str;
        }
        #endregion
    }
}
