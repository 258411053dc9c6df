namespace RankTracker.Ui.Properties
{
    /// <summary>
    /// 强类型资源类，用于查找本地化的字符串和图片
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("RankTracker.Ui.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap soldaliaerweima
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("soldaliaerweima", Culture); }
        }
    }
}
