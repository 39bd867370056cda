/*
 * Parses one line of an FTP machine-readable listing (MLSD facts followed by a name) into a
 * read-only record of entry type, size, modification time and name. Instances are created only
 * inside this assembly, from listing text; the matched line is kept and returned by both ToString
 * and DetailsString.
 */
using System;
using System.Text.RegularExpressions;

namespace Simple.Net
{
    /// <summary>
    /// 文件详细信息
    /// </summary>
    public class FileDetail
    {
        /// <summary>
        /// 原始的详细信息
        /// </summary>
        private string srcStr = "";
        /// <summary>
        /// 类型
        /// </summary>
        private FtpListItemType itemType = FtpListItemType.File;
        /// <summary>
        /// 时间
        /// </summary>
        private DateTime modify = DateTime.Now;
        /// <summary>
        /// 文件名称
        /// </summary>
        private String fileName = "";
        /// <summary>
        /// 文件长度
        /// </summary>
        private long length = 0;

        /// <summary>
        /// 不可以实例化
        /// </summary>
        internal FileDetail()
        { }

        /// <summary>
        /// 根据详细信息构建文件详细信息对象
        /// </summary>
        /// <param name="detailsStr">详细信息字符串</param>
        internal FileDetail(string detailsStr)
        {
            //详细信息主要分类并提取,就是字符串的各个部分含义
            Match mt = Regex.Match(detailsStr, @"^type=(\w{1,10});(?:size=(\d{1,12});)?modify=(\d{14});\s(.{1,255})$", RegexOptions.IgnoreCase);
            // The pattern accepts facts only in the order type, optional size, modify, followed by
            // one whitespace character and a name of 1 to 255 characters, so a line with other
            // facts such as perm, or in another order, throws.
            if (!mt.Success) throw new Exception("非法的信息字符串。");
            srcStr = mt.Groups[0].Value;//原始详细信息备份
            // The regex ignores case but this switch does not, so "file", "DIR" or any other value
            // keeps the default type File.
            switch (mt.Groups[1].Value)//再把详细信息中的类型提取出来
            {
                case "cdir": itemType = FtpListItemType.CurrentDirectory; break;
                case "pdir": itemType = FtpListItemType.ParentDirectory; break;
                case "dir": itemType = FtpListItemType.Directory; break;
            }
            // With no size fact the group is empty, TryParse fails and the length becomes 0.
            long.TryParse(mt.Groups[2].Value, out length); //提取长度
            // The 14 digits are split 4-2-2-2-2-2 into a "year-month-day hour:minute:second"
            // string; an impossible value such as month 13 makes TryParse fail and leaves modify
            // as DateTime.MinValue.
            DateTime.TryParse(String.Format("{0}-{1}-{2} {3}:{4}:{5}", mt.Groups[3].Value.Substring(0, 4), mt.Groups[3].Value.Substring(4, 2), mt.Groups[3].Value.Substring(6, 2), mt.Groups[3].Value.Substring(8, 2), mt.Groups[3].Value.Substring(10, 2), mt.Groups[3].Value.Substring(12, 2)), out modify);
            // TryParse gives an Unspecified kind, which ToLocalTime treats as UTC, so the
            // listing's UTC time becomes local time.
            modify = modify.ToLocalTime();  //提取日期
            // The name is everything after the single separator, so any further leading spaces
            // stay part of it.
            fileName = mt.Groups[4].Value;
        }

        /// <summary>
        /// 转换为原始字符串返回
        /// </summary>
        /// <returns>原始字符串返回</returns>
        public string ToString()
        {
            return srcStr;
        }

        /// <summary>
        /// 文件详细信息原始字符串
        /// </summary>
        public string DetailsString
        {
            get { return srcStr; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public FtpListItemType ItemType
        {
            get { return itemType; }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime FileTime
        {
            get { return modify; }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public String FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// 文件长度
        /// </summary>
        public long FileLength
        {
            get { return length; }
        }
    }
}
