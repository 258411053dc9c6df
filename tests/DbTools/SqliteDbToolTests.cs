using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Dapper;
using X.CommLib.DbTools;
using Xunit;

namespace Tests.DbTools
{
    public class SqliteDbToolTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory and
        /// database.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SqliteDbToolTests-" + Guid.NewGuid().ToString("N"));
        private readonly SqliteDbTool _dbTool = new SqliteDbTool();

        private SQLiteConnection Open()
        {
            var connection = _dbTool.CreateConnection(Path.Combine(_dir, "test.db3"), null);
            connection.Open();
            return connection;
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, which would make the directory
            // delete fail.
            SQLiteConnection.ClearAllPools();
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        [Fact]
        public void CreateOrUpdateTable_CreatesTableThenAddsMissingColumns()
        {
            using (var connection = Open())
            {
                var columns = new[]
                {
                    _dbTool.CreateAutoincrementDataColumn("Id"),
                    _dbTool.CreateDataColumn("Name", typeof(string), "none", false, 64),
                    _dbTool.CreateDataColumn("Checked", typeof(bool), true),
                };
                _dbTool.CreateOrUpdateTable(connection, "Words", columns, null);
                _dbTool.InsertTableData(connection, "Words", new Dictionary<string, object> { { "Name", "a" } });

                // Rank is added with default 0, so the row inserted before it existed reads 0.
                var wider = columns.Concat(new[] { _dbTool.CreateDataColumn("Rank", typeof(int), 0, false) }).ToArray();
                _dbTool.CreateOrUpdateTable(connection, "Words", wider, null);
                _dbTool.InsertTableData(connection, "Words", new Dictionary<string, object> { { "Name", "b" }, { "Rank", 3 } });

                Assert.Equal(new[] { "Id", "Name", "Checked", "Rank" }, _dbTool.GetTableColumnInfos(connection, "Words").Select(c => c.Name));
                // "a:0:1" is row a with Rank's default 0 and Checked's default true, stored as 1.
                Assert.Equal(new[] { "a:0:1", "b:3:1" }, connection.Query<string>("select Name || ':' || Rank || ':' || Checked from Words order by Id"));
                // Two rows were inserted, so the last rowid is 2.
                Assert.Equal(2, _dbTool.GetLastInsertRowId(connection));
                Assert.Contains("Words", _dbTool.GetUserTableNames(connection));
                Assert.True(new DbHelper().CreateTable(connection, "Plain", new[] { new System.Data.DataColumn("Name", typeof(string)) }));
            }
        }

        [Fact]
        public void ExecuteScalar_ReturnsTheValueAndReportsTheStatementOnce()
        {
            using (var connection = Open())
            {
                var reported = new List<string>();
                // Every statement the tool reports goes to this callback.
                _dbTool.ExecuteSqlCallback = reported.Add;

                // SQLite returns integers as 64-bit, hence 42L.
                Assert.Equal(42L, _dbTool.ExecuteScalar(connection, "select 42;"));
                Assert.Equal(7, _dbTool.ExecuteScalar<int>("select 7;", connection));
                // Only "select 7;" is listed: the untyped ExecuteScalar overload reports nothing,
                // and the typed one reports its statement once.
                Assert.Equal(new[] { "select 7;" }, reported);
            }
        }

        [Fact]
        public void Escape_KeepsBackslashesAndQuotes()
        {
            using (var connection = Open())
            {
                // SQLite gives a backslash no special meaning, so Escape must leave backslashes
                // alone and double only the quote.
                var text = @"C:\Temp\it's";
                Assert.Equal(text, connection.ExecuteScalar<string>($"select '{_dbTool.Escape(text)}';"));
            }
        }

        [Fact]
        public void ChangeColumnName_RenamesOnlyThatColumn()
        {
            using (var connection = Open())
            {
                var columns = new[]
                {
                    _dbTool.CreateDataColumn("id", typeof(long)),
                    _dbTool.CreateDataColumn("userid", typeof(long)),
                };
                _dbTool.CreateTable(connection, "Users", columns, new[] { "id" });
                _dbTool.ChangeColumnName(connection, "Users", new KeyValuePair<string, string>("id", "uid"));
            }
            // A second connection reads the schema from the file, so the rename must have reached
            // the database, not just the first connection.
            using (var connection = Open())
            {
                Assert.Equal(new[] { "uid", "userid" }, _dbTool.GetTableColumnInfos(connection, "Users").Select(c => c.Name));
                // Inserting by the new name proves the rename took effect.
                _dbTool.InsertTableData(connection, "Users", new Dictionary<string, object> { { "uid", 1L }, { "userid", 2L } });
            }
        }

        [Fact]
        public void SqliteMemoryDataManager_KeepsTheTablesLoadMade()
        {
            var manager = new MemoryManager();
            // An in-memory database lives only as long as its connection, so the table Load made
            // must still exist for later calls.
            manager.Load();

            // Execute returns the rows changed: one.
            Assert.Equal(1, manager.AddWord("排名"));
            Assert.Equal(new[] { "排名" }, manager.Words());
        }

        private class MemoryManager : SqliteMemoryDataManager
        {
            public MemoryManager() : base(null)
            {
            }

            protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction)
            {
                connection.Execute("create table Words (Word text);", transaction: transaction);
            }

            public int AddWord(string word)
            {
                return ExecuteConnection((c, t) => c.Execute("insert into Words values (@word);", new { word }, t));
            }

            public string[] Words()
            {
                return QueryConnection((c, t) => c.Query<string>("select Word from Words;", transaction: t).ToArray());
            }
        }
    }
}
