using System.Linq;
using RankTracker.Core.Engine;
using RankTracker.Ui.Engine;
using RankTracker.Ui.Engine.Engines.BaiDu;
using Xunit;

namespace Tests.Ui
{
    /// <summary>
    /// Each test opens fresh stores on a new temp database, so no test sees another's keywords or
    /// ranks.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void ConfigStoreKeepsTaskSettings()
        {
            using (var s = new UiTestStores())
            {
                s.Config.Domain = "target.example";
                s.Config.WorkEngines = new[] { "e1", "e2" };
                // The count is 3 though only two keywords remain. The blank entries are skipped,
                // and the trimmed " seo " and "seo" end up as one keyword. The stored order also
                // differs from the input order.
                Assert.Equal(3, s.Config.AddKeywords(new[] { " seo ", "", "  ", "排名", "seo" }));
                Assert.Equal(new[] { "排名", "seo" }, s.Config.GetKeywrods());
                // Clearing keywords must leave the domain and the engine list untouched.
                s.Config.ClearKeywords();

                Assert.Empty(s.Config.GetKeywrods());
                Assert.Equal("target.example", s.Config.Domain);
                Assert.Equal(new[] { "e1", "e2" }, s.Config.WorkEngines);
            }
        }

        [Fact]
        public void RankStoreTellsDataAndUnfinishedKeywords()
        {
            using (var s = new UiTestStores())
            {
                Assert.False(s.Ranks.HasData());
                s.Ranks.AddRankInfos(new[] { UiTestStores.Rank("e1", "SEO", 1, "a.example"), UiTestStores.Rank("e2", "k2", 1, "a.example") });

                Assert.True(s.Ranks.HasData());
                // Matching ignores case, so the "SEO" rank finishes "seo". It is also per engine:
                // "k2" is ranked only for e2, so for e1 it is still unfinished.
                var unfinished = s.Ranks.GetUnfinishedKeywords("e1", new[] { "seo", "k2", "k3" });
                Assert.Equal(new[] { "k2", "k3" }, unfinished.OrderBy(k => k));
                s.Ranks.Clear();
                Assert.False(s.Ranks.HasData());
            }
        }

        [Fact]
        public void EngineFactoryLoadsCheckedEnginesWithSavedConfig()
        {
            using (var s = new UiTestStores())
            {
                var all = EngineFactory.LoadEngines(s.Config);
                // Engine configs are saved by engine id, so ids must be unique.
                Assert.Equal(all.Length, all.Select(e => e.EngineId).Distinct().Count());
                var baidu = all.OfType<BaiDuEngine>().Single();
                ((BaiDuConfig)baidu.Config).Pre50Page = true;
                baidu.Config.MaxPage = 3;
                s.Config.SaveEngineConfig(baidu.EngineId, baidu.GetConfig());
                // "unknown" matches no engine. It is dropped rather than failing the load.
                s.Config.WorkEngines = new[] { all[8].EngineId, baidu.EngineId, "unknown" };

                var work = EngineFactory.LoadWorkEngines(s.Config);

                // The loaded order is not the saved order.
                Assert.Equal(new[] { baidu.EngineId, all[8].EngineId }, work.Select(e => e.EngineId));
                var config = (BaiDuConfig)work[0].Config;
                Assert.True(config.Pre50Page);
                Assert.Equal(3, config.MaxPage);
                // An engine with no saved config starts with its default MaxPage.
                Assert.Equal(5, work[1].Config.MaxPage);
            }
        }
    }
}
