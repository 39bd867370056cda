/*
 * Drawing helpers for controls that implement ISControl. PaintHelper builds rounded-corner paths
 * and computes colors. SControlRender paints the look in layers: background image, gradient fill,
 * inner light ring, border and top glass highlight. The gradient, light ring, border and glass are
 * each clipped to the same rounded path, sized from Radius and RoundStyle. DrawAll runs the layers
 * in that order with anti-aliasing on, so later layers paint over earlier ones.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Simple.Forms.Drawing
{
    /// <summary>
    /// 可由 SControlRender 绘制的控件外观。
    /// </summary>
    public interface ISControl
    {
        RoundStyle RoundStyle { get; set; }
        int Radius { get; set; }
        int GradientAngle { get; set; }
        Color GradientStart { get; set; }
        Color GradientEnd { get; set; }
        Color BorderColor { get; set; }
        bool InnerBorder { get; set; }
        AnchorStyles BackgroundAnchor { get; set; }
        Image SBackImage { get; set; }
        /// <summary>
        /// BackgroundFeatheredStyle, FeatheredSize and FeatheredColor are not read by
        /// SControlRender.
        /// </summary>
        FeatheredStyle BackgroundFeatheredStyle { get; set; }
        FeatheredSize FeatheredSize { get; set; }
        Color FeatheredColor { get; set; }
        /// <summary>
        /// Values up to 1 are a fraction of the control height; larger values are pixels; see
        /// SControlRender.DrawGlass.
        /// </summary>
        float GlassHeight { get; set; }
        Color GlassStart { get; set; }
        Color GlassEnd { get; set; }
        Color InnerLight { get; set; }
        int LightWidth { get; set; }
    }

    public static class SControl
    {
        /// <summary>
        /// 把 from 的外观复制到 to。
        /// </summary>
        public static void CopyProperty(ISControl from, ISControl to)
        {
            ISControlStatus.CopyISCProperty(to, from);
        }
    }

    public static class PaintHelper
    {
        public static GraphicsPath CreateRoundPath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            // The int overload only converts the rectangle and passes everything on.
            return CreateRoundPath((RectangleF)rect, radius, style, correction);
        }

        /// <summary>
        /// 按 style 中的角生成圆角路径；correction 为 true 时宽高各减 1，使画笔描边落在矩形内。
        /// </summary>
        public static GraphicsPath CreateRoundPath(RectangleF rect, float radius, RoundStyle style, bool correction)
        {
            var path = new GraphicsPath();
            if (correction)
            {
                // Example: a 832 × 584 rectangle becomes 831 × 583.
                rect.Width -= 1;
                rect.Height -= 1;
            }
            // 0x10 位：半径取短边的一半。
            if (((int)style & 0x10) != 0) radius = Math.Min(rect.Width, rect.Height) / 2f;
            // d is the corner diameter, capped by the shorter side. Example: a 100 × 20 rectangle
            // with radius 8 gives d 16, and with radius 15 gives d 20; with the 0x10 bit the
            // radius becomes 10 and d 20, so the ends are fully round.
            float d = Math.Min(radius * 2, Math.Min(rect.Width, rect.Height));
            // A zero diameter, or no corner bits set, falls back to a plain rectangle.
            if (d <= 0 || (style & RoundStyle.All) == 0)
            {
                path.AddRectangle(rect);
                return path;
            }
            // Corners are added clockwise from top-left. A square corner adds a zero-length line
            // at the corner point, so CloseFigure's straight edges pass through that corner.
            if ((style & RoundStyle.TopLeft) != 0) path.AddArc(rect.X, rect.Y, d, d, 180, 90);
            else path.AddLine(rect.X, rect.Y, rect.X, rect.Y);
            if ((style & RoundStyle.TopRight) != 0) path.AddArc(rect.Right - d, rect.Y, d, d, 270, 90);
            else path.AddLine(rect.Right, rect.Y, rect.Right, rect.Y);
            if ((style & RoundStyle.BottomRight) != 0) path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            else path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            if ((style & RoundStyle.BottomLeft) != 0) path.AddArc(rect.X, rect.Bottom - d, d, d, 90, 90);
            else path.AddLine(rect.X, rect.Bottom, rect.X, rect.Bottom);
            path.CloseFigure();
            return path;
        }

        public static void DrawBorder(Graphics g, Color color, GraphicsPath path, int width)
        {
            // The pen is centred on the path, so half of a wide stroke falls outside it.
            using (var pen = new Pen(color, width))
                g.DrawPath(pen, path);
        }

        /// <summary>
        /// 各通道加上偏移（限制在 0..255），透明度不变。
        /// </summary>
        public static Color GetColor(this Color color, int r, int g, int b)
        {
            return RenderHelper.GetColor(color, 0, r, g, b);
        }

        /// <summary>
        /// 图片的平均颜色（取 16×16 个采样点）；无图片时为系统控件色。
        /// </summary>
        public static Color GetImageColor(Bitmap bmp)
        {
            if (bmp == null) return SystemColors.Control;
            long r = 0, g = 0, b = 0, n = 0;
            // The step is width / 16, at least 1. Example: a width of 100 gives step 6, sampling x
            // = 0, 6 … 96, which is 17 columns; a width under 16 samples every pixel.
            for (int x = 0; x < bmp.Width; x += Math.Max(1, bmp.Width / 16))
                for (int y = 0; y < bmp.Height; y += Math.Max(1, bmp.Height / 16), n++)
                {
                    Color c = bmp.GetPixel(x, y);
                    r += c.R; g += c.G; b += c.B;
                }
            // n is 0 only when the bitmap has zero width or height. Alpha is not averaged, and the
            // result is opaque.
            return n == 0 ? SystemColors.Control : Color.FromArgb((int)(r / n), (int)(g / n), (int)(b / n));
        }
    }

    public static class ControlPaintEx
    {
        /// <summary>
        /// 在矩形内画一个中心亮、四周透明的白色椭圆光斑。
        /// </summary>
        public static void DrawGlass(Graphics g, RectangleF glassRect, int alphaCenter, int alphaSurround)
        {
            // Empty or negative areas draw nothing.
            if (glassRect.Width <= 0 || glassRect.Height <= 0) return;
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(glassRect);
                using (var brush = new PathGradientBrush(path))
                {
                    brush.CenterColor = Color.FromArgb(alphaCenter, Color.White);
                    // The gradient runs from alphaCenter at the middle to alphaSurround at the
                    // ellipse edge.
                    brush.SurroundColors = new[] { Color.FromArgb(alphaSurround, Color.White) };
                    g.FillPath(brush, path);
                }
            }
        }
    }

    /// <summary>
    /// 在使用期间打开抗锯齿，释放时恢复原设置。
    /// </summary>
    public class AntiAliasGraphics : IDisposable
    {
        private readonly Graphics _g;
        private readonly SmoothingMode _old;

        public AntiAliasGraphics(Graphics g)
        {
            _g = g;
            // The old mode is saved so Dispose can restore it; use the object in a using block
            // around the drawing.
            _old = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public void Dispose()
        {
            _g.SmoothingMode = _old;
        }
    }

    /// <summary>
    /// 按 ISControl 的外观属性分层绘制：背景图、渐变、内发光、边框、玻璃。
    /// </summary>
    public static class SControlRender
    {
        /// <summary>
        /// 依次画背景图、渐变、内发光、边框、玻璃（无文字的控件用）。
        /// </summary>
        internal static void DrawAll(ISControl sc, Graphics g, Rectangle rect)
        {
            // Restoring the smoothing mode after all five layers leaves the caller's Graphics as
            // it was.
            using (new AntiAliasGraphics(g))
            {
                DrawBackgroundImage(sc, g, rect);
                DrawGradient(sc, g, rect);
                DrawInnerLight(sc, g, rect);
                DrawBorder(sc, g, rect);
                DrawGlass(sc, g, rect);
            }
        }

        public static void DrawBackgroundImage(ISControl sc, Graphics g, Rectangle rect)
        {
            Image img = sc.SBackImage;
            if (img == null) return;
            AnchorStyles a = sc.BackgroundAnchor;
            const AnchorStyles all = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Anchored on all four sides, the image is stretched to fill the rectangle.
            if ((a & all) == all)
            {
                g.DrawImage(img, rect);
                return;
            }
            // 锚定到左/上，或右/下；两侧都不锚定时居中。
            int x = (a & AnchorStyles.Left) != 0 ? rect.X : (a & AnchorStyles.Right) != 0 ? rect.Right - img.Width : rect.X + (rect.Width - img.Width) / 2;
            int y = (a & AnchorStyles.Top) != 0 ? rect.Y : (a & AnchorStyles.Bottom) != 0 ? rect.Bottom - img.Height : rect.Y + (rect.Height - img.Height) / 2;
            g.DrawImage(img, x, y, img.Width, img.Height);
        }

        public static void DrawGradient(ISControl sc, Graphics g, Rectangle rect)
        {
            // Nothing is drawn when both gradient colours are fully transparent.
            if (rect.Width <= 0 || rect.Height <= 0 || (sc.GradientStart.A == 0 && sc.GradientEnd.A == 0)) return;
            // The brush uses the full rect and GradientAngle, while the fill is limited to the
            // corrected rounded path.
            using (var path = PaintHelper.CreateRoundPath(rect, sc.Radius, sc.RoundStyle, true))
            using (var brush = new LinearGradientBrush(rect, sc.GradientStart, sc.GradientEnd, sc.GradientAngle))
                g.FillPath(brush, path);
        }

        public static void DrawInnerLight(ISControl sc, Graphics g, Rectangle rect)
        {
            if (sc.LightWidth <= 0 || sc.InnerLight.A == 0) return;
            // Example: LightWidth 4 shrinks each side by 4 / 2 + 1 = 3, so the 4-pixel pen centred
            // on the path stays inside the outer border; LightWidth 3 shrinks by 2 because integer
            // division truncates.
            rect.Inflate(-sc.LightWidth / 2 - 1, -sc.LightWidth / 2 - 1);
            using (var path = PaintHelper.CreateRoundPath(rect, sc.Radius, sc.RoundStyle, true))
                PaintHelper.DrawBorder(g, sc.InnerLight, path, sc.LightWidth);
        }

        public static void DrawBorder(ISControl sc, Graphics g, Rectangle rect)
        {
            // A fully transparent BorderColor also skips the inner border, because this check
            // comes first.
            if (sc.BorderColor.A == 0) return;
            using (var path = PaintHelper.CreateRoundPath(rect, sc.Radius, sc.RoundStyle, true))
                PaintHelper.DrawBorder(g, sc.BorderColor, path, 1);
            if (!sc.InnerBorder) return;
            // The optional inner border is a half-transparent white ring one pixel inside the
            // outer one.
            rect.Inflate(-1, -1);
            using (var path = PaintHelper.CreateRoundPath(rect, sc.Radius, sc.RoundStyle, true))
                PaintHelper.DrawBorder(g, Color.FromArgb(128, Color.White), path, 1);
        }

        /// <summary>
        /// 顶部玻璃高光；GlassHeight 不大于 1 时按高度比例计算，否则为像素数。
        /// </summary>
        public static void DrawGlass(ISControl sc, Graphics g, Rectangle rect)
        {
            if (sc.GlassHeight <= 0) return;
            // Example on a 30-pixel-high rect: GlassHeight 0.5 gives 15, 12 gives 12, and 40 is
            // capped at 30.
            int h = (int)(sc.GlassHeight <= 1 ? rect.Height * sc.GlassHeight : Math.Min(sc.GlassHeight, rect.Height));
            if (h <= 0 || rect.Width <= 0) return;
            var glass = new Rectangle(rect.X, rect.Y, rect.Width, h);
            // The style keeps only the Top bits and the 0x10 bit, so the glass strip rounds only
            // its top corners. The brush rectangle starts one pixel higher and is one pixel
            // taller, so the path's top row lies inside the GlassStart-to-GlassEnd vertical
            // gradient.
            using (var path = PaintHelper.CreateRoundPath(glass, sc.Radius, sc.RoundStyle & (RoundStyle.Top | (RoundStyle)0x10), true))
            using (var brush = new LinearGradientBrush(new Rectangle(glass.X, glass.Y - 1, glass.Width, glass.Height + 1), sc.GlassStart, sc.GlassEnd, 90f))
                g.FillPath(brush, path);
        }
    }
}
