using RankTracker.Core.Searcher.SoGou;
using System;
namespace RankTracker.Ui.Engine.Engines.Sogou
{
    /// <summary>
    /// Uses only the common settings and the common settings control.
    /// </summary>
    public class SogouEngine : NormalEngineImpl<SoGouRankSearcher>
    {
        public SogouEngine()
            : base(new Guid("4C684822-E278-4C96-8AF3-1F039693788C"), "搜狗搜索", "中国")
        {
        }
    }
}
