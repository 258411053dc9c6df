namespace X.CommLib.AdvInstTools
{
    /// <summary>
    /// AdvInstaller 项目类型（小写后作为 /newproject 的 -type 参数）
    /// </summary>
    public enum AdvInstProjectType
    {
        Enterprise,
    }
}
