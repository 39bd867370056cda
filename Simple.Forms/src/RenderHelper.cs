/*
 * Paints glossy gradient backgrounds for controls. GetColor shifts each ARGB channel of a base
 * color by an offset and clamps the result to 0–255. The shorter RenderBackgroundInternal
 * overloads supply a default corner radius of 8 and a split position of 0.45, then call the full
 * version. The full version builds a four-stop gradient from tints of the base color and fills
 * either a rounded path or a plain rectangle. When the base alpha is above 80 it lays a
 * half-transparent white band over the part before the split; it can also add a glass effect after
 * the split and draw an outer and an inner border.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    internal class RenderHelper
    {
        public RenderHelper()
        { }
        /// <summary>
        /// Offsets may be negative, and each sum is clamped to 0..255. For example, base
        /// (255,200,100,250) with offsets (0,35,24,9) gives A 255, R 235, G 124 and B 255, because
        /// 250+9 goes past 255.
        /// </summary>
        internal static Color GetColor(Color colorBase, int a, int r, int g, int b)
        {
            int baseA = colorBase.A;
            int baseR = colorBase.R;
            int baseG = colorBase.G;
            int baseB = colorBase.B;
            if ((a + baseA) > 0xff)
            {
                a = 0xff;
            }
            else
            {
                a = Math.Max(0, a + baseA);
            }
            if ((r + baseR) > 0xff)
            {
                r = 0xff;
            }
            else
            {
                r = Math.Max(0, r + baseR);
            }
            if ((g + baseG) > 0xff)
            {
                g = 0xff;
            }
            else
            {
                g = Math.Max(0, g + baseG);
            }
            if ((b + baseB) > 0xff)
            {
                b = 0xff;
            }
            else
            {
                b = Math.Max(0, b + baseB);
            }
            return Color.FromArgb(a, r, g, b);
        }
        /// <summary>
        /// Delegates with a corner radius of 8.
        /// </summary>
        internal static void RenderBackgroundInternal(Graphics g, Rectangle rect,
            Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style,
            bool drawBorder, bool drawGlass, LinearGradientMode mode)
        {
            RenderBackgroundInternal(g, rect, baseColor, borderColor, innerBorderColor,
                style, 8, drawBorder, drawGlass, mode);
        }
        /// <summary>
        /// Delegates with a split position of 0.45, where the gradient changes sharply.
        /// </summary>
        internal static void RenderBackgroundInternal(Graphics g, Rectangle rect,
            Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style, int roundWidth,
            bool drawBorder, bool drawGlass, LinearGradientMode mode)
        {
            RenderBackgroundInternal(g, rect, baseColor, borderColor, innerBorderColor,
                style, roundWidth, 0.45f, drawBorder, drawGlass, mode);
        }
        internal static void RenderBackgroundInternal(Graphics g, Rectangle rect,
            Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style, int roundWidth, float basePosition,
            bool drawBorder, bool drawGlass, LinearGradientMode mode)
        {
            // One pixel is removed from the width and height because GDI+ draws a rectangle
            // outline one pixel wider and taller than its size, which keeps the border inside the
            // original bounds.
            if (drawBorder)
            {
                rect.Width -= 1;
                rect.Height -= 1;
            }
            // The brush's two transparent end colors are replaced by InterpolationColors below,
            // and mode sets the direction of the gradient.
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Transparent, Color.Transparent, mode))
            {
                // The stops are a light tint at 0, a lighter tint at basePosition, the base color
                // 0.05 later, and the light tint again at 1. At the default split, the base color
                // starts at 0.5.
                Color[] colors = new Color[]{GetColor(baseColor, 0, 35, 24, 9), GetColor(baseColor, 0, 13, 8, 3), baseColor, 
                GetColor(baseColor, 0, 35, 24, 9)};
                ColorBlend blend = new ColorBlend();
                blend.Positions = new float[] { 0f, basePosition, basePosition + 0.05f, 1f };
                blend.Colors = colors;
                brush.InterpolationColors = blend;
                if (style != RoundStyle.None)
                {
                    using (GraphicsPath path = PaintHelper.CreateRoundPath(rect, roundWidth, style, false))
                    {
                        g.FillPath(brush, path);
                    }
                    // The highlight covers the part before the split: the top of the height in
                    // Vertical mode, otherwise the left of the width. For example, a height of 40
                    // at 0.45 gives 18 pixels. In this branch it always uses top-rounded corners,
                    // whatever the style.
                    if (baseColor.A > 80)
                    {
                        Rectangle whiteRect = rect;
                        if (mode == LinearGradientMode.Vertical)
                        {
                            whiteRect.Height = (int)(whiteRect.Height * basePosition);
                        }
                        else
                        {
                            whiteRect.Width = (int)(rect.Width * basePosition);
                        }
                        using (GraphicsPath path = PaintHelper.CreateRoundPath(whiteRect, roundWidth, RoundStyle.Top, false))
                        {
                            using (SolidBrush whiteBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255)))
                                g.FillPath(whiteBrush, path);
                        }
                    }
                    if (drawGlass)
                    {
                        // The glass area starts at the split and is twice as long as the rest of
                        // the rectangle, so it runs past the far edge. For example, a height of 40
                        // at 0.45 starts 18 pixels down and is 44 pixels tall.
                        RectangleF rectf = rect;
                        if (mode == LinearGradientMode.Vertical)
                        {
                            rectf.Y = rect.Y + rect.Height * basePosition;
                            rectf.Height = (rect.Height - rect.Height * basePosition) * 2;
                        }
                        else
                        {
                            rectf.X = rect.X + rect.Width * basePosition;
                            rectf.Width = (rect.Width - rect.Width * basePosition) * 2;
                        }
                        ControlPaintEx.DrawGlass(g, rectf, 170, 0);
                    }

                    if (drawBorder)
                    {
                        using (GraphicsPath path = PaintHelper.CreateRoundPath(rect, roundWidth, style, false))
                        {
                            using (Pen pen = new Pen(borderColor))
                            {
                                g.DrawPath(pen, path);
                            }
                        }
                        // The inner border is drawn one pixel inside the outer one, with the same
                        // corner radius.
                        rect.Inflate(-1, -1);
                        using (GraphicsPath path = PaintHelper.CreateRoundPath(rect, roundWidth, style, false))
                        {
                            using (Pen pen = new Pen(innerBorderColor))
                            {
                                g.DrawPath(pen, path);
                            }
                        }
                    }
                }
                else
                {
                    // With RoundStyle.None the same steps run on plain rectangles instead of
                    // rounded paths.
                    g.FillRectangle(brush, rect);
                    if (baseColor.A > 80)
                    {
                        Rectangle whiteRect = rect;
                        if (mode == LinearGradientMode.Vertical)
                        {
                            whiteRect.Height = (int)(whiteRect.Height * basePosition);
                        }
                        else
                        {
                            whiteRect.Width = (int)(rect.Width * basePosition);
                        }
                        using (SolidBrush whiteBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255)))
                            g.FillRectangle(whiteBrush, whiteRect);
                    }
                    if (drawGlass)
                    {
                        // This uses the same glass geometry as the rounded branch, but passes a
                        // different first value to DrawGlass.
                        RectangleF rectf = rect;
                        if (mode == LinearGradientMode.Vertical)
                        {
                            rectf.Y = rect.Y + rect.Height * basePosition;
                            rectf.Height = (rect.Height - rect.Height * basePosition) * 2;
                        }
                        else
                        {
                            rectf.X = rect.X + rect.Width * basePosition;
                            rectf.Width = (rect.Width - rect.Width * basePosition) * 2;
                        }
                        ControlPaintEx.DrawGlass(g, rectf, 200, 0);
                    }
                    if (drawBorder)
                    {
                        using (Pen pen = new Pen(borderColor))
                        {
                            g.DrawRectangle(pen, rect);
                        }
                        // As in the rounded branch, the inner border is drawn one pixel inside the
                        // outer one.
                        rect.Inflate(-1, -1);
                        using (Pen pen = new Pen(innerBorderColor))
                        {
                            g.DrawRectangle(pen, rect);
                        }
                    }
                }
            }
        }
    }
}
