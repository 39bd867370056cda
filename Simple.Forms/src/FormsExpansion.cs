using System.Drawing;

namespace Simple.Forms
{
    public static class FormsExpansion
    {
        /// <summary>
        /// 获取指定大小缩放后的适应矩形
        /// </summary>
        /// <param name="p">指定矩形</param>
        /// <param name="s">指定大小</param>
        public static Rectangle GetZoom(this Rectangle p, Size s)
        {
            Rectangle r = Rectangle.Empty;
            // Sizes wider than p for their height fill p's width, centred vertically; others fill
            // its height, centred horizontally. 200x100 in 100x100 gives 100x50 at Top + 25.
            if ((long)s.Width * p.Height > (long)s.Height * p.Width)
            {
                s = new Size(p.Width, (int)((double)p.Width / s.Width * s.Height));
                r = new Rectangle(p.Left, p.Top + (p.Height - s.Height) / 2, s.Width, s.Height);
            }
            else
            {
                s = new Size((int)((double)p.Height / s.Height * s.Width), p.Height);
                r = new Rectangle(p.Left + (p.Width - s.Width) / 2, p.Top, s.Width, s.Height);
            }

            return r;
        }
    }
}
