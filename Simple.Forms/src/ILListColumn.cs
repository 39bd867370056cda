/*
 * Header control for one column of an ILList, painted entirely by the control: a vertical gradient
 * in a rounded path with a gray border, an optional image or icon, and the header text with an end
 * ellipsis. It also carries item-drawing settings such as ItemTextAlign and ItemFont, and an Index
 * assigned through SetIndex. Setting AutoColumn asks the parent ILColumnPanel to make this column
 * fill the spare width. CalculateRect lays out the paint and reserves room for the header check
 * box in column 0.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using Simple.Forms.Drawing;
using System.Drawing.Drawing2D;

namespace Simple.Forms
{
    [Serializable]
    [DefaultProperty("Text")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class ILListColumn : Control
    {
        Color _styleColor = Color.LightGray;
        Color _styleUpColor = Color.WhiteSmoke;
        int _index = -1;
        Bitmap _image = null;
        Icon _icon = null;
        Size _icoSize = Size.Empty;
        TextAlign _textAlign = TextAlign.Left;
        TextAlign _itemTextAlign = TextAlign.Left;
        Font _itemFont = new Font("宋体", 9f);
        bool _autoColumn = false;

        public ILListColumn()
        {
            this.SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }

        public ILListColumn(string text)
            : this()
        {
            this.Text = text;
        }

        #region 不开放的属性

        /// <summary>
        /// Hidden from callers using the ILListColumn type; the setter ignores the value and always
        /// sets base.Visible to false.
        /// </summary>
        private new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = false;
            }
        }

        #endregion

        public bool AutoColumn
        {
            get
            {
                return _autoColumn;
            }
            set
            {
                // Turning the flag on asks the parent panel to resize and re-anchor before the
                // field changes, since ChangeAutoCloumn returns early for a column already marked
                // AutoColumn. Turning it off only clears the field.
                if (!_autoColumn.Equals(value))
                {
                    if (value)
                    {
                        var panel = Parent as ILColumnPanel;
                        if (panel != null)
                        {
                            if (panel.AutoCloumn == null || !panel.AutoCloumn.Equals(this))
                                panel.ChangeAutoCloumn(this);
                        }
                    }
                    _autoColumn = value;
                }
            }
        }

        /// <summary>
        /// Stays -1 until SetIndex assigns a position; column 0 leaves room for the header check
        /// box.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        public Bitmap Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        public Icon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        public Size IconSize
        {
            get { return _icoSize; }
            set
            {
                _icoSize = value;
                this.Invalidate();
            }
        }

        public TextAlign HeaderTextAlign
        {
            get { return _textAlign; }
            set
            {
                _textAlign = value;
                this.Invalidate();
            }
        }

        public TextAlign ItemTextAlign
        {
            get { return _itemTextAlign; }
            set
            {
                _itemTextAlign = value;
                // The owning ILList is this header's grandparent; its ListPanel and all of that
                // panel's children are invalidated, not this header.
                if (Parent != null && Parent.Parent != null)
                {
                    var lst = Parent.Parent as ILList;
                    if (lst != null && lst.ListPanel != null)
                    {
                        lst.ListPanel.Invalidate(true);
                    }
                }
            }
        }

        public Font ItemFont
        {
            get { return _itemFont; }
            set
            {
                _itemFont = value;
            }
        }

        public Color StyleTopColor
        {
            get { return _styleUpColor; }
            set { _styleUpColor = value; }
        }

        public Color StyleColor
        {
            get
            {
                return _styleColor;
            }
            set
            {
                _styleColor = value;
            }
        }

        internal void SetIndex(int index)
        {
            _index = index;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            Rectangle ico_rect, txt_rect;
            this.CalculateRect(_icoSize.Width, _icoSize.Height, out ico_rect, out txt_rect);
            // An image takes precedence over an icon, and neither is drawn while IconSize is
            // empty, since the icon rectangle then has no size.
            if ((!ico_rect.Size.IsEmpty) &&
                _image != null)
            {
                g.DrawImage(_image, ico_rect);
            }
            else if ((!ico_rect.Size.IsEmpty) &&
                _icon != null)
            {
                g.DrawIcon(_icon, ico_rect);
            }
            // The TextAlign value is cast straight to TextFormatFlags and combined with vertical
            // centring and end ellipsis.
            if (!txt_rect.Size.IsEmpty)
                TextRenderer.DrawText(g, this.Text, this.Font, txt_rect, this.ForeColor, 
                (TextFormatFlags)(int)_textAlign | 
                TextFormatFlags.VerticalCenter | 
                TextFormatFlags.EndEllipsis);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            var g = pevent.Graphics;
            using (var p = PaintHelper.CreateRoundPath(ClientRectangle, 5, RoundStyle.Bottom, true))
            {
                // A 90 degree gradient runs from StyleTopColor at the top to StyleColor at the
                // bottom. It fills the path built with radius 5 and RoundStyle.Bottom, which is
                // then outlined in gray.
                using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, _styleUpColor, _styleColor, 90f))
                {
                    g.FillPath(brush, p);
                }
                PaintHelper.DrawBorder(g, Color.Gray, p, 1);
            }
        }

        private void CalculateRect(int icoW, int icoH, out Rectangle icoRect, out Rectangle txtRect)
        {
            if (_image != null || _icon != null)
            {
                // The icon sits 3 px from the left and vertically centred; with Height 24 and a
                // 16×16 size it is (3, 4, 16, 16).
                icoRect = new Rectangle(3, (Height - icoH) / 2, icoW, icoH);
            }
            else
            {
                icoRect = Rectangle.Empty;
                icoW = 0;
            }
            var lst = Parent != null ? Parent.Parent as ILList : null;
            // Column 0 moves right 16 px past the header check box. Offsetting an empty rectangle
            // gives it a location but keeps its size zero, so OnPaint still skips the icon.
            if (_index == 0 && lst != null && lst.ShowHeaderCheckBox) icoRect.Offset(16, 0);
            if (!string.IsNullOrEmpty(Text))
            {
                // Text starts 2 px after the icon: with icon (3, 4, 16, 16) and Width 100, x = 21
                // and width = 100 - 21 - 2 = 77; with no icon, x = 2.
                int x = icoRect.X + icoRect.Width + 2;
                int width = Width - x - 2;
                txtRect = new Rectangle(x, 2, width, Height - 4);
            }
            else
            {
                txtRect = Rectangle.Empty;
            }
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
