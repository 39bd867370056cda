/*
 * Acts as the item surface of an ILList, laying its children out with its own ILListLayoutEngine
 * and forwarding clicks, focus loss and keys to the parent list. After each layout it passes the
 * engine's LastControl to the list's Items.SetHeight. A ReLayout flag, read and cleared under a
 * lock on the panel, marks a pending layout. When the panel becomes visible with that flag set,
 * the panel and each child are laid out again. Drag selection takes three steps: mouse down
 * records a screen start point and clips the cursor, each move redraws an XOR frame, and mouse up
 * erases the frame and selects the items it covers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.ComponentModel;

namespace Simple.Forms
{
    internal class ListInnerPanel : ILRect
    {
        /// <summary>
        /// OnLayout clears this flag every time it runs, and OnVisibleChanged forces a layout only
        /// while the flag is true.
        /// </summary>
        private bool _reLayout = false;
        [DefaultValue(false)]
        internal bool ReLayout
        {
            get { return _reLayout; }
            set { _reLayout = value; }
        }

        private ILList _parent = null;
        private ILListLayoutEngine _layoutEngine = new ILListLayoutEngine();
        /// <summary>
        /// Both fields hold screen coordinates because they come from Control.MousePosition, and
        /// they are reset to Empty after each drag.
        /// </summary>
        private Rectangle MouseRect = Rectangle.Empty;
        private Point StartPoint = Point.Empty;

        internal ListInnerPanel(ILList parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// Returning the custom engine makes base.OnLayout arrange the children with
        /// ILListLayoutEngine instead of the default engine.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                return this._layoutEngine;
            }
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            lock (this)
            {
                this.ReLayout = false;
            }
            // This must come after base.OnLayout, because the engine sets LastControl while it
            // runs, and Items sizes its height from it.
            this._parent.Items.SetHeight(this._layoutEngine.LastControl);
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            lock (this)
            {
                // Catches up on a layout that was deferred while the panel was hidden, and lays
                // out each child control as well.
                if (this.Visible && this.ReLayout)
                {
                    this.PerformLayout();
                    foreach (Control ctrl in this.Controls)
                    {
                        ctrl.PerformLayout();
                    }
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Focus is taken so later keys reach OnKeyDown; the list's ClickClear setting decides
            // whether the click also empties the selection.
            this.Focus();
            if (this._parent.ClickClear)
                this._parent.SelectedItems.Clear();
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Each selected item is invalidated so it repaints now that the panel no longer has
            // focus.
            ILListSelectionCollection sc = this._parent.SelectedItems;
            foreach (ILListItem item in sc)
            {
                item.Invalidate();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Key handling is delegated to the list, and Return also raises item activation for
            // the list's FocusedItem.
            this._parent.KeyBoradDown(e);
            if (e.KeyCode == Keys.Return)
                this._parent.OnItemActive(this._parent.FocusedItem);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps the column panel exactly as wide as this panel; the comparison avoids a
            // needless column layout when the widths already match.
            if (!this.Width.Equals(this._parent.ColumnPanel.Width))
            {
                this._parent.ColumnPanel.Width = this.Width;
                this._parent.ColumnPanel.PerformLayout();
            }
            base.OnSizeChanged(e);
        }

        #region MouseDrag
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A drag starts only with the left button, and only when the list allows both multiple
            // selection and drag selection.
            if (this._parent.MultiSelect && this._parent.AllowDragSelect && e.Button == MouseButtons.Left)
            {
                this.StartPoint = Control.MousePosition;
                this.DrawStart();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this._parent.MultiSelect && this._parent.AllowDragSelect && e.Button == MouseButtons.Left)
            {
                this.ResizeToRectangle(Control.MousePosition);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releases the capture and cursor clip set in DrawStart, draws the last frame again to
            // erase it, and then selects by that final rectangle.
            if (this._parent.MultiSelect && this._parent.AllowDragSelect)
            {
                this.Capture = false;
                Cursor.Clip = Rectangle.Empty;
                this.DrawRectangle(this.MouseRect);
                this.SelectByRect(this.MouseRect);
                this.StartPoint = Point.Empty;
                this.MouseRect = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Builds a rectangle with non-negative size from the start point and the current point,
        /// whichever way the mouse moved. For example, start (100,50) and mouse (60,80) give X 60,
        /// Y 50, width 40 and height 30. The old frame is drawn first, because drawing the same XOR
        /// frame twice erases it.
        /// </summary>
        private void ResizeToRectangle(Point p)
        {
            DrawRectangle(MouseRect);
            int x, y, width, height;
            if (StartPoint.X < p.X)
            {
                x = StartPoint.X;
                width = p.X - x;
            }
            else
            {
                x = p.X;
                width = StartPoint.X - x;
            }
            if (StartPoint.Y < p.Y)
            {
                y = StartPoint.Y;
                height = p.Y - y;
            }
            else
            {
                y = p.Y;
                height = StartPoint.Y - y;
            }
            MouseRect.X = x;
            MouseRect.Y = y;
            MouseRect.Width = width;
            MouseRect.Height = height;
            DrawRectangle(MouseRect);
        }
        /// <summary>
        /// DrawReversibleFrame draws in screen coordinates with XOR, so each frame must be drawn a
        /// second time at the same rectangle to restore the pixels underneath.
        /// </summary>
        private void DrawRectangle(Rectangle rect)
        {
            ControlPaint.DrawReversibleFrame(rect,
                Color.Black, FrameStyle.Dashed);
        }
        /// <summary>
        /// Mouse capture keeps move events arriving outside the panel. The cursor is clipped to the
        /// parent list on screen, leaving out the column header strip when List style shows
        /// columns.
        /// </summary>
        private void DrawStart()
        {
            this.Capture = true;
            this.Focus();
            if (this._parent.ListStyle == ListStyle.List &&
                this._parent.ShowColumns &&
                this._parent.Columns.Count > 0)
                Cursor.Clip = this._parent.RectangleToScreen(new Rectangle(0, this._parent.ColumnHeight, this._parent.Width, this._parent.Height - this._parent.ColumnHeight));
            else
                Cursor.Clip = this._parent.RectangleToScreen(new Rectangle(0, 0, this._parent.Width, this._parent.Height));
            // The frame starts as a zero-size rectangle at the start point, so the first move
            // erases nothing visible.
            MouseRect = new Rectangle(this.StartPoint.X, this.StartPoint.Y, 0, 0);
        }

        /// <summary>
        /// Treats the items as a grid to turn the screen rectangle into a range of item indexes.
        /// For a wide style, a width of 400 with items 80 wide and a horizontal margin of 10 gives
        /// 4 columns. The average spare space is then floor((400-320)/4) = 20, which is more than
        /// 10, so the left and right margins become 10 each. List style uses one column with a left
        /// margin of 2 and a right margin of 0.
        /// </summary>
        private void SelectByRect(Rectangle screenRect)
        {
            ListStyle listStyle = this._parent.ListStyle;
            Padding margin = this._parent.ItemMargin;
            int columns = 1;
            if (listStyle != ListStyle.List)
                columns = (int)Math.Floor(this.Width / (double)(this._parent.ItemSize.Width + margin.Horizontal));
            int averageMargin = 0;
            if (listStyle != ListStyle.List)
                averageMargin = (int)Math.Floor((this.Width - columns * this._parent.ItemSize.Width) / (double)columns);
            if (listStyle != ListStyle.List && averageMargin > margin.Horizontal && averageMargin > 0)
                margin.Left = margin.Right = (int)Math.Floor(averageMargin / 2d);
            else
            {
                margin.Left = 2;
                margin.Right = 0;
            }

            Rectangle rect = this.RectangleToClient(screenRect);
            Size itemSize = listStyle == ListStyle.List
                ? new Size(this.Width - margin.Horizontal, this._parent.ItemSize.Height)
                : this._parent.ItemSize;
            // The start index is the top row times the column count plus the left column, and the
            // end index comes the same way from the bottom and right edges. With 80x60 items, a
            // horizontal margin of 20, a vertical margin of 10 and a rectangle from (100,150) to
            // (250,300): the start is 2*4+1 = 9 and the end is 4*4+2 = 18.
            int topIndex = rect.Y / (itemSize.Height + margin.Vertical) * columns;
            topIndex += rect.X / (itemSize.Width + margin.Horizontal);
            int loIndex = (rect.Bottom) / (itemSize.Height + margin.Vertical) * columns;
            loIndex += rect.Right / (itemSize.Width + margin.Horizontal);

            // If the start index falls outside the items, nothing is selected and the current
            // selection stays as it is.
            if (topIndex >= 0 && topIndex < this._parent.Items.Count)
            {
                ILListItemCollection items = this._parent.Items;
                if (loIndex >= items.Count)
                    loIndex = items.Count - 1;

                List<ILListItem> selectedItems = new List<ILListItem>(loIndex - topIndex + 1);
                while (topIndex <= loIndex)
                {
                    ILListItem item = items[topIndex];
                    // The index range spans whole rows, so it can include items outside the
                    // rectangle's columns; each candidate is checked against the real screen
                    // bounds, and hidden items are skipped.
                    if (screenRect.IntersectsWith(item.RectangleToScreen(item.ClientRectangle)) && item.Visible)
                    {
                        selectedItems.Add(items[topIndex]);
                    }
                    topIndex++;
                }
                // The new list replaces the whole selection rather than adding to it.
                this._parent.SelectedItems = selectedItems;
            }
        }
        #endregion

    }
}
