using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using RankTracker.Core.Engine;
using RankTracker.Ui;
using RankTracker.Ui.Engine.Engines;
using RankTracker.Ui.Main.RankList;
using RankTracker.Ui.RankDataSetTableAdapters;
using Xunit;

namespace Tests.Ui
{
    public class RankListTests
    {
        static void AddSampleRanks(UiTestStores s)
        {
            // k1 has a sub-domain hit at 3 and exact hits at 7 and 9. k2 has only
            // notarget.example, which ends with the domain text but is not a sub-domain.
            s.Ranks.AddRankInfos(new[]
            {
                UiTestStores.Rank("e1", "k1", 1, "other.example"),
                UiTestStores.Rank("e1", "k1", 3, "bbs.target.example"),
                UiTestStores.Rank("e1", "k1", 7, "target.example"),
                UiTestStores.Rank("e1", "k1", 9, "target.example"),
                UiTestStores.Rank("e1", "k2", 1, "other.example"),
                UiTestStores.Rank("e1", "k2", 2, "notarget.example"),
            });
        }

        static IEngine[] Engines()
        {
            return new IEngine[] { new DemoEngine { EngineId = "e1", EngineName = "引擎1" }, new DemoEngine { EngineId = "e2", EngineName = "引擎2" } };
        }

        static string RankOf(RankDataSet.rankHistoryDataTable table, string engineId, string keyword)
        {
            return table.Single(row => row.engineId == engineId && row.keyword == keyword).rankInfo;
        }

        [Theory]
        [InlineData(true, "3")]
        [InlineData(false, "7")]
        public void BestRankPerKeywordAndEngineElseMissingRank(bool hasSub, string k1Rank)
        {
            using (var s = new UiTestStores())
            {
                AddSampleRanks(s);
                var table = new RankDataSet().rankHistory;

                DataTableHelper.FillTopRankTabler(table, new rankHistoryTableAdapter(), s.Ranks, "target.example", hasSub, Engines(), new[] { "k1", "k2" });

                // Two engines times two keywords gives 4 rows, including e2, which stored nothing.
                Assert.Equal(4, table.Count);
                Assert.Equal(k1Rank, RankOf(table, "e1", "k1"));
                // e1 has results for k2 at ranks 1 and 2, none of them the domain, and the same
                // holds with sub-domains on.
                Assert.Equal("2位内无排名", RankOf(table, "e1", "k2"));
                // An engine with nothing stored for the keyword shows this text instead.
                Assert.Equal("无结果", RankOf(table, "e2", "k1"));
                Assert.Equal("引擎2", table.First(row => row.engineId == "e2").engineName);
            }
        }

        [Fact]
        public void EngineColumnsSortRanksAsNumbersBeforeTexts()
        {
            var control = new MyRankControl();
            var handler = typeof(MyRankControl).GetMethod("MainGridViewCustomColumnSort", BindingFlags.Instance | BindingFlags.NonPublic);
            Comparison<string> compare = (a, b) =>
            {
                var e = new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs();
                // Value1, Value2 and SortOrder are set by reflection before the private handler
                // runs.
                foreach (var p in new[] { Tuple.Create("Value1", (object)a), Tuple.Create("Value2", (object)b), Tuple.Create("SortOrder", (object)DevExpress.Data.ColumnSortOrder.Ascending) })
                    e.GetType().GetProperty(p.Item1).SetValue(e, p.Item2);
                handler.Invoke(control, new object[] { control, e });
                return e.Result;
            };
            var values = new List<string> { "未找到", "10", "无结果", "9", "2位内无排名" };

            values.Sort(compare);

            // Numbers sort by value, so 9 comes before 10, and all of them come before the texts,
            // which keep the order shown.
            Assert.Equal(new[] { "9", "10", "2位内无排名", "无结果", "未找到" }, values);
        }

        /// <summary>The rank list with its first row clicked, as a user does once it loads, shows that keyword's detail rows alone.</summary>
        [Fact]
        public void RankListShowsOneRowPerKeywordWithEachEnginesRank()
        {
            using (var s = new UiTestStores())
            {
                AddSampleRanks(s);
                var engines = RankTracker.Ui.Engine.EngineFactory.LoadEngines(s.Config);
                s.Ranks.AddRankInfos(new[] { UiTestStores.Rank(engines[1].EngineId, "k2", 4, "www.target.example") });
                s.Config.Domain = "target.example";
                s.Config.IncludeSubDomain = true;
                s.Config.WorkEngines = new[] { engines[0].EngineId, engines[1].EngineId };
                // The keywords are added as k2, k1, and the summary keeps that order rather than
                // sorting.
                s.Config.AddKeywords(new[] { "k2", "k1" });
                var control = new MyRankControl { RankStore = s.Ranks, ConfigSotre = s.Config };

                typeof(MyRankControl).GetMethod("InitCore", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);

                var dataSet = (RankDataSet)typeof(MyRankControl).GetField("rankDataSet", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
                var rows = dataSet.SummaryRank.Rows.Cast<DataRow>().ToArray();
                Assert.Equal(new[] { "k2", "k1" }, rows.Select(r => r["KeyWord"]));
                // Rank columns are numbered by position in WorkEngines, and the caption carries
                // that engine's name.
                Assert.Equal(engines[1].EngineName, dataSet.SummaryRank.Columns["engine1Rank"].Caption);
                Assert.Equal(new object[] { "无结果", "4" }, new[] { rows[0]["engine0Rank"], rows[0]["engine1Rank"] });
                Assert.Equal("www.target.example", rows[0]["domins"]);

                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // This is the click a user makes on the first row. The detail grid then holds only
                // k2 rows.
                typeof(MyRankControl).GetMethod("MainGridControlClick", flags).Invoke(control, new object[] { control, EventArgs.Empty });
                var detail = (DevExpress.XtraGrid.GridControl)typeof(MyRankControl).GetField("detailGridControl", flags).GetValue(control);
                var keywordColumn = detail.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Single(c => ((DevExpress.XtraGrid.Columns.GridColumn)c.Tag).FieldName == "keyword");
                Assert.Equal(new[] { "k2", "k2" }, detail.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => r.Cells[keywordColumn.Index].Value));
            }
        }
    }
}
