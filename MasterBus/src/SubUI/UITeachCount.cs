/*
 * Shows upload counts for the teachers of one class, with the class picked in a UIClassList that
 * this panel hands out through RightArea. OnLoad subscribes to that list's selection and then
 * selects the first class. Each selection change reaches ListTeachers, which clears the grid and
 * adds one row per teacher from FileStat.Get: term, 30-day and 7-day counts plus the last upload
 * time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bus.Core;
using Bus.Max;
using Simple.Forms;

namespace MasterBus.SubUI
{
    /// <summary>
    /// Panel listing each teacher's uploads and last upload for one class; the class list it puts
    /// in RightArea drives which class is shown.
    /// </summary>
    public class UITeachCount : UserControl, IMaxChild
    {
        private ILList listData;
        private ILListColumn colName;
        private ILListColumn colTerm;
        private ILListColumn col30Day;
        private ILListColumn col7Day;
        private ILListColumn colLast;

        /// <summary>
        /// Created with the panel and exposed through RightArea; its selection decides which class
        /// ListTeachers shows.
        /// </summary>
        private UIClassList _rightBar = new UIClassList();

        private System.ComponentModel.IContainer components = null;

        public UITeachCount()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The handler is attached before SetSelectedIndex so that the initial selection
            // already fills the grid; with no classes the grid stays empty.
            _rightBar.SelectedChanged += _rightBar_SelectedChanged;

            if (GardenInfo.Current.Classes.Length > 0)
                _rightBar.SetSelectedIndex(0);
        }

        void _rightBar_SelectedChanged(object sender, ILSelectChangedEventArgs arg)
        {
            // Only the first selected item is used, and its Tag must be a ClassInfo; an empty
            // selection leaves the grid as it was.
            if (arg.NewSelectedItems.Length > 0)
                ListTeachers(arg.NewSelectedItems[0].Tag as ClassInfo);
        }

        private void ListTeachers(ClassInfo cls)
        {
            // Cleared first, so a class with no teachers shows an empty grid rather than the
            // previous class's rows.
            listData.Items.Clear();

            // Returning here, before SuspendLayout, keeps suspend and resume paired.
            if (cls.Teachers == null) return;

            listData.SuspendLayout();

            foreach (var tch in cls.Teachers)
            {
                // One FileStat lookup per teacher, keyed by teacher ID.
                FileStat fs = FileStat.Get(tch.ID);
                listData.Items.Add(new string[] {
                   tch.GetDisplayName(),
                   fs.CountTerm.ToString(),
                   fs.CountIn30Day.ToString(),
                   fs.CountIn7Day.ToString(),
                   fs.LastTime == DateTime.MinValue ? "本学期尚未上传" : fs.LastTime.ToString("yyyy-MM-dd HH:mm")});
            }

            // The false argument ends the suspension without forcing an immediate layout pass.
            listData.ResumeLayout(false);
        }

        public Control RightArea
        {
            get { return _rightBar; }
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
        /// Column widths add up to the list width: 322 + 3 × 120 + 150 = 832.
        /// </summary>
        private void InitializeComponent()
        {
            this.listData = new ILList();
            this.colName = new ILListColumn();
            this.colTerm = new ILListColumn();
            this.col30Day = new ILListColumn();
            this.col7Day = new ILListColumn();
            this.colLast = new ILListColumn();
            this.SuspendLayout();
            // 
            // listData
            // 
            this.listData.AllowDragSelect = false;
            this.listData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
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
            this.listData.ItemMargin = new Padding(3, 3, -2, -2);
            this.listData.ItemSize = new Size(120, 30);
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
            this.colName.ItemFont = new Font("宋体", 9F);
            this.colName.ItemTextAlign = TextAlign.Left;
            this.colName.Location = new Point(0, 0);
            this.colName.Name = "colName";
            this.colName.Size = new Size(322, 30);
            this.colName.TabIndex = 0;
            this.colName.Text = "老师名称";
            // 
            // colTerm
            // 
            this.colTerm.AutoColumn = false;
            this.colTerm.BackColor = Color.Transparent;
            this.colTerm.HeaderTextAlign = TextAlign.Center;
            this.colTerm.ItemFont = new Font("宋体", 9F);
            this.colTerm.ItemTextAlign = TextAlign.Center;
            this.colTerm.Location = new Point(322, 0);
            this.colTerm.Name = "colTerm";
            this.colTerm.Size = new Size(120, 30);
            this.colTerm.TabIndex = 1;
            this.colTerm.Text = "本学期上传（个）";
            // 
            // col30Day
            // 
            this.col30Day.AutoColumn = false;
            this.col30Day.BackColor = Color.Transparent;
            this.col30Day.HeaderTextAlign = TextAlign.Center;
            this.col30Day.ItemFont = new Font("宋体", 9F);
            this.col30Day.ItemTextAlign = TextAlign.Center;
            this.col30Day.Location = new Point(442, 0);
            this.col30Day.Name = "col30Day";
            this.col30Day.Size = new Size(120, 30);
            this.col30Day.TabIndex = 2;
            this.col30Day.Text = "30天内上传（个）";
            // 
            // col7Day
            // 
            this.col7Day.AutoColumn = false;
            this.col7Day.BackColor = Color.Transparent;
            this.col7Day.HeaderTextAlign = TextAlign.Center;
            this.col7Day.ItemFont = new Font("宋体", 9F);
            this.col7Day.ItemTextAlign = TextAlign.Center;
            this.col7Day.Location = new Point(562, 0);
            this.col7Day.Name = "col7Day";
            this.col7Day.Size = new Size(120, 30);
            this.col7Day.TabIndex = 3;
            this.col7Day.Text = "7天内上传（个）";
            // 
            // colLast
            // 
            this.colLast.AutoColumn = false;
            this.colLast.BackColor = Color.Transparent;
            this.colLast.HeaderTextAlign = TextAlign.Center;
            this.colLast.ItemFont = new Font("宋体", 9F);
            this.colLast.ItemTextAlign = TextAlign.Center;
            this.colLast.Location = new Point(682, 0);
            this.colLast.Name = "colLast";
            this.colLast.Size = new Size(150, 30);
            this.colLast.TabIndex = 4;
            this.colLast.Text = "最后上传时间";
            // 
            // UITeachCount
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.listData);
            this.Name = "UITeachCount";
            this.Size = new Size(840, 590);
            this.ResumeLayout(false);
        }
    }
}
