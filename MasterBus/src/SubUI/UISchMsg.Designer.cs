namespace MasterBus.SubUI
{
    partial class UISchMsg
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
            this.labTime = new System.Windows.Forms.Label();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.labTo = new System.Windows.Forms.Label();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.btnQuery = new Simple.Forms.ILButton();
            this.listData = new Simple.Forms.ILList();
            this.colTitle = new Simple.Forms.ILListColumn();
            this.colSender = new Simple.Forms.ILListColumn();
            this.colSendTo = new Simple.Forms.ILListColumn();
            this.colTime = new Simple.Forms.ILListColumn();
            this.SuspendLayout();
            // 
            // labTime
            // 
            this.labTime.AutoSize = true;
            this.labTime.Location = new System.Drawing.Point(8, 11);
            this.labTime.Name = "labTime";
            this.labTime.Size = new System.Drawing.Size(41, 12);
            this.labTime.TabIndex = 0;
            this.labTime.Text = "时间：";
            // 
            // dtpStart
            // 
            this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStart.Location = new System.Drawing.Point(52, 6);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(110, 21);
            this.dtpStart.TabIndex = 1;
            // 
            // labTo
            // 
            this.labTo.AutoSize = true;
            this.labTo.Location = new System.Drawing.Point(168, 11);
            this.labTo.Name = "labTo";
            this.labTo.Size = new System.Drawing.Size(17, 12);
            this.labTo.TabIndex = 2;
            this.labTo.Text = "至";
            // 
            // dtpEnd
            // 
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEnd.Location = new System.Drawing.Point(190, 6);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(110, 21);
            this.dtpEnd.TabIndex = 3;
            // 
            // btnQuery
            // 
            this.btnQuery.BackColor = System.Drawing.Color.Transparent;
            this.btnQuery.Location = new System.Drawing.Point(310, 4);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Radius = 8;
            this.btnQuery.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnQuery.Size = new System.Drawing.Size(70, 25);
            this.btnQuery.SkinColor = System.Drawing.Color.PowderBlue;
            this.btnQuery.TabIndex = 4;
            this.btnQuery.Text = "查询";
            this.btnQuery.UseVisualStyleBackColor = false;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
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
            this.colSendTo,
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
            this.listData.TabIndex = 5;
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
            this.colTitle.Size = new System.Drawing.Size(362, 30);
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
            this.colSender.Location = new System.Drawing.Point(362, 0);
            this.colSender.Name = "colSender";
            this.colSender.Size = new System.Drawing.Size(120, 30);
            this.colSender.TabIndex = 1;
            this.colSender.Text = "发送者";
            // 
            // colSendTo
            // 
            this.colSendTo.AutoColumn = false;
            this.colSendTo.BackColor = System.Drawing.Color.Transparent;
            this.colSendTo.HeaderTextAlign = Simple.Forms.TextAlign.Left;
            this.colSendTo.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colSendTo.ItemTextAlign = Simple.Forms.TextAlign.Left;
            this.colSendTo.Location = new System.Drawing.Point(482, 0);
            this.colSendTo.Name = "colSendTo";
            this.colSendTo.Size = new System.Drawing.Size(200, 30);
            this.colSendTo.TabIndex = 2;
            this.colSendTo.Text = "接收人";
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
            this.colTime.TabIndex = 3;
            this.colTime.Text = "发送时间";
            // 
            // UISchMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labTime);
            this.Controls.Add(this.dtpStart);
            this.Controls.Add(this.labTo);
            this.Controls.Add(this.dtpEnd);
            this.Controls.Add(this.btnQuery);
            this.Controls.Add(this.listData);
            this.Name = "UISchMsg";
            this.Size = new System.Drawing.Size(840, 590);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labTime;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.Label labTo;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private Simple.Forms.ILButton btnQuery;
        private Simple.Forms.ILList listData;
        private Simple.Forms.ILListColumn colTitle;
        private Simple.Forms.ILListColumn colSender;
        private Simple.Forms.ILListColumn colSendTo;
        private Simple.Forms.ILListColumn colTime;
    }
}
