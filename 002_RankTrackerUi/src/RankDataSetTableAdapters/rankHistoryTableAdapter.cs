using System.ComponentModel;
using System.Data.SQLite;

namespace RankTracker.Ui.RankDataSetTableAdapters
{
    /// <summary>
    /// 用查询命令填充排名历史表
    /// </summary>
    public class rankHistoryTableAdapter : Component
    {
        public rankHistoryTableAdapter()
        {
            // Clearing by default makes a second Fill replace the rows instead of appending copies
            // of them.
            this.ClearBeforeFill = true;
        }

        public SQLiteConnection Connection { get; set; }

        public SQLiteCommand SelectCommand { get; set; }

        /// <summary>
        /// 填充之前是否清空表
        /// </summary>
        public bool ClearBeforeFill { get; set; }

        public int Fill(RankDataSet.rankHistoryDataTable dataTable)
        {
            // Connection and SelectCommand must be set before Fill. The command is rebound on
            // every call.
            this.SelectCommand.Connection = this.Connection;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            var adapter = new SQLiteDataAdapter(this.SelectCommand);
            return adapter.Fill(dataTable);
        }
    }
}
