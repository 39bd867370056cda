namespace Bus.PubUI {
  partial class FrmToolTip {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.labText = new Simple.Forms.SLabel();
      this.SuspendLayout();
      // 
      // labText
      // 
      this.labText.AutoSize = true;
      this.labText.BackColor = System.Drawing.Color.White;
      this.labText.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.labText.BackgroundFeatheredStyle = ((Simple.Forms.FeatheredStyle)((Simple.Forms.FeatheredStyle.Right | Simple.Forms.FeatheredStyle.Left)));
      this.labText.BorderColor = System.Drawing.Color.Gray;
      this.labText.FeatheredColor = System.Drawing.Color.Transparent;
      this.labText.GlassHeight = 0F;
      this.labText.GradientEnd = System.Drawing.Color.Gainsboro;
      this.labText.GradientStart = System.Drawing.Color.White;
      this.labText.InnerBorder = true;
      this.labText.LightWidth = 0;
      this.labText.Location = new System.Drawing.Point(0, 0);
      this.labText.Margin = new System.Windows.Forms.Padding(0);
      this.labText.Name = "labText";
      this.labText.Padding = new System.Windows.Forms.Padding(2);
      this.labText.RoundStyle = ((Simple.Forms.RoundStyle)((((Simple.Forms.RoundStyle.TopLeft | Simple.Forms.RoundStyle.TopRight)
            | Simple.Forms.RoundStyle.BottomRight)
            | Simple.Forms.RoundStyle.BottomLeft)));
      this.labText.Size = new System.Drawing.Size(39, 19);
      this.labText.TabIndex = 0;
      this.labText.Text = "HHHHH";
      // 
      // FrmToolTip
      // 
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.Color.Magenta;
      this.BackgroundImage = global::Bus.PubUI.Properties.Resources.Transparent;
      this.ClientSize = new System.Drawing.Size(60, 32);
      this.Controls.Add(this.labText);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "FrmToolTip";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "FrmToolTip";
      this.TopMost = true;
      this.TransparencyKey = System.Drawing.Color.Magenta;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private Simple.Forms.SLabel labText;
  }
}
