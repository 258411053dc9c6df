using RankTracker.Core.Searcher.SM;
using System;
namespace RankTracker.Ui.Engine.Engines.SM
{
    /// <summary>
    /// 神马搜索引擎
    /// </summary>
    public class SmEngine : UniversalEngineImpl<SmRankSearcher, SmConfig, SmControl>
    {
        /// <summary>
        /// This fixed GUID becomes EngineId, the key for saved settings and ranks; changing it
        /// orphans them.
        /// </summary>
        public SmEngine()
            : base(new Guid("305852E5-990D-496A-B985-DD68AA52BA7C"), "神马搜索", "中国")
        {
        }
    }

    public class SmConfig : Config
    {
        public SmConfig()
        {
            // 神马的结果链接经过跳转，新配置默认解码
            DecodeJumpUrl = true;
        }
    }
}
