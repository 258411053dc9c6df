/*
 * Adapts the generic DbTool to MySQL. Connections are built from server, database, account,
 * password, charset and an optional port. Column types map to MySQL type names, names are quoted
 * with backticks, and CREATE TABLE gets ENGINE and DEFAULT CHARSET clauses. Boolean columns are
 * turned into byte columns when created, so they end up as tinyint. Before column SQL is
 * generated, every auto-increment column must be among the primary keys. The file-based
 * operations, CreateDbFile and GetConnectionString(dbPath), throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Data;
using X.CommLib.Miscellaneous;
using X.CommLib.Properties;

namespace X.CommLib.DbTools
{
    /// <summary>
    /// Mysql 操作帮助类
    /// </summary>
    public class MysqlDbTool : DbTool<MySqlConnection, MySqlCommand, MySqlTransaction>
    {
        #region  重载基方法
        public override DataColumn CreateUniqueDataColumn(string columnName, Type columnType, bool autoIncrement = false)
        {
            // Unique string columns default to a maximum length of 255, which keeps them under the
            // varchar limit in GetSqlDataTypeString; other types take no length.
            return CreateUniqueDataColumn(columnName, columnType, columnType == typeof(string) ? 255 : -1, autoIncrement);
        }

        public DataColumn CreateUniqueDataColumn(string columnName, Type columnType, int maxLength, bool autoIncrement = false)
        {
            // The default value and nullability are left unset (null) while unique is forced to
            // true; a maxLength of -1 means no length limit.
            return CreateDataColumn(columnName, columnType, null, null, maxLength, true, autoIncrement);
        }


        public MySqlConnection CreateConnection(string server, string database,
            string account = "root", string pass = "", string charset = "utf8", uint? port = null)
        {
            var builder = CreateConnectionStringBuilde(server, database, account, pass, charset, port);
            // Passing true keeps the password in the generated string so the opened connection can
            // log in.
            string connectionString = builder.GetConnectionString(true);
            return CreateConnection(connectionString);
        }

        public MySqlConnectionStringBuilder CreateConnectionStringBuilde(string server, string database,
            string account = "root", string pass = "", string charset = "utf8", uint? port = null)
        {
            var builder = new MySqlConnectionStringBuilder()
            {
                Server = server,
                Database = database,
                UserID = account,
                Password = pass,
                CharacterSet = charset
            };
            // Without a port, the builder keeps its own default port.
            if (port.HasValue)
                builder.Port = port.Value;
            return builder;
        }

        public override DataColumn CreateDataColumn(string columnName, Type columnType, object defaultValue = null, bool? allowDbNull = null, int? maxLenght = null, bool unique = false, bool autoIncrement = false)
        {
            //  MySql.Net 5.0 bool会导致创建表异常
            //java.sql.SQLException: You have an error in your SQL syntax;
            //check the manual that corresponds to your MySQL server version for the right syntax to use near 'InStock BIT(1),CreateTime DATETIME) ENGINE=MyISAM DEFAULT CHARSE' at line 4
            //sql:create TABLE product(productid INT NOT NULL auto_increment primary key,productname VARCHAR(40) NOT NULL default '小花' ,Description VARCHAR(200),
            // UnitPrice Float,InStock BIT(1),CreateTime DATETIME) ENGINE=MyISAM DEFAULT CHARSET=utf8;
            if (columnType == typeof(bool))
            {
                // Example: a bool column with default true becomes a byte column with default 1,
                // which GetSqlDataTypeString then maps to tinyint.
                columnType = typeof(byte);
                if (defaultValue is bool)
                {
                    defaultValue = ((bool)defaultValue) ? 1 : 0;
                }
            }
            return base.CreateDataColumn(columnName, columnType, defaultValue, allowDbNull, maxLenght, unique, autoIncrement);
        }

        public override void CreateDbFile(string dbPath, bool overWrite = false)
        {
            throw new NotImplementedException(Resources.MysqlDbTool_CreateDbFile_DoesNotSupportThisOperation);
        }

        public override bool CreateTable(DbConnection connection, string tableName, DataColumn[] columns, string[] primaryKeyNames, string attachContent = "", DbTransaction transaction = null)
        {
            // Any attachContent passed here is ignored; tables created through this overload
            // always get the MyISAM engine and utf8 charset.
            return CreateTable(connection, tableName, columns, primaryKeyNames, "MyISAM", "utf8", transaction);
        }

        public bool CreateTable(DbConnection connection, string tableName, DataColumn[] columns, string[] primaryKeyNames, string engine, string charset, DbTransaction transaction = null)
        {
            // Example: "MyISAM" and "utf8" give "ENGINE=MyISAM DEFAULT CHARSET=utf8". An empty
            // engine or charset leaves only the other clause, with a stray leading or trailing
            // space.
            string attachContent = string.Join(" ", new string[]
            {
                string.IsNullOrEmpty(engine)?string.Empty:string.Format("ENGINE={0}",engine),
                string.IsNullOrEmpty(charset)?string.Empty:string.Format("DEFAULT CHARSET={0}",charset)
            });
            return base.CreateTable(connection, tableName, columns, primaryKeyNames, attachContent, transaction);
        }

        public override string FormatColumnName(string columnName)
        {
            return string.Format("`{0}`", columnName);
        }

        public override string[] GenerateCreateColumnsSql(DataColumn[] columns, string[] primaryKeyNames = null)
        {
            var autoIncrementColumns = Array.FindAll(columns, column => column.AutoIncrement);
            // When the caller names no primary keys, the auto-increment columns themselves become
            // the keys, so the check below passes for them.
            if ((primaryKeyNames == null || primaryKeyNames.Length == 0))
            {
                primaryKeyNames = Array.ConvertAll(autoIncrementColumns, column => column.ColumnName);
            }
            foreach (var column in autoIncrementColumns)
            {
                // Key names are matched ignoring case. Example: an auto-increment column "Id" with
                // keys ["Name"] throws ApplicationException, while keys ["ID"] pass.
                int index = Array.FindIndex(primaryKeyNames, keyName => string.Compare(column.ColumnName, keyName, StringComparison.OrdinalIgnoreCase) == 0);
                if (index == -1)
                {
                    throw new ApplicationException(string.Format(Resources.MysqlDbTool_GenerateCreateColumnsSql_SetThePrimaryKey, column.ColumnName));
                }
            }

            return base.GenerateCreateColumnsSql(columns, primaryKeyNames);
        }


        public override string GetConnectionString(string dbPath)
        {
            throw new NotImplementedException(Resources.MysqlDbTool_CreateDbFile_DoesNotSupportThisOperation);
        }

        public override long GetLastInsertRowId(DbConnection connection, DbTransaction transaction = null)
        {
            // LAST_INSERT_ID is tracked per connection, so the connection passed here must be the
            // one that ran the insert.
            var retValue = ExecuteScalar(connection, "select LAST_INSERT_ID(); ");
            return Convert.ToInt64(retValue);
        }

        public override string GetSqlDataTypeString(DataColumn column)
        {
            var dataType = column.DataType;
            var maxLenth = column.MaxLength;

            var keyValues = new Dictionary<Type, string>
            {
                {typeof(int),"int"},
                {typeof(long),"bigint"},
                {typeof(short),"smallint"},
                {typeof(byte),"tinyint"},
                {typeof(bool),"tinyint"},
                {typeof(float),"float"},
                {typeof(double),"double"},
                {typeof(DateTime),"DATETIME"},
                {typeof(TimeSpan),"TIMESTAMP"},
                {typeof(string),"text"},
                {typeof(Byte[]),"BLOB"},
            };
            string sqlColumntype;
            // Strings with a MaxLength from 0 to 19999 become varchar. Any other string length,
            // including the DataColumn default of -1, falls through to the map and becomes text.
            // Example: 255 gives varchar, while -1 or 30000 gives text.
            if (dataType == typeof(string) && maxLenth < 20000 && maxLenth >= 0)
            {
                sqlColumntype = "varchar";
            }
            else if (!keyValues.TryGetValue(dataType, out sqlColumntype))
            {
                // Types absent from the map, such as decimal or Guid, are rejected here.
                throw new NotSupportedException(string.Format(Resources.MysqlDbTool_GetSqlDataTypeString_UnsupportedDataType, dataType));
            }
            return sqlColumntype;
        }
        #endregion


        protected override string GenerateCreateAutoIncrementColumnSql(DataColumn column)
        {
            var dataType = GetSqlDataTypeString(column);
            // The default value is left out for auto-increment columns, and AUTO_INCREMENT is
            // appended after the rest of the definition.
            var sqlString = GenerateCreateColumnSql(column.ColumnName, dataType, column.AllowDBNull, column.Unique, column.MaxLength,null);
            return string.Format("{0} AUTO_INCREMENT", sqlString);
        }

        protected override string GenerateCreateColumnSql(string propertyName, string dataType, bool allowNull, bool unique = false, int? maxLen = null, object defValue = null)
        {
            // Null or DBNull means no default. Other values are wrapped in single quotes after
            // backslashes and single quotes are doubled, so O'Neil becomes 'O''Neil'.
            var defValueString = (defValue == null || defValue is DBNull) ? null : string.Format("'{0}'", defValue.ToString().Replace("\\", "\\\\").Replace("'", "''"));
            if (string.Compare(dataType, "DATETIME", StringComparison.OrdinalIgnoreCase) == 0 && defValueString != null)
            {
                // Any default on a DATETIME column, whatever its value, is replaced by the
                // unquoted NOW() call.
                defValueString = "NOW()";
            }
            return base.GenerateCreateColumnSql(propertyName, dataType, allowNull, unique, maxLen, defValueString);
        }

        private static void Test()
        {
            string server = "192.168.1.108";
            string database = "wordstore";
            string account = "dbuser";
            string pass = "<password>";
            var dbTool = new MysqlDbTool();

            // Runs the shared DbHelper table routine against a live server using the fixed
            // settings above.
            using (var connection = dbTool.CreateConnection(server, database, account, pass))
            {
                DbHelper.TestDbtools(dbTool, connection, "testTable");
            }
        }
    }
}
