/*
 * Stores the application's settings and a keyword list in one SQLite database through the
 * SqliteSettingManager base class. The scalar properties read and write named keys through
 * InnerGetValue and InnerSetValue, each with a default value given at the call site. Per-engine
 * configuration strings are kept as ordinary values under keys built from the engine id.
 * InitDataBase adds a keywords table next to the base schema, and the keyword methods run Dapper
 * SQL against it through ExecuteConnection and QueryConnection. CreateConfigStore builds an
 * instance and loads it from a database path.
 */
using System;
using X.CommLib.DbTools;
using System.Data.SQLite;
using Dapper;
using System.Data;
using System.Linq;
using System.IO;
using System.Threading;
namespace RankTracker.Ui.Datas
{
    public class ConfigStore:SqliteSettingManager
    {
        public ConfigStore()
            : base(default(ReaderWriterLockSlim))
        {
        }

        public string Domain
        {
            get { return this.InnerGetValue("", "Domain"); }
            set { this.InnerSetValue(value, "Domain"); }
        }

        public bool IncludeSubDomain
        {
            get { return this.InnerGetValue(true, "IncludeSubDomain"); }
            set { this.InnerSetValue(value, "IncludeSubDomain"); }
        }

        public string[] WorkEngines
        {
            // The list is stored as one string joined with '\r', so {"a","b"} becomes "a\rb";
            // empty entries are dropped on read, so an unset value gives an empty array, and an id
            // that contains '\r' would come back split.
            get { return this.InnerGetValue("", "WorkEngines").Split(new []{'\r'},StringSplitOptions.RemoveEmptyEntries); }
            set { this.InnerSetValue(String.Join("\r",value), "WorkEngines"); }
        }

        public bool FilterIncludeSubdomain
        {
            get { return this.InnerGetValue(true, "FilterIncludeSubdomain"); }
            set { this.InnerSetValue(value, "FilterIncludeSubdomain"); }
        }

        public string FilterDomains
        {
            get { return this.InnerGetValue("", "FilterDomains"); }
            set { this.InnerSetValue(value, "FilterDomains"); }
        }

        public string FilterUrls
        {
            get { return this.InnerGetValue("", "FilterUrls"); }
            set { this.InnerSetValue(value, "FilterUrls"); }
        }

        internal static ConfigStore TestCreateConfigStore()
        {
            return CreateConfigStore(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "排名检测配置.db3"));
        }

        public void SaveEngineConfig(string engineId, string config)
        {
            // A null config is saved as an empty string, so GetEngineConfig gives an empty string
            // back rather than null.
            config = config ?? String.Empty;
            var id = GetEngineSaveId(engineId);
            this.SetValue(id, config);
        }

        public string GetEngineConfig(string engineId)
        {
            var id = GetEngineSaveId(engineId);
            return this.GetValue(id, string.Empty);
        }

        private string GetEngineSaveId(string engineId)
        {
            // Engine configs share the settings key space with the properties above, so engine id
            // "x" is stored under the key "EngineConfigx".
            return string.Format("EngineConfig{0}", engineId);
        }

        protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // The base schema is created first, and the keywords table and its index are then
            // built inside the same transaction.
            base.InitDataBase(connection, transaction);
            var db = new SqliteDbTool();
            var cols = new[] { db.CreateUniqueDataColumn("keyword", typeof(string),false) };
            db.CreateOrUpdateTable(connection, "keywords",cols,new []{"keyword"},transaction);
            db.CreateIndex(connection,string.Format("{0}keywordKeyIndex","keywords"),"keywords",new []{"keyword"},transaction);
        }

        public int AddKeywords(string[] lines)
        {
            // Blank and whitespace-only lines are removed before trimming, so no empty keyword is
            // inserted; the remaining lines are trimmed, so " seo " is stored as "seo".
            lines = Array.FindAll(lines,line=>!string.IsNullOrWhiteSpace(line));
            lines = Array.ConvertAll(lines,line=>line.Trim());
            Func<SQLiteConnection, SQLiteTransaction, int> callback = (connection, transaction) =>
                {
                    var param = lines.Select(line => new {keyword=line});
                    // INSERT OR REPLACE makes a row that conflicts with an existing one replace it
                    // instead of failing the batch.
                    var sql = string.Format("INSERT OR REPLACE INTO keywords ( keyword ) values ( @keyword ) ;");
                    // Dapper runs the statement once for each element of param and returns the
                    // total number of affected rows.
                    return connection.Execute(sql,param,transaction);
                };
            return this.ExecuteConnection(callback, false);
        }

        public string[] GetKeywrods()
        {
            Func<SQLiteConnection, SQLiteTransaction, string[]> fun
                = (connection, transaction) => connection.Query<string>("select keyword from keywords order by rowid;", transaction: transaction).ToArray();
            return this.QueryConnection(fun, true);
        }

        public int ClearKeywords()
        {
            Func<SQLiteConnection, SQLiteTransaction, int> fun
                = (connection, transaction) => connection.Execute("delete from keywords ;", transaction: transaction);
            return this.ExecuteConnection(fun, false);
        }

        public static ConfigStore CreateConfigStore(string dbpath)
        {
            var result = new ConfigStore();
            // Load is given the path and null for its second argument before the store is
            // returned.
            result.Load(dbpath, null);
            return result;
        }
    }
}
