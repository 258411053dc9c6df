/*
 * Registers the HaoSou searcher as an engine with a fixed GUID, display name, region and icons,
 * and adds no other behaviour.
 */
using RankTracker.Core.Searcher.HaoSou;
using System;
namespace RankTracker.Ui.Engine.Engines.HaoSou
{
    public class HaoSouEngine:NormalEngineImpl<HaoSouRankSearcher>
    {
        public HaoSouEngine()
            : base(new Guid("45AA00AF-301D-4F17-91F2-5BF7BF2E9905"), "好搜搜索","中国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.haosouicon;
            this.Icon = RankTracker.Core.Properties.Resources.haoshou;
        }
    }
}
