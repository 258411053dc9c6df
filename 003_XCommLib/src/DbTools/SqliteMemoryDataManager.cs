using System.Threading;
using System.Data.SQLite;
using X.CommLib.Logs;

namespace X.CommLib.DbTools
{
    public abstract class SqliteMemoryDataManager : SqliteDataManagerBase
    {
        protected SqliteMemoryDataManager(ReaderWriterLockSlim lockSlim) : base(lockSlim)
        {
        }

        public void Load()
        {
            // Each OpenConnection call gets a fresh in-memory connection, so tables created here
            // exist only on the connection that InitDb opened and then disposed.
            InitDb();
        }

        /// <summary>
        /// 直接创建一个连接
        /// </summary>
        /// <returns></returns>
        public override SQLiteConnection GetConnection()
        {
            var dbTool = new SqliteDbTool();
            var connection = dbTool.CreateMemoryConnection(string.Empty);
            return connection;
        }
    }
}
