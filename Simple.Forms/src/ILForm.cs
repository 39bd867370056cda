/*
 * A borderless Windows Forms window that paints its own background, caption, border, icon and
 * minimize, maximize and close boxes through a swappable ILFormRenderer; the file also holds a
 * fixed-size drop-down panel. WndProc takes over the non-client messages: frame sizing and
 * painting are not passed on, hit tests are answered from client coordinates to give resize grips,
 * a system-menu icon and a draggable caption, and left presses on blank client area become caption
 * presses. Mouse events go to a lazily created ControlBoxManager, which owns the box rectangles
 * and states that OnPaint and the hit test read. Most appearance properties store into the
 * ILFormProfessionalRenderer kept in _srcRender and repaint, while shape changes rebuild the
 * window Region from the renderer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// 表示应用程序窗体的类。
    /// </summary>
    public class ILForm : Form
    {
        #region fields
        /// <summary>
        /// Cache for MainWindow, shared by all instances; it stays null until a lookup finds a Form
        /// for the process main window handle.
        /// </summary>
        private static Form s_mainWin = null;
        /// <summary>
        /// Whether the window is drawn as active; set by WmNcActive and passed to the caption,
        /// border and control box drawing on every paint.
        /// </summary>
        private bool _active = false;

        /// <summary>
        /// Key under which RendererChangled handlers are stored in the Events list; only its
        /// reference identity matters.
        /// </summary>
        private static readonly object EventRendererChanged = new object();
        /// <summary>
        /// Only stored and returned by CaptionMargin in this class; setting it does not repaint.
        /// </summary>
        private Padding _captionMargin = Padding.Empty;
        private FormAutoStyle _autoStyle = FormAutoStyle.None;

        /// <summary>
        /// The BorderWidth setter keeps this at 1 or more, and CaptionHeight is kept at least this
        /// large.
        /// </summary>
        private int _borderWidth = 3;
        private bool _canResize = true;
        private Font _captionFont = SystemFonts.CaptionFont;
        private int _captionHeight = 24;
        /// <summary>
        /// The three box sizes, the box offset and the gap all feed the smallest track width
        /// computed in WmGetMinMaxInfo.
        /// </summary>
        private Size _closeBoxSize = new Size(32, 18);
        private Point _controlBoxOffset = new Point(6, 0);

        /// <summary>
        /// Created on first use by the ControlBoxManager property and disposed in Dispose.
        /// </summary>
        private ControlBoxManager _controlBoxManager;

        /// <summary>
        /// Starts at -1, a value the ControlBoxSpace setter never stores itself, since it raises
        /// negatives to 0.
        /// </summary>
        private int _controlBoxSpace = -1;
        private Size _maximizeBoxSize = new Size(32, 18);
        private Size _minimizeBoxSize = new Size(32, 18);

        /// <summary>
        /// True only while the base handler processes WM_WINDOWPOSCHANGED; CreateParams then drops
        /// the system menu, size box and frame edge styles.
        /// </summary>
        private bool _inPosChanged;
        /// <summary>
        /// The Radius setter keeps this at 4 or more.
        /// </summary>
        private int _radius = 8;
        private RoundStyle _roundStyle = RoundStyle.All;
        /// <summary>
        /// When true, a background image decides the color table; see SetImageBackground,
        /// OnBackColorChanged and AutoBackColor.
        /// </summary>
        private bool _autoBackColor = true;
        /// <summary>
        /// Read by WndProc on each left button press.
        /// </summary>
        private bool _formDragMove = true;
        private bool _showCaptionText = true;
        #endregion fields

        #region extends node

        /// <summary>
        /// Explicit icon bitmap; while it is null, IconImage builds a new bitmap from the current
        /// Icon on every read.
        /// </summary>
        private Bitmap _iconImage = null;

        private Point _pos = Point.Empty;

        /// <summary>
        /// The padding the user asked for, without the border and caption space that the Padding
        /// setter adds into base.Padding.
        /// </summary>
        private Padding _padding;

        /// <summary>
        /// Added to the left and top of the icon rectangle in IconWidth and IconRect.
        /// </summary>
        private Padding _icoMargin = new Padding(0, 2, 0, 0);
        /// <summary>
        /// Requested icon size; the icon rectangle uses the larger of this and the system small
        /// icon width.
        /// </summary>
        private int _icoWidth = SystemInformation.SmallIconSize.Width;

        #endregion extends node

        public Padding CaptionMargin
        {
            get { return _captionMargin; }
            // No repaint or layout follows a change.
            set { _captionMargin = value; }
        }

        /// <summary>
        /// 获取应用程序的主窗口。
        /// </summary>
        public static Form MainWindow
        {
            get
            {
                // A null result is not cached, so the lookup repeats on each read until it yields
                // a Form; FromHandle gives null when no control owns the handle, and the as cast
                // gives null for a control that is not a Form.
                if (s_mainWin == null)
                {
                    s_mainWin = FromHandle(Process.GetCurrentProcess()
                            .MainWindowHandle) as Form;
                }

                return s_mainWin;
            }
        }

        /// <summary>
        /// 获取或设置窗口自动套用样式的来源。
        /// </summary>
        [DefaultValue(0), Category("外观")]
        public FormAutoStyle AutoStyle
        {
            get { return _autoStyle; }
            set
            {
                // Reapplies the style only when the value changes; OnLoad applies it once more.
                if (_autoStyle != value)
                {
                    _autoStyle = value;
                    this.AutoSetStyle();
                }
            }
        }

        /// <summary>
        /// 根据 <see cref="AutoStyle"/> 套用样式。
        /// </summary>
        private void AutoSetStyle()
        {
            // None, or any value without a case, leaves the current renderer untouched.
            switch (_autoStyle)
            {
                case FormAutoStyle.FromParent:
                    ILForm owner = this.Owner as ILForm;
                    // When the owner is not an ILForm, its top-level control is tried, which
                    // reaches an ILForm that contains the owner form.
                    if (owner == null)
                    {
                        Control ownerControl = this.Owner;
                        if (ownerControl != null && ownerControl.TopLevelControl != null)
                            owner = ownerControl.TopLevelControl as ILForm;
                    }
                    if (owner != null)
                    {
                        this.CopyStyle(owner);
                    }
                    break;
                case FormAutoStyle.FromMainWindow:
                    ILForm main = MainWindow as ILForm;
                    if (main != null)
                    {
                        this.CopyStyle(main);
                    }
                    break;
            }
        }

        private void CopyStyle(ILForm from)
        {
            // The same renderer object is assigned, so both forms then share its palette and
            // background settings; the Renderer setter reinitialises this form and repaints it.
            this.Renderer = from.Renderer;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Owner can be assigned after the AutoStyle setter has run, so the style is applied
            // again once the form loads.
            this.AutoSetStyle();
        }

        #region controls

        private ILFormRenderer _renderer;

        /// <summary>
        /// Same object as _renderer when that is an ILFormProfessionalRenderer, otherwise null; the
        /// background, palette, transparency and feathering properties go through it.
        /// </summary>
        private ILFormProfessionalRenderer _srcRender;

        /// <summary>
        /// Created in Init, disposed in Dispose and handed to the assembly through the ToolTip
        /// property.
        /// </summary>
        private ToolTip _toolTip;

        #endregion controls

        /// <summary>
        /// 初始化 <see cref="ILForm"/> 类的一个新实例。
        /// </summary>
        public ILForm()
        {
            // SetStyles runs first; Init then reads Renderer, which creates the default renderer
            // that every _srcRender-based property depends on.
            this.SetStyles();
            this.Init();
        }

        /// <summary>
        /// 背景上的图片。
        /// </summary>
        public override Image BackgroundImage
        {
            // The image is kept in the renderer; base.BackgroundImage is never set here.
            get { return _srcRender.FormBackgroundImage; }
            set
            {
                this.SetImageBackground(value);
            }
        }

        [Category("外观"), Description("选择背景图边缘羽化方向。")]
        public FeatheredStyle FeatheredBackgroundImage
        {
            get { return _srcRender.BackgroundImageTransition; }
            set
            {
                // Stored in the renderer and repainted at once.
                _srcRender.BackgroundImageTransition = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 设置背景图片。
        /// </summary>
        /// <param name="bmp">背景图片。</param>
        public void SetImageBackground(Image bmp)
        {
            // With AutoBackColor on, the palette is rebuilt from a color that PaintHelper derives
            // from the image, which is passed through an as Bitmap cast.
            if (_autoBackColor)
                ColorTable =
                    new ILFormColorTable(Drawing.PaintHelper.GetImageColor(bmp as Bitmap));
            // The image is stored after the palette, so the one Invalidate paints both together.
            _srcRender.FormBackgroundImage = bmp;
            this.Invalidate();
        }

        #region gary

        /// <summary>
        /// Forwarded through _renderer cast to ILFormProfessionalRenderer; the DefaultValue
        /// attribute is designer metadata only and sets nothing.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        public Color BackGrayColor
        {
            get
            {
                return (_renderer as ILFormProfessionalRenderer).BackGrayColor;
            }
            set
            {
                (_renderer as ILFormProfessionalRenderer).BackGrayColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// A byte, so the value ranges from 0 to 255; stored in the renderer and repainted.
        /// </summary>
        [DefaultValue(70)]
        public byte BackGrayAlpha
        {
            get
            {
                return (_renderer as ILFormProfessionalRenderer).BackGrayAlpha;
            }
            set
            {
                (_renderer as ILFormProfessionalRenderer).BackGrayAlpha = value;
                this.Invalidate();
            }
        }

        #endregion

        [Category("窗口样式")]
        public Bitmap IconImage
        {
            get
            {
                // Without an explicit bitmap, a new bitmap is made from the Icon handle on every
                // read.
                return _iconImage ?? Bitmap.FromHicon(this.Icon.Handle);
            }
            set
            {
                // Setting null clears the stored bitmap but leaves the current Icon in place.
                _iconImage = value;
                if (_iconImage != null)
                {
                    // The Icon is rebuilt from an HICON made from the bitmap.
                    this.Icon = Icon.FromHandle(_iconImage.GetHicon());
                }
            }
        }
        /// <summary>
        /// 释放窗口所占用的所有资源。
        /// </summary>
        /// <param name="disposing">指定是否手动释放资源。</param>
        protected override void Dispose(bool disposing)
        {
            // The base form is disposed first; the box manager is then disposed and cleared, the
            // renderer references are dropped and the tooltip is disposed.
            base.Dispose(disposing);
            if (disposing)
            {
                if (_controlBoxManager != null)
                {
                    _controlBoxManager.Dispose();
                    _controlBoxManager = null;
                }
                this._renderer = null;
                this._srcRender = null;
                _toolTip.Dispose();
            }
        }

        /// <summary>
        /// 初始化窗口。
        /// </summary>
        private void Init()
        {
            this._toolTip = new ToolTip();
            // The system frame is removed because the renderer draws the caption and border; the
            // FormBorderStyle property stores None whatever is assigned.
            this.FormBorderStyle = FormBorderStyle.None;

            // Reading Renderer creates the default ILFormProfessionalRenderer on first use and
            // fills _srcRender with the same object.
            this.Renderer.InitDcForm(this);

            // Reserves the border width on the sides and bottom and the caption height on top, 3,
            // 24, 3, 3 with the defaults, so docked children stay clear of the drawn frame.
            base.Padding = this.DefaultPadding;
        }

        /// <summary>
        /// 当控件被创建时发生。
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The window shape is set once the handle exists and set again on each resize.
            this.SetReion();
        }

        /// <summary>
        /// 在鼠标按下时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.Windows.Forms.MouseEventArgs"/>。</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Box hit testing and press state belong to ControlBoxManager, which gets client
            // coordinates and the kind of mouse operation.
            this.ControlBoxManager.ProcessMouseOperate(e.Location, MouseOperate.Down);
        }

        /// <summary>
        /// 在鼠标指针滞留在窗口上时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.EventArgs"/>。</param>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            // Hover carries no location, so the cursor's screen position is converted to client
            // coordinates.
            this.ControlBoxManager.ProcessMouseOperate(this.PointToClient(MousePosition), MouseOperate.Hover);
        }

        /// <summary>
        /// 在鼠标指针离开窗口时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.EventArgs"/>。</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Leave passes Point.Empty because the cursor is no longer over the form.
            this.ControlBoxManager.ProcessMouseOperate(Point.Empty, MouseOperate.Leave);
        }

        /// <summary>
        /// 在鼠标移动时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.Windows.Forms.MouseEventArgs"/>。</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            this.ControlBoxManager.ProcessMouseOperate(e.Location, MouseOperate.Move);
        }

        /// <summary>
        /// 在鼠标弹起时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.Windows.Forms.MouseEventArgs"/>。</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this.ControlBoxManager.ProcessMouseOperate(e.Location, MouseOperate.Up);
        }

        /// <summary>
        /// 在绘制事件发生时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="System.Windows.Forms.PaintEventArgs"/>。</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle formRectangle = this.ClientRectangle;
            ILFormRenderer renderer = this.Renderer;

            // Layers go back to front: background over the whole client rectangle, then the
            // caption strip, then the border, then each box; the active flag picks the active or
            // inactive look.
            renderer.DrawDcFormBackground(
                new ILFormBackgroundRenderEventArgs(this, g, formRectangle));

            renderer.DrawDcFormCaption(
                new ILFormCaptionRenderEventArgs(this, g, this.CaptionRect, _active));
            renderer.DrawDcFormBorder(
                new ILFormBorderRenderEventArgs(this, g, formRectangle, _active));

            // Each box is drawn only when the manager reports it visible, at the rectangle and
            // with the state it reports.
            if (this.ControlBoxManager.CloseBoxVisibale)
            {
                renderer.DrawDcFormControlBox
                    (new ILFormControlBoxRenderEventArgs(this, g,
                                                         this.ControlBoxManager.CloseBoxRect, _active, ControlBoxStyle.Close,
                                                         this.ControlBoxManager.CloseBoxState));
            }
            if (this.ControlBoxManager.MaximizeBoxVisibale)
            {
                renderer.DrawDcFormControlBox
                    (new ILFormControlBoxRenderEventArgs(this, g,
                                                         this.ControlBoxManager.MaximizeBoxRect, _active,
                                                         ControlBoxStyle.Maximize,
                                                         this.ControlBoxManager.MaximizeBoxState));
            }
            if (this.ControlBoxManager.MinimizeBoxVisibale)
            {
                renderer.DrawDcFormControlBox
                    (new ILFormControlBoxRenderEventArgs(this, g,
                                                         this.ControlBoxManager.MinimizeBoxRect, _active,
                                                         ControlBoxStyle.Minimize,
                                                         this.ControlBoxManager.MinimizeBoxState));
            }
        }

        public event EventHandler RendererChangled
        {
            // Handlers live in the shared Events list under EventRendererChanged instead of a
            // delegate field.
            add { this.Events.AddHandler(EventRendererChanged, value); }
            remove { this.Events.RemoveHandler(EventRendererChanged, value); }
        }

        protected virtual void OnRendererChanged(EventArgs e)
        {
            // The new renderer initialises the form first, then handlers run, then the whole form
            // is repainted.
            this.Renderer.InitDcForm(this);

            EventHandler renderChanged
                = this.Events[EventRendererChanged] as EventHandler;

            if (renderChanged != null)
            {
                renderChanged(this, e);
            }
            this.Invalidate();
        }

        /// <summary>
        /// 当窗体的大小被改变时发生。
        /// </summary>
        /// <param name="e">一个包含事件数据的 <see cref="T:System.EventArgs"/>。</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The region depends on the size, so it is rebuilt after the base handler has run.
            this.SetReion();
        }

        /// <summary>
        /// 设置窗口区域。
        /// </summary>
        private void SetReion()
        {
            if (this.Region != null)
            {
                // The old region is disposed before the one from CreateRegion is assigned.
                this.Region.Dispose();
            }
            this.Region = this.Renderer.CreateRegion(this);
        }

        /// <summary>
        /// 设置窗口样式。
        /// </summary>
        private void SetStyles()
        {
            // User painting with double buffering, all painting in WM_PAINT and a full repaint on
            // resize, so the custom frame is redrawn whole whenever the size changes.
            this.SetStyle(ControlStyles.UserPaint
                          | ControlStyles.ResizeRedraw
                          | ControlStyles.AllPaintingInWmPaint
                          | ControlStyles.OptimizedDoubleBuffer, true);

            // Applies the changed style bits to the window.
            this.UpdateStyles();
        }

        /// <summary>
        /// 处理获取最大化或最小化信息消息。
        /// </summary>
        /// <param name="m">接收到的窗口信息。</param>
        private void WmGetMinMaxInfo(ref Message m)
        {
            // Windows passes a MINMAXINFO pointer in LParam; it is copied into a managed struct,
            // edited, and written back with StructureToPtr, which is what the system then reads.
            NativeMethods.MINMAXINFO minMaxInfo = (NativeMethods.MINMAXINFO)
                Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.MINMAXINFO));

            if (this.MaximumSize != Size.Empty)
            {
                minMaxInfo.maxTrackSize = this.MaximumSize;
            }
            else
            {
                // Without MaximumSize, the maximized position moves left by the border width, and
                // the track limit is the working area widened by two border widths and heightened
                // by one; a 1920x1040 area at 0,0 with BorderWidth 3 gives position -3,0 and a
                // limit of 1926x1043.
                Rectangle screen = Screen.GetWorkingArea(this);
                minMaxInfo.maxPosition = new Point(screen.X - this.BorderWidth, screen.Y);
                minMaxInfo.maxTrackSize = new Size(screen.Width + this.BorderWidth * 2, screen.Height + this.BorderWidth);
            }

            if (this.MinimumSize != Size.Empty)
            {
                minMaxInfo.minTrackSize = this.MinimumSize;
            }
            else
            {
                // Without MinimumSize, the smallest width fits the three boxes, their offset, two
                // gaps, the small icon, both borders and 3 more pixels, and the height is the
                // caption; with 32-wide boxes, offset 6 and border 3 that is 96 + 6 + 6 + 3 = 111
                // plus twice ControlBoxSpace and the icon width.
                minMaxInfo.minTrackSize = new Size(
                        this.CloseBoxSize.Width + this.MinimizeBoxSize.Width
                        + this.MaximizeBoxSize.Width
                        + this.ControlBoxOffset.X
                        + this.ControlBoxSpace * 2
                        + SystemInformation.SmallIconSize.Width
                        + this.BorderWidth * 2 + 3,
                        this.CaptionHeight);
            }
            Marshal.StructureToPtr(minMaxInfo, m.LParam, false);
        }

        /// <summary>
        /// 处理非客户区激活消息。
        /// </summary>
        /// <param name="m">接收到的窗口信息。</param>
        private void WmNcActive(ref Message m)
        {
            // A WM_SYSCOMMAND forwarded from WndProc always counts as active; for WM_NCACTIVATE, a
            // WParam equal to WA_ACTIVE means active and anything else inactive.
            if (m.Msg == NativeMethods.WM_SYSCOMMAND)
                _active = true;
            else if (m.WParam.ToInt32() == NativeMethods.WA_ACTIVE)
            {
                _active = true;
            }
            else
            {
                _active = false;
            }

            m.Result = NativeMethods.TRUE;//关掉父窗体非客户区口响应
            // Repaints so the caption, border and boxes switch between the active and inactive
            // look.
            this.Invalidate();
        }

        /// <summary>
        /// 处理非客户区点击测试消息。
        /// </summary>
        /// <param name="m">接收到的窗口信息。</param>
        private void WmNcHitTest(ref Message m)
        {
            // LParam packs the cursor's screen X and Y in its low and high words; they are
            // converted to client coordinates before any test.
            int pos = m.LParam.ToInt32();
            Point point = new Point(NativeMethods.LOWORD(pos), NativeMethods.HIWORD(pos));
            point = this.PointToClient(point);

            // The icon area is tested first and answers HTSYSMENU, so it wins over the resize
            // corners and the caption.
            if (IconRect.Contains(point))
            {
                m.Result = new IntPtr(NativeMethods.HTSYSMENU);
            }
            else
            {
            if (_canResize)
            {
                // Corners are tested before edges: a 5-pixel zone at each corner, then a 3-pixel
                // band along each side. With Width 400, a point at 398,2 meets X > 395 and Y < 5
                // and gets HTTOPRIGHT before the top edge test is reached.
                if (point.X < 5 && point.Y < 5)
                {
                    m.Result = new IntPtr(NativeMethods.HTTOPLEFT);
                    return;
                }
                else if (point.X > this.Width - 5 && point.Y < 5)
                {
                    m.Result = new IntPtr(NativeMethods.HTTOPRIGHT);
                    return;
                }
                else if (point.X < 5 && point.Y > this.Height - 5)
                {
                    m.Result = new IntPtr(NativeMethods.HTBOTTOMLEFT);
                    return;
                }
                else if (point.X > this.Width - 5 &&
                         point.Y > this.Height - 5)
                {
                    m.Result = new IntPtr(NativeMethods.HTBOTTOMRIGHT);
                    return;
                }
                else if (point.Y < 3)
                {
                    m.Result = new IntPtr(NativeMethods.HTTOP);
                    return;
                }
                else if (point.Y > this.Height - 3)
                {
                    m.Result = new IntPtr(NativeMethods.HTBOTTOM);
                    return;
                }
                else if (point.X < 3)
                {
                    m.Result = new IntPtr(NativeMethods.HTLEFT);
                    return;
                }
                else if (point.X > this.Width - 3)
                {
                    m.Result = new IntPtr(NativeMethods.HTRIGHT);
                    return;
                }
            }

            // A point within the caption height but outside all three box rectangles answers
            // HTCAPTION, so the system drags the window; the boxes and the rest of the form get
            // HTCLIENT and reach the mouse handlers.
            if (point.Y < this.CaptionHeight
                && !this.ControlBoxManager.CloseBoxRect.Contains(point)
                && !this.ControlBoxManager.MaximizeBoxRect.Contains(point)
                && !this.ControlBoxManager.MinimizeBoxRect.Contains(point))
            {
                m.Result = new IntPtr(NativeMethods.HTCAPTION);
            }
            else
            {
                m.Result = new IntPtr(NativeMethods.HTCLIENT);
            }
            }
        }


        /// <summary>
        /// 处理窗口消息。
        /// </summary>
        /// <param name="m">接收到的窗口信息。</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Neither message reaches the base handler, so no default non-client frame is
                // sized or painted and the renderer's drawing covers the whole window.
                case NativeMethods.WM_NCCALCSIZE:
                case NativeMethods.WM_NCPAINT:
                    break;
                case NativeMethods.WM_NCHITTEST:    //鼠标在非客户区移动的消息
                    this.WmNcHitTest(ref m);
                    break;
                case NativeMethods.WM_NCACTIVATE:
                    this.WmNcActive(ref m);
                    break;
                case NativeMethods.WM_WINDOWPOSCHANGED:
                    // The flag is set only for the duration of the base call, so a CreateParams
                    // read during it gets the reduced style.
                    this._inPosChanged = true;
                    base.WndProc(ref m);
                    this._inPosChanged = false;
                    break;
                case NativeMethods.WM_GETMINMAXINFO:
                    // Handled entirely here; the base handler never sees this message.
                    this.WmGetMinMaxInfo(ref m);
                    break;
                case NativeMethods.WM_LBUTTONDOWN:
                    // A left press in the client area outside the boxes is rewritten as a
                    // non-client caption press, so the form can be dragged from any blank spot.
                    // This happens only when FormDragMove is true.
                    Point p = this.PointToClient(MousePosition);
                    if (this.FormDragMove && !this.ControlBoxManager.MaximizeBoxRect.Contains(p)
                        && !this.ControlBoxManager.MinimizeBoxRect.Contains(p)
                        && !this.ControlBoxManager.CloseBoxRect.Contains(p))
                    {
                        // LParam is cleared and WParam set to HTCAPTION, giving the message the
                        // shape of a non-client caption press.
                        m.Msg = NativeMethods.WM_NCLBUTTONDOWN;
                        m.LParam = IntPtr.Zero;
                        m.WParam = new IntPtr(NativeMethods.HTCAPTION);
                    }
                    // The base handler gets the rewritten message, or the original one when the
                    // press is on a box or dragging is off.
                    base.WndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }

            // Checked after the switch: a restore or maximize system command, already handled by
            // the base, then also marks the form active, sets the message result and repaints.
            if (m.Msg == NativeMethods.WM_SYSCOMMAND && (m.WParam.ToInt32() == NativeMethods.SC_RESTORE || m.WParam.ToInt32() == NativeMethods.SC_MAXIMIZE))
            {
                WmNcActive(ref m);
            }
        }
        #region event

        public event FormClosingEventHandler PreviewClose;

        #endregion

        /// <summary>
        /// 关闭前自定义事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewClose(CancelEventArgs e)
        {

        }

        /// <summary>
        /// Lets other types in the assembly run the protected OnPreviewClose hook; an override can
        /// set Cancel on the args for the caller to read.
        /// </summary>
        internal void AnnouncePreviewClose(CancelEventArgs e)
        {
            this.OnPreviewClose(e);
        }

        #region properties

        [Category("行为"), Description("可以拖动空白处移动窗体。"), DefaultValue(true)]
        public bool FormDragMove
        {
            get
            {
                return _formDragMove;
            }
            set
            {
                // Takes effect on the next left press, as WndProc reads it each time.
                _formDragMove = value;
            }
        }

        /// <summary>
        /// 获取或设置边框宽度
        /// </summary>
        [Category("窗口样式"), Description("控制窗体边框显示宽度。"), DefaultValue(3)]
        public int BorderWidth
        {
            get { return this._borderWidth; }
            set
            {
                if (this._borderWidth != value)
                {
                    // Values below 1 become 1, e.g. 0 or -5 store 1; nothing is repainted here.
                    this._borderWidth = value < 1 ? 1 : value;
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指示窗口是否可以被鼠标拖动改变大小。
        /// </summary>
        [Category("行为"), Description("是否允许窗体被鼠标拖动改变大小。"), DefaultValue(true)]
        public bool CanResize
        {
            get { return this._canResize; }
            set
            {
                // Read by WmNcHitTest; when false, no resize edges or corners are reported, though
                // CreateParams still adds WS_SIZEBOX.
                this._canResize = value;
            }
        }

        /// <summary>
        /// 获取或设置窗口标题栏字体。
        /// </summary>
        [Category("窗口样式"), Description("标题栏字体。"), DefaultValue(typeof(Font), "微软雅黑")]
        public Font CaptionFont
        {
            get { return _captionFont; }
            set
            {
                // Null restores the system caption font.
                if (value == null)
                {
                    _captionFont = SystemFonts.CaptionFont;
                }
                else
                {
                    _captionFont = value;
                }

                // Only the caption strip is repainted.
                this.Invalidate(this.CaptionRect);
            }
        }

        /// <summary>
        /// 获取或设置窗口标题栏高度。
        /// </summary>
        [Category("窗口样式"), Description("标题栏区域高度。"), DefaultValue(24)]
        public int CaptionHeight
        {
            get
            {
                return this._captionHeight;
            }
            set
            {
                if (this._captionHeight != value)
                {
                    // Clamped to at least the current border width, e.g. 2 with a border of 3
                    // stores 3.
                    this._captionHeight = value < this._borderWidth
                        ? this._borderWidth : value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取标题栏的区域。
        /// </summary>
        internal Rectangle CaptionRect
        {
            get
            {

                // A full-width strip from the top edge, CaptionHeight tall, so it includes the top
                // border.
                return new Rectangle(0, 0,
                    this.Width, this.CaptionHeight);
            }
        }

        /// <summary>
        /// 获取或设置关闭按钮大小。
        /// </summary>
        [Category("窗口样式"), Description("窗体关闭按钮大小。"), DefaultValue(typeof(Size), "32, 18")]
        public Size CloseBoxSize
        {
            get { return this._closeBoxSize; }
            set
            {
                if (this._closeBoxSize != value)
                {
                    this._closeBoxSize = value;
                    // A new size only repaints; the box rectangles come from ControlBoxManager.
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取窗口操作按钮管理类。
        /// </summary>
        internal ControlBoxManager ControlBoxManager
        {
            get
            {
                if (this._controlBoxManager == null)
                {
                    // Created on first use, including from the mouse handlers and WndProc.
                    this._controlBoxManager = new ControlBoxManager(this);
                }
                return this._controlBoxManager;
            }
        }

        /// <summary>
        /// 获取或设置窗口操作按钮相对于窗口边缘的偏移量。
        /// </summary>
        [Category("窗口样式"), Description("窗体操作按钮（如：最小化、最大化、关闭）基于窗体右上角的偏移量。"), DefaultValue(typeof(Point), "6, 0")]
        public Point ControlBoxOffset
        {
            get { return this._controlBoxOffset; }
            set
            {
                if (this._controlBoxOffset != value)
                {
                    this._controlBoxOffset = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取或设置窗口操作按钮之间的间隔距离。
        /// </summary>
        [Category("窗口样式"), Description("窗体操作按钮（如：最小化、最大化、关闭）之间的显示间隔距离。"), DefaultValue(-1)]
        public int ControlBoxSpace
        {
            get { return this._controlBoxSpace; }
            set
            {
                if (this._controlBoxSpace != value)
                {
                    // Negative values become 0.
                    this._controlBoxSpace = value < 0 ? 0 : value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// 获取创建窗口的参数。
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The extra styles apply only at run time; designer instances keep the base
                // styles.
                if (!this.DesignMode)
                {
                    // WS_SIZEBOX is added even though FormBorderStyle is None, giving the window a
                    // sizable style while WmNcHitTest supplies the grips.
                    cp.Style |= NativeMethods.WS_SIZEBOX;   //可改变大小的窗口
                    if (this.ControlBox)
                    {
                        cp.Style |= NativeMethods.WS_SYSMENU;   //系统菜单
                    }
                    if (this.MinimizeBox)
                    {
                        cp.Style |= NativeMethods.WS_MINIMIZEBOX;   //最小化按钮
                    }
                    // The maximize style is only ever removed here and the minimize style only
                    // ever added.
                    if (!this.MaximizeBox)
                    {
                        cp.Style &= ~NativeMethods.WS_MAXIMIZEBOX;  //最大化按钮
                    }
                    if (this._inPosChanged)
                    {

                        // While WM_WINDOWPOSCHANGED is being handled, the system menu and size box
                        // are dropped and the modal frame and raised edge extended styles cleared.
                        cp.Style &= ~(NativeMethods.WS_SYSMENU | NativeMethods.WS_SIZEBOX);
                        cp.ExStyle &= ~(NativeMethods.WS_EX_DLGMODALFRAME | NativeMethods.WS_EX_WINDOWEDGE);

                    }
                }
                return cp;
            }
        }

        /// <summary>
        /// 获取默认Padding。
        /// </summary>
        protected override Padding DefaultPadding
        {
            // Same frame space that Init puts into base.Padding: border widths on the sides and
            // bottom, caption height on top.
            get { return new Padding(this.BorderWidth, this.CaptionHeight, this.BorderWidth, this.BorderWidth); }
        }

        /// <summary>
        /// 获取或设置窗口形状。
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public FormBorderStyle FormBorderStyle
        {
            get { return base.FormBorderStyle; }
            // Any assigned value is ignored and None is stored; the property is hidden from the
            // designer and from serialization.
            set { base.FormBorderStyle = FormBorderStyle.None; }
        }

        [Category("外观")]
        public Padding IconMargin
        {
            get { return this._icoMargin; }
            set
            {
                // Re-running the IconWidth setter rebuilds the cached icon rectangle with the new
                // margin.
                this._icoMargin = value;
                this.IconWidth = this._icoWidth;
            }
        }

        [Category("外观")]
        public int IconWidth
        {
            get { return this._icoWidth; }
            set
            {
                this._icoWidth = value;
                // The icon box is a square of side s, the larger of the system small icon width
                // and IconWidth. When s does not fit below the top border within the caption, the
                // top is shifted up by half the shortfall: caption 24, border 3, s 32 and top
                // margin 2 give y = 3 + (21 - 32) / 2 + 2 = 3 - 5 + 2 = 0. Otherwise it sits at
                // border plus margin. With no icon shown, the cache is emptied for IconRect to
                // refill.
                if (this.ShowIcon && this.Icon != null)
                {
                    int s = Math.Max(SystemInformation.SmallIconSize.Width, this.IconWidth);
                    if (this.CaptionHeight - this.BorderWidth < s)
                        this._icoRect = new Rectangle(
                            this.BorderWidth + this._icoMargin.Left,
                            this.BorderWidth + (this.CaptionHeight - this.BorderWidth - s) / 2 + this._icoMargin.Top,
                            s, s);
                    else
                        this._icoRect = new Rectangle(
                            this.BorderWidth + this._icoMargin.Left,
                            this.BorderWidth + this._icoMargin.Top,
                            s, s);
                }
                else this._icoRect = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Starts non-empty at 3,3 with the small icon size, so IconRect returns this initial box
        /// until IconWidth or IconMargin is set; after that an empty value means the box must be
        /// recomputed.
        /// </summary>
        Rectangle _icoRect = new Rectangle(3, 3, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Width);
        /// <summary>
        /// 获取左上标示的矩形区域。
        /// </summary>
        internal Rectangle IconRect
        {
            get
            {
                // A hidden icon gives an empty rectangle, so WmNcHitTest never answers HTSYSMENU
                // for it.
                if (this.ShowIcon)
                {
                    // Only an empty cache is recomputed, by the same rule as the IconWidth setter;
                    // with no Icon it stays empty.
                    if (this._icoRect.IsEmpty)
                    {
                        if (this.Icon != null)
                        {
                            int s = Math.Max(SystemInformation.SmallIconSize.Width, this.IconWidth);
                            if (this.CaptionHeight - this.BorderWidth < s)
                                this._icoRect = new Rectangle(
                                    this.BorderWidth + this._icoMargin.Left,
                                    this.BorderWidth + (this.CaptionHeight - this.BorderWidth - s) / 2 + this._icoMargin.Top,
                                    s, s);
                            else
                                this._icoRect = new Rectangle(
                                    this.BorderWidth + this._icoMargin.Left,
                                    this.BorderWidth + this._icoMargin.Top,
                                    s, s);
                        }
                    }
                    return this._icoRect;
                }
                else return Rectangle.Empty;
            }
        }
        /// <summary>
        /// 获取或设置最大化按钮大小。
        /// </summary>
        [Category("窗口样式"), Description("窗体最大化按钮大小。"), DefaultValue(typeof(Size), "32, 18")]
        public Size MaximizeBoxSize
        {
            get { return this._maximizeBoxSize; }
            set
            {
                if (this._maximizeBoxSize != value)
                {
                    this._maximizeBoxSize = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取或设置最小化按钮大小。
        /// </summary>
        [Category("窗口样式"), Description("窗体最小化按钮大小。"), DefaultValue(typeof(Size), "32, 18")]
        public Size MinimizeBoxSize
        {
            get { return this._minimizeBoxSize; }
            set
            {
                if (this._minimizeBoxSize != value)
                {
                    this._minimizeBoxSize = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取或设置四周间距。
        /// </summary>
        [DefaultValue(typeof(Padding), "0")]//设置缩放编辑器的值
        public new Padding Padding
        {
            // Returns only the user part; base.Padding also holds the frame space.
            get { return _padding; }
            set
            {
                _padding = value;
                // The frame is added on each side: BorderWidth 3, CaptionHeight 24 and a padding
                // of 5 all round give a base padding of 8, 29, 8, 8.
                base.Padding = new Padding(this.BorderWidth + _padding.Left, this.CaptionHeight + _padding.Top, BorderWidth + _padding.Right, this.BorderWidth + _padding.Bottom);
            }
        }

        /// <summary>
        /// 获取或设置窗口圆角弧度。
        /// </summary>
        [Category("窗口样式"), Description("窗体圆角弧度。"), DefaultValue(8)]
        public int Radius
        {
            get { return this._radius; }
            set
            {
                if (this._radius != value)
                {
                    // Values below 4 become 4; the region is rebuilt because the corner shape
                    // changes.
                    this._radius = value < 4 ? 4 : value;
                    this.SetReion();
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// 获取或设置窗口如何绘制。
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILFormRenderer Renderer
        {
            get
            {
                if (this._renderer == null)
                {
                    // The first read creates a professional renderer and stores it in both fields.
                    this._renderer = this._srcRender = new ILFormProfessionalRenderer();
                }
                return this._renderer;
            }
            set
            {
                this._renderer = value;
                // The as cast leaves _srcRender null when the new renderer is not an
                // ILFormProfessionalRenderer.
                this._srcRender = value as ILFormProfessionalRenderer;

                // Raised on every assignment, even when the same renderer is assigned again.
                this.OnRendererChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取或设置窗体圆角样式。
        /// </summary>
        [Category("窗口样式"), Description("窗体圆角样式。"), DefaultValue(typeof(RoundStyle), "1")]
        public RoundStyle RoundStyle
        {
            get { return this._roundStyle; }
            set
            {
                if (this._roundStyle != value)
                {
                    this._roundStyle = value;
                    // The region depends on the corner style, so it is rebuilt.
                    this.SetReion();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取或设置窗体的标题栏文本。
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Repaints the caption strip plus one pixel below it.
                this.Invalidate(new Rectangle(0, 0, this.Width, this.CaptionHeight + 1));
            }
        }

        internal ToolTip ToolTip
        {
            // Created in Init, so it is available from construction onwards.
            get { return this._toolTip; }
        }

        /// <summary>
        /// 窗口的配色。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ILFormColorTable ColorTable
        {
            get
            {
                // The palette lives in the professional renderer; setting it replaces the palette
                // and repaints the whole form.
                return _srcRender.ColorTable;
            }
            set
            {
                _srcRender.ColorTable = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 标题栏背景是否透明。
        /// </summary>
        [Category("窗口样式"), Description("控制标题栏背景色是否透明。")]
        public bool TransparentCaption
        {
            // Stored in the renderer and repainted at once.
            get { return this._srcRender.TransparentCaption; }
            set
            {
                this._srcRender.TransparentCaption = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The four feathering sizes go straight to the renderer and repaint; no range is enforced
        /// here.
        /// </summary>
        [Category("外观"), Description("背景顶部羽化高度。")]
        public float FeatheredTopHeight
        {
            get { return _srcRender.FTopHeight; }
            set
            {
                this._srcRender.FTopHeight = value;
                this.Invalidate();
            }
        }

        [Category("外观"), Description("背景底部羽化高度。")]
        public float FeatheredBottomHeight
        {
            get { return _srcRender.FBottomHeight; }
            set
            {
                this._srcRender.FBottomHeight = value;
                this.Invalidate();
            }
        }

        [Category("外观"), Description("背景左侧羽化宽度。")]
        public float FeatheredLeftWidth
        {
            get { return _srcRender.FLeftWidth; }
            set
            {
                this._srcRender.FLeftWidth = value;
                this.Invalidate();
            }
        }

        [Category("外观"), Description("背景右侧羽化宽度。")]
        public float FeatheredRightWidth
        {
            get { return _srcRender.FRightWidth; }
            set
            {
                this._srcRender.FRightWidth = value;
                this.Invalidate();
            }
        }

        #endregion properties
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // With a background image and AutoBackColor on, the image-derived palette is kept;
            // otherwise the palette follows BackColor.
            if (BackgroundImage == null || !_autoBackColor)
                ColorTable = new ILFormColorTable(BackColor);
        }

        [Category("外观"), Description("是否自动根据背景图片调整背景色。")]
        public bool AutoBackColor
        {
            get { return _autoBackColor; }
            set
            {
                _autoBackColor = value;

                // Turning the option off rebuilds from BackColor only when the palette's BaseBack
                // differs from it; turning it on rebuilds from the background image when there is
                // one, and with no image the palette stays as it is.
                if (!value && !ColorTable.BaseBack.Equals(BackColor))
                    ColorTable = new ILFormColorTable(BackColor);
                else if (value && BackgroundImage != null)
                    ColorTable =
                        new ILFormColorTable(Drawing.PaintHelper.GetImageColor(BackgroundImage as Bitmap));
                // Repaints even when the palette was left unchanged.
                Invalidate();
            }
        }

        public bool ShowCaptionText
        {
            get { return _showCaptionText; }
            set
            {
                // Stored only; changing it does not repaint.
                _showCaptionText = value;
            }
        }
    }

    /// <summary>
    /// A drop-down that keeps a fixed 800 by 600 size instead of sizing to its items; its
    /// constructor adds one item with empty text and creates the controls collection.
    /// </summary>
    public class PopupPanel : ToolStripDropDown
    {
        public PopupPanel()
        {
            AutoSize = false;
            Size = new Size(800, 600);
            Items.Add(string.Empty);
            CreateControlsInstance();
        }
    }
}
