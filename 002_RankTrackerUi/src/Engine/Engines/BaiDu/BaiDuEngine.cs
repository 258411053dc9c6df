/*
 * Registers Baidu web search as an engine with a fixed GUID, a display name, a region label and
 * icons. CreateSearcher lets the base class build the searcher and then copies Pre50Page from the
 * config onto it. BaiDuConfig turns DecodeJumpUrl on by default.
 */
using RankTracker.Core.Searcher.BaiDu;
using System;
using RankTracker.Core.Engine;
namespace RankTracker.Ui.Engine.Engines.BaiDu
{
    public class BaiDuEngine:UniversalEngineImpl<BaiDuRankSearcher,BaiDuConfig,BaiDuControl>
    {
        public BaiDuEngine()
            : base(new Guid("45AA00AF-301D-4F17-91F2-5BF7BF2E9906"), "百度搜索","中国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.baiduicon;
            this.Icon = RankTracker.Core.Properties.Resources.Baidu;
        }

        protected override BaiDuRankSearcher CreateSearcher(string keyword, BaiDuConfig config)
        {
            var result = base.CreateSearcher(keyword, config);
            // Pre50Page exists only on BaiDuConfig, so the base factory cannot set it and it is
            // copied here.
            result.Pre50Page = config.Pre50Page;
            return result;
        }
    }

    public class BaiDuConfig : Config
    {
        public BaiDuConfig()
        {
            DecodeJumpUrl = true;
        }

        public bool Pre50Page { get; set; }
    }
}
