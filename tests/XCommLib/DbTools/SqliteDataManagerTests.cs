using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Dapper;
using X.CommLib.DbTools;
using Xunit;

namespace Tests.XCommLib.DbTools
{
    public class SqliteDataManagerTests
    {
        /// <summary>
        /// Columns are set per instance, so two instances on one file act as an older and a newer
        /// schema.
        /// </summary>
        private class RankData : SqliteDataManager
        {
            private readonly string[] _columns;

            public RankData(params string[] columns) : base(false)
            {
                _columns = columns;
            }

            protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction)
            {
                var dbtool = new SqliteDbTool();
                var columns = _columns.Select(name => dbtool.CreateDataColumn(name, typeof(string))).ToArray();
                // On first load this creates the table. On a later load it adds columns the table
                // lacks.
                dbtool.CreateOrUpdateTable(connection, "ranks", columns, new[] {"keyword"}, transaction);
            }

            /// <summary>
            /// The connection and transaction come from the base class.
            /// </summary>
            public void Add(string keyword, string rank) => ExecuteConnection((connection, transaction) =>
                connection.Execute("insert into ranks (keyword, rank) values (@keyword, @rank)", new {keyword, rank}, transaction));

            public List<string> Columns() => QueryConnection((connection, transaction) =>
                new SqliteDbTool().GetTableColumnInfos(connection, "ranks").Select(column => column.Name).ToList());

            public string Rank(string keyword) => QueryConnection((connection, transaction) =>
                connection.QuerySingle<string>("select rank from ranks where keyword = @keyword", new {keyword}, transaction));
        }

        [Fact]
        public void LoadCreatesTheTableAndALaterLoadWidensItKeepingRows()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("ranks.db3");
                var first = new RankData("keyword", "rank");
                first.Load(path);
                first.Add("seo", "3");
                Assert.Equal(new[] {"keyword", "rank"}, first.Columns());

                var wider = new RankData("keyword", "rank", "engine");
                // Loading the wider schema on the same file must append "engine" after the
                // existing columns and keep the row written before.
                wider.Load(path);
                Assert.Equal(new[] {"keyword", "rank", "engine"}, wider.Columns());
                Assert.Equal("3", wider.Rank("seo"));
            }
        }
    }
}
