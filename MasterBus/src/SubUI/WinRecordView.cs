/*
 * Displays a class's record pages in an embedded Flash movie, one child and one page at a time.
 * The constructor fills the page and child dropdowns, then InitPro loads the movie and routes
 * every Flash call through _rcExter, whose events report init completion and page changes.
 * Choosing a page asks Flash to go there. The PageChanged event then syncs the dropdown and
 * _curPage and calls SetValue, which sends that child's data for the page. Choosing a child calls
 * SetValue directly, and the arrow buttons step through either list with wrap-around.
 */
using System;
using System.Windows.Forms;
using Bus.Core;
using System.Drawing;
using Bus.Tools;
using MasterBus.Utils;

namespace MasterBus.SubUI
{
    public class WinRecordView : Simple.Forms.ILForm
    {
        public WinRecordView(ClassInfo cla, ChildInfo child)
        {
            InitializeComponent();
            _class = cla;
            this.Text = string.Format("【{0}】成长档案", _class.CurrentTerm.ClassName);
            _mod = _class.CurrentTerm.RecordModel;
            _curChild = child;
            // _rcExpan needs flaRec, which exists only after InitializeComponent, and _rcExter is
            // built on top of _rcExpan.
            _rcExpan = new RcFlashExpansion(flaRec);
            _rcExter = new RcFlashExternal(_rcExpan);
            // Items keep the order of _mod.Pages, so dropdown index i is Flash page i + 1 in both
            // directions.
            foreach (RecordPage page in _mod.Pages)
                dropPage.Items.Add(page.Name, page);
            foreach (ChildInfo curChild in _class.CurrentTerm.Children)
                dropChild.Items.Add(curChild.Name, curChild);
            // Set before the handler is attached, so this initial selection does not call
            // SetValue. _curPage is still null here anyway.
            dropChild.SelectedValue = _curChild;
            dropChild.SelectedIndexChanged += sdlChild_SelectedIndexChanged;
            InitPro();
        }
        /// <summary>
        /// Loaded once and shared by every instance; InitPro puts them on the page and child step
        /// buttons.
        /// </summary>
        private static Image s_ArLeft = Images.ReadRes("ARR_LEFT");
        private static Image s_ArRight = Images.ReadRes("ARR_RIGHT");
        private ClassInfo _class = null;
        private RecordModel _mod = null;
        /// <summary>
        /// SetValue needs both this and _curPage. _curPage is assigned only in
        /// _rcExter_PageChanged, so nothing is sent before Flash reports a page.
        /// </summary>
        private ChildInfo _curChild = null;
        private RecordPage _curPage = null;
        private MasterBus.Utils.RcFlashExternal _rcExter = null;
        private MasterBus.Utils.RcFlashExpansion _rcExpan = null;

        private void InitPro()
        {
            flaRec.Movie = Pather.DomainPath + "ProfileView.dll";
            flaRec.FlashCall += flaRec_FlashCall;

            Action sendModel = null;
            // Declared as null first so the lambda can refer to itself and unsubscribe. The model
            // XML is therefore sent only on the first init-complete event.
            sendModel = () =>
            {
                // Sending the model needs the movie to be ready, which is why this waits for
                // SwfInitCompleted instead of running directly in InitPro.
                _rcExpan.SetModelXml(_mod.ModelXml.ToString(), 1, 20);
                _rcExter.SwfInitCompleted -= sendModel;
            };
            _rcExter.SwfInitCompleted += sendModel;
            _rcExter.PageChanged += _rcExter_PageChanged;
            // As wired in InitializeComponent, the btnP buttons step pages and the btnS buttons
            // step children.
            btnPPrev.Image = btnSPrev.Image = s_ArLeft;
            btnPNext.Image = btnSNext.Image = s_ArRight;
        }

        void _rcExter_PageChanged(int page)
        {
            // Flash page numbers start at 1: page 1 maps to index 0. Numbers outside the model's
            // pages are ignored.
            int index = page - 1;
            // With 3 pages, page 3 gives index 2, while page 0 or page 4 is dropped.
            if (index < 0 || index >= _mod.Pages.Count)
                return;
            var p = _mod.Pages[index];
            // A repeat of the current page returns early, so the same page reported again does not
            // reload its data.
            if (_curPage == p)
                return;
            // Detached while syncing the dropdown so that setting SelectedValue does not call
            // GotoPage and send the page back to Flash.
            dropPage.SelectedIndexChanged -= sdlPage_SelectedIndexChanged;
            dropPage.SelectedValue = p;
            _curPage = p;
            dropPage.SelectedIndexChanged += sdlPage_SelectedIndexChanged;
            // Loads the newly shown page for the current child.
            SetValue();
        }

        void flaRec_FlashCall(object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_FlashCallEvent e)
        {
            // Flash waits for this return value, so each request is answered synchronously.
            flaRec.SetReturnValue(_rcExter.Execute(e.request));
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Any failure while releasing the Flash control is ignored, so closing still goes
            // ahead.
            base.OnClosing(e);
            try
            {
                flaRec.Dispose();
            }
            catch { }
        }

        private void sdlPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dropdown index 0 becomes Flash page 1. Page data is loaded only when Flash answers
            // with PageChanged.
            _rcExpan.GotoPage(dropPage.SelectedIndex + 1);
        }

        private void sdlChild_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as cast yields null when nothing is selected, and SetValue then sends nothing.
            _curChild = dropChild.SelectedValue as ChildInfo;
            SetValue();
        }
        /// <summary>
        /// Does nothing until both a child and a page are known. A child with no saved entry gets
        /// an empty page element carrying the page ID.
        /// </summary>
        private void SetValue()
        {
            if (_curChild != null && _curPage != null)
            {
                RecordValue value = _curPage.Values[_curChild.ID];
                // Saved values go through Expansion.SqlFmt before they reach Flash. The empty case
                // builds the element by hand.
                if (!value.IsEmpty)
                    _rcExpan.SetPageData(Expansion.SqlFmt(value.XValue, true));
                else
                    _rcExpan.SetPageData(string.Format("<page id=\"{0}\"></page>", _curPage.ID));
            }
        }

        private void btnUpPage_Click(object sender, EventArgs e)
        {
            // Stepping back from index 0 wraps to the last item.
            int index = dropPage.SelectedIndex - 1;
            if (index < 0)
                index = dropPage.Items.Count - 1;
            dropPage.SelectedIndex = index;
        }

        private void btnDowPage_Click(object sender, EventArgs e)
        {
            // Wraps forward: with 5 items, index 4 goes to 0, and no selection (-1) goes to 0.
            if (dropPage.Items.Count > 0)
                dropPage.SelectedIndex = (dropPage.SelectedIndex + 1) % dropPage.Items.Count;
        }
        /// <summary>
        /// Same wrap-around as btnUpPage_Click: with 4 children, index 0 or no selection (-1) moves
        /// to index 3.
        /// </summary>
        private void btnUpChild_Click(object sender, EventArgs e)
        {
            int index = dropChild.SelectedIndex - 1;
            if (index < 0)
                index = dropChild.Items.Count - 1;
            dropChild.SelectedIndex = index;
        }
        /// <summary>
        /// Setting the index raises sdlChild_SelectedIndexChanged, which loads the new child's data
        /// for the current page.
        /// </summary>
        private void btnDowChild_Click(object sender, EventArgs e)
        {
            if (dropChild.Items.Count > 0)
                dropChild.SelectedIndex = (dropChild.SelectedIndex + 1) % dropChild.Items.Count;
        }

        /* 设计器 */
        private Simple.Forms.SPanel pnlMain;
        private AxShockwaveFlashObjects.AxShockwaveFlash flaRec;
        private Simple.Forms.SButton btnPPrev;
        private Simple.Forms.SButton btnSNext;
        private Simple.Forms.SButton btnSPrev;
        private Simple.Forms.SButton btnPNext;
        private Simple.Forms.SDropList dropPage;
        private Simple.Forms.SDropList dropChild;
        private System.Windows.Forms.Label labStuChg;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Only the designer container is disposed here. flaRec is released separately in
        /// OnClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The page dropdown's handler is attached here, while the child
        /// dropdown's handler is attached in the constructor after its first selection.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinRecordView));
            this.pnlMain = new Simple.Forms.SPanel();
            this.labStuChg = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnPPrev = new Simple.Forms.SButton();
            this.btnSNext = new Simple.Forms.SButton();
            this.btnSPrev = new Simple.Forms.SButton();
            this.btnPNext = new Simple.Forms.SButton();
            this.dropPage = new Simple.Forms.SDropList();
            this.dropChild = new Simple.Forms.SDropList();
            this.flaRec = new AxShockwaveFlashObjects.AxShockwaveFlash();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.flaRec)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMain.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.pnlMain.BorderColor = System.Drawing.Color.Gray;
            this.pnlMain.Controls.Add(this.flaRec);
            this.pnlMain.FeatheredColor = System.Drawing.Color.Transparent;
            this.pnlMain.GlassHeight = 0F;
            this.pnlMain.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlMain.InnerBorder = true;
            this.pnlMain.Location = new System.Drawing.Point(5, 74);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.RoundStyle = Simple.Forms.RoundStyle.Top;
            this.pnlMain.Size = new System.Drawing.Size(850, 570);
            this.pnlMain.TabIndex = 1;
            this.labStuChg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labStuChg.AutoSize = true;
            this.labStuChg.BackColor = System.Drawing.Color.Transparent;
            this.labStuChg.Location = new System.Drawing.Point(57, 42);
            this.labStuChg.Name = "labStuChg";
            this.labStuChg.Size = new System.Drawing.Size(113, 12);
            this.labStuChg.TabIndex = 27;
            this.labStuChg.Text = "选择档案所属孩子：";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(433, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 12);
            this.label1.TabIndex = 26;
            this.label1.Text = "选择要查看的页面：";
            // 
            // btnPPrev
            // 
            this.btnPPrev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPPrev.BackColor = System.Drawing.Color.Transparent;
            this.btnPPrev.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPPrev.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPPrev.BorderColor = System.Drawing.Color.Gray;
            this.btnPPrev.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPPrev.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPPrev.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnPPrev.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnPPrev.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPPrev.DisEnableDownStstus.GlassHeight = 0.4F;
            this.btnPPrev.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnPPrev.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnPPrev.DisEnableDownStstus.InnerBorder = true;
            this.btnPPrev.DisEnableDownStstus.Radius = 12;
            this.btnPPrev.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnPPrev.EnableStyleColor = true;
            this.btnPPrev.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPPrev.GlassHeight = 0.4F;
            this.btnPPrev.GradientEnd = System.Drawing.Color.Gray;
            this.btnPPrev.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPPrev.ImageMargin = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.btnPPrev.InnerBorder = false;
            this.btnPPrev.InnerLight = System.Drawing.Color.Transparent;
            this.btnPPrev.Location = new System.Drawing.Point(552, 34);
            this.btnPPrev.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPPrev.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPPrev.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnPPrev.MouseDownStstus.CopyPropertyFrom = null;
            this.btnPPrev.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPPrev.MouseDownStstus.GlassHeight = 0.4F;
            this.btnPPrev.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(96)))), ((int)(((byte)(112)))));
            this.btnPPrev.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPPrev.MouseDownStstus.InnerBorder = true;
            this.btnPPrev.MouseDownStstus.InnerLight = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPPrev.MouseDownStstus.LightWidth = 6;
            this.btnPPrev.MouseDownStstus.Radius = 12;
            this.btnPPrev.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnPPrev.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPPrev.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPPrev.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnPPrev.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnPPrev.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPPrev.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnPPrev.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(159)))), ((int)(((byte)(186)))));
            this.btnPPrev.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(220)))));
            this.btnPPrev.MouseHoverStatus.InnerBorder = true;
            this.btnPPrev.MouseHoverStatus.Radius = 12;
            this.btnPPrev.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnPPrev.MultiStatusSource = null;
            this.btnPPrev.Name = "btnPPrev";
            this.btnPPrev.Radius = 12;
            this.btnPPrev.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnPPrev.Size = new System.Drawing.Size(36, 28);
            this.btnPPrev.StyleColor = System.Drawing.Color.Gray;
            this.btnPPrev.TabButton = false;
            this.btnPPrev.TabIndex = 22;
            this.btnPPrev.TabOverrideLine = System.Drawing.Color.White;
            this.btnPPrev.UseVisualStyleBackColor = false;
            this.btnPPrev.Click += new System.EventHandler(this.btnUpPage_Click);
            // 
            // btnSNext
            // 
            this.btnSNext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSNext.BackColor = System.Drawing.Color.Transparent;
            this.btnSNext.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSNext.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSNext.BorderColor = System.Drawing.Color.Gray;
            this.btnSNext.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSNext.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSNext.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnSNext.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnSNext.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSNext.DisEnableDownStstus.GlassHeight = 0.4F;
            this.btnSNext.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnSNext.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnSNext.DisEnableDownStstus.InnerBorder = true;
            this.btnSNext.DisEnableDownStstus.Radius = 12;
            this.btnSNext.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnSNext.EnableStyleColor = true;
            this.btnSNext.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSNext.GlassHeight = 0.4F;
            this.btnSNext.GradientEnd = System.Drawing.Color.Gray;
            this.btnSNext.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSNext.ImageMargin = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.btnSNext.InnerBorder = false;
            this.btnSNext.InnerLight = System.Drawing.Color.Transparent;
            this.btnSNext.Location = new System.Drawing.Point(351, 34);
            this.btnSNext.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSNext.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSNext.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnSNext.MouseDownStstus.CopyPropertyFrom = null;
            this.btnSNext.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSNext.MouseDownStstus.GlassHeight = 0.4F;
            this.btnSNext.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(96)))), ((int)(((byte)(112)))));
            this.btnSNext.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSNext.MouseDownStstus.InnerBorder = true;
            this.btnSNext.MouseDownStstus.InnerLight = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSNext.MouseDownStstus.LightWidth = 6;
            this.btnSNext.MouseDownStstus.Radius = 12;
            this.btnSNext.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnSNext.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSNext.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSNext.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnSNext.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnSNext.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSNext.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnSNext.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(159)))), ((int)(((byte)(186)))));
            this.btnSNext.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(220)))));
            this.btnSNext.MouseHoverStatus.InnerBorder = true;
            this.btnSNext.MouseHoverStatus.Radius = 12;
            this.btnSNext.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnSNext.MultiStatusSource = null;
            this.btnSNext.Name = "btnSNext";
            this.btnSNext.Radius = 12;
            this.btnSNext.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnSNext.Size = new System.Drawing.Size(36, 28);
            this.btnSNext.StyleColor = System.Drawing.Color.Gray;
            this.btnSNext.TabButton = false;
            this.btnSNext.TabIndex = 24;
            this.btnSNext.TabOverrideLine = System.Drawing.Color.White;
            this.btnSNext.UseVisualStyleBackColor = false;
            this.btnSNext.Click += new System.EventHandler(this.btnDowChild_Click);
            // 
            // btnSPrev
            // 
            this.btnSPrev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSPrev.BackColor = System.Drawing.Color.Transparent;
            this.btnSPrev.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSPrev.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSPrev.BorderColor = System.Drawing.Color.Gray;
            this.btnSPrev.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSPrev.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSPrev.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnSPrev.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnSPrev.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSPrev.DisEnableDownStstus.GlassHeight = 0.4F;
            this.btnSPrev.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnSPrev.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnSPrev.DisEnableDownStstus.InnerBorder = true;
            this.btnSPrev.DisEnableDownStstus.Radius = 12;
            this.btnSPrev.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnSPrev.EnableStyleColor = true;
            this.btnSPrev.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSPrev.GlassHeight = 0.4F;
            this.btnSPrev.GradientEnd = System.Drawing.Color.Gray;
            this.btnSPrev.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSPrev.ImageMargin = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.btnSPrev.InnerBorder = false;
            this.btnSPrev.InnerLight = System.Drawing.Color.Transparent;
            this.btnSPrev.Location = new System.Drawing.Point(176, 34);
            this.btnSPrev.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSPrev.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSPrev.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnSPrev.MouseDownStstus.CopyPropertyFrom = null;
            this.btnSPrev.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSPrev.MouseDownStstus.GlassHeight = 0.4F;
            this.btnSPrev.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(96)))), ((int)(((byte)(112)))));
            this.btnSPrev.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSPrev.MouseDownStstus.InnerBorder = true;
            this.btnSPrev.MouseDownStstus.InnerLight = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnSPrev.MouseDownStstus.LightWidth = 6;
            this.btnSPrev.MouseDownStstus.Radius = 12;
            this.btnSPrev.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnSPrev.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSPrev.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnSPrev.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnSPrev.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnSPrev.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnSPrev.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnSPrev.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(159)))), ((int)(((byte)(186)))));
            this.btnSPrev.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(220)))));
            this.btnSPrev.MouseHoverStatus.InnerBorder = true;
            this.btnSPrev.MouseHoverStatus.Radius = 12;
            this.btnSPrev.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnSPrev.MultiStatusSource = null;
            this.btnSPrev.Name = "btnSPrev";
            this.btnSPrev.Radius = 12;
            this.btnSPrev.RoundStyle = Simple.Forms.RoundStyle.MiddleLeft;
            this.btnSPrev.Size = new System.Drawing.Size(36, 28);
            this.btnSPrev.StyleColor = System.Drawing.Color.Gray;
            this.btnSPrev.TabButton = false;
            this.btnSPrev.TabIndex = 25;
            this.btnSPrev.TabOverrideLine = System.Drawing.Color.White;
            this.btnSPrev.UseVisualStyleBackColor = false;
            this.btnSPrev.Click += new System.EventHandler(this.btnUpChild_Click);
            // 
            // btnPNext
            // 
            this.btnPNext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPNext.BackColor = System.Drawing.Color.Transparent;
            this.btnPNext.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPNext.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPNext.BorderColor = System.Drawing.Color.Gray;
            this.btnPNext.DisEnableDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPNext.DisEnableDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPNext.DisEnableDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnPNext.DisEnableDownStstus.CopyPropertyFrom = null;
            this.btnPNext.DisEnableDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPNext.DisEnableDownStstus.GlassHeight = 0.4F;
            this.btnPNext.DisEnableDownStstus.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.btnPNext.DisEnableDownStstus.GradientStart = System.Drawing.Color.WhiteSmoke;
            this.btnPNext.DisEnableDownStstus.InnerBorder = true;
            this.btnPNext.DisEnableDownStstus.Radius = 12;
            this.btnPNext.DisEnableDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnPNext.EnableStyleColor = true;
            this.btnPNext.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPNext.GlassHeight = 0.4F;
            this.btnPNext.GradientEnd = System.Drawing.Color.Gray;
            this.btnPNext.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPNext.ImageMargin = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.btnPNext.InnerBorder = false;
            this.btnPNext.InnerLight = System.Drawing.Color.Transparent;
            this.btnPNext.Location = new System.Drawing.Point(738, 34);
            this.btnPNext.MouseDownStstus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPNext.MouseDownStstus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPNext.MouseDownStstus.BorderColor = System.Drawing.Color.Gray;
            this.btnPNext.MouseDownStstus.CopyPropertyFrom = null;
            this.btnPNext.MouseDownStstus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPNext.MouseDownStstus.GlassHeight = 0.4F;
            this.btnPNext.MouseDownStstus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(96)))), ((int)(((byte)(112)))));
            this.btnPNext.MouseDownStstus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPNext.MouseDownStstus.InnerBorder = true;
            this.btnPNext.MouseDownStstus.InnerLight = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.btnPNext.MouseDownStstus.LightWidth = 6;
            this.btnPNext.MouseDownStstus.Radius = 12;
            this.btnPNext.MouseDownStstus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnPNext.MouseHoverStatus.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPNext.MouseHoverStatus.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.btnPNext.MouseHoverStatus.BorderColor = System.Drawing.Color.Gray;
            this.btnPNext.MouseHoverStatus.CopyPropertyFrom = null;
            this.btnPNext.MouseHoverStatus.FeatheredColor = System.Drawing.Color.Transparent;
            this.btnPNext.MouseHoverStatus.GlassHeight = 0.4F;
            this.btnPNext.MouseHoverStatus.GradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(159)))), ((int)(((byte)(186)))));
            this.btnPNext.MouseHoverStatus.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(220)))));
            this.btnPNext.MouseHoverStatus.InnerBorder = true;
            this.btnPNext.MouseHoverStatus.Radius = 12;
            this.btnPNext.MouseHoverStatus.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnPNext.MultiStatusSource = null;
            this.btnPNext.Name = "btnPNext";
            this.btnPNext.Radius = 12;
            this.btnPNext.RoundStyle = Simple.Forms.RoundStyle.MiddleRight;
            this.btnPNext.Size = new System.Drawing.Size(36, 28);
            this.btnPNext.StyleColor = System.Drawing.Color.Gray;
            this.btnPNext.TabButton = false;
            this.btnPNext.TabIndex = 23;
            this.btnPNext.TabOverrideLine = System.Drawing.Color.White;
            this.btnPNext.UseVisualStyleBackColor = false;
            this.btnPNext.Click += new System.EventHandler(this.btnDowPage_Click);
            // 
            // dropPage
            // 
            this.dropPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dropPage.ArrowColor = System.Drawing.Color.Black;
            this.dropPage.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.dropPage.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.dropPage.BorderColor = System.Drawing.Color.Gray;
            this.dropPage.FeatheredColor = System.Drawing.Color.Transparent;
            this.dropPage.GlassHeight = 0.4F;
            this.dropPage.GradientEnd = System.Drawing.Color.Gainsboro;
            this.dropPage.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            this.dropPage.InnerBorder = false;
            this.dropPage.ItemHeight = 25;
            this.dropPage.ItemStyleColor = System.Drawing.Color.LightSkyBlue;
            this.dropPage.ListPanelBackColor = System.Drawing.Color.White;
            this.dropPage.Location = new System.Drawing.Point(587, 34);
            this.dropPage.MaxDropHeight = 540;
            this.dropPage.Name = "dropPage";
            this.dropPage.Radius = 1;
            this.dropPage.RoundStyle = Simple.Forms.RoundStyle.Round;
            this.dropPage.SelectedIndex = -1;
            this.dropPage.SelectedValue = null;
            this.dropPage.Size = new System.Drawing.Size(152, 28);
            this.dropPage.StyleColor = System.Drawing.Color.Gainsboro;
            this.dropPage.TabIndex = 21;
            this.dropPage.SelectedIndexChanged += new System.EventHandler(this.sdlPage_SelectedIndexChanged);
            // 
            // dropChild
            // 
            this.dropChild.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dropChild.ArrowColor = System.Drawing.Color.Black;
            this.dropChild.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.dropChild.BackgroundFeatheredStyle = Simple.Forms.FeatheredStyle.Corner;
            this.dropChild.BorderColor = System.Drawing.Color.Gray;
            this.dropChild.FeatheredColor = System.Drawing.Color.Transparent;
            this.dropChild.GlassHeight = 0.4F;
            this.dropChild.GradientEnd = System.Drawing.Color.Gainsboro;
            this.dropChild.GradientStart = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            this.dropChild.InnerBorder = false;
            this.dropChild.ItemHeight = 25;
            this.dropChild.ItemStyleColor = System.Drawing.Color.LightSkyBlue;
            this.dropChild.ListPanelBackColor = System.Drawing.Color.White;
            this.dropChild.Location = new System.Drawing.Point(211, 34);
            this.dropChild.MaxDropHeight = 540;
            this.dropChild.Name = "dropChild";
            this.dropChild.Radius = 1;
            this.dropChild.RoundStyle = Simple.Forms.RoundStyle.Round;
            this.dropChild.SelectedIndex = -1;
            this.dropChild.SelectedValue = null;
            this.dropChild.Size = new System.Drawing.Size(141, 28);
            this.dropChild.StyleColor = System.Drawing.Color.Gainsboro;
            this.dropChild.TabIndex = 20;
            // 
            // flaRec
            // 
            this.flaRec.Enabled = true;
            this.flaRec.Location = new System.Drawing.Point(5, 5);
            this.flaRec.Name = "flaRec";
            this.flaRec.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("flaRec.OcxState")));
            this.flaRec.Size = new System.Drawing.Size(840, 560);
            this.flaRec.TabIndex = 1;
            // 
            // WinRecordView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoStyle = Simple.Forms.FormAutoStyle.PositionAouto;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(860, 650);
            this.Controls.Add(this.labStuChg);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dropChild);
            this.Controls.Add(this.btnPPrev);
            this.Controls.Add(this.dropPage);
            this.Controls.Add(this.btnSNext);
            this.Controls.Add(this.btnPNext);
            this.Controls.Add(this.btnSPrev);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = global::MasterBus.Properties.Resources.recordcount;
            this.MaximizeBox = false;
            this.Name = "WinRecordView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WinRecordView";
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.flaRec)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
