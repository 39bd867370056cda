/*
 * Two argument classes carry the list items that were selected, or checked, before and after a
 * change. Internal code fills them through SetOldItems and SetNewItems, and handlers read the two
 * arrays. Clear empties the stored arrays and drops them, so both properties return null until
 * they are set again.
 */
using System;
using Simple.Forms.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// 选择更改时的选中项参数。
    /// </summary>
    public class ILSelectChangedEventArgs
    {
        /// <summary>
        /// 获取改变前的选中项。
        /// </summary>
        public ILListItem[] OldSelectedItems { get { return _oldSelectedItems; } }

        /// <summary>
        /// 获取改变后的选中项。
        /// </summary>
        public ILListItem[] NewSelectedItems { get { return _newSelectedItems; } }

        /// <summary>
        /// Both fields stay null until the matching setter runs, so a handler can see null on
        /// either side.
        /// </summary>
        private ILListItem[] _oldSelectedItems = null;
        private ILListItem[] _newSelectedItems = null;

        /// <summary>
        /// 初始化 ILSelectChangedEventArgs 类的新实例。
        /// </summary>
        public ILSelectChangedEventArgs() { }

        /// <summary>
        /// The array reference is stored as given, not copied, so later edits by the caller show
        /// through OldSelectedItems.
        /// </summary>
        internal void SetOldItems(ILListItem[] oldItems)
        {
            _oldSelectedItems = oldItems;
        }

        internal void SetNewItems(ILListItem[] newItems)
        {
            _newSelectedItems = newItems;
        }

        /// <summary>
        /// Array.Clear sets every slot of each stored array to null. Because the arrays are held by
        /// reference, the caller's own arrays are emptied too. Both fields then go back to null.
        /// </summary>
        internal void Clear() 
        {
            if (_oldSelectedItems != null) Array.Clear(_oldSelectedItems, 0, _oldSelectedItems.Length);
            _oldSelectedItems = null;

            if (_newSelectedItems != null) Array.Clear(_newSelectedItems, 0, _newSelectedItems.Length);
            _newSelectedItems = null;
        }
    }


    /// <summary>
    /// 选择更改时的选中项参数。
    /// </summary>
    public class ILCheckChangedEventArgs
    {
        /// <summary>
        /// 获取改变前的选中项。
        /// </summary>
        public ILListItem[] OldCheckedItems { get { return _oldCheckedItems; } }

        /// <summary>
        /// 获取改变后的选中项。
        /// </summary>
        public ILListItem[] NewCheckedItems { get { return _newCheckedItems; } }

        private ILListItem[] _oldCheckedItems = null;
        private ILListItem[] _newCheckedItems = null;

        /// <summary>
        /// 初始化 ILCheckChangedEventArgs 类的新实例。
        /// </summary>
        public ILCheckChangedEventArgs() { }

        /// <summary>
        /// The array reference is stored as given, not copied, just as in the selection class.
        /// </summary>
        internal void SetOldItems(ILListItem[] oldItems)
        {
            _oldCheckedItems = oldItems;
        }

        internal void SetNewItems(ILListItem[] newItems)
        {
            _newCheckedItems = newItems;
        }

        /// <summary>
        /// This works like the selection version: it nulls the elements of the stored arrays, which
        /// are the caller's own, and then drops both references.
        /// </summary>
        internal void Clear()
        {
            if (_oldCheckedItems != null) Array.Clear(_oldCheckedItems, 0, _oldCheckedItems.Length);
            _oldCheckedItems = null;

            if (_newCheckedItems != null) Array.Clear(_newCheckedItems, 0, _newCheckedItems.Length);
            _newCheckedItems = null;
        }
    }
}
