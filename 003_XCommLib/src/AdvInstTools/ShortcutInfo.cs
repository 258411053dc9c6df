namespace X.CommLib.AdvInstTools
{
    /// <summary>
    /// 快捷方式的图标信息
    /// </summary>
    public class ShortcutInfo
    {
        /// <summary>
        /// 图标资源名称
        /// </summary>
        public string IconFile { get; set; }

        /// <summary>
        /// 图标索引
        /// </summary>
        public int IconIndex { get; set; }
    }
}
