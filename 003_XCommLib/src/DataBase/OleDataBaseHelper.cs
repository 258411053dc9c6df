using X.CommLib.DbTools;

namespace X.CommLib.DataBase
{
    /// <summary>
    /// OLE DB 数据库辅助类（由 OleDbTool 与 ExcelDbTool 实现）
    /// </summary>
    public static class OleDataBaseHelper
    {
        /// <summary>
        /// 此计算机上最合适的 OleDbProvider
        /// </summary>
        public static string DefaultProvider
        {
            get { return new OleDbTool().DefaultProvider; }
        }

        /// <summary>
        /// 访问 Excel 文件的连接字符串
        /// </summary>
        public static string GetExcelConnectionString(string filePath, string excelVer, string provider)
        {
            return new ExcelDbTool().GetConnectionString(filePath, excelVer, provider);
        }
    }
}
