/*
 * Keeps an older entry point for Excel OLE DB work. Each member makes a new ExcelDbTool and hands
 * its arguments straight to it, so the class holds no state.
 */
using System;
using System.Data.OleDb;

using X.CommLib.DataBase;
using X.CommLib.DbTools;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// Excel数据库操作助手
    /// 注：使用OLEDB操作时，Excel必须关闭，否则会遇到工作簿在读写的异常
    /// </summary>
    [Obsolete("请使用ExcelDbTool")]
    public class ExcelSqlHelper
    {
        /// <summary>
        /// Read again on each access; nothing is cached.
        /// </summary>
        public string DefaultAccessProvider
        {
            get
            {
                var dbTool = new ExcelDbTool();
                return dbTool.DefaultProvider;
            }
        }

        /// <summary>
        /// 创建对Excel文件的数据库连接
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public OleDbConnection CreateExcelDbConnection(string filePath, string excelVer = null, string provider = null, bool header = false, bool readasTxt = false)
        {
            // The connection is returned unopened, and the caller must open and dispose it.
            var connectionString = GetExcelConnectionString(filePath, excelVer, provider, header, readasTxt);
            return new OleDbConnection(connectionString);
        }

        public string GetExcelConnectionString(string filePath, string excelVer = null, string provider = null, bool header = false, bool readasTxt = false)
        {
            var dbTool = new ExcelDbTool();
            return dbTool.GetConnectionString(filePath, excelVer, provider, header, readasTxt);
        }

        /// <summary>
        /// Returns whatever provider names ExcelDbTool reports as supported.
        /// </summary>
        public string[] GetAllAccessProviders()
        {
            var dbTool = new ExcelDbTool();
            return dbTool.GetSupportedProviders();
        }
    }
}
