/*
 * Labels FTP listing entries; numbering starts at 1, leaving 0 unnamed.
 */
namespace Simple.Net
{
    /// <summary>
    /// 文件或目录类型
    /// </summary>
    public enum FtpListItemType
    {
        CurrentDirectory = 1,
        ParentDirectory = 2,
        Directory = 3,
        File = 4
    }
}
