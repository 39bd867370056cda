/*
 * Fills a single-select tile list with one tile per entry in GardenInfo.Current.Classes that has a
 * current term, labelled with that term's class name and tagged with its ClassInfo. Selection
 * changes in the list are passed on through the SelectedChanged event, and SetSelectedIndex
 * selects a tile by position.
 */
using System;
using System.Windows.Forms;
using Bus.Core;
using Simple.Forms;

namespace MasterBus.SubUI
{
    public partial class UIClassList : UserControl
    {
        Simple.Forms.ILList listData;
        private Simple.Forms.ILListColumn ilListColumn1;
        Action<object, Simple.Forms.ILSelectChangedEventArgs> selectedChanged;
        public event Action<object, Simple.Forms.ILSelectChangedEventArgs> SelectedChanged
        {
            add
            {
                selectedChanged += value;
            }
            remove
            {
                selectedChanged -= value;
            }
        }
        public UIClassList()
        {
            InitializeComponent();
            ClassInfo[] cis = GardenInfo.Current.Classes;
            foreach (ClassInfo ci in cis)
            {
                // Null entries and classes without a current term get no tile, so tile positions
                // can differ from positions in Classes.
                if (ci == null || ci.CurrentTerm == null)
                    continue;
                var li = listData.Items.Add(ci.CurrentTerm.ClassName);
                li.Tag = ci;
            }

            listData.SelectedChanged += new ILListSelectChangedEventHandler(listData_SelectedChanged);
        }
        void listData_SelectedChanged(object sender, Simple.Forms.ILSelectChangedEventArgs e)
        {
            // Passes on the list's own sender rather than this control.
            if (selectedChanged != null)
                selectedChanged(sender, e);
        }
        public void SetSelectedIndex(int index)
        {
            // The index counts tiles, so skipped classes shift positions.
            this.listData.Items[index].Selected = true;
        }
    }
}
