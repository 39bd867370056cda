namespace MasterBus.SubUI
{
    partial class UIRecordCount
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
            this.listData = new Simple.Forms.ILList();
            this.SuspendLayout();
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
            this.listData.GradientAngle = 70;
            this.listData.GradientEnd = System.Drawing.Color.WhiteSmoke;
            this.listData.GradientStart = System.Drawing.Color.White;
            this.listData.HideSelect = false;
            this.listData.IconSize = new System.Drawing.Size(52, 52);
            this.listData.ItemMargin = new System.Windows.Forms.Padding(3, 3, -2, -2);
            this.listData.ItemSize = new System.Drawing.Size(180, 72);
            this.listData.ListStyle = Simple.Forms.ListStyle.Tile;
            this.listData.Location = new System.Drawing.Point(4, 3);
            this.listData.MultiSelect = false;
            this.listData.Name = "listData";
            this.listData.PanelBackColor = System.Drawing.Color.Transparent;
            this.listData.Radius = 8;
            this.listData.RoundStyle = Simple.Forms.RoundStyle.All;
            this.listData.ShowCheckBox = false;
            this.listData.ShowColumns = false;
            this.listData.ShowHeaderCheckBox = false;
            this.listData.ShowItemToolTip = true;
            this.listData.Size = new System.Drawing.Size(832, 584);
            this.listData.StyleColor = System.Drawing.Color.PowderBlue;
            this.listData.TabIndex = 1;
            this.listData.ItemActive += new Simple.Forms.ILLIstItemEventHandler(this.listData_ItemActive);
            // 
            // UIRecordCount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.listData);
            this.Name = "UIRecordCount";
            this.Size = new System.Drawing.Size(840, 590);
            this.ResumeLayout(false);
        }

        private Simple.Forms.ILList listData;
    }
}
