/*
 * A TextBox that validates its text against an optional regular expression in one of two modes.
 * While IsKeyMatch is true, each typed character is checked by rebuilding the text it would
 * produce, and the keystroke is dropped if the pattern rejects that text. Setting IsKeyMatch to
 * false creates a red owner-drawn tooltip, and the whole text is then checked only when focus is
 * lost. MustInput adds a red asterisk that is shown on focus loss when the box is empty, and
 * OnGotFocus undoes the red text, tooltip and asterisk that OnLostFocus set up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Drawing.Design;
using System.ComponentModel;
namespace Simple.Forms
{
    /// <summary>
    /// 匹配输入与非法输入的文本框
    /// </summary>
    public class MatchTextBox : TextBox
    {
        /// <summary>
        /// Null means no pattern: no keystroke filtering and IsMatch fails only on an empty box
        /// with MustInput.
        /// </summary>
        private Regex _patText = null;
        private ToolTip _alertTip = null;
        /// <summary>
        /// Fore color to restore on focus; captured just before the text is turned red.
        /// </summary>
        private Color _defColor = SystemColors.WindowText;
        /// <summary>
        /// Asterisk label. Its existence is what MustInput reports, and it sits in the box's own
        /// Controls only while the empty-box warning is showing.
        /// </summary>
        private Label _labX = null;
        /// <summary>
        /// 获取或设置正则表达式验证有效输入
        /// </summary>
        /// <example>
        /// <para>验证输入为16个、17个或18个字符的字符串中最后一个不能为'X'具体代码如下：</para>
        /// <code>
        /// matchPattern = @"\d{16,18}[^X]";
        ///  
        /// </code>
        /// </example>
        [Editor( "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" , typeof( System.Drawing.Design.UITypeEditor ) )]
        public string Parttern
        {
            get { return _patText == null ? string.Empty : _patText.ToString( ); }
            set
            {
                // Replacing the pattern keeps the current options; a null value removes the
                // pattern and with it keystroke filtering.
                if ( _patText != null && value != null )
                {
                    _patText = new Regex( value , _patText.Options );
                }
                else if ( value != null ) _patText = new Regex( value );
                else _patText = null;
            }
        }

        public RegexOptions RegexOptions
        {
            get { return _patText == null ? RegexOptions.None : _patText.Options; }
            set
            {
                // Options set while no pattern exists are discarded, so Parttern must be assigned
                // before RegexOptions for them to take effect.
                if ( _patText != null ) _patText = new Regex( _patText.ToString( ) , value );
            }
        }

        /// <summary>
        /// 获取或设置按键验证是否从上次正确的输入文件获得；如果不是按键得到的文本，则最终是一次判断
        /// </summary>
        public bool IsKeyMatch
        {
            // The tooltip doubles as the mode flag: no tooltip means keystroke matching.
            get { return _alertTip == null; }
            set
            {
                if ( IsKeyMatch && !value )
                {
                    _alertTip = new ToolTip( );
                    _alertTip.OwnerDraw = true;
                    _alertTip.ForeColor = Color.Red;
                    _alertTip.Draw += new DrawToolTipEventHandler( _alertTip_Draw );
                }
                else if ( !IsKeyMatch && value )
                {
                    _alertTip.Draw -= new System.Windows.Forms.DrawToolTipEventHandler( this._alertTip_Draw );
                    _alertTip = null;
                }
            }
        }

        void _alertTip_Draw( object sender , DrawToolTipEventArgs e )
        {
            e.DrawBackground();
            e.DrawBorder();
            // Draws the message in the tooltip's red fore color, 2 pixels in from the top-left
            // corner.
            TextRenderer.DrawText( e.Graphics, e.ToolTipText, e.Font, new Point( 2, 2 ), this._alertTip.ForeColor );

        }

        /// <summary>
        /// 获取或设置文本框在输入非法字符时的提示
        /// </summary>
        /// <example>
        /// 非法长度输入，数字输入超出范围,需要指出范围
        /// </example>
        [Editor( "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" , typeof( System.Drawing.Design.UITypeEditor ) )]
        public string InvalidText { get; set; }
        [Editor( "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" , typeof( System.Drawing.Design.UITypeEditor ) )]
        public string EmptyText { get; set; }

        public bool MustInput
        {
            get { return _labX != null; }
            set
            {
                if ( !MustInput && value )
                {
                    _labX = new Label( ) { Text = "*" , ForeColor = Color.Red };
                }
                else if ( MustInput && !value )
                {
                    if ( _labX.Parent == this ) this.Controls.Remove( _labX );
                    _labX = null;
                }
            }
        }
        /// <summary>
        /// 通过正则表达式验证是否是所期望的,如果长度为0，并不一定为期望的成功
        /// </summary>
        public bool IsMatch
        {
            get
            {
                // With a pattern and text, the regex decides; with a pattern and an empty box, the
                // result is true unless MustInput is set. For example, with pattern \d+ and
                // MustInput set, "" gives false, "12" true and "a" false.
                bool matched = false;
                if ( _patText != null && this.Text.Length > 0 )
                    matched = _patText.IsMatch( this.Text );
                else if ( _patText == null && ( !MustInput || this.Text.Length > 0 ) )
                    matched = true;
                else if ( MustInput && this.Text.Length < 1 )
                    matched = false;
                else if ( !MustInput && this.Text.Length < 1 )
                    matched = true;

                return matched;
            }
        }

        /// <summary>
        /// 初始化一个新的派生自TextBox的实例
        /// </summary>
        public MatchTextBox( )
            : base( )
        {
        }

        /// <summary>
        /// 初始化一个新的派生自TextBox的实例并指定正则表达式和指定的查找选项
        /// </summary>
        /// <param name="matchPattern">指定正则表达式字符串，符合的文本输入是期望值</param>
        /// <param name="options">指定匹配选项</param>
        public MatchTextBox( string matchPattern , RegexOptions options )
            : this( )
        {
            _patText = new Regex( matchPattern , options );
        }

        /// <summary>
        /// 初始化一个新的派生自TextBox的实例并指定正则表达式
        /// </summary>
        /// <param name="matchPattern">指定正则表达式字符串</param>
        public MatchTextBox( string matchPattern )
            : this( )
        {
            _patText = new Regex( matchPattern );
        }

        /// <summary>
        /// 控件收到 WM_CHAR 消息时处理输入的有效性
        /// </summary>
        /// <param name="m">键盘字符消息；若输入后的文本不符合模式，则该消息被清除</param>
        protected override bool ProcessKeyMessage( ref Message m )
        {
            // 258 is WM_CHAR. The text after the keystroke is rebuilt and tested, so the pattern
            // must also accept every partial entry on the way to a valid one. 3, 22, 24 and 26 are
            // the characters of Ctrl+C, Ctrl+V, Ctrl+X and Ctrl+Z: they insert no text and pass
            // untested.
            if ( m.Msg == 258 && IsKeyMatch && _patText != null && Array.IndexOf( new[] { 3 , 22 , 24 , 26 } , m.WParam.ToInt32( ) ) < 0 )
            {
                // Simulates the edit: backspace (8) removes the selection, or else the character
                // before the caret, and any other character replaces the selection and is inserted
                // at the caret. For text "12" with the caret at the end, typing 'a' tests "12a".
                string newText = this.Text;
                char c;
                if ( m.WParam.ToInt32( ) == 8 )
                {
                    if ( this.SelectionLength > 0 )
                        newText = newText.Remove( this.SelectionStart , SelectionLength );
                    else if ( this.SelectionStart > 0 )
                        newText = newText.Remove( SelectionStart - 1 , 1 );
                }
                else
                {
                    c = ( char )( int )m.WParam;
                    if ( this.SelectionLength > 0 ) newText = newText.Remove( SelectionStart , SelectionLength );
                    newText = newText.Insert( SelectionStart , c.ToString( ) );
                }
                if ( !_patText.IsMatch( newText ) )
                {
                    // Replaces the keystroke with WM_NULL (0), so the base processing no longer
                    // inserts the character and the text stays as it was.
                    m.Msg = 0; //将修改过的消息交还系统
                }
            }
            return base.ProcessKeyMessage( ref m );
        }

        protected override void OnLostFocus( EventArgs e )
        {
            //如果强制输入，则为空，错误的格式或者非法数据都会标识红色文本
            if ( this.MustInput && this.TextLength < 1 )
            {
                // Places the asterisk inside the box, 12 pixels in from its right edge.
                _labX.Location = new Point( this.Width - 12 , 1 );
                this.Controls.Add( _labX );
                _labX.Show( );
            }
            // Runs only in focus-loss mode, with InvalidText set and a pattern present.
            // InvalidText is a format string whose {0} receives the current text, so "{0} is not a
            // number" shows "abc is not a number".
            if ( !IsKeyMatch && !string.IsNullOrEmpty( InvalidText ) && _patText != null )
            {
                if ( !this.IsMatch )
                {
                    // EmptyText replaces InvalidText only for an empty box with MustInput set.
                    if (MustInput && !String.IsNullOrEmpty(EmptyText) && string.IsNullOrEmpty( this.Text ))
                        this._alertTip.Show( this.EmptyText, this, 0, 0 );
                    else
                        this._alertTip.Show( string.Format( InvalidText , this.Text ) , this , 0 , 0 );
                    // Saved before the switch to red so OnGotFocus can restore it.
                    _defColor = this.ForeColor;
                    this.ForeColor = Color.Red;
                }
            }
            base.OnLostFocus( e );
        }
        protected override void OnGotFocus( EventArgs e )
        {
            // A red fore color is the marker that a warning is showing, so a box whose normal fore
            // color is red also goes through this reset.
            if ( !IsKeyMatch && this.ForeColor.Equals( Color.Red ) )
            {
                this._alertTip.Hide( this );
                this.ForeColor = this._defColor;
            }
            // _labX is non-null here because MustInput is true; the Visible check skips the
            // removal when the asterisk is not showing.
            if ( this.MustInput && _labX.Visible )
            {
                _labX.Hide( );
                this.Controls.Remove( _labX );
            }
            base.OnGotFocus( e );
        }
    }
}
