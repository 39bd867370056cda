using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// 列表控件：列头条（ILColumnPanel）、承载各项的内面板（ListInnerPanel，高度随内容增长）
    /// 和右侧滚动条；滚动时移动内面板。
    /// </summary>
    public class ILList : ILRect
    {
        /// <summary>
        /// This width stays reserved on the right even while the scroll bar is hidden, so the
        /// header and inner panel never change width when it appears.
        /// </summary>
        private const int ScrollWidth = 12;
        private readonly ListInnerPanel _panel;
        private readonly ILColumnPanel _colPanel;
        private readonly ILScrollbar _scroll = new ILScrollbar();
        private readonly ILListItemCollection _items;
        private readonly ILListColumnCollection _columns;
        private readonly ILListCheckedCollection _checkedItems;
        private readonly ILListSelectionCollection _selectedItems;
        private ToolTip _toolTip;
        private int _scrollPos = 0;

        private ListStyle _listStyle = ListStyle.List;
        private bool _multiSelect = true;
        private bool _allowDragSelect = true;
        private bool _clickClear = true;
        private bool _showColumns = true;
        private bool _showHeaderCheckBox = false;
        private bool _showCheckBox = false;
        private bool _showItemToolTip = false;
        private bool _hideSelect = false;
        private bool _autoIconSize = true;
        private int _columnHeight = 24;
        private Size _itemSize = new Size(120, 30);
        private Size _iconSize = new Size(24, 24);
        private Padding _itemMargin = new Padding(2);
        private Color _styleColor = Color.PowderBlue;

        public ILList()
        {
            // The item collection reads the list from the panel's parent, so the panel is added
            // before the collection is built.
            _panel = new ListInnerPanel(this);
            _colPanel = new ILColumnPanel(this);
            Controls.Add(_colPanel);
            Controls.Add(_panel);
            Controls.Add(_scroll);
            _items = new ILListItemCollection(_panel);
            _columns = new ILListColumnCollection(_colPanel);
            _checkedItems = new ILListCheckedCollection(this);
            _selectedItems = new ILListSelectionCollection(this);

            _panel.RoundStyle = _colPanel.RoundStyle = RoundStyle.None;
            _panel.GradientStart = _panel.GradientEnd = _panel.BorderColor = Color.Transparent;
            _colPanel.GradientStart = _colPanel.GradientEnd = _colPanel.BorderColor = Color.Transparent;
            _panel.BackColor = _colPanel.BackColor = _scroll.BackColor = Color.Transparent;
            _scroll.BorderColor = Color.Transparent;
            _scroll.StyleColor = _styleColor;
            _scroll.Visible = false;
            // The scroll bar only moves the inner panel. _scrollPos is the content offset in
            // pixels.
            _scroll.ScrollEvent += (s, e) => SetScroll((int)e.NewValue);
            // Items growing the inner panel change its height, which re-checks the scroll range.
            _panel.SizeChanged += (s, e) => UpdateScroll();
            // A positive wheel delta (rolling up, usually 120 per notch) reduces the position and
            // moves toward the top.
            _panel.MouseWheel += (s, e) => _scroll.ScrollPostion -= e.Delta;
        }

        #region Collections

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILListItemCollection Items { get { return _items; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ILListColumnCollection Columns { get { return _columns; } }

        [Browsable(false)]
        public ILListCheckedCollection CheckedItems { get { return _checkedItems; } }

        /// <summary>
        /// 设置时按给定集合替换整个选择（给定集合只用于读取）。
        /// </summary>
        [Browsable(false)]
        public ILListSelectionCollection SelectedItems
        {
            get { return _selectedItems; }
            // The copy is taken before anything is changed.
            set { _selectedItems.SetSelectedItems(new List<ILListItem>(value)); }
        }

        /// <summary>
        /// 最近一次单独选中的项。
        /// </summary>
        [Browsable(false)]
        public ILListItem FocusedItem { get { return _selectedItems._lastFocus; } }

        internal ILColumnPanel ColumnPanel { get { return _colPanel; } }

        internal Control ListPanel { get { return _panel; } }

        internal ToolTip ItemToolTip { get { return _toolTip ?? (_toolTip = new ToolTip()); } }

        #endregion

        #region Properties

        public ListStyle ListStyle
        {
            get { return _listStyle; }
            set { _listStyle = value; ResetItems(); }
        }

        public bool MultiSelect { get { return _multiSelect; } set { _multiSelect = value; } }

        public bool AllowDragSelect { get { return _allowDragSelect; } set { _allowDragSelect = value; } }

        /// <summary>
        /// 点击空白处时清除选择。
        /// </summary>
        public bool ClickClear { get { return _clickClear; } set { _clickClear = value; } }

        /// <summary>
        /// List 样式下是否显示列头。
        /// </summary>
        public bool ShowColumns
        {
            get { return _showColumns; }
            set { _showColumns = value; PerformLayout(); }
        }

        public bool ShowHeaderCheckBox
        {
            get { return _showHeaderCheckBox; }
            set { _showHeaderCheckBox = value; _colPanel.ShowHeaderCheckBox(value); }
        }

        public bool ShowCheckBox { get { return _showCheckBox; } set { _showCheckBox = value; _panel.Invalidate(true); } }

        public bool ShowItemToolTip { get { return _showItemToolTip; } set { _showItemToolTip = value; } }

        /// <summary>
        /// 列表失去焦点时不显示选中项。
        /// </summary>
        public bool HideSelect { get { return _hideSelect; } set { _hideSelect = value; _panel.Invalidate(true); } }

        /// <summary>
        /// 图像高于项时缩小以适应。
        /// </summary>
        public bool AutoIconSize { get { return _autoIconSize; } set { _autoIconSize = value; _panel.Invalidate(true); } }

        public Size IconSize { get { return _iconSize; } set { _iconSize = value; _panel.Invalidate(true); } }

        public int ColumnHeight
        {
            get { return _columnHeight; }
            set { _columnHeight = value; PerformLayout(); }
        }

        public Size ItemSize
        {
            get { return _itemSize; }
            set { _itemSize = value; ResetItems(); }
        }

        public Padding ItemMargin
        {
            get { return _itemMargin; }
            set { _itemMargin = value; _panel.PerformLayout(); }
        }

        public Color PanelBackColor
        {
            get { return _panel.BackColor; }
            set { _panel.BackColor = value; }
        }

        /// <summary>
        /// 选中、悬停项和滚动条的颜色。
        /// </summary>
        public Color StyleColor
        {
            get { return _styleColor; }
            set { _styleColor = value; _scroll.StyleColor = value; _panel.Invalidate(true); }
        }

        #endregion

        #region Events

        public event ILLIstItemEventHandler ItemActive;

        public event ILLIstItemEventHandler ItemClick;

        public event ILListCheckChangedEventHandler CheckedChanged;

        public event ILListSelectChangedEventHandler SelectedChanged;

        internal void OnItemActive(ILListItem item)
        {
            if (ItemActive == null || item == null) return;
            var e = new ILListItemEventArgs();
            e.SetItem(item);
            ItemActive(this, e);
        }

        internal void OnItemClick(ILListItem item)
        {
            if (ItemClick == null) return;
            var e = new ILListItemEventArgs();
            e.SetItem(item);
            ItemClick(this, e);
        }

        /// <summary>
        /// 列头的全选框随勾选数量显示未选、部分或全选。
        /// </summary>
        internal void OnCheckedChanged(ILCheckChangedEventArgs e)
        {
            // With no items the count test comes first, so the header box shows unchecked rather
            // than checked.
            _colPanel.CheckStateChanged(_checkedItems.Count == 0 ? CheckState.Unchecked
                : _checkedItems.Count == _items.Count ? CheckState.Checked : CheckState.Indeterminate);
            if (CheckedChanged != null) CheckedChanged(this, e);
        }

        internal void OnSelectedChanged(ILSelectChangedEventArgs e)
        {
            if (SelectedChanged != null) SelectedChanged(this, e);
        }

        /// <summary>
        /// 方向键把选择移到相邻项（Tile 样式上下移动一行），并滚动使其可见。
        /// </summary>
        internal void KeyBoradDown(KeyEventArgs e)
        {
            if (_items.Count == 0) return;
            // Example: panel width 370 and item width 120 with margin 2+2 give 370/124 = 2 items
            // per row. Max(1, …) keeps the count positive when the panel is narrower than one
            // item.
            int perRow = _listStyle == ListStyle.List ? 1 : Math.Max(1, _panel.Width / Math.Max(1, _itemSize.Width + _itemMargin.Horizontal));
            int step;
            switch (e.KeyCode)
            {
                case Keys.Up: step = -perRow; break;
                case Keys.Down: step = perRow; break;
                case Keys.Left: step = -1; break;
                case Keys.Right: step = 1; break;
                default: return;
            }
            ILListItem focused = FocusedItem;
            // Without a focused item the first item is chosen. Otherwise the target is clamped to
            // the first and last item, so moving past either end stays on it.
            int index = focused == null ? 0 : Math.Max(0, Math.Min(_items.Count - 1, focused.Index + step));
            ILListItem item = _items[index];
            // An already selected target becomes the only selection. Otherwise selecting it adds
            // it through its Selected setter.
            if (item.Selected) _selectedItems.ClearWithout(item);
            else item.Selected = true;
            // Item bounds are in inner panel coordinates, which match scroll positions. The view
            // scrolls just far enough to show the whole item.
            if (item.Top < _scrollPos) _scroll.ScrollPostion = item.Top;
            else if (item.Bottom > _scrollPos + ViewHeight) _scroll.ScrollPostion = item.Bottom - ViewHeight;
            e.Handled = true;
        }

        #endregion

        #region Layout

        private int HeaderHeight
        {
            // The extra pixel leaves a one-pixel gap under the header. Tile style or hidden
            // columns give no header at all.
            get { return _listStyle == ListStyle.List && _showColumns ? _columnHeight + 1 : 0; }
        }

        private int ViewHeight
        {
            get { return Math.Max(0, Height - HeaderHeight); }
        }

        /// <summary>
        /// 样式或项尺寸改变后重设各项大小并重新排布。
        /// </summary>
        private void ResetItems()
        {
            foreach (ILListItem item in _items)
            {
                // In List style rows span the panel (less 4 pixels) and are right-anchored so they
                // follow its width. In Tile style each item keeps ItemSize.
                item.Size = _listStyle == ListStyle.List ? new Size(_panel.Width - 4, _itemSize.Height) : _itemSize;
                item.Anchor = _listStyle == ListStyle.List ? AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right : AnchorStyles.Left | AnchorStyles.Top;
            }
            PerformLayout();
            _panel.PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Controls.Add in the constructor raises layout before the collections exist.
            if (_items == null) return;
            _colPanel.Visible = HeaderHeight > 0;
            _colPanel.SetBounds(1, 0, Math.Max(0, Width - 2 - ScrollWidth), _columnHeight);
            _scroll.SetBounds(Width - ScrollWidth - 1, HeaderHeight + 1, ScrollWidth, Math.Max(0, ViewHeight - 2));
            // The inner panel keeps its own height, which is driven by its items. Only its top and
            // width come from the list.
            _panel.SetBounds(1, HeaderHeight - _scrollPos, Math.Max(0, Width - 2 - ScrollWidth), _panel.Height);
            _panel.PerformLayout();
            UpdateScroll();
        }

        /// <summary>
        /// 内容高于可见区时显示滚动条，并把滚动位置限制在内容范围内。
        /// </summary>
        private void UpdateScroll()
        {
            // Example: panel height 500 and view height 200 give a range of 0 to 300.
            int max = Math.Max(0, _panel.Height - ViewHeight);
            _scroll.Visible = max > 0;
            // The total is never below the view height, so a short list reports a full-size thumb.
            _scroll.ScrollInfo = new ILScrollInfo(ViewHeight, Math.Max(ViewHeight, _panel.Height));
            // After shrinking content, a position past the new range is pulled back on both the
            // scroll bar and the panel.
            if (_scrollPos > max) _scroll.ScrollPostion = max;
            SetScroll(Math.Min(_scrollPos, max));
        }

        private void SetScroll(int pos)
        {
            _scrollPos = pos;
            _panel.Top = HeaderHeight - pos;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The tooltip exists only once an item has shown one, so it is disposed only if it was
            // created.
            if (disposing && _toolTip != null) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
