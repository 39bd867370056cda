/*
 * Keeps a group of ISControl controls in which at most one is active. Clicking a registered
 * control, calling ActiveSelect or setting ActiveControl gives the previously active control the
 * lost look and moves it back by the offsets, then gives the new one the active look and shifts
 * it. The looks come from the ActiveStatus and LostStatus snapshots, the fore colors and the
 * fonts, plus a multi-status image index and a tab line color for SButton. Controls join through
 * Add, Remove, the CanSelector extender property or the list constructor, which can also infer
 * both looks from the controls' GradientStart colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Simple.Forms;
using Simple.Forms.Drawing;

namespace Bus.Utils
{
    [ToolboxItem( true )]
    [ToolboxItemFilter( "Simple.Forms" )]
    [ProvideProperty( "CanSelector" , typeof( ISControl ) )]
    public class SControlSelector : Component, IExtenderProvider
    {
        /// <summary>
        /// Registers the control when join is true and it is not yet registered, and unregisters it
        /// when join is false and it is registered; any other combination does nothing, so
        /// repeating the same value is harmless.
        /// </summary>
        public void SetCanSelector( ISControl b , bool join )
        {
            if ( !_ctrls.ContainsKey( b ) && join )
                Add( b );
            else if ( _ctrls.ContainsKey( b ) && !join )
                Remove( b );
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public bool GetCanSelector( ISControl b )
        {
            // Membership in the registry is the property value, so a control that Add ignored
            // because it is not a Control reads back false.
            return _ctrls.ContainsKey( b );
        }

        #region 内部成员和属性

        private Color _LostForeColor = SystemColors.GrayText;
        /// <summary>
        /// Snapshot of the inactive look; the LostStatus setter copies values into this instance
        /// rather than replacing it, so the object the designer serializes as content stays the
        /// same.
        /// </summary>
        private ISControlStatus _LostStus = new ISControlStatus();
        private Color _ActiveForeColor = SystemColors.ControlLightLight;
        private ISControlStatus _ActiveStus = new ISControlStatus( );
        /// <summary>
        /// Registry of selectable controls; only the keys are read and every entry stores 1.
        /// </summary>
        private Dictionary<ISControl , byte> _ctrls = new Dictionary<ISControl , byte>( 4 );
        private Font _LostFont;
        private Font _ActiveFont;
        /// <summary>
        /// Indexes into an SButton's MultiStatusSource, used for the inactive and the active image.
        /// </summary>
        private int _lostMultiIndex = 0;
        private int _actMultiIndex = 3;
        /// <summary>
        /// Offsets added to an activated control's location and size and subtracted again when it
        /// is deactivated; a zero value skips that shift.
        /// </summary>
        private Point _OffsetPosition;
        private Size _OffsetSize;
        private Color _clrActSBtnTabLine = Color.White;
        private Color _clrLostSBtnTabLine = Color.Gray;

        /// <summary>
        /// 获取或设置当SButton为选项卡按钮失焦时的覆盖线颜色。
        /// </summary>
        [Description("获取或设置当SButton为选项卡按钮失焦时的覆盖线颜色。")]
        [Category("S按钮")]
        public Color SBtnLostTabLine
        {
            get { return _clrLostSBtnTabLine; }
            // Only stored: inactive buttons get the new color the next time SetLostStus runs on
            // them, unlike the active line color, whose setter restyles the current active control
            // at once.
            set { _clrLostSBtnTabLine = value; }
        }
        /// <summary>
        /// 获取或设置当SButton为选项卡按钮激活时的覆盖线颜色。
        /// </summary>
        [Description("获取或设置当SButton为选项卡按钮激活时的覆盖线颜色。")]
        [Category("S按钮")]
        public Color SBtnActiveTabLine
        {
            get { return _clrActSBtnTabLine; }
            set
            {
                _clrActSBtnTabLine = value;
                // Reapplies the whole active look so the new color shows at once; with no active
                // control the cast in SetActiveStus yields null and nothing happens.
                SetActiveStus( _actSC );
            }
        }

        /// <summary>
        /// 获取或设置当SButton有多态图未选择时的多态索引。
        /// </summary>
        [Description("获取或设置当SButton有多态图未选择时的多态索引。")]
        [Category("S按钮")]
        public int SBtnLostStatusIndex
        {
            get { return _lostMultiIndex; }
            set { _lostMultiIndex = value; }
        }
        /// <summary>
        /// 获取或设置当SButton有多态图激活时的多态索引。
        /// </summary>
        [Description("获取或设置当SButton有多态图激活时的多态索引。")]
        [Category("S按钮")]
        public int SBtnActiveStatusIndex
        {
            get { return _actMultiIndex; }
            set { _actMultiIndex = value; }
        }
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public ISControlStatus ActiveStatus
        {
            get { return this._ActiveStus; }
            set
            {
                // Copies the values into the existing snapshot, then repaints only the current
                // active control.
                SControl.CopyProperty( value , this._ActiveStus );
                SetActiveStus( _actSC );
            }
        }

        public Color ActiveForeColor
        {
            get { return _ActiveForeColor; }
            set { _ActiveForeColor = value; }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public ISControlStatus LostStatus
        {
            get { return this._LostStus; }
            set
            {
                SControl.CopyProperty( value , _LostStus );
                // Repaints every registered control except the active one with the new lost look.
                foreach ( KeyValuePair<ISControl , byte> kp in _ctrls )
                    if ( !kp.Key.Equals( _actSC ) ) SetLostStus( kp.Key );
            }
        }

        public Color LostForeColor
        {
            get { return _LostForeColor; }
            set { _LostForeColor = value; }
        }
        /// <summary>
        /// 选中时，尺寸偏移量增加值
        /// </summary>
        public Size OffsetSize
        {
            get { return _OffsetSize; }
            set { _OffsetSize = value; }
        }
        /// <summary>
        /// 选中时，位置偏移量增加值
        /// </summary>
        public Point OffsetPosition
        {
            get { return _OffsetPosition; }
            set { _OffsetPosition = value; }
        }
        public ISControl ActiveControl
        {
            get { return _actSC; }
            set
            {
                // Routing through ActiveSelect means assigning null or an unregistered control
                // leaves no control active.
                ActiveSelect( value );
            }
        }

        public ISControl PrevActive
        {
            // Updated only when a new control becomes active, so after a deselection to null it
            // still names the control that was active before the last successful activation.
            get { return _prevSC; }
        }
        /// <summary>
        /// 激活按钮时的字体，无论是哪个按钮激活，都是这个字体
        /// </summary>
        public System.Drawing.Font ActiveFont
        {
            get { return _ActiveFont; }
            set { _ActiveFont = value; }
        }
        /// <summary>
        /// 按钮失活时的字体，无论是旧激活按钮还是其它非激活按钮
        /// </summary>
        public System.Drawing.Font LostFont
        {
            get { return _LostFont; }
            set { _LostFont = value; }
        }
        #endregion
        /// <summary>
        /// 构建激活选择器
        /// </summary>
        /// <remarks>
        /// 有需要进行活动切换的按钮都要加进来；如果有一个是活动的其它都是非活动的；默认有一个激活
        /// </remarks>
        public SControlSelector( )
        {

        }

        public SControlSelector( IEnumerable<ISControl> btns )
        {
            foreach ( ISControl sc in btns )
            {
                _ctrls.Add( sc , 1 );
                // Unlike Add, this constructor also registers controls that are not Control
                // instances, only without a Click handler; a duplicate in btns makes
                // Dictionary.Add throw.
                Control c = sc as Control; if ( c != null ) c.Click += new EventHandler( BtnActiveClick );
            }
            // With five buttons where four share a start color, the odd one becomes _actSC and
            // fills _ActiveStus, while the first of the four fills _LostStus. With two buttons of
            // different colors, both groups have one member, so the later group overwrites the
            // earlier as active and _LostStus keeps its default.
            var colorGrp = btns.GroupBy( c => c.GradientStart );
            if ( colorGrp.Count( ) == 2 )//类似线形渐变背景的按钮，激活按钮渐变色比较鲜艳，其它按钮都相似
            {
                #region 只取其中背景色两种的控件
                foreach ( var grp in colorGrp )
                {
                    if ( grp.Count( ) == 1 )
                    {
                        // Only recorded: neither SetActiveStus nor SetActivePos runs here, so the
                        // control keeps its current look and position.
                        _actSC = grp.ToArray( )[ 0 ];
                        Control c = _actSC as Control;
                        SControl.CopyProperty( _actSC , _ActiveStus );//记录激活按钮状态
                        if ( c != null ) _ActiveForeColor = c.ForeColor;
                    }
                    else
                    {
                        ISControl nsc = grp.ToArray( )[ 0 ];
                        SControl.CopyProperty( nsc , _LostStus );//记录失活按钮状态
                        Control c = nsc as Control;
                        if ( c != null ) _LostForeColor = c.ForeColor;
                    }
                }
                #endregion
            }

        }
        /// <summary>
        /// 增加一个控件到选择管理器中
        /// </summary>
        public void Add( ISControl c )
        {
            // Instances that are not a Control are ignored because activation is driven by their
            // Click event; adding a registered control again throws from Dictionary.Add.
            Control sc = c as Control;
            if ( sc != null )
            {
                _ctrls.Add( c , 1 );
                sc.Click += new EventHandler( BtnActiveClick );
            }
        }

        /// <summary>
        /// 从选择管理器中删除一个控件
        /// </summary>
        public void Remove( ISControl c )
        {
            // The handler is detached only when the control was registered, so removing an unknown
            // control changes nothing.
            if ( _ctrls.Remove( c ) )
            {
                Control sc = c as Control;
                if ( sc != null ) sc.Click -= BtnActiveClick;
            }
        }
        /// <summary>
        /// 按钮激活
        /// </summary>
        private void BtnActiveClick( object s , EventArgs e )
        {
            // Clicking the control that is already active changes nothing, because ActiveSelect
            // first compares it with _actSC.
            ActiveSelect( s as ISControl );
        }

        /// <summary>
        /// 设定活动状态
        /// </summary>
        private void SetActiveStus( ISControl c )
        {
            // Does nothing for a null argument or one that is not a Control. For an SButton that
            // has a multi-status image list, _actMultiIndex must be a valid index into that list.
            Control sc = c as Control;
            if ( sc != null )
            {
                sc.ForeColor = this.ActiveForeColor;
                if ( this.ActiveFont != null ) sc.Font = this.ActiveFont;
                SControl.CopyProperty( _ActiveStus , c );
                SButton b = c as SButton;
                if ( b != null )
                {
                    if ( b.MultiStatusSource != null ) b.SBackImage = b.MultiStatusSource[ this._actMultiIndex ];
                    if ( b.TabButton ) b.TabOverrideLine = _clrActSBtnTabLine;
                }
            }
        }

        /// <summary>
        /// With OffsetPosition (2,1) and OffsetSize (4,2), a control at (10,20) sized 80x24 moves
        /// to (12,21) and grows to 84x26, and SetLostPos undoes exactly this. If the offsets change
        /// while a control is active, it is off by the difference after deactivation.
        /// </summary>
        private void SetActivePos( ISControl c )
        {
            Control sc = c as Control;
            if ( sc != null )
            {
                if ( !this.OffsetPosition.IsEmpty )
                {
                    Point p = sc.Location;
                    p.X += this.OffsetPosition.X;
                    p.Y += this.OffsetPosition.Y;
                    sc.Location = p;
                }
                if ( !this.OffsetSize.IsEmpty )
                {
                    Size s = sc.Size;
                    s.Width += OffsetSize.Width;
                    s.Height += OffsetSize.Height;
                    sc.Size = s;
                }
            }
        }
        /// <summary>
        /// Mirror of SetActiveStus using the lost snapshot, colors, font and image index.
        /// </summary>
        private void SetLostStus( ISControl c )
        {
            Control sc = c as Control;
            if ( sc != null )
            {
                sc.ForeColor = this.LostForeColor;
                if ( this.LostFont != null ) sc.Font = this.LostFont;
                SControl.CopyProperty( _LostStus , c );
                SButton b = c as SButton;
                if ( b != null )
                {
                    if ( b.MultiStatusSource != null ) b.SBackImage = b.MultiStatusSource[ _lostMultiIndex ];
                    if ( b.TabButton ) b.TabOverrideLine = _clrLostSBtnTabLine;
                }
            }
        }
        private void SetLostPos( ISControl c )
        {
            Control sc = c as Control;
            if ( sc != null )
            {
                if ( !this.OffsetPosition.IsEmpty )
                {
                    Point p = sc.Location;
                    p.X -= this.OffsetPosition.X;
                    p.Y -= this.OffsetPosition.Y;
                    sc.Location = p;
                }
                if ( !this.OffsetSize.IsEmpty )
                {
                    Size s = sc.Size;
                    s.Width -= OffsetSize.Width;
                    s.Height -= OffsetSize.Height;
                    sc.Size = s;
                }
            }
        }

        /// <summary>
        /// 活动一个按钮
        /// </summary>
        public void ActiveSelect( ISControl c )
        {
            // Reselecting the active control returns early, which keeps the offsets from being
            // applied twice.
            if ( _actSC != c )//只有当活动与非活动有差别时
            {
                if ( _actSC != null )
                {
                    // Runs before the membership check, so selecting null or an unregistered
                    // control deactivates the current one and leaves nothing active.
                    SetLostStus( _actSC );//将原来活动的按钮设置失活
                    SetLostPos( _actSC );
                }
                // Activation needs a non-null, registered control. _prevSC is assigned before
                // _actSC, so it names the control just deactivated, which may be null.
                if ( c != null && _ctrls.ContainsKey( c ) && !c.Equals( _actSC ) )
                {
                    SetActiveStus( c );//设置活动按钮
                    SetActivePos( c );
                    _prevSC = _actSC;
                    _actSC = c;//记录活动按钮，供外界使用
                }
                else _actSC = null;
            }
        }
        #region IExtenderProvider 成员
        /// <summary>
        /// Current active control, null when none; the list constructor also writes it directly.
        /// </summary>
        ISControl _actSC;
        ISControl _prevSC;
        public bool CanExtend( object extendee )
        {
            // The extender property is offered only to objects that are both a Control and an
            // ISControl, which matches what Add will register.
            return ( extendee is Control && extendee is ISControl );
        }

        #endregion
    }
}
