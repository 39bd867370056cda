using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// 圆角风格。角是位标志：Top/Bottom/Left/Right 各含两个角，All 含四个角；
    /// 含 0x10 位的值（Round、MiddleLeft、MiddleRight）以短边的一半为圆角半径。
    /// </summary>
    [Flags]
    public enum RoundStyle
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8,
        Top = TopLeft | TopRight,
        Bottom = BottomLeft | BottomRight,
        Left = TopLeft | BottomLeft,
        Right = TopRight | BottomRight,
        All = Top | Bottom,
        Round = 0x10 | All,
        MiddleLeft = 0x10 | Left,
        MiddleRight = 0x10 | Right,
    }

    /// <summary>
    /// 背景羽化方向，Top/Bottom/Left/Right 与 AnchorStyles 同值（由 AnchorEditor 编辑）。
    /// </summary>
    [Flags]
    public enum FeatheredStyle
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        TopLeft = Top | Left,
        BottomLeft = Bottom | Left,
        Fill = Top | Bottom | Left | Right,
        Corner = 0x10,
        Sharpen = 0x20,
    }

    /// <summary>
    /// 玻璃效果方向。
    /// </summary>
    public enum GlassFlow
    {
        Top,
    }

    /// <summary>
    /// 文本水平对齐，取值与 TextFormatFlags 相同，可直接转换后合并。
    /// </summary>
    public enum TextAlign
    {
        Left = (int)TextFormatFlags.Left,
        Center = (int)TextFormatFlags.HorizontalCenter,
    }

    /// <summary>
    /// 列表排布方式。List 一行一项并可显示列头和子项；Details 即带列的 List；Tile 按 ItemSize 平铺。
    /// </summary>
    public enum ListStyle
    {
        List,
        Tile,
        Details = List,
    }

    /// <summary>
    /// 窗口样式的来源。AutoParentStyle/AutoChildStyle 分别取父窗口、主窗口的样式；
    /// Auto、PositionAouto、UpLeft 不套用样式。
    /// </summary>
    public enum FormAutoStyle
    {
        None = 0,
        FromParent,
        FromMainWindow,
        Auto,
        PositionAouto,
        UpLeft,
        AutoParentStyle = FromParent,
        AutoChildStyle = FromMainWindow,
    }

    public enum MouseOperate
    {
        Leave,
        Hover,
        Down,
        Up,
        Move,
        Other,
    }

    public enum ControlBoxStyle
    {
        Close,
        Maximize,
        Minimize,
    }

    public enum ControlBoxState
    {
        Normal,
        Hover,
        Pressed,
    }

    /// <summary>
    /// 背景羽化四周尺寸。
    /// </summary>
    [TypeConverter(typeof(FeatheredSizeConverter))]
    public struct FeatheredSize
    {
        public static readonly FeatheredSize Empty = new FeatheredSize();

        public FeatheredSize(int left, int top, int right, int bottom)
            : this()
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
    }

    /// <summary>
    /// 在 "左, 上, 右, 下" 文本与 FeatheredSize 之间转换。
    /// </summary>
    public class FeatheredSizeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            if (s == null) return base.ConvertFrom(context, culture, value);
            var n = Array.ConvertAll(s.Split(','), p => int.Parse(p.Trim(), CultureInfo.InvariantCulture));
            if (n.Length != 4) throw new FormatException("FeatheredSize 需要四个整数：" + s);
            return new FeatheredSize(n[0], n[1], n[2], n[3]);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is FeatheredSize)
            {
                var f = (FeatheredSize)value;
                return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", f.Left, f.Top, f.Right, f.Bottom);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public delegate void ILScrollEventHandler(object sender, ILScrollEventArgs e);

    public delegate void ILLIstItemEventHandler(object sender, ILListItemEventArgs e);

    public delegate void ILListCheckChangedEventHandler(object sender, ILCheckChangedEventArgs e);

    public delegate void ILListSelectChangedEventHandler(object sender, ILSelectChangedEventArgs e);
}
