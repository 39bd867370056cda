/*
 * A Panel that paints its own background: a rounded shape filled with a linear gradient, an
 * outline, and a second outline one pixel inside it. Each appearance property stores its value and
 * calls Invalidate. OnPaintBackground then reads all six fields on the next paint and gets the
 * shape from PaintHelper.CreateRoundPath, using the radius and the corner style.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Simple.Forms.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace Simple.Forms
{
    /// <summary>
    /// Simple Panel
    /// </summary>
    public class ILPanel : Panel
    {
        #region Fields

        /// <summary>
        /// The defaults are RoundStyle.All with an 8-pixel radius, both passed straight to
        /// CreateRoundPath.
        /// </summary>
        private RoundStyle _roundStyle = RoundStyle.All;

        private int _radius = 8;

        private int _gradientAngle = 70;

        private Color _gradientStart = Color.Silver;

        private Color _gradientEnd = Color.White;

        private Color _borderColor = Color.White;

        #endregion

        public ILPanel()
            : base()
        {
            // UserPaint together with AllPaintingInWmPaint and OptimizedDoubleBuffer draws
            // everything in one buffered pass. ResizeRedraw repaints the whole control on every
            // resize, which the gradient needs because it spans the full client area.
            // SupportsTransparentBackColor allows a transparent BackColor.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);

            // This applies the styles set above to the already created window.
            this.UpdateStyles();
        }

        #region Propertys

        /// <summary>
        /// 控制控件圆角的风格。
        /// </summary>
        [Category("外观")]
        [Description("控制控件圆角的风格。")]
        public virtual RoundStyle RoundStyle
        {
            get { return _roundStyle; }
            set
            {
                _roundStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置控件圆角尺寸。
        /// </summary>
        [Category("外观")]
        [Description("设置控件圆角尺寸。")]
        public virtual int Radius
        {
            get { return _radius; }
            set
            {
                // No range is enforced here; the value goes unchecked to CreateRoundPath on the
                // next paint.
                _radius = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置背景渐变的起点颜色。
        /// </summary>
        [Category("外观")]
        [Description("设置背景渐变的起点颜色。")]
        public virtual Color GradientStart
        {
            get { return _gradientStart; }
            set
            {
                _gradientStart = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 背景渐变方向线的角度（从 X 轴以顺时针角度计算）。
        /// </summary>
        [Category("外观")]
        [Description("背景渐变方向线的角度（从 X 轴以顺时针角度计算）。")]
        public virtual int GradientAngle
        {
            get { return _gradientAngle; }
            set
            {
                _gradientAngle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置背景渐变的终点颜色。
        /// </summary>
        [Category("外观")]
        [Description("设置背景渐变的终点颜色。")]
        public virtual Color GradientEnd
        {
            get { return _gradientEnd; }
            set
            {
                _gradientEnd = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 控制边框颜色。
        /// </summary>
        [Category("外观")]
        [Description("控制边框颜色。")]
        public virtual Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        #endregion

        #region On Events

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call fills BackColor first, so corners outside the rounded path show that
            // color.
            base.OnPaintBackground(e);

            Rectangle rect = this.ClientRectangle;
            // A zero-width or zero-height client area skips all drawing, so no path or gradient
            // brush is built for an empty rectangle.
            if (rect.Width.Equals(0) || rect.Height.Equals(0)) return;

            using (GraphicsPath path = PaintHelper.CreateRoundPath(rect, _radius, _roundStyle, true))
            {
                // The gradient is skipped only when both ends equal Color.Transparent.
                // Color.Equals also compares names, so a clear color built with FromArgb does not
                // count as Transparent.
                if (!_gradientStart.Equals(Color.Transparent)
                    || !_gradientEnd.Equals(Color.Transparent))
                {
                    // The brush spans the whole client rectangle, while FillPath limits the fill
                    // to the rounded shape.
                    using (LinearGradientBrush LgBrush = new LinearGradientBrush(this.ClientRectangle, _gradientStart, _gradientEnd, _gradientAngle))
                        e.Graphics.FillPath(LgBrush, path);
                }

                // The outer outline is drawn whatever BorderColor is, including Transparent.
                using (Pen pen = new Pen(_borderColor, 1))
                    e.Graphics.DrawPath(pen, path);
            }

            // The inner outline is light grey when the border is white, and white otherwise, which
            // gives a two-tone edge.
            if (!_borderColor.Equals(Color.Transparent))
            {
                // Inflate(-1, -1) pulls each side in by one pixel: 100x50 at (0,0) becomes 98x48
                // at (1,1).
                rect.Inflate(-1, -1);
                Color color = _borderColor.Equals(Color.White) ? Color.FromArgb(255, 204, 204, 204) : Color.White;

                using (GraphicsPath path = PaintHelper.CreateRoundPath(rect, _radius, _roundStyle, true))
                {
                    using (Pen pen = new Pen(color, 1))
                        e.Graphics.DrawPath(pen, path);
                }
            }
        }

        #endregion
    }
}
