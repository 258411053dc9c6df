/*
 * Builds OLE DB connection strings and column SQL for Excel workbooks on top of OleDbTool. Every
 * connection-string path ends in the five-argument GetConnectionString. When the provider or
 * version is missing, it takes them from DefaultProvider and GetExcelVersion, then appends the HDR
 * and IMEX extended properties. Column SQL is cut down for Excel: auto-increment is switched off,
 * and the null, unique, length and default settings are dropped before the base SQL is built.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.IO;
using X.CommLib.Properties;
using System.Data;
using System.Data.Common;
using X.CommLib.Miscellaneous;

namespace X.CommLib.DbTools
{
    /// <summary>
    /// Excel操作实用工具
    /// </summary>
    public class ExcelDbTool : OleDbTool
    {
        /// <summary>
        /// 使用指定的提供器名称来创建Excel表格的连接
        /// </summary>
        public OleDbConnection CreateConnection(string dbPath, string provider)
        {
            // Unlike the inherited three-argument overload, this one neither checks that the file
            // exists nor creates it; it only requires a non-empty path.
            if (string.IsNullOrEmpty(dbPath)) throw new ArgumentException(Resources.ExcelDbTool_CreateConnection_DoesNotDefineDataFile, "dbPath");
            // A null version resolves to "Excel 8.0", with the first row read as data (HDR=No) and
            // IMEX=0.
            var connectionString = GetConnectionString(dbPath, null, provider);
            return CreateConnection(connectionString);
        }

        /// <summary>
        /// 为访问 excel文件 创建连接字符串
        /// </summary>
        /// <param name="dbPath">数据文件的路径</param>
        /// <returns>构造完成后的字符串</returns>
        public override string GetConnectionString(string dbPath)
        {
            return GetConnectionString(dbPath, null);
        }

        public override string GetConnectionString(string dbPath, string provider)
        {
            // Because this overload is overridden, inherited callers such as
            // OleDbTool.CreateConnection and CreateDbFile build Excel-style strings with HDR=No
            // and IMEX=0.
            return GetConnectionString(dbPath, null, provider, false, false);
        }

        /// <summary>
        /// 使用指定的 excel 版本和 HDR 属性来生成连接字符串
        /// </summary>
        /// <param name="filePath">要处理文件的路径</param>
        /// <param name="excelVer">excel 的版本号</param>
        /// <param name="provider">提供器名称</param>
        /// <param name="header">指示 第一行是否是标头 Default: false</param>
        /// <param name="readasTxt">指示是否以文本方式读取数据 (IMEX=1)</param>
        /// <returns>构造完成后的连接字符串</returns>
        public string GetConnectionString(string filePath, string excelVer, string provider, bool header = false, bool readasTxt = false)
        {
            // When no provider is given and none of the known providers can be instantiated,
            // DefaultProvider is null and NotSupportedException follows.
            provider = String.IsNullOrEmpty(provider) ? DefaultProvider : provider;
            if (String.IsNullOrEmpty(provider))
                throw new NotSupportedException(Resources.ExcelDbTool_GetConnectionString_UnableFindDatabaseEngine);
            excelVer = String.IsNullOrEmpty(excelVer) ? GetExcelVersion(provider) : excelVer;
            if (String.IsNullOrEmpty(excelVer))
                throw new NotSupportedException(String.Format(Resources.ExcelDbTool_GetConnectionString_DoesNotFindExcelVersion, provider));
            // Example: header and readasTxt both true with the default version give "Excel
            // 8.0;HDR=Yes;IMEX=1".
            var properties = new[]
            {
                excelVer,
                String.Format("HDR={0}", header ? "Yes" : "No"),
                String.Format("IMEX={0}", readasTxt ? "1" : "0")
            };
            var connectionStringBuilder = new OleDbConnectionStringBuilder
            {
                DataSource = filePath,
                Provider = provider,

            };
            // The three settings are stored as one Extended Properties value, separated by
            // semicolons inside it.
            connectionStringBuilder.Add("Extended Properties", String.Join(";", properties));
            return connectionStringBuilder.ToString();
        }

        public override long GetLastInsertRowId(DbConnection connection, DbTransaction transaction = null)
        {
            // No identity query is run; callers always get -1.
            return -1;
        }
        protected override string GenerateCreateAutoIncrementColumnSql(DataColumn column)
        {
            // This changes the caller's DataColumn object itself, so it stays non-auto-increment
            // afterwards.
            column.AutoIncrement = false;
            return GenerateCreateColumnSql(column);
        }

        protected override string GenerateCreateColumnSql(string propertyName, string dataType, bool allowNull, bool unique = false, int? maxLen = null, object defValue = null)
        {
            // excel 不支持 NOT NULL 设置
            return base.GenerateCreateColumnSql(propertyName, dataType, true, false, null, null);
        }

        private static string GetExcelVersion(string provider)
        {
            // The provider argument is not consulted; every provider gets "Excel 8.0".
            return "Excel 8.0";
        }

        private static void Test()
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var dbFilePath = Path.Combine(desktopPath, "测试.xls");
            var dbTool = new ExcelDbTool();
            // Passing null as the provider lets the connection string fall back to
            // DefaultProvider.
            using (var connection = dbTool.CreateConnection(dbFilePath, null))
            {
                TestDbTool(dbTool, connection, "测试");
            }
        }
    }
}
