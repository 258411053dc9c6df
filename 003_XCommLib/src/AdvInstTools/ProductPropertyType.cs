namespace X.CommLib.AdvInstTools
{
    /// <summary>
    /// 安装项目的产品属性名称
    /// </summary>
    public enum ProductPropertyType
    {
        /// <summary>产品名称</summary>
        ProductName,
        /// <summary>厂商名称</summary>
        Manufacturer,
        /// <summary>产品网址</summary>
        ARPURLINFOABOUT,
        /// <summary>更新信息网址</summary>
        ARPURLUPDATEINFO,
        /// <summary>帮助网址</summary>
        ARPHELPLINK,
    }
}
