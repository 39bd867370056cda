/*
 * A vertical scrollbar drawn by hand: an up arrow, a down arrow, and a track between them holding
 * a draggable thumb. The caller sets ScrollInfo with view and content heights. CalcRect derives
 * from these the largest position, the thumb height and how far the thumb can travel, and
 * positions and thumb pixels are mapped onto each other through that travel. Arrow clicks step by
 * 30 and the wheel by its delta. Each change passes through OnScroll, which repaints and raises
 * ScrollEvent either at once or, with AsyncScroll, through a one-shot timer on the UI thread. A
 * handler may rewrite NewValue, and the bar then moves to it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Timers;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    [ToolboxItem(false)]
    public class ILScrollbar : ILRect
    {
        #region Fields

        /// <summary>
        /// ContentHeight minus ViewHeight but at least 0, the largest position ScrollPostion accepts.
        /// </summary>
        private float _maxScroll = 0;

        /// <summary>
        /// The current position in content units, kept between 0 and _maxScroll.
        /// </summary>
        private float _curScroll = 0;

        /// <summary>
        /// The track height minus the thumb height: how many pixels the thumb can move.
        /// </summary>
        private float _scrollSpan = 0;

        /// <summary>
        /// The thumb's Y when a drag starts; each drag move adds the pointer offset to it.
        /// </summary>
        private float _curPos = 0;

        private RectangleF _upArrow = RectangleF.Empty;

        private RectangleF _downArrow = RectangleF.Empty;

        /// <summary>
        /// _midBar is the track between the arrows, and _moveBar is the thumb inside it.
        /// </summary>
        private RectangleF _midBar = RectangleF.Empty;

        private RectangleF _moveBar = RectangleF.Empty;

        private RectangleF _viewRect = RectangleF.Empty;

        private RectangleF _contRect = RectangleF.Empty;

        /// <summary>
        /// The arrow glyph triangles, rebuilt from the arrow rectangles in OnSizeChanged.
        /// </summary>
        private PointF[] _upArrowPoints = null;

        private PointF[] _downArrowPoints = null;

        private Color _clrStyle = Color.Green;

        /// <summary>
        /// The hover and pressed shades are derived from _clrStyle in the constructor and again in
        /// OnStyleColorChanged.
        /// </summary>
        private Color _clrMouseOver = Color.Transparent;

        private Color _clrMouseDown = Color.Transparent;

        private MouseOperate _mouseState = MouseOperate.Leave;

        /// <summary>
        /// These mark which part the pointer is over, and they pick the hover shade in the Draw
        /// methods.
        /// </summary>
        private bool _hoverUp = false;

        private bool _hoverDown = false;

        private bool _hoverMid = false;

        /// <summary>
        /// These mark which part was pressed. They are set in OnMouseDown and cleared in OnMouseUp,
        /// or when a move arrives without the left button.
        /// </summary>
        private bool _clickUp = false;

        private bool _clickDown = false;

        private bool _clickMid = false;

        /// <summary>
        /// The pointer's screen position at the start of a thumb drag.
        /// </summary>
        private Point _mousePoint = new Point(0);

        /// <summary>
        /// One args object is reused for every ScrollEvent, so its values change under any handler
        /// that keeps it.
        /// </summary>
        private ILScrollEventArgs _scrollEventArgs = new ILScrollEventArgs();

        private Thread _tdScroll = null;
        
        private AutoResetEvent _setScroll = new AutoResetEvent(false);
        
        private ILScrollInfo _scrInfo = new ILScrollInfo();
        
        private System.Runtime.InteropServices.HandleRef _hWndContainer = new HandleRef();
        
        private bool _asynchScroll = false;
        
        private System.Timers.Timer _timer = new System.Timers.Timer();

        #endregion

        /// <summary>
        /// 初始化 ILScrollbar 类的新实例。
        /// </summary>
        public ILScrollbar()
        {
            // Selectable lets the bar take focus, which OnMouseClick requests so that wheel turns
            // reach it.
            SetStyle(ControlStyles.Selectable, true);

            base.GradientAngle = 0;

            // This is the same derivation as in OnStyleColorChanged, so the first shades match the
            // starting style color.
            _clrMouseDown = _clrStyle.GetColor(-24, -24, -24);

            _clrMouseOver = _clrStyle.GetColor(24, 24, 24);

            // Elapsed is marshalled onto the UI thread through SynchronizingObject, so in async
            // mode ScrollEvent handlers run on it. AutoReset off makes the timer one-shot, so a
            // slow handler does not queue further ticks.
            _timer.BeginInit();
            // 50 ms is the starting interval, which AsyncResolution reads and writes.
            _timer.Interval = 50;
            _timer.SynchronizingObject = this;
            _timer.AutoReset = false;
            _timer.Elapsed += (s, e) =>
            {
                // Since every event shares _scrollEventArgs, the handler sees the values as they
                // are when the timer fires, not when it was started.
                DoScrollEvent();
                _timer.Stop();
            };
            _timer.EndInit();
        }

        #region Events

        /// <summary>
        /// 滚动轴滚动 时发生。
        /// </summary>
        public event ILScrollEventHandler ScrollEvent;

        #endregion

        #region Properties

        /// <summary>
        /// 获取或设置滚动轴句柄
        /// </summary>
        public System.Runtime.InteropServices.HandleRef ScrollHandle { get { return _hWndContainer; } set { _hWndContainer = value; } }

        /// <summary>
        /// 获取或设置控件主要风格颜色
        /// </summary>
        public Color StyleColor
        {
            get { return _clrStyle; }
            set
            {
                // An equal color returns early, so the shades are not recomputed and nothing
                // repaints.
                if (_clrStyle == value) return;

                _clrStyle = value;
                this.OnStyleColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取或设置滚动轴滚动信息
        /// </summary>
        public ILScrollInfo ScrollInfo
        {
            get { return _scrInfo; }
            set
            {
                // Geometry is recomputed from the new heights against the current track, so the
                // track size from OnSizeChanged must already be in place. A position past the new
                // largest one is pulled back to it, which ScrollEvent reports.
                _scrInfo = value;
                CalcRect();
                if (_curScroll > _maxScroll) ScrollPostion = _maxScroll;
                Invalidate();
            }
        }

        /// <summary>
        /// 获取或设置滚动位置
        /// </summary>
        public float ScrollPostion
        {
            get { return _curScroll; }
            set
            {
                // The comparison is exact float equality: assigning the current value does nothing
                // and raises no event.
                if (_curScroll.Equals(value)) return;

                // The value is clamped into 0.._maxScroll. For example, with content 500 and view
                // 200, setting 350 gives 300, and setting -10 gives 0.
                float newVal = 0;
                if (value > _maxScroll) newVal = _maxScroll;
                else if (value < 0) newVal = 0;
                else newVal = value;

                // The old value is stored before _curScroll changes, so handlers get both ends of
                // the move.
                _scrollEventArgs.SetOldValue(_curScroll);
                _curScroll = newVal;
                _scrollEventArgs.NewValue = _curScroll;

                OnScrollPositionChanged(_scrollEventArgs);
            }
        }

        /// <summary>
        /// 获取或设置异步滚动
        /// </summary>
        public bool AsyncScroll { get { return _asynchScroll; } set { _asynchScroll = value; } }

        /// <summary>
        /// 获取或设置异步分辨率
        /// </summary>
        public double AsyncResolution { get { return _timer.Interval; } set { _timer.Interval = value; } }

        #endregion

        #region Override Events

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            // The arrows and then the thumb are drawn over whatever base.OnPaint produced.
            DrawUpArrow(g);
            DrawDownArrow(g);
            DrawMidBar(g);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // One pixel is left on each side; for example, a 16x200 control gives w = 14 and h =
            // 198.
            int w = Width - 2;
            int h = Height - 2;

            // Above 28 pixels, both 14-pixel arrows fit with a track between them. With h = 198,
            // the down arrow starts at 185, and the track runs from 14 for 171 pixels.
            if (h > 28) 
            {
                _upArrow = new Rectangle(0, 0, w, 14);
                _downArrow = new Rectangle(0, h - 14 + 1, w, 14);
                _midBar = new Rectangle(0, 14, w, h - 28 + 1);
            }

            else
            {
                // When the control is too short, the height is split between the two arrows and
                // the track is empty. CalcRect then yields a zero-height thumb, which DrawMidBar
                // skips. For example, Height 20 gives arrows 9 high, at 0 and at 11.
                var half = h / 2;
                _upArrow = new Rectangle(0, 0, w, half);
                _downArrow = new Rectangle(0, Height - half, w, half);
                _midBar = Rectangle.Empty;
            }

            // The thumb's height, span and place are recomputed for the new track.
            CalcRect();

            // X is set after CalcRect, and the triangles below are built from these shifted
            // rectangles.
            _upArrow.X = _downArrow.X = 1;

            // The up triangle sits 3 pixels inside its box, with its base along the bottom and its
            // apex at the top center.
            _upArrowPoints = new PointF[3] 
            { 
                new PointF(_upArrow.Left + 3, _upArrow.Bottom - 3),
                new PointF(_upArrow.Left + _upArrow.Width / 2, _upArrow.Top + 3),
                new PointF(_upArrow.Right - 3, _upArrow.Bottom - 3) 
            };

            _downArrowPoints = new PointF[3] 
            { 
                new PointF(_downArrow.Left + 3, _downArrow.Top + 3),
                new PointF(_downArrow.Right - 3, _downArrow.Top + 3),
                new PointF(_downArrow.Left + _downArrow.Width / 2, _downArrow.Bottom - 3) 
            };

            _moveBar.Width = Width - 2;

            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            _mouseState = MouseOperate.Down;
            // Hit tests use the live pointer position, converted to client coordinates.
            var mp = (PointF)PointToClient(Control.MousePosition);
            _clickUp = _upArrow.Contains(mp);
            _clickDown = _downArrow.Contains(mp);
            _clickMid = _moveBar.Contains(mp);

            RectangleF redrawRect = RectangleF.Empty;
            if (_clickUp) 
            {
                redrawRect = _upArrow; 
            }

            else if (_clickDown)
            {
                redrawRect = _downArrow; 
            }

            else if (_clickMid) 
            {
                // A thumb press repaints the whole track and records the screen Y and thumb Y that
                // OnMouseMove measures the drag from.
                redrawRect = _midBar;
                _mousePoint = Control.MousePosition;
                _curPos = _moveBar.Y;
            }

            // Only the pressed part repaints; ConvertRect widens the float rectangle to whole
            // pixels.
            if (!redrawRect.Equals(Rectangle.Empty)) Invalidate(ConvertRect(redrawRect));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Select gives the bar focus, so that later wheel turns reach OnMouseWheel.
            Select();

            base.OnMouseClick(e);

            if (_clickUp)
            {
                // Each arrow click moves 30 content units, and the ScrollPostion setter clamps the
                // result.
                ScrollPostion -= 30;
            }

            else if (_clickDown) 
            {
                ScrollPostion += 30;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // One wheel notch reports a Delta of 120, so a forward turn lowers the position by
            // 120, toward 0.
            ScrollPostion -= e.Delta;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            _mouseState = MouseOperate.Leave;
            // All hover flags are cleared and the whole bar repaints, which drops any highlight
            // left from the last move.
            _hoverUp = _hoverDown = _hoverMid = false;
            Invalidate();
        }
        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            _mouseState = MouseOperate.Up;

            RectangleF redrawRect = RectangleF.Empty;
            if (_clickUp) redrawRect = _upArrow;
            else if (_clickDown) redrawRect = _downArrow;
            else if (_clickMid) redrawRect = _midBar;

            // Clearing every press flag here ends any thumb drag in progress.
            _clickMid = _clickDown = _clickUp = false;

            if (!redrawRect.Equals(Rectangle.Empty)) Invalidate(ConvertRect(redrawRect));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A held left button counts as a press. Any other button clears all press flags, which
            // stops a drag.
            _mouseState = e.Button == MouseButtons.None ? MouseOperate.Hover : e.Button == MouseButtons.Left ? MouseOperate.Down : MouseOperate.Other;
            if (_mouseState != MouseOperate.Down) { _clickMid = _clickDown = _clickUp = false; }

            var mp = (PointF)PointToClient(Control.MousePosition);
            bool hu = _upArrow.Contains(mp);
            bool hd = _downArrow.Contains(mp);
            bool hm = _moveBar.Contains(mp);

            RectangleF redrawRect = RectangleF.Empty;
            // Each hover flag that flips adds its part to one dirty rectangle, so a move across
            // parts repaints once.
            if (!_hoverUp.Equals(hu))
            {
                _hoverUp = hu;
                redrawRect = _upArrow;
            }

            if (!_hoverDown.Equals(hd))
            {
                _hoverDown = hd;
                if (redrawRect.Equals(Rectangle.Empty)) redrawRect = _downArrow;
                else redrawRect = Rectangle.Union(ConvertRect(redrawRect), ConvertRect(_downArrow));
            }

            if (!_hoverMid.Equals(hm))
            {
                _hoverMid = hm;
                if (redrawRect.Equals(Rectangle.Empty)) redrawRect = _midBar;
                else redrawRect = Rectangle.Union(ConvertRect(redrawRect), ConvertRect(_midBar));
            }

            // During a drag, the screen Y offset since the press is added to the thumb's start Y
            // and held between the up arrow's height and that height plus the span. For example,
            // with a 14-pixel arrow, span 100, start 40 and a drag of +90, the result is 130, held
            // to 114.
            if (_clickMid)
            {
                float delda = Control.MousePosition.Y - _mousePoint.Y;
                // Only an upward cap on the raw offset applies here; the range check below handles
                // both ends.
                if (delda > _scrollSpan) delda = _scrollSpan;

                delda = _curPos + delda;
                if (delda < _upArrow.Height) delda = _upArrow.Height;
                else if (delda > _upArrow.Height + _scrollSpan) delda = _upArrow.Height + _scrollSpan;

                // OnScroll runs only when the thumb really moved, and it turns the new Y into a
                // position.
                if (!_moveBar.Y.Equals(delda))
                {
                    _moveBar.Y = delda;
                    // OnScroll repaints the whole bar, so the hover region is not invalidated
                    // separately while dragging.
                    OnScroll(_scrollEventArgs);
                }
            }

            else if (!redrawRect.Equals(Rectangle.Empty)) Invalidate(ConvertRect(redrawRect));
        }

        #endregion

        #region Private Methods

        private void CalcRect()
        {
            // For example, content 500 and view 200 give 300; content shorter than the view gives
            // 0.
            _maxScroll = Math.Max(0, _scrInfo.ContentHeight - _scrInfo.ViewHeight);

            // The thumb is the track scaled by view/content and rounded down. A 171-pixel track
            // with view 200 and content 500 gives floor(68.4) = 68, which leaves a span of 103.
            var percent = (double)_scrInfo.ViewHeight / _scrInfo.ContentHeight;
            _moveBar.Height = (float)Math.Floor((_midBar.Height * percent));
            _scrollSpan = _midBar.Height - _moveBar.Height;

            // The thumb offset takes the position's share of the span, rounded up and capped at
            // the span. Position 150 of 300 with span 103 gives ceil(51.5) = 52.
            percent = (double)_curScroll / _maxScroll;
            float yDelta = (float)Math.Ceiling(_scrollSpan * percent);
            if (yDelta > _scrollSpan) yDelta = _scrollSpan;

            // The offset is measured from the track's top, so the thumb starts just below the up
            // arrow.
            _moveBar.Y = _midBar.Y + yDelta;
            _moveBar.X = 1;
            _moveBar.Width = Width - 2;
        }

        /// <summary>
        /// This is true only while OnScrollPositionChanged calls OnScroll. It tells OnScroll that
        /// the position is already set and only the thumb must follow.
        /// </summary>
        private bool fromPos = false;

        /// <summary>
        /// 当 ScrollPostion 属性值更改 时激发 ScrollEvent 事件。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScrollPositionChanged(ILScrollEventArgs e)
        {
            // The thumb Y is computed from the position, with the up arrow's height added and the
            // result clamped to the track. Position 300 of 300, span 103 and a 14-pixel arrow give
            // 117.
            var percent = (double)_curScroll / _maxScroll;
            float Y = (int)Math.Ceiling(_scrollSpan * percent) + _upArrow.Height;
            if (Y > _scrollSpan + _upArrow.Height) Y = _scrollSpan + _upArrow.Height;
            if (Y < _upArrow.Height) Y = _upArrow.Height;

            // A change that rounds to the same thumb pixel still raises the event; only a setter
            // call that clamps back to the old position raises none.
            if (_moveBar.Y.Equals(Y) && e.NewValue.Equals(e.OldValue)) return;

            _moveBar.Y = Y;

            // Without this flag, OnScroll would map the thumb back to a position, and it returns
            // early whenever that equals the _curScroll just set, so no event would be raised.
            fromPos = true;
            OnScroll(e);
            fromPos = false;
        }

        /// <summary>
        /// 当 滚动轴 滚动 时激发 ScrollEvent 事件。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScroll(ILScrollEventArgs e)
        {
            // During a drag, the thumb's offset in the track maps to a position, rounded up and
            // capped. An offset of 52 in span 103 with max 300 gives ceil(151.46) = 152.
            if (!fromPos)
            {
                var percent = (double)(_moveBar.Y - _midBar.Y) / _scrollSpan;
                float newPos = (float)Math.Ceiling(_maxScroll * percent);
                if (newPos > _maxScroll) newPos = _maxScroll;
                // No event is raised when the drag rounds to the current position.
                if (_curScroll == newPos) return;

                e.NewValue = newPos;
                e.SetOldValue(_curScroll);
                _curScroll = newPos;
            }

            Invalidate();

            // Async mode hands the event to the timer; otherwise handlers run now, inside the
            // mouse or setter call.
            if (_asynchScroll) _timer.Start();
            else DoScrollEvent();
        }

        private void DoScrollEvent()
        {
            // Handlers may write NewValue. If it differs from the current position, the setter
            // clamps it and raises ScrollEvent again with the corrected value.
            if (ScrollEvent != null)
            {
                ScrollEvent(this, _scrollEventArgs);
                if (!_scrollEventArgs.NewValue.Equals(_curScroll))
                    ScrollPostion = _scrollEventArgs.NewValue;
            }
        }

        /// <summary>
        /// 当控件主要风格颜色更改时引发。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStyleColorChanged(EventArgs e)
        {
            // Both shades are recomputed from the new style color, so hover and pressed follow it.
            _clrMouseDown = _clrStyle.GetColor(-24, -24, -24);
            _clrMouseOver = _clrStyle.GetColor(24, 24, 24);
            Invalidate();
        }

        private void DrawUpArrow(Graphics g)
        {
            using (GraphicsPath path = PaintHelper.CreateRoundPath(_upArrow, Radius / 2f, RoundStyle.All, true))
            {
                // The fill priority is pressed, then hover, then the plain style color. A
                // half-white-to-clear gloss and a border in a shade of the hover color are laid on
                // top.
                Color clr = _clrStyle;
                if (_clickUp) clr = _clrMouseDown;
                else if (_hoverUp) clr = _clrMouseOver;

                using (Brush brs = new SolidBrush(clr)) g.FillPath(brs, path);

                using (LinearGradientBrush lgb = new LinearGradientBrush(_upArrow, Color.FromArgb(128, Color.White), Color.Transparent, 70))
                    g.FillPath(lgb, path);
                PaintHelper.DrawBorder(g, _clrMouseOver.GetColor(18, 18, 18), path, 1);
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLines(_upArrowPoints);
                var clr = Color.Black;
                // The glyph turns silver when there is nothing to scroll.
                if (_maxScroll.Equals(0)) clr = Color.Silver;

                using (Brush brs = new SolidBrush(clr))
                    g.FillPath(brs, path); 
            }
        }

        private void DrawDownArrow(Graphics g)
        {
            using (GraphicsPath path = PaintHelper.CreateRoundPath(_downArrow, Radius / 2f, RoundStyle.All, true))
            {
                Color clr = _clrStyle;
                if (_clickDown) clr = _clrMouseDown;
                else if (_hoverDown) clr = _clrMouseOver;

                using (Brush brs = new SolidBrush(clr)) g.FillPath(brs, path);

                using (LinearGradientBrush lgb = new LinearGradientBrush(_downArrow, Color.FromArgb(128, Color.White), Color.Transparent, 70))
                    g.FillPath(lgb, path);
                PaintHelper.DrawBorder(g, _clrMouseOver.GetColor(18, 18, 18), path, 1);
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLines(_downArrowPoints);
                var clr = Color.Black;
                // The glyph turns silver when there is nothing to scroll, as for the up arrow.
                if (_maxScroll.Equals(0)) clr = Color.Silver;

                using (Brush brs = new SolidBrush(clr))
                    g.FillPath(brs, path);

            }
        }

        private void DrawMidBar(Graphics g)
        {
            // The thumb is drawn only when there is something to scroll and it has a size; a short
            // control leaves it zero-high.
            if (_maxScroll > 0 && _moveBar.Width > 0 && _moveBar.Height > 0)
            {
                using (GraphicsPath path = PaintHelper.CreateRoundPath(_moveBar, Radius / 2f, RoundStyle.All, true))
                {
                    Color clr = _clrStyle;
                    if (_clickMid) clr = _clrMouseDown;
                    else if (_hoverMid) clr = _clrMouseOver;

                    using (Brush brs = new SolidBrush(clr)) g.FillPath(brs, path);

                    // Angle 0 runs the gloss left to right, unlike the arrows' 70.
                    using (LinearGradientBrush lgb = new LinearGradientBrush(_moveBar, Color.FromArgb(128, Color.White), Color.Transparent, 0f))
                        g.FillPath(lgb, path);
                    PaintHelper.DrawBorder(g, _clrMouseOver.GetColor(18, 18, 18), path, 1);
                }
            }
        }

        /// <summary>
        /// X and Y are rounded down and width and height up: (1, 14.5, 14, 68.2) becomes (1, 14,
        /// 14, 69).
        /// </summary>
        private static Rectangle ConvertRect(RectangleF rf)
        { return new Rectangle((int)Math.Floor(rf.X), (int)Math.Floor(rf.Y), (int)Math.Ceiling(rf.Width), (int)Math.Ceiling(rf.Height)); }

        #endregion
    }
}
