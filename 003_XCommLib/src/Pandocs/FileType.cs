namespace X.CommLib.Pandocs
{
    /// <summary>
    /// 转换时强制使用的文件类型
    /// </summary>
    public enum FileType
    {
    }
}
