/*
 * Draws a flow layout panel with a rounded gradient background and a two-line border, all in
 * OnPaintBackground, so child controls still lay out and paint on top. Each appearance property
 * stores its field and calls Invalidate, so the next paint reads the new value; nothing is cached
 * between paints. Painting runs in a fixed order: base background, gradient fill of the rounded
 * path, outer border on that path, then a second border on a path inset by one pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Simple.Forms.Drawing;
using System.ComponentModel;

namespace Simple.Forms
{
    /// <summary>
    /// 自动换行面板。
    /// </summary>
    public class AutoWrapPanel : FlowLayoutPanel
    {
        /// <summary>
        /// Defaults give a silver-to-white gradient at 70 degrees, radius 8 and a white border,
        /// which the paint code pairs with a light gray inner line.
        /// </summary>
        private RoundStyle _roundStyle = RoundStyle.All;
        private int _radius = 8;
        private int _gradientAngle = 70;
        private Color _gradientStart = Color.Silver;
        private Color _gradientEnd = Color.White;
        private Color _borderColor = Color.White;

        /// <summary>
        /// 自动换行面板。
        /// </summary>
        public AutoWrapPanel()
        {
            // ResizeRedraw repaints the whole area on every size change, which is needed because
            // the path and gradient are rebuilt from ClientRectangle; OptimizedDoubleBuffer with
            // AllPaintingInWmPaint avoids flicker from the separate background pass.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        #region Properties

        /// <summary>
        /// 控制控件圆角的风格。
        /// </summary>
        [Category("外观")]
        [Description("控制控件圆角的风格。")]
        public virtual RoundStyle RoundStyle { get { return _roundStyle; } set { _roundStyle = value; Invalidate(); } }

        /// <summary>
        /// 设置控件圆角尺寸。
        /// </summary>
        [Category("外观")]
        [Description("设置控件圆角尺寸。")]
        public virtual int Radius { get { return _radius; } set { _radius = value; Invalidate(); } }

        /// <summary>
        /// 设置背景渐变的起点颜色。
        /// </summary>
        [Category("外观")]
        [Description("设置背景渐变的起点颜色。")]
        public virtual Color GradientStart { get { return _gradientStart; } set { _gradientStart = value; Invalidate(); } }

        /// <summary>
        /// 背景渐变方向线的角度（从 X 轴以顺时针角度计算）。
        /// </summary>
        [Category("外观")]
        [Description("背景渐变方向线的角度（从 X 轴以顺时针角度计算）。")]
        public virtual int GradientAngle { get { return _gradientAngle; } set { _gradientAngle = value; Invalidate(); } }

        /// <summary>
        /// 设置背景渐变的终点颜色。
        /// </summary>
        [Category("外观")]
        [Description("设置背景渐变的终点颜色。")]
        public virtual Color GradientEnd { get { return _gradientEnd; } set { _gradientEnd = value; Invalidate(); } }

        /// <summary>
        /// 控制边框颜色。
        /// </summary>
        [Category("外观")]
        [Description("控制边框颜色。")]
        public virtual Color BorderColor { get { return _borderColor; } set { _borderColor = value; Invalidate(); } }

        #endregion

        #region Paint

        /// <summary>
        /// 自绘背景。
        /// </summary>
        /// <param name="e">System.Windows.Forms.PaintEventArgs。</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            var rect = ClientRectangle;
            // A zero width or height returns early, since a LinearGradientBrush cannot be built on
            // an empty rectangle.
            if (rect.Width.Equals(0) || rect.Height.Equals(0)) return;

            using (var p = PaintHelper.CreateRoundPath(rect, _radius, _roundStyle, true))
            {
                // The fill is skipped only when both ends are transparent; if just one is
                // transparent, the gradient still fades into it.
                if (!_gradientStart.Equals(Color.Transparent) || !_gradientEnd.Equals(Color.Transparent))
                {
                    using (var b = new LinearGradientBrush(ClientRectangle, _gradientStart, _gradientEnd, _gradientAngle))
                    {
                        e.Graphics.FillPath(b, p);
                    }
                }
                using (var pen = new Pen(_borderColor))
                {
                    e.Graphics.DrawPath(pen, p);
                }
            }
            if (!_borderColor.Equals(Color.Transparent))
            {
                // Shrinking by one pixel on each side, e.g. 100x40 at (0,0) to 98x38 at (1,1),
                // puts the second line just inside the first.
                rect.Inflate(-1, -1);
                // Color.Equals also compares how a color was made, so only the named Color.White
                // gives the gray 204,204,204 inner line; any other border color, including an
                // unnamed white, gets a white inner line.
                var c = _borderColor.Equals(Color.White) ? Color.FromArgb(255, 204, 204, 204) : Color.White;
                using (var p = PaintHelper.CreateRoundPath(rect, _radius, _roundStyle, true))
                {
                    using (var pen = new Pen(c))
                    {
                        e.Graphics.DrawPath(pen, p);
                    }
                }
            }
        }

        #endregion
    }
}
