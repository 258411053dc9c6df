/*
 * Writes rows from the library's data reader into a new Access database file as one table through
 * OLE DB, and serves as the base that SqlExcelOutputer reuses. OutputFile picks the provider, lets
 * CreateOutputFile make the file, opens a connection from GetConnectionString, creates the table
 * with CreateTable, then rewinds the reader and inserts each row with WriteExcelData. The three
 * virtual members are the points a subclass changes. The provider is cached once it is non-empty.
 * Open does nothing, so after output only Close or Dispose matter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using X.CommLib.DataBase;
using X.CommLib.DbTools;

namespace X.CommLib.Office.Excel
{
    public class AccessOutputer : IOutputer
    {
        #region 测试
        /// <summary>
        /// Manual check: writes 100 generated rows of 7 columns to a time-stamped file on the
        /// desktop, in the Open, OutputFile, Close order.
        /// </summary>
        void Test()
        {
            string fileName = string.Format("测试数据 {0}{1}", DateTime.Now.ToString("HH-mm-ss"), DefaultExtension);
            string filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), fileName);
            using (var reader = new TestDataReader(7, 100))
            {
                using (var op = new AccessOutputer())
                {
                    op.Open();
                    op.OutputFile(reader, filePath, "BradeNiaTest");
                    op.Close();
                }
            }
        }
        #endregion

        #region 基本属性

        /// <summary>
        /// 默认的数据库操作引擎
        /// </summary>
        string _defaultProvider;
        /// <summary>
        /// 默认的数据库操作引擎
        /// </summary>
        private string DefaultProvider
        {
            get
            {
                // An empty result is not cached, so it is fetched again on the next read; an empty
                // provider then makes GetConnectionString throw.
                if (string.IsNullOrEmpty(_defaultProvider))
                {
                    _defaultProvider = OleDataBaseHelper.DefaultProvider;
                }
                return _defaultProvider;
            }
        }

        #endregion

        #region 基本实现


        public void Open()
        {

        }

        /// <summary>
        /// Close only runs Dispose.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        public virtual string DefaultExtension
        {
            get
            {
                // The extension follows the provider: an ACE provider gives .accdb, and any other
                // provider gives .mdb.
                if (!IsAceEnagine(DefaultProvider))
                {
                    return ".mdb";
                }
                return ".accdb";
            }
        }

        /// <summary>
        /// Makes the empty database file with the given provider before any connection is opened;
        /// SqlExcelOutputer overrides it to do nothing.
        /// </summary>
        protected virtual void CreateOutputFile(string filePath, string provider)
        {
            var dbTool = new OleDbTool();
            dbTool.CreateDbFile(filePath, true, provider);
        }

        public void OutputFile(IDataReader dataReader, string filePath, string sheetName)
        {


            // A null or empty sheet name becomes the table name "sheet".
            sheetName = string.IsNullOrEmpty(sheetName) ? "sheet" : sheetName;
            var provider = DefaultProvider;
            CreateOutputFile(filePath, provider);
            var connectionString = GetConnectionString(filePath, provider);
            using (var connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                var columns = CreateTable(connection, sheetName, dataReader);
                // CreateTable may read the reader's header, so the reader is rewound before rows
                // are read; each row is one insert, and keepDataType false turns every value into
                // a string.
                dataReader.Reset();
                while (dataReader.MoveNext())
                {
                    WriteExcelData(connection, sheetName, dataReader.Current, columns, false);
                }
                connection.Close();
            }

        }

        /// <summary>
        /// Has nothing of its own to free; it only forces a full collection and a finalizer pass,
        /// which can be slow if called often.
        /// </summary>
        public void Dispose()
        {
            GC.Collect(); // too release file handle.
            GC.WaitForPendingFinalizers(); // all of finalizers are done.
        }

        #endregion


        protected bool IsAceEnagine(string provider)
        {
            var dbTool = new OleDbTool();
            return dbTool.IsAccessAceEnagineProvider(provider);

        }

        /// <summary>
        /// Returns the column names that later serve as insert keys. A reader that is an
        /// ISqlDataReader supplies typed DataColumn headers, and SqliteDbCreater builds the table
        /// from them. Any other reader takes names from ColumnHead, or Column0 to ColumnN-1 when
        /// that is null or empty, and every column is created as a memo (long text) column.
        /// Example: ColumnLen 3 with no header gives CREATE TABLE [sheet] with [Column0], [Column1]
        /// and [Column2], all memo.
        /// </summary>
        string[] CreateTable(OleDbConnection connection, string tableName, IDataReader dataReader)
        {
            if (dataReader as ISqlDataReader != null)
            {
                ISqlDataReader sqlReader = dataReader as ISqlDataReader;
                var header = sqlReader.DataColumnHead;
                //Use Create method
                SqliteDbCreater.CreateTable(connection, tableName, header, null);
                return Array.ConvertAll(header, (DataColumn column) => column.ColumnName);
            }
            var headerData = dataReader.ColumnHead;
            string[] columnNames;
            if (headerData == null || headerData.Length == 0)
            {
                columnNames = GetDefaultColumnNames(dataReader.ColumnLen);
            }
            else
            {
                // Each header object is formatted as text, so a null entry becomes an empty name.
                columnNames = Array.ConvertAll(headerData, (head) => string.Format("{0}", head));
            }
            var nameDefine = Array.ConvertAll(columnNames, (name) => string.Format(" [{0}] memo ", name));
            var command = connection.CreateCommand();
            command.CommandText = string.Format("CREATE TABLE [{0}] ( {1} );", tableName, string.Join(", ", nameDefine));
            command.ExecuteNonQuery();
            return columnNames;
        }

        /// <summary>
        /// Builds zero-based names, so 3 gives Column0, Column1 and Column2, and 0 gives an empty
        /// array.
        /// </summary>
        string[] GetDefaultColumnNames(int columnLen)
        {
            string[] columns = new string[columnLen];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = string.Format("Column{0}", i);
            }
            return columns;
        }

        /// <summary>
        /// Inserts one row by mapping each column name to the value at the same index and passing
        /// that map to OleDbTool.InsertTableData. A row whose length differs from the column count
        /// throws before anything is written. With keepDataType false each value is formatted with
        /// {0}, so null becomes an empty string and numbers become text. Two columns with the same
        /// name make Dictionary.Add throw.
        /// </summary>
        void WriteExcelData(OleDbConnection connection, string tableName, object[] currentRowData, string[] columns, bool keepDataType = false)
        {
            if (currentRowData.Length != columns.Length)
            {
                throw new ApplicationException("输出的标题数据与数据数量不一致");
            }
            var convertData = keepDataType ? currentRowData : Array.ConvertAll<object, string>(currentRowData, data => string.Format("{0}", data));
            {
                var columnLen = columns.Length;
                IDictionary<string, object> datas = new Dictionary<string, object>();
                for (int i = 0; i < columnLen; i++)
                {
                    var column = columns[i];
                    var data = convertData[i];
                    datas.Add(column, data);
                }
                var dbTool = new OleDbTool();
                dbTool.InsertTableData(connection, tableName, datas, null);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty provider; otherwise the builder sets
        /// only Provider and Data Source.
        /// </summary>
        protected virtual string GetConnectionString(string filePath, string provider)
        {
            if (string.IsNullOrEmpty(provider))
            {
                throw new ArgumentNullException("provider", "没有指定数据库操作引擎");
            }
            var connectBuilder = new OleDbConnectionStringBuilder
            {
                DataSource = filePath,
                Provider = provider,
            };
            return connectBuilder.ToString();
        }


    }
}
