using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// 绘制 ILForm 的背景、标题栏、边框和窗口按钮。
    /// </summary>
    public abstract class ILFormRenderer
    {
        /// <summary>
        /// 窗口构造或更换绘制器时调用，此时窗口句柄可能尚未创建。
        /// </summary>
        public abstract void InitDcForm(ILForm form);

        public abstract Region CreateRegion(ILForm form);

        public abstract void DrawDcFormBackground(ILFormBackgroundRenderEventArgs e);

        public abstract void DrawDcFormCaption(ILFormCaptionRenderEventArgs e);

        public abstract void DrawDcFormBorder(ILFormBorderRenderEventArgs e);

        public abstract void DrawDcFormControlBox(ILFormControlBoxRenderEventArgs e);
    }

    /// <summary>
    /// 窗口配色，由一个底色推出。
    /// </summary>
    public class ILFormColorTable
    {
        /// <summary>
        /// The single base color from which the caption text color and the border color are
        /// derived.
        /// </summary>
        private readonly Color _baseBack;

        public ILFormColorTable(Color baseBack)
        {
            _baseBack = baseBack;
        }

        public Color BaseBack
        {
            get { return _baseBack; }
        }

        /// <summary>
        /// 亮底色上用黑字，暗底色上用白字。
        /// </summary>
        public Color CaptionText
        {
            // A fully transparent base always gets black text. Example: ARGB(255,0,0,128) has
            // brightness (128+0)/2/255 ≈ 0.25, so its caption text is white.
            get { return _baseBack.A > 0 && _baseBack.GetBrightness() < 0.5f ? Color.White : Color.Black; }
        }
    }

    /// <summary>
    /// 默认绘制器：底色（可叠背景图和一层半透明色）、深一些的标题栏、边框线和平面按钮。
    /// 背景图的羽化参数仅保存。
    /// </summary>
    public class ILFormProfessionalRenderer : ILFormRenderer
    {
        private ILFormColorTable _colorTable;
        private Color _grayColor = Color.White;
        private byte _grayAlpha = 70;

        public ILFormColorTable ColorTable
        {
            // Reading this before InitDcForm locks in SystemColors.Control, and the form's
            // BackColor is then ignored.
            get { return _colorTable ?? (_colorTable = new ILFormColorTable(SystemColors.Control)); }
            set { _colorTable = value; }
        }

        public bool TransparentCaption { get; set; }

        public Image FormBackgroundImage { get; set; }

        public FeatheredStyle BackgroundImageTransition { get; set; }

        public float FTopHeight { get; set; }

        public float FBottomHeight { get; set; }

        public float FLeftWidth { get; set; }

        public float FRightWidth { get; set; }

        public Color BackGrayColor
        {
            get { return _grayColor; }
            set { _grayColor = value; }
        }

        public byte BackGrayAlpha
        {
            get { return _grayAlpha; }
            set { _grayAlpha = value; }
        }

        public override void InitDcForm(ILForm form)
        {
            // Only fills an unset table, so a table assigned earlier, or created by an earlier
            // read of ColorTable, wins over form.BackColor.
            if (_colorTable == null) _colorTable = new ILFormColorTable(form.BackColor);
        }

        public override Region CreateRegion(ILForm form)
        {
            // The region is in window coordinates starting at (0,0). Region keeps its own copy of
            // the outline, so the path can be disposed once the region is built.
            using (var path = PaintHelper.CreateRoundPath(new Rectangle(Point.Empty, form.Size), form.Radius, form.RoundStyle, false))
                return new Region(path);
        }

        public override void DrawDcFormBackground(ILFormBackgroundRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            // Order matters: base color, then the image, then the gray layer over both.
            using (var b = new SolidBrush(ColorTable.BaseBack))
                g.FillRectangle(b, e.ClipRectangle);
            if (FormBackgroundImage != null)
                g.DrawImage(FormBackgroundImage, 0, 0, FormBackgroundImage.Width, FormBackgroundImage.Height);
            // With an alpha of zero the gray layer is skipped. The default of 70 over white
            // lightens everything beneath it.
            if (_grayAlpha > 0)
                using (var b = new SolidBrush(Color.FromArgb(_grayAlpha, _grayColor)))
                    g.FillRectangle(b, e.ClipRectangle);
        }

        public override void DrawDcFormCaption(ILFormCaptionRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            ILForm form = e.DcForm;
            Rectangle rect = e.ClipRectangle;
            if (!TransparentCaption)
                using (var b = new SolidBrush(Color.FromArgb(e.Active ? 60 : 30, Color.Black)))
                    g.FillRectangle(b, rect);
            Rectangle ico = form.IconRect;
            if (!ico.IsEmpty && form.Icon != null)
                g.DrawIcon(form.Icon, ico);
            if (!form.ShowCaptionText) return;
            // Text starts 4 pixels after the icon, or after the border when there is no icon, plus
            // the caption margin.
            int left = (ico.IsEmpty ? form.BorderWidth : ico.Right) + 4 + form.CaptionMargin.Left;
            // Text ends at the leftmost visible control box, checked as minimize, then maximize,
            // then close. If none is visible it runs to the caption's right edge.
            int right = form.ControlBoxManager.MinimizeBoxVisibale ? form.ControlBoxManager.MinimizeBoxRect.X
                : form.ControlBoxManager.MaximizeBoxVisibale ? form.ControlBoxManager.MaximizeBoxRect.X
                : form.ControlBoxManager.CloseBoxVisibale ? form.ControlBoxManager.CloseBoxRect.X : rect.Right;
            var text = new Rectangle(left, rect.Y + form.CaptionMargin.Top, right - left, rect.Height - form.CaptionMargin.Vertical);
            TextRenderer.DrawText(g, form.Text, form.CaptionFont, text, ColorTable.CaptionText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        public override void DrawDcFormBorder(ILFormBorderRenderEventArgs e)
        {
            ILForm form = e.DcForm;
            using (new AntiAliasGraphics(e.Graphics))
            using (var path = PaintHelper.CreateRoundPath(e.ClipRectangle, form.Radius, form.RoundStyle, true))
                PaintHelper.DrawBorder(e.Graphics, ColorTable.BaseBack.GetColor(-80, -80, -80), path, 1);
        }

        public override void DrawDcFormControlBox(ILFormControlBoxRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = e.ClipRectangle;
            if (e.ControlBoxState != ControlBoxState.Normal)
            {
                // Pressed takes precedence over hover, so a pressed close box shows dark rather
                // than red.
                Color back = e.ControlBoxState == ControlBoxState.Pressed ? Color.FromArgb(90, Color.Black)
                    : e.ControlBoxStyle == ControlBoxStyle.Close ? Color.FromArgb(200, Color.IndianRed) : Color.FromArgb(90, Color.White);
                using (var b = new SolidBrush(back))
                    g.FillRectangle(b, r);
            }
            // 按钮中央 8×8 的符号。
            var s = new Rectangle(r.X + (r.Width - 8) / 2, r.Y + (r.Height - 8) / 2, 8, 8);
            // The symbol uses the caption text color, so it stays readable on both light and dark
            // bases.
            using (var pen = new Pen(ColorTable.CaptionText, 2))
            {
                switch (e.ControlBoxStyle)
                {
                    case ControlBoxStyle.Close:
                        g.DrawLine(pen, s.Left, s.Top, s.Right, s.Bottom);
                        g.DrawLine(pen, s.Left, s.Bottom, s.Right, s.Top);
                        break;
                    case ControlBoxStyle.Maximize:
                        g.DrawRectangle(pen, s);
                        break;
                    // Any style other than close or maximize, including minimize, draws a bottom
                    // line.
                    default:
                        g.DrawLine(pen, s.Left, s.Bottom, s.Right, s.Bottom);
                        break;
                }
            }
        }
    }
}
