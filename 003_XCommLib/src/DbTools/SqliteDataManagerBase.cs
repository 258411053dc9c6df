/*
 * Runs SQLite work under a reader-writer lock, with one transaction per call. Subclasses supply an
 * unopened connection through GetConnection and the schema through InitDataBase, and
 * OpenConnection opens that connection. InitDb, CleanTables and ExecuteConnection each take the
 * lock, open a connection and begin a transaction. They commit on success, roll back and rethrow
 * on failure, and release the lock in finally. Reads take the read lock so they can overlap, while
 * writes take the exclusive write lock.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using System.Threading;
using Dapper;
using X.CommLib.Logs;

namespace X.CommLib.DbTools
{
    public abstract class SqliteDataManagerBase : NormalLogginger
    {
        /// <summary>
        /// Subclass constructors may replace this after the base constructor runs, as
        /// SqliteDataManager does.
        /// </summary>
        protected ReaderWriterLockSlim LockSlim;

        protected SqliteDataManagerBase(ReaderWriterLockSlim lockSlim)
        {
            LockSlim = lockSlim ?? new ReaderWriterLockSlim();
        }

        #region 抽象

        protected abstract void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction);

        public abstract SQLiteConnection GetConnection();

        #endregion

        protected int CleanTables(params string[] tableNames)
        {
            var dbtool = new SqliteDbTool();

            try
            {
                EnterWriteLock();

                using (var connection = OpenConnection())
                {
                    var transaction = connection.BeginTransaction();
                    try
                    {
                        // With no table names, results is empty and the count is 0.
                        var commands = Array.ConvertAll(tableNames, tablename => $"delete from {dbtool.FormatColumnName(tablename)} ;");

                        var results = Array.ConvertAll(commands, sql =>

                            connection.Execute(sql, transaction)
                        );


                        transaction.Commit();

                        // Returns the largest per-table count, not the sum: deleting 3 rows from
                        // one table and 5 from another returns 5.
                        return results.DefaultIfEmpty().Max();
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected void EnterWriteLock()
        {
            LockSlim.EnterWriteLock();
        }

        protected void ExitWriteLock()
        {
            LockSlim.ExitWriteLock();
        }

        protected void EnterReadLock()
        {
            LockSlim.EnterReadLock();
        }

        protected void ExitReadLock()
        {
            LockSlim.ExitReadLock();
        }

        /// <summary>
        /// The lock is held for the whole call, including func. With the default no-recursion
        /// policy, which every lock this code creates uses, calling another of these helpers from
        /// inside func on the same thread throws LockRecursionException.
        /// </summary>
        protected T ExecuteConnection<T>(Func<SQLiteConnection, SQLiteTransaction, T> func, bool isReadonly = false)
        {
            try
            {
                if (isReadonly)
                {
                    this.EnterReadLock();
                }
                else
                {
                    this.EnterWriteLock();
                }

                using (var connection = OpenConnection())
                {
                    var transaction = connection.BeginTransaction();
                    try
                    {
                        // The result is returned only after Commit succeeds; a throw from func or
                        // from Commit rolls back and propagates.
                        var values = func(connection, transaction);

                        transaction.Commit();

                        return values;
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            finally
            {
                if (isReadonly)
                {
                    this.ExitReadLock();
                }
                else
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same as ExecuteConnection but defaulting to the shared read lock, so concurrent queries
        /// don't block each other while a writer waits for all of them.
        /// </summary>
        protected T QueryConnection<T>(Func<SQLiteConnection, SQLiteTransaction, T> func, bool isReadonly = true)
        {
            return this.ExecuteConnection(func, isReadonly);
        }

        /// <summary>
        /// Runs the subclass schema setup atomically: if InitDataBase throws, none of its changes
        /// are kept.
        /// </summary>
        protected void InitDb()
        {
            try
            {
                EnterWriteLock();

                using (var connection = OpenConnection())
                {
                    var transaction = connection.BeginTransaction();
                    try
                    {
                        InitDataBase(connection, transaction);

                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The caller owns the returned open connection and must dispose it; if Open fails, the
        /// connection is disposed here before the exception propagates.
        /// </summary>
        public SQLiteConnection OpenConnection()
        {
            var connection = GetConnection();
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }
    }
}
