namespace Simple.Config
{
    /// <summary>
    /// 当前值的更改类型
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// 附加值
        /// </summary>
        Added=0,

        /// <summary>
        /// 新值
        /// </summary>
        New=1,

        /// <summary>
        /// 设置当前值位指定的某类型值
        /// </summary>
        Set=2
    }
}
