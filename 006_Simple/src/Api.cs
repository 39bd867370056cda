namespace Simple.Api
{
    /// <summary>
    /// user32 ShowWindow 的显示命令。
    /// </summary>
    public enum ShowWindowCommand
    {
        /// <summary>
        /// 以最近的大小和位置显示窗口，不激活。
        /// </summary>
        SW_SHOWNOACTIVATE = 4
    }
}
