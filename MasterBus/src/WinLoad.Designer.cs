namespace MasterBus
{
    partial class WinLoad
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinLoad));
            this.pnl = new Simple.Forms.SPanel();
            this.pnlProc = new Simple.Forms.SPanel();
            this.proBar = new System.Windows.Forms.ProgressBar();
            this.labStus = new System.Windows.Forms.Label();
            this.pnl.SuspendLayout();
            this.pnlProc.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl
            // 
            this.pnl.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Fill;
            this.pnl.BorderColor = System.Drawing.Color.Gray;
            this.pnl.Controls.Add(this.pnlProc);
            this.pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnl.GlassHeight = 0F;
            this.pnl.GradientEnd = System.Drawing.Color.Transparent;
            this.pnl.GradientStart = System.Drawing.Color.Transparent;
            this.pnl.InnerBorder = true;
            this.pnl.Location = new System.Drawing.Point(0, 0);
            this.pnl.Name = "pnl";
            this.pnl.Radius = 0;
            this.pnl.RoundStyle = Simple.Forms.RoundStyle.None;
            this.pnl.Size = new System.Drawing.Size(480, 360);
            this.pnl.TabIndex = 5;
            // 
            // pnlProc
            // 
            this.pnlProc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProc.BackColor = System.Drawing.Color.Transparent;
            this.pnlProc.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlProc.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Fill;
            this.pnlProc.BorderColor = System.Drawing.Color.Gray;
            this.pnlProc.Controls.Add(this.proBar);
            this.pnlProc.Controls.Add(this.labStus);
            this.pnlProc.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlProc.GlassHeight = 0.4F;
            this.pnlProc.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlProc.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlProc.InnerBorder = true;
            this.pnlProc.Location = new System.Drawing.Point(10, 300);
            this.pnlProc.Name = "pnlProc";
            this.pnlProc.Radius = 20;
            this.pnlProc.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlProc.Size = new System.Drawing.Size(460, 48);
            this.pnlProc.TabIndex = 3;
            // 
            // proBar
            // 
            this.proBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.proBar.Location = new System.Drawing.Point(10, 26);
            this.proBar.Maximum = 9;
            this.proBar.Name = "proBar";
            this.proBar.Size = new System.Drawing.Size(440, 17);
            this.proBar.Step = 1;
            this.proBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.proBar.TabIndex = 1;
            // 
            // labStus
            // 
            this.labStus.AutoSize = true;
            this.labStus.BackColor = System.Drawing.Color.Transparent;
            this.labStus.Location = new System.Drawing.Point(14, 7);
            this.labStus.Name = "labStus";
            this.labStus.Size = new System.Drawing.Size(77, 12);
            this.labStus.TabIndex = 2;
            this.labStus.Text = "正在加载……";
            // 
            // WinLoad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(480, 360);
            this.Controls.Add(this.pnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WinLoad";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TransparencyKey = System.Drawing.Color.Fuchsia;
            this.pnl.ResumeLayout(false);
            this.pnlProc.ResumeLayout(false);
            this.pnlProc.PerformLayout();
            this.ResumeLayout(false);
        }

        private Simple.Forms.SPanel pnl;
        private Simple.Forms.SPanel pnlProc;
        private System.Windows.Forms.ProgressBar proBar;
        private System.Windows.Forms.Label labStus;
    }
}
