/*
 * A WinForms control that plays a media file by starting an external player process that draws
 * into the control's window handle. The control drives the player with text commands written to
 * its standard input and follows its progress by parsing the lines it prints. Image files are
 * shown as the control's background instead, and no process is started for them. Play builds the
 * command line and sets the status to Loading; the output handler then records the video size and
 * duration and switches the status to Play. While playing, a one-second timer asks the player for
 * its position. Every status change goes through SetPStus, which moves the work onto the UI thread
 * and raises StatusChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Forms;
using Bus.Tools;
using Simple;
using Simple.Forms;

using Timer = System.Timers.Timer;

namespace Bus.PubUI
{
	public class BMPlayer : UserControl, Simple.IStatusble
	{
		/// <summary>
		/// Bit flags kept in the IStatusble status number and read or written through GetStatus and
		/// SetStatus.
		/// </summary>
		const int STUS_AUTOPLAY = 1;
		const int STUS_LOOP = 2;
		const int STUS_HIDE_CTRLBAR = 4;

		/// <summary>
		/// Extensions, compared lower-cased, that Play shows as a background image instead of
		/// starting the player.
		/// </summary>
		private static string[] s_imgExts = new string[] { ".jpg", ".jpeg", ".png", ".bmp" };
		/// <summary>
		/// {0} is the file path, {1} is the control's window handle that the player draws into and {2} is the volume (0-100).
		/// -slave lets commands be written to standard input.
		/// </summary>
		private static string s_fmtPlayer = "\"{0}\" -wid {1} -slave -quiet -nokeepaspect -osdlevel 0 -framedrop -colorkey 0x000000 -mc 1 -vo direct3d -af volume=1 -volume {2}";
		/// <summary>
		/// Finds the first "WxH =&gt;" in a "VO: " line, so "VO: [direct3d] 640x480 =&gt; 640x480"
		/// gives groups 640 and 480.
		/// </summary>
		private static Regex s_patWH = new Regex(@"(\d{1,6})x(\d{1,6}) =>", RegexOptions.IgnoreCase);

		/// <summary>
		/// Runs asynchronously with standard input redirected, so WriteLine sends commands to the
		/// player and its output arrives through OutputReceived.
		/// </summary>
		private BProcessor m_procPalyer = new BProcessor(Path.Combine(Pather.DomainPath, @"Util\mplayer.exe")) { AsyncExecute = true, RedirectStandardInput = true };
		private BMPlayerBar m_playbar = null;
		private DivWindow m_div = new DivWindow();

		private string m_fileName = string.Empty;
		private FileRotate m_rotate = FileRotate.None;

		private Timer m_posTimer;
		private System.ComponentModel.IContainer components = null;

		public string FileName
		{
			get { return m_fileName; }
			set
			{
				m_fileName = value;
			}
		}

		public bool AutoPlay
		{
			get { return this.GetStatus(STUS_AUTOPLAY); }
			set { this.SetStatus(STUS_AUTOPLAY, value); }
		}

		public bool Loop
		{
			get { return this.GetStatus(STUS_LOOP); }
			set
			{
				// While stopped only the flag is stored; the VO handler sends it later by
				// assigning Loop to itself. True sends "loop 0 1" and false sends "loop -1 1".
				this.SetStatus(STUS_LOOP, value);

				if (!GetPStus(PlayerStatus.Stop))
					m_procPalyer.WriteLine(string.Format("loop {0} 1", value ? 0 : -1));
			}
		}

		public FileRotate Rotate
		{
			get { return m_rotate; }
			set { m_rotate = value; }
		}

		public PlayerStatus Status
		{
			get;
			private set;
		}

		public double Position
		{
			get;
			private set;
		}

		public double Duration
		{
			get;
			private set;
		}

		public Size VideoSize
		{
			get;
			private set;
		}

		public int StartTime
		{
			get;
			set;
		}

		internal bool HideControlBar
		{
			get { return this.GetStatus(STUS_HIDE_CTRLBAR); }
			set { this.SetStatus(STUS_HIDE_CTRLBAR, value); }
		}

		#region 状态

		/// <summary>
		/// With add true, Loading is ORed in, and any other state replaces the status but keeps the
		/// Loading bit. With add false, the status is replaced outright, which clears Loading. For
		/// example, from Loading, SetPStus(Play) gives Play|Loading, while SetPStus(Play, false)
		/// gives Play. The position timer runs only while Play is set. The loading overlay follows
		/// the Loading bit, and StatusChanged fires only on a real change.
		/// </summary>
		private void SetPStus(PlayerStatus stus, bool add = true)
		{
			// Process events arrive on worker threads, so the call re-enters itself through Invoke
			// on the UI thread.
			if (InvokeRequired)
			{
				try
				{
					if (!this.Disposing && !this.IsDisposed)
						this.Invoke<PlayerStatus, bool>(SetPStus, stus, add);
				}
				catch
				{
					// 子线程直接操作控件时可能发生空指针异常，且与 Dispose() 、 IsDisposed 以及 InvokeRequired 
					// 的判断无关。在此暂时用 try、catch 兼容。
				}
			}
			else
			{
				PlayerStatus oldStatus = this.Status;

				// PlayerStatus.Stop 状态独占。
				if (stus == PlayerStatus.Stop)
				{
					this.Status = stus;

					m_posTimer.Enabled = false;
				}
				else
				{
					if (add)
					{
						// PlayerStatus.Loading 可与其它状态共存。
						if (stus == PlayerStatus.Loading)
							this.Status |= stus;
						else
							this.Status = stus | (Status & PlayerStatus.Loading);
					}
					else
						this.Status = stus;

					// 播放状态轮询位置
					if (GetPStus(PlayerStatus.Play) && !m_posTimer.Enabled)
						m_posTimer.Enabled = true;
					else if (!GetPStus(PlayerStatus.Play) && m_posTimer.Enabled)
						m_posTimer.Enabled = false;
				}

				// loading 状态修改
				if (GetPStus(PlayerStatus.Loading) && !m_div.Visible)
				{
					m_div.Show(this, "正在加载文件……", false);
					(this.TopLevelControl as Form).Activate();
				}
				else if (!GetPStus(PlayerStatus.Loading) && m_div.Visible)
					m_div.Hide();

				if (oldStatus != Status)
					OnStatusChanged(EventArgs.Empty);

			}
		}

		/// <summary>
		/// Stop matches only when the status equals Stop exactly; any other value needs all of its
		/// bits set, so Play|Loading satisfies both Play and Loading.
		/// </summary>
		private bool GetPStus(PlayerStatus stus)
		{
			bool rst = stus == PlayerStatus.Stop && this.Status == stus;

			if (stus != PlayerStatus.Stop)
			{
				rst = (this.Status & stus) == stus;
			}

			return rst;

		}

		#endregion

		public event EventHandler TimePositionChanged;

		protected void OnTimePositionChanged(EventArgs e)
		{
			TimePositionChanged?.Invoke(this, e);
		}

		public event EventHandler StatusChanged;

		protected void OnStatusChanged(EventArgs e)
		{
			StatusChanged?.Invoke(this, e);
		}

		#region 构造函数

		public BMPlayer()
		{
			this.InitializeComponent();
			// The play bar gets a reference to this control; the process handlers are hooked once
			// here and stay for the control's lifetime.
			this.m_playbar = new BMPlayerBar(this);

			m_procPalyer.OutputReceived += m_procPalyer_OutputReceived;
			m_procPalyer.Exited += m_procPalyer_Exited;
		}

		public BMPlayer(Hashtable options)
			: this()
		{
			try
			{
				// Volume defaults to 50 and start to 0; an exception skips whatever assignments
				// remain.
				m_playbar.Volume = Simple.Expansion.ToInt32(options["volume"], 50);
				StartTime = Simple.Expansion.ToInt32(options["start"], 0);
			}
			catch { }

		}

		#endregion

		#region 重写方法

		/// <summary>
		/// 初始化播放条
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Screen coordinates, centered horizontally and 5 pixels above the bottom edge; with
			// width 665 and a bar 400 wide, x is 132.
			m_playbar.Location = this.PointToScreen(new Point((this.Width - m_playbar.Width) / 2, this.Height - m_playbar.Height - 5));
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (!this.Visible && m_playbar.Visible)
			{
				m_playbar.Hide();
				m_playbar.Opacity = 0;
			}
		}

		int Simple.IStatusble.StatusNumber { get; set; }

		#endregion

		#region 播放器事件

		private void m_posTimer_Tick(object sender, ElapsedEventArgs e)
		{
			// The answer comes back as an ANS_TIME_POSITION line in the output handler.
			if (GetPStus(PlayerStatus.Play) && !m_procPalyer.HasExited)
				m_procPalyer.WriteLine("get_time_pos");
		}

		private void m_procPalyer_Exited(object sender, EventArgs e)
		{
			if (!this.Disposing && !this.IsDisposed)
				// 某些环境中（如 Visual Studio 集成环境）无法更改父窗口状态，此处使用线程更改。
				SetPStus(PlayerStatus.Stop);
		}

		/// <summary>
		/// Runs on a worker thread and dispatches on the line's prefix; any exception is shown in a
		/// message box on the UI thread.
		/// </summary>
		private void m_procPalyer_OutputReceived(object sender, DataReceivedEventArgs e)
		{
			try
			{
				Action act = null;
				string line = e.Data;
				if (line == null || this.Disposing)
					return;

				if (line != null && line.StartsWith("ANS_TIME_POSITION="))
				{
					// 18 is the length of "ANS_TIME_POSITION=", so "ANS_TIME_POSITION=12.5" gives
					// 12.5.
					Position = Simple.Expansion.ToDouble(line.Substring(18));
					// 避免没有接相应的 *ended* 事件引起位置溢出
					if (Position > Duration)
					{
						// This also happens while Duration is still 0, before any ANS_LENGTH has
						// arrived, and it asks for the length again.
						m_procPalyer.WriteLine("vo_fullscreen 1");
						m_procPalyer.WriteLine("get_time_length");
					}

					// 简单区分音、视频，以免 mplayer 是识别其为视频而更改窗口后黑屏（由于外部音频宽、高被置为 0）
					if (Duration > Position)
						// 原则上本事件需指定接受者，但考虑到此控件窗体应为非 TopLevelControl。是以，不需要父容器处理基柱
						this.Invoke(() =>
					 {
						 // Reached only when Duration exceeds Position. The first such answer
						 // while Loading sets plain Play, which clears Loading and hides the
						 // overlay.
						 if (GetPStus(PlayerStatus.Loading))
							 SetPStus(PlayerStatus.Play, false);

						 m_playbar.Position = (int)Position;

						 OnTimePositionChanged(EventArgs.Empty);
					 });
				}
				else if (line.StartsWith("Exiting..."))
					SetPStus(PlayerStatus.Stop);
				else if (line.StartsWith("VO: "))
				{
					Match m = s_patWH.Match(line);
					if (m.Success)
					{
						// 文件类型为视频
						VideoSize = new Size(Simple.Expansion.ToInt32(m.Groups[1].Value), Simple.Expansion.ToInt32(m.Groups[2].Value));

						// A VO line means there is video output, so loading ends here and the
						// stored loop and volume settings are sent to the now-running player.
						SetPStus(PlayerStatus.Play, false);
						// 若不显式调用 GET_TIME_LENGTH，则 ANS_LENGTH 可能不会被返回
						this.Loop = this.Loop;
						SetVolume(m_playbar.Volume);
						m_procPalyer.WriteLine("vo_fullscreen 1");
						m_procPalyer.WriteLine("get_time_length");
					}
				}
				else if (line.StartsWith("ANS_LENGTH="))
				{
					{
						// Position 事件理论上接受者为 this，但考虑到此控件窗体应为非 TopLevelControl。是以，不需要父容器处理基柱
						if (InvokeRequired)
							this.Invoke(act ?? (act = () =>
						  {
							  // 11 is the length of "ANS_LENGTH=", so "ANS_LENGTH=90.00" sets
							  // Duration and the bar's maximum to 90. A positive StartTime then
							  // moves the bar to that second.
							  m_playbar.Duration = (int)(Duration = Simple.Expansion.ToDouble(line.Substring(11)));

							  if (StartTime > 0)
							  {
								  m_playbar.Position = this.StartTime;
							  }
						  }));
					}
				}
				else if (line.StartsWith("Connecting to server "))
				{
					// For a network source, Loading is shown while connecting and a position
					// request is sent.
					SetPStus(PlayerStatus.Loading);
					RefreshPos();
				}
			}
			catch (Exception ex)
			{
				if (this.InvokeRequired)
					this.Invoke(new Action(() => Simple.Forms.MsgBox.Show("打开文件时发生异常！", ex)));
				else
					Simple.Forms.MsgBox.Show("打开文件时发生异常！", ex);
			}

		}

		#endregion

		#region 播放控制

		public void Play(string filename)
		{
			FileName = filename;

			if (AutoPlay)
				Play();
		}

		public void Play()
		{
			// Any running playback is quit, or killed if it is still alive, before a new file
			// starts.
			if (!GetPStus(PlayerStatus.Stop))
			{
				Stop();
				if (!m_procPalyer.HasExited)
				{
					m_procPalyer.Kill();
				}
			}

			if (FileName.IsNullOrEmpty())
				throw new ArgumentNullException("FileName");

			// Only rooted paths are checked, so relative names pass straight to the player.
			if (Path.IsPathRooted(FileName) && !File.Exists(FileName))
				throw new FileNotFoundException(string.Format("文件“{0}”不存在！", FileName));

			if (Array.IndexOf(s_imgExts, Path.GetExtension(FileName).ToLower()) < 0)
			{
				// Quotes become %22 so the name cannot end the quoted argument early.
				StringBuilder cmdPlayer = new StringBuilder(string.Format(s_fmtPlayer,
					FileName.Replace("\"", "%22"), this.Handle, m_playbar.Volume));

				if (StartTime > 0)
					cmdPlayer.AppendFormat(" -ss {0}", StartTime);

				// Each set flag appends its own filter, so Rotate90|FlipHoz adds "rotate=1" and
				// then "mirror".
				if (Rotate != FileRotate.None)
				{
					if ((m_rotate & FileRotate.Rotate90) == FileRotate.Rotate90)
						cmdPlayer.Append(" -vf-add rotate=1");

					if ((m_rotate & FileRotate.Rotate180) == FileRotate.Rotate180)
						cmdPlayer.Append(" -vf-add rotate=2");

					if ((m_rotate & FileRotate.FlipHoz) == FileRotate.FlipHoz)
						cmdPlayer.Append(" -vf-add mirror");

					if ((m_rotate & FileRotate.FlipVert) == FileRotate.FlipVert)
						cmdPlayer.Append(" -vf-add flip");
				}

				m_procPalyer.Start(cmdPlayer.ToString());

				// Loading lasts until the output reports a VO line or a position.
				SetPStus(PlayerStatus.Loading);
			}
			else
			{
				// Marks image mode; Stop uses this flag to dispose the image and restore the
				// default background.
				HideControlBar = true;
				this.BackgroundImage = Rotate == FileRotate.None ?
					Image.FromFile(FileName) :
					Bus.Tools.Images.RotateImage(FileName, Rotate);

				var imgSize = this.BackgroundImage.Size;
				// Zoom is used when either side is larger than the control, so 800x400 in a
				// 665x511 control zooms.
				if (imgSize.Width > this.Width || imgSize.Height > this.Height)
					this.BackgroundImageLayout = ImageLayout.Zoom;
				else
					this.BackgroundImageLayout = ImageLayout.Center;

				SetPStus(PlayerStatus.Play, false);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			var imgSize = this.BackgroundImage.Size;
			if (imgSize.Width > this.Width || imgSize.Height > this.Height)
				this.BackgroundImageLayout = ImageLayout.Zoom;
			else
				this.BackgroundImageLayout = ImageLayout.Center;
		}

		public void Pause()
		{
			// The player's pause command toggles, so the status flips between Play and Pause; add
			// stays true, so a Loading bit is kept.
			if (!GetPStus(PlayerStatus.Stop) && !m_procPalyer.HasExited)
			{
				m_procPalyer.WriteLine("pause");

				// 播放
				if (GetPStus(PlayerStatus.Play))
					SetPStus(PlayerStatus.Pause);
				// 暂停
				else
					SetPStus(PlayerStatus.Play);
			}
		}

		public void Seek(int seconds)
		{
			if (!GetPStus(PlayerStatus.Stop))
			{
				// pausing_keep leaves a paused player paused after the seek.
				m_procPalyer.WriteLine(string.Format("pausing_keep seek {0} 2", seconds));
			}
		}

		public void Stop()
		{
			if (!GetPStus(PlayerStatus.Stop) && !m_procPalyer.HasExited)
			{
				// The player gets 1000 ms to exit after "quit" before it is killed.
				m_procPalyer.WriteLine("quit");

				if (!m_procPalyer.WaitForExit(1000))
				{
					m_procPalyer.Kill();
				}
			}

			Position = Duration = 0;

			// Image mode sets Stop here; for video, Stop comes from the process's Exited event or
			// its "Exiting..." line.
			if (HideControlBar)
			{
				if (this.BackgroundImage != null)
					this.BackgroundImage.Dispose();
				this.BackgroundImage = Bus.PubUI.Properties.Resources.VideoBG;
				this.BackgroundImageLayout = ImageLayout.Center;
				HideControlBar = false;

				SetPStus(PlayerStatus.Stop, false);
			}

			m_playbar.Hide();

			m_div.Hide();
		}

		public void SetVolume(int volume)
		{
			if (!GetPStus(PlayerStatus.Stop) && !m_procPalyer.HasExited)
			{
				m_procPalyer.WriteLine(string.Format("volume {0} 1", volume));
				// The bar is updated only when its value differs, which keeps it in step with the
				// volume the player received.
				if (m_playbar.Volume != volume)
					m_playbar.Volume = volume;
			}
		}

		/// <summary>
		/// 检查当前状态，可同时组合检查多个状态
		/// </summary>
		/// <param name="stus">需检查的状态</param>
		/// <returns></returns>
		public bool CheckStatus(PlayerStatus stus)
		{
			return GetPStus(stus);
		}

		public void RefreshPos()
		{
			// pausing_keep lets the position be read without resuming a paused player.
			if (!m_procPalyer.HasExited)
				m_procPalyer.WriteLine("pausing_keep get_time_pos");
		}

		#endregion

		#region 组建设计器生成的代码

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				// Stop runs before the process is disposed, so the quit command can still be
				// written.
				Stop();
				m_procPalyer.Dispose();
				m_playbar.Dispose();
				m_div.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.m_posTimer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.m_posTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // m_posTimer
            // 
            this.m_posTimer.Interval = 1000D;
            this.m_posTimer.SynchronizingObject = this;
            this.m_posTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.m_posTimer_Tick);
            // 
            // BMPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DimGray;
            this.BackgroundImage = Bus.PubUI.Properties.Resources.VideoBG;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DoubleBuffered = true;
            this.Name = "BMPlayer";
            this.Size = new System.Drawing.Size(665, 511);
            ((System.ComponentModel.ISupportInitialize)(this.m_posTimer)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

	}
}
