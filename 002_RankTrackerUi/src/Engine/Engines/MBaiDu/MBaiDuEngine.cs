/*
 * Registers mobile Baidu as an engine with a fixed GUID, name, region and icons. CreateSearcher
 * uses the base class to build the MobileBaiDuRankSearcher and then switches it to WAP-page search
 * when MBaiDuConfig.SearchWapPage is set.
 */
using RankTracker.Core.Searcher.BaiDu;
using System;
using RankTracker.Core.Engine;
namespace RankTracker.Ui.Engine.Engines.MBaiDu
{
    /// <summary>
    /// 移动端百度引擎
    /// </summary>
    public class MBaiDuEngine : UniversalEngineImpl<MobileBaiDuRankSearcher, MBaiDuConfig, MBaiDuControl> 
    {
        /// <summary>
        /// 移动端百度引擎
        /// </summary>
        public MBaiDuEngine()
            : base(new Guid("01D61C3C-8E3C-4D92-8AC8-DC5BA1A4AE51"),"百度WAP","中国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.mbaidu16;
            this.Icon = RankTracker.Core.Properties.Resources.mbaidu;
        }

        protected override MobileBaiDuRankSearcher CreateSearcher(string keyword, MBaiDuConfig config)
        {
            var result = base.CreateSearcher(keyword, config);
            // When SearchWapPage is false, SearchType keeps whatever value the searcher was
            // created with.
            if (config.SearchWapPage)
            {
                result.SearchType = MobileBaiDuRankSearcher.MobileSearchType.对WAP页面搜索;
            }
            return result;
        }
    }
}
