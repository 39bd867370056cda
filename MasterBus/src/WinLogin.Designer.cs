namespace MasterBus
{
    partial class WinLogin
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
            this.labUser = new Simple.Forms.SLabel();
            this.labPwd = new Simple.Forms.SLabel();
            this.cmbUser = new System.Windows.Forms.ComboBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.chkRemPwd = new System.Windows.Forms.CheckBox();
            this.chkAutoLog = new System.Windows.Forms.CheckBox();
            this.btnLogin = new Simple.Forms.SButton();
            this.btnSet = new Simple.Forms.SButton();
            this.SuspendLayout();
            // 
            // labUser
            // 
            this.labUser.AutoSize = true;
            this.labUser.BackColor = System.Drawing.Color.Transparent;
            this.labUser.BorderColor = System.Drawing.Color.Transparent;
            this.labUser.GlassHeight = 0F;
            this.labUser.GradientEnd = System.Drawing.Color.Transparent;
            this.labUser.GradientStart = System.Drawing.Color.Transparent;
            this.labUser.LightWidth = 0;
            this.labUser.Location = new System.Drawing.Point(30, 52);
            this.labUser.Name = "labUser";
            this.labUser.Size = new System.Drawing.Size(53, 12);
            this.labUser.TabIndex = 6;
            this.labUser.Text = "用户名：";
            // 
            // labPwd
            // 
            this.labPwd.AutoSize = true;
            this.labPwd.BackColor = System.Drawing.Color.Transparent;
            this.labPwd.BorderColor = System.Drawing.Color.Transparent;
            this.labPwd.GlassHeight = 0F;
            this.labPwd.GradientEnd = System.Drawing.Color.Transparent;
            this.labPwd.GradientStart = System.Drawing.Color.Transparent;
            this.labPwd.LightWidth = 0;
            this.labPwd.Location = new System.Drawing.Point(30, 86);
            this.labPwd.Name = "labPwd";
            this.labPwd.Size = new System.Drawing.Size(53, 12);
            this.labPwd.TabIndex = 7;
            this.labPwd.Text = "密  码：";
            // 
            // cmbUser
            // 
            this.cmbUser.Location = new System.Drawing.Point(89, 48);
            this.cmbUser.Name = "cmbUser";
            this.cmbUser.Size = new System.Drawing.Size(180, 20);
            this.cmbUser.TabIndex = 0;
            this.cmbUser.SelectedIndexChanged += new System.EventHandler(this.cmbUser_SelectedIndexChanged);
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(89, 82);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(180, 21);
            this.txtPwd.TabIndex = 1;
            // 
            // chkRemPwd
            // 
            this.chkRemPwd.AutoSize = true;
            this.chkRemPwd.BackColor = System.Drawing.Color.Transparent;
            this.chkRemPwd.Location = new System.Drawing.Point(89, 114);
            this.chkRemPwd.Name = "chkRemPwd";
            this.chkRemPwd.Size = new System.Drawing.Size(72, 16);
            this.chkRemPwd.TabIndex = 2;
            this.chkRemPwd.Text = "记住密码";
            this.chkRemPwd.UseVisualStyleBackColor = false;
            // 
            // chkAutoLog
            // 
            this.chkAutoLog.AutoSize = true;
            this.chkAutoLog.BackColor = System.Drawing.Color.Transparent;
            this.chkAutoLog.Location = new System.Drawing.Point(185, 114);
            this.chkAutoLog.Name = "chkAutoLog";
            this.chkAutoLog.Size = new System.Drawing.Size(72, 16);
            this.chkAutoLog.TabIndex = 3;
            this.chkAutoLog.Text = "自动登录";
            this.chkAutoLog.UseVisualStyleBackColor = false;
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.Transparent;
            this.btnLogin.Location = new System.Drawing.Point(194, 148);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "登 录";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnSet
            // 
            this.btnSet.BackColor = System.Drawing.Color.Transparent;
            this.btnSet.Location = new System.Drawing.Point(30, 148);
            this.btnSet.Name = "btnSet";
            this.btnSet.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnSet.Size = new System.Drawing.Size(75, 23);
            this.btnSet.TabIndex = 5;
            this.btnSet.Text = "网络设置";
            this.btnSet.UseVisualStyleBackColor = false;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // WinLogin
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(300, 190);
            this.Controls.Add(this.labUser);
            this.Controls.Add(this.labPwd);
            this.Controls.Add(this.cmbUser);
            this.Controls.Add(this.txtPwd);
            this.Controls.Add(this.chkRemPwd);
            this.Controls.Add(this.chkAutoLog);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnSet);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WinLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "园长登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Simple.Forms.SLabel labUser;
        private Simple.Forms.SLabel labPwd;
        private System.Windows.Forms.ComboBox cmbUser;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.CheckBox chkRemPwd;
        private System.Windows.Forms.CheckBox chkAutoLog;
        private Simple.Forms.SButton btnLogin;
        private Simple.Forms.SButton btnSet;
    }
}
