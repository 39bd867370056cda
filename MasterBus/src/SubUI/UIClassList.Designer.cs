namespace MasterBus.SubUI
{
    partial class UIClassList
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
            this.ilListColumn1 = new Simple.Forms.ILListColumn();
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
            this.listData.GradientEnd = System.Drawing.Color.White;
            this.listData.GradientStart = System.Drawing.Color.White;
            this.listData.HideSelect = false;
            this.listData.IconSize = new System.Drawing.Size(30, 30);
            this.listData.ItemMargin = new System.Windows.Forms.Padding(3, 3, -2, -2);
            this.listData.ItemSize = new System.Drawing.Size(148, 50);
            this.listData.ListStyle = Simple.Forms.ListStyle.Tile;
            this.listData.Location = new System.Drawing.Point(-1, -1);
            this.listData.MultiSelect = false;
            this.listData.Name = "listData";
            this.listData.PanelBackColor = System.Drawing.Color.Transparent;
            this.listData.Radius = 8;
            this.listData.RoundStyle = Simple.Forms.RoundStyle.All;
            this.listData.ShowCheckBox = false;
            this.listData.ShowColumns = false;
            this.listData.ShowHeaderCheckBox = true;
            this.listData.Size = new System.Drawing.Size(170, 592);
            this.listData.StyleColor = System.Drawing.Color.PowderBlue;
            this.listData.TabIndex = 1;
            this.listData.Text = "ilList1";
            // 
            // ilListColumn1
            // 
            this.ilListColumn1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ilListColumn1.AutoColumn = true;
            this.ilListColumn1.BackColor = System.Drawing.Color.Transparent;
            this.ilListColumn1.HeaderTextAlign = Simple.Forms.TextAlign.Center;
            this.ilListColumn1.Icon = null;
            this.ilListColumn1.IconSize = new System.Drawing.Size(0, 0);
            this.ilListColumn1.Image = null;
            this.ilListColumn1.ItemFont = new System.Drawing.Font("宋体", 9F);
            this.ilListColumn1.ItemTextAlign = Simple.Forms.TextAlign.Left;
            this.ilListColumn1.Location = new System.Drawing.Point(0, 0);
            this.ilListColumn1.Name = "ilListColumn1";
            this.ilListColumn1.Size = new System.Drawing.Size(170, 30);
            this.ilListColumn1.TabIndex = 0;
            this.ilListColumn1.Text = "班级名称";
            // 
            // UIClassList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.listData);
            this.Name = "UIClassList";
            this.Size = new System.Drawing.Size(168, 590);
            this.ResumeLayout(false);
        }
    }
}
