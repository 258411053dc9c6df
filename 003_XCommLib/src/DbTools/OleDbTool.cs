/*
 * Works with file databases reached through OLE DB, chiefly the Jet and ACE engines. A fixed list
 * of provider ProgIDs, ordered from the newest ACE to Jet, is probed by instantiating each one;
 * DefaultProvider and GetConnectionString take the first that works when no provider is named.
 * CreateConnection can first create a missing file through an ADOX Catalog. Both creating and
 * opening build their string through the virtual GetConnectionString(dbPath, provider), so a
 * derived class that overrides it changes both. The remaining overrides map DataColumn types to
 * Access type names, drop column defaults, emit AUTOINCREMENT columns, read identities through
 * @@IDENTITY and turn schema rows into column info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using X.CommLib.Miscellaneous;
using X.CommLib.Properties;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.Common;
using System.IO;
using ADODB;
using ADOX;

namespace X.CommLib.DbTools
{
    /// <summary>
    /// 可以访问关系群数据源的OLEDB Provider
    /// </summary> 
    public class OleDbTool : DbTool<OleDbConnection, OleDbCommand, OleDbTransaction>
    {
        /// <summary>
        /// 获取此计算机上安装的 OleDbProvider 中最合适的（当前）OleDbProvider
        /// </summary>
        public string DefaultProvider
        {
            get
            {
                // Each read probes every provider again, creating COM objects and forcing garbage
                // collections, so callers reading it repeatedly repeat that work.
                var providers = GetSupportedProviders();
                if (providers.Length == 0)
                    return null;
                return providers[0];
            }
        }

        public OleDbConnection CreateConnection(string dbPath, string provider, bool autoCreate = true)
        {
            if (string.IsNullOrEmpty(dbPath))
                throw new ArgumentException(Resources.OleDbTool_CreateConnection_DoesNotDefineDataFilePath, "dbPath");
            // With autoCreate true, a missing file is created before connecting. The second check
            // means a missing file with autoCreate false ends in FileNotFoundException, as does a
            // creation that produced no file.
            if (!File.Exists(dbPath) & autoCreate)
            {
                CreateDbFile(dbPath, true, provider);
            }
            if (!File.Exists(dbPath))
                throw new FileNotFoundException(Resources.OleDbTool_CreateConnection_DatafileDoesNotExist, dbPath);
            // This call resolves through the virtual overload, so a derived class's connection
            // string is used here.
            string connectionString = GetConnectionString(dbPath, provider);
            return CreateConnection(connectionString);
        }

        public override void CreateDbFile(string dbPath, bool overWrite = false)
        {
            CreateDbFile(dbPath, overWrite, null);
        }
        public void CreateDbFile(string dbPath, bool overWrite, string provider)
        {
            Catalog catalog = null;
            try
            {
                // This check sits inside the try, so an existing file without overWrite reaches
                // callers as an ApplicationException wrapping the FileLoadException, like every
                // other failure.
                if (File.Exists(dbPath))
                {
                    if (!overWrite)
                        throw new FileLoadException(Resources.OleDbTool_CreateDbFile_DatabaseFileAlreadyExists, dbPath);
                    File.Delete(dbPath);
                }
                var dirPath = Path.GetDirectoryName(dbPath);
                // Missing parent folders are created; a bare file name has an empty directory
                // part, so this step is skipped for it.
                if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                //要使用这个引用以外的就需要添加引用 右击References--add---COM--Microsoft ADO Ext. 2.8 for DDL andsecurity
                catalog = new Catalog();
                string connectionString = GetConnectionString(dbPath, provider);
                // Catalog.Create makes the database file described by the connection string and
                // leaves an ADO connection in ActiveConnection.
                catalog.Create(connectionString);
                var connection = catalog.ActiveConnection as Connection;
                // The connection is closed and the catalog released so that no ADO connection
                // stays open on the new file.
                if (connection != null)
                    connection.Close();
                ComObjectDisposeHelper.DisposeObject(catalog);
            }
            catch (Exception dbCreateException)
            {
                // On failure the catalog is released, then the error is rethrown with the original
                // kept as the inner exception.
                ComObjectDisposeHelper.DisposeObject(catalog);
                throw new ApplicationException(Resources.OleDbTool_CreateDbFile_FailedToCreateAccessdatabase, dbCreateException);
            }
        }

        public override bool CreateTable(DbConnection connection, string tableName, DataColumn[] columns, string[] primaryKeyNames = null, string attachContent = "", DbTransaction transaction = null)
        {
            // Pure pass-through; on this override primaryKeyNames defaults to null.
            return base.CreateTable(connection, tableName, columns, primaryKeyNames, attachContent, transaction);
        }

        /// <summary>
        /// 使用指定的数据路径和提供器名称来构建数据库连接的具体字符串内容
        /// </summary>
        /// <param name="dbPath">数据路径</param>
        /// <param name="provider">提供器名称</param>
        /// <returns>应该使用的连接字符串</returns>
        public virtual string GetConnectionString(string dbPath, string provider)
        {
            //Microsoft.Jet.OLEDB.4.0 对应的.mdb
            //Microsoft.ACE.OLEDB.14.0 是Microsoft Access 2010的驱动程序, 对应的.accdb
            //Microsoft.ACE.OLEDB.12.0 是Microsoft Access 2007的驱动程序, 对应的.accdb

            if (string.IsNullOrEmpty(provider))
            {
                // The first entry is the preferred installed provider: ACE 14.0, then 13.0, then
                // 12.0, then Jet 4.0.
                var seupportedProviders = GetSupportedProviders();
                if (seupportedProviders.Length == 0)
                    throw new NotSupportedException(Resources.OleDbTool_GetConnectionString_UnableToGetDatabaseEngine);
                provider = seupportedProviders[0];
            }
            OleDbConnectionStringBuilder connectionString = new OleDbConnectionStringBuilder
            {
                Provider = provider,
                DataSource = dbPath,
            };
            // The resulting string holds only the Provider and Data Source keys.
            return connectionString.ToString();
        }

        public override string GetConnectionString(string dbPath)
        {
            return GetConnectionString(dbPath, null);
        }

        public override long GetLastInsertRowId(DbConnection connection, DbTransaction transaction = null)
        {
            // @@IDENTITY is read on the given connection and transaction, so it must follow the
            // insert on that same connection.
            var retValue = ExecuteScalar(connection, "select  @@IDENTITY; ", transaction);
            return Convert.ToInt64(retValue);
        }

        public DataTable GetOleDbSchema(OleDbConnection connection, Guid schema)
        {
            // The connection is opened only when NeedOpenConnection says so, and the finally block
            // closes it only in that case, so a caller's open connection stays open.
            bool needOpen = NeedOpenConnection(connection);
            if (needOpen) connection.Open();
            try
            {
                // An empty restrictions array applies no filter, so every row of the requested
                // schema is returned.
                return connection.GetOleDbSchemaTable(schema, new object[0]);
            }
            finally
            {
                if (needOpen) connection.Close();
            }
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/bb208890(v=office.12).aspx
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public override string GetSqlDataTypeString(DataColumn column)
        {
            var dataType = column.DataType;
            var maxLenth = column.MaxLength;

            // Both int and long map to Long, so larger long values may not fit the column; short
            // maps to Short.
            var keyValues = new Dictionary<Type, string>
            {
                {typeof(int),"Long"},
                {typeof(long),"Long"},
                {typeof(short),"Short"},
                {typeof(byte),"Byte"},
                {typeof(bool),"BIT"},
                {typeof(float),"float"},
                {typeof(double),"double"},
                {typeof(DateTime),"DATE"},
                {typeof(TimeSpan),"DATE"},
                {typeof(string),"Memo"},
                {typeof(Byte[]),"OLEOBJECT"},
            };
            string sqlColumntype;

            // Every string maps to Memo whatever its MaxLength; unmapped types such as decimal
            // throw NotSupportedException.
            if (!keyValues.TryGetValue(dataType, out sqlColumntype))
            {
                throw new NotSupportedException(string.Format(Resources.OleDbTool_GetSqlDataTypeString_UnsupportedDataType, dataType));
            }
            return sqlColumntype;
        }

        public string[] GetSupportedProviders()
        {
            var providers = new[]
            {
                "Microsoft.ACE.OLEDB.14.0",//Access 2010 数据库引擎
                "Microsoft.ACE.OLEDB.13.0",
                "Microsoft.ACE.OLEDB.12.0",//Access 2007 数据库引擎
                "Microsoft.Jet.OLEDB.4.0",//Jet 引擎, 访问 .mdb 数据库
            };
            var result = new List<string>();
            foreach (var provider in providers)
            {
                // A null type means the ProgID is not registered, and the provider is skipped
                // without creating an instance.
                Type type = Type.GetTypeFromProgID(provider);
                if (type == null)
                {
                    continue;
                }
                try
                {
                    // Creating an instance confirms that the registered provider can be loaded in
                    // this process. Any exception drops the provider silently, and a successful
                    // instance is released at once.
                    object instance = Activator.CreateInstance(type);
                    result.Add(provider);
                    ComObjectDisposeHelper.DisposeObject(instance);
                    instance = null;
                }
                catch (Exception)
                {
                }
                // A collection after each probe, whether it succeeded or failed, gives the runtime
                // a chance to finalize the COM wrappers it left behind.
                GC.Collect();
            }
            // List order is kept, so index 0 is the preferred available provider.
            return result.ToArray();
        }

        public bool IsAccessAceEnagineProvider(string provider)
        {
            string name;
            Version version;
            if (!ParseProviderName(provider, out name, out version))
                return false;
            // Example: "Microsoft.ACE.OLEDB.12.0" parses to the name "ACE" and returns true; a
            // string not in the five-part Microsoft.X.OLEDB.a.b form returns false.
            return string.Compare(name, "ACE", StringComparison.OrdinalIgnoreCase) == 0;
        }

        public bool IsAccessJetEnagineProvider(string provider)
        {
            string name;
            Version version;
            if (!ParseProviderName(provider, out name, out version))
                return false;
            // The same parse is used; the engine word must equal "jet" ignoring case, as in
            // "Microsoft.Jet.OLEDB.4.0".
            return string.Compare(name, "jet", StringComparison.OrdinalIgnoreCase) == 0;
        }

        protected static void Test()
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var dbFilePath = Path.Combine(desktopPath, "测试.mdb");
            var dbTool = new OleDbTool();
            // Passing true creates the test file when it is missing.
            using (var connection = dbTool.CreateConnection(dbFilePath, null, true))
            {
                TestDbTool(dbTool, connection);
            }
        }

        /// <summary>
        /// Round trip for any DbHelper: it creates a table with an auto-increment key and typed
        /// columns, inserts one row, reads its identity, then drops the table.
        /// </summary>
        protected static void TestDbTool(DbHelper dbTool, DbConnection connection, string tableName = "测试")
        {
            connection.Open();
            var autoIncrementColumn = dbTool.CreateAutoincrementDataColumn("DataId");
            var columns = new[]
            {
               autoIncrementColumn,
               dbTool.CreateDataColumn("CompanyName",typeof(string),"332244",false,128),
               dbTool.CreateDataColumn("RunModel",typeof(string),string.Empty,false,64),
               dbTool.CreateDataColumn("MainBusiness",typeof(string)),
               dbTool.CreateDataColumn("RegistData",typeof(DateTime),DateTime.MinValue,null,null),
               dbTool.CreateDataColumn("TrustNumber",typeof(int)),
               dbTool.CreateDataColumn("IsP4p",typeof(bool),true),
               dbTool.CreateDataColumn("numTester",typeof(int),32),
            };

            bool success = dbTool.CreateTable(connection, tableName, columns);
            var insertValue = new Dictionary<string, object>
            {
                {"CompanyName", "332244"},
                {"RunModel", string.Empty},
                {"MainBusiness", "这是测试字符串"},
                {"RegistData", DateTime.Now},
                {"TrustNumber", 128},
                {"IsP4p", 0},
                {"numTester", 88},
            };
            // The dictionary keys are column names; the auto-increment DataId is left out so the
            // database assigns it.
            dbTool.InsertTableData(connection, tableName, insertValue);

            long rowId = dbTool.GetLastInsertRowId(connection);
            dbTool.DeleteTalbe(connection, tableName);
        }

        protected override TableColumnInfo CovertToTableColumnInfo(DataRow columnInfoRow)
        {
            // Reads the COLUMN_NAME and DATA_TYPE fields of an OLE DB column-schema row. A null
            // value becomes an empty string, and the numeric type code is also mapped to
            // AccessDataType.
            var columnName = columnInfoRow["COLUMN_NAME"];
            var columntypeNumber = columnInfoRow["DATA_TYPE"];
            var accessDataType = TryGetAccessDataType(columntypeNumber);
            return new AccessTableColumnInfo(columnName == null ? string.Empty : columnName.ToString(),
                                              columntypeNumber == null ? string.Empty : columntypeNumber.ToString())
            {
                DataType = accessDataType,
            };
        }

        protected override DbParameter CreateCommandParameter(DbCommand command, string name, object value)
        {
            // A DateTime is sent as Date, which keeps the time of day. This parameter's name is
            // never set, so it relies on position in the command.
            if (value is DateTime)
            {
                return new OleDbParameter
                {
                    OleDbType = OleDbType.Date,
                    Value = value,
                };
            }
            // Every non-DateTime value goes through the base parameter creation unchanged.
            return base.CreateCommandParameter(command, name, value);
        }

        protected override string GenerateCreateAutoIncrementColumnSql(DataColumn column)
        {
            // The definition holds only the formatted name and AUTOINCREMENT, with no separate
            // type, null or unique clause, because AUTOINCREMENT serves as the column type in Jet
            // SQL.
            return string.Format("{0} AUTOINCREMENT", FormatColumnName(column.ColumnName));
        }

        protected override string GenerateCreateColumnSql(string propertyName, string dataType, bool allowNull, bool unique = false, int? maxLen = null, object defValue = null)
        {
            // Defaults are always dropped; nullability, uniqueness and length pass through to the
            // base.
            return base.GenerateCreateColumnSql(propertyName, dataType, allowNull, unique, maxLen, null);
        }

        private static bool ParseProviderName(string provider, out string name, out Version version)
        {
            name = string.Empty;
            version = null;
            //Microsoft.Jet.OLEDB.4.0
            //Microsoft.ACE.OLEDB.14.0
            var words = provider.Split(new[] { '.' });
            // Exactly five dot-separated parts are required. Example: "Microsoft.Jet.OLEDB.4.0"
            // yields the name "Jet", while "Microsoft.Jet.OLEDB" returns false.
            if (words.Length != 5)
                return false;
            if (string.Compare(words[0], "Microsoft", StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (string.Compare(words[2], "OLEDB", StringComparison.OrdinalIgnoreCase) != 0) return false;
            name = words[1];
            // The version is built from the fourth and fifth parts, so "14" and "0" become version
            // 14.0.
            var num = string.Format("{0}.{1}", words[3], words[4]);
            version = new Version(num);
            return true;
        }

        private static void TestAccessDataType()
        {
            var dbTool = new OleDbTool();
            // Opens an existing file without auto-creation and prints its foreign key schema.
            using (var connection = dbTool.CreateConnection(@"C:\Users\demo\Desktop\阿里发发数据\UserData.mdb", null, false))
            {
                connection.Open();
                var foreignKeyInfo = dbTool.GetOleDbSchema(connection, OleDbSchemaGuid.Foreign_Keys);

                DbHelper.ShowUserTableInfo("Foreign_Keys", foreignKeyInfo);
            }
        }

        AccessDataType TryGetAccessDataType(object columnType)
        {
            // Any value that is not a boxed int yields Unknow at once; an int is handed to
            // EnumExtensions with Unknow as the fallback argument.
            if (!(columnType is int)) return AccessDataType.Unknow;
            return EnumExtensions<AccessDataType>.TryParse(columnType, AccessDataType.Unknow);
        }
    }
}
