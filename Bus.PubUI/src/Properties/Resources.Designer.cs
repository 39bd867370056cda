namespace Bus.PubUI.Properties
{
    /// <summary>
    /// 强类型资源类（Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Bus.PubUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap VideoBG
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("VideoBG"); }
        }

        internal static global::System.Drawing.Bitmap Transparent
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Transparent"); }
        }
    }
}
