/*
 * Holds the appearance settings of a styled control (rounded corners, gradient, border, background
 * image with anchor and feathering, glass highlight and inner glow) as a designer-visible
 * component that implements ISControl. Each property only reads or writes its backing field, with
 * no range check and no change notification. Setting CopyPropertyFrom pulls most values from
 * another ISControl straight into these fields through CopyMember. The static CopyISCProperty does
 * the same between any two ISControl instances through their property setters. InnerBorder,
 * GlassFlow, InnerLight and LightWidth are not among the values either copy path transfers.
 */
using System;
using Simple.Forms.Drawing;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// 控制实用化控件状态的基类
    /// </summary>
    public class ISControlStatus : Component, ISControl
    {
        /// <summary>
        /// Backing fields. Where a property below carries a DefaultValue attribute, the field
        /// starts at that same value, so the Windows Forms designer sees an untouched property as
        /// default and does not write it into generated code.
        /// </summary>
        RoundStyle _roundStyle = RoundStyle.All;
        int _radius = 6;
        int _gAngle = 90;
        Color _gStart = Color.SkyBlue, _gEnd = Color.SteelBlue;
        Color _borderColor = Color.Gray;
        bool _innerBorder = true;
        AnchorStyles _backAnchor = AnchorStyles.Top | AnchorStyles.Left;
        Image _backImage = null;
        FeatheredStyle _backFeaStyle = FeatheredStyle.Bottom | FeatheredStyle.Right;
        FeatheredSize _feaSize = FeatheredSize.Empty;
        Color _feaColor = Color.Transparent;
        float _glassH = 0;
        /// <summary>
        /// The first argument of Color.FromArgb is alpha, so this glass start is white at 175/255
        /// (about 69 percent opaque) and the end below is white at 25/255 (about 10 percent), a
        /// fade from strong to faint.
        /// </summary>
        Color _glassStart = Color.FromArgb(175, 255, 255, 255);
        Color _glassEnd = Color.FromArgb(25, 255, 255, 255);
        GlassFlow _glassFlow = GlassFlow.Top;
        Color _innerLight = Color.SkyBlue;
        int _lightWidth = 0;

        /// <summary>
        /// 成员初始化函数。
        /// </summary>
        public ISControlStatus()
        {
        }
        #region 界面外观

        /// <summary>
        /// 获取或设置控件圆角风格。
        /// </summary>
        [Category("外观"), Description("圆角风格。")]
        public RoundStyle RoundStyle
        {
            get { return _roundStyle; }
            set { _roundStyle = value; }
        }

        /// <summary>
        /// 获取或设置控件圆角半径。
        /// </summary>
        [Category("外观"), DefaultValue(6),
        Description("圆角弧度。")]
        public int Radius
        {
            get { return _radius; }
            // Any int is stored as given, including zero or negative radii.
            set { _radius = value; }
        }

        /// <summary>
        /// 获取或设置渐变的方向线的角度。
        /// </summary>
        [Category("外观"), Description("背景渐变方向线的角度（从 X 轴以顺时针角度计算）。"),
        DefaultValue(90)]
        public int GradientAngle
        {
            get { return _gAngle; }
            // The angle is not normalized, so 450 stays 450 rather than becoming 90.
            set { _gAngle = value; }
        }

        /// <summary>
        /// 获取或设置渐变起始颜色。
        /// </summary>
        [Category("外观"), DefaultValue(typeof(Color), "SkyBlue"),
        Description("设置背景渐变的起点颜色。")]
        public Color GradientStart
        {
            get { return _gStart; }
            set { _gStart = value; }
        }

        /// <summary>
        /// 获取或设置渐变终止颜色。
        /// </summary>
        [Description("设置背景渐变的终点颜色。"), Category("外观"),
        DefaultValue(typeof(Color), "SteelBlue")]
        public Color GradientEnd
        {
            get { return _gEnd; }
            set { _gEnd = value; }
        }

        [Description("控制边框颜色。"), Category("外观")]
        public Color BorderColor
        {
            get { return _borderColor; }
            // No DefaultValue is declared here, so the designer has no default to compare against
            // for this property.
            set { _borderColor=value; }
        }

        [Description("是否绘制内边线。"), Category("外观")]
        public bool InnerBorder
        {
            get { return _innerBorder; }
            set { _innerBorder=value; }
        }

        [Category("外观"), Description("背景图片停靠方向。")]
        [Editor(@"System.Windows.Forms.Design.AnchorEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public AnchorStyles BackgroundAnchor
        {
            get { return _backAnchor; }
            set { _backAnchor = value; }
        }

        [Description("背景图片。"), Category("外观"), DefaultValue(null)]
        public Image SBackImage
        {
            get { return _backImage; }
            // Stores the reference passed in, so the caller and this component share one Image
            // instance.
            set { _backImage = value; }
        }

        [Category("外观"), Description("背景边缘羽化方向。")]
        [Editor(@"System.Windows.Forms.Design.AnchorEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public FeatheredStyle BackgroundFeatheredStyle
        {
            get { return _backFeaStyle; }
            set { _backFeaStyle = value; }
        }

        [Category("外观"), Description("背景顶部羽化四周尺寸。"),
        DefaultValue(typeof(FeatheredSize), "0, 0, 0, 0")]
        public FeatheredSize FeatheredSize
        {
            get { return _feaSize; }
            set { _feaSize = value; }
        }

        [Description("背景羽化色。")]
        [Category("外观")]
        public Color FeatheredColor
        {
            get { return _feaColor; }
            set { _feaColor = value; }
        }

        [Category("外观"), Description("玻璃渐变高度。"),
        DefaultValue(0)]
        public float GlassHeight
        {
            get { return _glassH; }
            // Stored as a float with no clamping.
            set { _glassH = value; }
        }

        [DefaultValue(typeof(Color), "175, 255, 255, 255"),
        Category("外观"), Description("玻璃效果开始颜色。")]
        public Color GlassStart
        {
            get { return _glassStart; }
            set { _glassStart = value; }
        }

        [Category("外观"), Description("玻璃效果终止颜色。"),
        DefaultValue(typeof(Color), "25, 255, 255, 255")]
        public Color GlassEnd
        {
            get { return _glassEnd; }
            set { _glassEnd = value; }
        }

        [Category("ISControl"), Description("玻璃效果方向。"),
        DefaultValue(GlassFlow.Top)]
        public GlassFlow GlassFlow
        {
            get { return _glassFlow; }
            set { _glassFlow = value; }
        }

        [Category("外观"), Description("内发光颜色。"),
        DefaultValue(typeof(Color), "SkyBlue")]
        public Color InnerLight
        {
            get { return _innerLight; }
            set { _innerLight = value; }
        }

        [Description("内发光尺寸。"), Category("外观"),
        DefaultValue(0)]
        public int LightWidth
        {
            get { return _lightWidth; }
            set { _lightWidth = value; }
        }
        #endregion

        /// <summary>
        /// 获取或设置一个控件，该控件的属性会自动复制过来。
        /// </summary>
        [Description("是否自动根据按钮改变出见面色以外的其它属性"), Category("数据")]
        public ISControl CopyPropertyFrom
        {
            // The getter always returns null, so this property acts as a one-shot copy command.
            // Later changes to the source are not followed.
            get { return null; }
            // A null value reaches CopyMember, which then leaves every field unchanged.
            set { CopyMember(value); }
        }

        /// <summary>
        /// 复制对象成员。
        /// </summary>
        /// <param name="from"></param>
        internal void CopyMember(ISControl from)
        {
            // With a null source nothing is copied and all current values stay.
            if (from != null)
            {
            // Each line compares before assigning. Because the fields have no side effects, the
            // outcome equals an unconditional assignment.
            if (_roundStyle != from.RoundStyle) _roundStyle = from.RoundStyle;
            if (_radius != from.Radius) _radius = from.Radius;
            if (_gAngle != from.GradientAngle) _gAngle = from.GradientAngle;
            if (_gStart != from.GradientStart) _gStart = from.GradientStart;
            if (_gEnd != from.GradientEnd) _gEnd = from.GradientEnd;
            if (_borderColor != from.BorderColor) _borderColor = from.BorderColor;
            if (_backAnchor != from.BackgroundAnchor) _backAnchor = from.BackgroundAnchor;
            // Images are compared and copied by reference, so afterwards both objects point at the
            // same Image.
            if (_backImage != from.SBackImage) _backImage = from.SBackImage;
            if (_backFeaStyle != from.BackgroundFeatheredStyle) _backFeaStyle = from.BackgroundFeatheredStyle;
            // FeatheredSize is assigned without the comparison the other values use.
            _feaSize = from.FeatheredSize;
            if (_feaColor != from.FeatheredColor) _feaColor = from.FeatheredColor;
            if (_glassH != from.GlassHeight) _glassH = from.GlassHeight;
            if (_glassStart != from.GlassStart) _glassStart = from.GlassStart;
            if (_glassEnd != from.GlassEnd) _glassEnd = from.GlassEnd;
            }
        }

        /// <summary>
        /// 复制状态。
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="from"></param>
        public static void CopyISCProperty(ISControl dest, ISControl from)
        {
            // If either argument is null the call does nothing.
            if (dest != null && from != null)
            {
            // Writes go through dest's property setters, so any logic in dest's implementation
            // runs. The comparison skips a setter when the value already matches. For example, if
            // both radii are 6, the Radius setter is not called at all.
            if (dest.RoundStyle != from.RoundStyle) dest.RoundStyle = from.RoundStyle;
            if (dest.Radius != from.Radius) dest.Radius = from.Radius;
            if (dest.GradientAngle != from.GradientAngle) dest.GradientAngle = from.GradientAngle;
            if (dest.GradientStart != from.GradientStart) dest.GradientStart = from.GradientStart;
            if (dest.GradientEnd != from.GradientEnd) dest.GradientEnd = from.GradientEnd;
            if (dest.BorderColor != from.BorderColor) dest.BorderColor = from.BorderColor;
            if (dest.BackgroundAnchor != from.BackgroundAnchor) dest.BackgroundAnchor = from.BackgroundAnchor;
            if (dest.SBackImage != from.SBackImage) dest.SBackImage = from.SBackImage;
            if (dest.BackgroundFeatheredStyle != from.BackgroundFeatheredStyle) dest.BackgroundFeatheredStyle = from.BackgroundFeatheredStyle;
            // This setter runs on every call, even when the sizes already match.
            dest.FeatheredSize = from.FeatheredSize;
            if (dest.FeatheredColor != from.FeatheredColor) dest.FeatheredColor = from.FeatheredColor;
            if (dest.GlassHeight != from.GlassHeight) dest.GlassHeight = from.GlassHeight;
            if (dest.GlassStart != from.GlassStart) dest.GlassStart = from.GlassStart;
            // Copying stops here: InnerBorder, GlassFlow, InnerLight and LightWidth on dest keep
            // their own values.
            if (dest.GlassEnd != from.GlassEnd) dest.GlassEnd = from.GlassEnd;
            }
        }
    }
}
