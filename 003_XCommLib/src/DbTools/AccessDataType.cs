namespace X.CommLib.DbTools
{
    /// <summary>
    /// Access 字段的数据类型，值为 OLE DB 架构中 DATA_TYPE 的编号
    /// </summary>
    public enum AccessDataType
    {
        /// <summary>未知类型</summary>
        Unknow = -1,
        /// <summary>整型（SmallInt）</summary>
        Integer = 2,
        /// <summary>长整型</summary>
        Long = 3,
        /// <summary>单精度</summary>
        Single = 4,
        /// <summary>双精度</summary>
        Double = 5,
        /// <summary>货币</summary>
        Currency = 6,
        /// <summary>日期/时间</summary>
        DateTime = 7,
        /// <summary>是/否</summary>
        Boolean = 11,
        /// <summary>字节</summary>
        Byte = 17,
        /// <summary>同步复制 ID</summary>
        Guid = 72,
        /// <summary>OLE 对象</summary>
        Binary = 128,
        /// <summary>文本或备注</summary>
        Text = 130,
        /// <summary>小数</summary>
        Decimal = 131
    }
}
