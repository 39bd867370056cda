/*
 * Hosts the header row of an ILList: the ILListColumn headers, a hidden 13×13 select-all check box
 * and a custom layout engine. Toggling the box checks or unchecks every item through the list's
 * CheckedItems. CheckStateChanged pushes a state back into the box without re-triggering that.
 * ChangeAutoCloumn makes one column take the spare width and stretch with the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

namespace Simple.Forms
{
    [ToolboxItem(false)]
    internal class ILColumnPanel : ILRect
    {
        ILListColumn _autoColumn = null;
        CheckBox _chkAll = new CheckBox() { Width = 13, Height = 13, Visible = false };
        ILList _list = null;
        ILColumnLayoutEngine _layoutEngine = new ILColumnLayoutEngine();

        public ILColumnPanel(ILList list)
        {
            _list = list;
            Controls.Add(_chkAll);
            _chkAll.CheckedChanged += _chkAll_CheckedChanged;
        }

        /// <summary>
        /// Checking gathers only the items not yet checked and adds them in one AddRange, so the
        /// list gets a single checked-changed notification. Unchecking passes a snapshot array of
        /// CheckedItems to RemoveRange, so the live collection is not enumerated while it shrinks.
        /// </summary>
        void _chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (_list != null)
            {
                if (_chkAll.Checked)
                {
                    var list = new List<ILListItem>(_list.Items.Count);
                    foreach (var item in _list.Items)
                    {
                        if (!item.Checked) list.Add(item);
                    }
                    _list.CheckedItems.AddRange(list);
                    list.Clear();
                }
                else
                {
                    _list.CheckedItems.RemoveRange(_list.CheckedItems.ToArray());
                }
            }
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                return _layoutEngine;
            }
        }

        internal ILListColumn AutoCloumn
        {
            get
            {
                return _autoColumn;
            }
            set
            {
                _autoColumn = value;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            var cols = Controls.OfType<ILListColumn>();
            foreach (var col in cols)
            {
                col.Height = Height;
            }
            // Keeps the box 3 px from the left and vertically centred; for a panel 24 px high its
            // top is (24 - 13) / 2 = 5.
            _chkAll.Location = new Point(3, (Height - _chkAll.Height) / 2);
            PerformLayout();
        }

        internal void ShowHeaderCheckBox(bool visible)
        {
            if (visible)
            {
                _chkAll.Location = new Point(3, (Height - _chkAll.Height) / 2);
                _chkAll.Visible = true;
            }
            else
            {
                _chkAll.Visible = false;
            }
            // Column 0 shifts its icon and text 16 px right while the header check box is shown,
            // so it must be repainted.
            if (_list.Columns.Count > 0)
            {
                _list.Columns[0].Invalidate();
            }
        }

        internal void CheckStateChanged(CheckState state)
        {
            // The handler is detached while the state is set, so mirroring the items' state into
            // the box does not check or uncheck every item.
            _chkAll.CheckedChanged -= _chkAll_CheckedChanged;
            _chkAll.CheckState = state;
            _chkAll.CheckedChanged += _chkAll_CheckedChanged;
        }

        internal void ChangeAutoCloumn(ILListColumn column)
        {
            // With no column, every child control, the check box included, goes back to a plain
            // Top|Left anchor.
            if (column == null)
            {
                foreach (Control ctl in Controls)
                {
                    ctl.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                }
            }
            else
            {
                // The AutoColumn setter calls here before setting its own flag, so a column whose
                // flag is already true needs no change.
                if (column.Equals(_autoColumn)) return;
                if (column.AutoColumn) return;
                if (_autoColumn != null) _autoColumn.AutoColumn = false;
                _autoColumn = column;
                int cIndex = column.Index;
                bool anchorLeft = true;
                var arr = Controls.OfType<ILListColumn>().ToArray();
                int sum = arr.Where(c => !c.Equals(column)).Sum(c => c.Width);
                // The chosen column takes whatever width the others leave: a 400 px panel with
                // other columns of 100 and 80 px makes it 220 px.
                column.Width = Width - sum;
                // Walking in Controls order, columns up to the chosen one anchor Left. The chosen
                // one also gets Right, so it stretches on resize. Later ones anchor Right, so they
                // follow the right edge.
                foreach (var ic in arr)
                {
                    if (anchorLeft)
                    {
                        ic.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        if (ic.Index == cIndex)
                        {
                            ic.Anchor |= AnchorStyles.Right;
                            anchorLeft = false;
                        }
                    }
                    else
                    {
                        ic.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    }
                }
            }
        }
    }
}
