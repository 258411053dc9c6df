/*
 * Manages a file-backed SQLite database guarded by a reader-writer lock, which is shared
 * process-wide by default. Load stores the path and password and then runs the base class's
 * InitDb, so both must be set before any lock-and-transaction helper runs. Each later connection
 * is built on demand from those two fields through GetConnection, returned unopened, and opened by
 * the base class.
 */
using System.Data.SQLite;
using System.Threading;

namespace X.CommLib.DbTools
{
    public abstract class SqliteDataManager : SqliteDataManagerBase
    {
        /// <summary>
        /// Shared by every instance built with the default constructor or a null lock, so such
        /// managers exclude each other's writes even across different database files.
        /// </summary>
        public static readonly ReaderWriterLockSlim GlobalLockSlim = new ReaderWriterLockSlim();

        private string dataBasePath;

        private string dataPassword;

        protected SqliteDataManager(ReaderWriterLockSlim lockSlim) : base(lockSlim)
        {
            // The base constructor has already stored lockSlim or a fresh lock; this replaces a
            // null argument with GlobalLockSlim instead.
            LockSlim = lockSlim ?? GlobalLockSlim;
        }

        protected SqliteDataManager(bool useGlobalLock = true) : this(useGlobalLock ? GlobalLockSlim : new ReaderWriterLockSlim())
        {
        }

        public string DataBasePath => dataBasePath;

        public virtual void Load(string dbpath, string password = null)
        {
            dataBasePath = dbpath;

            dataPassword = password;

            InitDb();
        }

        protected SQLiteConnection OpenConnection(string dbpath, string password, bool open = true)
        {
            var dbtool = new SqliteDbTool();

            var connection = dbtool.CreateConnection(dbpath, password, true);

            // GetConnection passes false, leaving the base class to open the connection and
            // dispose it if opening fails.
            if (open)
            {
                connection.Open();
            }

            return connection;
        }

        protected void TrySetValues<T>(System.Collections.Generic.IDictionary<string, object> values, string key, T? value) where T : struct
        {
            if (value == null)
            {
                return;
            }

            if (values.ContainsKey(key))
            {
                // An existing key is overwritten, so the last call wins, and the underlying value
                // is stored rather than the nullable wrapper.
                values[key] = value.Value;
            }
            else
            {
                values.Add(key, value.Value);
            }
        }

        protected void TrySetValues(System.Collections.Generic.IDictionary<string, object> values, string key, object value)
        {
            if (value == null)
            {
                return;
            }

            if (values.ContainsKey(key))
            {
                values[key] = value;
            }
            else
            {
                values.Add(key, value);
            }
        }

        public override SQLiteConnection GetConnection()
        {
            return OpenConnection(dataBasePath, dataPassword, false);
        }
    }
}
