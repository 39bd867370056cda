/*
 * Shows a borderless, untabbed blue box with centered white text over the middle of another
 * control, either until the caller hides it or for a set number of seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bus.PubUI
{
    /// <summary>
    /// 盖在控件中央的提示层（如“正在加载文件……”）
    /// </summary>
    public class DivWindow : Form
    {
        private Label labText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White };

        public DivWindow()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.BackColor = Color.SteelBlue;
            this.Size = new Size(220, 48);
            this.Controls.Add(labText);
        }

        /// <summary>
        /// 在 owner 中央显示提示
        /// </summary>
        public void Show(Control owner, string text, bool topMost)
        {
            labText.Text = text;
            this.TopMost = topMost;
            // Centers in the owner's client coordinates and then converts to screen. For an owner
            // 400 by 300, the 220 by 48 box lands at (90, 126) inside it.
            this.Location = owner.PointToScreen(new Point((owner.Width - this.Width) / 2, (owner.Height - this.Height) / 2));
            // Calling again while the box is visible only moves it and changes its text.
            if (!this.Visible)
                this.Show(owner.TopLevelControl);
        }

        /// <summary>
        /// 显示提示，seconds 秒后自动关闭
        /// </summary>
        public static void ShowAutoClose(Control owner, string text, int seconds)
        {
            var div = new DivWindow();
            var timer = new Timer { Interval = seconds * 1000 };
            // The first tick disposes both the timer and the window, so it fires once. A seconds
            // value of 0 gives Interval 0, which the WinForms Timer rejects.
            timer.Tick += (s, e) => { timer.Dispose(); div.Dispose(); };
            div.Show(owner, text, false);
            timer.Start();
        }
    }
}
