/*
 * Places, tracks and acts on the close, maximize and minimize buttons drawn in an ILForm's
 * top-right corner. Button rectangles are derived from the form's sizes, offset and spacing on
 * each read, so they follow resizing. ProcessMouseOperate hit-tests the mouse, updates the three
 * states, repaints only the boxes that changed, and calls Execute when a press and release land on
 * the same box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// ILForm 右上角关闭、最大化、最小化按钮的位置、状态和点击处理。
    /// </summary>
    internal class ControlBoxManager : IDisposable
    {
        private ILForm _form;
        /// <summary>
        /// Indexed by the ControlBoxStyle value cast to int, one slot per button.
        /// </summary>
        private readonly ControlBoxState[] _states = new ControlBoxState[3];
        /// <summary>
        /// -1 means no button is being held down.
        /// </summary>
        private int _pressed = -1;

        public ControlBoxManager(ILForm form)
        {
            _form = form;
        }

        public bool CloseBoxVisibale { get { return _form.ControlBox; } }
        /// <summary>
        /// Maximize and minimize also need ControlBox, so whenever either is visible the close box
        /// is visible too.
        /// </summary>
        public bool MaximizeBoxVisibale { get { return _form.ControlBox && _form.MaximizeBox; } }
        public bool MinimizeBoxVisibale { get { return _form.ControlBox && _form.MinimizeBox; } }

        /// <summary>
        /// 自右向左排列：关闭、最大化、最小化，间隔 ControlBoxSpace；不可见的按钮为空矩形。
        /// </summary>
        public Rectangle CloseBoxRect
        {
            get
            {
                if (!CloseBoxVisibale) return Rectangle.Empty;
                Size s = _form.CloseBoxSize;
                // Example: with Width 300, ControlBoxOffset.X 6 and a 30-pixel-wide close box, X =
                // 300 - 6 - 30 = 264.
                return new Rectangle(new Point(_form.Width - _form.ControlBoxOffset.X - s.Width, _form.ControlBoxOffset.Y), s);
            }
        }

        public Rectangle MaximizeBoxRect
        {
            get
            {
                if (!MaximizeBoxVisibale) return Rectangle.Empty;
                Size s = _form.MaximizeBoxSize;
                // Continuing the example with ControlBoxSpace 2 and a 30-pixel maximize box: X =
                // 264 - 2 - 30 = 232.
                return new Rectangle(new Point(CloseBoxRect.X - _form.ControlBoxSpace - s.Width, _form.ControlBoxOffset.Y), s);
            }
        }

        public Rectangle MinimizeBoxRect
        {
            get
            {
                if (!MinimizeBoxVisibale) return Rectangle.Empty;
                Size s = _form.MinimizeBoxSize;
                // Without a maximize box, the minimize box sits next to the close box;
                // MaximizeBoxRect would be empty with X 0, so it cannot be used.
                int right = (MaximizeBoxVisibale ? MaximizeBoxRect.X : CloseBoxRect.X) - _form.ControlBoxSpace;
                return new Rectangle(new Point(right - s.Width, _form.ControlBoxOffset.Y), s);
            }
        }

        public ControlBoxState CloseBoxState { get { return _states[(int)ControlBoxStyle.Close]; } }
        public ControlBoxState MaximizeBoxState { get { return _states[(int)ControlBoxStyle.Maximize]; } }
        public ControlBoxState MinimizeBoxState { get { return _states[(int)ControlBoxStyle.Minimize]; } }

        private Rectangle GetRect(int box)
        {
            switch ((ControlBoxStyle)box)
            {
                case ControlBoxStyle.Close: return CloseBoxRect;
                case ControlBoxStyle.Maximize: return MaximizeBoxRect;
                default: return MinimizeBoxRect;
            }
        }

        /// <summary>
        /// 按下时记住所按的按钮，在同一按钮上弹起才执行；移动时更新悬停状态。
        /// </summary>
        public void ProcessMouseOperate(Point p, MouseOperate operate)
        {
            int hit = -1;
            for (int i = 0; i < _states.Length; i++)
                if (GetRect(i).Contains(p)) hit = i;
            if (operate == MouseOperate.Down) _pressed = hit;
            for (int i = 0; i < _states.Length; i++)
            {
                ControlBoxState s = ControlBoxState.Normal;
                // Only Down and Move can light a box: the box under the mouse is Pressed if it was
                // the one pressed and Hover otherwise, so dragging off a pressed box onto another
                // only hovers it.
                if (operate != MouseOperate.Leave && operate != MouseOperate.Up && i == hit)
                    s = _pressed == i ? ControlBoxState.Pressed : ControlBoxState.Hover;
                if (s != _states[i])
                {
                    _states[i] = s;
                    // Only the rectangle of a box whose state changed is repainted.
                    _form.Invalidate(GetRect(i));
                }
            }
            if (operate == MouseOperate.Up || operate == MouseOperate.Leave)
            {
                int pressed = _pressed;
                _pressed = -1;
                // The press is cleared before Execute. Example: press on close, release on
                // maximize gives hit 1 and pressed 0, so nothing runs; Leave always cancels.
                if (operate == MouseOperate.Up && hit >= 0 && hit == pressed) Execute((ControlBoxStyle)hit);
            }
        }

        private void Execute(ControlBoxStyle box)
        {
            switch (box)
            {
                case ControlBoxStyle.Close:
                    var e = new CancelEventArgs();
                    // Listeners can set Cancel to keep the form open.
                    _form.AnnouncePreviewClose(e);
                    if (!e.Cancel) _form.Close();
                    break;
                case ControlBoxStyle.Maximize:
                    // The maximize box toggles between maximized and normal.
                    _form.WindowState = _form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
                    break;
                case ControlBoxStyle.Minimize:
                    _form.WindowState = FormWindowState.Minimized;
                    break;
            }
        }

        public void Dispose()
        {
            // Every property reads _form, so the manager must not be used after Dispose.
            _form = null;
        }
    }
}
