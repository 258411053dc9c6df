/*
 * Registers Google as an engine with a fixed GUID, name, region and icons. After the base class
 * creates the searcher, CreateSearcher passes GoogleConfig.TimeLimit to it. GoogleConfig starts
 * with an empty time limit.
 */
using System;
using DevExpress.XtraEditors.Controls;
using X.CommLib.Office;
using RankTracker.Core.Searcher.Google;
using RankTracker.Core.Engine;
namespace RankTracker.Ui.Engine.Engines.Google
{
    public class GoogleEngine:UniversalEngineImpl<GoogleRankSearcher,GoogleConfig,GoogleControl>
    {
        public GoogleEngine() : 
            base(new Guid("45AA00AF-301D-4F17-91F2-5BF7BF2E9907"), "google","美国")
        {
            this.SmallIcon = RankTracker.Core.Properties.Resources.googleicon;
            this.Icon = RankTracker.Core.Properties.Resources.google;
        }

        protected override GoogleRankSearcher CreateSearcher(string keyword, GoogleConfig config)
        {
            var result = base.CreateSearcher(keyword, config);
            // A null TimeLimit, for example from a config loaded without it, reaches the searcher
            // as an empty string.
            result.TimeLimit = config.TimeLimit ?? String.Empty;
            return result;
        }
    }

    public class GoogleConfig: Config
    {
        public GoogleConfig()
        {
            // Starting with an empty string matches the "所有" entry in GoogleControl.
            TimeLimit = String.Empty;
        }

        public string TimeLimit { get; set; }
    }
}
