namespace MasterBus.SubUI
{
    partial class UIMailSendRight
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
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.listData = new Simple.Forms.ILList();
            this.colName = new Simple.Forms.ILListColumn();
            this.SuspendLayout();
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(17, 6);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(54, 16);
            this.chkAll.TabIndex = 1;
            this.chkAll.Text = "全 选";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // listData
            // 
            this.listData.AllowDragSelect = false;
            this.listData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listData.AutoIconSize = true;
            this.listData.BackColor = System.Drawing.Color.Transparent;
            this.listData.BorderColor = System.Drawing.Color.White;
            this.listData.ClickClear = false;
            this.listData.ColumnHeight = 30;
            this.listData.Columns.AddRange(new Simple.Forms.ILListColumn[] {
            this.colName});
            this.listData.GradientAngle = 70;
            this.listData.GradientEnd = System.Drawing.Color.White;
            this.listData.GradientStart = System.Drawing.Color.White;
            this.listData.HideSelect = false;
            this.listData.IconSize = new System.Drawing.Size(48, 48);
            this.listData.ItemMargin = new System.Windows.Forms.Padding(3, 3, -2, -2);
            this.listData.ItemSize = new System.Drawing.Size(148, 68);
            this.listData.ListStyle = Simple.Forms.ListStyle.Tile;
            this.listData.Location = new System.Drawing.Point(-1, 27);
            this.listData.MultiSelect = false;
            this.listData.Name = "listData";
            this.listData.PanelBackColor = System.Drawing.Color.Transparent;
            this.listData.Radius = 8;
            this.listData.RoundStyle = Simple.Forms.RoundStyle.All;
            this.listData.ShowCheckBox = true;
            this.listData.ShowColumns = true;
            this.listData.ShowHeaderCheckBox = true;
            this.listData.Size = new System.Drawing.Size(170, 564);
            this.listData.StyleColor = System.Drawing.Color.PowderBlue;
            this.listData.TabIndex = 0;
            this.listData.Text = "ilList1";
            this.listData.CheckedChanged += new Simple.Forms.ILListCheckChangedEventHandler(this.listData_CheckedChanged);
            this.listData.ItemClick += new Simple.Forms.ILLIstItemEventHandler(this.listData_ItemClick);
            // 
            // colName
            // 
            this.colName.AutoColumn = true;
            this.colName.BackColor = System.Drawing.Color.Transparent;
            this.colName.HeaderTextAlign = Simple.Forms.TextAlign.Left;
            this.colName.Icon = null;
            this.colName.IconSize = new System.Drawing.Size(0, 0);
            this.colName.Image = null;
            this.colName.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.colName.ItemTextAlign = Simple.Forms.TextAlign.Left;
            this.colName.Location = new System.Drawing.Point(0, 0);
            this.colName.Name = "colName";
            this.colName.Size = new System.Drawing.Size(170, 30);
            this.colName.TabIndex = 0;
            this.colName.Text = "  全 选";
            // 
            // UIMailSendRight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.listData);
            this.Name = "UIMailSendRight";
            this.Size = new System.Drawing.Size(168, 590);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Simple.Forms.ILList listData;
        private Simple.Forms.ILListColumn colName;
        private System.Windows.Forms.CheckBox chkAll;
    }
}
