/*
 * Shows a login dialog first and ends the process unless it returns OK; only then is the main
 * window set up. After that, one of five content panels is shown, picked by a row of navigation
 * buttons. Each button's Click runs NavButton_Click, which builds that button's panel on first
 * use, caches it in the button's Tag and hands it to MainArea. MainArea places the panel in the
 * split panel's left side and passes the panel's own RightArea to RightArea, which fills or hides
 * the right side.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Bus.Max;
using Bus.Tools;
using MasterBus.SubUI;
using Simple.Forms;
using Simple.Forms.Drawing;
using Simple.Imaging;

namespace MasterBus
{
    public class WinMain : ILForm, IMax
    {
        private SplitPanel pnlMain;
        private SButton btnUCount;
        private SButton btnTCount;
        private SButton btnRCount;
        private SButton btnMCount;
        private SButton btnMsg;
        private Bus.Utils.SControlSelector btnSelector;

        private IContainer components = null;
        public WinMain()
        {
            InitializeComponent();

            MaxC.SetMaxObjectInstance(this);

            var login = new WinLogin();
            if (login.ShowDialog() != DialogResult.OK)
            {
                // Killing the process means the main window never appears after a cancelled or
                // failed login; the return keeps UIInit from running.
                Process.GetCurrentProcess().Kill();
                return;
            }

            UIInit();
        }

        private void UIInit()
        {
            // The caption set in InitializeComponent stays unless the OEM config is non-empty.
            if (!OEMConfig.OC.IsEmpty)
            {
                this.Text = OEMConfig.OC.Name;
            }

            this.ForeColor = this.ColorTable.CaptionText;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Clicking goes through NavButton_Click, so the first panel is built and shown at
            // startup.
            btnUCount.PerformClick();
        }

        private void NavButton_Click(object sender, EventArgs e)
        {
            var nav = sender as SButton;

            // Tag caches the panel built on an earlier click, so each later click reuses the same
            // instance and its state.
            var ui = nav.Tag as Control;

            if (ui == null)
            {
                if (nav == btnUCount)
                    ui = new UIUserCount();
                else if (nav == btnTCount)
                    ui = new UITeachCount();
                else if (nav == btnRCount)
                    ui = new UIRecordCount();
                else if (nav == btnMCount)
                    ui = new UISchMsg();
                else if (nav == btnMsg)
                    ui = new UIMailSender();

                if (nav.Tag != ui)
                    nav.Tag = ui;

                // A sender outside the five buttons clears the left side only; the right side
                // keeps its current control.
                if (ui == null)
                {
                    this.MainArea = null;
                    return;
                }

                ui.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }

            // A control that does not implement IMaxChild casts to null here, which clears the
            // left side.
            this.MainArea = ui as IMaxChild;
        }

        public IMaxChild MainArea
        {
            get
            {
                if (pnlMain.Panel1.Controls.Count > 0)
                    return pnlMain.Panel1.Controls[0] as IMaxChild;
                return null;
            }
            set
            {
                var ui = value as Control;
                pnlMain.Panel1.Controls.Clear();
                if (ui != null)
                {
                    ui.Size = pnlMain.Panel1.Size;
                    ui.Location = Point.Empty;
                    pnlMain.Panel1.Controls.Add(ui);

                    // The right side follows the new child's RightArea; a null there hides Panel2.
                    this.RightArea = value.RightArea;
                }
            }
        }

        public Control RightArea
        {
            get
            {
                if (pnlMain.Panel2.Controls.Count > 0)
                    return pnlMain.Panel2.Controls[0];
                return null;
            }
            set
            {
                pnlMain.Panel2.Controls.Clear();
                if (value != null)
                {
                    // The control is stretched to Panel2 and anchored on all sides, as the
                    // left-side panel is.
                    if (value.Size != pnlMain.Panel2.Size)
                        value.Size = pnlMain.Panel2.Size;
                    value.Location = Point.Empty;
                    if (value.Anchor != (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right))
                        value.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    pnlMain.Panel2.Controls.Add(value);
                    pnlMain.HidePanel = FixedPanel.None;
                }
                else
                {
                    pnlMain.HidePanel = FixedPanel.Panel2;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlMain is 1012 wide: an 840 left panel, a 4-pixel splitter and a 168 right panel (840 +
        /// 4 + 168). The buttons sit 101 pixels apart, at x 58, 159, 260, 361 and 462.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinMain));
            this.pnlMain = new Simple.Forms.SplitPanel();
            this.btnUCount = new Simple.Forms.SButton();
            this.btnTCount = new Simple.Forms.SButton();
            this.btnRCount = new Simple.Forms.SButton();
            this.btnMCount = new Simple.Forms.SButton();
            this.btnMsg = new Simple.Forms.SButton();
            this.btnSelector = new Bus.Utils.SControlSelector();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.pnlMain, false);
            this.pnlMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.pnlMain.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.FixedPanel = System.Windows.Forms.FixedPanel.None;
            this.pnlMain.GlassHeight = 0F;
            this.pnlMain.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.HidePanel = System.Windows.Forms.FixedPanel.None;
            this.pnlMain.InnerBorder = false;
            this.pnlMain.LightWidth = 0;
            this.pnlMain.Location = new System.Drawing.Point(6, 121);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // pnlMain.Panel1
            // 
            this.pnlMain.Panel1.BackColor = System.Drawing.Color.White;
            this.pnlMain.Panel1.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Panel1.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Panel1.BorderColor = System.Drawing.Color.Gray;
            this.pnlMain.Panel1.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Panel1.GlassHeight = 0F;
            this.pnlMain.Panel1.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.Panel1.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.Panel1.InnerBorder = true;
            this.pnlMain.Panel1.LightWidth = 0;
            this.pnlMain.Panel1.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Panel1.Name = "";
            this.pnlMain.Panel1.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Panel1.Size = new System.Drawing.Size(840, 590);
            this.pnlMain.Panel1.TabIndex = 0;
            this.pnlMain.Panel1MinWidth = 840;
            // 
            // pnlMain.Panel2
            // 
            this.pnlMain.Panel2.BackColor = System.Drawing.Color.White;
            this.pnlMain.Panel2.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Panel2.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Panel2.BorderColor = System.Drawing.Color.Gray;
            this.pnlMain.Panel2.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Panel2.GlassHeight = 0F;
            this.pnlMain.Panel2.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.Panel2.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.Panel2.InnerBorder = true;
            this.pnlMain.Panel2.LightWidth = 0;
            this.pnlMain.Panel2.Location = new System.Drawing.Point(844, 0);
            this.pnlMain.Panel2.Name = "";
            this.pnlMain.Panel2.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Panel2.Size = new System.Drawing.Size(168, 590);
            this.pnlMain.Panel2.TabIndex = 1;
            this.pnlMain.Panel2MinWidth = 168;
            this.pnlMain.PanelSpan = 4;
            this.pnlMain.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Size = new System.Drawing.Size(1012, 590);
            // 
            // pnlMain.Spliter
            // 
            this.pnlMain.Spliter.BackColor = System.Drawing.Color.PowderBlue;
            this.pnlMain.Spliter.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Spliter.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Spliter.BorderColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.pnlMain.Spliter.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Spliter.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Spliter.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.DisEnableDownStstus.CopyPropertyFrom = null;
            this.pnlMain.Spliter.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.DisEnableDownStstus.GlassHeight = 0F;
            this.pnlMain.Spliter.DisEnableDownStstus.InnerBorder = true;
            this.pnlMain.Spliter.DisEnableDownStstus.Radius = 0;
            this.pnlMain.Spliter.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Spliter.EnableStyleColor = false;
            this.pnlMain.Spliter.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.GlassHeight = 0F;
            this.pnlMain.Spliter.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(162)))), ((int)(((byte)(201)))));
            this.pnlMain.Spliter.InnerBorder = true;
            this.pnlMain.Spliter.Location = new System.Drawing.Point(840, 0);
            this.pnlMain.Spliter.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Spliter.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Spliter.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.MouseDownStstus.CopyPropertyFrom = null;
            this.pnlMain.Spliter.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.MouseDownStstus.GlassHeight = 0F;
            this.pnlMain.Spliter.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(44)))), ((int)(((byte)(60)))));
            this.pnlMain.Spliter.MouseDownStstus.GradientStart = System.Drawing.Color.SteelBlue;
            this.pnlMain.Spliter.MouseDownStstus.InnerBorder = true;
            this.pnlMain.Spliter.MouseDownStstus.InnerLight = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(193)))), ((int)(((byte)(219)))));
            this.pnlMain.Spliter.MouseDownStstus.Radius = 0;
            this.pnlMain.Spliter.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Spliter.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.Spliter.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.pnlMain.Spliter.MouseHoverStatus.BorderColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.MouseHoverStatus.CopyPropertyFrom = null;
            this.pnlMain.Spliter.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.Spliter.MouseHoverStatus.GlassHeight = 0F;
            this.pnlMain.Spliter.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(162)))), ((int)(((byte)(201)))));
            this.pnlMain.Spliter.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(193)))), ((int)(((byte)(219)))));
            this.pnlMain.Spliter.MouseHoverStatus.InnerBorder = true;
            this.pnlMain.Spliter.MouseHoverStatus.Radius = 0;
            this.pnlMain.Spliter.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Spliter.MultiStatusSource = null;
            this.pnlMain.Spliter.Name = "";
            this.pnlMain.Spliter.Radius = 0;
            this.pnlMain.Spliter.RoundStyle = Simple.Forms.RoundStyle.All;
            this.pnlMain.Spliter.Size = new System.Drawing.Size(4, 590);
            this.pnlMain.Spliter.StyleColor = System.Drawing.Color.SteelBlue;
            this.pnlMain.Spliter.TabButton = false;
            this.pnlMain.Spliter.TabIndex = 0;
            this.pnlMain.Spliter.TabOverrideLine = System.Drawing.Color.White;
            this.pnlMain.Spliter.UseVisualStyleBackColor = false;
            this.pnlMain.Spliter.Visible = false;
            this.pnlMain.TabIndex = 0;
            // 
            // btnUCount
            // 
            this.btnUCount.BackColor = System.Drawing.Color.Transparent;
            this.btnUCount.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUCount.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnUCount.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.btnUCount, true);
            this.btnUCount.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUCount.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnUCount.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnUCount.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnUCount.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnUCount.DisEnableDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnUCount.DisEnableDownStstus.GlassHeight = 0F;
            this.btnUCount.DisEnableDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnUCount.DisEnableDownStstus.InnerBorder = true;
            this.btnUCount.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnUCount.EnableStyleColor = false;
            this.btnUCount.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnUCount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnUCount.GlassEnd = System.Drawing.Color.Transparent;
            this.btnUCount.GlassHeight = 0F;
            this.btnUCount.GlassStart = System.Drawing.Color.Transparent;
            this.btnUCount.GradientEnd = System.Drawing.Color.Transparent;
            this.btnUCount.GradientStart = System.Drawing.Color.Transparent;
            this.btnUCount.Image = global::MasterBus.Properties.Resources.usercount;
            this.btnUCount.ImageMargin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnUCount.ImageWidth = 56;
            this.btnUCount.InnerBorder = false;
            this.btnUCount.InnerLight = System.Drawing.Color.Transparent;
            this.btnUCount.Location = new System.Drawing.Point(58, 32);
            this.btnUCount.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUCount.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnUCount.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnUCount.MouseDownStstus.CopyPropertyFrom = null;
            this.btnUCount.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnUCount.MouseDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnUCount.MouseDownStstus.GlassHeight = 0F;
            this.btnUCount.MouseDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnUCount.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseDownStstus.InnerBorder = true;
            this.btnUCount.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnUCount.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUCount.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnUCount.MouseHoverStatus.BorderColor = System.Drawing.Color.White;
            this.btnUCount.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnUCount.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnUCount.MouseHoverStatus.GlassEnd = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseHoverStatus.GlassHeight = 0.5F;
            this.btnUCount.MouseHoverStatus.GlassStart = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnUCount.MouseHoverStatus.InnerBorder = false;
            this.btnUCount.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnUCount.MultiStatusSource = null;
            this.btnUCount.Name = "btnUCount";
            this.btnUCount.Radius = 0;
            this.btnUCount.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnUCount.Size = new System.Drawing.Size(70, 82);
            this.btnUCount.StyleColor = System.Drawing.Color.Transparent;
            this.btnUCount.TabButton = false;
            this.btnUCount.TabIndex = 1;
            this.btnUCount.TabOverrideLine = System.Drawing.Color.White;
            this.btnUCount.Text = "家长使用";
            this.btnUCount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnUCount.UseVisualStyleBackColor = false;
            this.btnUCount.Click += new System.EventHandler(this.NavButton_Click);
            // 
            // btnTCount
            // 
            this.btnTCount.BackColor = System.Drawing.Color.Transparent;
            this.btnTCount.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTCount.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnTCount.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.btnTCount, true);
            this.btnTCount.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTCount.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnTCount.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnTCount.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnTCount.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTCount.DisEnableDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnTCount.DisEnableDownStstus.GlassHeight = 0F;
            this.btnTCount.DisEnableDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnTCount.DisEnableDownStstus.InnerBorder = true;
            this.btnTCount.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTCount.EnableStyleColor = false;
            this.btnTCount.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTCount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnTCount.GlassEnd = System.Drawing.Color.Transparent;
            this.btnTCount.GlassHeight = 0F;
            this.btnTCount.GlassStart = System.Drawing.Color.Transparent;
            this.btnTCount.GradientEnd = System.Drawing.Color.Transparent;
            this.btnTCount.GradientStart = System.Drawing.Color.Transparent;
            this.btnTCount.Image = global::MasterBus.Properties.Resources.teachcount;
            this.btnTCount.ImageMargin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnTCount.ImageWidth = 56;
            this.btnTCount.InnerBorder = false;
            this.btnTCount.InnerLight = System.Drawing.Color.Transparent;
            this.btnTCount.Location = new System.Drawing.Point(159, 32);
            this.btnTCount.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTCount.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnTCount.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnTCount.MouseDownStstus.CopyPropertyFrom = null;
            this.btnTCount.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTCount.MouseDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnTCount.MouseDownStstus.GlassHeight = 0F;
            this.btnTCount.MouseDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnTCount.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseDownStstus.InnerBorder = true;
            this.btnTCount.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTCount.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTCount.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnTCount.MouseHoverStatus.BorderColor = System.Drawing.Color.White;
            this.btnTCount.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnTCount.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnTCount.MouseHoverStatus.GlassEnd = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseHoverStatus.GlassHeight = 0.5F;
            this.btnTCount.MouseHoverStatus.GlassStart = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnTCount.MouseHoverStatus.InnerBorder = false;
            this.btnTCount.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnTCount.MultiStatusSource = null;
            this.btnTCount.Name = "btnTCount";
            this.btnTCount.Radius = 0;
            this.btnTCount.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnTCount.Size = new System.Drawing.Size(70, 82);
            this.btnTCount.StyleColor = System.Drawing.Color.Transparent;
            this.btnTCount.TabButton = false;
            this.btnTCount.TabIndex = 1;
            this.btnTCount.TabOverrideLine = System.Drawing.Color.White;
            this.btnTCount.Text = "老师使用";
            this.btnTCount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnTCount.UseVisualStyleBackColor = false;
            this.btnTCount.Click += new System.EventHandler(this.NavButton_Click);
            // 
            // btnRCount
            // 
            this.btnRCount.BackColor = System.Drawing.Color.Transparent;
            this.btnRCount.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRCount.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnRCount.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.btnRCount, true);
            this.btnRCount.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRCount.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnRCount.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnRCount.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnRCount.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnRCount.DisEnableDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnRCount.DisEnableDownStstus.GlassHeight = 0F;
            this.btnRCount.DisEnableDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnRCount.DisEnableDownStstus.InnerBorder = true;
            this.btnRCount.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnRCount.EnableStyleColor = false;
            this.btnRCount.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnRCount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRCount.GlassEnd = System.Drawing.Color.Transparent;
            this.btnRCount.GlassHeight = 0F;
            this.btnRCount.GlassStart = System.Drawing.Color.Transparent;
            this.btnRCount.GradientEnd = System.Drawing.Color.Transparent;
            this.btnRCount.GradientStart = System.Drawing.Color.Transparent;
            this.btnRCount.Image = global::MasterBus.Properties.Resources.recordcount;
            this.btnRCount.ImageMargin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnRCount.ImageWidth = 56;
            this.btnRCount.InnerBorder = false;
            this.btnRCount.InnerLight = System.Drawing.Color.Transparent;
            this.btnRCount.Location = new System.Drawing.Point(260, 32);
            this.btnRCount.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRCount.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnRCount.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnRCount.MouseDownStstus.CopyPropertyFrom = null;
            this.btnRCount.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnRCount.MouseDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnRCount.MouseDownStstus.GlassHeight = 0F;
            this.btnRCount.MouseDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnRCount.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseDownStstus.InnerBorder = true;
            this.btnRCount.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnRCount.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRCount.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnRCount.MouseHoverStatus.BorderColor = System.Drawing.Color.White;
            this.btnRCount.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnRCount.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnRCount.MouseHoverStatus.GlassEnd = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseHoverStatus.GlassHeight = 0.5F;
            this.btnRCount.MouseHoverStatus.GlassStart = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRCount.MouseHoverStatus.InnerBorder = false;
            this.btnRCount.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnRCount.MultiStatusSource = null;
            this.btnRCount.Name = "btnRCount";
            this.btnRCount.Radius = 0;
            this.btnRCount.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnRCount.Size = new System.Drawing.Size(70, 82);
            this.btnRCount.StyleColor = System.Drawing.Color.Transparent;
            this.btnRCount.TabButton = false;
            this.btnRCount.TabIndex = 1;
            this.btnRCount.TabOverrideLine = System.Drawing.Color.White;
            this.btnRCount.Text = "查看档案";
            this.btnRCount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRCount.UseVisualStyleBackColor = false;
            this.btnRCount.Click += new System.EventHandler(this.NavButton_Click);
            // 
            // btnMCount
            // 
            this.btnMCount.BackColor = System.Drawing.Color.Transparent;
            this.btnMCount.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMCount.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMCount.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.btnMCount, true);
            this.btnMCount.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMCount.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMCount.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnMCount.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnMCount.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMCount.DisEnableDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMCount.DisEnableDownStstus.GlassHeight = 0F;
            this.btnMCount.DisEnableDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnMCount.DisEnableDownStstus.InnerBorder = true;
            this.btnMCount.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMCount.EnableStyleColor = false;
            this.btnMCount.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMCount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnMCount.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMCount.GlassHeight = 0F;
            this.btnMCount.GlassStart = System.Drawing.Color.Transparent;
            this.btnMCount.GradientEnd = System.Drawing.Color.Transparent;
            this.btnMCount.GradientStart = System.Drawing.Color.Transparent;
            this.btnMCount.Image = global::MasterBus.Properties.Resources.usermsg;
            this.btnMCount.ImageMargin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnMCount.ImageWidth = 56;
            this.btnMCount.InnerBorder = false;
            this.btnMCount.InnerLight = System.Drawing.Color.Transparent;
            this.btnMCount.Location = new System.Drawing.Point(361, 32);
            this.btnMCount.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMCount.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMCount.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnMCount.MouseDownStstus.CopyPropertyFrom = null;
            this.btnMCount.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMCount.MouseDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMCount.MouseDownStstus.GlassHeight = 0F;
            this.btnMCount.MouseDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnMCount.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseDownStstus.InnerBorder = true;
            this.btnMCount.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMCount.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMCount.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMCount.MouseHoverStatus.BorderColor = System.Drawing.Color.White;
            this.btnMCount.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnMCount.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMCount.MouseHoverStatus.GlassEnd = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseHoverStatus.GlassHeight = 0.5F;
            this.btnMCount.MouseHoverStatus.GlassStart = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMCount.MouseHoverStatus.InnerBorder = false;
            this.btnMCount.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMCount.MultiStatusSource = null;
            this.btnMCount.Name = "btnMCount";
            this.btnMCount.Radius = 0;
            this.btnMCount.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnMCount.Size = new System.Drawing.Size(70, 82);
            this.btnMCount.StyleColor = System.Drawing.Color.Transparent;
            this.btnMCount.TabButton = false;
            this.btnMCount.TabIndex = 1;
            this.btnMCount.TabOverrideLine = System.Drawing.Color.White;
            this.btnMCount.Text = "园内消息";
            this.btnMCount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnMCount.UseVisualStyleBackColor = false;
            this.btnMCount.Click += new System.EventHandler(this.NavButton_Click);
            // 
            // btnMsg
            // 
            this.btnMsg.BackColor = System.Drawing.Color.Transparent;
            this.btnMsg.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMsg.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMsg.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.SetCanSelector(this.btnMsg, true);
            this.btnMsg.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMsg.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMsg.DisEnableDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnMsg.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnMsg.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMsg.DisEnableDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMsg.DisEnableDownStstus.GlassHeight = 0F;
            this.btnMsg.DisEnableDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnMsg.DisEnableDownStstus.InnerBorder = true;
            this.btnMsg.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMsg.EnableStyleColor = false;
            this.btnMsg.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMsg.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnMsg.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMsg.GlassHeight = 0F;
            this.btnMsg.GlassStart = System.Drawing.Color.Transparent;
            this.btnMsg.GradientEnd = System.Drawing.Color.Transparent;
            this.btnMsg.GradientStart = System.Drawing.Color.Transparent;
            this.btnMsg.Image = global::MasterBus.Properties.Resources.sendmsg;
            this.btnMsg.ImageMargin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.btnMsg.ImageWidth = 56;
            this.btnMsg.InnerBorder = false;
            this.btnMsg.InnerLight = System.Drawing.Color.Transparent;
            this.btnMsg.Location = new System.Drawing.Point(462, 32);
            this.btnMsg.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMsg.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMsg.MouseDownStstus.BorderColor = System.Drawing.Color.Transparent;
            this.btnMsg.MouseDownStstus.CopyPropertyFrom = null;
            this.btnMsg.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMsg.MouseDownStstus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnMsg.MouseDownStstus.GlassHeight = 0F;
            this.btnMsg.MouseDownStstus.GlassStart = System.Drawing.Color.Transparent;
            this.btnMsg.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseDownStstus.InnerBorder = true;
            this.btnMsg.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMsg.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMsg.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnMsg.MouseHoverStatus.BorderColor = System.Drawing.Color.White;
            this.btnMsg.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnMsg.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnMsg.MouseHoverStatus.GlassEnd = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseHoverStatus.GlassHeight = 0.5F;
            this.btnMsg.MouseHoverStatus.GlassStart = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnMsg.MouseHoverStatus.InnerBorder = false;
            this.btnMsg.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnMsg.MultiStatusSource = null;
            this.btnMsg.Name = "btnMsg";
            this.btnMsg.Radius = 0;
            this.btnMsg.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnMsg.Size = new System.Drawing.Size(70, 82);
            this.btnMsg.StyleColor = System.Drawing.Color.Transparent;
            this.btnMsg.TabButton = false;
            this.btnMsg.TabIndex = 1;
            this.btnMsg.TabOverrideLine = System.Drawing.Color.White;
            this.btnMsg.Text = "我的消息";
            this.btnMsg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnMsg.UseVisualStyleBackColor = false;
            this.btnMsg.Click += new System.EventHandler(this.NavButton_Click);
            // 
            // btnSelector
            // 
            this.btnSelector.ActiveControl = null;
            this.btnSelector.ActiveFont = null;
            this.btnSelector.ActiveForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSelector.ActiveStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelector.ActiveStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnSelector.ActiveStatus.BorderColor = System.Drawing.Color.Gainsboro;
            this.btnSelector.ActiveStatus.CopyPropertyFrom = null;
            this.btnSelector.ActiveStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSelector.ActiveStatus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnSelector.ActiveStatus.GlassHeight = 0F;
            this.btnSelector.ActiveStatus.GlassStart = System.Drawing.Color.Transparent;
            this.btnSelector.ActiveStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(150)))), ((int)(((byte)(200)))), ((int)(((byte)(255)))));
            this.btnSelector.ActiveStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(150)))), ((int)(((byte)(200)))), ((int)(((byte)(255)))));
            this.btnSelector.ActiveStatus.InnerBorder = true;
            this.btnSelector.ActiveStatus.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnSelector.LostFont = null;
            this.btnSelector.LostForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSelector.LostStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelector.LostStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Sharpen;
            this.btnSelector.LostStatus.BorderColor = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.CopyPropertyFrom = null;
            this.btnSelector.LostStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.GlassEnd = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.GlassHeight = 0F;
            this.btnSelector.LostStatus.GlassStart = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.GradientEnd = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.GradientStart = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.InnerBorder = true;
            this.btnSelector.LostStatus.InnerLight = System.Drawing.Color.Transparent;
            this.btnSelector.LostStatus.Radius = 0;
            this.btnSelector.LostStatus.RoundStyle = Simple.Forms.RoundStyle.None;
            this.btnSelector.OffsetPosition = new System.Drawing.Point(0, 0);
            this.btnSelector.OffsetSize = new System.Drawing.Size(0, 0);
            this.btnSelector.SBtnActiveStatusIndex = 3;
            this.btnSelector.SBtnActiveTabLine = System.Drawing.Color.White;
            this.btnSelector.SBtnLostStatusIndex = 0;
            this.btnSelector.SBtnLostTabLine = System.Drawing.Color.Gray;
            // 
            // WinMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.BackGrayAlpha = ((byte)(0));
            this.BackgroundImage = global::MasterBus.Properties.Resources.desk21;
            this.CaptionHeight = 30;
            this.ClientSize = new System.Drawing.Size(1024, 738);
            this.CloseBoxSize = new System.Drawing.Size(32, 22);
            this.Controls.Add(this.btnTCount);
            this.Controls.Add(this.btnRCount);
            this.Controls.Add(this.btnMCount);
            this.Controls.Add(this.btnMsg);
            this.Controls.Add(this.btnUCount);
            this.Controls.Add(this.pnlMain);
            this.FeatheredBottomHeight = 200F;
            this.FeatheredLeftWidth = 200F;
            this.FeatheredRightWidth = 200F;
            this.FeatheredTopHeight = 200F;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = ((System.Drawing.Bitmap)(resources.GetObject("$this.IconImage")));
            this.IconWidth = 24;
            this.MaximizeBoxSize = new System.Drawing.Size(32, 22);
            this.MinimizeBoxSize = new System.Drawing.Size(32, 22);
            this.MinimumSize = new System.Drawing.Size(1024, 738);
            this.Name = "WinMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "乐乐巴士 —— 园长端";
            this.TransparentCaption = true;
            this.ResumeLayout(false);
        }
    }
}
