/*
 * Resizes images with GDI+ by drawing the source, stretched, onto a new bitmap of the target size
 * using high-quality bicubic settings. The stream and file overloads decode the source and reuse
 * the Image overload. The file overload then picks an encoder from the destination's extension via
 * GetImageEnCodeInfo. The aspect ratio is not kept: the source fills the whole width-by-height
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Simple.Imaging
{
    /// <summary>
    /// 图片缩放。
    /// </summary>
    public static class BitmapSimpleZoom
    {
        /// <summary>
        /// 把图片缩放到指定大小；背景色为Color.Empty时不填充背景。
        /// </summary>
        public static Bitmap ZoomImage(Image src, int width, int height, Color background)
        {
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            {
                // With Color.Empty, the new 32bpp ARGB bitmap keeps its transparent pixels.
                if (!background.IsEmpty)
                    g.Clear(background);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(src, new Rectangle(0, 0, width, height));
            }
            return bmp;
        }

        public static Bitmap ZoomImage(Stream src, int width, int height, Color background)
        {
            // The decoded image is disposed once drawing is done; the returned bitmap depends on
            // neither it nor the stream.
            using (var img = Image.FromStream(src))
                return ZoomImage(img, width, height, background);
        }

        /// <summary>
        /// 把图片文件缩放后按目标文件的扩展名编码保存。
        /// </summary>
        public static void ZoomImage(string srcFile, string destFile, int width, int height)
        {
            using (var src = File.OpenRead(srcFile))
            using (var bmp = ZoomImage(src, width, height, Color.Empty))
            using (var dest = File.Create(destFile))
                bmp.Save(dest, GetImageEnCodeInfo(Path.GetExtension(destFile)), null);
        }

        /// <summary>
        /// 获取扩展名（如“.jpg”）对应的图片编码器，没有时返回null。
        /// </summary>
        public static ImageCodecInfo GetImageEnCodeInfo(string extension)
        {
            // Encoders list patterns such as "*.JPG;*.JPEG", so ".jpg" becomes "*.JPG" and must
            // equal one entry exactly. An empty extension gives "*" and matches none.
            string ext = "*" + extension.ToUpperInvariant();
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FilenameExtension.Split(';').Contains(ext));
        }
    }
}
