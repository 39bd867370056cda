/*
 * Draws one entry of an ILList as a self-painted control: an optional checkbox, an optional image
 * scaled to the row, then the text, with sub-items drawn into the remaining columns in List style.
 * The owning list is found two parents up, and list-dependent work is skipped when it is absent.
 * Checked and Selected keep a private flag and mirror each change into the list's CheckedItems and
 * SelectedItems. Mouse down drives selection, while click and double click are forwarded to the
 * list's OnItemClick and OnItemActive. Hover only drives the translucent highlight and the
 * tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// ILList 的一项：复选框、图像和文本，List 样式下其后按列画子项。
    /// Checked/Selected 的设置同步到所属列表的 CheckedItems/SelectedItems。
    /// </summary>
    [ToolboxItem(false)]
    public class ILListItem : Control
    {
        /// <summary>
        /// Every item returns this one layout engine instance, so it cannot keep per-item state.
        /// </summary>
        private static readonly ILSubItemLayoutEngine s_layout = new ILSubItemLayoutEngine();
        /// <summary>
        /// Stays -1 until the list assigns a position through SetIndex.
        /// </summary>
        private int _index = -1;
        private ILListItem _next = null;
        private readonly ILSubItemCollection _subItems;
        private bool _checked = false;
        private bool _selected = false;
        /// <summary>
        /// Set on mouse enter and cleared on mouse leave; OnPaint uses it for the translucent hover
        /// fill.
        /// </summary>
        private bool _hover = false;
        private Image _image = null;
        private string _toolTipText = null;

        public ILListItem(string text)
        {
            // UserPaint with AllPaintingInWmPaint and double buffering lets OnPaint draw the whole
            // item without flicker. ResizeRedraw repaints on any resize, which matters because the
            // checkbox, image and text are all placed from the current Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Text = text;
            _subItems = new ILSubItemCollection(this);
        }

        public override LayoutEngine LayoutEngine
        {
            get { return s_layout; }
        }

        /// <summary>
        /// 在列表中的位置。
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get { return _index; }
        }

        internal void SetIndex(int index)
        {
            _index = index;
        }

        internal void SetNext(ILListItem next)
        {
            _next = next;
        }

        public ILSubItemCollection SubItems
        {
            get { return _subItems; }
        }

        /// <summary>
        /// The item sits inside an intermediate container whose parent is the list. This is null
        /// when the item is not hosted that way, and then Checked and Selected change only the
        /// local flag.
        /// </summary>
        private ILList List
        {
            get { return Parent == null ? null : Parent.Parent as ILList; }
        }

        /// <summary>
        /// 先改标志再通知集合：集合看到的已是新状态，会登记本项并引发 CheckedChanged。
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Returning on an unchanged value keeps the item from being added to or removed
                // from CheckedItems again for a state it already has.
                if (_checked == value) return;
                _checked = value;
                ILList list = List;
                if (list != null)
                {
                    if (value) list.CheckedItems.Add(this);
                    else list.CheckedItems.Remove(this);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// 同 Checked，作用于 SelectedItems 并引发 SelectedChanged。
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value) return;
                _selected = value;
                ILList list = List;
                if (list != null)
                {
                    if (value) list.SelectedItems.Add(this);
                    else list.SelectedItems.Remove(this);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// 项图像；可在其它线程设置（如下载完成后）。
        /// </summary>
        public Image ItemImage
        {
            get { return _image; }
            set
            {
                _image = value;
                // Invalidate must run on the thread that owns the handle, so calls from other
                // threads are queued with BeginInvoke and return without waiting for the repaint.
                if (InvokeRequired) BeginInvoke((Action)Invalidate);
                else Invalidate();
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            Invalidate();
            ILList list = List;
            // The tooltip text is attached on every enter, so a changed ToolTipText shows from the
            // next hover onward.
            if (list != null && list.ShowItemToolTip) list.ItemToolTip.SetToolTip(this, _toolTipText);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            Invalidate();
        }

        /// <summary>
        /// Ctrl 点击（多选时）切换选中；否则只选中本项。
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ILList list = List;
            if (list == null) return;
            // Focus moves to the container, whose Focused state OnPaint checks when HideSelect is
            // on.
            Parent.Focus();
            // ModifierKeys is compared for equality, so Ctrl+Shift falls through to the
            // plain-click branches. A plain click on an item that is already selected, while other
            // items are selected too, calls ClearWithout with this item.
            if (list.MultiSelect && Control.ModifierKeys == Keys.Control) Selected = !Selected;
            else if (!Selected) Selected = true;
            else if (Control.ModifierKeys == Keys.None && list.SelectedItems.Count > 1) list.SelectedItems.ClearWithout(this);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ILList list = List;
            if (list != null) list.OnItemClick(this);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ILList list = List;
            if (list != null) list.OnItemActive(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ILList list = List;
            if (list == null) return;
            Graphics g = e.Graphics;
            // With HideSelect on, a selected item is drawn as selected only while the container
            // has focus. For example, _selected true with the container unfocused gives sel false,
            // so at most the hover fill shows.
            bool sel = _selected && (!list.HideSelect || Parent.Focused);
            if (sel || _hover)
            {
                using (new AntiAliasGraphics(g))
                using (var path = PaintHelper.CreateRoundPath(ClientRectangle, 4, RoundStyle.All, true))
                {
                    // A selected item gets a solid StyleColor fill plus a 1-pixel border; hover
                    // alone gets StyleColor at alpha 80 and no border.
                    using (var b = new SolidBrush(sel ? list.StyleColor : Color.FromArgb(80, list.StyleColor)))
                        g.FillPath(b, path);
                    if (sel) PaintHelper.DrawBorder(g, list.StyleColor.GetColor(-40, -40, -40), path, 1);
                }
            }
            bool rows = list.ListStyle == ListStyle.List;
            int x = 3;
            if (list.ShowCheckBox)
            {
                // In List style the 13-pixel box is centred vertically; otherwise it is pinned 3
                // pixels from the top. x then advances 16, which is the box plus a 3-pixel gap.
                ControlPaint.DrawCheckBox(g, new Rectangle(x, rows ? (Height - 13) / 2 : 3, 13, 13),
                    ButtonState.Flat | (_checked ? ButtonState.Checked : ButtonState.Normal));
                x += 16;
            }
            if (_image != null)
            {
                // AutoIconSize 时图像缩到项高以内。
                Size s = list.IconSize;
                // The width is scaled by the same ratio to keep the aspect. For example, IconSize
                // 32x32 with Height 24 gives 32*20/32 = 20, so the image is drawn at 20x20.
                // Math.Max keeps the divisor at least 1.
                if (list.AutoIconSize && s.Height > Height - 4) s = new Size(s.Width * (Height - 4) / Math.Max(1, s.Height), Height - 4);
                g.DrawImage(_image, new Rectangle(x, (Height - s.Height) / 2, s.Width, s.Height));
                // The text starts 3 pixels after the image.
                x += s.Width + 3;
            }
            int right = Width;
            TextFormatFlags align = TextFormatFlags.Left;
            if (rows && list.ShowColumns && list.Columns.Count > 0)
            {
                // 文本限于第一列，子项画在其后各列。
                right = list.Columns[0].Width - Parent.Margin.Left;
                align = (TextFormatFlags)(int)list.Columns[0].ItemTextAlign;
                // Sub-items are painted before the text, and each sub-item draws itself.
                foreach (ILSubItem sub in _subItems) sub.Paint(g);
            }
            // Without columns the text runs to the item's right edge. Word breaking and the end
            // ellipsis keep it inside the width right - x.
            TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, right - x, Height), ForeColor,
                align | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
        }
    }
}
