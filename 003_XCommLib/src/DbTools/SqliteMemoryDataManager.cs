using System;
using System.Threading;
using System.Data.SQLite;
using X.CommLib.Logs;

namespace X.CommLib.DbTools
{
    public abstract class SqliteMemoryDataManager : SqliteDataManagerBase
    {
        /// <summary>
        /// 本管理器的共享内存数据库
        /// </summary>
        private readonly string _memoryUri = $"file:{Guid.NewGuid():N}?mode=memory&cache=shared";

        /// <summary>
        /// 保持内存数据库存在的连接
        /// </summary>
        private SQLiteConnection _keepConnection;

        protected SqliteMemoryDataManager(ReaderWriterLockSlim lockSlim) : base(lockSlim)
        {
        }

        public void Load()
        {
            // Every connection opens the same shared in-memory database, which lives as long as
            // the connection kept here stays open, so the tables InitDb makes stay.
            _keepConnection = _keepConnection ?? OpenConnection();
            InitDb();
        }

        /// <summary>
        /// 直接创建一个连接
        /// </summary>
        /// <returns></returns>
        public override SQLiteConnection GetConnection()
        {
            return new SQLiteConnection($"FullUri={_memoryUri}");
        }
    }
}
