/*
 * Draws a user control whose background is a rounded rectangle filled with a linear gradient and
 * edged by a double border. Each appearance property stores its value and calls Invalidate, so the
 * next paint pass uses the new value. The drawing happens in OnPaintBackground through
 * PaintHelper.CreateRoundPath. The constructor turns on user painting, double buffering and
 * support for a transparent back colour, so the rounded corners can show what lies behind the
 * control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    public class ILUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Defaults: all corners rounded with radius 8, a silver-to-white gradient at 70 degrees,
        /// and a white border.
        /// </summary>
        private RoundStyle _roundStyle = RoundStyle.All;
        private int _radius = 8;
        private Color _gradientStart = Color.Silver;
        private Color _gradientEnd = Color.White;
        private Color _borderColor = Color.White;
        private int _gAngle = 70;
        private IContainer components = null;

        public ILUserControl()
        {
            InitializeComponent();
            // ResizeRedraw repaints the whole control on every resize, so the gradient and corners
            // are rebuilt at the new size.
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }

        /// <summary>
        /// The designer treats fully transparent white as the default back colour.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// 控制控件圆角的风格。
        /// </summary>
        [Category("外观"), Description("控制控件圆角的风格。")]
        public RoundStyle RoundStyle
        {
            get
            {
                return _roundStyle;
            }
            set
            {
                _roundStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 设置控件圆角尺寸。
        /// </summary>
        [Category("外观"), Description("设置控件圆角尺寸。")]
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 设置背景渐变的起点颜色
        /// </summary>
        [Category("外观"), Description("设置背景渐变的起点颜色。")]
        public Color GradientStart
        {
            get
            {
                return _gradientStart;
            }
            set
            {
                _gradientStart = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 设置背景渐变的终点颜色
        /// </summary>
        [Category("外观"), Description("设置背景渐变的终点颜色。")]
        public Color GradientEnd
        {
            get
            {
                return _gradientEnd;
            }
            set
            {
                _gradientEnd = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 设置背景渐变角度
        /// </summary>
        [Category("外观"), DefaultValue(70), Description("设置背景渐变角度。")]
        public int GradientAngle
        {
            get
            {
                return _gAngle;
            }
            set
            {
                _gAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 控制边框颜色
        /// </summary>
        [Category("外观"), Description("控制边框颜色。")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base back colour is painted first. The rounded gradient is then drawn over it,
            // which leaves the corners in the back colour.
            base.OnPaintBackground(e);

            Rectangle r = this.ClientRectangle;
            // Nothing is drawn when the client area has no width or no height.
            if (r.Width == 0 || r.Height == 0)
                return;

            // A Transparent border colour turns off both border passes.
            bool drawBorder = !_borderColor.Equals(Color.Transparent);

            GraphicsPath path =
                PaintHelper.CreateRoundPath(r, _radius, _roundStyle, true);
            // The gradient spans the whole client rectangle at GradientAngle degrees.
            // LinearGradientBrush cannot be built from a rectangle with zero width or height,
            // which is why the method returns early above.
            using (LinearGradientBrush brsh =
                new LinearGradientBrush(r, _gradientStart, _gradientEnd, _gAngle))
            {
                e.Graphics.FillPath(brsh, path);
            }
            if (drawBorder)
            {
                Pen p = new Pen(_borderColor);
                e.Graphics.DrawPath(p, path);
                p.Dispose();
            }
            path.Dispose();
            if (drawBorder)
            {
                // The second border is drawn one pixel inside the first, along a path rebuilt for
                // the smaller rectangle.
                r.Inflate(-1, -1);

                // A white outer border gets a light grey inner line (204, 204, 204). Any other
                // border colour gets a white inner line.
                Color innerColor = _borderColor.Equals(Color.White) ?
                    Color.FromArgb(255, 204, 204, 204) : Color.White;

                path = PaintHelper.CreateRoundPath(r, _radius, _roundStyle, true);
                Pen p = new Pen(innerColor);
                e.Graphics.DrawPath(p, path);
                p.Dispose();
                path.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Font-based scaling resizes the control along with the system font.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
