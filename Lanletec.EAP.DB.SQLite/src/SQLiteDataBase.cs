/*
 * Holds one shared SQLite connection, opened when the object is built, plus per-thread
 * transactions. Each of those transactions gets its own newly opened connection and is kept in a
 * dictionary keyed by the Thread that began it. A single owner thread, _AsyncLock, is claimed by
 * BeginTransaction and given up only by ReleaseTransaction, so while one thread holds a
 * transaction another thread's BeginTransaction fails after its retries. The call order is
 * BeginTransaction, then commands through CurrentTransaction or Connection, then CommitTransaction
 * or RollbackTransaction, and finally ReleaseTransaction. Dispose closes the shared connection and
 * every connection still registered.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using System.Data;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite数据库对象。
    /// </summary>
    public class SQLiteDataBase : IDisposable
    {
        #region 私有成员

        /// <summary>
        /// 数据连接字符串。
        /// </summary>
        private string _ConnectionString;

        /// <summary>
        /// SQLite数据库连接对象。
        /// </summary>
        private SQLiteConnection _Connection;

        /// <summary>
        /// 线程锁。
        /// </summary>
        private Thread _AsyncLock;
        #endregion

        /// <summary>
        /// 获取数据库连接。
        /// </summary>
        public SQLiteConnection Connection
        {
            get
            {
                // A thread inside a transaction gets its transaction's connection; other threads
                // get the shared connection, which stays null after Close until Connect runs
                // again.
                if (this.CurrentConnection != null)
                {
                    return this.CurrentConnection;
                }
                else
                {
                    return _Connection;
                }
            }
        }

        /// <summary>
        /// 获取当前事务。
        /// </summary>
        public SQLiteTransaction CurrentTransaction
        {
            get
            {
                // The lookup is keyed by Thread.CurrentThread, so each thread sees only the
                // transaction it began itself.
                if (_TransactionMapping.ContainsKey(Thread.CurrentThread))
                {
                    return _TransactionMapping[Thread.CurrentThread].Key;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取当前数据库连接。
        /// </summary>
        public SQLiteConnection CurrentConnection
        {
            get
            {
                if (_TransactionMapping.ContainsKey(Thread.CurrentThread))
                {
                    // Returns the connection created for this thread's transaction, not the shared
                    // one.
                    return _TransactionMapping[Thread.CurrentThread].Value;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取或设置线程对应的事务对象。
        /// </summary>
        private Dictionary<Thread, KeyValuePair<SQLiteTransaction, SQLiteConnection>> _TransactionMapping =
            new Dictionary<Thread, KeyValuePair<SQLiteTransaction, SQLiteConnection>>();

        /// <summary>
        /// 构造器。通过“数据连接字符串”实例化本类。
        /// <example>
        /// <code>
        /// string connectionString = "Data Source=D:/SQLite.db";
        /// SQLiteDataBase sqliteDataBase = new SQLiteDataBase(connectionString);
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="connectionString">数据连接字符串。</param>
        public SQLiteDataBase(string connectionString)
        {
            _ConnectionString = connectionString;
            // The shared connection is opened during construction, so any failure to open it is
            // thrown from the constructor.
            Connect();
        }

        #region IDisposable 成员

        /// <summary>
        /// 关闭所有连接
        /// </summary>
        public void Dispose()
        {
            CloseAllConnections();
        }

        #endregion

        #region 数据库连接及关闭

        /// <summary>
        /// 连接数据库。
        /// </summary>
        public void Connect()
        {
            // lock(this) serializes Connect, Close, _GetLock and _ReleaseLock on this instance.
            lock (this)
            {
                // The connection is created only when needed, so Connect after Close builds a new
                // one, and a connection that is already open is left as it is.
                if (_Connection == null)
                {
                    _Connection = new SQLiteConnection(_ConnectionString);
                }
                if (_Connection.State == ConnectionState.Closed)
                {
                    _Connection.Open();
                }
            }
        }

        /// <summary>
        /// 关闭数据库，但该方法并不是在非开启事务时提交数据库，而应该是开启事务时提交数据库。
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                if (_Connection != null)
                {
                    _Connection.Close();
                    _Connection.Dispose();
                    // Nulling the field after disposal makes a later Connect create a fresh
                    // connection instead of reusing the disposed one.
                    _Connection = null;
                }
            }
        }

        /// <summary>
        /// 释放数据库连接池中所有连接。
        /// </summary>
        public void CloseAllConnections()
        {
            this.Close();
            KeyValuePair<SQLiteTransaction, SQLiteConnection>[] array =
                new KeyValuePair<SQLiteTransaction, SQLiteConnection>[_TransactionMapping.Count];
            _TransactionMapping.Values.CopyTo(array, 0);
            // Each registered transaction connection is closed and disposed, and the mapping is
            // then emptied, so afterwards CurrentTransaction returns null on every thread.
            foreach (KeyValuePair<SQLiteTransaction, SQLiteConnection> pair in array)
            {
                if (pair.Value != null)
                {
                    pair.Value.Close();
                    pair.Value.Dispose();
                }
            }
            _TransactionMapping.Clear();
        }

        #endregion

        #region 事务

        /// <summary>
        /// 启动一个事务。
        /// </summary>
        public void BeginTransaction()
        {
            // The defaults are Serializable isolation and 3 lock attempts, which means up to two
            // waits of 500 ms before the call fails.
            BeginTransaction(IsolationLevel.Serializable, 3);
        }

        /// <summary>
        /// 启动一个带自动尝试次数的事务。
        /// </summary>
        public void BeginTransaction(int tryTimes)
        {
            BeginTransaction(IsolationLevel.Serializable, tryTimes);
        }

        /// <summary>
        /// 启动一个带事务隔离级别的事务。
        /// <example>
        /// <para>Chaos。无法覆盖隔离级别更高的事务中的挂起的任何更改。</para>
        /// <para>ReadCommitted。在正在读取数据时保持共享锁，以避免脏读。</para>
        /// <para>RepeatableRead。在查询中使用的所有数据上放置锁，以防止其他用户更新这些数据，但仍可能出现幻像行。</para>
        /// <para>Serializable。在数据集上放置范围锁，以防止在事务完成之前由其他用户更新行或向数据集中插入行。</para>
        /// </example>
        /// </summary>
        /// <param name="isolationLevel">事务隔离级别。</param>
        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            // With a single attempt there is no wait: the call fails at once if another thread
            // owns the lock.
            BeginTransaction(isolationLevel, 1);
        }

        /// <summary>
        /// 启动一个带事务隔离级别的事务。
        /// <example>
        /// <para>Chaos。无法覆盖隔离级别更高的事务中的挂起的任何更改。</para>
        /// <para>ReadCommitted。在正在读取数据时保持共享锁，以避免脏读。</para>
        /// <para>RepeatableRead。在查询中使用的所有数据上放置锁，以防止其他用户更新这些数据，但仍可能出现幻像行。</para>
        /// <para>Serializable。在数据集上放置范围锁，以防止在事务完成之前由其他用户更新行或向数据集中插入行。</para>
        /// </example>
        /// </summary>
        /// <param name="isolationLevel">事务隔离级别。</param>
        /// <param name="tryTimes">获取数据库锁的尝试次数。</param>
        public void BeginTransaction(IsolationLevel isolationLevel, int tryTimes)
        {
            // The lock is taken before the existing-transaction check. Because the owning thread
            // can take it again, a second BeginTransaction on the same thread passes here and
            // fails on the next check.
            if (!_GetLock(tryTimes))
            {
                throw new SQLiteDbException(string.Concat(new object[] { "尝试 ", tryTimes, " 次没有获得数据库锁，数据库被 ", this._GetLockName(), " 占用！" }));
            }
            // When this throws, the lock stays with the calling thread, which already held it for
            // its first transaction.
            if (CurrentTransaction != null)
            {
                throw new SQLiteDbException("当前线程已经启动事务！");

            }
            // Each transaction runs on its own newly opened connection, not on the shared one, and
            // that pair is stored for the calling thread.
            SQLiteConnection cn = new SQLiteConnection(this._ConnectionString);
            cn.Open();
            SQLiteTransaction decTrans = cn.BeginTransaction(isolationLevel);
            _SetCurrentTransaction(decTrans, cn);
        }

        /// <summary>
        /// 提交当前事务。
        /// </summary>
        public void CommitTransaction()
        {
            SQLiteTransaction trans = this.CurrentTransaction;
            if (trans == null)
            {
                // With no transaction on this thread, the call does nothing.
                return;
            }
            // Commit and rollback leave the transaction and its connection registered and the lock
            // held, so ReleaseTransaction must follow to free them.
            trans.Commit();
        }

        /// <summary>
        /// 回滚当前事务。
        /// </summary>
        public void RollbackTransaction()
        {
            SQLiteTransaction trans = this.CurrentTransaction;
            if (trans == null)
            {
                return;
            }
            trans.Rollback();
        }

        /// <summary>
        /// 清理事务缓冲,释放锁和数据库链接
        /// </summary>
        public void ReleaseTransaction()
        {
            // Disposes the transaction, then closes and disposes its connection, and removes the
            // entry so that CurrentTransaction becomes null for this thread.
            if (_TransactionMapping.ContainsKey(Thread.CurrentThread))
            {
                _TransactionMapping[Thread.CurrentThread].Key.Dispose();
                _TransactionMapping[Thread.CurrentThread].Value.Close();
                _TransactionMapping[Thread.CurrentThread].Value.Dispose();
                _TransactionMapping.Remove(Thread.CurrentThread);
            }
            // Runs even when the thread has no transaction, and clears the lock only if the
            // calling thread owns it.
            _ReleaseLock();
        }

        #endregion

        #region 清空表

        /// <summary>
        /// 清空指定数据表。
        /// </summary>
        /// <param name="tableName">数据表名称。</param>
        /// <returns>成功更新的行数。</returns>
        public int ClearTable(string tableName)
        {
            // Goes through the calling thread's transaction, so BeginTransaction must have run on
            // this thread first.
            return SQLiteDBUtils.ClearTable(tableName, this);
        }

        #endregion

        #region 整理碎片

        /// <summary>
        /// 如果经常对数据库的数据进行删除之类操作,可能造成数据库的碎片过多,
        /// 使数据库"文件尺寸过大".可选择"数据库碎片整理"操作,将所有碎片
        /// 数据整理出来.
        /// </summary>
        public void VACUUM()
        {
            string strSQL = "VACUUM";
            // Uses Connection, so it runs on this thread's transaction connection when one exists
            // and on the shared connection otherwise.
            using (SQLiteCommand cmd = new SQLiteCommand(strSQL, this.Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        #region 私有方法

        private void _SetCurrentTransaction(SQLiteTransaction trans, SQLiteConnection connection)
        {
            // Replaces an existing entry for this thread or adds a new one; BeginTransaction
            // reaches this only when the thread has no transaction.
            if (_TransactionMapping.ContainsKey(Thread.CurrentThread))
            {
                _TransactionMapping[Thread.CurrentThread] =
                    new KeyValuePair<SQLiteTransaction, SQLiteConnection>(trans, connection);
            }
            else
            {
                _TransactionMapping.Add(Thread.CurrentThread,
                    new KeyValuePair<SQLiteTransaction, SQLiteConnection>(trans, connection));
            }
        }

        /// <summary>
        /// 获取锁名称。
        /// </summary>
        /// <returns>持有锁的线程名称。</returns>
        private string _GetLockName()
        {
            // Returns an empty string when no thread holds the lock, otherwise the owner's
            // Thread.Name for the error message.
            if (_AsyncLock == null)
            {
                return "";
            }
            else
            {
                return _AsyncLock.Name;
            }
        }

        /// <summary>
        /// 获得数据库锁，获得锁后，当前线程可使用数据库。
        /// </summary>
        /// <returns>获得锁的结果。</returns>
        private bool _GetLock()
        {
            lock (this)
            {
                // The lock can be re-entered by its owner: a thread that already holds it gets
                // true again, while any other thread gets false as long as it is held.
                if (_AsyncLock == null || _AsyncLock == Thread.CurrentThread)
                {
                    _AsyncLock = Thread.CurrentThread;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获得数据库锁，获得锁后，当前线程可使用数据库。
        /// </summary>
        /// <param name="tryTimes">尝试次数。</param>
        /// <returns>获得锁的结果。</returns>
        private bool _GetLock(int tryTimes)
        {
            // Zero or a negative number of attempts fails at once without trying.
            if (tryTimes <= 0)
            {
                return false;
            }

            int count = 0;
            while (true)
            {
                if (_GetLock())
                {
                    return true;
                }
                // Trace for tryTimes 3: attempts at about 0 ms, 500 ms and 1000 ms, then false
                // after the third failure. No sleep follows the last attempt.
                if (++count >= tryTimes)
                {
                    break;
                }
                Thread.Sleep(500);
            }
            return false;
        }

        /// <summary>
        /// 释放数据库锁。
        /// </summary>
        private void _ReleaseLock()
        {
            lock (this)
            {
                // Only the owner can release the lock; a call from any other thread leaves it
                // unchanged.
                if (_AsyncLock == Thread.CurrentThread)
                {
                    _AsyncLock = null;
                }
            }
        }

        #endregion
    }
}
