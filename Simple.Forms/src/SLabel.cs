/*
 * Extends the standard Label so that its background is drawn from the ISControl appearance values
 * kept in _st, and the label's own painting then follows on top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// 按 ISControl 外观绘制背景的标签。
    /// </summary>
    public class SLabel : Label, Drawing.ISControl
    {
        public SLabel()
        {
            // UserPaint with AllPaintingInWmPaint and double buffering routes all drawing through
            // the paint overrides and avoids flicker. SupportsTransparentBackColor allows a
            // transparent BackColor. ResizeRedraw repaints the whole label on resize, because the
            // background is drawn across ClientRectangle.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The base background is painted first, then DrawAll draws the ISControl appearance
            // across the client area; the text is drawn afterwards during OnPaint.
            SControlRender.DrawAll(this, e.Graphics, ClientRectangle);
        }

        #region ISControl

        /// <summary>
        /// Holds every ISControl value; the properties below only read and write this instance.
        /// </summary>
        private readonly ISControlStatus _st = new ISControlStatus();

        /// <summary>
        /// Each setter stores into _st and invalidates, so the change appears on the next paint.
        /// Values are not checked here, so ranges such as a negative Radius pass straight through
        /// to the renderer.
        /// </summary>
        [Category("ISControl")] public RoundStyle RoundStyle { get { return _st.RoundStyle; } set { _st.RoundStyle = value; Invalidate(); } }
        [Category("ISControl")] public int Radius { get { return _st.Radius; } set { _st.Radius = value; Invalidate(); } }
        [Category("ISControl")] public int GradientAngle { get { return _st.GradientAngle; } set { _st.GradientAngle = value; Invalidate(); } }
        [Category("ISControl")] public Color GradientStart { get { return _st.GradientStart; } set { _st.GradientStart = value; Invalidate(); } }
        [Category("ISControl")] public Color GradientEnd { get { return _st.GradientEnd; } set { _st.GradientEnd = value; Invalidate(); } }
        [Category("ISControl")] public Color BorderColor { get { return _st.BorderColor; } set { _st.BorderColor = value; Invalidate(); } }
        [Category("ISControl")] public bool InnerBorder { get { return _st.InnerBorder; } set { _st.InnerBorder = value; Invalidate(); } }
        [Category("ISControl")] public AnchorStyles BackgroundAnchor { get { return _st.BackgroundAnchor; } set { _st.BackgroundAnchor = value; Invalidate(); } }
        [Category("ISControl")] public Image SBackImage { get { return _st.SBackImage; } set { _st.SBackImage = value; Invalidate(); } }
        [Category("ISControl")] public FeatheredStyle BackgroundFeatheredStyle { get { return _st.BackgroundFeatheredStyle; } set { _st.BackgroundFeatheredStyle = value; Invalidate(); } }
        [Category("ISControl")] public FeatheredSize FeatheredSize { get { return _st.FeatheredSize; } set { _st.FeatheredSize = value; Invalidate(); } }
        [Category("ISControl")] public Color FeatheredColor { get { return _st.FeatheredColor; } set { _st.FeatheredColor = value; Invalidate(); } }
        [Category("ISControl")] public float GlassHeight { get { return _st.GlassHeight; } set { _st.GlassHeight = value; Invalidate(); } }
        [Category("ISControl")] public Color GlassStart { get { return _st.GlassStart; } set { _st.GlassStart = value; Invalidate(); } }
        [Category("ISControl")] public Color GlassEnd { get { return _st.GlassEnd; } set { _st.GlassEnd = value; Invalidate(); } }
        [Category("ISControl")] public Color InnerLight { get { return _st.InnerLight; } set { _st.InnerLight = value; Invalidate(); } }
        [Category("ISControl")] public int LightWidth { get { return _st.LightWidth; } set { _st.LightWidth = value; Invalidate(); } }

        #endregion
    }
}
