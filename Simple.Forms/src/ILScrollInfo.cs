namespace Simple.Forms
{
    /// <summary>
    /// 存储滚动条滚动信息
    /// </summary>
    public struct ILScrollInfo
    {
        /// <summary>
        /// The default value holds zero for both heights.
        /// </summary>
        private int viewHeight;
        private int contHeight;

        /// <summary>
        /// 获取或设置滚动视图高度
        /// </summary>
        public int ViewHeight { get { return viewHeight; } set { viewHeight = value; } }

        /// <summary>
        /// 获取或设置滚动内容高度
        /// </summary>
        public int ContentHeight { get { return contHeight; } set { contHeight = value; } }

        /// <summary>
        /// 初始化 ILScrollInfo 类的新实例。
        /// </summary>
        /// <param name="height">视图和内容高度。</param>
        private ILScrollInfo(int height)
        {
            // Equal view and content heights leave nothing to scroll.
            viewHeight = height;
            contHeight = height;
        }

        /// <summary>
        /// 初始化 ILScrollInfo 类的新实例。
        /// </summary>
        /// <param name="view">视图高度</param>
        /// <param name="cont">内容高度</param>
        public ILScrollInfo(int view, int cont)
        {
            viewHeight = view;
            contHeight = cont;
        }
    }
}
