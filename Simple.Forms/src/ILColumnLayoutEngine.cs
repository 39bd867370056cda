/*
 * Places the column controls of an ILColumnPanel side by side and lets one column, AutoCloumn,
 * take up whatever width the others leave.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Linq;
using System.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// 提供 ILList 的列排布支持。
    /// </summary>
    public class ILColumnLayoutEngine : LayoutEngine
    {
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            var cp = container as ILColumnPanel;
            var il = cp.Parent as ILList;
            if (il == null) return false;
            var columns = cp.Controls.OfType<ILListColumn>().ToArray();
            if (columns.Length < 1) return false;
            var column = cp.AutoCloumn;
            var index = -1;
            if (column != null) index = column.Index;
            var fill = true;
            if (column != null)
            {
                // The auto column gets the panel width minus all other widths: a 300 wide panel
                // with columns of 80 and 100 leaves 120.
                var fillWidth = columns.Where(c => !c.Equals(column)).Sum(c => c.Width);
                column.Width = cp.Width - fillWidth;
            }
            var p = new Point(0);
            foreach (var c in columns)
            {
                c.Location = p;
                p.Offset(c.Width, 0);
                // Columns before the auto one anchor top-left; the auto column also anchors right
                // so it stretches, and later columns anchor right so they follow the right edge.
                // With no auto column, index is -1.
                if (fill)
                {
                    c.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    if (c.Index == index)
                    {
                        c.Anchor |= AnchorStyles.Right;
                        fill = false;
                    }
                }
                else
                {
                    c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                }
            }
            // Returning false tells the framework the parent needs no further layout pass.
            return false;
        }
    }
}
