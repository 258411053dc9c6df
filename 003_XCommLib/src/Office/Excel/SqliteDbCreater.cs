using System.Data;
using System.Data.Common;
using X.CommLib.DbTools;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 按数据列定义创建数据表（OLE DB 的数据类型，由 OleDbTool 实现）
    /// </summary>
    public static class SqliteDbCreater
    {
        public static bool CreateTable(DbConnection connection, string tableName, DataColumn[] columns, string[] primaryKeyNames)
        {
            return new OleDbTool().CreateTable(connection, tableName, columns, primaryKeyNames);
        }
    }
}
