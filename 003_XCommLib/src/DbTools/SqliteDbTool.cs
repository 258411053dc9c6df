using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dapper;
using System.Data.Common;
using System.IO;
using System.Data.SQLite;
using System.Collections.Generic;
using X.CommLib.Office;
namespace X.CommLib.DbTools
{
    /// <summary>
    /// Sqlite数据库访问
    /// </summary>
    public class SqliteDbTool : DbTool<SQLiteConnection, SQLiteCommand, SQLiteTransaction>
    {
        /// <summary>
        /// 更改数据库连接密码
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="pass"></param>
        /// <param name="oldPass"></param>
        public void ChangePass(string dbPath, string pass,string oldPass = null)
        {
            // autoCreate is false, so a missing file is not created here. The old password opens
            // the database and the inner overload sets the new one.
            using (var conn = CreateConnection(dbPath, oldPass, false))
            {
                ChangePass(conn, pass);
            }
        }
        /// <summary>
        /// 修改字段名
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="tableName"></param>
        /// <param name="columnsName"></param>
        /// <returns></returns>
        public int ChangeColumnName(SQLiteConnection connection, string tableName, params KeyValuePair<string, string>[] columnsName)
        {
            // doc page https://www.sqlite.org/pragma.html#pragma_writable_schema
            if (columnsName.Length == 0)
                return 0;
            // Builds one script: writable_schema is turned on so sqlite_master can be updated,
            // each pair adds one UPDATE that rewrites the table's stored CREATE statement, then
            // writable_schema is turned off again.
            var sb = new StringBuilder();
            sb.AppendLine("PRAGMA writable_schema=1;");
            foreach (var item in columnsName)
            {
               // REPLACE swaps the quoted column name as this tool writes it ([name], and "name" in
               // the primary key), so a longer name that contains it is kept; pairs apply in
               // order: renaming a→b then b→c leaves c. The name match ignores case.
               var sql = string.Format("UPDATE sqlite_master SET SQL=REPLACE(REPLACE(SQL, '{0}', '{1}'), '{2}', '{3}') WHERE name='{4}' COLLATE NOCASE ;", QuoteLiteral(FormatColumnName(item.Key)), QuoteLiteral(FormatColumnName(item.Value)), QuoteLiteral(FormatPrimaryKeyName(item.Key)), QuoteLiteral(FormatPrimaryKeyName(item.Value)), QuoteLiteral(tableName));
               sb.AppendLine(sql);
            }
            sb.AppendLine("PRAGMA writable_schema=0;");
 
            // The whole script runs in one transaction, so a failing statement rolls back every
            // schema edit already made before the exception is rethrown.
            using(var transaction = connection.BeginTransaction())
            {
                try
                {
                    var r = connection.Execute(sb.ToString(), transaction: transaction);
                    transaction.Commit();
                    return r;
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }

            }
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a '...' SQL literal; for example, it's
        /// becomes it''s. Null stays null.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 更改数据库连接密码
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="pass"></param>
        public void ChangePass(SQLiteConnection connection,string pass)
        {
            // Opens the connection, and later closes it, only when the base class's
            // NeedOpenConnection says so, which leaves a caller's own connection state as it was.
            var needOpen = this.NeedOpenConnection(connection);
            if(needOpen)
                connection.Open();
            try
            {
                connection.ChangePassword(pass);
            }
            finally
            {
                if (needOpen)
                    connection.Close();
            }
        }


        /// <summary>
        /// 创建Sqlite连接
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="pass"></param>
        /// <param name="autoCreate"></param>
        /// <returns></returns>
        public SQLiteConnection CreateConnection(string dbPath,string pass,bool autoCreate = true)
        {
            // With autoCreate, a missing file is created first, with the password set if one is
            // given. The connection is returned unopened, and the caller owns and disposes it.
            if (autoCreate && !File.Exists(dbPath))
            {
                //数据库不存在时创建
                CreateDbFile(dbPath, pass);
            }
            var connetionStr = this.GetConnectionString(dbPath, pass);
            return new SQLiteConnection(connetionStr);
        }
        /// <summary>
        /// 创建内存数据库
        /// </summary>
        /// <param name="pass"></param>
        /// <returns></returns>
        public SQLiteConnection CreateMemoryConnection(string pass)
        {
            // ":memory:" makes SQLite keep the database in memory for this connection alone, so
            // its data is gone once the connection closes.
            var connetionStr = this.GetConnectionString(":memory:", pass);
            return new SQLiteConnection(connetionStr);
        }
        /// <summary>
        /// 创建数据库文件
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="pass"></param>
        /// <param name="overWrite"></param>
        /// <exception cref="T:System.IO.FileLoadException">文件已存在</exception>

        public void CreateDbFile(string dbPath,string pass,bool overWrite =false)
        {
          
            // An existing file is deleted when overWrite is set. Otherwise a FileLoadException is
            // thrown before anything is touched.
            if (File.Exists(dbPath))
            {
                if (overWrite)
                {
                    File.Delete(dbPath);
                }
                else
                {
                    throw new FileLoadException(Properties.Resources.SqliteDbTool_CreateDbFile_DatabaseAlreadyExists, dbPath);
                }
                
            }
            // Missing parent folders are created. A bare file name gives an empty directory, so no
            // folder is made and the file lands in the working directory.
            var dir = Path.GetDirectoryName(dbPath);
            if(!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            SQLiteConnection.CreateFile(dbPath);
            // With no password the file stays as created. Otherwise it is opened with an empty
            // password, and ChangePass sets the new one on that open connection.
            if(string.IsNullOrEmpty(pass))
                return;
            //设置密码
            using(var conn = this.CreateConnection(dbPath, string.Empty, autoCreate: false))
            {
                conn.Open();
                this.ChangePass(conn, pass);
            }
        }
        /// <summary>
        /// 创建数据库文件
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="overWrite"></param>
        /// <exception cref="T:System.IO.FileLoadException">文件已存在</exception>
        public override void CreateDbFile(string dbPath, bool overWrite = false)
        {
            // Passes null as the password, so the file is created without one.
            CreateDbFile(dbPath, null, overWrite);
        }
        /// <summary>
        /// 转义字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string EscapeString(string str)
        {
            // Order matters: "/" is doubled first, so the slashes added before later characters
            // are not doubled again. Single quotes are doubled rather than prefixed with "/". For
            // example, a_b%'c becomes a/_b/%''c.
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("/", "//"),
                new KeyValuePair<string, string>("'", "''"),
                new KeyValuePair<string, string>("[", "/["),
                new KeyValuePair<string, string>("]", "/]"),
                new KeyValuePair<string, string>("%", "/%"),
                new KeyValuePair<string, string>("&","/&"),
                new KeyValuePair<string, string>("_", "/_"),
                new KeyValuePair<string, string>("(", "/("),
                new KeyValuePair<string, string>(")", "/)")
            };

            var sb = new StringBuilder(str);
            foreach (KeyValuePair<string, string> item in list)
            {
                sb.Replace(item.Key, item.Value);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>

        public override string GetConnectionString(string dbPath)
        {
            // Passes an empty password, so the built string has no Password entry.
            return this.GetConnectionString(dbPath,string.Empty);
        }
        public string GetConnectionString(string dbPath,string pass)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder
            {
                DataSource = dbPath,
               
                
            };
            // Password is added only when it is non-empty. Dates are written and read as ISO8601
            // text.
            if(!string.IsNullOrEmpty(pass))
                builder.Password = pass;
            builder.DateTimeFormat = SQLiteDateFormats.ISO8601;
            return builder.ToString();
        }

        public override long GetLastInsertRowId(DbConnection connection, DbTransaction transaction = null)
        {
            // last_insert_rowid() reports the last row inserted on this same connection, so the
            // caller must pass the connection that did the insert. The scalar is converted to
            // long.
            var r = ExecuteScalar(connection, 
                "select last_insert_rowid(); ", transaction);
            return Convert.ToInt64(r);
        }


        protected override string FormatPrimaryKeyName(string keyName)
        {
            // Wraps the key name in double quotes, so Id becomes "Id". ChangeColumnName also
            // searches for this form.
            return string.Format("\"{0}\"", keyName);
        }
        protected override string GenerateCreateColumnSql(string propertyName, string dataType,  bool allowNull, bool unique = false, int? maxLen = null, object defValue = null)
        {
            string defValueStr = null;
            // A null or DBNull default leaves defValueStr null, so no default is passed on to the
            // base.
            if(defValue != null && !(defValue is DBNull))
            {
                // A bool default is written as 1 or 0, the way SQLite holds the column's bools; other
                // defaults are written inside double quotes.
                defValueStr = defValue is bool ? ((bool)defValue ? "1" : "0") : string.Format("\"{0}\"", defValue);
            }

            //sqlite的datetime特殊处理
            if (string.Compare(dataType, "DATETIME", StringComparison.OrdinalIgnoreCase) == 0
                && defValueStr != null)
            {
                // Any non-null default on a DATETIME column, whatever its value, becomes the local
                // time at insert.
                defValueStr = "(datetime('now','localtime'))";
            }
            return base.GenerateCreateColumnSql(propertyName, dataType, allowNull, unique, maxLen, defValueStr);
        }
        protected override string BuildCreateColumnSql(string propertyName, string dataType, string dataLen, string isUnique, string isNull, string defValue)
        {
            var normal = string.Empty;

            // Columns whose type matches TEXT through Same get COLLATE NOCASE, so comparisons on
            // them ignore ASCII case.
            if (dataType.Same("TEXT", true))
                normal = "COLLATE NOCASE"; // 忽略大小写

            // Parts are joined with single spaces, and empty parts only leave extra spaces that
            // SQL ignores. dataLen follows the type with no space between them.
            return string.Format(
              "{0} {1}{2} {3} {4} {5} {6} ",
              FormatColumnName(propertyName),
              dataType,
              dataLen,
              normal,
              isUnique,
              isNull,
              defValue
              );
        }
        /// <summary>
        /// 转义
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Escape(string data)
        {
            // Only doubles single quotes, like QuoteLiteral, but a null argument throws here
            // because Replace is called on it.
            data = data.Replace("'", "''"); //如果值中已经包含了单引号   
            return data;
        }
        /// <summary>
        /// 连接另个数据库
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="database"></param>
        /// <param name="alias"></param>
        /// <exception cref="System.InvalidOperationException">
        /// 1.数据库已连接时
        /// 2.连接出错
        /// </exception>

        public void AttachDatabase(DbConnection connection, string database, string alias)
        {
            // Refuses an alias already listed, then attaches and reads the list again to confirm
            // the alias appeared. Both failures raise InvalidOperationException.
            var db = FindDatabaseByAlias(connection, alias);
            if (db != null)
                throw new InvalidOperationException(string.Format("已存在相同名'{0}'的附加数据库文件：{1}", alias,database));

            // ATTACH creates the file when it does not exist, which the test relies on after
            // deleting it.
            var sql = string.Format("attach '{0}' as '{1}';", QuoteLiteral(database), QuoteLiteral(alias));
            this.ExecuteNonQuery(connection, sql);
            db = this.FindDatabaseByAlias(connection, alias);
            if (db == null)
                throw new InvalidOperationException(string.Format("附加数据库'{0}'失败，文件：{1}", alias, database));
        }
        /// <summary>
        /// 通过Alias查找数据库
        /// 'main' 'temp'是默认有的数据，表示主数据库和临时表
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="alias"></param>
        /// <returns></returns>
        public DatabaseInfo FindDatabaseByAlias(DbConnection connection, string alias="main")
        {
            var dbs = this.GetAttachDatabases (connection);
            // The match is exact and case-sensitive. SingleOrDefault returns null when no row
            // matches and throws if more than one does.
            return dbs.SingleOrDefault(dbInfo => dbInfo.Name == alias);
        }
        /// <summary>
        /// 获取已附加的数据库
        /// </summary>
        /// 
        public DatabaseInfo[] GetAttachDatabases(DbConnection connection)
        {
            var dbList = connection.Query<DatabaseInfo>("PRAGMA database_list;");
            //  返回结果
            //sqlite>seq|name    |file
            //0|main    |数据库文件路径
            //1|temp    |
            return dbList.ToArray();
        }

        /// <summary>
        /// 拆卸附加数据库
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="alias"></param>
        public void DetachDatabase(DbConnection connection, string alias)
        {
            // Throws when the alias is not attached. The detach is not checked afterwards.
            var db = this.FindDatabaseByAlias(connection, alias);
            if (db == null)
                throw new InvalidOperationException(string.Format("未找到数据库'{0}'", alias));

            var sql = string.Format("detach '{0}';", QuoteLiteral(alias));
            this.ExecuteNonQuery(connection, sql);
        }



        public class DatabaseInfo
        {
            public int Seq { get; set; }
            public string Name { get; set; }
            public string File { get; set; }
           

            public override string ToString()
            {
               var str =  string.Format("{0}.{1}:{2}", Seq, Name, File);
               Debug.Assert(str != null);
               return str;
            }
        }


        /// <summary>
        /// 测试
        /// </summary>
        internal static void Test()
        {
            // Manual check that writes files to the desktop. It opens a test database without a
            // password, creating it if needed, attaches a fresh second database, lists the
            // attachments, runs DbHelper.TestDbtools with a copy step, then detaches.
            var watcher = new Miscellaneous.StopWatcher("数据库测试");

            var deskTopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var filePath = Path.Combine(deskTopPath, "测试.db3");
            var attachFilePath = Path.Combine(deskTopPath, "附加数据库.db");
            // Deleting the attach file first lets ATTACH create it empty, so the copy step does
            // not find a table already there.
            if (File.Exists(attachFilePath)) File.Delete(attachFilePath);
            SqliteDbTool dbtools = new SqliteDbTool();
            watcher.Start("启动");
            using (var conn = dbtools.CreateConnection(filePath, pass: null))
            {
                conn.Open();
                watcher.Recode("打开链接");

                var attachTable = "attachDb";
                dbtools.AttachDatabase(conn, attachFilePath, attachTable);
                var dbList = dbtools.GetAttachDatabases(conn);
                Console.WriteLine("当前附加数据库");
                Array.ForEach(dbList, Console.WriteLine);

                Action<DbConnection, string> sync = (dbConn, tableName) =>
                    {
                        // Creates the table in the attached schema from all rows of the same-named
                        // main table, then prints the row count.
                        var sql = string.Format("create table {0}.{1} as select * from {2};", attachTable,tableName, tableName);
                        var n = dbtools.ExecuteNonQuery(dbConn, sql);
                        Console.WriteLine(string.Format("复制数据 {0}条到其它数据库",n));

                    };
                DbHelper.TestDbtools(dbtools,conn,"postList", sync );

                // Detaches while the connection is still open, before the using block disposes it.
                dbtools.DetachDatabase(conn, attachTable);
                watcher.Recode("数据测试");
            }
            watcher.Recode("关闭链接");

            watcher.Stop("停止");
        }
    }
}
