using System;
using RankTracker.Core.Searcher;

namespace RankTracker.Ui.Engine
{
    /// <summary>
    /// 只有通用设置的引擎
    /// </summary>
    public class NormalEngineImpl<TSearcher> : UniversalEngineImpl<TSearcher, Config, EngineControl>
        where TSearcher : IRankSearcher
    {
        /// <summary>
        /// Shortcut for engines that use Config and EngineControl and have no settings of their
        /// own.
        /// </summary>
        public NormalEngineImpl(Guid id, string name, string area)
            : base(id, name, area)
        {
        }
    }
}
