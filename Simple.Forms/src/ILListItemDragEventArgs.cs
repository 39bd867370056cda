/*
 * Carries the items being dragged and the mouse position for a drag of ILListItem entries; code in
 * this assembly fills both through the internal setters, and handlers can only read them.
 */
using System;

namespace Simple.Forms {
    /// <summary>
    /// 设置拖动事件传递的参数
    /// </summary>
    public class ILListItemDragEventArgs : EventArgs {
        /// <summary>
        /// One shared zero-length array, so DragItems is never null.
        /// </summary>
        private static ILListItem[] empty = new ILListItem[0];
        private ILListItem[] _dragItems = empty;
        private System.Drawing.Point _mousePos = System.Drawing.Point.Empty;

        internal ILListItemDragEventArgs() {

        }
        /// <summary>
        /// 被拖动项
        /// </summary>
        public ILListItem[] DragItems {
            get {
                return this._dragItems;
            }
        }

        internal void SetDragItem(ILListItem[] items) {
            // Null resets to the shared empty array; arrays compare by reference, so passing the
            // current array again changes nothing.
            if (items != null && !items.Equals(this._dragItems)) {
                _dragItems = items;
            } else if (items == null) {
                _dragItems = empty;
            }
        }
        /// <summary>
        /// 获取拖动时鼠标坐标
        /// </summary>
        public System.Drawing.Point MousePosition {
            get {
                return _mousePos;
            }
        }
        internal void SetMousePos(System.Drawing.Point pos) {
            _mousePos = pos;
        }
    }
}
