using System;
using System.Linq;
using System.Text;
using System.Web;
using RankTracker.Core.Engine;
using RankTracker.Core.Searcher.SoGou;
using RankTracker.Ui;
using RankTracker.Ui.Main.RankList;
using RankTracker.Ui.RankDataSetTableAdapters;
using RankTracker.Ui.Engine;
using RankTracker.Ui.Engine.Working;
using Xunit;

namespace Tests.Ui
{
    /// <summary>
    /// A Sogou searcher whose pages are built here instead of fetched: ten hits a page, a jump link
    /// first, the target domain at rank 3 of page 2, and a next link up to page 3.
    /// </summary>
    public class LocalPageSearcher : SoGouRankSearcher
    {
        protected override string GetNextWebContent(ref string curUrl, string refere = "")
        {
            // A URL without a page parameter counts as page 1.
            var page = int.Parse(HttpUtility.ParseQueryString(new Uri(curUrl).Query)["page"] ?? "1");
            var html = new StringBuilder("<html><body><div class='results'>");
            for (int i = 1; i <= 10; i++)
            {
                // The target sits at rank 3 of page 2, which is overall rank 13. A jump link takes
                // rank 1 of page 1, and every other hit is a unique site.
                var url = page == 2 && i == 3 ? "http://www.target.example/a" : page == 1 && i == 1 ? "http://jump.example/link?u=" + HttpUtility.UrlEncode("http://decoded.example/") : $"http://site{page}-{i}.example/";
                html.Append($"<div><h3><a href='{HttpUtility.HtmlAttributeEncode(url)}'>title {page}-{i}</a></h3></div>");
            }
            html.Append("</div>");
            // The next link is relative and only on pages 1 and 2; page 3 has none. The &amp; is
            // there because the link sits in HTML.
            if (page < 3) html.Append($"<a id='sogou_next' href='?query={Keyword}&amp;page={page + 1}'>next</a>");
            return html.Append("</body></html>").ToString();
        }

        public override string GetOriginUrl(string url)
        {
            var uri = new Uri(url);
            // Jump links resolve to their u parameter, and every other URL comes back unchanged.
            return uri.Host == "jump.example" ? HttpUtility.ParseQueryString(uri.Query)["u"] : url;
        }
    }

    public class LocalPageEngine : NormalEngineImpl<LocalPageSearcher>
    {
        /// <summary>
        /// A fixed id lets a separately built engine find the ranks this one stored.
        /// </summary>
        public LocalPageEngine() : base(new Guid("7E1F1C2A-0D43-4C36-9A53-111111111111"), "本地引擎", "测试")
        {
            SetConfig("");
            // Two pages of ten hits give 20 stored ranks per keyword. Page 3 is never fetched.
            Config.MaxPage = 2;
            // Zero sleep keeps the run fast.
            Config.MinSleepTime = 0;
            Config.MaxSleepTime = 0;
            // With decoding on, the stored URL is the decoded one, not the jump link.
            Config.DecodeJumpUrl = true;
        }
    }

    public class EngineRunnerTests
    {
        static RankDataSet.rankHistoryRow BestRank(UiTestStores s, LocalPageEngine engine, string domain)
        {
            var table = new RankDataSet().rankHistory;
            DataTableHelper.FillTopRankTabler(table, new rankHistoryTableAdapter(), s.Ranks, domain, false, new IEngine[] { engine }, new[] { "k1" });
            return table.Single(row => row.keyword == "k1");
        }

        [Fact]
        public void RunSearchesEachKeywordUpToThePageLimitAndStoresRanks()
        {
            using (var s = new UiTestStores())
            {
                var engine = new LocalPageEngine();
                var runner = new EngineRunner { RankStore = s.Ranks };
                runner.AddEngineAndKeywords(new[] { engine }, new[] { "old" });
                // Replacing KeyWords after AddEngineAndKeywords means "old" is never searched, and
                // only k1 and k2 count as successful.
                runner.KeyWords = new System.Collections.Generic.Dictionary<IEngine, string[]> { { engine, new[] { "k1", "k2" } } };

                var report = runner.Run().Single();

                Assert.Equal(2, report.KeywordSuccessful);
                Assert.Equal("搜索完成", report.Message);
                using (var conn = s.Ranks.OpenConnection())
                {
                    Assert.Equal(20, s.Ranks.GetRankCount(engine.EngineId, "k2", conn, null));
                }
                Assert.Equal("13", BestRank(s, engine, "www.target.example").rankInfo);
                Assert.Equal("http://decoded.example/", BestRank(s, engine, "jump.example").url);
            }
        }

        [Fact]
        public void StopEndsTheRunWithUserAbort()
        {
            using (var s = new UiTestStores())
            {
                // The stop callback always answers true, so the run stops at the first check and
                // the last keyword stays unfinished.
                var runner = new EngineRunner { RankStore = s.Ranks, NeedStopCallBackFunc = () => true };
                runner.AddEngineAndKeywords(new[] { new LocalPageEngine() }, Enumerable.Range(0, 50).Select(i => "k" + i).ToArray());

                var reports = runner.Run();

                Assert.All(reports, r => Assert.Equal("用户中止", r.Message));
                Assert.NotEmpty(s.Ranks.GetUnfinishedKeywords(new LocalPageEngine().EngineId, new[] { "k49" }));
            }
        }

        [Fact]
        public void GetRankInfosSleepsBeforeAndStopsOnCancellation()
        {
            var engine = new LocalPageEngine();
            // Min and max are equal, so the sleep length is fixed.
            engine.Config.MinSleepTime = engine.Config.MaxSleepTime = 30;
            // The token cancels itself after 700 ms. The call has to return well inside 5 seconds,
            // so cancellation must cut the sleep short.
            var source = new System.Threading.CancellationTokenSource(700);
            var started = DateTime.Now;

            // ThrowsAny also accepts subclasses such as TaskCanceledException.
            Assert.ThrowsAny<OperationCanceledException>(() => engine.GetRankInfos("k", source.Token, true));
            Assert.True(DateTime.Now - started < TimeSpan.FromSeconds(5));
        }
    }
}
