/*
 * Implements a floating control bar for a BMPlayer. It has play/pause, stop, 10-second back and
 * forward, a progress slider and a volume slider, and every action is a call on the player. The
 * constructor subscribes to the player's size, mouse and status events. Moving the mouse into the
 * player's lower half shows the bar as a separate top-level form over the player and fades it in,
 * and leaving the player hides it again. Duration and Position are set from outside, and both feed
 * one time label through FormatTime, whose format Duration chooses. Slider drags show a shared
 * floating tip, and only the release calls Seek or SetVolume.
 */
using System;
using Simple;
using Simple.Forms;
using Bus.Tools;
using Simple.Imaging;
using System.Drawing;
using Simple.Forms.Drawing;
using System.Windows.Forms;

namespace Bus.PubUI
{
    public class BMPlayerBar:ILForm,IStatusble
    {
        /// <summary>
        /// Distinct bit values packed into the IStatusble status number.
        /// </summary>
        private const int STUS_ON_TACK = 1;
        private const int STUS_ON_MOUSE = 2;
        private const int STUS_IN_THREAD = 4;
        private SButton btnPlay;
        private SButton btnBack;
        private SButton btnFwd;
        private XTackBar tbProc;
        private XTackBar tbVolume;
        private SLabel labTime;
        private ToolTip m_tip;
        private SButton btnStop;
        /// <summary>
        /// The player this bar drives and listens to. It is assigned once, in the constructor.
        /// </summary>
        private BMPlayer m_player = null;
        /// <summary>
        /// The y-coordinate of the player's midline, in player client pixels. Above it the bar is
        /// left alone or hidden; below it the bar is shown and faded. It is refreshed on every
        /// SizeChanged.
        /// </summary>
        private int m_halfHigh = 0;
        /// <summary>
        /// The pixel length of the fade ramp. It stays 0 until the first SizeChanged computes it.
        /// </summary>
        private double m_step = 0;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// True while the progress slider may follow Position. A drag clears it and the slider's
        /// release sets it again.
        /// </summary>
        private bool OnTack
        {
            get { return this.GetStatus(STUS_ON_TACK); }
            set { this.SetStatus(STUS_ON_TACK,value); }
        }
        private bool OnMouse
        {
            get { return this.GetStatus(STUS_ON_MOUSE); }
            set { this.SetStatus(STUS_ON_MOUSE,value); }
        }
        private bool InThread
        {
            get { return this.GetStatus(STUS_IN_THREAD); }
            set { this.SetStatus(STUS_IN_THREAD,value); }
        }
        #region 属性
        /// <summary>
        /// The media length in seconds, stored as the progress slider's maximum. Setting it also
        /// picks the label format and redraws the label.
        /// </summary>
        public int Duration
        {
            get { return this.tbProc.MaxValue; }
            set {
                this.tbProc.MaxValue =value;
                m_duration = TimeSpan.FromSeconds(value);
                if (m_duration.Hours > 0)
                {
                    m_fmtTime = "{0:00}:{1:00}:{2:00}/{3:00}:{4:00}:{5:00}";
                }
                else
                {
                    // The hours placeholders 0 and 3 are skipped. FormatTime always passes six
                    // arguments and this format uses only minutes and seconds. The choice follows
                    // the duration, so 3725 seconds selects the hh:mm:ss form for both halves.
                    m_fmtTime = "{1:00}:{2:00}/{4:00}:{5:00}";
                }
                FormatTime();
            }
        }
        /// <summary>
        /// The getter reads the slider, not m_position. While OnTack is false it can therefore
        /// differ from the last value assigned.
        /// </summary>
        public int Position
        {
            get { return this.tbProc.Value; }
            // The slider follows playback only while OnTack is true, so the thumb isn't yanked
            // away during a drag. The label still updates either way.
            set { if (OnTack) this.tbProc.Value = value;                
                m_position = TimeSpan.FromSeconds(value);
                FormatTime();
            }
        }
        /// <summary>
        /// This only moves the volume slider. It does not call m_player.SetVolume; only releasing
        /// the slider does.
        /// </summary>
        public int Volume
        {
            get { return this.tbVolume.Value; }
            set { this.tbVolume.Value = value; }
        }
        private TimeSpan m_duration=new TimeSpan();
        private TimeSpan m_position=new TimeSpan();
        /// <summary>
        /// The label format string, chosen by the Duration setter and read by FormatTime.
        /// </summary>
        private String m_fmtTime = string.Empty;

        /// <summary>
        /// One tip window shared by both sliders, owned by the bar so it stays above it.
        /// </summary>
        private FrmToolTip m_tipTime = new FrmToolTip();
        #endregion

        #region 构造函数
        /// <summary>
        /// InitializeComponent must run before LoadUI, which assigns images to the buttons it
        /// creates. OnTack starts true so that Position moves the slider from the first update.
        /// </summary>
        internal BMPlayerBar(BMPlayer player)
        {
            m_player = player;
            InitializeComponent();
            LoadUI();
            m_halfHigh = m_player.Height / 2;
            this.OnTack = true;
            m_tipTime.Owner = this;

            m_player.SizeChanged += m_player_SizeChanged;
            m_player.MouseMove += m_player_MouseMove;
            m_player.MouseLeave += m_player_MouseLeave;

            tbProc.TackValueChanged += tbProc_TackValueChanged;
            tbProc.UserTacked += tbProc_UserTacked;
            m_player.StatusChanged += m_player_StatusChanged;

            tbVolume.UserTacked += tbVolume_UserTacked;
            tbVolume.TackValueChanged += tbVolume_TackValueChanged;
        }

        void tbVolume_TackValueChanged(object sender, XTackBarValueChangedEventArgs args)
        {
            if (args.UserDrag)
            {
                // The tip is centred on the cursor and clamped inside the volume slider's screen
                // bounds, 18 pixels above it.
                int left = Control.MousePosition.X-  m_tipTime.Width / 2;
                Rectangle r = this.tbVolume.RectangleToScreen(tbVolume.ClientRectangle);
                if (left < r.Left) left = r.Left;
                else if (left + m_tipTime.Width > r.Right) left = r.Right - m_tipTime.Width;
                Point p = new Point(left, r.Top-18);
                m_tipTime.Show(p, string.Format("{0}", args.Value));
            }
        }

        /// <summary>
        /// The release handler of the volume slider.
        /// </summary>
        void tbVolume_UserTacked(object sender, XTackBarValueChangedEventArgs args)
        {
            // Volume is applied only on release; during the drag only the tip changes.
            m_player.SetVolume(args.Value);
            if (m_tipTime.Visible) m_tipTime.Hide();
        }

        #endregion

        #region 事件函数
         /// <summary>
         /// Runs when the user releases the progress slider.
         /// </summary>
         void tbProc_UserTacked(object sender, XTackBarValueChangedEventArgs args)
        {
            // Releasing the slider while stopped seeks nothing.
            if (!m_player.CheckStatus(PlayerStatus.Stop))
            {
                m_player.Seek(args.Value);
                // OnTack is still false here, so this only refreshes the label. The slider already
                // sits at args.Value, and the next line lets Position drive it again.
                this.Position = args.Value;
            }
            if (m_tipTime.Visible) m_tipTime.Hide();
            this.OnTack = true;
        }
        /// <summary>
        /// Runs while the progress thumb moves. Only user drags show the tip; programmatic changes
        /// are ignored.
        /// </summary>
        void tbProc_TackValueChanged(object sender, XTackBarValueChangedEventArgs args)
        {
            if (args.UserDrag)
            {
                if (this.OnTack)
                {
                    // A drag suspends slider updates from Position until UserTacked sets OnTack
                    // back to true.
                    this.OnTack = false;
                }
                TimeSpan p = TimeSpan.FromSeconds(args.Value);
                // The tip is clamped within the bar's screen bounds. The bar is top-level, so Left
                // and Right are already screen coordinates.
                int left = Control.MousePosition.X - m_tipTime.Width / 2;
                if (left < this.Left) left = this.Left;
                else if (left + m_tipTime.Width > this.Right) left = this.Right - m_tipTime.Width;
                Point pt = new Point(left, this.Top - 20);
                // The tip's format depends on the dragged time itself, not on the label format. On
                // a 2-hour file, dragging to 3000 seconds shows "50:00".
                if(p.Hours>0)
                    m_tipTime.Show(pt, string.Format(
                                        "{0:00}:{1:00}:{2:00}"
                                        , p.Hours
                                        ,p.Minutes,p.Seconds));
                else
                    m_tipTime.Show(pt, string.Format(
                                       "{0:00}:{1:00}"
                                       , p.Minutes,p.Seconds));
            }

        }

        /// <summary>
        /// Drives showing and fading of the bar from the cursor's height over the player.
        /// </summary>
        void m_player_MouseMove(object sender, MouseEventArgs e)
        {
            // When HideControlBar is true, this handler neither shows, hides nor fades the bar.
            if (!m_player.HideControlBar)
            {
                Point p = m_player.PointToClient(Control.MousePosition);
                // The upper half routes through the leave handler, which hides only under that
                // same outside-the-player test.
                if (p.Y <= m_halfHigh && this.Visible) m_player_MouseLeave(this, e);
                else if (p.Y > m_halfHigh)
                {
                    if (!this.Visible && m_player.Visible)
                    {
                        this.Show(m_player);
                        // The bar is its own top-level form, so it is placed in screen
                        // coordinates: centred, 5 pixels above the player's bottom edge.
                        this.Location = m_player.PointToScreen(new Point((m_player.Width-this.Width) / 2, m_player.Height - this.Height-5));
                        Form f = m_player.TopLevelControl as Form;
                        // Showing the bar activates it, so activation is handed back to the
                        // player's form.
                        f.Activate();
                    }
                    // Opacity grows from 0 at the player's midline to 1 at m_step pixels below it.
                    // With a player 400 high and a bar 68 high, halfHigh is 200 and m_step is 122,
                    // so y=261 gives 0.5 and y≥322 gives 1. Before the first SizeChanged, m_step
                    // is 0, v is +Infinity and opacity clamps to 1.
                    double v = (p.Y - m_halfHigh) / m_step;
                    this.Opacity = Math.Min(v, 1);
                }
            }
        }


         /// <summary>
         /// Example: a 600x400 player gives width 560, m_halfHigh 200 and m_step 200-(68+10)=122.
         /// The location is (20, 327) in player coordinates, converted to screen.
         /// </summary>
         void m_player_SizeChanged(object sender, EventArgs e)
        {
            m_halfHigh = m_player.Height / 2;
            // The bar stays 40 pixels narrower than the player, so it is centred with 20 pixels on
            // each side.
            this.Width = m_player.Width - 40;
            // Ramp length: half the player's height minus the bar's height and a 10-pixel margin.
            m_step = m_halfHigh - (this.Height + 10);
            this.Location = m_player.PointToScreen(new Point((m_player.Width - this.Width) / 2, m_player.Height - this.Height - 5));
        }
         void m_player_MouseLeave(object sender, EventArgs e)
         {
             // The player's MouseLeave also fires when the pointer moves onto this bar, which is a
             // separate window. Hide only once the cursor is really outside the player's client
             // area.
             if (!m_player.ClientRectangle.Contains(m_player.PointToClient(Control.MousePosition)))
             {
                 // Releases any mouse capture the bar holds before it is hidden.
                 this.Capture = false;
                 this.Hide();
                 // Opacity is reset so the bar reappears fully transparent until MouseMove applies
                 // the fade value.
                 this.Opacity = 0;
             }
         }
         /// <summary>
         /// Leaving the bar itself runs the same outside-the-player test, so moving off the bar and
         /// out of the player hides it.
         /// </summary>
         protected override void OnMouseLeave(EventArgs e)
         {
             base.OnMouseLeave(e);
             this.m_player_MouseLeave(this, e);
         }
        #endregion
         /// <summary>
         /// Fills the six arguments from m_position and m_duration. With duration 300 and position
         /// 65 the short format gives "01:05/05:00". With duration 3725 and position 65 the long
         /// format gives "00:01:05/01:02:05".
         /// </summary>
         private void FormatTime()
         {
             // The setters may run off the UI thread, so the label write is marshalled onto it.
             if (InvokeRequired)
                 this.Invoke(FormatTime);
             else
                 this.labTime.Text = string.Format(m_fmtTime,m_position.Hours,m_position.Minutes,m_position.Seconds,
                 m_duration.Hours, m_duration.Minutes, m_duration.Seconds);
         }
         protected override void OnLoad(EventArgs e)
         {
             base.OnLoad(e);
             // Showing and hiding once creates the tip's window before the first drag needs it.
             this.m_tipTime.Show();
             this.m_tipTime.Hide();
         }
         /// <summary>
         /// Any status other than Stop sends the click to Pause. From Stop, playback starts only if
         /// the player has a file name.
         /// </summary>
         private void btnPlay_Click(object sender, EventArgs e)
         {
             if (!m_player.CheckStatus(PlayerStatus.Stop))
             {
                 m_player.Pause();
             } else
             {
                 if (!m_player.FileName.IsNullOrEmpty())
                 {
                     m_player.Play();
                 }
             }
         }

         /// <summary>
         /// The direction is chosen by comparing the sender with btnBack, not by reading the
         /// buttons' Tag values. Example: Position 5 goes back to max(-5,0)=0. Position 295 with
         /// Duration 300 goes forward to 300.
         /// </summary>
         private void btnBackFwd_Click(object sender, EventArgs e)
         {
             if (sender == this.btnBack)
             {
                 int n =Position - 10;
                 // Assigning Position refreshes the label before seeking. The result is clamped to
                 // 0 here and to Duration on the forward side.
                 m_player.Seek(Position=Math.Max(n,0));
             }
             else
             {
                 int n = Position + 10;
                 m_player.Seek(Position=Math.Min(n,Duration));
             }
         }

         /// <summary>
         /// Calls Stop only when the player is not already stopped.
         /// </summary>
         private void btnStop_Click(object sender, EventArgs e)
         {
             if (!m_player.CheckStatus(PlayerStatus.Stop))
             {
                 m_player.Stop();
             }
         }

         /// <summary>
         /// While playing, the tooltip text is "暂停" (pause) and ToggleState is false. In every
         /// other status the text is "播放" (play) and ToggleState is true.
         /// </summary>
         private void m_player_StatusChanged(object sender, EventArgs e)
         {
             string s = "播放";
             if(m_player.CheckStatus(PlayerStatus.Play)){
                 s="暂停";
                 this.btnPlay.ToggleState=false;
             }else{
                 this.btnPlay.ToggleState = true;
             }
             this.m_tip.SetToolTip(this.btnPlay, s);
             if (m_player.CheckStatus(PlayerStatus.Stop))
             {
                 // Resetting Duration to 0 also picks the short format, giving "00:00/00:00".
                 this.Position=0;
                 this.Duration=0;
             }
         }
         /// <summary>
         /// The storage behind OnTack, OnMouse and InThread. It is implemented explicitly, so it is
         /// reachable only through IStatusble.
         /// </summary>
         int IStatusble.StatusNumber { get; set; }



         #region 加载UI
         /// <summary>
         /// Loads each button's image set by resource name. The play button also gets a second set
         /// as its toggle source.
         /// </summary>
         private void LoadUI()
         {
             btnPlay.MultiStatusSource = Bus.Tools.Images.ReadResMultiStatusImage("BtnPlaPause");
             btnPlay.ToggleMultSource = Bus.Tools.Images.ReadResMultiStatusImage("BtnPlay");
             btnBack.MultiStatusSource = Bus.Tools.Images.ReadResMultiStatusImage("BtnPlaBack");
             btnFwd.MultiStatusSource = Bus.Tools.Images.ReadResMultiStatusImage("BtnPlaFwd");
             btnStop.MultiStatusSource = Bus.Tools.Images.ReadResMultiStatusImage("BtnPlaStop");
         }
         #endregion

         /// <summary>
         /// Disposes the designer container, which owns m_tip.
         /// </summary>
         protected override void Dispose(bool disposing)
         {
             if (disposing && (components != null))
             {
                 components.Dispose();
             }
             base.Dispose(disposing);
         }

         /// <summary>
         /// Builds a 542x68 bar that starts at opacity 0, so it stays invisible until MouseMove
         /// fades it in. The volume slider runs from 0 to 100 and starts at 50. The progress
         /// slider's maximum is replaced when Duration is set.
         /// </summary>
         private void InitializeComponent()
         {
             this.components = new System.ComponentModel.Container();
             System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BMPlayerBar));
             this.btnPlay = new Simple.Forms.SButton();
             this.btnFwd = new Simple.Forms.SButton();
             this.btnBack = new Simple.Forms.SButton();
             this.labTime = new Simple.Forms.SLabel();
             this.m_tip = new System.Windows.Forms.ToolTip(this.components);
             this.btnStop = new Simple.Forms.SButton();
             this.tbVolume = new XTackBar();
             this.tbProc = new XTackBar();
             this.SuspendLayout();
             // 
             // btnPlay
             // 
             this.btnPlay.BackColor = System.Drawing.Color.Transparent;
             this.btnPlay.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
             this.btnPlay.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnPlay.BorderColor = System.Drawing.Color.Transparent;
             this.btnPlay.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnPlay.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnPlay.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnPlay.DisEnableDownStstus.CopyPropertyFrom = null;
             this.btnPlay.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnPlay.DisEnableDownStstus.GlassHeight = 0F;
             this.btnPlay.DisEnableDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnPlay.DisEnableDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnPlay.DisEnableDownStstus.InnerBorder = true;
             this.btnPlay.DisEnableDownStstus.Radius = 0;
             this.btnPlay.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnPlay.EnableStyleColor = false;
             this.btnPlay.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnPlay.GlassHeight = 0F;
             this.btnPlay.GradientEnd = System.Drawing.Color.Transparent;
             this.btnPlay.GradientStart = System.Drawing.Color.Transparent;
             this.btnPlay.InnerBorder = true;
             this.btnPlay.Location = new System.Drawing.Point(49, 22);
             this.btnPlay.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnPlay.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnPlay.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnPlay.MouseDownStstus.CopyPropertyFrom = null;
             this.btnPlay.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnPlay.MouseDownStstus.GlassHeight = 0F;
             this.btnPlay.MouseDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnPlay.MouseDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnPlay.MouseDownStstus.InnerBorder = true;
             this.btnPlay.MouseDownStstus.Radius = 0;
             this.btnPlay.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnPlay.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnPlay.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnPlay.MouseHoverStatus.BorderColor = System.Drawing.Color.Transparent;
             this.btnPlay.MouseHoverStatus.CopyPropertyFrom = null;
             this.btnPlay.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnPlay.MouseHoverStatus.GlassHeight = 0F;
             this.btnPlay.MouseHoverStatus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnPlay.MouseHoverStatus.GradientStart = System.Drawing.Color.Transparent;
             this.btnPlay.MouseHoverStatus.InnerBorder = true;
             this.btnPlay.MouseHoverStatus.Radius = 0;
             this.btnPlay.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnPlay.MultiStatusSource = null;
             this.btnPlay.Name = "btnPlay";
             this.btnPlay.Radius = 0;
             this.btnPlay.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnPlay.Size = new System.Drawing.Size(38, 38);
             this.btnPlay.StyleColor = System.Drawing.Color.Transparent;
             this.btnPlay.TabIndex = 0;
             this.btnPlay.TabOverrideLine = System.Drawing.Color.White;
             this.btnPlay.ToggleButton = true;
             this.btnPlay.UseVisualStyleBackColor = false;
             this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
             // 
             // btnFwd
             // 
             this.btnFwd.BackColor = System.Drawing.Color.Transparent;
             this.btnFwd.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
             this.btnFwd.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnFwd.BorderColor = System.Drawing.Color.Transparent;
             this.btnFwd.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnFwd.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnFwd.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnFwd.DisEnableDownStstus.CopyPropertyFrom = null;
             this.btnFwd.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnFwd.DisEnableDownStstus.GlassHeight = 0F;
             this.btnFwd.DisEnableDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnFwd.DisEnableDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnFwd.DisEnableDownStstus.InnerBorder = true;
             this.btnFwd.DisEnableDownStstus.Radius = 0;
             this.btnFwd.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnFwd.EnableStyleColor = false;
             this.btnFwd.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnFwd.GlassHeight = 0F;
             this.btnFwd.GradientEnd = System.Drawing.Color.Transparent;
             this.btnFwd.GradientStart = System.Drawing.Color.Transparent;
             this.btnFwd.InnerBorder = true;
             this.btnFwd.Location = new System.Drawing.Point(94, 27);
             this.btnFwd.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnFwd.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnFwd.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnFwd.MouseDownStstus.CopyPropertyFrom = null;
             this.btnFwd.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnFwd.MouseDownStstus.GlassHeight = 0F;
             this.btnFwd.MouseDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnFwd.MouseDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnFwd.MouseDownStstus.InnerBorder = true;
             this.btnFwd.MouseDownStstus.Radius = 0;
             this.btnFwd.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnFwd.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnFwd.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnFwd.MouseHoverStatus.BorderColor = System.Drawing.Color.Transparent;
             this.btnFwd.MouseHoverStatus.CopyPropertyFrom = null;
             this.btnFwd.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnFwd.MouseHoverStatus.GlassHeight = 0F;
             this.btnFwd.MouseHoverStatus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnFwd.MouseHoverStatus.GradientStart = System.Drawing.Color.Transparent;
             this.btnFwd.MouseHoverStatus.InnerBorder = true;
             this.btnFwd.MouseHoverStatus.Radius = 0;
             this.btnFwd.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnFwd.MultiStatusSource = null;
             this.btnFwd.Name = "btnFwd";
             this.btnFwd.Radius = 0;
             this.btnFwd.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnFwd.Size = new System.Drawing.Size(28, 28);
             this.btnFwd.StyleColor = System.Drawing.Color.Transparent;
             this.btnFwd.TabIndex = 2;
             this.btnFwd.TabOverrideLine = System.Drawing.Color.White;
             this.btnFwd.Tag = "10";
             this.m_tip.SetToolTip(this.btnFwd, "前进10秒");
             this.btnFwd.UseVisualStyleBackColor = false;
             this.btnFwd.Click += new System.EventHandler(this.btnBackFwd_Click);
             // 
             // btnBack
             // 
             this.btnBack.BackColor = System.Drawing.Color.Transparent;
             this.btnBack.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
             this.btnBack.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnBack.BorderColor = System.Drawing.Color.Transparent;
             this.btnBack.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnBack.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnBack.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnBack.DisEnableDownStstus.CopyPropertyFrom = null;
             this.btnBack.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnBack.DisEnableDownStstus.GlassHeight = 0F;
             this.btnBack.DisEnableDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnBack.DisEnableDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnBack.DisEnableDownStstus.InnerBorder = true;
             this.btnBack.DisEnableDownStstus.Radius = 0;
             this.btnBack.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnBack.EnableStyleColor = false;
             this.btnBack.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnBack.GlassHeight = 0F;
             this.btnBack.GradientEnd = System.Drawing.Color.Transparent;
             this.btnBack.GradientStart = System.Drawing.Color.Transparent;
             this.btnBack.InnerBorder = true;
             this.btnBack.Location = new System.Drawing.Point(14, 27);
             this.btnBack.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnBack.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnBack.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnBack.MouseDownStstus.CopyPropertyFrom = null;
             this.btnBack.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnBack.MouseDownStstus.GlassHeight = 0F;
             this.btnBack.MouseDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnBack.MouseDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnBack.MouseDownStstus.InnerBorder = true;
             this.btnBack.MouseDownStstus.Radius = 0;
             this.btnBack.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnBack.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnBack.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnBack.MouseHoverStatus.BorderColor = System.Drawing.Color.Transparent;
             this.btnBack.MouseHoverStatus.CopyPropertyFrom = null;
             this.btnBack.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnBack.MouseHoverStatus.GlassHeight = 0F;
             this.btnBack.MouseHoverStatus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnBack.MouseHoverStatus.GradientStart = System.Drawing.Color.Transparent;
             this.btnBack.MouseHoverStatus.InnerBorder = true;
             this.btnBack.MouseHoverStatus.Radius = 0;
             this.btnBack.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnBack.MultiStatusSource = null;
             this.btnBack.Name = "btnBack";
             this.btnBack.Radius = 0;
             this.btnBack.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnBack.Size = new System.Drawing.Size(28, 28);
             this.btnBack.StyleColor = System.Drawing.Color.Transparent;
             this.btnBack.TabIndex = 3;
             this.btnBack.TabOverrideLine = System.Drawing.Color.White;
             this.btnBack.Tag = "-10";
             this.m_tip.SetToolTip(this.btnBack, "后退10秒");
             this.btnBack.UseVisualStyleBackColor = false;
             this.btnBack.Click += new System.EventHandler(this.btnBackFwd_Click);
             // 
             // labTime
             // 
             this.labTime.AutoSize = true;
             this.labTime.BackColor = System.Drawing.Color.Transparent;
             this.labTime.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.labTime.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.labTime.BorderColor = System.Drawing.Color.Transparent;
             this.labTime.FeatheredColor = System.Drawing.Color.Transparent;
             this.labTime.ForeColor = System.Drawing.Color.White;
             this.labTime.GlassHeight = 0F;
             this.labTime.GradientEnd = System.Drawing.Color.Transparent;
             this.labTime.GradientStart = System.Drawing.Color.Transparent;
             this.labTime.InnerBorder = true;
             this.labTime.LightWidth = 0;
             this.labTime.Location = new System.Drawing.Point(167, 36);
             this.labTime.Name = "labTime";
             this.labTime.Radius = 0;
             this.labTime.RoundStyle = Simple.Forms.RoundStyle.All;
             this.labTime.Size = new System.Drawing.Size(71, 15);
             this.labTime.TabIndex = 6;
             this.labTime.Text = "00:00/00:00";
             // 
             // btnStop
             // 
             this.btnStop.BackColor = System.Drawing.Color.Transparent;
             this.btnStop.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
             this.btnStop.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnStop.BorderColor = System.Drawing.Color.Transparent;
             this.btnStop.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnStop.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnStop.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnStop.DisEnableDownStstus.CopyPropertyFrom = null;
             this.btnStop.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnStop.DisEnableDownStstus.GlassHeight = 0F;
             this.btnStop.DisEnableDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnStop.DisEnableDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnStop.DisEnableDownStstus.InnerBorder = true;
             this.btnStop.DisEnableDownStstus.Radius = 0;
             this.btnStop.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnStop.EnableStyleColor = false;
             this.btnStop.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnStop.GlassHeight = 0F;
             this.btnStop.GradientEnd = System.Drawing.Color.Transparent;
             this.btnStop.GradientStart = System.Drawing.Color.Transparent;
             this.btnStop.InnerBorder = true;
             this.btnStop.Location = new System.Drawing.Point(129, 27);
             this.btnStop.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnStop.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnStop.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
             this.btnStop.MouseDownStstus.CopyPropertyFrom = null;
             this.btnStop.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnStop.MouseDownStstus.GlassHeight = 0F;
             this.btnStop.MouseDownStstus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnStop.MouseDownStstus.GradientStart = System.Drawing.Color.Transparent;
             this.btnStop.MouseDownStstus.InnerBorder = true;
             this.btnStop.MouseDownStstus.Radius = 0;
             this.btnStop.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnStop.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
             this.btnStop.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Top | Simple.Forms.FeatheredStyle.Bottom;
             this.btnStop.MouseHoverStatus.BorderColor = System.Drawing.Color.Transparent;
             this.btnStop.MouseHoverStatus.CopyPropertyFrom = null;
             this.btnStop.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
             this.btnStop.MouseHoverStatus.GlassHeight = 0F;
             this.btnStop.MouseHoverStatus.GradientEnd = System.Drawing.Color.Transparent;
             this.btnStop.MouseHoverStatus.GradientStart = System.Drawing.Color.Transparent;
             this.btnStop.MouseHoverStatus.InnerBorder = true;
             this.btnStop.MouseHoverStatus.Radius = 0;
             this.btnStop.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnStop.MultiStatusSource = null;
             this.btnStop.Name = "btnStop";
             this.btnStop.Radius = 0;
             this.btnStop.RoundStyle = Simple.Forms.RoundStyle.All;
             this.btnStop.Size = new System.Drawing.Size(28, 28);
             this.btnStop.StyleColor = System.Drawing.Color.Transparent;
             this.btnStop.TabIndex = 2;
             this.btnStop.TabOverrideLine = System.Drawing.Color.White;
             this.btnStop.UseVisualStyleBackColor = false;
             this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
             // 
             // tbVolume
             // 
             this.tbVolume.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
             this.tbVolume.BackColor = System.Drawing.Color.Transparent;
             this.tbVolume.EnableProcessColor = true;
             this.tbVolume.LineHeight = 7;
             this.tbVolume.Location = new System.Drawing.Point(449, 36);
             this.tbVolume.MaxValue = 100;
             this.tbVolume.MinValue = 0;
             this.tbVolume.Name = "tbVolume";
             this.tbVolume.ProcessColor = System.Drawing.Color.DeepSkyBlue;
             this.tbVolume.Size = new System.Drawing.Size(87, 26);
             this.tbVolume.TabIndex = 5;
             this.tbVolume.TackBarColor = System.Drawing.Color.FromArgb(51, 161, 224);
             this.tbVolume.TackBarSize = new System.Drawing.Size(12, 14);
             this.tbVolume.TackLineEndColor = System.Drawing.Color.Gainsboro;
             this.tbVolume.TackLineStartColor = System.Drawing.Color.Gainsboro;
             this.tbVolume.Value = 50;
             // 
             // tbProc
             // 
             this.tbProc.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
             this.tbProc.BackColor = System.Drawing.Color.Transparent;
             this.tbProc.EnableProcessColor = true;
             this.tbProc.LineHeight = 8;
             this.tbProc.Location = new System.Drawing.Point(8, -2);
             this.tbProc.MaxValue = 3;
             this.tbProc.MinValue = 0;
             this.tbProc.Name = "tbProc";
             this.tbProc.ProcessColor = System.Drawing.Color.LightSkyBlue;
             this.tbProc.Size = new System.Drawing.Size(528, 28);
             this.tbProc.TabIndex = 4;
             this.tbProc.TackBarColor = System.Drawing.Color.Silver;
             this.tbProc.TackBarSize = new System.Drawing.Size(12, 15);
             this.tbProc.TackLineEndColor = System.Drawing.Color.Gray;
             this.tbProc.TackLineStartColor = System.Drawing.Color.Gray;
             this.tbProc.Value = 0;
             // 
             // BMPlayerBar
             // 
             this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
             this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
             this.AutoStyle = Simple.Forms.FormAutoStyle.None;
             this.BackColor = System.Drawing.Color.SteelBlue;
             this.CanResize = false;
             this.ClientSize = new System.Drawing.Size(542, 68);
             this.ControlBox = false;
             this.Controls.Add(this.labTime);
             this.Controls.Add(this.tbVolume);
             this.Controls.Add(this.btnBack);
             this.Controls.Add(this.btnStop);
             this.Controls.Add(this.btnFwd);
             this.Controls.Add(this.btnPlay);
             this.Controls.Add(this.tbProc);
             this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
             this.IconImage = ((System.Drawing.Bitmap)(resources.GetObject("$this.IconImage")));
             this.Name = "BMPlayerBar";
             this.Opacity = 0D;
             this.Radius = 10;
             this.ShowIcon = false;
             this.ShowInTaskbar = false;
             this.TransparentCaption = true;
             this.ResumeLayout(false);
             this.PerformLayout();
         }

    }//end of class 
}
