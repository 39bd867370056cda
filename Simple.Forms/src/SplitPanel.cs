/*
 * Arranges two SPanel children and an SButton splitter in a row or a column, and recomputes their
 * bounds in OnLayout. Every setter that changes the orientation, the fixed or hidden panel, a
 * minimum size or the span calls PerformLayout, so the bounds follow at once. Layout keeps the
 * fixed panel's current extent along the split axis, clamped by the minimums, and gives the rest
 * to the other panel. The panels' own current sizes are therefore the state carried from one
 * layout to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// 两个 SPanel 与中间的分隔按钮。Orientation.Horizontal 时左右排列，Vertical 时上下排列。
    /// 改变大小时 FixedPanel 为 Panel1 则保持 Panel1 的尺寸，否则保持 Panel2 的尺寸；
    /// HidePanel 指定的面板隐藏，另一面板占满。
    /// </summary>
    public class SplitPanel : Control, Drawing.ISControl
    {
        private readonly SPanel _panel1 = new SPanel();
        private readonly SPanel _panel2 = new SPanel();
        private readonly SButton _spliter = new SButton();
        private FixedPanel _fixedPanel = FixedPanel.None;
        private FixedPanel _hidePanel = FixedPanel.None;
        private Orientation _orientation = Orientation.Horizontal;
        /// <summary>
        /// These minimums apply along the split axis, so they limit heights when Orientation is
        /// Vertical.
        /// </summary>
        private int _panel1Min = 25;
        private int _panel2Min = 25;
        private int _span = 4;

        public SplitPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            // The children are added as panel, splitter, panel; their bounds come only from
            // OnLayout.
            Controls.Add(_panel1);
            Controls.Add(_spliter);
            Controls.Add(_panel2);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SPanel Panel1 { get { return _panel1; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SPanel Panel2 { get { return _panel2; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SButton Spliter { get { return _spliter; } }

        public FixedPanel FixedPanel
        {
            get { return _fixedPanel; }
            set { _fixedPanel = value; PerformLayout(); }
        }

        public FixedPanel HidePanel
        {
            get { return _hidePanel; }
            set { _hidePanel = value; PerformLayout(); }
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; PerformLayout(); }
        }

        public int Panel1MinWidth
        {
            get { return _panel1Min; }
            set { _panel1Min = value; PerformLayout(); }
        }

        public int Panel2MinWidth
        {
            get { return _panel2Min; }
            set { _panel2Min = value; PerformLayout(); }
        }

        /// <summary>
        /// 两个面板之间（分隔按钮）的宽度。
        /// </summary>
        public int PanelSpan
        {
            get { return _span; }
            set { _span = value; PerformLayout(); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            bool h = _orientation == Orientation.Horizontal;
            // Maps a start and a length on the split axis to a full-span rectangle: Horizontal
            // gives columns of full Height, and Vertical gives rows of full Width.
            Func<int, int, Rectangle> part = (start, len) => h ? new Rectangle(start, 0, len, Height) : new Rectangle(0, start, Width, len);
            _panel1.Visible = _hidePanel != FixedPanel.Panel1;
            _panel2.Visible = _hidePanel != FixedPanel.Panel2;
            // When a panel is hidden, the other one fills the client area and the splitter
            // collapses to zero length, so no minimum applies.
            if (_hidePanel != FixedPanel.None)
            {
                (_panel1.Visible ? _panel1 : _panel2).Bounds = ClientRectangle;
                _spliter.Bounds = part(0, 0);
                return;
            }
            int total = h ? Width : Height;
            int size1, size2;
            // FixedPanel.Panel1 preserves Panel1's extent; None and Panel2 both preserve Panel2's.
            if (_fixedPanel == FixedPanel.Panel1)
            {
                size1 = Math.Max(_panel1Min, h ? _panel1.Width : _panel1.Height);
                // This can reach 0 when Panel1 takes nearly everything, and size1 is then
                // recomputed below. For example, total 50, span 4 and Panel1 60 give size2 0 and
                // size1 46.
                size2 = Math.Max(0, total - _span - size1);
            }
            else
            {
                size2 = Math.Max(_panel2Min, h ? _panel2.Width : _panel2.Height);
                // Panel1's minimum wins over Panel2's. For example, total 200, span 4, Panel2 180
                // and minimum 25 give 200-4-180 = 16 < 25, so size2 becomes 171 and size1 becomes
                // 25.
                if (total - _span - size2 < _panel1Min) size2 = Math.Max(0, total - _span - _panel1Min);
            }
            // Panel1 always gets the remainder, clamped at 0 when the control is smaller than the
            // span.
            size1 = Math.Max(0, total - _span - size2);
            _panel1.Bounds = part(0, size1);
            // The splitter follows Panel1 and Panel2 follows the splitter, so the three parts
            // cover total exactly whenever total - span - size2 is not negative.
            _spliter.Bounds = part(size1, _span);
            _panel2.Bounds = part(size1 + _span, size2);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The base background is painted first, then DrawAll draws the ISControl appearance
            // behind the panels and the splitter.
            SControlRender.DrawAll(this, e.Graphics, ClientRectangle);
        }

        #region ISControl

        /// <summary>
        /// Holds every ISControl value; the properties below only forward to it.
        /// </summary>
        private readonly ISControlStatus _st = new ISControlStatus();

        /// <summary>
        /// Each setter stores into _st and invalidates without a relayout, since these values
        /// change only how the background is painted.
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
