/*
 * Builds a summary grid with one row per configured keyword and one rank column per work engine,
 * filled from the rankHistory table of the shared RankDataSet. Selecting a summary row filters
 * rankHistory to that keyword and reveals the detail grid in the lower split panel. InitCore must
 * run first: it fills rankHistory, rebuilds the summary columns and adds the rows that the
 * selection handler and the custom rank sort then work on. A failure while showing details is
 * logged and shown in a message box, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraGrid;
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Engine;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Office;

namespace RankTracker.Ui.Main.RankList
{
    public partial class MyRankControl
    {
        public MyRankControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent because both grids, menus and binding sources
            // are created there. Each grid gets the name of its link column: the joined "links"
            // column for the summary, and "url" for rankHistory.
            ContextMenuHelper.BuildNormalContextMenuItems(mainGridControl, contextMenuStrip1,
                                                    summaryRankDataTableBindingSource, "links");
            ContextMenuHelper.BuildNormalContextMenuItems(detailGridControl, detailcontextMenuStrip2,
                                                    rankHistoryBindingSource, "url");
        }

        #region Override SubControl

        protected override void InitCore()
        {
            base.InitCore();

            // The detail panel stays hidden until a summary row is chosen.
            this.splitContainerControl.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            var configStore = ConfigSotre;
            var engines = EngineFactory.LoadWorkEngines(configStore);
            var keywords = configStore.GetKeywrods();
            var adapter = new RankDataSetTableAdapters.rankHistoryTableAdapter();
            // BeginInit and EndInit bracket the whole fill, and the finally block makes sure
            // EndInit runs even if loading or building rows throws.
            this.rankDataSet.BeginInit();
            try
            {
                var rankDataTable = this.rankDataSet.rankHistory;
                // rankHistory has to be filled before any summary row is built, since every rank,
                // URL, host and date below is read from it.
                DataTableHelper.FillTopRankTabler(rankDataTable, adapter, RankStore, configStore, keywords);
                var summaryDataTable = this.rankDataSet.SummaryRank;
                //构造字段
                var linkColumnName = "links";
                var domainColumnName = "domins";
                var queryDateColumnName = "querydate";
                // The engine, link, domain and date columns are rebuilt on every InitCore, so the
                // engine count and order come from the current configuration.
                UpdateColumns(summaryDataTable.Columns, mainGridView.Columns, engines, linkColumnName, domainColumnName, queryDateColumnName);

                var rows = new List<RankDataSet.SummaryRankRow>();
                foreach (var keyword in keywords)
                {
                    // Blank or whitespace-only keywords get no summary row.
                    if (!string.IsNullOrWhiteSpace(keyword))
                    {
                        var summaryRow = summaryDataTable.NewSummaryRankRow();
                        summaryRow.KeyWord = keyword;

                        //更新行数据
                        string[] hosts;
                        DateTime? queryDate;
                        var urls = UpdateSummaryRankRow(keyword, summaryRow, engines, rankDataTable, out hosts, out queryDate);

                        summaryRow[linkColumnName] = string.Join("; ", urls);
                        summaryRow[domainColumnName] = string.Join("; ", hosts);
                        // The date is the first non-null date found across the engines, in engine
                        // order, shown as a short date; with none found the cell holds an empty
                        // string.
                        summaryRow[queryDateColumnName] = queryDate.HasValue ? queryDate.Value.ToString("d") : string.Empty;
                        rows.Add(summaryRow);
                    }
                }
                //增加数据到表
                rows.ForEach(row => summaryDataTable.Rows.Add(row));
            }
            finally
            {
                this.rankDataSet.EndInit();
            }

            // Adding rows can move the binding source's current row and so run the CurrentChanged
            // handler, which shows Panel2. This call hides the detail panel again after the fill.
            this.splitContainerControl.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            // InvalidRowHandle points at no data row, so the grid starts with nothing focused.
            this.mainGridView.FocusedRowHandle = GridControl.InvalidRowHandle;
        }

        private RankDataSet.rankHistoryRow FindRankRow(string keyword, string engineId, RankDataSet.rankHistoryDataTable rankDataTable)
        {
            // Only the first matching row in table order is used, so extra history rows for the
            // same keyword and engine never reach the summary. Null means no match.
            return rankDataTable.FirstOrDefault(row => keyword.Same(row.keyword, true) && engineId.Same(row.engineId, true));
        }

        #endregion Override SubControl

        private string GetColumnNameByEngineIndex(int engineIndex)
        {
            // For example, index 0 gives "engine0Rank". UpdateColumns and UpdateSummaryRankRow
            // both rely on this to address the same column.
            return string.Format("engine{0}Rank", engineIndex);
        }

        private void MainGridControlClick(object sender, EventArgs e)
        {
            // Clicking the row that is already current does not change Current, so no
            // CurrentChanged event fires. While details are hidden, a click runs the handler
            // directly so the detail panel still opens.
            if (this.splitContainerControl.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Panel1)
            {
                SummaryRankDataTableBindingSourceCurrentChanged(sender, e);
            }
        }

        private void MainGridViewCustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            // With no sort order, the grid's default comparison is left in place.
            if (e.SortOrder == DevExpress.Data.ColumnSortOrder.None)
            {
                e.Handled = false;
                return;
            }
            var value1 = string.Format("{0}", e.Value1);
            var value2 = string.Format("{0}", e.Value2);
            int int1;
            int int2;
            // Numbers compare as integers, so "10" sorts after "9", although ordinal text
            // comparison would put it before. A number against text returns -1, so "3" sorts
            // before "未找到" in ascending order. Two texts compare ordinally. Empty cells fail to
            // parse and count as text.
            var is1 = int.TryParse(value1, out int1);
            var is2 = int.TryParse(value2, out int2);
            if (is1 && is2)
            {
                e.Result = int1.CompareTo(int2);
            }
            else if (!is1 && !is2)
            {
                e.Result = string.CompareOrdinal(value1, value2);
            }
            else if (is2)
            {
                e.Result = 1;
            }
            else
            {
                e.Result = -1;
            }
            e.Handled = true;
        }

        private void SummaryRankDataTableBindingSourceCurrentChanged(object sender, EventArgs e)
        {
            const string msgTitle = "显示排名详细信息出错";
            try
            {
                RankDataSet.SummaryRankRow row = null;
                var spliter = splitContainerControl;
                // Current is not a DataRowView when the list is empty or has no position, so the
                // detail panel is hidden.
                if (this.summaryRankDataTableBindingSource.Current is DataRowView)
                {
                    row = ((DataRowView)this.summaryRankDataTableBindingSource.Current).Row as RankDataSet.SummaryRankRow;
                }
                if (row == null)
                {
                    spliter.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
                    return;
                }
                var keyword = row.KeyWord;
                var table = this.rankDataSet.rankHistory;
                // The detail grid binds to the whole rankHistory table, but it shows that table's
                // DefaultView, which carries the keyword filter set just below. The filter comes
                // after the binding, because binding a new data source may clear the view's filter.
                rankHistoryBindingSource.DataSource = table;
                // Single quotes are doubled for RowFilter syntax, so the keyword O'Brien becomes
                // the filter keyword = 'O''Brien'.
                table.DefaultView.RowFilter = string.Format("keyword = '{0}'", keyword.Replace("'", "''"));

                spliter.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
            }
            catch (Exception exception)
            {
                // The error is both logged and shown, and the split panel keeps whatever
                // visibility it had.
                this.SendLog(msgTitle, exception);
                MessageBoxHelper.ShowError(this, null, msgTitle, exception);
            }
        }

        private void UpdateColumns(DataColumnCollection dataTableColumns, DevExpress.XtraGrid.Columns.GridColumnCollection gridViewColumns, IEngine[] engines,
            string linkColumnName, string domainColumnName, string queryDateColumnName)
        {
            //构造字段
            DataTableHelper.ClearColumn(dataTableColumns, 1);
            DataTableHelper.ClearColumn(gridViewColumns, 1);
            for (int i = 0; i < engines.Length; i++)
            {
                var engineName = engines[i].EngineName;
                var columnName = GetColumnNameByEngineIndex(i);
                dataTableColumns.Add(DataTableHelper.CreateDataColumn(columnName, engineName));
                var col = DataTableHelper.CreateGridColumn(columnName, engineName, 120);
                col.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;   //排序设置为自定义
                gridViewColumns.Add(col);
            }

            dataTableColumns.Add(DataTableHelper.CreateDataColumn(linkColumnName, "URL"));
            gridViewColumns.Add(DataTableHelper.CreateGridColumn(linkColumnName, "URL", 3 * 80));

            dataTableColumns.Add(DataTableHelper.CreateDataColumn(domainColumnName, "域名"));
            gridViewColumns.Add(DataTableHelper.CreateGridColumn(domainColumnName, "域名", 120));

            dataTableColumns.Add(DataTableHelper.CreateDataColumn(queryDateColumnName, "查询日期"));
            gridViewColumns.Add(DataTableHelper.CreateGridColumn(queryDateColumnName, "查询日期", 70));

            // Every grid column except the last two is unpinned. The domain and query-date
            // columns, appended last, keep the Fixed setting that CreateGridColumn gave them.
            for (int i = 0; i < gridViewColumns.Count - 2; i++)
            {
                gridViewColumns[i].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            }
        }

        private string[] UpdateSummaryRankRow(string keyword, DataRow rankRow, IList<IEngine> engines,
                    RankDataSet.rankHistoryDataTable rankDataTable, out string[] hosts, out DateTime? queryDate)
        {
            //更新数据
            queryDate = null;
            // OrdinalIgnoreCase merges URLs and hosts that differ only in letter case when several
            // engines return the same result.
            var urlHashSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var hostHashSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < engines.Count; i++)
            {
                var engineId = engines[i].EngineId;
                var columnName = GetColumnNameByEngineIndex(i);
                var rankRowInDb = FindRankRow(keyword, engineId, rankDataTable);
                // A missing history row and a row with a null rankInfo both show "未找到", and such
                // text sorts after numeric ranks.
                if (rankRowInDb == null || rankRowInDb.IsrankInfoNull())
                {
                    rankRow[columnName] = "未找到";
                }
                else
                {
                    rankRow[columnName] = rankRowInDb.rankInfo;
                }
                if (rankRowInDb != null && !rankRowInDb.IsurlNull() && !string.IsNullOrWhiteSpace(rankRowInDb.url))
                {
                    urlHashSet.Add(rankRowInDb.url);
                }
                if (rankRowInDb != null && !rankRowInDb.IshostNull() && !string.IsNullOrWhiteSpace(rankRowInDb.host))
                {
                    hostHashSet.Add(rankRowInDb.host);
                }
                // Only the first engine in order that has a dated row sets queryDate, and later
                // dates are ignored.
                if (queryDate == null && rankRowInDb != null && !rankRowInDb.IsdateNull())
                {
                    queryDate = rankRowInDb.date;
                }
            }
            hosts = hostHashSet.ToArray();
            return urlHashSet.ToArray();
        }
    }
}
