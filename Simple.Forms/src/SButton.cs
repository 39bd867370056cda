/*
 * Paints a custom WinForms button whose look comes from its own properties and from three
 * ISControlStatus objects for the hover, pressed and disabled states. The mouse overrides record a
 * MouseOperate value and repaint. OnPaint then picks the matching property set, hands it to
 * SControlRender in a fixed back-to-front order, and draws the icon and text laid out by
 * CalculateRect. The tab and toggle flags are kept through Simple.Expansion against this control,
 * and flipping the toggle state swaps two MultiStatusImage sets whose frames are handed out to the
 * state objects. Most appearance setters call the overridable CopyStatus hook, which does nothing
 * here, before Invalidate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Simple.Forms.Drawing;
using Simple.Imaging;

namespace Simple.Forms {

  /// <summary>
  /// 表示 Simple系列常规Button控件。
  /// </summary>
  public class SButton : Button,
    Drawing.ISControl, IStatusble {
      #region 按钮公共属性

      #region 颜色

      #region 圆角样式

    /// <summary>
    /// The setter compares before assigning, so setting the same style triggers no CopyStatus call
    /// or repaint. DrawOverrideLine reads the style of whichever state object is active, not only
    /// this one.
    /// </summary>
    RoundStyle _roundStyle = RoundStyle.All;
    /// <summary>
    /// 圆角风格。
    /// </summary>
    [System.ComponentModel.Description( "圆角风格。" )]
    [System.ComponentModel.Category( "ISControl" )]
    public virtual RoundStyle RoundStyle {
      get { return _roundStyle; }
      set {
        if ( value != _roundStyle ) {
          _roundStyle = value;
          CopyStatus();
          Invalidate();
        }
      }
    }

    private int _radius = 6;
    /// <summary>
    /// 圆角弧度。
    /// </summary>
    [DefaultValue( 6)]
    [Description( "圆角弧度。" )]
    [Category( "ISControl" )]
    public virtual int Radius {
      get { return _radius; }
      set {
        // Unlike RoundStyle, there is no equality check here, so every assignment calls CopyStatus
        // and repaints.
        _radius = value;
        CopyStatus();
        Invalidate();
      }
    }

    private int _gAngle = 90;
    /// <summary>
    /// 背景渐变方向线的角度（从 X 轴以顺时针角度计算）
    /// </summary>

    [DefaultValue( 90 )]
    [Description( "背景渐变方向线的角度（从 X 轴以顺时针角度计算）。" )]
    [Category( "ISControl" )]
    public virtual int GradientAngle {
      get {
        return _gAngle;
      }
      set {
        // The angle and both gradient colours repaint without calling CopyStatus, unlike most
        // other appearance setters.
        _gAngle = value;
        Invalidate();
      }
    }
    #endregion

      #region 渐变背景色

    /// <summary>
    /// This is the normal-state gradient pair. StyleColor reads GradientEnd back and, when enabled,
    /// rewrites both colours.
    /// </summary>
    private Color _gStart = Color.SkyBlue;

    /// <summary>
    /// 控制背景色线性渐变起始颜色。
    /// </summary>

    [DefaultValue( typeof( Color ), "SkyBlue" )]
    [Category( "ISControl" )]
    [Description( "设置背景渐变的起点颜色。" )]
    public virtual Color GradientStart {
      get {
        return _gStart;
      }
      set {
        _gStart = value;
        Invalidate();
      }
    }

    private Color _gEnd = Color.SteelBlue;

    /// <summary>
    /// 控制背景色线性渐变终止颜色。
    /// </summary>

    [Category( "ISControl" )]
    [DefaultValue( typeof( Color ), "SteelBlue" )]
    [Description( "设置背景渐变的终点颜色。" )]
    public virtual Color GradientEnd {
      get {
        return _gEnd;
      }
      set {
        _gEnd = value;
        Invalidate();
      }
    }

      #endregion

      #region 边缘

    private Color _borderColor = Color.Gray;

    /// <summary>
    /// 控制外边框颜色。
    /// </summary>
    [Description( "控制边框颜色。" )]
    [Category( "ISControl" )]
    public virtual Color BorderColor {
      get {
        return _borderColor;
      }
      set {
        _borderColor = value;
        CopyStatus();
        Invalidate();
      }
    }

    private bool _innerBorder = true;
    /// <summary>
    /// 是否绘制内边线。
    /// </summary>

    [Category( "ISControl" )]
    [Description( "是否绘制内边线。" )]
    public bool InnerBorder {
      get {
        return _innerBorder;
      }
      set {
        _innerBorder = value;
      }
    }


      #endregion

      #region 背景图片样式

    /// <summary>
    /// The designer edits this with the anchor editor, named by an assembly-qualified type string
    /// rather than a type reference. The default is top-left.
    /// </summary>
    private AnchorStyles _backAnchor = AnchorStyles.Top | AnchorStyles.Left;

    /// <summary>
    /// 背景图片停靠方向。
    /// </summary>

    [Description( "背景图片停靠方向。" )]
    [Editor( "System.Windows.Forms.Design.AnchorEditor, System.Design, " +
                    "Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
     typeof( UITypeEditor ) )]

    [Category( "ISControl" )]
    public virtual AnchorStyles BackgroundAnchor {
      get {
        return _backAnchor;
      }
      set {
        _backAnchor = value;
        CopyStatus();
        Invalidate();
      }
    }

    /// <summary>
    /// 控制背景图片。
    /// </summary>

    Image _backImage = null;

    /// <summary>
    /// The cast to string picks one DefaultValue constructor, since a bare null would match several
    /// overloads and not compile.
    /// </summary>
    [Category( "ISControl" )]
    [Description( "背景图片。" )]
    [DefaultValue( ( string )null )]
    public virtual Image SBackImage {
      get {
        return _backImage;
      }
      set {
        _backImage = value;
        CopyStatus();
        Invalidate();
      }
    }

      #endregion

      #region 背景羽化

    /// <summary>
    /// This uses the same anchor editor as BackgroundAnchor, and the default feathers the bottom
    /// and right edges.
    /// </summary>
    private FeatheredStyle _backFeaStyle = FeatheredStyle.Bottom | FeatheredStyle.Right;
    /// <summary>
    /// 控制背景羽化绘制的位置。
    /// </summary>

    [Category( "ISControl" ), Description( "背景边缘羽化方向。" )]
    [Editor( "System.Windows.Forms.Design.AnchorEditor, System.Design" +
                                       ", Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                typeof( System.Drawing.Design.UITypeEditor ) )]
    public virtual FeatheredStyle BackgroundFeatheredStyle {
      get {
        return _backFeaStyle;
      }
      set {
        _backFeaStyle = value;
        CopyStatus();
        Invalidate();
      }
    }

    private FeatheredSize _feaSize = FeatheredSize.Empty;

    /// <summary>
    /// 控制背景图片羽化四周边缘的尺寸。
    /// </summary>

    [DefaultValue( typeof( FeatheredSize ), "0, 0, 0, 0" )]
    [Description( "背景顶部羽化四周尺寸。" )]
    [Category( "ISControl" )]
    public virtual FeatheredSize FeatheredSize {
      get { return _feaSize; }
      set {
        _feaSize = value;
        CopyStatus();
        Invalidate();
      }
    }

    private Color _feaColor = Color.Transparent;
    /// <summary>
    /// 背景羽化色。
    /// </summary>

    [Category( "ISControl" )]
    [Description( "背景羽化色。" )]
    public virtual Color FeatheredColor {
      get {
        return _feaColor;
      }
      set {
        _feaColor = value;
        CopyStatus();
        Invalidate();
      }
    }

      #endregion

      #region 按钮玻璃效果

    private float _glassH = 0;
    /// <summary>
    /// 玻璃渐变高度。
    /// </summary>

    [DefaultValue( 0 )]
    [Description( "玻璃渐变高度。" )]
    [Category( "ISControl" )]
    public virtual float GlassHeight {
      get {
        return _glassH;
      }
      set {
        _glassH = value;
        CopyStatus();
        Invalidate();
      }
    }

    /// <summary>
    /// The default glass colours are both white, at alpha 175 and alpha 25 out of 255, so both are
    /// partly transparent.
    /// </summary>
    private Color _glassStart = Color.FromArgb( 175, 255, 255, 255 );
    /// <summary>
    /// 玻璃效果开始颜色。
    /// </summary>

    [DefaultValue( typeof( Color ), "175, 255, 255, 255" )]
    [Description( "玻璃效果开始颜色。" )]
    [Category( "ISControl" )]
    public virtual Color GlassStart {
      get {
        return _glassStart;
      }
      set {
        _glassStart = value;
        CopyStatus();
        Invalidate();
      }
    }

    private Color _glassEnd = Color.FromArgb( 25, 255, 255, 255 );
    /// <summary>
    /// 玻璃效果终止颜色。
    /// </summary>

    [DefaultValue( typeof( Color ), "25, 255, 255, 255" )]
    [Description( "玻璃效果终止颜色。" )]
    [Category( "ISControl" )]
    public virtual Color GlassEnd {
      get {
        return _glassEnd;
      }
      set {
        _glassEnd = value;
        CopyStatus();
        Invalidate();
      }
    }

    private GlassFlow _glassFlow = GlassFlow.Top;

    /// <summary>
    /// 玻璃效果方向。
    /// </summary>
    [Category( "ISControl" ),
       Description( "玻璃效果方向。" ),
       DefaultValue( GlassFlow.Top )]
    public virtual GlassFlow GlassFlow {
      get {
        return _glassFlow;
      }
      set {
        _glassFlow = value;
        Invalidate();
      }
    }

      #endregion

      #region 按钮内发光

    private Color _innerLight = Color.SkyBlue;

    [DefaultValue( typeof( Color ), "SkyBlue" )]
    [Description( "内发光颜色。" )]
    [Category( "ISControl" )]
    public virtual Color InnerLight {
      get {
        return _innerLight;
      }
      set {
        _innerLight = value;
        Invalidate();
      }
    }

    private int _lightWidth = 0;
    /// <summary>
    /// 内发光尺寸。
    /// </summary>
    [Category( "ISControl" ),
       Description( "内发光尺寸。" ),
       DefaultValue( 0 )]
    public virtual int LightWidth {
      get {
        return _lightWidth;
      }
      set {
        _lightWidth = value;
        Invalidate();
      }
    }


      #endregion

      #endregion

      #region 按钮显示状态

    /// <summary>
    /// TAB_BUTTON, BTN_TOGGLE and STUS_TOGGLE are distinct powers of two. They are passed with this
    /// control to Simple.Expansion.GetStatus and SetStatus rather than kept in fields.
    /// </summary>
    private const int TAB_BUTTON = 0x1;

    /// <summary>
    /// 是否为Tab按钮。
    /// </summary>

    [Description( "是否Tab选项卡按钮。" ),
      DefaultValue( false )]
    public bool TabButton {
      get {
        return Simple.Expansion.GetStatus( this, TAB_BUTTON );
      }
      set {
        // Only a real change writes the flag and repaints, because DrawOverrideLine draws only for
        // tab buttons.
        if ( value != TabButton ) {
          Simple.Expansion.SetStatus( this, TAB_BUTTON, value );
          Invalidate();
        }
      }
    }

    /// <summary>
    /// This is the colour of the one-pixel line DrawOverrideLine draws along the unrounded edge of
    /// a tab button.
    /// </summary>
    private Color _clrTabOverLine = Color.White;

    /// <summary>
    /// 设置重绘白线颜色。
    /// </summary>

    public Color TabOverrideLine {
      get {
        return _clrTabOverLine;
      }
      set {
        _clrTabOverLine = value;
      }
    }

    /// <summary>
    /// 为指示双态按钮而设置的状态位移（状态值）常量。
    /// </summary>

    const int BTN_TOGGLE = 0x2;
    /// <summary>
    /// 为指示Toggle状态的状态位移（状态值）常量。
    /// </summary>
    const int STUS_TOGGLE = 0x4;

    /// <summary>
    /// 控制是否为 Toggle（勾选型） 按钮。
    /// </summary>

    [Description( "是否Toggle按钮。" ), DefaultValue( false )]
    public bool ToggleButton {
      get {
        return Simple.Expansion.GetStatus( this, BTN_TOGGLE );
      }
      set {
        // Changing this flag does not repaint. It only decides whether OnClick flips ToggleState.
        if ( value != ToggleButton ) {
          Simple.Expansion.SetStatus( this, BTN_TOGGLE, value );
        }
      }
    }

    /// <summary>
    /// 控制Toggle状态。
    /// </summary>

    [DefaultValue(false)]
    [Description( "Toggle状态。" )]
    public bool ToggleState {
      get {
        return Simple.Expansion.GetStatus( this, STUS_TOGGLE );
      }
      set {
        // On a real change the flag flips and the two image sets swap places. Assigning
        // MultiStatusSource pushes the swapped-in frames into this control and the hover, pressed
        // and disabled state objects. Assigning the current value again swaps nothing, so the sets
        // stay paired with the state.
        if ( value != ToggleState ) {
          Simple.Expansion.SetStatus( this, STUS_TOGGLE, value );
          MultiStatusImage tmp = this.MultiStatusSource;
          this.MultiStatusSource = this.ToggleMultSource;
          this.ToggleMultSource = tmp;
        }
      }
    }

    /// <summary>
    /// 根据 ToggleState 切换状态。
    /// </summary>

    protected override void OnClick( EventArgs e ) {
      // The state flips before base.OnClick raises Click, so handlers already see the new
      // ToggleState.
      if ( ToggleButton ) {
        ToggleState = !ToggleState;
      }
      base.OnClick( e );
    }

      #endregion

      #region 按钮多态

    MultiStatusImage _multiStusImgs = null;

    /// <summary>
    /// 取得或设置为按钮一般（常规）状态提供按钮背景多态图像。
    /// </summary>
    public MultiStatusImage MultiStatusSource {
      get { return _multiStusImgs; }
      set {
        this._multiStusImgs = value;
        // With a set assigned, frame 0 goes to the normal state, 1 to hover, 2 to pressed, and the
        // last frame (StatusCount - 1) to disabled. At least three frames are read, and with
        // exactly three the pressed and disabled states share frame 2. Assigning null stores null
        // but leaves the images already applied in place.
        if ( _multiStusImgs != null ) {
          this.SBackImage = this._multiStusImgs[0];
          this._stusHover.SBackImage = this._multiStusImgs[1];
          this._stusDown.SBackImage = this._multiStusImgs[2];
          this._stusDisEnable.SBackImage =
            this._multiStusImgs[this._multiStusImgs.StatusCount - 1];
        }
      }
    }

    private MultiStatusImage _toggleMultiStusImgs;

    /// <summary>
    /// 切换Toggle状态时与 MultiStatusSource 互换的多态图像。
    /// </summary>
    public MultiStatusImage ToggleMultSource {
      get { return _toggleMultiStusImgs; }
      set { _toggleMultiStusImgs = value; }
    }

    /// <summary>
    /// Each state object holds its own appearance values and is exposed read-only.
    /// DesignerSerializationVisibility.Content makes the designer serialize its contents rather
    /// than replace the reference.
    /// </summary>
    private ISControlStatus _stusHover = new ISControlStatus();

    /// <summary>
    /// 取得或设置鼠标停留状态下的绘制属性。
    /// </summary>

    [Description( "鼠标悬停按钮上方时的按钮状态样式。" )]
    [Category( "按钮多态" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content
      )]
    public ISControlStatus MouseHoverStatus {
      get { return this._stusHover; }
    }

    private ISControlStatus _stusDown = new ISControlStatus();
    /// <summary>
    /// 取得或设置鼠标按下状态下的绘制属性。
    /// </summary>

    [Description( "鼠标按下按钮时的按钮状态样式。" )]
    [Category( "按钮多态" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.
      Content
      )]
    public ISControlStatus MouseDownStstus {
      get { return this._stusDown; }
    }


    private ISControlStatus _stusDisEnable = new ISControlStatus();
    /// <summary>
    /// 取得或设置不可用按钮状态下的绘制属性。
    /// </summary>

    [Description( "鼠标按下按钮时的按钮状态样式。" )]
    [Category( "按钮多态" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.
      Content
      )]
    public ISControlStatus DisEnableDownStstus {
      get { return this._stusDisEnable; }
    }

    #endregion

      #region Simple外观色

    bool _enableStyleColor;

    /// <summary>
    /// 控制是否启用通过StyleColor属性改变按钮的其它颜色属性。
    /// </summary>

    [System.ComponentModel.Description( "是否启用通过StyleColor属性改变其它风格色。" )]
    [System.ComponentModel.Category( "外观" )]
    public bool EnableStyleColor {
      get { return this._enableStyleColor; }
      set { this._enableStyleColor = value; }
    }

    /// <summary>
    /// 按钮基色。默认使用GradientStart和GradientEnd属性。
    /// </summary>
    [Category( "外观" )]
    [Description( "按钮样式基色调。" )]
    public virtual Color StyleColor {
      // This returns GradientEnd, which equals the last assigned value only when EnableStyleColor
      // was on and the normal gradient had a colour with nonzero alpha.
      get { return this.GradientEnd; }
      set {
        // When EnableStyleColor is off, the assigned value is discarded.
        if ( this.EnableStyleColor ) {
          // Each state's gradient is rewritten only if at least one of its two colours has nonzero
          // alpha, so a fully transparent gradient stays transparent.
          if ( this.GradientStart.A > 0 || this.GradientEnd.A > 0 ) {
            this.GradientStart = ControlPaint.LightLight( value );
            this.GradientEnd = value;
          }
          if ( this._stusHover.GradientStart.A > 0 || this._stusHover.GradientEnd.A > 0 ) {
            // Hover is derived from the normal GradientStart assigned just above, so the normal
            // block must run first or hover would follow the old colour.
            this._stusHover.GradientEnd = PaintHelper.GetColor( this.GradientStart, -32, -32, -5 );
            this._stusHover.GradientStart = ControlPaint.LightLight( this._stusHover.GradientEnd );
          }
          if ( this._stusDown.GradientStart.A > 0 || this._stusDown.GradientEnd.A > 0 ) {
            // Pressed colours come straight from value rather than from the normal gradient.
            this._stusDown.GradientEnd = PaintHelper.GetColor( value, -32, -32, -16 );
            this._stusDown.GradientStart = ControlPaint.LightLight( value );
          }
          // The disabled gradient is reset to fixed colours every time, with no alpha check.
          this._stusDisEnable.GradientStart = Color.WhiteSmoke;
          this._stusDisEnable.GradientEnd = SystemColors.ControlDark;
          // The pressed inner glow is recoloured only when that state already has a glow width
          // above zero.
          if ( this._stusDown.LightWidth > 0 ) this._stusDown.InnerLight = ControlPaint.LightLight( value );
        }
      }
    }

    /// <summary>
    /// 复制对应状态颜色属性。
    /// </summary>
    protected virtual void CopyStatus() { }

      #endregion

      #region 按钮图标

    /// <summary>
    /// Each side's role depends on TextImageRelation in CalculateRect. Left mostly offsets the
    /// icon, Top shifts it down from centre, and Right or Bottom set the gap between icon and text
    /// or edge.
    /// </summary>
    private Padding _imageMargin = new Padding( 3, 0, 0, 0 );
    /// <summary>
    /// 按钮图标横向边距。
    /// </summary>

    [Description( "图标边距属性。" )]
    [Category( "外观" )]
    [DefaultValue( typeof( Padding ), "3, 0, 0, 0" )]
    public Padding ImageMargin {
      get {
        return _imageMargin;
      }
      set {
        _imageMargin = value;
        Invalidate();
      }
    }

    /// <summary>
    /// The icon is always drawn as an ImageWidth square, scaled from the whole source image
    /// whatever its aspect ratio.
    /// </summary>
    private int _imgWidth = 18;

    /// <summary>
    /// 按钮图标宽度。
    /// </summary>
    [Category( "外观" )]
    [DefaultValue( 18 )]
    [Description( "图标宽度。" )]
    public int ImageWidth {
      get {
        return _imgWidth;
      }
      set {
        _imgWidth = value;
        Invalidate();
      }
    }


      #endregion

      #region 杂项

    /// <summary>
    /// 控制是否允许过长文本自动换行。
    /// </summary>
    [Category("外观")]
    [DefaultValue(false)]
    public bool AllowTextWrap {
      // When false, GetTextFormatFlags receives singleLine true, and SingleLine is added to the
      // text flags.
      get { return this._allowTextWrap; }
      set { this._allowTextWrap = value; }
    }

    bool _allowTextWrap;

    #endregion

      #endregion

      #region 构造函数

    /// <summary>
    /// 构造实例。
    /// </summary>
    public SButton()
      : base() {
      // SupportsTransparentBackColor must be on before the next line, because WinForms rejects a
      // transparent BackColor on a control without that style. UserPaint with AllPaintingInWmPaint
      // routes drawing through OnPaint into a double buffer.
      this.SetStyle( ControlStyles.UserPaint
                                                  | ControlStyles.SupportsTransparentBackColor
                                                  | ControlStyles.AllPaintingInWmPaint
                                                  | ControlStyles.OptimizedDoubleBuffer, true );
        this.BackColor = Color.Transparent;
      }

      #endregion

      #region 绘制

    /// <summary>
    /// 绘制操作。
    /// </summary>
    /// <param name="e">绘制事件参数。</param>
    protected override void OnPaint( PaintEventArgs e ) {
      // This paints the transparent back colour, letting the parent show through, before the
      // layers are drawn. The base button's OnPaint is not called, so none of its standard face is
      // drawn.
      base.OnPaintBackground( e ); //绘制背景。

      using ( new AntiAliasGraphics( e.Graphics ) ) {

        Drawing.ISControl sc = this;

        // Disabled wins over any mouse state. Otherwise hover or pressed selects the matching
        // state object, and Leave keeps this control's own properties. The state objects are
        // assignable to ISControl, so the renderer treats them like the control itself.
        if ( !this.Enabled )
          sc = this._stusDisEnable;
        else if ( _mouseStus == MouseOperate.Hover )
          sc = this._stusHover;
        else if ( _mouseStus == MouseOperate.Down )
          sc = this._stusDown;

        // Layers go back to front: background image, gradient, inner glow, border, icon and text,
        // glass, then the tab line. The glass is painted over the text.
        Graphics g = e.Graphics;
        Rectangle rect = this.ClientRectangle;

        //如果设置了背景图像（按扭一般为背景多态图像），则：
        SControlRender.DrawBackgroundImage( sc, g, rect );

        //绘制线性渐变背景
        SControlRender.DrawGradient( sc, g, rect );

        //绘制内发光
        SControlRender.DrawInnerLight( sc, g, rect );

        //绘制border边线。
        SControlRender.DrawBorder( sc, g, rect );

        //绘制文字和图像。
        DrawIconAndText( e.Graphics );

        //绘制玻璃渐变效果
        SControlRender.DrawGlass( sc, g, rect );

        //如果是Tab按钮，则绘制重绘白线作为父容器边缘。
        DrawOverrideLine( sc, g );

      }
    }

    /// <summary>
    /// This draws the Image property, not SBackImage, plus Text into the rectangles from
    /// CalculateRect. Disabled text uses GrayText instead of ForeColor.
    /// </summary>
    void DrawIconAndText( Graphics g ) {
      Rectangle image, text;
      CalculateRect( out image, out text );

      //绘制图片。
      if ( Image != null ) {
        // The whole source bitmap is scaled into the icon square, so bilinear filtering smooths
        // the resizing.
        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
        g.DrawImage( Image, image,
          0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel );
      }

      //绘制文字
      if ( !Enabled )
        TextRenderer.DrawText( g, Text, Font, text,
          SystemColors.GrayText, GetTextFormatFlags( TextAlign, RightToLeft == RightToLeft.Yes, !AllowTextWrap ) );
      else
        TextRenderer.DrawText( g, Text, Font, text,
          ForeColor, GetTextFormatFlags( TextAlign, RightToLeft == RightToLeft.Yes, !AllowTextWrap ) );
    }

    #region 边缘处理

    /// <summary>
    /// 内部属性，指示Button安置绘制图标的当前鼠标状态。
    /// </summary>
    MouseOperate _mouseStus = MouseOperate.Leave;
    /// <summary>
    /// 内部属性，指示Button安置当前鼠标状态。
    /// </summary>
    internal virtual MouseOperate MouseStatus {
      // Each assignment repaints, even when the state is unchanged.
      set {
        _mouseStus = value;
        Invalidate();
      }
      get {
        return _mouseStus;
      }
    }

    /// <summary>
    /// 区分不同状态的鼠标事件。
    /// </summary>
    /// <param name="mevent">鼠标事件参数。</param>
    protected override void OnMouseDown( MouseEventArgs mevent ) {
      // Pressing marks Down, and OnPaint then uses the pressed state object while the control is
      // enabled.
      base.OnMouseDown( mevent );
      MouseStatus = MouseOperate.Down;
    }
    protected override void OnMouseUp( MouseEventArgs mevent ) {
      base.OnMouseUp( mevent );
      // Releasing returns to Hover rather than Leave, whether or not the pointer is still over the
      // button.
      MouseStatus = MouseOperate.Hover;
    }
    protected override void OnMouseEnter( EventArgs e ) {
      base.OnMouseEnter( e );
      MouseStatus = MouseOperate.Hover;
    }
    protected override void OnMouseLeave( EventArgs e ) {
      base.OnMouseLeave( e );
      // Leave makes OnPaint fall back to this control's own properties.
      MouseStatus = MouseOperate.Leave;
    }

    /// <summary>
    /// The flags start from WordBreak and OR in the rest. TopLeft has no case and adds nothing.
    /// Example: MiddleRight, left-to-right, single line gives WordBreak | SingleLine | Right |
    /// VerticalCenter.
    /// </summary>
    internal static TextFormatFlags GetTextFormatFlags( ContentAlignment alignment, bool rightToleft, bool singleLine ) {
      TextFormatFlags textFlags = TextFormatFlags.WordBreak;

      if ( singleLine )
        textFlags |= TextFormatFlags.SingleLine;

      // Right is added before the alignment is read, so it stays set whatever the alignment,
      // including the left-aligned cases.
      if ( rightToleft ) {
        textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
      }
      switch ( alignment ) {
        case ContentAlignment.BottomCenter:
          textFlags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
          break;
        case ContentAlignment.BottomLeft:
          textFlags |= TextFormatFlags.Bottom;
          break;
        case ContentAlignment.BottomRight:
          textFlags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
          break;
        case ContentAlignment.MiddleCenter:
          textFlags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
          break;
        case ContentAlignment.MiddleLeft:
          textFlags |= TextFormatFlags.VerticalCenter;
          break;
        case ContentAlignment.MiddleRight:
          textFlags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
          break;
        case ContentAlignment.TopCenter:
          textFlags |= TextFormatFlags.HorizontalCenter;
          break;
        case ContentAlignment.TopRight:
          textFlags |= TextFormatFlags.Right;
          break;
      }
      return textFlags;
    }

    void CalculateRect( out Rectangle imageRect, out Rectangle textRect ) {
      imageRect = Rectangle.Empty;
      textRect = Rectangle.Empty;

      // Without an Image, the text gets the full height, inset 2 pixels on each side, and
      // imageRect stays empty.
      if ( Image == null )
        textRect = new Rectangle( 2, 0, Width - 4, Height );
      else {
        switch ( TextImageRelation ) {
          case TextImageRelation.Overlay:
            imageRect = new Rectangle( _imageMargin.Left, ( Height - ImageWidth ) / 2 + _imageMargin.Top,
              ImageWidth, ImageWidth );
            textRect = new Rectangle( 2, 0, Width - 4, Height );

            break;
          case TextImageRelation.ImageAboveText:
            imageRect = new Rectangle( ( Width - ImageWidth ) / 2 + _imageMargin.Left, _imageMargin.Top,
              ImageWidth, ImageWidth );
            // Text starts below the icon plus the Bottom margin and keeps the full Width from x 2.
            textRect = new Rectangle( 2, imageRect.Bottom + _imageMargin.Bottom,
              Width, Height - imageRect.Bottom - 2 );

            break;
          case TextImageRelation.TextAboveImage:
            imageRect = new Rectangle( ( Width - ImageWidth ) / 2 + _imageMargin.Left,
              Height - ImageWidth - _imageMargin.Bottom, ImageWidth, ImageWidth );
            // The icon sits Bottom margin above the lower edge, and the text runs from y 2 down to
            // 2 pixels above the icon.
            textRect = new Rectangle( 0, 2,
              Width, imageRect.Y - 2 );

            break;
          // Example: Width 100, Height 30, ImageWidth 18, margin 3,0,0,0 give an icon at (3, 6,
          // 18, 18) with Right 21. The text then starts at x 21 with width 100 - 21 - 4 = 75.
          case TextImageRelation.ImageBeforeText:
            imageRect = new Rectangle( _imageMargin.Left,
              ( Height - ImageWidth ) / 2 + _imageMargin.Top, ImageWidth, ImageWidth );
            textRect = new Rectangle( imageRect.Right + _imageMargin.Right, 0,
              Width - imageRect.Right - 4, Height );

            break;
          case TextImageRelation.TextBeforeImage:
            // The icon is placed Right margin in from the right edge, and the text width stops
            // Left margin short of the icon.
            imageRect = new Rectangle( Width - ImageWidth - _imageMargin.Right,
              ( Height - ImageWidth ) / 2 + _imageMargin.Top, ImageWidth, ImageWidth );
            textRect = new Rectangle( 2, 0, imageRect.X - _imageMargin.Left,
              Height );

            break;
        }

        // This mirrors both rectangles for right-to-left as new X = Width - old Right, keeping the
        // widths. In the ImageBeforeText example the icon moves to x 79 and the text to x 100 - 96
        // = 4.
        if ( RightToLeft == RightToLeft.Yes ) {
          imageRect.X = Width - imageRect.Right;
          textRect.X = Width - textRect.Right;
        }
      }
    }

    #endregion

    #region 重绘边缘线(非Foration)

    void DrawOverrideLine( Drawing.ISControl sc, Graphics g ) {
      // Using the active state's RoundStyle, this picks the first side whose round bits are clear,
      // in the order bottom, left, top, right. The line runs along that edge, inset one pixel at
      // each end.
      if ( TabButton ) {
        Point a = Point.Empty, b = Point.Empty;
        if ( ( sc.RoundStyle & RoundStyle.Bottom ) == 0 ) {
          // Example: on a 100 × 30 button the bottom line runs from (1, 29) to (98, 29).
          a.Offset( 1, Height - 1 );
          b.Offset( Width - 2, Height - 1 );
        }
        else if ( ( sc.RoundStyle & RoundStyle.Left ) == 0 ) {
          a.Offset( 0, 1 );
          b.Offset( 0, Height - 2 );
        }
        else if ( ( sc.RoundStyle & RoundStyle.Top ) == 0 ) {
          a.Offset( 1, 0 );
          b.Offset( Width - 2, 0 );
        }
        else if ( ( sc.RoundStyle & RoundStyle.Right ) == 0 ) {
          a.Offset( Width - 1, 1 );
          b.Offset( Width - 1, Height - 2 );
        }

        using ( Pen p = new Pen( _clrTabOverLine, 1F ) )
          g.DrawLine( p, a, b );
      }
    }

    #endregion

      #endregion

      #region 内部性状

    /// <summary>
    /// This backs IStatusble.StatusNumber, which is implemented explicitly and so is reachable only
    /// through that interface.
    /// </summary>
    int _status = 0;

    int IStatusble.StatusNumber {
      get {
        return this._status;
      }
      set {
        this._status = value;
      }
    }
      #endregion

    }
  }
