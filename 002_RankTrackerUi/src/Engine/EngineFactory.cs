/*
 * Builds the fixed set of engine instances and gives each one its stored config, looked up by
 * EngineId in the ConfigStore. LoadWorkEngines narrows that set to the ids listed as work engines.
 * Every call creates new instances, so configs are reloaded each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RankTracker.Core.Engine;
using X.CommLib.Office;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Engine.Engines.BaiDu;
using RankTracker.Ui.Engine.Engines.HaoSou;
using RankTracker.Ui.Engine.Engines.Sogou;
using RankTracker.Ui.Engine.Engines.CnBing;
using RankTracker.Ui.Engine.Engines.MBaiDuPlus;
using RankTracker.Ui.Engine.Engines.SM;
using RankTracker.Ui.Engine.Engines;
using RankTracker.Ui.Engine.Engines.MBaiDu;
using RankTracker.Ui.Engine.Engines.Google;

namespace RankTracker.Ui.Engine {
    public class EngineFactory {
        public static IEngine[] LoadEngines(ConfigStore configStore) {
            // The array order here is the order callers receive, and it is also the order in which
            // the list control groups them.
            IEngine[] engines = new IEngine[] {
				new BaiDuEngine(),
                new HaoSouEngine(),
                new SogouEngine(),
                new CnBingEngine(),
                new MBaiDuPlusEngine(),
                new SmEngine(),
                new MBaiDuEngine(),
                new GoogleEngine(),
                new GlobalBingEngine(),
            };
            Array.ForEach(engines, engine => {
                string config = configStore.GetEngineConfig(engine.EngineId);
                engine.SetConfig(config);
            });
            return engines;
        }

        public static IEngine[] LoadWorkEngines(ConfigStore configStore) {
            IEngine[] engines = LoadEngines(configStore);
            string[] workEngines = configStore.WorkEngines;
            // Ids in WorkEngines that match no engine are ignored, and duplicates collapse. For
            // example, {"BaiDuEngine", "BaiDuEngine", "Old"} keeps only the BaiDu engine, if that
            // is its id.
            var workEngineHash = new HashSet<string>(workEngines);
            return Array.FindAll(engines, engine => workEngineHash.Contains(engine.EngineId));
        }
    }
}
