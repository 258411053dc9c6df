using System;
using System.Data;

namespace RankTracker.Ui
{
    /// <summary>
    /// 排名数据集：排名历史表 rankHistory 和排名汇总表 SummaryRank
    /// </summary>
    public class RankDataSet : DataSet
    {
        /// <summary>
        /// Both tables are created and registered here, so every instance has them in Tables from
        /// the start.
        /// </summary>
        public RankDataSet()
        {
            this.rankHistory = new rankHistoryDataTable();
            this.SummaryRank = new SummaryRankDataTable();
            this.Tables.Add(this.rankHistory);
            this.Tables.Add(this.SummaryRank);
        }

        public rankHistoryDataTable rankHistory { get; private set; }

        public SummaryRankDataTable SummaryRank { get; private set; }

        /// <summary>
        /// 排名历史表，列与 RankStore 的 rankHistory 表相同，另加显示用的 rankInfo
        /// </summary>
        public class rankHistoryDataTable : TypedTableBase<rankHistoryRow>
        {
            /// <summary>
            /// The row properties index by these column names, so renaming a column breaks its
            /// property at run time. rankInfo is for display only.
            /// </summary>
            public rankHistoryDataTable()
            {
                this.TableName = "rankHistory";
                this.Columns.Add("rowid", typeof(long));
                this.Columns.Add("engineId", typeof(string));
                this.Columns.Add("engineName", typeof(string));
                this.Columns.Add("keyword", typeof(string));
                this.Columns.Add("rank", typeof(int));
                this.Columns.Add("host", typeof(string));
                this.Columns.Add("url", typeof(string));
                this.Columns.Add("title", typeof(string));
                this.Columns.Add("date", typeof(DateTime));
                this.Columns.Add("rankInfo", typeof(string));
            }

            /// <summary>
            /// Count and the indexer read straight through Rows, so an out-of-range index throws
            /// from the row collection.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public rankHistoryRow this[int index]
            {
                get { return (rankHistoryRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow builds rows through NewRowFromBuilder, which is why this cast always
            /// succeeds.
            /// </summary>
            public rankHistoryRow NewrankHistoryRow()
            {
                return (rankHistoryRow)this.NewRow();
            }

            /// <summary>
            /// The row must come from this table's NewrankHistoryRow. Rows.Add rejects a row that
            /// belongs to another table.
            /// </summary>
            public void AddrankHistoryRow(rankHistoryRow row)
            {
                this.Rows.Add(row);
            }

            public void RemoverankHistoryRow(rankHistoryRow row)
            {
                this.Rows.Remove(row);
            }

            /// <summary>
            /// Makes copies made by Clone keep this typed class instead of becoming a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new rankHistoryDataTable();
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder must agree so that every row in this table is a
            /// rankHistoryRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(rankHistoryRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new rankHistoryRow(builder);
            }
        }

        public class rankHistoryRow : DataRow
        {
            /// <summary>
            /// Rows are only built by the table through a DataRowBuilder. Outside code gets them
            /// from NewrankHistoryRow.
            /// </summary>
            internal rankHistoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The getters cast directly, so reading a DBNull column throws InvalidCastException.
            /// Check the matching Is...Null method first where one exists.
            /// </summary>
            public string engineId
            {
                get { return (string)this["engineId"]; }
                set { this["engineId"] = value; }
            }

            public string engineName
            {
                get { return (string)this["engineName"]; }
                set { this["engineName"] = value; }
            }

            public string keyword
            {
                get { return (string)this["keyword"]; }
                set { this["keyword"] = value; }
            }

            public string host
            {
                get { return (string)this["host"]; }
                set { this["host"] = value; }
            }

            public string url
            {
                get { return (string)this["url"]; }
                set { this["url"] = value; }
            }

            public DateTime date
            {
                get { return (DateTime)this["date"]; }
                set { this["date"] = value; }
            }

            public string rankInfo
            {
                get { return (string)this["rankInfo"]; }
                set { this["rankInfo"] = value; }
            }

            public bool IskeywordNull()
            {
                return this.IsNull("keyword");
            }

            public bool IshostNull()
            {
                return this.IsNull("host");
            }

            public bool IsurlNull()
            {
                return this.IsNull("url");
            }

            public bool IsdateNull()
            {
                return this.IsNull("date");
            }

            public bool IsrankInfoNull()
            {
                return this.IsNull("rankInfo");
            }
        }

        /// <summary>
        /// 排名汇总表，每个关键词一行，引擎的排名列在载入时加上
        /// </summary>
        public class SummaryRankDataTable : TypedTableBase<SummaryRankRow>
        {
            /// <summary>
            /// Only KeyWord is declared here. Any other column is read by name, not through a typed
            /// property.
            /// </summary>
            public SummaryRankDataTable()
            {
                this.TableName = "SummaryRank";
                this.Columns.Add("KeyWord", typeof(string));
            }

            public SummaryRankRow NewSummaryRankRow()
            {
                // The cast holds because NewRowFromBuilder below creates SummaryRankRow.
                return (SummaryRankRow)this.NewRow();
            }

            protected override DataTable CreateInstance()
            {
                return new SummaryRankDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(SummaryRankRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SummaryRankRow(builder);
            }
        }

        public class SummaryRankRow : DataRow
        {
            internal SummaryRankRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string KeyWord
            {
                // Throws InvalidCastException when KeyWord holds DBNull.
                get { return (string)this["KeyWord"]; }
                set { this["KeyWord"] = value; }
            }
        }
    }
}
