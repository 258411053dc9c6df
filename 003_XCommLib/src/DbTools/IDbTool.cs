namespace X.CommLib.DbTools
{
    /// <summary>
    /// 数据库工具，默认实现为 <see cref="DbTool{TConnection, TCommand, TTransaction}"/>
    /// </summary>
    public interface IDbTool
    {
        /// <summary>
        /// 创建数据库文件
        /// </summary>
        void CreateDbFile(string dbPath, bool overWrite = false);
    }
}
