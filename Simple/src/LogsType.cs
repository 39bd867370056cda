namespace Simple
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogsType
    {
        /// <summary>
        /// 读取
        /// </summary>
        Read=0,

        /// <summary>
        /// 写入
        /// </summary>
        Wirte=1
    }
}
