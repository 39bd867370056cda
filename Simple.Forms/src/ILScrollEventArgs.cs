using System;
using System.Windows.Forms;

namespace Simple.Forms
{
    /// <summary>
    /// 滚动轴滚动事件的数据
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ILScrollEventArgs : EventArgs
    {
        /// <summary>
        /// NewValue is writable so a handler can request a different position, which the scrollbar
        /// then applies.
        /// </summary>
        private float _newNum = 0f;
        private float _oldNum = 0f;
        /// <summary>
        /// Defaults are First and VerticalScroll until the internal setters change them.
        /// </summary>
        private ScrollEventType _type = ScrollEventType.First;
        private System.Windows.Forms.ScrollOrientation _scroll = ScrollOrientation.VerticalScroll;

        /// <summary>
        /// 初始化 ILScrollEventArgs 类的新实例。
        /// </summary>
        public ILScrollEventArgs(){}
        /// <summary>
        /// 初始化 ILScrollEventArgs 类的新实例。
        /// </summary>
        /// <param name="type">滚动事件类型。</param>
        /// <param name="oldValue">改变前的滚动框 Value 属性。</param>
        /// <param name="newValue">改变后的滚动框 Value 属性。</param>
        /// <param name="scroll">判断划动方式。</param>
        public ILScrollEventArgs(ScrollEventType type,int oldValue,int newValue,ScrollOrientation scroll)
        {
            // Integer values are stored as floats.
            _oldNum = oldValue;
            _newNum = newValue;
            _scroll = scroll;
            _type = type;
        }

        /// <summary>
        /// 获取改变后的滚动框 Value 属性。
        /// </summary>
        public float NewValue { get { return _newNum; } set { _newNum = value; } }
        
        /// <summary>
        /// 获取改变前的滚动框 Value 属性。
        /// </summary>
        public float OldValue { get { return _oldNum; } }

        /// <summary>
        /// 获取划动方向。
        /// </summary>
        public ScrollOrientation ScrollOrientation { get { return _scroll; } }
        
        /// <summary>
        /// 获取滚动事件类型。
        /// </summary>
        public ScrollEventType Type { get { return _type; } }


        /// <summary>
        /// Internal setters let the owning control reuse one instance across events.
        /// </summary>
        internal void SetOldValue(float oldValue) { _oldNum=oldValue; }

        internal void SetScrollOrientation(ScrollOrientation scroll) { _scroll = scroll; }

        internal void SetEventType(ScrollEventType type) { _type = type; }
    }
}
