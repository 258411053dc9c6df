/*
 * Declares the China and global Bing engines, each with its own fixed GUID, display name, region
 * and icons. Neither overrides anything, so the generic searcher type alone decides which searcher
 * the base class uses.
 */
using RankTracker.Core.Searcher.Bing;
using System;
namespace RankTracker.Ui.Engine.Engines.CnBing
{
    public class CnBingEngine:NormalEngineImpl<CnBingSearcher>
    {
        public CnBingEngine() : base(new Guid("2E5F07BF-C3C9-4060-8FD7-8FFE0DBEA567"), "必应搜索","中国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.cnbing16;
            this.Icon = RankTracker.Core.Properties.Resources.cnbing;
        }
    }

    public class GlobalBingEngine : NormalEngineImpl<GlobalBingSearcher>
    {
        public GlobalBingEngine()
            : base(new Guid("00CFDA4E-EAA9-4DD4-926C-695665273297"), "bing", "美国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.globalbing16;
            this.Icon = RankTracker.Core.Properties.Resources.globalbing;
        }
    }
}
