namespace MasterBus
{
    partial class FrmContactSet
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmContactSet));
            this.radNoProxy = new System.Windows.Forms.RadioButton();
            this.radIEProxy = new System.Windows.Forms.RadioButton();
            this.radHTTP = new System.Windows.Forms.RadioButton();
            this.radSOCKS5 = new System.Windows.Forms.RadioButton();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.labHost = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.labPort = new System.Windows.Forms.Label();
            this.txtUid = new System.Windows.Forms.TextBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.labUid = new System.Windows.Forms.Label();
            this.labPwd = new System.Windows.Forms.Label();
            this.pnlProxy = new Simple.Forms.ILPanel();
            this.btnOK = new Simple.Forms.SButton();
            this.btnCancel = new Simple.Forms.SButton();
            this.btnTest = new Simple.Forms.SButton();
            this.pnlProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // radNoProxy
            // 
            this.radNoProxy.AutoSize = true;
            this.radNoProxy.BackColor = System.Drawing.Color.Transparent;
            this.radNoProxy.Location = new System.Drawing.Point(6, 6);
            this.radNoProxy.Name = "radNoProxy";
            this.radNoProxy.Size = new System.Drawing.Size(83, 16);
            this.radNoProxy.TabIndex = 0;
            this.radNoProxy.TabStop = true;
            this.radNoProxy.Text = "不使用代理";
            this.radNoProxy.UseVisualStyleBackColor = false;
            this.radNoProxy.CheckedChanged += new System.EventHandler(this.RadioProxy_CheckedChanged);
            // 
            // radIEProxy
            // 
            this.radIEProxy.AutoSize = true;
            this.radIEProxy.BackColor = System.Drawing.Color.Transparent;
            this.radIEProxy.Location = new System.Drawing.Point(6, 29);
            this.radIEProxy.Name = "radIEProxy";
            this.radIEProxy.Size = new System.Drawing.Size(107, 16);
            this.radIEProxy.TabIndex = 1;
            this.radIEProxy.TabStop = true;
            this.radIEProxy.Text = "使用IE代理设置";
            this.radIEProxy.UseVisualStyleBackColor = false;
            this.radIEProxy.CheckedChanged += new System.EventHandler(this.RadioProxy_CheckedChanged);
            // 
            // radHTTP
            // 
            this.radHTTP.AutoSize = true;
            this.radHTTP.BackColor = System.Drawing.Color.Transparent;
            this.radHTTP.Location = new System.Drawing.Point(6, 61);
            this.radHTTP.Name = "radHTTP";
            this.radHTTP.Size = new System.Drawing.Size(71, 16);
            this.radHTTP.TabIndex = 2;
            this.radHTTP.TabStop = true;
            this.radHTTP.Text = "HTTP代理";
            this.radHTTP.UseVisualStyleBackColor = false;
            this.radHTTP.CheckedChanged += new System.EventHandler(this.RadioProxy_CheckedChanged);
            // 
            // radSOCKS5
            // 
            this.radSOCKS5.AutoSize = true;
            this.radSOCKS5.BackColor = System.Drawing.Color.Transparent;
            this.radSOCKS5.Location = new System.Drawing.Point(133, 61);
            this.radSOCKS5.Name = "radSOCKS5";
            this.radSOCKS5.Size = new System.Drawing.Size(83, 16);
            this.radSOCKS5.TabIndex = 3;
            this.radSOCKS5.TabStop = true;
            this.radSOCKS5.Text = "SOCKS5代理";
            this.radSOCKS5.UseVisualStyleBackColor = false;
            this.radSOCKS5.CheckedChanged += new System.EventHandler(this.RadioProxy_CheckedChanged);
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(51, 84);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(100, 21);
            this.txtHost.TabIndex = 4;
            // 
            // labHost
            // 
            this.labHost.AutoSize = true;
            this.labHost.BackColor = System.Drawing.Color.Transparent;
            this.labHost.Location = new System.Drawing.Point(4, 87);
            this.labHost.Name = "labHost";
            this.labHost.Size = new System.Drawing.Size(41, 12);
            this.labHost.TabIndex = 12;
            this.labHost.Text = "地址：";
            // 
            // txtPort
            // 
            this.txtPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPort.Location = new System.Drawing.Point(207, 84);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(100, 21);
            this.txtPort.TabIndex = 5;
            this.txtPort.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            // 
            // labPort
            // 
            this.labPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labPort.AutoSize = true;
            this.labPort.BackColor = System.Drawing.Color.Transparent;
            this.labPort.Location = new System.Drawing.Point(160, 87);
            this.labPort.Name = "labPort";
            this.labPort.Size = new System.Drawing.Size(41, 12);
            this.labPort.TabIndex = 13;
            this.labPort.Text = "端口：";
            // 
            // txtUid
            // 
            this.txtUid.Location = new System.Drawing.Point(51, 111);
            this.txtUid.Name = "txtUid";
            this.txtUid.Size = new System.Drawing.Size(100, 21);
            this.txtUid.TabIndex = 6;
            // 
            // txtPwd
            // 
            this.txtPwd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPwd.Location = new System.Drawing.Point(207, 111);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.Size = new System.Drawing.Size(100, 21);
            this.txtPwd.TabIndex = 7;
            this.txtPwd.UseSystemPasswordChar = true;
            // 
            // labUid
            // 
            this.labUid.AutoSize = true;
            this.labUid.BackColor = System.Drawing.Color.Transparent;
            this.labUid.Location = new System.Drawing.Point(4, 114);
            this.labUid.Name = "labUid";
            this.labUid.Size = new System.Drawing.Size(41, 12);
            this.labUid.TabIndex = 14;
            this.labUid.Text = "帐号：";
            // 
            // labPwd
            // 
            this.labPwd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labPwd.AutoSize = true;
            this.labPwd.BackColor = System.Drawing.Color.Transparent;
            this.labPwd.Location = new System.Drawing.Point(160, 114);
            this.labPwd.Name = "labPwd";
            this.labPwd.Size = new System.Drawing.Size(41, 12);
            this.labPwd.TabIndex = 15;
            this.labPwd.Text = "密码：";
            // 
            // pnlProxy
            // 
            this.pnlProxy.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlProxy.BackColor = System.Drawing.Color.Transparent;
            this.pnlProxy.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlProxy.Controls.Add(this.radNoProxy);
            this.pnlProxy.Controls.Add(this.labPwd);
            this.pnlProxy.Controls.Add(this.radIEProxy);
            this.pnlProxy.Controls.Add(this.labPort);
            this.pnlProxy.Controls.Add(this.radHTTP);
            this.pnlProxy.Controls.Add(this.labUid);
            this.pnlProxy.Controls.Add(this.radSOCKS5);
            this.pnlProxy.Controls.Add(this.labHost);
            this.pnlProxy.Controls.Add(this.txtHost);
            this.pnlProxy.Controls.Add(this.txtPwd);
            this.pnlProxy.Controls.Add(this.txtUid);
            this.pnlProxy.Controls.Add(this.txtPort);
            this.pnlProxy.GradientAngle = 70;
            this.pnlProxy.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pnlProxy.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pnlProxy.Location = new System.Drawing.Point(6, 37);
            this.pnlProxy.Name = "pnlProxy";
            this.pnlProxy.Radius = 12;
            this.pnlProxy.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlProxy.Size = new System.Drawing.Size(322, 144);
            this.pnlProxy.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnOK.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnOK.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnOK.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnOK.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnOK.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnOK.DisEnableDownStstus.GlassHeight = 0F;
            this.btnOK.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnOK.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnOK.DisEnableDownStstus.InnerBorder = true;
            this.btnOK.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnOK.EnableStyleColor = true;
            this.btnOK.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnOK.GlassHeight = 0.4F;
            this.btnOK.GradientEnd = System.Drawing.Color.Orange;
            this.btnOK.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(210)))), ((int)(((byte)(128)))));
            this.btnOK.InnerBorder = true;
            this.btnOK.Location = new System.Drawing.Point(200, 188);
            this.btnOK.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnOK.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnOK.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.MouseDownStstus.CopyPropertyFrom = null;
            this.btnOK.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnOK.MouseDownStstus.GlassHeight = 0.4F;
            this.btnOK.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(133)))), ((int)(((byte)(0)))));
            this.btnOK.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(210)))), ((int)(((byte)(128)))));
            this.btnOK.MouseDownStstus.InnerBorder = true;
            this.btnOK.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnOK.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnOK.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnOK.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnOK.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnOK.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnOK.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(178)))), ((int)(((byte)(123)))));
            this.btnOK.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(217)))), ((int)(((byte)(190)))));
            this.btnOK.MouseHoverStatus.InnerBorder = true;
            this.btnOK.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnOK.MultiStatusSource = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnOK.Size = new System.Drawing.Size(61, 23);
            this.btnOK.StyleColor = System.Drawing.Color.Orange;
            this.btnOK.TabButton = false;
            this.btnOK.TabIndex = 4;
            this.btnOK.TabOverrideLine = System.Drawing.Color.White;
            this.btnOK.Text = "确 认";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnCancel.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnCancel.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnCancel.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnCancel.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnCancel.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnCancel.DisEnableDownStstus.GlassHeight = 0F;
            this.btnCancel.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnCancel.DisEnableDownStstus.InnerBorder = true;
            this.btnCancel.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.EnableStyleColor = true;
            this.btnCancel.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnCancel.GlassHeight = 0.4F;
            this.btnCancel.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(171)))), ((int)(((byte)(244)))));
            this.btnCancel.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(214)))), ((int)(((byte)(250)))));
            this.btnCancel.InnerBorder = true;
            this.btnCancel.Location = new System.Drawing.Point(267, 188);
            this.btnCancel.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnCancel.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnCancel.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.MouseDownStstus.CopyPropertyFrom = null;
            this.btnCancel.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnCancel.MouseDownStstus.GlassHeight = 0.4F;
            this.btnCancel.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(139)))), ((int)(((byte)(228)))));
            this.btnCancel.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(214)))), ((int)(((byte)(250)))));
            this.btnCancel.MouseDownStstus.InnerBorder = true;
            this.btnCancel.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnCancel.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnCancel.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnCancel.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnCancel.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnCancel.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(182)))), ((int)(((byte)(245)))));
            this.btnCancel.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(199)))), ((int)(((byte)(219)))), ((int)(((byte)(250)))));
            this.btnCancel.MouseHoverStatus.InnerBorder = true;
            this.btnCancel.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.MultiStatusSource = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.Size = new System.Drawing.Size(61, 23);
            this.btnCancel.StyleColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(171)))), ((int)(((byte)(244)))));
            this.btnCancel.TabButton = false;
            this.btnCancel.TabIndex = 4;
            this.btnCancel.TabOverrideLine = System.Drawing.Color.White;
            this.btnCancel.Text = "取 消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.Transparent;
            this.btnTest.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnTest.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnTest.BorderColor = System.Drawing.Color.Gray;
            this.btnTest.DisEnableDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnTest.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnTest.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnTest.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnTest.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTest.DisEnableDownStstus.GlassHeight = 0F;
            this.btnTest.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnTest.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnTest.DisEnableDownStstus.InnerBorder = true;
            this.btnTest.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTest.EnableStyleColor = true;
            this.btnTest.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTest.GlassHeight = 0.4F;
            this.btnTest.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(171)))), ((int)(((byte)(244)))));
            this.btnTest.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(214)))), ((int)(((byte)(250)))));
            this.btnTest.InnerBorder = true;
            this.btnTest.Location = new System.Drawing.Point(6, 188);
            this.btnTest.MouseDownStstus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnTest.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnTest.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnTest.MouseDownStstus.CopyPropertyFrom = null;
            this.btnTest.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTest.MouseDownStstus.GlassHeight = 0.4F;
            this.btnTest.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(139)))), ((int)(((byte)(228)))));
            this.btnTest.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(214)))), ((int)(((byte)(250)))));
            this.btnTest.MouseDownStstus.InnerBorder = true;
            this.btnTest.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTest.MouseHoverStatus.BackgroundAnchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.btnTest.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.BottomLeft;
            this.btnTest.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnTest.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnTest.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTest.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnTest.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(182)))), ((int)(((byte)(245)))));
            this.btnTest.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(199)))), ((int)(((byte)(219)))), ((int)(((byte)(250)))));
            this.btnTest.MouseHoverStatus.InnerBorder = true;
            this.btnTest.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTest.MultiStatusSource = null;
            this.btnTest.Name = "btnTest";
            this.btnTest.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTest.Size = new System.Drawing.Size(75, 23);
            this.btnTest.StyleColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(171)))), ((int)(((byte)(244)))));
            this.btnTest.TabButton = false;
            this.btnTest.TabIndex = 5;
            this.btnTest.TabOverrideLine = System.Drawing.Color.White;
            this.btnTest.Text = "测试代理";
            this.btnTest.UseVisualStyleBackColor = false;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // FrmContactSet
            // 
            this.AcceptButton = this.btnOK;
            this.AutoBackColor = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoStyle = Simple.Forms.FormAutoStyle.UpLeft;
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnCancel;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(334, 221);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlProxy);
            this.FeatheredBackgroundImage = Simple.Forms.FeatheredStyle.TopLeft;
            this.FeatheredBottomHeight = 20F;
            this.FeatheredLeftWidth = 200F;
            this.FeatheredRightWidth = 200F;
            this.FeatheredTopHeight = 71.5F;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = ((System.Drawing.Bitmap)(resources.GetObject("$this.IconImage")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmContactSet";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "网络设置";
            this.pnlProxy.ResumeLayout(false);
            this.pnlProxy.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RadioButton radNoProxy;
        private System.Windows.Forms.RadioButton radIEProxy;
        private System.Windows.Forms.RadioButton radHTTP;
        private System.Windows.Forms.RadioButton radSOCKS5;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.Label labHost;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label labPort;
        private System.Windows.Forms.TextBox txtUid;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.Label labUid;
        private System.Windows.Forms.Label labPwd;
        private Simple.Forms.ILPanel pnlProxy;
        private Simple.Forms.SButton btnOK;
        private Simple.Forms.SButton btnCancel;
        private Simple.Forms.SButton btnTest;
    }
}
