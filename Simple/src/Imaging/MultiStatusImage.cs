using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Simple.Imaging
{
	/// <summary>
	/// 多状态图像
	/// </summary>
	public class MultiStatusImage : IDisposable
    {
		private Bitmap[] _states = null;
		private int _count = 0;
		private int _size = 0;
		private bool _vertical = false;		//按纵向拆分

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="bmp">源图像</param>
		/// <param name="count">状态数量</param>
		/// <param name="vertical">按纵向拆分</param>
		public MultiStatusImage(Image bmp, int count, bool vertical)
		{
			// Each state must be exactly the same size; a 100 pixel wide strip with count 3 is
			// rejected rather than leaving a remainder.
			if (vertical && bmp.Height % count != 0)
				throw new Exception("图像高度无法整除指定的单位尺寸。");
			if(!vertical && bmp.Width % count != 0)
				throw new Exception("图像宽度无法整除指定的单位尺寸。");

			// Example: a 200 by 40 strip with count 5, split along width, gives states 40 pixels
			// wide.
			if (vertical)
				_size = bmp.Height / count;
			else
				_size = bmp.Width / count;

			_vertical = vertical;
			_count = count;
			// _size, _vertical and _count must be set before this call, since BuildStatus reads
			// all three.
			BuildStatus(bmp);
		}

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="bmp">源图像</param>
		/// <param name="count">状态数量</param>
		public MultiStatusImage(Image bmp, int count) : this(bmp, count, false)
		{ }

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="bmp">源图像</param>
		public MultiStatusImage(Image bmp) : this(bmp, 5, false)
		{ }

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="file">图像文件路径</param>
		/// <param name="count">状态数量</param>
		/// <param name="vertical">按纵向拆分</param>
        public MultiStatusImage(string file, int count, bool vertical) :
			this(Image.FromFile(file), count, vertical)
		{ }

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="file">图像文件路径</param>
		/// <param name="count">状态数量</param>
		public MultiStatusImage(string file, int count) :
			this(file, count, false)
		{ }

		/// <summary>
		/// 初始化多状态图像
		/// </summary>
		/// <param name="file">图像文件路径</param>
		public MultiStatusImage(string file) :
			this(file, 5, false)
		{ }

		/// <summary>
		/// 根据图块大小建立状态序列
		/// </summary>
		private void BuildStatus(Image source)
		{
			_states = new Bitmap[_count];
			Point start = Point.Empty;
			// The start point moves one state size per step, so state i begins at i times _size;
			// with size 40, at 0, 40, 80 and so on.
			for (int i = 0; i < _count; i++)
			{
				Bitmap bmp = null;
				if( _vertical )
					bmp = new Bitmap(source.Width, _size);
				else
					bmp = new Bitmap(_size, source.Height);
				DrawUnitImage(source, bmp, start);
				_states[i] = bmp;
				if (_vertical)
					start.Offset(0, _size);
				else
					start.Offset(_size, 0);
			}
		}
		
		/// <summary>
		/// 绘制单状态图像
		/// </summary>
		/// <param name="source">源图像</param>
		/// <param name="img">绘图表面</param>
		/// <param name="pos">在源图像中的起始点</param>
		private void DrawUnitImage(Image source, Image img, Point pos)
		{
			using(Graphics g = Graphics.FromImage(img))
			{
				// Source and destination rectangles are the same size, so the pixels are copied
				// without scaling.
				g.DrawImage(source,
					new Rectangle(Point.Empty, img.Size),
					new Rectangle(pos, img.Size),
					GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// 索引器
		/// </summary>
		public Bitmap this[int index]
		{
			get { return _states[index]; }
		}

		/// <summary>
		/// 状态的数量
		/// </summary>
		public int StatusCount
		{
			get { return _count; }
		}

		/// <summary>
		/// 状态尺寸
		/// </summary>
		public int StatusSize
		{
			get { return _size; }
		}

		#region IDisposable 成员

		public void Dispose()
		{
			if (_states != null)
			{
				for (int i = 0; i < _states.Length; i++)
				{
					// Each state bitmap is disposed once and the array cleared, so a second
					// Dispose call does nothing.
					_states[i].Dispose();
					_states[i] = null;
				}
				_states = null;
			}
		}

		#endregion
	}
}
