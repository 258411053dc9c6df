/*
 * Stores search-engine rank results in one SQLite table through the SqliteDataManager base class.
 * InitDataBase supplies the schema: it creates or updates the table and adds three non-unique
 * indexes over engineId and keyword. Writes go from AddRankInfos to AddRankInfosCore, which maps
 * each RankData to a parameter row and lets Dapper insert the rows inside ExecuteConnection. Reads
 * run through QueryConnection or through a connection the caller passes in. CreateRankStore builds
 * a store and loads it from a file path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using Dapper;
using DevExpress.XtraPrinting.Native;
using RankTracker.Core.Engine;
using X.CommLib.DbTools;

namespace RankTracker.Ui.Datas
{
    public class RankStore : SqliteDataManager
    {
        private const string TableName = "rankHistory";

        public RankStore() : base(true)
        {
        }

        /// <summary>
        /// Supplies the schema step to the base class by passing the fixed table name to the static
        /// overload, inside the connection and transaction it is given.
        /// </summary>
        protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            InitDataBase(TableName, connection, transaction);
        }

        /// <summary>
        /// Dapper runs the INSERT once for each element of rankInfos and returns the sum of
        /// affected rows. Only the table name is formatted into the SQL; every value is bound as a
        /// parameter.
        /// </summary>
        private static int AddRankInfos(IEnumerable rankInfos, String tableName, IDbConnection connection, IDbTransaction transaction)
        {
            var dbTool = new SqliteDbTool();
            var sql = String.Format(@"
                      INSERT INTO {0} 
                        ( engineId, engineName, keyword , rank , host, url, title, date ) 
                      VALUES 
                        ( @engineId, @engineName, @keyword , @rank , @host, @url, @title, @date );", dbTool.FormatColumnName(tableName));

            return connection.Execute(sql, rankInfos, transaction);
        }

        private static void InitDataBase(String tableName, DbConnection connection, DbTransaction transaction)
        {
            var dbTool = new SqliteDbTool();
            var columns = new[]
                {
                    dbTool.CreateDataColumn("engineId", typeof (String)),
                    dbTool.CreateDataColumn("engineName", typeof (String)), 
                    dbTool.CreateDataColumn("keyword", typeof (String)), 
                    dbTool.CreateDataColumn("rank", typeof (Int32)), 
                    dbTool.CreateDataColumn("host", typeof (String)), 
                    dbTool.CreateDataColumn("url", typeof (String)), 
                    dbTool.CreateDataColumn("title", typeof (String)), 
                    dbTool.CreateDataColumn("date", typeof (DateTime)) ,
                };
            dbTool.CreateOrUpdateTable(connection, tableName, columns, new string[0], transaction);
            // Index names start with the table name, for example "rankHistoryenginekeywordindex".
            // This composite index covers the engineId-plus-keyword filters in GetRankCount and
            // GetUnfinishedKeywords.
            dbTool.CreateIndex(connection, String.Format("{0}enginekeywordindex", tableName), tableName, new[] { "engineId", "keyword" }, false, transaction);
            dbTool.CreateIndex(connection, String.Format("{0}engineIndex", tableName), tableName, new[] { "engineId" }, false, transaction);
            dbTool.CreateIndex(connection, String.Format("{0}keywordindex", tableName), tableName, new[] { "keyword" }, false, transaction);
        }

        public int AddRankInfos(RankData[] rankInfos)
        {
            return AddRankInfosCore(rankInfos, TableName);
        }

        /// <summary>
        /// 添加排名信息到一个事务. 
        /// </summary>
        /// <param name="rankInfos"></param>
        /// <param name="tableName">表名</param>
        /// <returns>插入的条数</returns>
        private int AddRankInfosCore(RankData[] rankInfos, String tableName)
        {
            // An empty array returns before any connection is opened. A null array throws here.
            if (rankInfos.Length == 0)
            {
                //如果序列为空, 那么直接返回.  
                return 0;
            }

            // The lambda receives the connection and transaction that ExecuteConnection provides,
            // so all rows of one call are inserted through that single pair.
            Func<SQLiteConnection, SQLiteTransaction, int> func = (connection, transaction) =>
                {
                    // The SQLite provider binds parameter names case-sensitively, so the rows go in
                    // under the names the SQL uses.
                    var rows = rankInfos.Select(r => new { engineId = r.EngineId, engineName = r.EngineName, keyword = r.Keyword, rank = r.Rank, host = r.Host, url = r.Url, title = r.Title, date = r.Date }).ToArray();
                    return AddRankInfos(rows, tableName, connection, transaction);
                };

            // Returns the inserted row count; for example, three RankData items give 3.
            return ExecuteConnection(func);
        }

        public void Clear()
        {
            CleanTables(TableName);
        }

        internal static RankStore CreateRankStore(String filePath)
        {
            var rankStore = new RankStore();
            rankStore.Load(filePath, null);
            return rankStore;
        }

        public long GetRankCount(String engineId, String keyword, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            var dbTool = new SqliteDbTool();
            // The count aggregate always yields one row, so "limit 1" does not change the result,
            // which is the number of rows for this engine and keyword. This method uses the
            // caller's connection and transaction, so it can run inside another operation.
            var sql = String.Format("select count(rowid) from {0} where engineId = @engineId and keyword = @keyword limit 1;", dbTool.FormatColumnName(RankStore.TableName));
            return connection.Query<Int64>(sql, new {engineId,keyword}, transaction).SingleOrDefault();
        }

        public Boolean HasData()
        {
            Func<SQLiteConnection, SQLiteTransaction, Boolean> func = (connection, transaction) =>
                {
                    // Yields a single row holding 1 when the table has any row. With an empty
                    // table no row comes back, SingleOrDefault gives 0, and the method returns
                    // false.
                    var dbTool = new SqliteDbTool(); var sql = String.Format("select 1 as count from {0} limit 1;", dbTool.FormatColumnName(TableName));
                    var sum = connection.Query<long>(sql, transaction: transaction).SingleOrDefault();

                    return sum > 0;
                };
            return QueryConnection(func);
        }
        /// <summary>
        /// 获取未处理的关键词
        /// </summary>
        /// <param name="engineId"></param>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public string[] GetUnfinishedKeywords(string engineId, string[] keywords)
        {
            // The set ignores case and merges duplicate keywords, and a null array throws here.
            // The query keeps stored keywords for this engine that are among the requested ones
            // (Dapper expands "IN @keywords" into one parameter per item), and each one found is
            // removed from the set. For example, if the request is "a","b","c" and only "a" is
            // stored, the result is "b" and "c", in no guaranteed order.
            var wordHashset = new HashSet<string>(keywords, StringComparer.OrdinalIgnoreCase);
            Func<SQLiteConnection, SQLiteTransaction, string[]> func = (connection, transaction) =>
            {
                connection.Query<string>("SELECT keyword FROM ( SELECT keyword FROM rankHistory WHERE engineId = @engineId GROUP BY engineId, keyword ) WHERE keyword IN @keywords", new { engineId, keywords }, transaction).ForEach((word) =>
                {
                    wordHashset.Remove(word);

                });

                return wordHashset.ToArray();
            };
            return QueryConnection(func);
        }
    }
}
