namespace X.CommLib.DbTools.Sqlite
{
    /// <summary>
    /// SQLite 字段的数据类型
    /// </summary>
    public enum ColType
    {
        Text,
        DateTime,
        Integer,
        Decimal,
        BLOB
    }
}
