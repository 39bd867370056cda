/*
 * Shows one tile per child of the current term for the class picked in a side class list, with
 * that child's share of teacher-filled record entries and a photo. Picking a class calls
 * ListChilds. If the record model is still syncing, it waits for DataLoader.RecordUpdateCompleted
 * through a one-time handler and then lists whichever class is current. Activating a tile opens
 * that child's record in a modal window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Bus.Core;
using Bus.Max;
using Bus.Tools;
using Simple;
using Simple.Collection;
using Simple.Forms;
using System.IO;
using Bus.PubUI;
using Expansion = Simple.Expansion;

namespace MasterBus.SubUI
{
    /// <summary>
    /// 成长档案完成情况
    /// </summary>
    public partial class UIRecordCount : UserControl, IMaxChild, IStatusble
    {
        /// <summary>
        /// Exposed through RightArea for the host to place beside this control.
        /// </summary>
        UIClassList _rightBar = new UIClassList();

        public UIRecordCount()
        {
            InitializeComponent();
            // Subscribed before the selection below, so any change that selection raises already
            // reaches the handler.
            _rightBar.SelectedChanged += new Action<object, ILSelectChangedEventArgs>(_rightBar_SelectedChanged);
            if (GardenInfo.Current.Classes.Length > 0)
                _rightBar.SetSelectedIndex(0);
        }

        private void _rightBar_SelectedChanged(object sender, ILSelectChangedEventArgs arg)
        {
            if (arg.NewSelectedItems.Length > 0)
            {
                ListChilds(arg.NewSelectedItems[0].Tag as ClassInfo);
            }
        }

        ClassInfo _class = null;
        void ListChilds(ClassInfo cla)
        {
            // Stored before any early return, so the sync callback and ItemActive act on the class
            // requested last.
            _class = cla;
            // Cleared first, so a class without a term or template leaves an empty list rather
            // than the previous class's tiles.
            listData.Items.Clear();
            if (cla.CurrentTerm == null || cla.CurrentTerm.RecordModel == null) return;
            if (!cla.CurrentTerm.ModelLoaded)
                cla.CurrentTerm.LoadModel();
            // The model is still syncing, so the handler is registered only once until it runs,
            // guarded by the UPCOMLETED_REGED status flag.
            if (!cla.CurrentTerm.RecordModel.Loaded)
            {
                DivWindow.ShowAutoClose(this, "档案信息正在同步中……", 2);
                //获取更新状态
                if (!Expansion.GetStatus(this, UPCOMLETED_REGED))
                {
                    // Declared before it is assigned so the lambda can remove itself from the
                    // event.
                    Action completed = null;
                    completed = () =>
                    {
                        // The event may fire off the UI thread, so the reload is marshalled with
                        // Invoke when needed.
                        if (InvokeRequired) this.Invoke(new Action<ClassInfo>(ListChilds), _class); else ListChilds(_class);
                        DataLoader.RecordUpdateCompleted -= completed;
                        // Clearing the flag lets a later sync wait register a handler again.
                        Expansion.SetStatus(this, UPCOMLETED_REGED, false);
                    };
                    DataLoader.RecordUpdateCompleted += completed;
                    Expansion.SetStatus(this, UPCOMLETED_REGED, true);
                }
            }
            else
            {
                RecordModel model = cla.CurrentTerm.RecordModel;
                double ctrlCount = 0;
                // Total teacher-filled controls over all pages, the denominator for every child.
                if (model != null) ctrlCount = model.Pages.Sum(p => p.TeacherCtrlCount);
                listData.SuspendLayout();
                int doneCount;
                foreach (ChildInfo child in cla.CurrentTerm.Children)
                {
                    ILListItem item;
                    if(model!=null)
                    {
                        // ctrlCount is a double, so the division is not integral. Pages of 10 and
                        // 10 controls give 20, and 7 + 8 done gives 15 / 20 * 100, shown as 75%; 1
                        // of 3 shows as 33.33%.
                        doneCount = model.Pages.Sum(p => p.Values[child.ID].TeacherDoneCount);
                        item = listData.Items.Add(string.Format("{0}\r\n\r\n档案完成：{1:##0.##}%", child.Name, (doneCount / ctrlCount) * 100));
                        item.ToolTipText = string.Format("双击查看 {0} 的成长档案", child.Name);
                    }
                    else
                    {
                        item = listData.Items.Add(string.Format("{0}", child.Name));
                    }

                    item.Tag = child;
                    // Without a photo, the default picture follows Sex, with a third image for any
                    // other value.
                    if (child.HeadPic.IsNullOrEmpty())
                    {
                        item.ItemImage = child.Sex == PersonSex.Boy ? Images.ReadRes("DefBoy") : (child.Sex == PersonSex.Girl ? Images.ReadRes("DefGirl") : Images.ReadRes("DefBog"));
                    }
                    else
                    {
                        string imgPath = Pather.GetImageUrlSavePath(child.HeadPic);
                        if (File.Exists(imgPath))
                        {
                            item.ItemImage = Images.ReadFile(imgPath);
                        }
                        else
                        {
                            item.ItemImage = child.Sex == PersonSex.Boy ? Images.ReadRes("DefBoy") : (child.Sex == PersonSex.Girl ? Images.ReadRes("DefGirl") : Images.ReadRes("DefBog"));
                            // Shows the default picture now and queues a download; on success the
                            // tile swaps in the saved file. item is declared inside the loop, so
                            // each callback updates its own tile.
                            DownPool.QueueWorkItem("ChildFace", child.HeadPic, imgPath, args =>
                            {
                                if (args.State == DownloadedState.Success)
                                    item.ItemImage = Images.ReadFile(imgPath);
                            });
                        }
                    }
                }
                // Pairs with SuspendLayout above, so layout stays suspended while the tiles are
                // added.
                listData.ResumeLayout(false);
            }
        }

        public Control RightArea
        {
            get { return _rightBar; }
        }

        private void listData_ItemActive(object sender, ILListItemEventArgs e)
        {
            // _class is the class listed last; a class without a template gets a warning instead
            // of a viewer.
            if (_class.CurrentTerm.RecordModel == null)
            {
                MsgBox.Show(ILForm.MainWindow as ILForm, "当前班级没有模版，无法查看成长档案。", "警告",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            WinRecordView win = new WinRecordView(_class, e.Item.Tag as ChildInfo);
            win.ShowDialog(this);
        }

        /// <summary>
        /// Status flag ID marking that the sync-completed handler is registered.
        /// </summary>
        const int UPCOMLETED_REGED = 1;
        /// <summary>
        /// Explicit IStatusble member; this control is the target passed to the Expansion status
        /// calls.
        /// </summary>
        int Simple.IStatusble.StatusNumber { get; set; }
    }
}
