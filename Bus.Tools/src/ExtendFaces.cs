using Simple;

namespace Bus.Tools
{
    /// <summary>
    /// 文件的调整方式
    /// </summary>
    public enum FileRotate
    {
        None = 0,
        Clockwise = 1,
        AntiClockwise = 2,
        Mirror = 4,
        Flip = 8,
        Rotate90 = Clockwise,
        Rotate180 = AntiClockwise,
        FlipHoz = Mirror,
        FlipVert = Flip
    }
    /// <summary>
    /// 远程文件的命名类型
    /// </summary>
    public enum RemoteFileNameType
    {
        /// <summary>
        /// 完整的地址
        /// </summary>
        FullUrl = 0,
        /// <summary>
        /// 相对地址
        /// </summary>
        RelativeUri = 1
    }
    /// <summary>
    /// 表示文件下载后的状态
    /// </summary>
    public enum DownloadedState
    {
        Failed = 0,
        Downloading = 1,
        Success = 2,
    }
    /// <summary>
    /// 视频转换状态通知的类型
    /// </summary>
    public enum VideoConvertState
    {
        Done = 0,
        Converting = 1,
        /// <summary>
        /// 表示正在进行合并
        /// </summary>
        Merging = 2,
        DownCoder = 3,
        Compress = 4,
    }

    /// <summary>
    /// 指示应用的版本状态
    /// </summary>
    public enum VersionStatus
    {
        /// <summary>
        /// 未进行更新状态
        /// </summary>
        NotUpdate = -2,
        /// <summary>
        /// 已超过使用版本
        /// </summary>
        OutVersion = -1,
        /// <summary>
        /// 表示当前是最新版本或升级到新版本前的列外
        /// </summary>
        Private = 0,
        Optional = 1, //updating | optional
        Background=2, //background
        Foreground = 3, //foreground
    }
}
