/*
 * Resolves the application's folders, the per-user paths and the save directories, and maps
 * relative paths or full URLs to local files. Base folders (domain, Temp, RECYCLER, Res) are
 * computed lazily from the AppDomain base directory and cached in static fields. The user paths
 * stay empty until InitUserPath runs. The save-directory lists stay null until InitSaveDirectory
 * loads them from the SaveDirectory settings group, and they are rebuilt on each configuration
 * reload. Lookups clean a relative path with DealRelUri and then probe each save directory in
 * turn. The URL helpers hash the relative part of a URL into a file name under the user image
 * folder or Temp.
 */
namespace Bus.Tools
{
    using Simple;
    using Simple.Collection;
    using Simple.Config;
    using Simple.Net;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    public static class Pather
    {
        private static string s_domainPath = string.Empty;
        private static string s_tempPath = string.Empty;
        private static string s_recycler = string.Empty;
        private static string s_resDir = string.Empty;
        private static string s_userPath = string.Empty;
        private static string s_userSet = string.Empty;
        private static string s_userDB = string.Empty;
        private static string s_userImg = string.Empty;
        private static string s_userTmp = string.Empty;
        /// <summary>
        /// SaveDirectory settings group; its "default" attribute names the entry that is the
        /// current save directory.
        /// </summary>
        private static SettingsCollection s_pathSet = null;
        private static string s_current = string.Empty;
        /// <summary>
        /// Every save directory, built by GetSdir with the current one added last.
        /// </summary>
        private static ReadOnlyList<string> s_alldirs = null;
        /// <summary>
        /// Save directories other than the current one.
        /// </summary>
        private static ReadOnlyList<string> s_others = null;
        private static string s_faceDir;
        /// <summary>
        /// One scratch buffer that every DealRelUri call reuses and clears before returning.
        /// </summary>
        private static StringBuilder s_deal = new StringBuilder(0x200);
        private static Regex s_patRelUri = new Regex(@"
#可有可无的HTTP
^(?:(?:(?:http://)?
#匹配主机名部分
(?:
#域名格式匹配
(?:[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(?:\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62}){1,5})
#不带点点的域名看是不是localhost
|localhost
#没域名了，那就看有IP没
|(?:(?:(?:25[0-5])|(?:2[0-4]\d)|(?:1\d\d)|(?:[1-9]\d)|\d)(?:\.(?:(?:25[0-5])|(?:2[0-4]\d)|(?:1\d\d)|(?:[1-9]\d)|\d)){3}))(?:\:\d{1,5})?)?/)?
#域名后的部分是什么都无所谓啦
([\w\W]+)?$
", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// 获取程序域目录路径。
        /// </summary>
        public static string DomainPath
        {   
            get
            {
                // Computed once. When the program runs from a Temp subfolder, the last five
                // characters "Temp\" are cut so the parent is used: C:\App\Temp\ becomes C:\App\.
                if (string.IsNullOrEmpty(s_domainPath))
                {
                    s_domainPath = AppDomain.CurrentDomain.BaseDirectory;
                    if (s_domainPath.EndsWith("\\Temp\\", StringComparison.CurrentCultureIgnoreCase))
                    {
                        s_domainPath = s_domainPath.Substring(0, s_domainPath.Length - 5);
                    }
                }
                return s_domainPath;
            }
        }

        /// <summary>
        /// 取得程序当前路径下temp目录路径。
        /// </summary>
        public static string TempPath
        {
            get
            {
                // Appends Temp plus the separator unless the base directory already is a Temp
                // folder, and creates the folder if needed; later calls return the cached value.
                if (string.IsNullOrEmpty(s_tempPath))
                {
                    s_tempPath = AppDomain.CurrentDomain.BaseDirectory;
                    if (!s_tempPath.EndsWith(string.Format(@"{0}Temp{0}", Path.DirectorySeparatorChar), StringComparison.CurrentCultureIgnoreCase))
                    {
                        s_tempPath += string.Format(@"Temp{0}", Path.DirectorySeparatorChar);
                    }
                    if (!Directory.Exists(s_tempPath))
                        Directory.CreateDirectory(s_tempPath);
                }
                return s_tempPath;
            }
        }

        /// <summary>
        /// 取得当前程序Temp内的RECYCLER目录路径。
        /// </summary>
        public static string Recycler
        {
            get
            {
                if (string.IsNullOrEmpty(s_recycler))
                {
                    // RECYCLER folder inside TempPath, created on first use.
                    s_recycler = Path.Combine(TempPath, string.Format(@"RECYCLER{0}", Path.DirectorySeparatorChar));
                    if (!Directory.Exists(s_recycler))
                        Directory.CreateDirectory(s_recycler);
                }
                return s_recycler;
            }
        }

        /// <summary>
        /// 取得客户端资源文件所在目录。
        /// <para>Res。</para>
        /// </summary>
        public static string ResDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(s_resDir))
                {
                    // Uses the same Temp stripping as DomainPath, then appends Res and creates the
                    // folder if needed.
                    s_resDir = AppDomain.CurrentDomain.BaseDirectory;
                    if (s_resDir.EndsWith(string.Format(@"{0}Temp{0}", Path.DirectorySeparatorChar), StringComparison.CurrentCultureIgnoreCase))
                    {
                        s_resDir = s_resDir.Substring(0, s_resDir.Length - 5);
                    }
                    s_resDir += string.Format(@"Res{0}", Path.DirectorySeparatorChar);
                    if (!Directory.Exists(s_resDir))
                        Directory.CreateDirectory(s_resDir);
                }
                return s_resDir;
            }
        }

        /// <summary>
        /// 取得客户端用户目录路径。
        /// </summary>
        public static string UserPath
        {
            // Empty until InitUserPath runs; the same holds for the other user paths below.
            get
            {
                return s_userPath;
            }
        }

        /// <summary>
        /// 获取用户的user.user配置文件路径。
        /// </summary>
        public static string UserSetFile
        {
            get
            {
                return s_userSet; ;
            }
        }
        /// <summary>
        /// 获取用户的会话数据库文件路径。
        /// </summary>
        public static string UserDBFile
        {
            get
            {
                return s_userDB;
            }
        }

        /// <summary>
        /// 取得客户端用户图片数据目录路径。
        /// </summary>
        public static string UserImages
        {
            get
            {
                return s_userImg;
            }
        }

        /// <summary>
        /// 取得客户端用户临时目录路径。
        /// </summary>
        public static string UserTemp
        {
            get
            {
                return s_userTmp;
            }
        }

        public static string FaceDir
        {
            get => s_faceDir;
            private set => s_faceDir = value;
        }

        /// <summary>
        /// 获取客户端保存目录当前目录。
        /// </summary>
        public static string CurrentSave
        {
            get
            {
                return s_current;
            }
        }

        /// <summary>
        /// 获取当前所有的服务器保存与会话信息相关文件路径集合。
        /// </summary>
        public static ReadOnlyList<string> AllSaveDirectories
        {
            get
            {
                return s_alldirs;
            }
        }

        /// <summary>
        /// 获取当前所有不属于当前服务器路径的服务器保存与会话信息相关文件路径集合。
        /// </summary>
        public static ReadOnlyList<string> OtherSaveDirectories
        {
            get
            {
                return s_others;
            }
        }

        /// <summary>
        /// Moves a file into RECYCLER, adding (1), (2) and so on before the extension while the
        /// name is taken: a.txt, then a (1).txt, then a (2).txt.
        /// </summary>
        public static void MoveRecycle(string file)
        {
            string destFileName = Path.Combine(Recycler, Path.GetFileName(file));
            for (int i = 0; File.Exists(destFileName); i++)
            {
                destFileName = Path.Combine(Recycler, string.Format("{0} ({1}){2}", 
                    Path.GetFileNameWithoutExtension(file),
                    i + 1, Path.GetExtension(file)));
            }
            File.Move(file, destFileName);
        }

        /// <summary>
        /// 科学移动。
        /// </summary>
        /// <param name="file">文件全路径。</param>
        /// <param name="dest">目标文件路径(或文件目录路径)。</param>
        public static void Move(string file, string dest)
        {
            if (!File.Exists(file)) throw new FileNotFoundException(string.Format("想要移动的文件“{0}”并不存在！", file));
            var dir = string.Empty;
            // A destination without an extension, for a source that has one, is treated as a
            // folder and receives the source file name; otherwise dest is the full target path.
            if (!Path.HasExtension(dest) && Path.HasExtension(file))
            {
                dir = dest;
                dest = Path.Combine(dest, Path.GetFileName(file));
            }
            else dir = Path.GetDirectoryName(dest);
            var dn = dest;
            // Clashes are resolved as in MoveRecycle, always counting from the first destination
            // name: b.png becomes b (1).png, then b (2).png.
            for (int i = 0; File.Exists(dest); i++)
            {
                dest = Path.Combine(dir, string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(dn),
                    i + 1, Path.GetExtension(dn)));
            }
            File.Move(file, dest);
        }

        /// <summary>
        /// 配置重新加载后重建保存目录信息。
        /// </summary>
        private static void AppConfig_OnReloaded()
        {
            GetSdir();
        }

        /// <summary>
        /// 获取保存目录，并设置到合适的变量中。
        /// </summary>
        private static void GetSdir()
        {
            // The application configuration's group wins over the user configuration's; with
            // neither, loading stops with an exception.
            s_pathSet = AppConfig.Default.Groups["SaveDirectory"] ?? AppConfig.User.Groups["SaveDirectory"];
            if (s_pathSet == null) throw new Exception("缺少存储目录设置。");
            // The "default" attribute holds the key of the current entry.
            s_current = s_pathSet[s_pathSet.Attributes["default"]];
            // On a reload, the previous list is disposed before new lists replace it.
            if (s_alldirs != null)
            {
                s_alldirs.Dispose();
            }
            var ss = s_pathSet != null ? new List<string>(s_pathSet.Count) : new List<string>(0);
            // Every other directory, compared without case, goes first and the current one is
            // appended afterwards, so lookups over all directories try it last.
            if (s_pathSet != null)
                ss.AddRange(s_pathSet.Where(d => !d.Value.EqualsIgnoreCase(s_current)).Select(d => d.Value));
            s_others = new ReadOnlyList<string>(ss);
            ss.Add(s_current);
            s_alldirs = new ReadOnlyList<string>(ss);
        }

        /// <summary>
        /// 初始化客户端保存目录。
        /// <para>应当在系统登录验证后进行此项初始化。</para>
        /// </summary>
        public static void InitSaveDirectory()
        {
            // GetSdir runs first, so a missing setting throws before any handler is attached. The
            // reload handler goes on the same configuration object that GetSdir read the group
            // from.
            GetSdir();
            if (AppConfig.Default.Groups["SaveDirectory"] != null)
                AppConfig.Default.OnReloaded += AppConfig_OnReloaded;
            else AppConfig.User.OnReloaded += AppConfig_OnReloaded;
        }

        public static void InitUserPath(string userName)
        {
            // Layout under DomainPath is Account\<userName>\, holding user.config, BusUser.dll,
            // Images\, Temp\ and Face\; none of these folders are created here.
            s_userPath = string.Format(DomainPath + @"Account\{0}\", userName);
            s_userSet = s_userPath + @"user.config";
            s_userDB = s_userPath + @"BusUser.dll";
            s_userImg = s_userPath + @"Images\";
            s_userTmp = s_userPath + @"Temp\";
            FaceDir = s_userPath + @"Face\";
        }

        /// <summary>
        /// 取得指定相对路径的文件在客户端存储。
        /// <para>需要保证此相对路径开头没有'~'、'\'、'/'等字符。</para>
        /// <para>Uri请使用GetUriInfo方法，若无传入带有扩展服务器标识或简单域名标识的Uri，则使用此方法。</para>
        /// </summary>
        /// <param name="relPath"></param>
        /// <returns></returns>
        public static bool ExistsFile(string relPath)
        {
            bool isExists = false;
            relPath = relPath.DealRelUri();
            // InitSaveDirectory must have run first, because the directory list is read directly.
            foreach (var d in s_alldirs)
            {
                if (File.Exists(d + relPath))
                {
                    isExists = true;
                    break;
                }
            }
            return isExists;
        }

        public static bool ExistsFile(string relPath, out string realPath)
        {
            bool isExists = false;
            relPath = relPath.DealRelUri();
            realPath = string.Empty;
            foreach (var d in s_alldirs)
            {
                realPath = d + relPath;
                if (File.Exists(realPath))
                {
                    isExists = true;
                    break;
                }
            }
            // When no copy exists, realPath falls back to the path in the current save directory,
            // so a caller can write the file there.
            if (!isExists && !realPath.StartsWith(s_current))
                realPath = s_current + relPath;
            return isExists;
        }

        /// <summary>
        /// 返回指定相对路径的信息。
        /// <para>需要保证此相对路径开头没有'~'、'\'、'/'、'\\'等字符。</para>
        /// <para>Uri请使用GetUriInfo方法，若无传入带有扩展服务器标识或简单域名标识的Uri，则使用此方法。</para>
        /// <para>当文件路径不存在，文件路径的结尾部分会是在当前保存目录保存目录结尾。</para>
        /// <para>当目录路径不存在，目录路径的结尾部分会是在当前保存目录保存目录结尾。</para>
        /// </summary>
        /// <param name="relPath">相对路径。</param>
        /// <returns></returns>
        public static string GetDirectory(string relPath)
        {
            var path = string.Empty;
            relPath = relPath.DealRelUri();
            string temp;
            // The first save directory that holds a file or a folder at that relative path wins.
            foreach (var d in s_alldirs)
            {
                temp = d + relPath;
                if (Directory.Exists(temp) || File.Exists(temp))
                {
                    path = temp;
                    break;
                }
            }
            if (path.IsNullOrEmpty())
                path = s_current + relPath;
            return path;
        }

        /// <summary>
        /// 返回指定相对路径的文件信息。
        /// <para>需要保证此相对路径开头没有'~'、'\'、'/'等字符。</para>
        /// <para>Uri请使用GetUriInfo方法，若无传入带有扩展服务器标识或简单域名标识的Uri，则使用此方法。</para>
        /// </summary>
        /// <param name="relPath">相对路径。</param>
        /// <returns></returns>
        public static FileInfo GetInfo(string relPath)
        {
            FileInfo realInfo = null;
            relPath = relPath.DealRelUri();
            string path = string.Empty;
            // When no directory holds the file, path keeps the value from the last directory
            // tried, so a FileInfo is still returned and its Exists tells the difference. Null
            // comes back only when there was no directory to try.
            foreach (var d in s_alldirs)
            {
                path = d + relPath;
                if (File.Exists(path))
                {
                    break;
                }
            }
            if (!path.IsNullOrEmpty())
                realInfo = new FileInfo(path);
            return realInfo;
        }

        /// <summary>
        /// 处理相对的URI。
        /// </summary>
        /// <param name="rel">指定的相对路径。</param>
        /// <returns>返回不以'/'、'\\'、'~'开头的相对路径。</returns>
        private static string DealRelUri(this string rel)
        {
            // Every '~' is removed wherever it is. Leading '/' or '\' characters are stripped one
            // at a time, because position 0 is checked again after each removal. Example:
            // ~/img/a.png becomes /img/a.png, then img/a.png, and the inner '/' stays.
            s_deal.Append(rel);
            int length = s_deal.Length;
            int start = 0;
            char ch;
            while (start < length)
            {
                ch = s_deal[start];
                if (ch.Equals('~') || ((ch.Equals('/') || ch.Equals('\\')) && start.Equals(0)))
                {
                    s_deal.Remove(start, 1);
                    length--;
                }
                else if (ch.Equals('/') && start.Equals(0))
                {
                    s_deal.Remove(start, 1);
                    s_deal.Insert(start, '\\');
                }
                else start++;
            }
            var temp = s_deal.ToString();
            s_deal.Clear();
            return temp;
        }

        /// <summary>
        /// 获取完整URI中相对URI部分。
        /// </summary>
        /// <param name="url">URI包含HTTP前缀。</param>
        /// <returns></returns>
        public static string GetRelativeUri(this string url)
        {
            var m = s_patRelUri.Match(url);
            // Group 1's Value is an empty string when the group did not take part in the match.
            if (m.Success) return m.Groups[1].Value ?? string.Empty;
            return url;
        }

        /// <summary>
        /// 获取图片URI保存路径。
        /// </summary>
        /// <param name="url">URI包含HTTP前缀。</param>
        /// <returns></returns>
        public static string GetImageUrlSavePath(this string url)
        {
            string sPath = string.Empty;
            url = url.GetRelativeUri();
            // The relative part is upper-cased and hashed. The first four characters of the hash
            // name a subfolder of UserImages, and the URL's extension is kept: UserImages +
            // XXXX\<hash>.png. An empty relative part uses a fixed hash string instead.
            if (url.IsNullOrEmpty())
                sPath = "7215EE9C7D9DC229D2921A40E899EC5F";
            else sPath = url.ToUpper().GetMD5();
            sPath = string.Format(@"{0}{1}\{2}{3}", UserImages, sPath.Substring(0, 4), sPath, Path.GetExtension(url));
            return sPath;
        }

        /// <summary>
        /// Names the file exactly as GetImageUrlSavePath does, but under TempPath.
        /// </summary>
        public static string GetFileUrlSavePath(this string url)
        {
            string sPath = string.Empty;
            url = url.GetRelativeUri();
            if (url.IsNullOrEmpty())
                sPath = "7215EE9C7D9DC229D2921A40E899EC5F";
            else sPath = url.ToUpper().GetMD5();
            sPath = string.Format(@"{0}{1}\{2}{3}", TempPath, sPath.Substring(0, 4), sPath, Path.GetExtension(url));
            return sPath;
        }

        /// <summary>
        /// 取得指定相对路径的文件最后写入时间。
        /// </summary>
        /// <param name="relPath"></param>
        /// <returns></returns>
        public static DateTime GetServerFileLastWrite(string relPath)
        {
            // Asks the file service for the last write time of relPath. An empty reply or a
            // non-success response code yields XDate.MinValue; otherwise the text is parsed as a
            // date.
            var res = ReqHelper.Get("UserCore.FileService:FileLastWrite", relPath);
            string temp = res.ReceiveText();
            res.Dispose();
            if (temp.IsNullOrEmpty() ||
                !res.ResponseCode.Equals((short)THHP_ResponseCode.Success)) return XDate.MinValue;
            else
                return temp.ToDateTime();
        }
    }
}
