namespace Simple.Config
{
    /// <summary>
    /// 配置系统中与本地文件系统进行数据联动的操作句柄
    /// </summary>
    public delegate void ConfigReloadHandler();
}
