using System;

namespace Bus.Tools
{
    /// <summary>
    /// 客户端时间
    /// </summary>
    public static class XDate
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime Now { get { return DateTime.Now; } }
        /// <summary>
        /// 当前日期
        /// </summary>
        public static DateTime Today { get { return DateTime.Today; } }
        /// <summary>
        /// 最小时间为2000.1.1.0.0.0（与服务器时间基准相同）
        /// </summary>
        public static readonly DateTime MinValue = new DateTime(2000, 1, 1);
    }
}
