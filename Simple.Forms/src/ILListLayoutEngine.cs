/*
 * Positions the visible ILListItem children of a container whose parent is an ILList. In List
 * style each item fills a row of the container width minus 4 pixels. In other styles as many
 * ItemSize-wide columns as fit are used, and the spare width becomes equal left and right margins.
 * Items are placed row by row in child order, and LastControl ends as the last one placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.Layout;
using System.Windows.Forms;
using System.Drawing;

namespace Simple.Forms {
    /// <summary>
    /// 表示iLIst布局类
    /// </summary>
    internal class ILListLayoutEngine : LayoutEngine {
        /// <summary>
        /// 获取此布局的上一个项目
        /// </summary>
        public Control LastControl { get; private set; }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {

            Control control = container as Control;

            LastControl = null;
            ILListItem[] controls = control.Controls.OfType<ILListItem>().ToArray();
            if (control == null || controls.Length < 1) {
                return false;
            }

            ILList parent = control.Parent as ILList;

            ListStyle style = parent.ListStyle;
            // Padding is a struct, so changing margin below leaves the parent's ItemMargin
            // untouched.
            Padding margin = parent.ItemMargin;
            //表示一行几项,非紧凑模式默认一行一项
            int widthCount = 1;
            //计算
            if (style != ListStyle.List)
                widthCount = (int)Math.Floor((control.Width / (parent.ItemSize.Width + (double)margin.Horizontal)));
            int counter = widthCount;
            //个控件的刚才分配余出的宽度,用于自动扩展每项宽度
            int autoResizeWidth = 0;
            //设置项长度与宽度
            if (style != ListStyle.List)
                //平均后余下的宽度
                autoResizeWidth = (int)Math.Floor((double)(control.Width - widthCount * parent.ItemSize.Width) / widthCount);
            // Example: width 500, ItemSize width 100 and ItemMargin horizontal 10 give 4 columns
            // and 25 spare pixels each, so both side margins become 12 and the column pitch is 100
            // + 12 + 12 = 124.
            if (style != ListStyle.List && autoResizeWidth > margin.Horizontal && autoResizeWidth > 0)
                margin.Left = margin.Right = (int)Math.Floor(autoResizeWidth / 2d);
            else {
                //默认2像素边距
                margin.Left = 2;
                margin.Right = 0;
            }

            Rectangle r = control.DisplayRectangle;
            Point pos = r.Location;
            int width = (control.Width - 4);
            if (style != ListStyle.List) width = parent.ItemSize.Width;

            bool resizeItems = false;

            foreach (ILListItem item in controls) {
                if (!item.Visible)
                    continue;

                int itemWidth = item.Width;
                // Only the first visible item is checked; if its width is off, every visible item
                // is resized.
                resizeItems = !itemWidth.Equals(width);

                break;
            }
            //设置边距并计算项控件范围
            LastControl = null;
            foreach (Control item in controls) {
                if (!item.Visible)
                    continue;

                pos.Offset(margin.Left, margin.Top);

                item.Location = pos;

                if (resizeItems)
                    item.Width = width;

                // After the last column X returns to 0 and Y moves down by the item height plus
                // the bottom margin; otherwise the next slot is to the right, and the top margin
                // added for each item is taken back.
                if ((--counter) < 1) {
                    //重置计数器
                    counter = widthCount;
                    //位移控件Y轴
                    pos.Offset(-pos.X, item.Height + margin.Bottom);
                } else {
                    pos.Offset(item.Width + margin.Right, -margin.Top);
                }

                LastControl = item;
            }

            // Returning false tells the caller the parent needs no further layout.
            return false;
        }
    }
}
