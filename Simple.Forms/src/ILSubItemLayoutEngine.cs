/*
 * Lays out and draws the extra columns of an ILList row when the list is in ListStyle.List.
 * ILSubItemLayoutEngine walks an ILListItem's sub-items and gives each one the rectangle of the
 * next column, skipping the first column. Setting ClipRectangle makes each ILSubItem move, hide or
 * re-show the controls it hosts. ILSubItem stores its text, picture and controls, repaints its own
 * rectangle when they change, and draws itself in Paint using the column at its Index plus one.
 * Its control lists are guarded by locking on the instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Simple.Forms
{
    public class ILSubItemLayoutEngine : LayoutEngine
    {
        /// <summary>
        /// Returns false on every path, so this layout never asks the container's parent to lay out
        /// again. Only items that are visible, have a parent, and sit two levels below an ILList in
        /// List style get laid out.
        /// </summary>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            var item = container as ILListItem;
            if (item == null || item.Parent == null || !item.Visible || item.Parent.Parent == null)
                return false;

            // The list is the item's grandparent, one level above the panel that holds the rows.
            var list = item.Parent.Parent as ILList;
            var subItems = item.SubItems;
            if (list == null || list.ListStyle != ListStyle.List || list.Columns.Count < 1)
                return false;
            var columns = list.Columns;
            int count = columns.Count;
            int i = 0;
            var column = columns[i++];
            // Sub-items start where the first column ends, less the parent's left margin, because
            // column 0 belongs to the item itself.
            Point p = new Point(column.Width - item.Parent.Margin.Left, 0);
            // Example: columns 120, 80 and 60 wide with a zero margin give sub-item 0 the
            // rectangle at X 120 with width 80, and sub-item 1 the one at X 200 with width 60. A
            // third sub-item gets an empty rectangle.
            foreach (ILSubItem subItem in subItems)
            {
                if (i < count)
                {
                    column = columns[i++];
                    // The height comes from the sub-item's FirstItem, so FirstItem must be set
                    // before this layout runs.
                    subItem.ClipRectangle = new Rectangle(p.X, p.Y, column.Width, subItem.FirstItem.Height);
                    p.Offset(column.Width, 0);
                }
                else
                {
                    // An empty rectangle makes the sub-item hide its controls.
                    subItem.ClipRectangle = Rectangle.Empty;
                }
            }
            return false;
        }
    }

    [ToolboxItem(false)]
    public class ILSubItem
    {
        /// <summary>
        /// Stays -1 until SetIndex assigns a position.
        /// </summary>
        private int _index = -1;
        private Bitmap _image = null;
        private Icon _icon = null;
        private Size _icoSize = Size.Empty;
        private ILListItem _item = null;
        private ILList _list = null;
        private string _text = string.Empty;
        private Rectangle _rect = Rectangle.Empty;
        /// <summary>
        /// Controls hosted in this cell. They are added to the owning item's Controls and placed at
        /// the cell's top-left corner plus their own margins.
        /// </summary>
        private List<Control> _ctrls = new List<Control>(4);
        /// <summary>
        /// The controls an empty rectangle hid, shown again by the next non-empty one.
        /// </summary>
        private List<Control> _hidden = new List<Control>(4);

        public ILSubItem()
        {
        }

        public ILSubItem(string text)
            : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// 获取集合中的位置。
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// 获取控件显示的文本。
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                // Only this cell's rectangle is repainted. With no owning item the value is just
                // stored.
                if (_item != null)
                    _item.Invalidate(_rect);
            }
        }

        internal ILListItem FirstItem
        {
            get { return _item; }
            // Moves all hosted controls onto the new item.
            set { _item = value; OnParentChanged(); }
        }

        public IEnumerable<Control> Controls
        {
            get { return _ctrls; }
        }

        internal void SetIndex(int index)
        {
            _index = index;
        }

        public Bitmap Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (_item != null)
                    _item.Invalidate(_rect);
            }
        }

        public Icon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                if (_item != null)
                    _item.Invalidate(_rect);
            }
        }

        public Size IconSize
        {
            get { return _icoSize; }
            set
            {
                _icoSize = value;
                if (_item != null)
                    _item.Invalidate(_rect);
            }
        }

        internal Rectangle ClipRectangle
        {
            get { return _rect; }
            // Every rectangle change re-runs Layout, which moves, hides or re-shows the hosted
            // controls.
            set { _rect = value; Layout(); }
        }

        /// <summary>
        /// The list is found through the item's parent, which must be a ListInnerPanel. Otherwise
        /// this returns null.
        /// </summary>
        private ILList GetList()
        {
            ILList list = null;
            if (_item != null)
            {
                var panel = _item.Parent as ListInnerPanel;
                if (panel != null)
                {
                    list = panel.Parent as ILList;
                }
            }
            return list;
        }

        private void Layout()
        {
            lock (this)
            {
                foreach (var ctrl in _ctrls)
                {
                    // An empty rectangle records only the controls that were visible. A later
                    // non-empty rectangle restores exactly those and leaves controls hidden by the
                    // caller hidden.
                    if (_rect.IsEmpty)
                    {
                        if (ctrl.Visible) _hidden.Add(ctrl);
                        ctrl.Visible = false;
                        continue;
                    }
                    if (_hidden.Remove(ctrl)) ctrl.Visible = true;
                    // Other controls that are not visible are neither shown nor moved here.
                    if (!ctrl.Visible)
                        continue;

                    Point p = _rect.Location;
                    p.Offset(ctrl.Margin.Left, ctrl.Margin.Top);
                    ctrl.Location = p;
                }
            }
        }

        internal void Paint(Graphics g)
        {
            var list = GetList();
            var columns = list.Columns;
            // Column Index + 1 belongs to this cell, so sub-item 0 needs at least two columns.
            if (list.ListStyle != ListStyle.List || columns.Count < this._index + 2)
                return;

            var column = columns[this._index + 1];

            Rectangle rectIco;
            Rectangle rectTxt;
            // Image takes priority over Icon when both are set.
            CalculateRect(_icoSize.Width, _icoSize.Height, out rectIco, out rectTxt);
            if (!rectIco.IsEmpty && _image != null)
                g.DrawImage(_image, rectIco);
            else if (!rectIco.IsEmpty && _icon != null)
                g.DrawIcon(_icon, rectIco);
            // Text is centred vertically, cut short with an ellipsis, and aligned by the column's
            // ItemTextAlign, which is cast straight to TextFormatFlags.
            if (!rectTxt.IsEmpty)
                TextRenderer.DrawText(g, this.Text,
                    _item.Font, rectTxt, _item.ForeColor, (TextFormatFlags)(int)column.ItemTextAlign | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        private void CalculateRect(int icoW, int icoH,
            out Rectangle icoRect, out Rectangle txtRect)
        {
            // The icon sits 3 pixels in from the left and is centred vertically using the height
            // passed in.
            if (_image != null || _icon != null)
            {
                icoRect = new Rectangle(
                    _rect.X + 3, _rect.Y + (_rect.Height - icoH) / 2, icoW, icoH);
            }
            else
            {
                icoRect = Rectangle.Empty;
                // With no picture the icon width counts as 0, so the text starts 3 pixels in from
                // the left.
                icoW = 0;
            }
            if (!string.IsNullOrEmpty(this.Text))
            {
                Size size = TextRenderer.MeasureText(this.Text, _item.Font);
                int x = _rect.X + icoW + 3;
                int width = _rect.X + (_rect.Width - x - 4);
                // The text is inset by 2 pixels above and below.
                txtRect = new Rectangle(x, _rect.Y + 2, width, _rect.Height - 4);
            }
            else
            {
                txtRect = Rectangle.Empty;
            }
        }

        private void OnParentChanged()
        {
            lock (this)
            {
                if (_item != null)
                {
                    // Each control is detached from any previous parent before it joins the new
                    // item.
                    foreach (var ctrl in _ctrls)
                    {
                        if (ctrl.Parent != null)
                            ctrl.Parent.Controls.Remove(ctrl);
                        _item.Controls.Add(ctrl);
                    }
                    _item.Invalidate();
                }
            }
        }

        public void AddControl(Control c)
        {
            lock (this)
            {
                if (_item != null)
                    _item.Controls.Add(c);
                _ctrls.Add(c);
                // If the cell has no rectangle yet, the control is placed the next time
                // ClipRectangle is set.
                if (!_rect.IsEmpty)
                {
                    Point p = _rect.Location;
                    p.Offset(c.Margin.Left, c.Margin.Top);
                    c.Location = p;
                }
            }
        }

        public void RemoveControl(Control c)
        {
            lock (this)
            {
                if (_item != null)
                    _item.Controls.Remove(c);
                _ctrls.Remove(c);
                // The control is also dropped from the hidden list, so a later layout cannot show
                // it again.
                _hidden.Remove(c);
            }
        }
    }
}
