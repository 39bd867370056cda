namespace MasterBus.SubUI
{
    partial class UIMailSender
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
            this.components = new System.ComponentModel.Container();
            this.btnWrite = new Simple.Forms.ILButton();
            this.btnTag = new Simple.Forms.ILButton();
            this.btnDelete = new Simple.Forms.ILButton();
            this.listData = new Simple.Forms.ILList();
            this.colTitle = new Simple.Forms.ILListColumn();
            this.colSender = new Simple.Forms.ILListColumn();
            this.colState = new Simple.Forms.ILListColumn();
            this.colTag = new Simple.Forms.ILListColumn();
            this.colTime = new Simple.Forms.ILListColumn();
            this.cmsTag = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsTo = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlWrite = new System.Windows.Forms.Panel();
            this.labTo = new System.Windows.Forms.Label();
            this.btnTo = new Simple.Forms.ILButton();
            this.txtSendTo = new System.Windows.Forms.TextBox();
            this.labTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.labFiles = new System.Windows.Forms.Label();
            this.btnAddFile = new Simple.Forms.ILButton();
            this.pnlFiles = new Simple.Forms.AutoWrapPanel();
            this.txtBody = new System.Windows.Forms.TextBox();
            this.chkSms = new System.Windows.Forms.CheckBox();
            this.btnSend = new Simple.Forms.ILButton();
            this.btnCancel = new Simple.Forms.ILButton();
            this.dlgFile = new System.Windows.Forms.OpenFileDialog();
            this.pnlWrite.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnWrite
            // 
            this.btnWrite.BackColor = System.Drawing.Color.Transparent;
            this.btnWrite.Location = new System.Drawing.Point(4, 4);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Radius = 8;
            this.btnWrite.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnWrite.Size = new System.Drawing.Size(70, 25);
            this.btnWrite.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnWrite.TabIndex = 0;
            this.btnWrite.Text = "写消息";
            this.btnWrite.UseVisualStyleBackColor = false;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnTag
            // 
            this.btnTag.BackColor = System.Drawing.Color.Transparent;
            this.btnTag.Location = new System.Drawing.Point(80, 4);
            this.btnTag.Name = "btnTag";
            this.btnTag.Radius = 8;
            this.btnTag.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTag.Size = new System.Drawing.Size(70, 25);
            this.btnTag.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnTag.TabIndex = 1;
            this.btnTag.Text = "设置标签";
            this.btnTag.UseVisualStyleBackColor = false;
            this.btnTag.Click += new System.EventHandler(this.btnTag_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.Location = new System.Drawing.Point(156, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Radius = 8;
            this.btnDelete.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnDelete.Size = new System.Drawing.Size(70, 25);
            this.btnDelete.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // listData
            // 
            this.listData.AllowDragSelect = false;
            this.listData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listData.BackColor = System.Drawing.Color.Transparent;
            this.listData.BorderColor = System.Drawing.Color.White;
            this.listData.ClickClear = false;
            this.listData.ColumnHeight = 30;
            this.listData.Columns.AddRange(new Simple.Forms.ILListColumn[] {
            this.colTitle,
            this.colSender,
            this.colState,
            this.colTag,
            this.colTime});
            this.listData.GradientAngle = 70;
            this.listData.GradientEnd = System.Drawing.Color.WhiteSmoke;
            this.listData.GradientStart = System.Drawing.Color.White;
            this.listData.HideSelect = false;
            this.listData.ItemMargin = new System.Windows.Forms.Padding(3, 3, -2, -2);
            this.listData.ItemSize = new System.Drawing.Size(120, 30);
            this.listData.ListStyle = Simple.Forms.ListStyle.Details;
            this.listData.Location = new System.Drawing.Point(3, 35);
            this.listData.MultiSelect = false;
            this.listData.Name = "listData";
            this.listData.PanelBackColor = System.Drawing.Color.Transparent;
            this.listData.Radius = 8;
            this.listData.RoundStyle = Simple.Forms.RoundStyle.All;
            this.listData.ShowCheckBox = false;
            this.listData.ShowColumns = true;
            this.listData.ShowHeaderCheckBox = false;
            this.listData.Size = new System.Drawing.Size(832, 552);
            this.listData.StyleColor = System.Drawing.Color.PowderBlue;
            this.listData.TabIndex = 3;
            this.listData.ItemActive += new Simple.Forms.ILLIstItemEventHandler(this.listData_ItemActive);
            // 
            // colTitle
            // 
            this.colTitle.AutoColumn = true;
            this.colTitle.BackColor = System.Drawing.Color.Transparent;
            this.colTitle.HeaderTextAlign = Simple.Forms.TextAlign.Left;
            this.colTitle.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colTitle.ItemTextAlign = Simple.Forms.TextAlign.Left;
            this.colTitle.Location = new System.Drawing.Point(0, 0);
            this.colTitle.Name = "colTitle";
            this.colTitle.Size = new System.Drawing.Size(382, 30);
            this.colTitle.TabIndex = 0;
            this.colTitle.Text = "标题";
            // 
            // colSender
            // 
            this.colSender.AutoColumn = false;
            this.colSender.BackColor = System.Drawing.Color.Transparent;
            this.colSender.HeaderTextAlign = Simple.Forms.TextAlign.Center;
            this.colSender.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colSender.ItemTextAlign = Simple.Forms.TextAlign.Center;
            this.colSender.Location = new System.Drawing.Point(382, 0);
            this.colSender.Name = "colSender";
            this.colSender.Size = new System.Drawing.Size(120, 30);
            this.colSender.TabIndex = 1;
            this.colSender.Text = "发送者";
            // 
            // colState
            // 
            this.colState.AutoColumn = false;
            this.colState.BackColor = System.Drawing.Color.Transparent;
            this.colState.HeaderTextAlign = Simple.Forms.TextAlign.Center;
            this.colState.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colState.ItemTextAlign = Simple.Forms.TextAlign.Center;
            this.colState.Location = new System.Drawing.Point(502, 0);
            this.colState.Name = "colState";
            this.colState.Size = new System.Drawing.Size(60, 30);
            this.colState.TabIndex = 2;
            this.colState.Text = "状态";
            // 
            // colTag
            // 
            this.colTag.AutoColumn = false;
            this.colTag.BackColor = System.Drawing.Color.Transparent;
            this.colTag.HeaderTextAlign = Simple.Forms.TextAlign.Center;
            this.colTag.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colTag.ItemTextAlign = Simple.Forms.TextAlign.Center;
            this.colTag.Location = new System.Drawing.Point(562, 0);
            this.colTag.Name = "colTag";
            this.colTag.Size = new System.Drawing.Size(120, 30);
            this.colTag.TabIndex = 3;
            this.colTag.Text = "标签";
            // 
            // colTime
            // 
            this.colTime.AutoColumn = false;
            this.colTime.BackColor = System.Drawing.Color.Transparent;
            this.colTime.HeaderTextAlign = Simple.Forms.TextAlign.Center;
            this.colTime.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colTime.ItemTextAlign = Simple.Forms.TextAlign.Center;
            this.colTime.Location = new System.Drawing.Point(682, 0);
            this.colTime.Name = "colTime";
            this.colTime.Size = new System.Drawing.Size(150, 30);
            this.colTime.TabIndex = 4;
            this.colTime.Text = "发送时间";
            // 
            // cmsTag
            // 
            this.cmsTag.Name = "cmsTag";
            this.cmsTag.Size = new System.Drawing.Size(61, 4);
            this.cmsTag.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsTag_ItemClicked);
            // 
            // cmsTo
            // 
            this.cmsTo.Items.Add("老师");
            this.cmsTo.Name = "cmsTo";
            this.cmsTo.Size = new System.Drawing.Size(61, 4);
            this.cmsTo.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsTo_ItemClicked);
            // 
            // pnlWrite
            // 
            this.pnlWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWrite.Controls.Add(this.labTo);
            this.pnlWrite.Controls.Add(this.btnTo);
            this.pnlWrite.Controls.Add(this.txtSendTo);
            this.pnlWrite.Controls.Add(this.labTitle);
            this.pnlWrite.Controls.Add(this.txtTitle);
            this.pnlWrite.Controls.Add(this.labFiles);
            this.pnlWrite.Controls.Add(this.btnAddFile);
            this.pnlWrite.Controls.Add(this.pnlFiles);
            this.pnlWrite.Controls.Add(this.txtBody);
            this.pnlWrite.Controls.Add(this.chkSms);
            this.pnlWrite.Controls.Add(this.btnSend);
            this.pnlWrite.Controls.Add(this.btnCancel);
            this.pnlWrite.Location = new System.Drawing.Point(3, 3);
            this.pnlWrite.Name = "pnlWrite";
            this.pnlWrite.Size = new System.Drawing.Size(832, 584);
            this.pnlWrite.TabIndex = 4;
            this.pnlWrite.Visible = false;
            // 
            // labTo
            // 
            this.labTo.AutoSize = true;
            this.labTo.Location = new System.Drawing.Point(8, 12);
            this.labTo.Name = "labTo";
            this.labTo.Size = new System.Drawing.Size(53, 12);
            this.labTo.TabIndex = 0;
            this.labTo.Text = "收件人：";
            // 
            // btnTo
            // 
            this.btnTo.BackColor = System.Drawing.Color.Transparent;
            this.btnTo.Location = new System.Drawing.Point(64, 6);
            this.btnTo.Name = "btnTo";
            this.btnTo.Radius = 8;
            this.btnTo.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTo.Size = new System.Drawing.Size(70, 25);
            this.btnTo.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnTo.TabIndex = 1;
            this.btnTo.Text = "选择";
            this.btnTo.UseVisualStyleBackColor = false;
            this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
            // 
            // txtSendTo
            // 
            this.txtSendTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSendTo.Location = new System.Drawing.Point(140, 8);
            this.txtSendTo.Name = "txtSendTo";
            this.txtSendTo.ReadOnly = true;
            this.txtSendTo.Size = new System.Drawing.Size(684, 21);
            this.txtSendTo.TabIndex = 2;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Location = new System.Drawing.Point(8, 42);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(53, 12);
            this.labTitle.TabIndex = 3;
            this.labTitle.Text = "标\u3000题：";
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitle.Location = new System.Drawing.Point(64, 38);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(760, 21);
            this.txtTitle.TabIndex = 4;
            // 
            // labFiles
            // 
            this.labFiles.AutoSize = true;
            this.labFiles.Location = new System.Drawing.Point(8, 72);
            this.labFiles.Name = "labFiles";
            this.labFiles.Size = new System.Drawing.Size(53, 12);
            this.labFiles.TabIndex = 5;
            this.labFiles.Text = "附\u3000件：";
            // 
            // btnAddFile
            // 
            this.btnAddFile.BackColor = System.Drawing.Color.Transparent;
            this.btnAddFile.Location = new System.Drawing.Point(64, 66);
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Radius = 8;
            this.btnAddFile.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnAddFile.Size = new System.Drawing.Size(70, 25);
            this.btnAddFile.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnAddFile.TabIndex = 6;
            this.btnAddFile.Text = "添加";
            this.btnAddFile.UseVisualStyleBackColor = false;
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // pnlFiles
            // 
            this.pnlFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFiles.BorderColor = System.Drawing.Color.Silver;
            this.pnlFiles.GradientAngle = 90;
            this.pnlFiles.GradientEnd = System.Drawing.Color.FromArgb(150, 230, 230, 230);
            this.pnlFiles.GradientStart = System.Drawing.Color.FromArgb(120, 230, 230, 230);
            this.pnlFiles.Location = new System.Drawing.Point(140, 66);
            this.pnlFiles.Name = "pnlFiles";
            this.pnlFiles.Radius = 8;
            this.pnlFiles.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlFiles.Size = new System.Drawing.Size(684, 50);
            this.pnlFiles.TabIndex = 7;
            // 
            // txtBody
            // 
            this.txtBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBody.Location = new System.Drawing.Point(8, 124);
            this.txtBody.Multiline = true;
            this.txtBody.Name = "txtBody";
            this.txtBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBody.Size = new System.Drawing.Size(816, 414);
            this.txtBody.TabIndex = 8;
            // 
            // chkSms
            // 
            this.chkSms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkSms.AutoSize = true;
            this.chkSms.Location = new System.Drawing.Point(8, 552);
            this.chkSms.Name = "chkSms";
            this.chkSms.Size = new System.Drawing.Size(120, 16);
            this.chkSms.TabIndex = 9;
            this.chkSms.Text = "同时发送手机短信";
            this.chkSms.UseVisualStyleBackColor = true;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.BackColor = System.Drawing.Color.Transparent;
            this.btnSend.Location = new System.Drawing.Point(674, 546);
            this.btnSend.Name = "btnSend";
            this.btnSend.Radius = 8;
            this.btnSend.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnSend.Size = new System.Drawing.Size(70, 28);
            this.btnSend.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnSend.TabIndex = 10;
            this.btnSend.Text = "发送";
            this.btnSend.UseVisualStyleBackColor = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.Location = new System.Drawing.Point(754, 546);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = 8;
            this.btnCancel.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.Size = new System.Drawing.Size(70, 28);
            this.btnCancel.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "返回";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dlgFile
            // 
            this.dlgFile.Multiselect = true;
            // 
            // UIMailSender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pnlWrite);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnTag);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.listData);
            this.Name = "UIMailSender";
            this.Size = new System.Drawing.Size(840, 590);
            this.pnlWrite.ResumeLayout(false);
            this.pnlWrite.PerformLayout();
            this.ResumeLayout(false);
        }

        private Simple.Forms.ILButton btnWrite;
        private Simple.Forms.ILButton btnTag;
        private Simple.Forms.ILButton btnDelete;
        private Simple.Forms.ILList listData;
        private Simple.Forms.ILListColumn colTitle;
        private Simple.Forms.ILListColumn colSender;
        private Simple.Forms.ILListColumn colState;
        private Simple.Forms.ILListColumn colTag;
        private Simple.Forms.ILListColumn colTime;
        private System.Windows.Forms.ContextMenuStrip cmsTag;
        private System.Windows.Forms.ContextMenuStrip cmsTo;
        private System.Windows.Forms.Panel pnlWrite;
        private System.Windows.Forms.Label labTo;
        private Simple.Forms.ILButton btnTo;
        private System.Windows.Forms.TextBox txtSendTo;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label labFiles;
        private Simple.Forms.ILButton btnAddFile;
        private Simple.Forms.AutoWrapPanel pnlFiles;
        private System.Windows.Forms.TextBox txtBody;
        private System.Windows.Forms.CheckBox chkSms;
        private Simple.Forms.ILButton btnSend;
        private Simple.Forms.ILButton btnCancel;
        private System.Windows.Forms.OpenFileDialog dlgFile;
    }
}
