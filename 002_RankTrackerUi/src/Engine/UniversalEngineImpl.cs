using System;
using RankTracker.Core.Engine;
using RankTracker.Core.Searcher;

namespace RankTracker.Ui.Engine
{
    /// <summary>
    /// 有自己的配置和配置控件的引擎
    /// </summary>
    public class UniversalEngineImpl<TSearcher, TConfig, TControl> : WorkEngineImpl<TSearcher, TConfig, TControl>
        where TSearcher : IRankSearcher
        where TConfig : IConfig
        where TControl : IConfigControl
    {
        public UniversalEngineImpl(Guid id, string name, string area)
        {
            // The GUID's default string form, lowercase with hyphens, e.g.
            // "305852e5-990d-496a-b985-dd68aa52ba7c".
            this.EngineId = id.ToString();
            this.EngineName = name;
            this.Area = area;
        }
    }
}
