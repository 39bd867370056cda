using System;
using System.IO;

namespace Simple.Net
{
    /// <summary>
    /// 此类提供Http请求回复接受完成的事件参数。
    /// </summary>
    public class HttpClientEventArgs : EventArgs
    {
        /// <summary>
        /// Every string field starts empty rather than null, so readers see "" until the matching
        /// internal setter is called.
        /// </summary>
        private string _respStr = string.Empty;
        private string _reqHeadStr = string.Empty;
        private string _respHeadStr = string.Empty;
        private string _reqUrl = string.Empty;
        /// <summary>
        /// Lengths start at 0. A block length holds the size of the current chunk, while a total
        /// length holds the running sum, e.g. blocks of 4096 and 1024 give a total of 5120.
        /// </summary>
        private long _respLength = 0L;
        private long _sentBlockLength = 0L;
        private long _sentTotalLength = 0L;
        private long _recvBlockLength = 0L;
        private long _recvTotalLength = 0L;
        /// <summary>
        /// Stays null until SetResponseHeadInfoInternal runs, so readers must check
        /// ResponseHeaderInfo before using it.
        /// </summary>
        private HttpHeadInfo _respHeadInfo = null;

        /// <summary>
        /// 内部构造函数。
        /// </summary>
        internal HttpClientEventArgs() { }

        /// <summary>
        /// 获取响应字符串。
        /// </summary>
        public string ResultString { get { return this._respStr; } }
        /// <summary>
        /// 请求头部。
        /// </summary>
        public string RequestHeaderString { get { return this._reqHeadStr; } }
        /// <summary>
        /// 获取响应头部。
        /// </summary>
        public string ResponseHeaderString { get { return this._respHeadStr; } }

        /// <summary>
        /// 获取响应头部的分析信息。
        /// </summary>
        public HttpHeadInfo ResponseHeaderInfo { get { return this._respHeadInfo; } }
        /// <summary>
        /// 获取请求的URL。
        /// </summary>
        public string RequestUrl { get { return this._reqUrl; } }
        /// <summary>
        /// 获取响应长度。
        /// </summary>
        public long ResponseLength { get { return this._respLength; } }
        /// <summary>
        /// 获取当前块发送的长度。
        /// </summary>
        public long BlockSentLength { get { return this._sentBlockLength; } }
        /// <summary>
        /// 获取请求发送的总长度。
        /// </summary>
        public long TotalSentLength { get { return this._sentTotalLength; } }
        /// <summary>
        /// 获取当前块接收的长度。
        /// </summary>
        public long BlockReceivedLength { get { return this._recvBlockLength; } }
        /// <summary>
        /// 获取请求响应接收的总长度。
        /// </summary>
        public long TotalReceivedLength { get { return this._recvTotalLength; } }
        /// <summary>
        /// 获取本地缓冲区。
        /// </summary>
        public Stream LocalStream { get; set; }
        /// <summary>
        /// 获取用户状态。
        /// </summary>
        public object UserState { get; set; }

        #region -----内部使用方法-----
        /// <summary>
        /// 设置响应字符串。
        /// </summary>
        /// <param name="respStr">要设置的响应字符串。</param>
        internal void SetResponseStringInternal(string respStr)
        {
            // The internal setters store their values as given, with no null or range checks. The
            // code that raises the event is responsible for keeping the totals consistent with the
            // block lengths.
            this._respStr = respStr;
        }
        /// <summary>
        /// 设置请求头部。
        /// </summary>
        /// <param name="reqHeadStr">要设置的请求头部。</param>
        internal void SetRequestHeaderInternal(string reqHeadStr)
        {
            this._reqHeadStr = reqHeadStr;
        }
        /// <summary>
        /// 设置响应头部。
        /// </summary>
        /// <param name="respHeadStr">要设置的响应头部。</param>
        internal void SetResponseHeaderInternal(string respHeadStr)
        {
            this._respHeadStr = respHeadStr;
        }
        /// <summary>
        /// 设置响应头部分析信息。
        /// </summary>
        /// <param name="info">要设置的响应头部分析信息。</param>
        internal void SetResponseHeadInfoInternal(HttpHeadInfo info)
        {
            this._respHeadInfo = info;
        }
        /// <summary>
        /// 设置请求的URL。
        /// </summary>
        /// <param name="url">要设置的请求的URL。</param>
        internal void SetRequestUrlInternal(string url)
        {
            this._reqUrl = url;
        }
        /// <summary>
        /// 设置响应长度。
        /// </summary>
        /// <param name="len">要设置的响应长度。</param>
        internal void SetResponseLengthInternal(long len)
        {
            this._respLength = len;
        }
        /// <summary>
        /// 设置当前块发送长度。
        /// </summary>
        /// <param name="len">要设置的当前块发送长度。</param>
        internal void SetBlockSentLengthInternal(long len)
        {
            this._sentBlockLength = len;
        }
        /// <summary>
        /// 设置请求发送总长度。
        /// </summary>
        /// <param name="len">要设置的请求发送总长度。</param>
        internal void SetTotalSentLengthInternal(long len)
        {
            this._sentTotalLength = len;
        }
        /// <summary>
        /// 设置当前块接收长度。
        /// </summary>
        /// <param name="len">要设置的发送当前块接收长度。</param>
        internal void SetBlockReceivedLengthInternal(long len)
        {
            this._recvBlockLength = len;
        }
        /// <summary>
        /// 设置请求响应接收总长度。
        /// </summary>
        /// <param name="len">要设置的请求响应接受总长度。</param>
        internal void SetTotalReceivedLengthInternal(long len)
        {
            this._recvTotalLength = len;
        }
        #endregion
    }
}
