using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite数据库访问类。
    /// </summary>
    public class SQLiteDao
    {
        /// <summary>
        /// The dao holds no connection of its own; every call goes through this database object and
        /// its per-thread transaction.
        /// </summary>
        private SQLiteDataBase _DataBase;

        /// <summary>
        /// 构造器。通过一个 SQLite 数据库实例 创建 SQLite 数据库访问类 实例。
        /// </summary>
        /// <param name="database">SQLite 数据库实例。</param>
        public SQLiteDao(SQLiteDataBase database)
        {
            _DataBase = database;
        }

        /// <summary>
        /// 获取 SQLite 数据库对象。
        /// </summary>
        public SQLiteDataBase DataBase
        {
            get { return _DataBase; }
        }

        /// <summary>
        /// 获取数据库连接。
        /// </summary>
        public SQLiteConnection Connection
        {
            get { return _DataBase.Connection; }
        }

        /// <summary>
        /// 获取当前事务。
        /// </summary>
        public SQLiteTransaction CurrentTransaction
        {
            // Null when the calling thread has not begun a transaction, in which case the
            // SQLiteDBUtils calls fail when reading trans.Connection.
            get { return DataBase.CurrentTransaction; }
        }

        /// <summary>
        /// 获取当前数据库连接。
        /// </summary>
        public SQLiteConnection CurrentConnection
        {
            get { return DataBase.CurrentConnection; }
        }

        /// <summary>
        /// 向数据表插入对象。
        /// </summary>
        /// <param name="obj">需要插入的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <returns>成功插入的行数。</returns>
        public int Insert(Object obj, string tableName)
        {
            // Runs in the calling thread's transaction, so BeginTransaction must have been called
            // on the same thread first.
            return SQLiteDBUtils.Insert(obj, tableName, this.DataBase);
        }

        /// <summary>
        /// 向数据表插入对象列表。
        /// </summary>
        /// <typeparam name="T">插入对象类型。</typeparam>
        /// <param name="list">要插入的对象列表。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <returns>成功插入的行数。</returns>
        public int InsertList<T>(List<T> list, string tableName)
        {
            return SQLiteDBUtils.InsertList(list, tableName, this.DataBase);
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <returns>成功更新的行数。</returns>
        public int Update(object obj, string tableName, string whereField)
        {
            return SQLiteDBUtils.Update(obj, tableName, whereField, this.DataBase);
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <returns>成功更新的行数。</returns>
        public int Update(object obj, string tableName, string[] whereFields)
        {
            return SQLiteDBUtils.Update(obj, tableName, whereFields, this.DataBase);
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <returns>成功更新的行数。</returns>
        public int UpdateList<T>(List<T> list, string tableName, string whereField)
        {
            return SQLiteDBUtils.UpdateList(list, tableName, whereField, this.DataBase);
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <returns>成功更新的行数。</returns>
        public int UpdateList<T>(List<T> list, string tableName, string[] whereFields)
        {
            return SQLiteDBUtils.UpdateList(list, tableName, whereFields, this.DataBase);
        }

        /// <summary>
        /// 清空指定数据表。
        /// </summary>
        /// <param name="tableName">数据表名称。</param>
        /// <returns>成功更新的行数。</returns>
        public int ClearTable(string tableName)
        {
            // Deletes every row of the table inside the current thread's transaction; nothing is
            // removed until that transaction commits.
            return SQLiteDBUtils.ClearTable(tableName, this.DataBase);
        }
    }
}
