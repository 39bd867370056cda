using System.Collections.Generic;

namespace Simple.Net
{
    /// <summary>
    /// FTP指令
    /// </summary>
    public static class FTPCommand
    {
        /// <summary>
        /// 追加
        /// </summary>
        public const string Appe = "APPE";
        /// <summary>
        /// 删除
        /// </summary>
        public const string Del = "DELE";
        /// <summary>
        /// 下载
        /// </summary>
        public const string Downe = "RETR";
        /// <summary>
        /// 获取文件的最后修改时间
        /// </summary>
        public const string GetTime = "MDTM";
        /// <summary>
        /// 获取文件的大小
        /// </summary>
        public const string GetSize = "SIZE";
        /// <summary>
        /// 文件名列表
        /// </summary>
        public const string Dir = "NLST";
        /// <summary>
        /// 文件详细列表
        /// </summary>
        public const string List = "LIST";
        /// <summary>
        /// 创建目录
        /// </summary>
        public const string MakeDir = "MKD";
        /// <summary>
        /// 获取工作目录
        /// </summary>
        public const string PtDir = "PWD";
        /// <summary>
        /// 改变工作目录
        /// </summary>
        public const string ChDir = "CWD";
        /// <summary>
        /// 删除目录
        /// </summary>
        public const string RmDir = "RMD";
        /// <summary>
        /// 重命名
        /// </summary>
        public const string Rename = "RENAME";
        /// <summary>
        /// 上传
        /// </summary>
        public const string UpFile = "STOR";
        /// <summary>
        /// 以唯一的文件名上传
        /// </summary>
        public const string UpUnique = "STOU";
        /// <summary>
        /// 用户名
        /// </summary>
        public const string User = "USER ";
        /// <summary>
        /// 用户密码
        /// </summary>
        public const string Pass = "PASS ";
    }
}
