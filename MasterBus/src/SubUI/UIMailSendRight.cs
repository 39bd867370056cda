/*
 * Builds the check-box tile list from which mail recipients are picked, showing either every
 * class's teachers or the children of one class. Setting ListContentData or ChildrenClassID
 * rebuilds the list. The tiles built for each view are kept and re-added on later visits instead
 * of being rebuilt. The header check box and the list keep each other in step: checking the header
 * checks every tile, and each tile check change recomputes the header's three-state value and is
 * passed on through CheckedChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bus.Core;
using Simple.Collection;
using Simple.Forms;

namespace MasterBus.SubUI
{
    /// <summary>
    /// 用于邮件收信人选择的右侧列表栏
    /// </summary>
    public partial class UIMailSendRight : UserControl
    {
        public enum ListContent { Teacher, Children }

        /// <summary>
        /// Zero means no class is chosen, and LoadChildren then leaves the list empty.
        /// </summary>
        int _childClassID = 0;
        ListContent _content = ListContent.Children;

        /// <summary>
        /// Null until the teacher view is first shown; afterwards holds the tiles built then.
        /// </summary>
        ILListItem[] _teachItems = null;
        /// <summary>
        /// Caches each class's child tiles by class ID, so switching from class 5 to 7 and back to
        /// 5 re-adds the stored array for class 5.
        /// </summary>
        Dictionary<int, ILListItem[]> _childItems = new Dictionary<int, ILListItem[]>(GardenInfo.Current.Classes.Length);

        public UIMailSendRight()
        {
            InitializeComponent();
        }

        public event Action<object, ILCheckChangedEventArgs> CheckedChanged;

        public int ChildrenClassID
        {
            get { return _childClassID; }
            // Reloads only on a real change, and the load does nothing unless the children view is
            // active.
            set
            {
                if (!_childClassID.Equals(value))
                {
                    _childClassID = value;
                    LoadChildren();
                }
            }
        }

        public ListContent ListContentData
        {
            get { return _content; }
            // Starts as Children, so assigning Children first does nothing; switching to Teacher
            // and back reloads the matching view.
            set
            {
                if (!_content.Equals(value))
                {
                    _content = value;
                    switch (_content)
                    {
                        case ListContent.Teacher: LoadTeachers(); break;
                        case ListContent.Children: LoadChildren(); break;
                        default: break;
                    }
                }
            }
        }

        void LoadTeachers()
        {
            listData.Items.Clear();
            if (_teachItems == null)
            {
                foreach (ClassInfo c in GardenInfo.Current.Classes)
                {
                    if (c.Teachers != null)
                    {
                        foreach (UserInfo t in c.Teachers)
                        {
                            ILListItem v = listData.Items.Add(string.Format("{0}\r\n\r\n【{1}】", t.GetDisplayName(), c.CurrentTerm.ClassName));
                            v.Tag = t;
                        }
                    }
                }
                // Snapshot of the tiles just added, reused by later calls.
                _teachItems = listData.Items.ToArray();
            }
            else
            {
                foreach (ILListItem i in _teachItems)
                    listData.Items.Add(i);
            }
        }

        void LoadChildren()
        {
            // Needed because ChildrenClassID may change while the teacher view is shown.
            if (!_content.Equals(ListContent.Children)) return;
            listData.Items.Clear();
            if (_childClassID > 0)
            {
                ILListItem[] items = null;
                if (!_childItems.TryGetValue(_childClassID, out items))
                {
                    CollectionUtils.Foreach(GardenInfo.Current[_childClassID].CurrentTerm.Children
                        , (c, i) =>
                        {
                            ILListItem v = listData.Items.Add(string.Format("{0}\r\n\r\n手机：{1}", c.Name, c.GMobile));
                            v.Tag = c;
                        }
                    );
                    _childItems.Add(_childClassID, listData.Items.ToArray());
                }
                else
                {
                    foreach (ILListItem i in items)
                        listData.Items.Add(i);
                }
            }
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // The count checks stop work being redone when listData_CheckedChanged sets this state
            // itself: with 3 of 3 tiles checked it sets Checked and nothing is added again.
            // Indeterminate matches neither branch.
            if (chkAll.CheckState == CheckState.Checked && !listData.Items.Count.Equals(listData.CheckedItems.Count))
                listData.CheckedItems.AddRange(listData.Items);
            else if (chkAll.CheckState == CheckState.Unchecked && listData.CheckedItems.Count > 0)
                listData.CheckedItems.Clear();
        }

        private void listData_CheckedChanged(object sender, ILCheckChangedEventArgs e)
        {
            // Header state comes from the counts: 0 of 4 checked gives Unchecked, 4 of 4 gives
            // Checked, 2 of 4 gives Indeterminate.
            if (listData.CheckedItems.Count < 1)
                chkAll.CheckState = CheckState.Unchecked;
            else if (listData.CheckedItems.Count.Equals(listData.Items.Count))
                chkAll.CheckState = CheckState.Checked;
            else
                chkAll.CheckState = CheckState.Indeterminate;
            if (CheckedChanged != null) CheckedChanged(this, e);
        }

        private void listData_ItemClick(object sender, ILListItemEventArgs e)
        {
            // A click anywhere on a tile toggles its check box.
            if (e.Item != null)
                e.Item.Checked = !e.Item.Checked;
        }
    }
}
