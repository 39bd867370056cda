/*
 * Shows login counts for each child in one class, in a five-column details list. Picking a class
 * in the right-hand class list, or through a class menu item, loads that class's login records and
 * frees the ones loaded before. It then rebuilds the rows through ListUsers. Both selection paths
 * share prevClass, which must be set after each load so the next switch frees the right class.
 * Each row's picture is a local file, a queued download, or a default image chosen by sex.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bus.Core;
using Bus.Max;
using Bus.Tools;
using Simple.Forms;
using System.Drawing;
using System.IO;
using Simple;

namespace MasterBus.SubUI
{
    /// <summary>
    /// Panel listing each child's login counts and last login for one class; the class list it puts
    /// in RightArea drives which class is shown.
    /// </summary>
    public class UIUserCount : UserControl,IMaxChild
    {
        private ILList listData;
        private SButton btnClasses;
        private ContextMenuStrip cmsClass;
        private ILListColumn colName;
        private ILListColumn colTerm;
        private ILListColumn col30Day;
        private ILListColumn col7Day;
        private ILListColumn colLast;

        /// <summary>
        /// Class whose login records are loaded now; it stays null until the first selection, so
        /// the first switch frees nothing.
        /// </summary>
        private ClassInfo prevClass = null;

        /// <summary>
        /// This class list is handed to the host through RightArea, and its selection decides which
        /// class the list shows.
        /// </summary>
        private UIClassList _rightBar = new UIClassList();

        private System.ComponentModel.IContainer components = null;

        public UIUserCount()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs after base.OnLoad, so the Load event has already been raised when the first
            // class is selected.
            Inttialize();
        }

        private void Inttialize()
        {
            // The handler is attached before selecting index 0 so that the first selection can
            // list its class; with no classes, nothing is selected and the list stays empty.
            _rightBar.SelectedChanged += _rightBar_SelectedChanged;

            if (GardenInfo.Current.Classes.Length > 0)
                _rightBar.SetSelectedIndex(0);
        }

        void _rightBar_SelectedChanged(object sender, ILSelectChangedEventArgs arg)
        {
            // An empty selection leaves both the rows and the loaded records as they are.
            if (arg.NewSelectedItems.Length > 0)
            {
                var cls = arg.NewSelectedItems[0].Tag as ClassInfo;

                // The new class is loaded before the previous one is unloaded, and prevClass then
                // names the class whose login data stays loaded.
                LoginInfo.LoadLoginInfos(cls.ID);
                if (prevClass != null)
                    LoginInfo.UnloadLoginfos(prevClass.ID);
                prevClass = cls;

                ListUsers(cls.ID);
            }
        }

        private void classToolItem_Click(object sender, EventArgs e)
        {
            // Runs the same load, free and list steps as the selection handler, for a menu item
            // whose Tag holds the ClassInfo.
            var cls = (sender as ToolStripItem).Tag as ClassInfo;

            LoginInfo.LoadLoginInfos(cls.ID);
            if (prevClass != null)
                LoginInfo.UnloadLoginfos(prevClass.ID);
            prevClass = cls;

            ListUsers(cls.ID);
        }

        private void ListUsers(int cid)
        {
            // Each child of the class's current term gets exactly one row, so the old rows are
            // cleared first.
            listData.Items.Clear();

            listData.SuspendLayout();

            foreach (var cld in GardenInfo.Current[cid].CurrentTerm.Children)
            {
                // Both callers load cid's records before calling ListUsers, and Get reads from
                // those loaded records.
                LoginInfo li =LoginInfo.Get (cid, cld.ID);
                // Cells follow the column order from colName to colLast. An empty LastIP shows the
                // "not logged in this term" text in place of a time.
                var item = listData.Items.Add(new string[] {
                   cld.Name,
                   li.CountTerm.ToString(),
                   li.CountIn30Day.ToString(),
                   li.CountIn7Day.ToString(),
                   li.LastIP.IsNullOrEmpty () ? "本学期尚未登录" : li.LastLoginTime.ToString("yyyy-MM-dd HH:mm")});

                // Attaches the record to the child object as well as showing it in the row.
                cld.LoginInfo = li;

                if (cld.HeadPic.IsNullOrEmpty())
                {
                    // Any sex other than Boy or Girl gets the third default picture.
                    item.ItemImage = cld.Sex == PersonSex.Boy ? Images.ReadRes("DefBoy") :
                        cld.Sex == PersonSex.Girl ? Images.ReadRes("DefGirl") : Images.ReadRes("DefBog");
                }
                else
                {
                    // HeadPic maps to a local save path: an existing file there is read at once,
                    // and otherwise the picture is downloaded to that same path.
                    var imgPath = Pather.GetImageUrlSavePath(cld.HeadPic);

                    if (File.Exists(imgPath))
                    {
                        item.ItemImage = Images.ReadFile(imgPath, true);
                    }
                    else
                    {
                        // The default picture shows until the download finishes; only a completed
                        // download replaces it, so on failure the default stays.
                        item.ItemImage = cld.Sex == PersonSex.Boy ? Images.ReadRes("DefBoy") :
                       cld.Sex == PersonSex.Girl ? Images.ReadRes("DefGirl") : Images.ReadRes("DefBog");

                        // The callback captures this row's item and imgPath, so a finished
                        // download updates the row it was queued for.
                        DownPool.QueueWorkItem("ChildFace", cld.HeadPic, imgPath, (args) =>
                        {
                            if (args.State == DownloadedState.Success)
                                item.ItemImage = Images.ReadFile(imgPath, true);
                        });
                    }
                }
            }

            // Passing false resumes layout without forcing an immediate layout pass.
            listData.ResumeLayout(false);
        }

        private void btnClasses_Click(object sender, EventArgs e)
        {
            // Opens the menu at the button's top-right corner, in screen coordinates.
            var pt = btnClasses.PointToScreen(new System.Drawing.Point(btnClasses.Width, 0));
            this.cmsClass.Show(pt);
        }


        public Control RightArea
        {
            get { return _rightBar; }
        }

        /// <summary>
        /// Disposing components also disposes cmsClass, which was created with it as its container.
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
        /// colName auto-sizes, and the other four columns are fixed at x = 322, 442, 562 and 682.
        /// Their widths are 120, 120, 120 and 150, so 682 + 150 = 832 matches the list's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsClass = new ContextMenuStrip(this.components);
            this.btnClasses = new SButton();
            this.listData = new ILList();
            this.colName = new ILListColumn();
            this.colTerm = new ILListColumn();
            this.col30Day = new ILListColumn();
            this.col7Day = new ILListColumn();
            this.colLast = new ILListColumn();
            this.SuspendLayout();
            // 
            // cmsClass
            // 
            this.cmsClass.Name = "cmsClass";
            this.cmsClass.Size = new Size(61, 4);
            // 
            // btnClasses
            // 
            this.btnClasses.BackColor = Color.Transparent;
            this.btnClasses.BackgroundAnchor = AnchorStyles.Top | AnchorStyles.Left;
            this.btnClasses.BackgroundFeatheredStyle = FeatheredStyle.None;
            this.btnClasses.BorderColor = Color.Gray;
            this.btnClasses.DisEnableDownStstus.BackgroundAnchor = AnchorStyles.Top | AnchorStyles.Left;
            this.btnClasses.DisEnableDownStstus.BackgroundFeatheredStyle = FeatheredStyle.None;
            this.btnClasses.DisEnableDownStstus.BorderColor = Color.Gray;
            this.btnClasses.DisEnableDownStstus.FeatheredColor = Color.Transparent;
            this.btnClasses.DisEnableDownStstus.GlassHeight = 0F;
            this.btnClasses.DisEnableDownStstus.InnerBorder = true;
            this.btnClasses.DisEnableDownStstus.RoundStyle = RoundStyle.All;
            this.btnClasses.EnableStyleColor = false;
            this.btnClasses.FeatheredColor = Color.Transparent;
            this.btnClasses.GlassHeight = 0F;
            this.btnClasses.GradientEnd = Color.Gainsboro;
            this.btnClasses.GradientStart = Color.White;
            this.btnClasses.Image = Images.ReadRes("ARR_RIGHT");
            this.btnClasses.ImageMargin = new Padding(-5, 0, 5, 0);
            this.btnClasses.ImageWidth = 14;
            this.btnClasses.InnerBorder = true;
            this.btnClasses.Location = new Point(4, 5);
            this.btnClasses.MouseDownStstus.BackgroundAnchor = AnchorStyles.Top | AnchorStyles.Left;
            this.btnClasses.MouseDownStstus.BackgroundFeatheredStyle = FeatheredStyle.None;
            this.btnClasses.MouseDownStstus.BorderColor = Color.Gray;
            this.btnClasses.MouseDownStstus.FeatheredColor = Color.Transparent;
            this.btnClasses.MouseDownStstus.GlassHeight = 0F;
            this.btnClasses.MouseDownStstus.GradientEnd = Color.LightCyan;
            this.btnClasses.MouseDownStstus.GradientStart = Color.WhiteSmoke;
            this.btnClasses.MouseDownStstus.InnerBorder = true;
            this.btnClasses.MouseDownStstus.RoundStyle = RoundStyle.All;
            this.btnClasses.MouseHoverStatus.BackgroundAnchor = AnchorStyles.Top | AnchorStyles.Left;
            this.btnClasses.MouseHoverStatus.BackgroundFeatheredStyle = FeatheredStyle.None;
            this.btnClasses.MouseHoverStatus.BorderColor = Color.Gray;
            this.btnClasses.MouseHoverStatus.FeatheredColor = Color.Transparent;
            this.btnClasses.MouseHoverStatus.GlassHeight = 0F;
            this.btnClasses.MouseHoverStatus.GradientEnd = Color.WhiteSmoke;
            this.btnClasses.MouseHoverStatus.GradientStart = Color.AliceBlue;
            this.btnClasses.MouseHoverStatus.InnerBorder = true;
            this.btnClasses.MouseHoverStatus.RoundStyle = RoundStyle.All;
            this.btnClasses.Name = "btnClasses";
            this.btnClasses.RoundStyle = RoundStyle.All;
            this.btnClasses.Size = new Size(87, 25);
            this.btnClasses.StyleColor = Color.Gainsboro;
            this.btnClasses.TabIndex = 1;
            this.btnClasses.Text = "选择班级";
            this.btnClasses.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.btnClasses.UseVisualStyleBackColor = false;
            this.btnClasses.Visible = false;
            this.btnClasses.Click += new EventHandler(this.btnClasses_Click);
            // 
            // listData
            // 
            this.listData.AllowDragSelect = false;
            this.listData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listData.AutoIconSize = true;
            this.listData.BackColor = Color.Transparent;
            this.listData.BorderColor = Color.White;
            this.listData.ClickClear = false;
            this.listData.ColumnHeight = 30;
            this.listData.Columns.AddRange(new ILListColumn[] {
            this.colName,
            this.colTerm,
            this.col30Day,
            this.col7Day,
            this.colLast});
            this.listData.GradientAngle = 70;
            this.listData.GradientEnd = Color.WhiteSmoke;
            this.listData.GradientStart = Color.White;
            this.listData.HideSelect = false;
            this.listData.IconSize = new Size(48, 48);
            this.listData.ItemMargin = new Padding(3, 3, -2, -2);
            this.listData.ItemSize = new Size(120, 52);
            this.listData.ListStyle = ListStyle.Details;
            this.listData.Location = new Point(3, 3);
            this.listData.MultiSelect = false;
            this.listData.Name = "listData";
            this.listData.PanelBackColor = Color.Transparent;
            this.listData.Radius = 8;
            this.listData.RoundStyle = RoundStyle.All;
            this.listData.ShowCheckBox = false;
            this.listData.ShowColumns = true;
            this.listData.ShowHeaderCheckBox = false;
            this.listData.Size = new Size(832, 584);
            this.listData.StyleColor = Color.PowderBlue;
            this.listData.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.AutoColumn = true;
            this.colName.BackColor = Color.Transparent;
            this.colName.HeaderTextAlign = TextAlign.Left;
            this.colName.Icon = null;
            this.colName.IconSize = new Size(0, 0);
            this.colName.Image = null;
            this.colName.ItemFont = new Font("宋体", 9F);
            this.colName.ItemTextAlign = TextAlign.Left;
            this.colName.Location = new Point(0, 0);
            this.colName.Name = "colName";
            this.colName.Size = new Size(322, 30);
            this.colName.TabIndex = 0;
            this.colName.Text = "孩子名称";
            // 
            // colTerm
            // 
            this.colTerm.AutoColumn = false;
            this.colTerm.BackColor = Color.Transparent;
            this.colTerm.HeaderTextAlign = TextAlign.Center;
            this.colTerm.Icon = null;
            this.colTerm.IconSize = new Size(0, 0);
            this.colTerm.Image = null;
            this.colTerm.ItemFont = new Font("宋体", 9F);
            this.colTerm.ItemTextAlign = TextAlign.Center;
            this.colTerm.Location = new Point(322, 0);
            this.colTerm.Name = "colTerm";
            this.colTerm.Size = new Size(120, 30);
            this.colTerm.TabIndex = 1;
            this.colTerm.Text = "本学期登录（次）";
            // 
            // col30Day
            // 
            this.col30Day.AutoColumn = false;
            this.col30Day.BackColor = Color.Transparent;
            this.col30Day.HeaderTextAlign = TextAlign.Center;
            this.col30Day.Icon = null;
            this.col30Day.IconSize = new Size(0, 0);
            this.col30Day.Image = null;
            this.col30Day.ItemFont = new Font("宋体", 9F);
            this.col30Day.ItemTextAlign = TextAlign.Center;
            this.col30Day.Location = new Point(442, 0);
            this.col30Day.Name = "col30Day";
            this.col30Day.Size = new Size(120, 30);
            this.col30Day.TabIndex = 2;
            this.col30Day.Text = "30天内登录（次）";
            // 
            // col7Day
            // 
            this.col7Day.AutoColumn = false;
            this.col7Day.BackColor = Color.Transparent;
            this.col7Day.HeaderTextAlign = TextAlign.Center;
            this.col7Day.Icon = null;
            this.col7Day.IconSize = new Size(0, 0);
            this.col7Day.Image = null;
            this.col7Day.ItemFont = new Font("宋体", 9F);
            this.col7Day.ItemTextAlign = TextAlign.Center;
            this.col7Day.Location = new Point(562, 0);
            this.col7Day.Name = "col7Day";
            this.col7Day.Size = new Size(120, 30);
            this.col7Day.TabIndex = 3;
            this.col7Day.Text = "7天内登录（次）";
            // 
            // colLast
            // 
            this.colLast.AutoColumn = false;
            this.colLast.BackColor = Color.Transparent;
            this.colLast.HeaderTextAlign = TextAlign.Center;
            this.colLast.Icon = null;
            this.colLast.IconSize = new Size(0, 0);
            this.colLast.Image = null;
            this.colLast.ItemFont = new Font("宋体", 9F);
            this.colLast.ItemTextAlign = TextAlign.Center;
            this.colLast.Location = new Point(682, 0);
            this.colLast.Name = "colLast";
            this.colLast.Size = new Size(150, 30);
            this.colLast.TabIndex = 4;
            this.colLast.Text = "最后登录时间";
            // 
            // UIUserCount
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.btnClasses);
            this.Controls.Add(this.listData);
            this.Name = "UIUserCount";
            this.Size = new Size(840, 590);
            this.ResumeLayout(false);
        }
    }
}
