using System;
using System.Threading;
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines
{
    /// <summary>
    /// 演示引擎，用于测试引擎列表，不进行搜索
    /// </summary>
    public class DemoEngine : ConfigEngineImpl<Config, EngineControl>
    {
        public DemoEngine()
        {
            this.EngineName = "演示引擎";
            this.Area = "演示";
        }

        public override RankData[] GetRankInfos(string keyword, CancellationToken token, bool sleepBefore)
        {
            // Always empty, so no rank is ever recorded for this engine.
            return new RankData[0];
        }
    }
}
