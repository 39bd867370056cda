namespace MasterBus.SubUI
{
    partial class WinMailShow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinMailShow));
            this.pnlAll = new Simple.Forms.ILPanel();
            this.pnlFiles = new Simple.Forms.AutoWrapPanel();
            this.txtSendTo = new System.Windows.Forms.TextBox();
            this.labSender = new System.Windows.Forms.Label();
            this.btnReply = new Simple.Forms.ILButton();
            this.labTit = new System.Windows.Forms.Label();
            this.btnViewR = new Simple.Forms.ILButton();
            this.webDetail = new System.Windows.Forms.WebBrowser();
            this.labTimelab = new System.Windows.Forms.Label();
            this.labTime = new System.Windows.Forms.Label();
            this.labTitlab = new System.Windows.Forms.Label();
            this.labSenderlab = new System.Windows.Forms.Label();
            this.labSendTolab = new System.Windows.Forms.Label();
            this.labFilelab = new System.Windows.Forms.Label();
            this.pnlAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAll
            // 
            this.pnlAll.BackColor = System.Drawing.Color.Transparent;
            this.pnlAll.BorderColor = System.Drawing.Color.Silver;
            this.pnlAll.Controls.Add(this.pnlFiles);
            this.pnlAll.Controls.Add(this.txtSendTo);
            this.pnlAll.Controls.Add(this.labSender);
            this.pnlAll.Controls.Add(this.btnReply);
            this.pnlAll.Controls.Add(this.labTit);
            this.pnlAll.Controls.Add(this.btnViewR);
            this.pnlAll.Controls.Add(this.webDetail);
            this.pnlAll.Controls.Add(this.labTimelab);
            this.pnlAll.Controls.Add(this.labTime);
            this.pnlAll.Controls.Add(this.labTitlab);
            this.pnlAll.Controls.Add(this.labSenderlab);
            this.pnlAll.Controls.Add(this.labSendTolab);
            this.pnlAll.Controls.Add(this.labFilelab);
            this.pnlAll.GradientAngle = 90;
            this.pnlAll.GradientEnd = System.Drawing.Color.White;
            this.pnlAll.GradientStart = System.Drawing.Color.FromArgb(120, 200, 200, 220);
            this.pnlAll.Location = new System.Drawing.Point(6, 33);
            this.pnlAll.Name = "pnlAll";
            this.pnlAll.Radius = 8;
            this.pnlAll.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlAll.Size = new System.Drawing.Size(788, 561);
            this.pnlAll.TabIndex = 13;
            // 
            // pnlFiles
            // 
            this.pnlFiles.BorderColor = System.Drawing.Color.Silver;
            this.pnlFiles.GradientAngle = 90;
            this.pnlFiles.GradientEnd = System.Drawing.Color.FromArgb(150, 230, 230, 230);
            this.pnlFiles.GradientStart = System.Drawing.Color.FromArgb(120, 230, 230, 230);
            this.pnlFiles.Location = new System.Drawing.Point(71, 81);
            this.pnlFiles.Name = "pnlFiles";
            this.pnlFiles.Radius = 8;
            this.pnlFiles.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlFiles.Size = new System.Drawing.Size(753, 10);
            this.pnlFiles.TabIndex = 12;
            // 
            // txtSendTo
            // 
            this.txtSendTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSendTo.BackColor = System.Drawing.Color.LightSteelBlue;
            this.txtSendTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSendTo.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.txtSendTo.Location = new System.Drawing.Point(71, 47);
            this.txtSendTo.Multiline = true;
            this.txtSendTo.Name = "txtSendTo";
            this.txtSendTo.ReadOnly = true;
            this.txtSendTo.Size = new System.Drawing.Size(713, 26);
            this.txtSendTo.TabIndex = 11;
            // 
            // labSender
            // 
            this.labSender.AutoSize = true;
            this.labSender.Location = new System.Drawing.Point(71, 28);
            this.labSender.MinimumSize = new System.Drawing.Size(0, 12);
            this.labSender.Name = "labSender";
            this.labSender.Size = new System.Drawing.Size(12, 12);
            this.labSender.TabIndex = 0;
            // 
            // btnReply
            // 
            this.btnReply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReply.BackColor = System.Drawing.Color.Transparent;
            this.btnReply.ImageMargin = new System.Windows.Forms.Padding(4, 0, 2, 2);
            this.btnReply.Location = new System.Drawing.Point(620, 4);
            this.btnReply.Name = "btnReply";
            this.btnReply.Radius = 15;
            this.btnReply.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnReply.Size = new System.Drawing.Size(79, 39);
            this.btnReply.SkinColor = System.Drawing.Color.DarkSeaGreen;
            this.btnReply.TabIndex = 4;
            this.btnReply.Text = "回复消息";
            this.btnReply.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReply.UseVisualStyleBackColor = false;
            this.btnReply.Visible = false;
            this.btnReply.Click += new System.EventHandler(this.btnReply_Click);
            // 
            // labTit
            // 
            this.labTit.AutoSize = true;
            this.labTit.BackColor = System.Drawing.Color.Transparent;
            this.labTit.Location = new System.Drawing.Point(59, 6);
            this.labTit.MinimumSize = new System.Drawing.Size(0, 12);
            this.labTit.Name = "labTit";
            this.labTit.Size = new System.Drawing.Size(12, 12);
            this.labTit.TabIndex = 0;
            // 
            // btnViewR
            // 
            this.btnViewR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnViewR.BackColor = System.Drawing.Color.Transparent;
            this.btnViewR.ImageMargin = new System.Windows.Forms.Padding(4, 0, 2, 2);
            this.btnViewR.Location = new System.Drawing.Point(705, 4);
            this.btnViewR.Name = "btnViewR";
            this.btnViewR.Radius = 15;
            this.btnViewR.RoundStyle = Simple.Forms.RoundStyle.Left;
            this.btnViewR.Size = new System.Drawing.Size(79, 39);
            this.btnViewR.SkinColor = System.Drawing.Color.MediumSeaGreen;
            this.btnViewR.TabIndex = 4;
            this.btnViewR.Text = "查看回执";
            this.btnViewR.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnViewR.UseVisualStyleBackColor = false;
            this.btnViewR.Visible = false;
            this.btnViewR.Click += new System.EventHandler(this.btnViewR_Click);
            // 
            // webDetail
            // 
            this.webDetail.AllowWebBrowserDrop = false;
            this.webDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webDetail.Location = new System.Drawing.Point(4, 102);
            this.webDetail.Name = "webDetail";
            this.webDetail.Size = new System.Drawing.Size(780, 455);
            this.webDetail.TabIndex = 2;
            // 
            // labTimelab
            // 
            this.labTimelab.AutoSize = true;
            this.labTimelab.Location = new System.Drawing.Point(232, 28);
            this.labTimelab.Name = "labTimelab";
            this.labTimelab.Size = new System.Drawing.Size(41, 12);
            this.labTimelab.TabIndex = 1;
            this.labTimelab.Text = "时间：";
            // 
            // labTime
            // 
            this.labTime.AutoSize = true;
            this.labTime.Location = new System.Drawing.Point(279, 28);
            this.labTime.MinimumSize = new System.Drawing.Size(0, 12);
            this.labTime.Name = "labTime";
            this.labTime.Size = new System.Drawing.Size(12, 12);
            this.labTime.TabIndex = 0;
            // 
            // labTitlab
            // 
            this.labTitlab.AutoSize = true;
            this.labTitlab.Location = new System.Drawing.Point(12, 6);
            this.labTitlab.Name = "labTitlab";
            this.labTitlab.Size = new System.Drawing.Size(41, 12);
            this.labTitlab.TabIndex = 0;
            this.labTitlab.Text = "标题：";
            // 
            // labSenderlab
            // 
            this.labSenderlab.AutoSize = true;
            this.labSenderlab.Location = new System.Drawing.Point(12, 28);
            this.labSenderlab.Name = "labSenderlab";
            this.labSenderlab.Size = new System.Drawing.Size(53, 12);
            this.labSenderlab.TabIndex = 1;
            this.labSenderlab.Text = "发送者：";
            // 
            // labSendTolab
            // 
            this.labSendTolab.AutoSize = true;
            this.labSendTolab.BackColor = System.Drawing.Color.Transparent;
            this.labSendTolab.Location = new System.Drawing.Point(12, 47);
            this.labSendTolab.Name = "labSendTolab";
            this.labSendTolab.Size = new System.Drawing.Size(53, 12);
            this.labSendTolab.TabIndex = 1;
            this.labSendTolab.Text = "接收人：";
            // 
            // labFilelab
            // 
            this.labFilelab.AutoSize = true;
            this.labFilelab.BackColor = System.Drawing.Color.Transparent;
            this.labFilelab.Location = new System.Drawing.Point(12, 81);
            this.labFilelab.Name = "labFilelab";
            this.labFilelab.Size = new System.Drawing.Size(53, 12);
            this.labFilelab.TabIndex = 1;
            this.labFilelab.Text = "附\u3000件：";
            // 
            // WinMailShow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoStyle = Simple.Forms.FormAutoStyle.Auto;
            this.CaptionHeight = 30;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.CloseBoxSize = new System.Drawing.Size(32, 22);
            this.Controls.Add(this.pnlAll);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = global::MasterBus.Properties.Resources.sendmsg;
            this.MaximizeBoxSize = new System.Drawing.Size(32, 22);
            this.MinimizeBoxSize = new System.Drawing.Size(32, 22);
            this.Name = "WinMailShow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "消息详细内容";
            this.pnlAll.ResumeLayout(false);
            this.pnlAll.PerformLayout();
            this.ResumeLayout(false);
        }

        private Simple.Forms.ILPanel pnlAll;
        private Simple.Forms.AutoWrapPanel pnlFiles;
        private System.Windows.Forms.TextBox txtSendTo;
        private System.Windows.Forms.Label labSender;
        private Simple.Forms.ILButton btnReply;
        private System.Windows.Forms.Label labTit;
        private Simple.Forms.ILButton btnViewR;
        private System.Windows.Forms.WebBrowser webDetail;
        private System.Windows.Forms.Label labTimelab;
        private System.Windows.Forms.Label labTime;
        private System.Windows.Forms.Label labTitlab;
        private System.Windows.Forms.Label labSenderlab;
        private System.Windows.Forms.Label labSendTolab;
        private System.Windows.Forms.Label labFilelab;
    }
}
