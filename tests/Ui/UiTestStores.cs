using System;
using System.Data.SQLite;
using System.IO;
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;

namespace Tests.Ui
{
    /// <summary>
    /// The program's two stores on one database file in a temp folder, deleted on dispose.
    /// </summary>
    sealed class UiTestStores : IDisposable
    {
        /// <summary>
        /// A unique folder per instance keeps tests from sharing a database file.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "rt-ui-" + Guid.NewGuid().ToString("N"));
        public readonly ConfigStore Config;
        public readonly RankStore Ranks;

        public UiTestStores()
        {
            Directory.CreateDirectory(Dir);
            Config = ConfigStore.CreateConfigStore(Path.Combine(Dir, "Data3.db3"));
            Ranks = new RankStore();
            // Both stores open the same file, the one the config store created.
            Ranks.Load(Config.DataBasePath);
        }

        public static RankData Rank(string engineId, string keyword, int rank, string host)
        {
            return new RankData { EngineId = engineId, EngineName = engineId, Keyword = keyword, Rank = rank, Host = host, Url = "http://" + host + "/", Title = host, Date = DateTime.Now };
        }

        public void Dispose()
        {
            // Pooled SQLite connections keep the file open. Clearing the pools and running
            // finalizers releases it before the delete. A delete that still fails is ignored, so
            // cleanup never fails a test.
            SQLiteConnection.ClearAllPools();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
