namespace Simple
{
    /// <summary>
    /// 为对象定义一个统一的状态值属性
    /// </summary>
    public interface IStatusble
    {
        /// <summary>
        /// 获取或设置对象的状态值
        /// </summary>
        int StatusNumber { get; set; }
    }
}
