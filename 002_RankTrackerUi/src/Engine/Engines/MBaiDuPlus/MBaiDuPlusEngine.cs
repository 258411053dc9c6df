/*
 * Registers a second mobile Baidu engine that pairs MobileBaiDuPlusRankSearcher with its own
 * config and control types. It overrides nothing beyond identity and icons. Its config type turns
 * DecodeJumpUrl on in its constructor.
 */
using RankTracker.Core.Searcher.BaiDu;
using System;
using RankTracker.Core.Engine;
namespace RankTracker.Ui.Engine.Engines.MBaiDuPlus
{
    /// <summary>
    /// 移动端百度引擎
    /// </summary>
    public class MBaiDuPlusEngine : UniversalEngineImpl<MobileBaiDuPlusRankSearcher, MBaiDuPlusConfig, MBaiDuPlusControl> 
    {
        /// <summary>
        /// 移动端百度引擎
        /// </summary>
        public MBaiDuPlusEngine()
            : base(new Guid("E48572B8-A521-41C0-A36C-9801F641B7F5"), "百度移动","中国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.baiduapp16;
            this.Icon = RankTracker.Core.Properties.Resources.baiduapp;
        }
    }

    public class MBaiDuPlusConfig : Config
    {
        public MBaiDuPlusConfig() {
            // DecodeJumpUrl is set in the constructor, so it is on unless a caller later turns it
            // off.
            this.DecodeJumpUrl = true;
        }
    }
}
