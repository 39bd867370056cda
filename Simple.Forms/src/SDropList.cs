/*
 * Provides a drop-down picker whose entries are text/value pairs held in SDropItemCollection. The
 * control paints the selected entry's text, or its own Text when nothing is selected, beside an
 * arrow box. On each left click it rebuilds a ContextMenuStrip with one fixed-size menu item per
 * entry and shows it underneath. Clicking a menu item sets SelectedIndex, which checks the range,
 * repaints and raises SelectedIndexChanged; SelectedValue maps values to indices through the same
 * setter. The background is painted by SControlRender.DrawAll using the ISControl values stored in
 * _st.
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
    /// SDropList 的项：显示文本和所带的值。
    /// </summary>
    public class SDropItemCollection : List<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Convenience overload. Duplicate texts or values are allowed, and SelectedValue matches
        /// the first equal value.
        /// </summary>
        public void Add(string text, object value)
        {
            Add(new KeyValuePair<string, object>(text, value));
        }
    }

    /// <summary>
    /// 下拉选择框：显示选中项的文本，点击后在下方弹出项列表。
    /// </summary>
    public class SDropList : Control, Drawing.ISControl
    {
        private readonly SDropItemCollection _items = new SDropItemCollection();
        /// <summary>
        /// The drop menu belongs to this control but is not added to Controls, so Dispose releases
        /// it explicitly.
        /// </summary>
        private readonly ContextMenuStrip _drop = new ContextMenuStrip { ShowImageMargin = false };
        /// <summary>
        /// -1 means no selection.
        /// </summary>
        private int _index = -1;
        private Color _arrowColor = Color.Black;
        private Color _itemStyleColor = Color.LightSkyBlue;
        private Color _styleColor = Color.Gainsboro;
        private int _itemHeight = 25;

        public SDropList()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            ListPanelBackColor = Color.White;
            MaxDropHeight = 300;
        }

        public event EventHandler SelectedIndexChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SDropItemCollection Items { get { return _items; } }

        /// <summary>
        /// 选中项的索引，-1 表示未选；改变时引发 SelectedIndexChanged。
        /// </summary>
        public int SelectedIndex
        {
            get { return _index; }
            set
            {
                // Only -1 through Count-1 is accepted, so with an empty Items list the only legal
                // value is -1.
                if (value < -1 || value >= _items.Count) throw new ArgumentOutOfRangeException("value");
                // Setting the current index again neither repaints nor raises the event.
                if (value == _index) return;
                _index = value;
                Invalidate();
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 选中项的值；设置时选中第一个值相等的项，没有则不选。
        /// </summary>
        public object SelectedValue
        {
            get { return _index < 0 ? null : _items[_index].Value; }
            // FindIndex returns -1 when no value matches, and the static Equals also handles null.
            // A miss therefore clears the selection and raises SelectedIndexChanged if something
            // was selected.
            set { SelectedIndex = _items.FindIndex(i => Equals(i.Value, value)); }
        }

        public Color ArrowColor
        {
            get { return _arrowColor; }
            set { _arrowColor = value; Invalidate(); }
        }

        /// <summary>
        /// ItemHeight and ItemStyleColor are read only when the menu is rebuilt on click, so their
        /// setters skip Invalidate and take effect at the next drop.
        /// </summary>
        public int ItemHeight
        {
            get { return _itemHeight; }
            set { _itemHeight = value; }
        }

        /// <summary>
        /// 下拉列表中选中项的底色。
        /// </summary>
        public Color ItemStyleColor
        {
            get { return _itemStyleColor; }
            set { _itemStyleColor = value; }
        }

        public Color ListPanelBackColor
        {
            get { return _drop.BackColor; }
            set { _drop.BackColor = value; }
        }

        public int MaxDropHeight
        {
            get { return _drop.MaximumSize.Height; }
            // A zero width in MaximumSize means no width limit, so only the height caps the menu.
            set { _drop.MaximumSize = new Size(0, value); }
        }

        /// <summary>
        /// 右侧箭头区的底色。
        /// </summary>
        public Color StyleColor
        {
            get { return _styleColor; }
            set { _styleColor = value; Invalidate(); }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left) return;
            while (_drop.Items.Count > 0) _drop.Items[0].Dispose();
            for (int i = 0; i < _items.Count; i++)
            {
                // This per-iteration copy gives each Click handler its own entry instead of the
                // loop variable's final value.
                int index = i;
                // With AutoSize off, every entry is fixed at the control's width and ItemHeight.
                var mi = new ToolStripMenuItem(_items[i].Key) { AutoSize = false, Size = new Size(Width, _itemHeight) };
                // Marks the currently selected entry inside the open menu.
                if (i == _index) mi.BackColor = _itemStyleColor;
                mi.Click += (s, a) => SelectedIndex = index;
                _drop.Items.Add(mi);
            }
            // The menu opens at the control's bottom-left corner; with no entries nothing is
            // shown.
            if (_items.Count > 0) _drop.Show(this, new Point(0, Height));
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The base background is painted first, then DrawAll draws the ISControl appearance
            // over the client area.
            SControlRender.DrawAll(this, e.Graphics, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The arrow box is 20 pixels wide, or half the width if that is smaller, and is inset
            // 2 pixels. For example, Width 100 and Height 30 give a box at (78, 2) sized 20x26.
            int aw = Math.Min(20, Width / 2);
            var box = new Rectangle(Width - aw - 2, 2, aw, Height - 4);
            using (var b = new SolidBrush(_styleColor))
                g.FillRectangle(b, box);
            int cx = box.X + box.Width / 2, cy = box.Y + box.Height / 2;
            // The triangle is 8 pixels wide and 5 tall, centred in the box.
            using (var b = new SolidBrush(_arrowColor))
                g.FillPolygon(b, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) });
            // The text starts 4 pixels from the left, stops 2 pixels before the arrow box, and is
            // cut with an ellipsis.
            TextRenderer.DrawText(g, _index < 0 ? Text : _items[_index].Key, Font, new Rectangle(4, 0, box.X - 6, Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            // The menu is released only on the disposing path, not from a finalizer.
            if (disposing) _drop.Dispose();
            base.Dispose(disposing);
        }

        #region ISControl

        /// <summary>
        /// Holds every ISControl value; the properties below only forward to it.
        /// </summary>
        private readonly ISControlStatus _st = new ISControlStatus();

        /// <summary>
        /// Each setter stores into _st and invalidates, so the next paint uses the new value.
        /// Inputs are not checked here.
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
