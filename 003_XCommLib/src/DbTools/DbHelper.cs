/*
 * Builds and runs SQL through ADO.NET DbConnection objects to create, extend, rename and drop
 * tables, columns and indexes, and to insert, update and delete rows with parameterized commands.
 * DbHelper holds the shared logic; its virtual members for identifier quoting, type mapping,
 * column SQL and last-insert id let provider subclasses change the dialect. Most methods follow
 * one pattern: open the connection only if it is not already open, do the work, and close it in a
 * finally block only when it was opened there, so a connection the caller opened stays open.
 * Existence checks read the provider's GetSchema collections "Tables", "Columns" and "Indexes" and
 * filter them with DataTable.Select. DbTool<TConnection, TCommand, TTransaction> narrows these
 * helpers to concrete connection, command and transaction types and leaves database-file creation
 * and connection-string building to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Data.SQLite;
using System.Linq;
using System.Resources;
using Dapper;
using X.CommLib.Miscellaneous;
using X.CommLib.Office;
using X.CommLib.Properties;

namespace X.CommLib.DbTools
{
    public class DbHelper
    {
        /// <summary>
        /// Looks up the named connection string and picks the helper subclass from its
        /// ProviderName; the helper it returns holds no connection, so one must still be created
        /// separately.
        /// </summary>
        public static DbHelper CreateDbHelperFromConfig( string connName, string configPath = null )
        {
            ConnectionStringSettings connString = GetConnectionString(connName, configPath);
            return CreateDbHelperFromProviderName(connString.ProviderName);
        }

        public static DbHelper CreateDbHelperFromProviderName( string providerName )
        {
            // Only the last dot-separated segment is matched, ignoring case:
            // "MySql.Data.MySqlClient" gives "mysqlclient" and a MysqlDbTool, "System.Data.OleDb"
            // gives "oledb" and an OleDbTool. A name without dots is matched whole, any other name
            // throws NotSupportedException, and a null providerName throws NullReferenceException
            // at Split.
            string[] array = providerName.Split('.');
            string name = array[array.Length - 1];
            switch (name.ToLower())
            {
                case "mysqlclient":
                    return new MysqlDbTool();
                case "oledb":
                    return new OleDbTool();
                default:
                    throw new NotSupportedException(string.Format(Resources.DbHelper_CreateDbHelperFromProviderName_DatabaseTypeNotSupported, providerName));
            }
        }

        /// <summary>
        /// Iterates the columns and every cell of the given table without changing it;
        /// ShowDbSchemanInfo calls it once for the collection list and once for each collection.
        /// </summary>
        public static void ShowUserTableInfo( string title, DataTable dataTable )
        {
            foreach ( DataColumn col in dataTable.Columns )
            {
                string columnInfo = string.Format("{0}[{1}]", col.ColumnName, col.DataType);
            }

            foreach ( DataRow row in dataTable.Rows )
            {
                foreach ( DataColumn col in dataTable.Columns )
                {
                }
            }
        }

        public bool TableHasData( DbConnection connection, string tableName, DbTransaction transaction = null )
        {
            // The query yields one row holding 1 when the table has any row and no rows when it is
            // empty; SingleOrDefault turns "no rows" into 0, so the result is true only when a row
            // exists.
            string existSql = $"SELECT 1 FROM {FormatColumnName( tableName )} limit 1;";
            long result = connection.Query<long>(existSql, transaction: transaction).SingleOrDefault();
            return result > 0;
        }
        /// <summary>
        /// 清除数据表内容
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="tableName"></param>
        public void CleanTable( DbConnection connection, string tableName )
        {
            // A missing table raises FileNotFoundException, with tableName as the file name,
            // before any DELETE is sent; the DELETE runs without a transaction.
            bool existUserTable = UserTableIsExist(connection, tableName);
            if ( !existUserTable )
            {
                throw new FileNotFoundException(string.Format(Resources.DbHelper_CleanTable_UsersTableNotExist, tableName), tableName);
            }

            string cleanSql = $"DELETE From {FormatColumnName( tableName )};";
            ExecuteNonQuery(connection, cleanSql);
        }
        /// <summary>
        /// Always a non-null, unique long column; long maps to INTEGER in GetSqlDataTypeString, so
        /// this column passes the type check in GenerateCreateAutoIncrementColumnSql.
        /// </summary>
        public DataColumn CreateAutoincrementDataColumn( string  columnName )
        {
            return new DataColumn(columnName)
            {
                DataType = typeof(long) ,
                AutoIncrement = true ,
                Unique = true,
                AllowDBNull = false ,
            };
        }

        /// <summary>
        /// Resolves the provider through DbProviderFactories, so the invariant name in the config
        /// must be registered there. DbTool hides this method with a typed version using new, so
        /// which one runs depends on the static type of the reference.
        /// </summary>
        public virtual DbConnection CreateConnectionFromConfig( string connName, string configPath = null )
        {
            ConnectionStringSettings connString = GetConnectionString(connName, configPath);

            string providerName = connString.ProviderName;
            DbProviderFactory factory = DbProviderFactories.GetFactory(providerName);
            DbConnection connection = factory.CreateConnection();
            // The base DbProviderFactory.CreateConnection returns null unless the provider
            // overrides it, so a null here means the registered factory cannot build connections.
            if ( connection == null )
            {
                throw new NotSupportedException(string.Format(Resources.DbHelper_CreateConnectionFromConfig_UnableCreateConnection, providerName));
            }
            // The connection is returned closed; the caller owns it and must dispose it.
            connection.ConnectionString = connString.ConnectionString;
            return connection;
        }

        /// <summary>
        /// 创建唯一值
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnType"></param>
        /// <param name="autoIncrement"></param>
        /// <returns></returns>
        public virtual DataColumn CreateUniqueDataColumn(string columnName, Type columnType,
            bool autoIncrement = false )
        {
            // Sets only uniqueness and auto-increment, so the column keeps DataColumn's defaults:
            // nullable, no maximum length and no default value.
            return CreateDataColumn(columnName, columnType, unique: true,  autoIncrement: autoIncrement);
        }
        public virtual DataColumn CreateDataColumn( string columnName, Type columnType, object defaultValue = null,
            bool? allowDbNull = null, int? maxLenght = null, bool unique = false, bool autoIncrement = false )
        {
            // DataColumn does not accept Nullable<T> as DataType, so the inner type is used
            // instead, for example typeof(int?) becomes typeof(int). Nullability is controlled
            // through allowDbNull.
            if ( columnType.IsGenericType && columnType.GetGenericTypeDefinition() == typeof(Nullable<>) )
            {
                columnType = columnType.GetGenericArguments()[ 0 ];
            }

            DataColumn dataColumn = new DataColumn(columnName)
            {
                DataType = columnType,
                AutoIncrement = autoIncrement ,
                Unique = unique,
            };

            // Each optional setting is applied only when supplied. An unset default stays DBNull,
            // so no DEFAULT clause is emitted; AllowDBNull stays true; MaxLength stays -1, which
            // GenerateCreateColumnSql treats as having no length.
            if ( defaultValue != null )
            {
                dataColumn.DefaultValue = defaultValue;
            }

            if ( allowDbNull != null )
            {
                dataColumn.AllowDBNull = allowDbNull.Value;
            }
            if ( maxLenght != null )
            {
                dataColumn.MaxLength = maxLenght.Value;
            }

            return dataColumn;
        }

        /// <summary>
        /// Same as the next overload with unique fixed to true.
        /// </summary>
        public bool CreateIndex( DbConnection connection, string indexName, string tableName, string[] columnNames,
            DbTransaction transaction = null )
        {
            return CreateIndex(connection, indexName, tableName, columnNames, true, transaction);
        }

        public bool CreateIndex( DbConnection connection, string indexName, string tableName, string[] columnNames,
            bool unique,
            DbTransaction transaction = null )
        {
            // The existence check matches the index name across every table in the "Indexes"
            // schema and reads the schema outside the transaction; an existing name returns false
            // and no SQL is sent.
            bool userIndexIsExist = UserIndexIsExist(connection, indexName);
            if ( userIndexIsExist )
            {
                return false;
            }
            string sql = GenerateCreateIndexSql(indexName, tableName, columnNames, unique);
            ExecuteNonQuery(connection, sql, transaction);
            return true;
        }

        public void CreateOrUpdateTable( DbConnection connection, string tableName, DataColumn[] columns,
            string[] primaryKeyNames, DbTransaction transaction = null )
        {
            // Opening once here makes every nested helper see an open connection and skip its own
            // open and close, so the existence check and the CREATE or ALTER statements share a
            // single session.
            bool needClose = NeedOpenConnection(connection);
            if ( needClose )
            {
                connection.Open();
            }
            try
            {
                bool tableNotExist = !UserTableIsExist(connection, tableName);
                if ( tableNotExist )
                {
                    // A new table gets the primary key. An existing table only gets columns it
                    // lacks added by UpdateTable: primaryKeyNames is ignored, and existing columns
                    // are not altered or dropped.
                    CreateTable(connection, tableName, columns, primaryKeyNames, transaction: transaction);
                    return;
                }
                UpdateTable(connection, tableName, columns, transaction);
            }
            finally 
            {
                if (needClose)
                {
                    connection.Close();
                }
            }

        }

        /// <summary>
        /// 创建数据表
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="tableName">表名</param>
        /// <param name="columns">列集合</param>
        /// <param name="primaryKeyNames">主键名集合（可选）</param>
        /// <param name="transaction"></param>
        /// <param name="attachContent"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public virtual bool CreateTable( DbConnection connection, string tableName, DataColumn[] columns,
            string[] primaryKeyNames = null, string attachContent = "",
            DbTransaction transaction = null )
        {
            // Returns false without sending SQL when the table already exists.
            bool userTableIsExist = UserTableIsExist(connection, tableName);
            if ( userTableIsExist )
            {
                return false;
            }
            string[] creteColumnsSql = GenerateCreateColumnsSql(columns, primaryKeyNames);
            string tableNameSql = FormatColumnName(tableName);
            // Column definitions and the optional key clause are joined with a comma and newline,
            // for example "[Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,\n[Name] TEXT ...".
            string columnsSql = string.Join($",{Environment.NewLine}", creteColumnsSql);
            // attachContent is placed after the closing parenthesis and before the semicolon;
            // CreateOrUpdateTable passes transaction by name, so there it stays "".
            string createTalbeSql = $"Create TABLE {tableNameSql} ( {columnsSql} ) {attachContent};";
            // The affected-row count is not used; the method reports success by returning true
            // whenever execution does not throw.
            int ret = ExecuteNonQuery(connection, createTalbeSql, transaction);

            return true;
        }

        public int DeleteTableData( DbConnection connection, string tableName, IDictionary<string, object> where,
            DbTransaction transaction = null )
        {
            // A null or empty where produces a DELETE with no Where clause, which removes every
            // row. For where {Id: 5} the SQL is "Delete From [T]  Where [Id] = @Idorg ;" with
            // parameter @Idorg = 5.
            return RunSqlCommand(connection, command =>
            {
                List<string> sqlBuilder = new List<string>();

                sqlBuilder.Add($"Delete From {FormatColumnName(tableName)} ");

                if (where != null && where.Count > 0)
                {
                    // The "org" suffix matches the parameter names that SetCommandParameters adds
                    // below with the same suffix; UpdateTableData uses it to keep its where
                    // parameters apart from its value parameters.
                    string[] whereColumns = BuilderUpdateColumnNames(where, "org");

                    sqlBuilder.Add($"Where {string.Join(" And ", whereColumns)}");
                }

                command.CommandText = $"{string.Join(" ", sqlBuilder.ToArray())} ;";
                // RunSqlCommand gets no transaction here, so the transaction is attached to the
                // command inside the handler.
                command.Transaction = transaction;
                if (where != null)
                {
                    SetCommandParameters(command, where, "org");
                }

                return command.ExecuteNonQuery();

            });
        }

        /// <summary>
        /// 删除数据表
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="tableName"></param>
        /// <param name="transaction"></param>
        public void DeleteTalbe( DbConnection connection, string tableName, DbTransaction transaction = null )
        {
            // There is no existence check; dropping a table that is missing makes the provider
            // throw.
            string deleteTableSql = $"DROP TABLE  {FormatColumnName( tableName )};";
            ExecuteNonQuery(connection, deleteTableSql, transaction);
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="commandSql"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public int ExecuteNonQuery( DbConnection connection, string commandSql, DbTransaction transaction = null )
        {
            // Opens and closes the connection as needed through RunSqlCommand; unlike
            // ExecuteScalar, it does not invoke ExecuteSqlCallback.
            return RunSqlCommand(connection, command =>
            {
                command.CommandText = commandSql;
                return command.ExecuteNonQuery();
            } ,
            transaction);
        }

        public object ExecuteScalar( DbConnection connection, string commandSql, DbTransaction transaction = null )
        {
            // The callback receives the SQL before it runs, so it also sees statements that later
            // fail. Only this overload and ExecuteScalar<T>, which calls it, raise the callback.
            ExecuteSqlCallback?.Invoke(commandSql);
            return RunSqlCommand(connection, command =>
            {
                command.CommandText = commandSql;
                return command.ExecuteScalar();
            } ,
            transaction);
        }

        /// <summary>
        /// Optional hook that the non-generic ExecuteScalar calls with each SQL text it is about to
        /// run.
        /// </summary>
        public Action<string> ExecuteSqlCallback { get; set; }
        /// <summary>
        /// The SQL comes before the connection here, the reverse of the non-generic overload. The
        /// raw scalar, which may be null or DBNull, is passed to ObjectDetailOutput.Convert along
        /// with defaultValue.
        /// </summary>
        public T ExecuteScalar<T>( string commandSql, DbConnection connection, DbTransaction transaction = null, T defaultValue = default )
        {
            object scalar = ExecuteScalar(connection, commandSql, transaction);
            return ObjectDetailOutput.Convert(scalar, defaultValue);
        }
         

        #region format信息

        /// <summary>
        /// 格式化字段名称
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public virtual string FormatColumnName(string columnName)
        {
            // Every generated identifier passes through here, including table, index and primary
            // key names, so an override changes the quoting of all of them; for example "Users"
            // becomes "[Users]".
            return $"[{columnName}]";
        }

        public string[] GenerateAddColumnsSql( DataColumn[] columns, string tableName )
        {
            string[] columnSqls = Array.ConvertAll(columns, GenerateCreateColumnSql);
            // Produces one ALTER statement per column with no trailing semicolon, for example
            // "ALTER TABLE [T] ADD COLUMN  [Age] INT ..."; UpdateTable runs each one separately.
            return Array.ConvertAll(columnSqls, sql => $"ALTER TABLE {FormatColumnName(tableName)} ADD COLUMN  {sql}");
        }

        public string[] GenerateAlterColumnsSql( DataColumn[] columns, string tableName )
        {
            // Builds one statement per column from the full column definition, including NOT NULL,
            // UNIQUE and DEFAULT parts.
            string[] columnSqls = Array.ConvertAll(columns, GenerateCreateColumnSql);
            return Array.ConvertAll(columnSqls,
                sql => $"ALTER TABLE {FormatColumnName(tableName)} ALTER COLUMN  {sql}");
        }

        /// <summary>
        /// 创建增加列的sql语句
        /// </summary>
        /// <param name="column">列信息</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public string GenerateCreateColumnSql( DataColumn column )
        {
            // Computed before the branch, so an unmapped DataType throws NotSupportedException on
            // both paths.
            string sqlDataType = GetSqlDataTypeString(column);
            if ( column.AutoIncrement )
            {
                return GenerateCreateAutoIncrementColumnSql(column);
            }
            // Passes the column's raw settings: MaxLength is -1 and DefaultValue is DBNull when
            // they were never set, and both are treated as absent further down.
            return GenerateCreateColumnSql(column.ColumnName, sqlDataType, column.AllowDBNull, column.Unique,
                           column.MaxLength, column.DefaultValue);
        }

        /// <summary>
        /// 生成创建表的sql语句
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="primaryKeyNames"></param>
        /// <returns></returns>
        public virtual string[] GenerateCreateColumnsSql( DataColumn[] columns, string[] primaryKeyNames = null )
        {
            // The column definitions keep the array order, and the primary key clause, when there
            // is one, is always the last entry.
            List<string> lines = new List<string>();
            string[] columnSqls = Array.ConvertAll(columns, GenerateCreateColumnSql);
            lines.AddRange(columnSqls);
            if ( primaryKeyNames != null && primaryKeyNames.Length > 0 )
            {
                string primaryKeySql = GenerateCreatePrimaryKeySql(primaryKeyNames);
                lines.Add(primaryKeySql);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// 生成创建索引sql
        /// </summary>
        /// <param name="indexName"></param>
        /// <param name="tableName"></param>
        /// <param name="columnNames"></param>
        /// <param name="unique"></param>
        /// <returns></returns>
        public string GenerateCreateIndexSql( string indexName, string tableName, string[] columnNames,
            bool unique = true )
        {
            // For ("IX_A", "T", ["A", "B"], true) this yields "CREATE UNIQUE INDEX [IX_A] On [T] (
            // [A], [B] ) ;"; with unique false, the keyword is left out.
            string[] usingColumns = Array.ConvertAll(columnNames, FormatColumnName);

            string usingColumnSql = string.Join(", ", usingColumns);
            return
                $"CREATE {( unique ? "UNIQUE" : string.Empty )} INDEX {FormatColumnName( indexName )} On {FormatColumnName( tableName )} ( {usingColumnSql} ) ;";
        }

        public string GenerateCreatePrimaryKeySql( string[] primaryKeyNames )
        {
            // An empty array gives an empty string; GenerateCreateColumnsSql calls this only with
            // a non-empty array, and a null array throws NullReferenceException.
            if ( primaryKeyNames.Length <= 0 )
            {
                return string.Empty;
            }
            string[] customPrimaryKeys = Array.ConvertAll(primaryKeyNames, FormatPrimaryKeyName);
            return $"Primary Key({string.Join( ", ", customPrimaryKeys )})";
        }

        /// <summary>
        /// 返回删除指定列的sql语句
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string[] GenerateDropColumnsSql( DataColumn[] columns, string tableName )
        {
            // Only the column name is used; the type and other settings of each DataColumn do not
            // affect the statement.
            return Array.ConvertAll(columns,
                column => $"ALTER TABLE {FormatColumnName(tableName)} DROP COLUMN  {FormatColumnName(column.ColumnName)}");
        }

        public string GenerateRenameTableSql( string tableName, string newTableName )
        {
            return $"ALTER TABLE {FormatColumnName( tableName )} RENAME TO {FormatColumnName( newTableName )};";
        }
        #endregion

        /// <summary>
        /// The base returns -1, meaning no id is available; provider subclasses override this to
        /// read their last generated id.
        /// </summary>
        public virtual long GetLastInsertRowId( DbConnection connection, DbTransaction transaction = null )
        {
            return -1;

        }

        /// <summary>
        /// 获取命中的不存在的列
        /// </summary>
        public DataColumn[] GetNotExistDataColumns( DbConnection connection, string table, DataColumn[] columns )
        {
            // Reads the full Columns schema once and tests each requested column against it by
            // table and column name. For example, requesting [Id, Age] when the schema lists only
            // Id returns [Age]; string comparison follows the returned table's CaseSensitive
            // setting.
            DataTable dataTable = GetColumnSchemaDataTable(connection);
            return Array.FindAll( columns, 
                column =>
            {
                DataRow[] dataRows =
                    dataTable.Select(string.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", table, column.ColumnName));
                return dataRows.Length == 0;
            });
        } 
        /// <summary>
        /// 获取数据表元数据（架构）
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public DataTable GetSchema( DbConnection connection, string collectionName )
        {
            // Collection names and the shape of the rows they return depend on the provider.
            bool needClose = NeedOpenConnection(connection);
            if ( needClose )
            {
                connection.Open();
            }

            try
            {
                return connection.GetSchema(collectionName);
            }
            finally 
            {
                if ( needClose )
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// 获取数据列对应的数据库 数据类型
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public virtual string GetSqlDataTypeString( DataColumn column )
        {
            // Checks run in order on the exact DataType. bool and long both map to INTEGER, and
            // int maps to INT. Types not listed, such as decimal, short or Guid, throw
            // NotSupportedException.
            Type columnType = column.DataType;
            if ( columnType == typeof(TimeSpan) )
            {
                return "TIMESTAMP";
            }
            if ( columnType == typeof(DateTime) )
            {
                return "DATETIME";
            }
            if ( columnType == typeof(string) )
            {
                return "TEXT";
            }
            if ( columnType == typeof(byte) )
            {
                return "TINYINT";
            }

            if ( columnType == typeof(int) )
            {
                return "INT";
            }
            if ( columnType == typeof(bool) ||
                 columnType == typeof(long) )
            {
                return "INTEGER";
            }
            if ( columnType == typeof(float) ||
                 columnType == typeof(double) )
            {
                return "REAL";
            }

            if ( columnType == typeof(byte[]) )
            {
                return "BINARY";
            }
            // Any enum type maps to INTEGER, whatever its underlying type.
            if ( columnType.IsEnum )
            {
                return "INTEGER";
            }

            throw new NotSupportedException(string.Format(Resources.DbHelper_GetSqlDataTypeString_NotSupportedDataType, columnType));
        }
        public TableColumnInfo[] GetTableColumnInfos( DbConnection dbConnection, string tableName )
        {
            bool needClose = NeedOpenConnection(dbConnection);
            if ( needClose )
            {
                dbConnection.Open();
            }

            try
            {
                List<TableColumnInfo> columns = new List<TableColumnInfo>();
                // The whole Columns collection is read and filtered row by row in memory. Each
                // matching row is turned into a TableColumnInfo by the overridable
                // CovertToTableColumnInfo.
                DataTable schema = dbConnection.GetSchema("Columns");

                foreach ( DataRow columnInfoRow in schema.Rows )
                {
                    // Interpolation turns a DBNull cell into "", so the comparison never receives
                    // null.
                    string table = $"{columnInfoRow[ "TABLE_NAME" ]}";
                    if ( StringExtension.Same(table, tableName, true) )
                    {
                        TableColumnInfo info = CovertToTableColumnInfo(columnInfoRow);
                        columns.Add(info);
                    }
                }

                return columns.ToArray();
            }
            finally
            {
                
                if ( needClose )
                {
                    dbConnection.Close();
                }
            }
        }
        /// <summary>
        /// 获取用户表名集合
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public string[] GetUserTableNames( DbConnection conn )
        {
            bool needClose = NeedOpenConnection(conn);
            if ( needClose )
            {
                conn.Open();
            }

            try
            {
                DataTable dataTable = conn.GetSchema("Tables");
                // 'TABLE' or 'BASE TABLE' (MySQL), as in UserTableIsExist.
                DataRow[] userTableRows = dataTable.Select("TABLE_TYPE = 'TABLE' OR TABLE_TYPE = 'BASE TABLE'");
                // Table names are returned in the order of the schema rows.
                List<string> tableNameList = new List<string>();
                foreach ( DataRow userTableRow in userTableRows )
                {
                    tableNameList.Add(userTableRow[ "TABLE_NAME" ].ToString());
                }
                return tableNameList.ToArray();
            }
            finally 
            {
                if ( needClose )
                {
                    conn.Close();
                }
            }
        }
        public void InitInsertCommand( DbCommand command, string tableName, IDictionary<string, object> values )
        {
            // InsertTableData returns 0 for an empty dictionary before this is reached; a direct
            // call with null or no values throws ArgumentException.
            if ( values == null || values.Count == 0 )
            {
                throw new ArgumentException(Resources.DbHelper_InitInsertCommand_NeedSpecifiedValue, "values");
            }
            string[] columns = new string[values.Count];
            values.Keys.CopyTo(columns, 0);
            string[] usingColumns = Array.ConvertAll(columns, FormatColumnName);
            string[] parameterNames = Array.ConvertAll(columns, name => $"@{name}");
            string sql =
                $"INSERT INTO {FormatColumnName( tableName )} ( {string.Join( ", ", usingColumns )} ) VALUES ( {string.Join( ", ", parameterNames )} ) ;";

            command.CommandText = sql;
            SetCommandParameters(command, values);
        }
        public int InsertTableData( DbConnection connection, string tableName, IDictionary<string, object> values,
            DbTransaction transaction = null )
        {
            // An empty dictionary returns 0 without using the connection; a null dictionary throws
            // NullReferenceException here.
            if ( values.Count == 0 )
            {
                return 0;
            }
            return RunSqlCommand(connection, command =>
            {
                InitInsertCommand(command, tableName, values);
                return command.ExecuteNonQuery();
            } ,
                transaction);
        }

        public bool NeedOpenConnection( ConnectionState connectionState )
        {
            // Tests the Open flag bit: Open combined with Executing or Fetching counts as open,
            // while Closed, Connecting and Broken all ask for an Open call.
            return ( connectionState & ConnectionState.Open ) != ConnectionState.Open;
        }

        public bool NeedOpenConnection( IDbConnection connection )
        {
            return NeedOpenConnection(connection.State);
        }

        /// <summary>
        /// 根据属性名读取指定的数据
        /// </summary>
        public string ReadDataString( DbDataReader reader, string key, string defVal = null )
        {
            // Binds to the generic ReadDataValue<string>, so DBNull yields defVal and any other
            // value is converted with Convert.ChangeType.
            return ReadDataValue(reader, key, defVal);
        }

        public T ReadDataValue<T>( DbDataReader reader, string key, T defVal = default )
        {
            // GetOrdinal throws when the reader has no column named key.
            int ordinal = reader.GetOrdinal(key);
            return ReadDataValue(reader, ordinal, defVal);
        }

        public object ReadDataValue( DbDataReader reader, string key )
        {
            int ordinal = reader.GetOrdinal(key);
            // Returns the stored value unconverted, including DBNull.Value for a null cell.
            return reader.GetValue(ordinal);
        }

        public T ReadDataValue<T>( DbDataReader reader, int ordinal, T defVal = default )
        {
            // A DB null returns defVal, not default(T), so callers choose the fallback.
            if ( reader.IsDBNull(ordinal) )
            {
                return defVal;
            }
            // Convert.ChangeType converts the value, for example a stored long 5 read as int gives
            // 5. It cannot produce Nullable<T> or enum targets and throws InvalidCastException for
            // them; text that cannot be parsed, such as "abc" read as int, throws FormatException.
            return (T)Convert.ChangeType(reader.GetValue(ordinal), typeof(T));
        }

        /// <summary>
        /// 创建链接、命令，并添加可选的事物。最后返回命令执行结果
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="handle"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public T RunSqlCommand<T>( DbConnection connection, RunSqlCommandHandle<T> handle,
            DbTransaction transaction = null )
        {
            // Checked before the connection is touched, so a null handle never opens anything.
            if ( handle == null )
            {
                throw new ArgumentNullException("handle");
            }
            bool needClose = NeedOpenConnection(connection);
            if ( needClose )
            {
                connection.Open();
            }

            try
            {
                // The command is disposed and, if opened here, the connection is closed as soon as
                // handle returns, so handle must fully consume any results, such as a reader,
                // before returning.
                using (DbCommand command = connection.CreateCommand())
                {
                    // Set before handle runs; handlers may replace it, as DeleteTableData and
                    // UpdateTableData do.
                    command.Transaction = transaction;

                    return handle(command);
                }
            }
            finally 
            {
                if ( needClose )
                {
                    connection.Close();
                }
            }
           
        }

        public void SetCommandParameters( DbCommand command, IEnumerable<KeyValuePair<string, object>> values,
            string attachFlag = "" )
        {
            foreach ( KeyValuePair<string, object> pair in values )
            {
                // Each key becomes "@" plus the key plus attachFlag, for example ("Id", 5) with
                // "org" gives @Idorg, matching the names BuilderUpdateColumnNames writes into the
                // SQL.
                string pName = $"@{pair.Key}{attachFlag}";
                DbParameter parameter = CreateCommandParameter(command, pName, pair.Value);
                command.Parameters.Add(parameter);
            }
        }

        public void ShowDbSchemanInfo( DbConnection dbConnection )
        {
            bool needClose = NeedOpenConnection(dbConnection);
            try
            {
                if ( needClose )
                {
                    dbConnection.Open();
                }
                // GetSchema with no argument returns the list of metadata collections; each row's
                // CollectionName is then passed back to GetSchema to load that collection.
                DataTable collectionInfos = dbConnection.GetSchema();

                ShowUserTableInfo("总表", collectionInfos);

                foreach ( DataRow collectionInfo in collectionInfos.Rows )
                {
                    object collectionName = collectionInfo[ "CollectionName" ];
                    ShowUserTableInfo(collectionName.ToString(), dbConnection.GetSchema(collectionName.ToString()));
                }
            }
            finally 
            {
                if ( needClose )
                {
                    dbConnection.Close();
                }
            }
            
        }

        public void UpdateTable( DbConnection connection, string tableName, DataColumn[] columns,
            DbTransaction transaction = null )
        {
            // Only missing columns are added, based on one schema read taken before the ALTERs;
            // when none are missing, no statement runs.
            DataColumn[] notExistColumn = GetNotExistDataColumns(connection, tableName, columns);
            string[] addSqls = GenerateAddColumnsSql(notExistColumn, tableName);
            foreach ( string sql in addSqls )
            {
                ExecuteNonQuery(connection, sql, transaction);
            }
        }

        public int UpdateTableData( DbConnection connection, string tableName, IDictionary<string, object> values,
            IDictionary<string, object> @where, DbTransaction transaction = null )
        {
            // An empty values dictionary returns 0 with no SQL; a null or empty where updates
            // every row.
            if ( values.Count == 0 )
            {
                return 0;
            }
            return RunSqlCommand(connection, command =>
            {
                string[] valueColumns = BuilderUpdateColumnNames(values);

                List<string> sqlBuilder = new List<string>();
                // For values {Name: "b"} and where {Id: 5}, the SQL is "Update [T] Set [Name] =
                // @Name Where [Id] = @Idorg ;". The same key can appear on both sides, because
                // values {Id: 6} gives @Id and where {Id: 5} gives @Idorg.
                sqlBuilder.Add($"Update {FormatColumnName(tableName)} Set {string.Join(", ", valueColumns)}");

                if (where != null && where.Count > 0)
                {
                    string[] whereColumns = BuilderUpdateColumnNames(where, "org");

                    sqlBuilder.Add($"Where {string.Join(" And ", whereColumns)}");
                }

                command.CommandText = $"{string.Join(" ", sqlBuilder.ToArray())} ;";
                // RunSqlCommand receives null for the transaction, so the transaction is attached
                // to the command here.
                command.Transaction = transaction;
                SetCommandParameters(command, values);
                if (where != null)
                {
                    SetCommandParameters(command, where, "org");
                }

                return command.ExecuteNonQuery();
            },
                null);
        }

        /// <summary>
        /// 判断表中是否存在该字段
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool UserColumnIsExist( DbConnection connection, string tableName, string columnName )
        {
            // Uses the same TABLE_NAME and COLUMN_NAME filter as GetNotExistDataColumns, but for a
            // single column.
            DataTable dataTable = GetColumnSchemaDataTable(connection);
            DataRow[] dataRows =
                dataTable.Select(string.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tableName, columnName));
            return dataRows.Length != 0;
        }

        /// <summary>
        /// 表中是否已存在对应的索引
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        public bool UserIndexIsExist( DbConnection dbConnection, string indexName )
        {
            bool needClose = NeedOpenConnection(dbConnection);
            if ( needClose )
            {
                dbConnection.Open();
            }

            try
            {
                DataTable dataTable = dbConnection.GetSchema("Indexes");
                // The filter relies on the provider's Indexes collection having an INDEX_NAME
                // column; DataTable.Select throws if that column is absent.
                DataRow[] indexRows = dataTable.Select(string.Format("INDEX_NAME = '{0}'", indexName));
                return indexRows.Length != 0;
            }
            finally 
            {
                if ( needClose )
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// 该数据库中是否已存在指定的表
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool UserTableIsExist( DbConnection dbConnection, string tableName )
        {
            bool needClose = NeedOpenConnection(dbConnection);
            if ( needClose )
            {
                dbConnection.Open();
            }

            try
            {
                // A table counts only when its TABLE_TYPE is TABLE or BASE TABLE, so views and
                // system tables with the same name do not match.
                DataTable dataTable = dbConnection.GetSchema("Tables");
                DataRow[] userTableRows =
                    dataTable.Select(
                        string.Format(
                            "TABLE_NAME = '{0}' AND ( TABLE_TYPE = 'TABLE' OR TABLE_TYPE = 'BASE TABLE' ) ", tableName));
                return userTableRows.Length != 0;
            }
            finally 
            {
                if ( needClose )
                {
                    dbConnection.Close();
                }
            }
        }
        #region 辅助函数
        /// <summary>
        /// Runs one create, insert, last-id, custom-action and drop cycle on a live connection with
        /// a fixed set of columns. The action runs after the insert and before the drop, so it sees
        /// the table with one row.
        /// </summary>
        protected static void TestDbtools( DbHelper dbTool, DbConnection connection, string tableName = "testTable",
            Action<DbConnection, string> action = null )
        {
            bool needClose = connection.State != ConnectionState.Open;
            if ( needClose )
            {
                connection.Open();
            }

            // The insert below supplies only MainBusiness, TrustNumber and IsP4p, so the other
            // columns take their DEFAULT clause or NULL.
            DataColumn[] pathCollection =
            {
                dbTool.CreateUniqueDataColumn("DataId", typeof(string)),
                dbTool.CreateDataColumn("CompanyName", typeof(string), "332244", false, 128),
                dbTool.CreateDataColumn("RunModel", typeof(string), string.Empty, false, 64),
                dbTool.CreateDataColumn("MainBusiness", typeof(string)),
                dbTool.CreateDataColumn("RegistData", typeof(DateTime), DateTime.MinValue),
                dbTool.CreateDataColumn("TrustNumber", typeof(int)),
                dbTool.CreateDataColumn("IsP4p", typeof(bool), true),
                dbTool.CreateDataColumn("numTester", typeof(int), 32),
            };


            #region  创建表

            bool createTableRet = dbTool.CreateTable(connection, tableName, pathCollection);

            #endregion

            #region 插入表
            Dictionary<string, object> properties = new Dictionary<string, object>
            {
                {"MainBusiness", "这是测试字符串"},
                {"TrustNumber", 128},
                {"IsP4p", false},
            };
            dbTool.InsertTableData(connection, tableName, properties);
            long lastId = dbTool.GetLastInsertRowId(connection);
            #endregion

            action?.Invoke(connection, tableName); // 自定义方法测试

            #region 删除表
            dbTool.DeleteTalbe(connection, tableName);
            #endregion

            if (needClose)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// 执行具体执行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public delegate T RunSqlCommandHandle<out T>( DbCommand command );


        /// <summary>
        /// 生成列信息的SQL语句
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="dataType"></param>
        /// <param name="dataLen"></param>
        /// <param name="isUnique"></param>
        /// <param name="isNull"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        protected virtual string BuildCreateColumnSql(string propertyName, string dataType, string dataLen,
            string isUnique, string isNull,
            string defValue )
        {
            // Null parts become empty text in the interpolation. For example ("Age", "INT", null,
            // "UNIQUE", "NOT NULL", null) gives "[Age] INT UNIQUE NOT NULL  ".
            return
                $"{FormatColumnName( propertyName )} {dataType}{dataLen} {isUnique} {isNull} {defValue} ";
        }
        /// <summary>
        /// 将一列信息的DataRow 转换为TableColumnInfo（可通过字段获取）
        /// </summary>
        /// <param name="columnInfoRow"></param>
        /// <returns></returns>
        protected virtual TableColumnInfo CovertToTableColumnInfo(DataRow columnInfoRow)
        {
            // The DataRow indexer returns DBNull.Value rather than null for an empty cell, and
            // DBNull's text is "", so either way the name becomes empty. A row without these
            // columns throws ArgumentException.
            object columnName = columnInfoRow[ "COLUMN_NAME" ];
            object dataType = columnInfoRow[ "DATA_TYPE" ];
            return new TableColumnInfo(columnName != null ? columnName.ToString() : string.Empty,
                dataType != null ? dataType.ToString() : string.Empty);
        }
        /// <summary>
        /// 创建数据命令属性对象
        /// </summary>
        /// <param name="command"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual DbParameter CreateCommandParameter( DbCommand command, string name, object value )
        {
            // The base sets only the name and value and leaves the database type to the provider's
            // inference; subclasses override this to set provider-specific types.
            DbParameter dbParameter = command.CreateParameter();
            dbParameter.ParameterName = name;
            dbParameter.Value = value;
            return dbParameter;
        }

        protected virtual string FormatPrimaryKeyName(string keyName)
        {
            // Primary key columns use the same quoting as other columns unless a subclass
            // overrides this.
            return FormatColumnName(keyName);
        }

        /// <summary>
        /// 数据列类型进行验证，暂时只允许INTEGER
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        protected virtual string GenerateCreateAutoIncrementColumnSql( DataColumn column )
        {
            string sqlDataType = GetSqlDataTypeString(column);
            // The comparison ignores case. Under the base mapping only long, bool and enum columns
            // give INTEGER; an int column gives INT and throws ApplicationException, so
            // auto-increment columns must be long.
            if ( string.Compare(sqlDataType, "INTEGER", StringComparison.OrdinalIgnoreCase) != 0 )
            {
                throw new ApplicationException(string.Format(Resources.DbHelper_GenerateCreateAutoIncrementColumnSql_NotSetToAddColumn, sqlDataType));
            }

            // Declares the primary key inline. The column's length, UNIQUE and default settings
            // are not emitted on this path.
            return $"{FormatColumnName( column.ColumnName )} INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL";
        }

        protected virtual string GenerateCreateColumnSql( string propertyName, string dataType, bool allowNull,
            bool unique = false,
            int? maxLen = null, object defValue = null )
        {
            // The default value is written as its string form with no quoting. DEFAULT 32 stays
            // numeric, and a string default such as "332244" is emitted as DEFAULT 332244. A column
            // without a default (null or DBNull) gets no DEFAULT clause.
            string defValueCom = defValue == null || defValue is DBNull ? null : $" DEFAULT {defValue} ";

            // A null or negative length, including DataColumn's unset -1, emits nothing; 128
            // becomes "(128)", giving for example TEXT(128), and 0 becomes "(0)".
            string dataLenCom = maxLen != null && maxLen.Value >= 0 ? $"({maxLen.Value})" : null;

            // Empty text rather than null, so a nullable column adds no NULL keyword.
            string nullCom = allowNull ? string.Empty : "NOT NULL";

            string uniqueCom = unique ? "UNIQUE" : string.Empty;

            return BuildCreateColumnSql(
                propertyName,
                dataType,
                dataLenCom,
                uniqueCom,
                nullCom,
                defValueCom);
        }

        #endregion

        #region 私有方法

        protected static ConnectionStringSettings GetConnectionString( string connName, string configPath = null )
        {
            Configuration configuration = AppConfigReader.LoadConfiguration(configPath);
            // Looks the name up among the connection strings of the loaded configuration; a
            // missing entry raises FileNotFoundException with connName as the file name.
            ConnectionStringSettings connString = configuration.ConnectionStrings.ConnectionStrings[ connName ];
            if ( connString == null )
            {
                throw new FileNotFoundException(Resources.DbHelper_GetConnectionString_ConnectionConfigureDoesNotExist, connName);
            }
            return connString;
        }

        private string[] BuilderUpdateColumnNames( IDictionary<string, object> values, string attachFlag = "" )
        {
            string[] columns = new string[values.Count];
            values.Keys.CopyTo(columns, 0);
            string[] usingColumns =
                Array.ConvertAll(columns, name => $"{FormatColumnName( name )} = @{name}{attachFlag}");
            return usingColumns;
        }

        private DataTable GetColumnSchemaDataTable( DbConnection connection )
        {
            bool needClose = NeedOpenConnection(connection);
            if ( needClose )
            {
                connection.Open();
            }

            try
            {
                // No restrictions are passed, so the result covers the columns of every table the
                // provider reports.
                return connection.GetSchema("Columns");
            }
            finally 
            {
                if (needClose)
                {
                    connection.Close();
                }
                
            }
        }

        #endregion
    }

    /// <summary>
    /// <see cref="IDbTool " /> 类的默认实现，针对固定的连接类、命令类
    /// </summary>
    /// <typeparam name="TConnection"></typeparam>
    /// <typeparam name="TCommand"></typeparam>
    public abstract class DbTool<TConnection, TCommand, TTransaction>
        : DbHelper, IDbTool
        
        where TConnection : DbConnection
        where TCommand : DbCommand
        where TTransaction : DbTransaction
    {
        /// <summary>
        /// Subclasses create the database file at dbPath; overWrite says whether an existing file
        /// may be replaced.
        /// </summary>
        public abstract void CreateDbFile( string dbPath, bool overWrite = false );
        /// <summary>
        /// Hides DbHelper's version and is reached only through a reference typed as DbTool. It
        /// builds the connection with CreateConnection, not DbProviderFactories, so no factory
        /// registration is needed.
        /// </summary>
        public new TConnection CreateConnectionFromConfig( string connName, string configPath = null )
        {
            // Reads the entry from configPath, or from the application's own configuration when it
            // is null; an unknown connName raises FileNotFoundException.
            ConnectionStringSettings connString = GetConnectionString(connName, configPath);
            return CreateConnection(connString.ConnectionString);
        }
        public virtual TConnection CreateConnection( string connectionString )
        {
            // The generic constraints do not require new(), so a TConnection without a public
            // parameterless constructor fails only at run time, with MissingMethodException.
            TConnection conn = Activator.CreateInstance<TConnection>();
            conn.ConnectionString = connectionString;
            
            return conn;
        }

        /// <summary>
        /// Calls RunSqlCommand directly, so unlike DbHelper.ExecuteScalar it does not invoke
        /// ExecuteSqlCallback.
        /// </summary>
        public object ExecuteScalar( TConnection connection, string commandSql, TTransaction transaction = default )
        {
            return RunSqlCommand(connection, command =>
            {
                command.CommandText = commandSql;
                return command.ExecuteScalar();
            } ,
                transaction);
        }
        /// <summary>
        /// Takes one argument, so the two-argument call in CreateConnectionFromConfig still binds
        /// to DbHelper's static configuration lookup.
        /// </summary>
        public abstract string GetConnectionString( string dbPath );

        public T RunSqlCommand<T>( TConnection connection, RunSqlCommandHandle<T> handle,
            TTransaction transaction = default )
        {
            if ( handle == null )
            {
                throw new ArgumentNullException("handle");
            }
            // Adapts the typed handler to the base delegate so the shared open, close and dispose
            // handling is reused.
            return RunSqlCommand((DbConnection)connection,
                new DbHelper.RunSqlCommandHandle<T>(command =>
                {
                    // Holds only when the connection's CreateCommand returns a TCommand; otherwise
                    // the cast throws InvalidCastException before handle runs.
                    TCommand tCommand = (TCommand)command;

                    return handle(tCommand);
                }),
                transaction);
        }

        #region 委托

        /// <summary>
        /// 执行具体执行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public new delegate T RunSqlCommandHandle<out T>( TCommand command );

        #endregion
    }
}
