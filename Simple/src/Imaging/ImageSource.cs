using System.Drawing;
using System.Drawing.Imaging;

namespace Simple.Imaging
{
    /// <summary>
    /// 图像
    /// </summary>
    public class ImageSource
    {
        private Bitmap _source = null;

		/// <summary>
		/// 初始化图像资源
		/// </summary>
		/// <param name="srcBmp">源图像</param>
        public ImageSource(Bitmap srcBmp)
		{
			_source = srcBmp;
		}

		/// <summary>
		/// 初始化图像资源
		/// </summary>
		/// <param name="file">图像文件路径</param>
		public ImageSource(string file):
			this(Image.FromFile(file) as Bitmap)
		{}

		/// <summary>
		/// 取得指定矩形区域的图像
		/// </summary>
		/// <param name="rect">指定的矩形区域</param>
		/// <returns></returns>
		public Bitmap GetImage(Rectangle rect)
		{
			// Clone throws if rect is not wholly inside the source picture; PixelFormat.Canonical
			// asks for the default 32 bits per pixel with alpha.
			return _source.Clone(rect, PixelFormat.Canonical); 
		}

		/// <summary>
		/// 取得指定位置和尺寸的图像
		/// </summary>
		/// <param name="pos">指定的位置</param>
		/// <param name="size">指定的尺寸</param>
		/// <returns></returns>
		public Bitmap GetImage(Point pos, Size size)
		{
			return GetImage(new Rectangle(pos, size));
		}

		/// <summary>
		/// 取得多状态图像
		/// </summary>
		/// <param name="rect">矩形区域</param>
		/// <param name="count">状态数量</param>
		/// <param name="vertical">按垂直方向拆分</param>
		/// <returns></returns>
		public MultiStatusImage GetMultiStatusImage(Rectangle rect, int count, bool vertical)
		{
			// The cut region becomes the strip to split, so its width (or height when vertical)
			// must divide evenly by count.
			return new MultiStatusImage(GetImage(rect),
				count, vertical);
		}

		/// <summary>
		/// 取得多状态图像
		/// </summary>
		/// <param name="pos">指定的位置</param>
		/// <param name="size">指定的尺寸</param>
		/// <param name="count">状态数量</param>
		/// <param name="vertical">按垂直方向拆分</param>
		/// <returns></returns>
		public MultiStatusImage GetMultiStatusImage(Point pos, Size size, int count, bool vertical)
		{
			return GetMultiStatusImage(new Rectangle(pos, size), count, vertical);
		}
    }
}
