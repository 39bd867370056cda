/*
 * Loads, resizes, re-encodes and rotates images with System.Drawing, and keeps a reference-counted
 * cache of loaded images keyed by a hash of the lower-cased file path. ReadFile and
 * ReadMultiStatusImage either return the cached instance and raise its count, or load the file and
 * add it to a key-to-quoter map and to a reverse image-to-key map. RemoveEx lowers the count and
 * disposes the image once it falls below one, so each successful read should be matched by one
 * RemoveEx. The RefreshImageRes overloads swap a new image into an existing entry while keeping
 * its key and count. Every save passes the same encoder parameter set, which asks for quality 90.
 * Resource paths are built under Pather.DomainPath from a skin or OEM folder name.
 */
namespace Bus.Tools
{
    using Simple;
    using Simple.Imaging;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;

    public static class Images
    {
        public const int HiGH_SIDE = 1920;
        public const int MAX_LEN = 0x200000;
        /// <summary>
        /// Encoder settings passed to every Save in this class; the static constructor fills them
        /// with one Quality parameter.
        /// </summary>
        private static EncoderParameters s_defParm = null;
        /// <summary>
        /// Loaded images keyed by the MD5 of the lower-cased file path; each value holds the image
        /// and its reference count. This dictionary is also the lock object that guards both it and
        /// s_imgKeys.
        /// </summary>
        private static Dictionary<string, ImageQuoter> s_imgCache = new Dictionary<string, ImageQuoter>(0x800);
        /// <summary>
        /// Reverse map from each cached Image instance to its key, so RemoveEx and RefreshImageRes
        /// can find an entry from the image alone; it has to change together with s_imgCache.
        /// </summary>
        private static Dictionary<System.Drawing.Image, string> s_imgKeys = new Dictionary<System.Drawing.Image, string>(0x800);
        /// <summary>
        /// Same key-and-count scheme for MultiStatusImage objects, guarded by locking s_mstusCache.
        /// </summary>
        private static Dictionary<string, MultiStatusImageQuoter> s_mstusCache = new Dictionary<string, MultiStatusImageQuoter>(0x800);
        private static Dictionary<Simple.Imaging.MultiStatusImage, string> s_mstusKeys = new Dictionary<Simple.Imaging.MultiStatusImage, string>(0x800);
        /// <summary>
        /// Skin folder under Res that GetResPath uses, and that GetOEMResPath falls back to when no
        /// OEM folder is configured.
        /// </summary>
        public static string SkinDir = "Default";
        /// <summary>
        /// Target long-side lengths in pixels for the zoom levels; ZoomImage starts at index 1, so
        /// entry 0 is never read there.
        /// </summary>
        public static readonly double[] ScaleNumber = new double[] { 0, 120, 320, 960 };

        static Images()
        {
            s_defParm = new EncoderParameters(1);
            // Encoder.Quality takes a long value, hence 90L.
            s_defParm.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
        }

        public static Size GetImageSize(string imgUri)
        {
            Size size = Size.Empty;
            // The second argument false turns off embedded color management; the using disposes
            // the image, releasing the file, before the size is returned.
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(imgUri, false))
            {
                size = image.Size;
            }
            return size;
        }

        /// <summary>
        /// Maps the longer side to a number of size levels: up to 120 gives 1, up to 320 gives 2,
        /// up to 980 gives 3, anything larger gives 4. For 800×600 the long side 800 gives 3.
        /// </summary>
        public static int ScaleCount(Size size)
        {
            int longSide = Math.Max(size.Width, size.Height);
            if (longSide <= 120)
            {
                return 1;
            }
            if (longSide <= 320)
            {
                return 2;
            }
            if (longSide <= 980)
            {
                return 3;
            }
            return 4;
        }

        /// <summary>
        /// Writes smaller copies of a source image at long sides of 120, 320 and 960 pixels. The
        /// level count is the digit at index 34 of the file name, and each output name replaces the
        /// character at index 35 with the level number. Levels already on disk are not overwritten.
        /// </summary>
        public static void ZoomImage(FileInfo fInfo, string saveDir, int srcWidth, int srcHeight, params int[] ignores)
        {
            // A count below 2 means no smaller levels are wanted and nothing is written.
            int levelCount = fInfo.Name[34].ToString().ToInt32(0);
            if (levelCount >= 2)
            {
                int level;
                int longSide = Math.Max(srcWidth, srcHeight);
                bool portrait = srcHeight > srcWidth;
                Size size = Size.Empty;
                // One open stream serves every level; it is decoded again from the start for each
                // size instead of reopening the file.
                using (Stream stream = fInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Output names are appended straight to saveDir, so a trailing backslash is
                    // added when missing.
                    if (!saveDir.EndsWith(@"\"))
                    {
                        saveDir = saveDir + @"\";
                    }
                    int index = 1;
                    // index picks the target size while level counts down: with levelCount 4 the
                    // pairs are index 1 with level 3 at 120 px, index 2 with level 2 at 320 px,
                    // and index 3 with level 1 at 960 px.
                    while (index < levelCount)
                    {
                        level = levelCount - index;
                        // A level listed in ignores is skipped completely.
                        if ((ignores == null) || ((ignores.Length <= 0) || !ignores.Contains<int>(level)))
                        {
                            // The longer side is set to the target and the shorter side is scaled
                            // and rounded up. For 2000×1000 at index 1 the ratio is 120/2000 =
                            // 0.06, giving 120×60.
                            double ratio = ScaleNumber[index] / longSide;
                            if (portrait)
                            {
                                size = new Size((int) Math.Ceiling(srcWidth * ratio), (int) ScaleNumber[index]);
                            }
                            else
                            {
                                size = new Size((int) ScaleNumber[index], (int) Math.Ceiling(srcHeight * ratio));
                            }
                            using (Bitmap bitmap = BitmapSimpleZoom.ZoomImage(stream, size.Width, size.Height, Color.Empty))
                            {
                                // With levelCount 4 at index 1, the character at position 35 of
                                // the name becomes '3'.
                                string filename = saveDir + fInfo.Name.Remove(35, 1).Insert(35, level.ToString());
                                if (!File.Exists(filename))
                                {
                                    bitmap.Save(filename, BitmapSimpleZoom.GetImageEnCodeInfo(Path.GetExtension(filename)), s_defParm);
                                }
                                // The stream is rewound so the next level decodes from the
                                // start, also when an existing file was skipped.
                                stream.Seek(0L, SeekOrigin.Begin);
                            }
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Path-based overload that wraps the path in a FileInfo and writes the same levels.
        /// </summary>
        public static void ZoomImage(string filePath, string saveDir, int srcWidth, int srcHeight, params int[] ignores)
        {
            ZoomImage(new FileInfo(filePath), saveDir, srcWidth, srcHeight, ignores);
        }

        /// <summary>
        /// Saves a copy with its longer side capped at maxSize and returns the size used, which is
        /// the original size when no shrinking happens. Example: 3000×2000 with maxSize 1920 gives
        /// a ratio of 0.64 and 1920×1280; unlike the level writer, the shorter side is truncated,
        /// not rounded up.
        /// </summary>
        public static Size ZoomImage(string filePath, string savePath, int maxSize, bool compress = true)
        {
            Size size = Size.Empty;
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    size = image.Size;
                    int longSide = Math.Max(image.Width, image.Height);
                    // This branch only shrinks; a smaller image keeps its size.
                    if (compress && (longSide > maxSize))
                    {
                        bool portrait = image.Height > image.Width;
                        double ratio = ((double) maxSize) / longSide;
                        if (portrait)
                        {
                            size = new Size((int) (image.Width * ratio), maxSize);
                        }
                        else
                        {
                            size = new Size(maxSize, (int) (image.Height * ratio));
                        }
                        CompressImage(image, savePath, size);
                    }
                    else if (!Path.GetExtension(filePath).EqualsIgnoreCase(Path.GetExtension(savePath)))
                    {
                        // A different extension forces a re-encode into the target format, even
                        // when no resize is needed.
                        CompressImage(image, savePath, size);
                    }
                    else if (!compress)
                    {
                        // Same format with compression off: the file bytes are copied and savePath
                        // is overwritten.
                        File.Copy(filePath, savePath, true);
                    }
                    else
                    {
                        // Compression on but no resize needed: the image is re-encoded at its own
                        // size with the shared quality setting.
                        CompressImage(image, savePath, size);
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Re-encodes a file at its own size, in the format given by savePath's extension.
        /// </summary>
        public static void CompressImage(string filePath, string savePath)
        {
            CompressImage(filePath, savePath, Size.Empty);
        }

        public static void CompressImage(string filePath, string savePath, Size compressSize)
        {
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    CompressImage(image, savePath, compressSize);
                }
            }
        }

        public static void CompressImage(System.Drawing.Image srcImage, string savePath, Size compressSize)
        {
            // An empty size means the source dimensions are kept; the image is still redrawn and
            // re-encoded.
            if (compressSize.IsEmpty)
            {
                compressSize = srcImage.Size;
            }
            using (Bitmap bitmap = BitmapSimpleZoom.ZoomImage(srcImage, compressSize.Width, compressSize.Height, Color.Empty))
            {
                // The encoder is picked from savePath's extension, so the output format follows
                // the target name, not the source.
                bitmap.Save(savePath, BitmapSimpleZoom.GetImageEnCodeInfo(Path.GetExtension(savePath)), s_defParm);
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Indexed view over the same cache that ReadFile fills.
        /// </summary>
        public static ImageResourceCollection Res
        {
            get
            {
                return _resCollct;
            }
        }

        /// <summary>
        /// Declared after s_imgCache, so the static initializers run in textual order and the
        /// collection receives the already-created dictionary instead of null.
        /// </summary>
        private static ImageResourceCollection _resCollct = new ImageResourceCollection(s_imgCache);
        /// <summary>
        /// Returns a shared, reference-counted image for a path; paths that differ only in case
        /// share one entry. Each non-null result is one reference to release with RemoveEx. A
        /// missing file returns null, and an empty file is deleted and also returns null. toMemory
        /// and filter apply only on the first load, while changeCallBack is attached on every call.
        /// </summary>
        public static System.Drawing.Image ReadFile(string filePath, bool toMemory = true, Action<ImageQuoter> changeCallBack = null, Func<System.Drawing.Image, System.Drawing.Image> filter = null)
        {
            System.Drawing.Image img = null;
            ImageQuoter quoter = null;
            string key = filePath.ToLower().GetMD5();
            // Lookup, load and both map updates happen under one lock, so two threads cannot add
            // the same key twice.
            lock (s_imgCache)
            {
                if (s_imgCache.TryGetValue(key, out quoter))
                {
                    if (changeCallBack != null)
                    {
                        quoter.QuotChanged += changeCallBack;
                    }
                    img = quoter.Image;
                    quoter.Quote++;
                }
                else
                {
                    FileInfo info = new FileInfo(filePath);
                    if (info.Exists && (info.Length > 0L))
                    {
                        Stream stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                        // With toMemory the whole file is copied into a MemoryStream and the file
                        // is closed at once; otherwise the FileStream stays open, because an Image
                        // from FromStream needs its stream for its whole lifetime.
                        if (toMemory)
                        {
                            byte[] bytes = new byte[stream.Length];
                            stream.Read(bytes, 0, bytes.Length);
                            stream.Close();
                            stream.Dispose();
                            stream = new MemoryStream(bytes);
                        }
                        img = System.Drawing.Image.FromStream(stream);
                        if (filter != null)
                        {
                            System.Drawing.Image filtered = filter(img);
                            // When the filter returns a different image, the unfiltered one is
                            // disposed; a null result or the same instance keeps the original.
                            if ((filtered != null) && (filtered != img))
                            {
                                img.Dispose();
                                img = filtered;
                            }
                        }
                        // The count starts at 1 for this caller, and the image is entered in both
                        // maps.
                        quoter = new ImageQuoter(img, toMemory, filePath, 1);
                        if (changeCallBack != null)
                        {
                            quoter.QuotChanged += changeCallBack;
                        }
                        s_imgCache.Add(key, quoter);
                        s_imgKeys.Add(img, key);
                    }
                    else if (info.Exists)
                    {
                        // A zero-length file is removed; a failed delete is ignored and null is
                        // returned.
                        try
                        {
                            info.Delete();
                        }
                        catch
                        {
                        }
                    }
                }
                return img;
            }
        }

        /// <summary>
        /// Releases one reference to a cached image, or all of them with removeAll. When the count
        /// falls below 1, the image is disposed and removed from both maps. An image that is not in
        /// the cache is disposed straight away.
        /// </summary>
        public static void RemoveEx(this System.Drawing.Image img, bool removeAll = false)
        {
            if (img != null)
            {
                lock (s_imgCache)
                {
                    string key = string.Empty;
                    if (s_imgKeys.TryGetValue(img, out key))
                    {
                        ImageQuoter quoter = null;
                        // Prefix decrement: Quote 1 becomes 0 and the entry is removed, while
                        // Quote 3 becomes 2 and the image stays alive for its other holders. With
                        // removeAll the decrement is skipped by short-circuiting.
                        if (s_imgCache.TryGetValue(key, out quoter) && ((removeAll || ((--quoter.Quote) < 1))))
                        {
                        s_imgKeys.Remove(img);
                        quoter.Image.Dispose();
                        s_imgCache.Remove(key);
                        quoter = null;
                        }
                    }
                    else
                    {
                        img.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Compares by reference against the cached resource of that name, since Image does not
        /// override Equals; a null img gives false. A resource that is not cached yet is loaded
        /// through ReadRes.
        /// </summary>
        public static bool EqualsRes(this System.Drawing.Image img, string resName)
        {
            bool equal = img != null;
            if (equal)
            {
                System.Drawing.Image image = Res[resName];
                if (image == null)
                {
                    ReadRes(resName);
                }
                equal = img.Equals(image);
            }
            return equal;
        }

        public static bool ContainsRes(this System.Drawing.Image img)
        {
            // Tells whether this exact instance is tracked by the file cache; the map is read
            // without taking the lock.
            return s_imgKeys.ContainsKey(img);
        }

        public static System.Drawing.Image ReadRes(string name)
        {
            // Skin resources always load in memory mode, so their files are not held open.
            return ReadFile(GetResPath(name), true, null, null);
        }

        public static string GetResPath(string name)
        {
            // A name without an extension defaults to .png: "close" with SkinDir "Default" gives
            // DomainPath + Res\Default\close.png.
            if (!Path.HasExtension(name))
            {
                name = name + ".png";
            }
            return string.Format(@"{0}Res\{1}\{2}", Pather.DomainPath, SkinDir, name);
        }

        public static string GetOEMResPath(string name)
        {
            if (!Path.HasExtension(name))
            {
                name = name + ".png";
            }
            // An empty OEM configuration falls back to the skin folder; otherwise the OEM ResDir
            // takes its place.
            if (OEMConfig.OC.IsEmpty)
            {
                return string.Format(@"{0}Res\{1}\{2}", Pather.DomainPath, SkinDir, name);
            }
            return string.Format(@"{0}Res\{1}\{2}", Pather.DomainPath, OEMConfig.OC.ResDir, name);
        }

        public static System.Drawing.Image ReadOEMRes(string name)
        {
            return ReadFile(GetOEMResPath(name), true, null, null);
        }

        /// <summary>
        /// Reloads the file behind an existing cache entry and swaps the new image into it, keeping
        /// the entry's key, count and InMemory mode. Returns null without loading when the path was
        /// never cached, or when the file is missing or empty; an empty file is deleted.
        /// </summary>
        public static System.Drawing.Image RefreshImageRes(string filePath)
        {
            System.Drawing.Image newImage = null;
            ImageQuoter quoter = null;
            string key = filePath.ToLower().GetMD5();
            lock (s_imgCache)
            {
                if (!s_imgCache.TryGetValue(key, out quoter))
                {
                    return newImage;
                }
                FileInfo info = new FileInfo(filePath);
                if (info.Exists && (info.Length > 0L))
                {
                    System.Drawing.Image oldImage = quoter.Image;
                    Stream stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (quoter.InMemory)
                    {
                        byte[] bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, bytes.Length);
                        stream.Close();
                        stream.Dispose();
                        stream = new MemoryStream(bytes);
                    }
                    newImage = System.Drawing.Image.FromStream(stream);
                    // The new image is registered before the old one is unregistered and disposed,
                    // so the entry is never left without a reverse key. Callers still holding the
                    // old instance end up with a disposed image.
                    s_imgKeys.Add(newImage, key);
                    quoter.SetImage(newImage);
                    s_imgKeys.Remove(oldImage);
                    oldImage.Dispose();
                }
                else if (info.Exists)
                {
                    try
                    {
                        info.Delete();
                    }
                    catch
                    {
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Puts a caller-supplied image into the entry for filePath and disposes the old one.
        /// Nothing happens if the path is not cached or newImage is already current. newImage must
        /// not already be in the reverse map, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static void RefreshImageRes(string filePath, System.Drawing.Image newImage)
        {
            ImageQuoter quoter = null;
            string key = filePath.ToLower().GetMD5();
            lock (s_imgCache)
            {
                if (s_imgCache.TryGetValue(key, out quoter))
                {
                    if (quoter.Image != newImage)
                    {
                        System.Drawing.Image oldImage = quoter.Image;
                        s_imgKeys.Add(newImage, key);
                        quoter.SetImage(newImage);
                        s_imgKeys.Remove(oldImage);
                        oldImage.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same swap, but the entry is found from the old instance; an untracked oldImage leaves
        /// everything unchanged and is not disposed.
        /// </summary>
        public static void RefreshImageRes(System.Drawing.Image oldImage, System.Drawing.Image newImage)
        {
            if (oldImage != newImage)
            {
                ImageQuoter quoter = null;
                string key = "";
                lock (s_imgCache)
                {
                    if (s_imgKeys.TryGetValue(oldImage, out key) && s_imgCache.TryGetValue(key, out quoter) && (quoter.Image != newImage))
                    {
                        s_imgKeys.Add(newImage, key);
                        quoter.SetImage(newImage);
                        s_imgKeys.Remove(oldImage);
                        oldImage.Dispose();
                    }
                }
            }
        }

        public static Simple.Imaging.MultiStatusImage ReadResMultiStatusImage(string name)
        {
            // Builds the path with the same rules as GetResPath, including the .png default.
            return ReadMultiStatusImage(GetResPath(name));
        }

        /// <summary>
        /// 创建一个图片容器
        /// </summary>
        /// <param name="filePath">指定文件路径</param>
        /// <returns>返回图片容器</returns>
        ///<remarks>只会读取文件。</remarks>
        public static Simple.Imaging.MultiStatusImage ReadMultiStatusImage(string filePath)
        {
            Simple.Imaging.MultiStatusImage msi = null;
            MultiStatusImageQuoter q = null;
            string md5 = filePath.ToLower().GetMD5();
            // Counted like ReadFile but in its own cache and lock. The source Image and stream are
            // disposed right after the MultiStatusImage is built, so the cache holds only that
            // object. A missing file gives null, and an empty file is deleted.
            lock (s_mstusCache)
            {
                if (s_mstusCache.TryGetValue(md5, out q))
                {
                    msi = q.MultiStatusImage;
                    q.Quote++;
                }
                else
                {
                    FileInfo fi = new FileInfo(filePath);
                    if (fi.Exists && fi.Length > 0)
                    {
                        Stream ms = null;
                        using (ms = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (System.Drawing.Image img = System.Drawing.Image.FromStream(ms))
                            {
                                msi = new Simple.Imaging.MultiStatusImage(img);
                                s_mstusCache.Add(md5, new MultiStatusImageQuoter(msi, 1));
                                s_mstusKeys.Add(msi, md5);
                            }
                            ms.Close();
                        }
                    }
                    else if (fi.Exists)
                    {
                        try { fi.Delete(); }
                        catch { }
                    }
                }
            }
            
            return msi;
        }

        /// <summary>
        /// Releases one reference, or all with removeAll, and disposes at zero; unlike the Image
        /// overload, an untracked object is left as it is rather than disposed.
        /// </summary>
        public static void RemoveEx(this Simple.Imaging.MultiStatusImage img, bool removeAll = false)
        {
            lock (s_mstusCache)
            {
                string key = string.Empty;
                if (s_mstusKeys.TryGetValue(img, out key))
                {
                    MultiStatusImageQuoter q = null;
                    if (s_mstusCache.TryGetValue(key, out q) && (removeAll || (--q.Quote) < 1))
                    {
                        s_mstusCache.Remove(key);
                        s_mstusKeys.Remove(img);
                        q.MultiStatusImage.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="imagefile">目标图片文件</param>
        /// <param name="rotate">旋转角度</param>
        /// <returns>返回处理后的图片</returns>
        public static System.Drawing.Image RotateImage(string imagefile, FileRotate rotate)
        {
            // The image loaded here is disposed after drawing; with FileRotate.None it is returned
            // itself, still tied to its file.
            return RotateImage(System.Drawing.Image.FromFile(imagefile), rotate, true);
        }

        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="img">目标图片</param>
        /// <param name="rotate">旋转角度</param>
        /// <param name="autoDispose">是否自动释放原图片（默认的值为false）</param>
        /// <returns>返回处理后的图片</returns>
        public static System.Drawing.Image RotateImage(System.Drawing.Image img, FileRotate rotate, bool autoDispose = false)
        {
            System.Drawing.Image image = null;
            // Quarter turns swap width and height, so a 400×300 source gives a 300×400 bitmap; any
            // other value except None keeps the size.
            if (rotate.Equals(FileRotate.Clockwise) || rotate.Equals(FileRotate.AntiClockwise))
            {
                image = new Bitmap(img.Height, img.Width);
            }
            else if (!rotate.Equals(FileRotate.None))
            {
                image = new Bitmap(img.Width, img.Height);
            }
            if (image != null)
            {
                Graphics graphics = Graphics.FromImage(image);
                // DrawImage with three points maps the source's top-left, top-right and
                // bottom-left corners to those destination points.
                Point[] destPoints = null;
                if (rotate.Equals(FileRotate.Clockwise))
                {
                    // Clockwise: top-left goes to the top-right corner, top-right to bottom-right,
                    // and bottom-left to top-left.
                    destPoints = new Point[] { new Point(image.Width, 0), new Point(image.Width, image.Height), new Point(0, 0) };
                }
                else if (rotate.Equals(FileRotate.AntiClockwise))
                {
                    // Anticlockwise: top-left goes to bottom-left, top-right to top-left, and
                    // bottom-left to bottom-right.
                    destPoints = new Point[] { new Point(0, image.Height), new Point(0, 0), new Point(image.Width, image.Height) };
                }
                else if (!rotate.Equals(FileRotate.None))
                {
                    // Any other non-None value is drawn as a half turn: top-left to bottom-right,
                    // top-right to bottom-left, bottom-left to top-right.
                    destPoints = new Point[] { new Point(image.Width, image.Height), new Point(0, image.Height), new Point(image.Width, 0) };

                }
                graphics.DrawImage(img, destPoints);
                // With autoDispose, the source is released only when a new bitmap was drawn.
                if (autoDispose)
                {
                    img.Dispose();
                }
            }
            else
            {
                // None makes no copy, and the caller gets back the same instance.
                image = img;
            }
            return image;
        }
    }
}
