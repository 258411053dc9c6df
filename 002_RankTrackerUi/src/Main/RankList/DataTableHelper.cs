/*
 * Fills a rankHistory typed table with the best stored rank for each engine and keyword of a
 * domain, then adds placeholder rows for keywords that have no stored rank for an engine. It also
 * has small helpers that build data and grid columns and trim column collections. The config-based
 * overload reads the domain, the subdomain flag, the engines and the keywords, then calls the
 * explicit overload. That overload opens one connection, which the adapter query and the
 * per-keyword count lookups share.
 */
namespace RankTracker.Ui.Main.RankList
{
    using DevExpress.XtraGrid.Columns;
    using RankTracker.Core.Engine;
    using RankTracker.Ui.Datas;
    using RankTracker.Ui.Engine;
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Collections;
    using RankTracker.Ui.RankDataSetTableAdapters;
    using System.Data.SQLite;
    using System.Linq;

    public static class DataTableHelper
    {
        /// <summary>
        /// 用上默认的配置信息 填充排名数据表
        /// </summary>
        public static void FillTopRankTabler(RankDataSet.rankHistoryDataTable dataTable,
              rankHistoryTableAdapter adapter,
              RankStore rankStore,
              ConfigStore configSotre,
              string[] keywords = null)
        {
            var domain = configSotre.Domain;
            var hasSub = configSotre.IncludeSubDomain;
            var engines = EngineFactory.LoadWorkEngines(configSotre);
            // Only a null argument falls back to the configured keywords; an empty array is kept
            // and yields no placeholder rows.
            keywords = keywords ?? configSotre.GetKeywrods();
            FillTopRankTabler(dataTable, adapter, rankStore, domain, hasSub, engines, keywords);
        }

        /// <summary>
        /// 填充排名数据表
        /// </summary>
        public static void FillTopRankTabler(RankDataSet.rankHistoryDataTable dataTable,
              rankHistoryTableAdapter adapter,
              RankStore rankStore,
              string domain,
              bool hasSub,
              IEngine[] engines,
              string[] keywords)
        {
            // The top-rank fill must run before the placeholder step, because that step skips
            // keywords already in the table; the connection is disposed after both steps.
            using (var conn = rankStore.OpenConnection())
            {
                adapter.Connection = conn;
                FillTopRankDataTable(dataTable, adapter, domain, hasSub);
                FillNoneRankDataTable(dataTable, rankStore, conn, engines, keywords);
            }
        }
        /// <summary>
        /// Rebuilds the row order: rows whose keyword is in the list come first in list order, then
        /// every other row. Repeated keywords (ignoring case) make dic.Add throw. Example: keywords
        /// [a, b] and rows b, x, a give the order a, b, x.
        /// </summary>
        static void SortByKeyword(RankDataSet.rankHistoryDataTable dataTable,
            IList<string> keywords)
        {
            var removeRows = new List<RankDataSet.rankHistoryRow>();
            var keywordRows = new RankDataSet.rankHistoryRow[keywords.Count];
            var dic = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < keywords.Count; i++)
            {
                dic.Add(keywords[i], i);
            }
            foreach (RankDataSet.rankHistoryRow row in dataTable.Rows)
            {
                if (row.IskeywordNull())
                {
                    removeRows.Add(row); 
                }
                else
                {
                    var keyword = row.keyword;
                    int index;
                    if(dic.TryGetValue(keyword,out index))
                    {
                        keywordRows[index] = row;
                    }
                    else
                    {
                        removeRows.Add(row);
                    }
                }
            }
            // Drops the slots of keywords that had no row.
            keywordRows = Array.FindAll(keywordRows, row => row != null);
            var newRows = new List<RankDataSet.rankHistoryRow>();
            newRows.AddRange(keywordRows);
            newRows.AddRange(removeRows);
            // Copies are appended in the new order and the originals removed afterwards, so the
            // table ends up holding only the reordered copies.
            newRows.ForEach(row =>
            {
                var newRow = dataTable.NewrankHistoryRow();
                newRow.ItemArray = row.ItemArray;
                dataTable.AddrankHistoryRow(newRow);
            });
            newRows.ForEach(dataTable.RemoverankHistoryRow);
        }
        static void FillTopRankDataTable(RankDataSet.rankHistoryDataTable dataTable,
             rankHistoryTableAdapter adapter, string domain, bool hasSub)
        {
            // An exact host match is always required; the subdomain pattern is added only when
            // hasSub is true.
            var hostExpressions = new List<string> { string.Format("host = @host") };

            if (hasSub)
            {
                hostExpressions.Add(string.Format("host like @subHost"));
            }
            // SQLite fills bare columns in a min() group from the row that holds the minimum, so
            // each engine and keyword pair yields its best-ranked row. rank is also exposed as
            // rankinfo.
            string command =
                string.Format("SELECT rowid, rank as rankinfo, * , min(rank) FROM rankHistory where {0} GROUP BY engineid, keyword ;", string.Join(" OR ", hostExpressions)
                );
            var sqlCommand = new SQLiteCommand { CommandText = command };
            sqlCommand.Parameters.AddWithValue("host", domain);
            sqlCommand.Parameters.AddWithValue("subHost", string.Format("%.{0}", domain));
            adapter.SelectCommand = sqlCommand;
            adapter.Fill(dataTable);
        }

        static void FillNoneRankDataTable(RankDataSet.rankHistoryDataTable dataTable,
            RankStore rankStore, SQLiteConnection connection, IEngine[] engines, string[] keywords)
        {
            // Each engine starts with the full keyword set. Keys ignore case, so a repeated engine
            // id keeps only its last set.
            var engineKeywords = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var engine in engines)
            {
                engineKeywords[engine.EngineId] = new HashSet<string>(keywords, StringComparer.OrdinalIgnoreCase);
            }
            // Removes keywords that already have a row for that engine. Rows of engines not in the
            // list are ignored.
            for (int i = 0; i < dataTable.Count; i++)
            {
                RankDataSet.rankHistoryRow row = dataTable[i];
                HashSet<string> rowKeywords;
                if (engineKeywords.TryGetValue(row.engineId, out rowKeywords))
                {
                    rowKeywords.Remove(row.keyword);
                }
            }
            // The counts are read inside one transaction. On any exception it is rolled back and
            // the exception is rethrown, and rows already added stay in the table.
            var transaction = connection.BeginTransaction();
            try
            {
                foreach (var pair in engineKeywords)
                {
                    var engineId = pair.Key;
                    var engineName = GetEngineName(engineId, engines);
                    foreach (var keyword in pair.Value)
                    {
                        var count = rankStore.GetRankCount(engineId, keyword, connection, transaction);
                        var row = dataTable.NewrankHistoryRow();
                        row.engineId = engineId;
                        row.engineName = engineName;

                        row.keyword = keyword;
                        dataTable.Rows.Add(row);
                        // A positive count gives e.g. 50 → "50位内无排名"; zero or less gives "无结果".
                        row.rankInfo = count > 0 ? string.Format("{0}位内无排名", count) : "无结果";
                    }
                }
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Matches the engine id with case-sensitive equality, unlike the case-insensitive
        /// dictionary above, and returns an empty name when no engine matches.
        /// </summary>
        static string GetEngineName(string engineId, IEngine[] engines)
        {
            var engine = Array.Find(engines, item => item.EngineId == engineId);
            if (engine != null)
                return engine.EngineName;
            return string.Empty;
        }

        /// <summary>
        /// 创建一个数据列，默认为字符串型
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static DataColumn CreateDataColumn(string name, string caption, Type dataType = null)
        {
            // A null type means a string column.
            dataType = dataType ?? typeof(string);
            return new DataColumn(name, dataType) { Caption = caption };
        }

        /// <summary>
        /// 创建一个GridColumn
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="width"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static GridColumn CreateGridColumn(string name, string caption, int? width = null, FixedStyle style = FixedStyle.None)
        {
            // Forwards with the arguments reordered. A null width leaves the GridColumn's default
            // width.
            return CreateGridColumn(name, caption, style, width);
        }
        public static GridColumn CreateGridColumn(string name, string caption, FixedStyle style, int? width)
        {
            var column = new GridColumn { FieldName = name, Name = name, Caption = caption, Fixed = style, Visible = true };
            if (width.HasValue)
            {
                column.Width = width.Value;
            }

            return column;
        }

        /// <summary>
        /// 清空列，只保留前 keep 列
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="keep"></param>
        public static void ClearColumn(DataColumnCollection columns, int keep = 1)
        {
            // Removing at index keep repeatedly keeps the first keep columns. A keep of 0 clears
            // all columns; when Count is already at most keep, nothing is removed.
            while (columns.Count > keep)
            {
                columns.RemoveAt(keep);
            }
        }
        /// <summary>
        /// Same trimming for any IList, such as a grid's column collection.
        /// </summary>
        public static void ClearColumn(IList columns, int keep = 1)
        {
            while (columns.Count > keep)
            {
                columns.RemoveAt(keep);
            }
        }
    }
}
