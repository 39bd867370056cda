/*
 * Runs a client self-update in stages that share static state. CheckVersion fetches the version
 * XML, or reuses a cached copy under the temp Update folder, and fills the public version
 * properties and the patch HttpClient. DownloadPatch then fetches the package into Update.
 * UnZipPatch extracts it into a staging folder and renames that folder to the package name.
 * ApplyUpdate installs, runs or removes application files as Patch.config lists them, moving
 * replaced files to RECYCLER. Download, unzip and apply all rebuild their paths from DownloadUrl,
 * so CheckVersion must run first in the same process, and ClearResidual empties the leftover
 * folders afterward.
 */
using System.Linq;
using System;
using System.Threading;
using System.IO;
using System.Xml.Linq;
using Simple;
using ICSharpCode.SharpZipLib.Zip;
using Simple.Net;

namespace Bus.Tools
{
    public class Updater
    {
        /// <summary>
        /// Version XML from the server or from the cached Version.info; it is reloaded on each
        /// CheckVersion call and read only there.
        /// </summary>
        private static XElement s_verInfo = null;
        /// <summary>
        /// Created by CheckVersion only when the status is non-negative; Downloading, DownloadPatch
        /// and CancelDownload all go through it, so DownloadPatch needs such a check first.
        /// </summary>
        private static HttpClient s_patchDownloader = null;

        static Updater()
        {
            // A non-empty "version" app setting wins; with no default config or an empty setting,
            // the entry assembly's version is used instead.
            if (Simple.Config.AppConfig.Default == null || Simple.Expansion.IsNullOrEmpty(Simple.Config.AppConfig.DefaultAppSettings["version"]))
                CurrentVersion = new XVersion(System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
            else
                CurrentVersion = new XVersion(Simple.Config.AppConfig.DefaultAppSettings["version"]);
            // Default server call and arguments for CheckVersion; both can be replaced before
            // checking, and the default arguments carry the version computed above.
            RequestMethod = "UserCore.UpdateService:CheckVersion";
            RequestArgs = new object[] { CurrentVersion.ToString() };
        }

        public static XVersion CurrentVersion { get; private set; }
        public static string RequestMethod { get; set; }
        public static object[] RequestArgs { get; set; }

        /// <summary>
        /// IsUpdated is set only by ApplyUpdate and CancelUpdate only by CancelDownload; nothing
        /// here resets either.
        /// </summary>
        public static bool IsUpdated { get; private set; }
        public static bool CancelUpdate { get; private set; }

        public static string VersionName { get; private set; }
        public static XVersion Version { get; private set; }
        public static string Caption { get; private set; }
        public static string DownloadUrl { get; private set; }
        public static VersionStatus Status { get; private set; }
        public static DateTime ReleasseTime { get; private set; }
        public static int FileLength { get; private set; }

        public static VersionStatus CheckVersion()
        {
            // Version.info caches the last server reply, so checks made within a minute skip the
            // request.
            FileInfo fileInfo = new FileInfo(Pather.TempPath + @"Update\Version.info");
            // Runs at most two passes: a stale or foreign cache is deleted and refreshed, and the
            // next pass fetches anew and always breaks.
            while (true)
            {
                if (!fileInfo.Exists)
                {
                    THHPResponse response = ReqHelper.Get(RequestMethod, RequestArgs);

                    string result = response.ReceiveText();
                    response.Close();
                    response.Dispose();

                    // Any response code other than 0 counts as failure and throws with the server
                    // text.
                    if (!response.ResponseCode.Equals((short)0))
                        throw new Exception("获取更新信息失败。\r\nServer Error : " + result);

                    s_verInfo = XElement.Parse(result);
                    // Stamping the installed version lets a later check reject a cache that was
                    // written while another version was running.
                    s_verInfo.SetAttributeValue("local", CurrentVersion);

                    if (!fileInfo.Directory.Exists)
                        fileInfo.Directory.Create();

                    s_verInfo.Save(fileInfo.FullName);
                }
                else
                    s_verInfo = XElement.Load(fileInfo.FullName);

                // && binds tighter than ||, so the loop ends when the file was just fetched
                // (Exists still holds the state cached before the save) or when the cache is at
                // most one minute old and stamped with the current version; a cache written 3
                // minutes ago is deleted and fetched again.
                if (!fileInfo.Exists || (DateTime.Now - fileInfo.LastWriteTime).TotalMinutes <= 1 &&
                    (s_verInfo.Attribute("local") != null && s_verInfo.Attribute("local").Value.Equals(CurrentVersion.ToString())))
                    break;

                fileInfo.Delete();
                fileInfo.Refresh();
                s_verInfo = null;
            }

            // The stus attribute is converted with OutVersion passed as the fallback.
            Status = s_verInfo.Attribute("stus").Value.ToEnum<VersionStatus>(VersionStatus.OutVersion);

            if (Status != VersionStatus.NotUpdate)
                DownloadUrl = s_verInfo.Attribute("down").Value;

            // Only statuses with a non-negative underlying value get name, version, time, caption
            // and a new downloader; otherwise only a ver other than "-1" is taken.
            if (Status >= 0)
            {
                VersionName = s_verInfo.Attribute("name").Value;
                Version = new XVersion(s_verInfo.Attribute("ver").Value);
                ReleasseTime = s_verInfo.Attribute("time").Value.ToDateTime(DateTime.MinValue);
                Caption = s_verInfo.Value;
                s_patchDownloader = new HttpClient();

                // flen caches the package size; when it is absent, the size is requested from the
                // download host and written back, so a check within the cache minute reuses it.
                if (s_verInfo.Attribute("flen") != null)
                    FileLength = s_verInfo.Attribute("flen").Value.ToInt32(0);
                else
                {
                    FileLength = (Int32)s_patchDownloader.GetFileLength(string.Format("{0}{1}", ReqHelper.DownHost, DownloadUrl));
                    s_verInfo.SetAttributeValue("flen", FileLength);
                    s_verInfo.Save(fileInfo.FullName);
                }
            }
            else if (s_verInfo.Attribute("ver") != null && !s_verInfo.Attribute("ver").Value.Equals("-1"))
            {
                Version = new XVersion(s_verInfo.Attribute("ver").Value);
            }

            // Private is reported to callers as Foreground, after the branches above have used the
            // raw value.
            if (Status == VersionStatus.Private)
                Status = VersionStatus.Foreground;

            return Status;
        }

        /// <summary>
        /// Adding a handler throws until CheckVersion has created the downloader; handlers attach
        /// to that instance, and a later check creates a new one without them.
        /// </summary>
        public static event HttpClientEventHandler Downloading
        {
            add
            {
                if (s_patchDownloader == null)
                    throw new Exception("当前没有获取版本信息，无法注册更新下载相关事件。");
                s_patchDownloader.OnDownloading += value;
            }
            remove
            {
                if (s_patchDownloader != null)
                    s_patchDownloader.OnDownloading -= value;
            }
        }
        /// <summary>
        /// Raised with the full path of the finished package, also when the package was already
        /// present.
        /// </summary>
        public static event Action<String> Downloaded;

        public static bool IsDownloaded
        {
            get
            {
                // Only the final file name counts; a partial .dtmp file does not.
                String destFile = Pather.TempPath + @"Update\" + Path.GetFileName(DownloadUrl);
                return File.Exists(destFile);
            }
        }

        public static void DownloadPatch()
        {
            String updatePath = Pather.TempPath + @"Update\";
            String destFile = updatePath + Path.GetFileName(DownloadUrl);
            // Data lands in a .dtmp file first and is renamed only after Download returns, so an
            // interrupted transfer never looks complete.
            FileInfo temp = new FileInfo(destFile + ".dtmp");

            if (!Directory.Exists(updatePath))
            {
                Directory.CreateDirectory(updatePath);
            }

            if (File.Exists(destFile))
            {
                if (Downloaded != null) Downloaded(destFile);
            }
            else
                try
                {
                    // A leftover .dtmp passes its length as the start offset, otherwise -1 is
                    // passed; a 4096-byte leftover is passed as 4096.
                    s_patchDownloader.Download(string.Format("{0}{1}", ReqHelper.DownHost, DownloadUrl), temp, temp.Exists ? temp.Length : -1);
                    temp.MoveTo(destFile);
                    if (Downloaded != null) Downloaded(destFile);
                }
                catch (Exception ex) { throw ex; }
        }
        public static void CancelDownload()
        {
            if (s_patchDownloader != null)
                s_patchDownloader.Close();
            CancelUpdate = true;
        }

        public static void UnZipPatch()
        {
            String updatePath = Pather.TempPath + @"Update\";
            String srcFile = updatePath + Path.GetFileName(DownloadUrl);
            // For a DownloadUrl ending in v2.zip, srcFile is Update\v2.zip, destPath is Update\v2
            // and the staging folder is Update\v2.Free\.
            String destPath = updatePath + (Path.GetFileNameWithoutExtension(DownloadUrl)),
                srcFolder = updatePath + Path.GetFileNameWithoutExtension(DownloadUrl) + ".Free\\";
            updatePath = null;

            if (!File.Exists(srcFile))
                throw new Exception("未发现更新文件。");

            // If the final folder already exists, extraction goes straight into it and the rename
            // below is skipped.
            if (Directory.Exists(destPath))
            {
                srcFolder = destPath;
            }
            if (!Directory.Exists(srcFolder)) Directory.CreateDirectory(srcFolder);

            String rootPath = Path.GetFullPath(srcFolder);
            // The trailing separator keeps the prefix test below from accepting a sibling path
            // such as v2.Free2.
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                rootPath += Path.DirectorySeparatorChar;

            using (ZipInputStream zipstm = new ZipInputStream(File.OpenRead(srcFile)))
            {
                Int32 len = 2048;
                byte[] buffer = new Byte[2048];
                ZipEntry zipEntry;
                while ((zipEntry = zipstm.GetNextEntry()) != null)
                {
                    String filename = Path.GetFullPath(Path.Combine(rootPath, zipEntry.Name));
                    // Entries whose combined path resolves outside the root, for example through
                    // .. segments, are skipped.
                    if (!filename.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Files already present are kept, so a rerun after an interrupted extraction
                    // writes only the missing ones.
                    if (!File.Exists(filename))
                    {
                        String folder = Path.GetDirectoryName(filename);
                        if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

                        using (FileStream file = File.Open(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                        {
                            try
                            {
                                while (true)
                                {
                                    len = zipstm.Read(buffer, 0, buffer.Length);
                                    if (len > 0)
                                    {
                                        file.Write(buffer, 0, len);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                // A failed copy deletes the partial file before rethrowing, so the
                                // skip-if-present rule never keeps a truncated file.
                                file.Close();
                                file.Dispose();
                                if (File.Exists(filename))
                                    File.Delete(filename);
                                throw;
                            }
                        }
                    }
                }
            }
            // Renames staging to final with up to four attempts 500 ms apart: failures at i = 0, 1
            // and 2 sleep and retry, and a fourth failure throws.
            for (int i = 0; ; ++i)
            {
                try
                {
                    if (!srcFolder.Equals(destPath))
                        Directory.Move(srcFolder, destPath);
                }
                catch
                {
                    if (i < 3)
                    {
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                    throw new Exception("软件更新过程出现异常，文件或文件夹意外的被其它程序所占用。");
                }
                break;
            }
        }

        /// <summary>
        /// True once the extracted folder exists and its staging folder is gone, that is, after
        /// UnZipPatch has finished its rename.
        /// </summary>
        public static Boolean CheckFree()
        {
            String sourcePath = Pather.TempPath + @"Update\" + Path.GetFileNameWithoutExtension(DownloadUrl);
            String srcFolder = sourcePath + ".Free";
            return Directory.Exists(sourcePath) && !Directory.Exists(srcFolder);
        }

        public static event Action UpdateApplied;

        /// <summary>
        /// Needs the extracted folder from UnZipPatch with a Patch.config whose files element lists
        /// entries carrying name and action.
        /// </summary>
        public static void ApplyUpdate()
        {
            String updatePath = Pather.TempPath + @"Update\" + Path.GetFileNameWithoutExtension(DownloadUrl) + @"\";
            if (!Directory.Exists(updatePath)) throw new Exception("未发现更新文件。");
            XElement patch = XElement.Load(updatePath + "Patch.config");
            String backupPath = Pather.TempPath + @"RECYCLER\";
            if (!Directory.Exists(backupPath))
                Directory.CreateDirectory(backupPath);

            // Entries are sorted by numeric action, and the sort is stable within one action, so
            // all 0 entries run first and 3 entries run after removals.
            foreach (XElement item in patch.Element("files").Elements().OrderBy(e => e.Attribute("action").Value.ToInt32(0)).ToArray())
            {
                // name is relative and is appended both to the extracted folder and to the
                // application folder.
                String fileName = item.Attribute("name").Value,
                        srcPath = updatePath + fileName,
                        destPath = Pather.DomainPath + fileName,
                        movePath = backupPath + Path.GetFileName(fileName);

                switch (item.Attribute("action").Value)
                {
                    // Actions 0 and 3 install the file, run it and wait for it to exit, then move
                    // it out to RECYCLER.
                    case "0":
                    case "3":
                        if (File.Exists(srcPath))
                        {
                            MoveUp(srcPath, destPath);
                            using (var process = System.Diagnostics.Process.Start(destPath))
                            {
                                process.WaitForExit();
                                process.Close();
                                process.Dispose();
                            }
                            MoveUp(destPath, movePath);
                        }
                        break;
                    // Action 1 replaces a file: the current copy goes to RECYCLER before the new
                    // one moves in.
                    case "1":
                        if (File.Exists(srcPath))
                        {
                            if (File.Exists(destPath))
                                MoveUp(destPath, movePath);
                            MoveUp(srcPath, destPath);
                        }
                        break;
                    // Action 2 only moves the current file out; other action values do nothing.
                    case "2":
                        if (File.Exists(destPath))
                        {
                            MoveUp(destPath, movePath);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Records the applied version in set.config, inserting a version set element at the
            // top when none exists.
            var setconfig = Pather.DomainPath + "set.config";
            XElement config = XElement.Load(setconfig);
            var vetitem = config.Elements("set").Where(e => e.Attribute("key").Value.Equals("version")).FirstOrDefault();
            if (vetitem == null)
            {
                vetitem = new XElement("set", new XAttribute("key", "version"), new XAttribute("value", Version));
                config.AddFirst(vetitem);
            }
            else
                vetitem.SetAttributeValue("value", Version);
            config.Save(setconfig);

            // Deleting Version.info forces the next CheckVersion to query the server.
            File.Delete(Pather.TempPath + @"Update\Version.info");


            String tempath = Pather.TempPath + @"Update\";
            if (Directory.Exists(tempath))
            {
                // Only .upr files are removed here; the downloaded package and extracted folders
                // are left in place.
                var files = Directory.GetFiles(tempath, "*.upr");
                foreach (var item in files)
                {
                    File.Delete(item);
                }
            }

            IsUpdated = true;
            if (UpdateApplied != null) UpdateApplied();
        }

        /// <summary>
        /// Moves srcPath to destPath without overwriting: an existing file under TempPath is
        /// renamed in place with a dashless GUID suffix (app.dll becomes app_ plus 32 hex digits
        /// plus .dll), and one elsewhere is pushed into RECYCLER by the same rule; a free
        /// destination gets its directory created first.
        /// </summary>
        private static void MoveUp(String srcPath, String destPath)
        {
            if (File.Exists(destPath))
            {
                if (destPath.StartsWith(Pather.TempPath, StringComparison.CurrentCultureIgnoreCase))
                    File.Move(destPath, string.Format(@"{0}\\{1}_{2}{3}", Path.GetDirectoryName(destPath), Path.GetFileNameWithoutExtension(destPath), Guid.NewGuid().ToString().Replace("-", ""), Path.GetExtension(destPath)));
                else
                    MoveUp(destPath, Pather.TempPath + @"RECYCLER\" + Path.GetFileName(destPath));
            }
            else
            {
                var dpath = Path.GetDirectoryName(destPath) + @"\";
                if (!Directory.Exists(dpath))
                    Directory.CreateDirectory(dpath);
            }
            File.Move(srcPath, destPath);
        }
        /// <summary>
        /// Deletes the files in RECYCLER and every subfolder of Update with its contents, leaving
        /// files that sit directly in Update, such as a downloaded package.
        /// </summary>
        public static void ClearResidual()
        {
            String tempath = Pather.TempPath + @"Update\";
            String cachepath = Pather.TempPath + @"RECYCLER\";
            String[] files = null;
            if (Directory.Exists(cachepath))
            {
                files = Directory.GetFiles(cachepath);
                foreach (var item in files)
                {
                    File.Delete(item);
                }
            }
            if (Directory.Exists(tempath))
            {
                files = Directory.GetDirectories(tempath);
                foreach (var item in files)
                {
                    Directory.Delete(item, true);
                }
            }
        }
    }
}
