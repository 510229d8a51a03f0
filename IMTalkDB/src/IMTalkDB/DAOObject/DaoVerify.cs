/*
 * Reads and writes rows of the T_VERIFY table through SQLiteDao. Inserts and the update go through
 * SQLiteDBUtils. DeleteAll and excSql run inside CurrentTransaction, while the queries and both
 * clearSysNotify overloads run on Connection without one. Lookups by UID come in two forms:
 * getVerify writes an Int64 into the SQL text, whereas loadSysNotify and clearSysNotify(string)
 * bind it as the @uid parameter. getVerifylst() and LoglastRecord both sort on st descending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using MIVATIX.DBComm;
using Lanletec.EAP.DB;
using System.Data.SQLite;

namespace IMTalkDB.DAOObject
{
    public class DaoVerify : SQLiteDao
    {
        /// <summary>
        /// Some queries name t_verify directly instead of using this field; SQLite matches table
        /// names without regard to case, so both reach the same table.
        /// </summary>
        private string tablename = "T_VERIFY";
        internal DaoVerify(SQLiteDataBase database) : base(database) { }

        /// <summary>
        /// Returns SQLiteDBUtils.Insert's result unchanged instead of a Boolean, so the caller
        /// decides what a negative value means.
        /// </summary>
        public Int32 Insert(DBObject.Verify _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }
        public Boolean InsertList(List<DBObject.Verify> _user)
        {
            if (SQLiteDBUtils.InsertList<DBObject.Verify>(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A transaction must be current, since trans.Connection is read directly and the command
        /// joins that transaction. Always returns true; a failed delete surfaces as an exception.
        /// </summary>
        public Boolean DeleteAll()
        {
            string sSql = "delete from " + tablename + "";
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sSql, conn, trans))
            {
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        public void excSql(string sql)
        {
            // Same precondition as DeleteAll; the caller's SQL is executed as given and its row
            // count is ignored.
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }

        ///验证事件通知获取
        /// <summary>
        /// 获取指定UID
        /// </summary>
        public DBObject.Verify getVerify(Int64  userid)
        {
            // userid is formatted into the text, so 1001 gives where UID = 1001.
            string ssql = "select * from " + tablename + " where UID = " + userid + "";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<DBObject.Verify>(reader);
            }
        }
        ///验证事件通知获取
        /// <summary>
        /// 获取指定阅读状态的消息
        /// </summary>
        public List<IMTalkDB.DBObject.Verify> getVerifylst(int readed)
        {
            // readed is compared as a number, so 0 gives where READED = 0.
            string ssql = "select * from " + tablename + " where READED = " + readed + "";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<IMTalkDB.DBObject.Verify>(reader);
            }
        }
        /// <summary>
        /// 获取全部消息
        /// </summary>
        public List<IMTalkDB.DBObject.Verify> getVerifylst()
        {
            string ssql = "select * from " + tablename + " order by st desc";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<IMTalkDB.DBObject.Verify>(reader);
            }
        }

        #region 验证通知

        /// <summary>
        /// 加载某个用户的验证通知
        /// </summary>
        public DBObject.Verify loadSysNotify(string acc)
        {
            string ssql = "select * from " + tablename
                + " where UID = @uid";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            {
                // acc is bound as a parameter, so quotes in it need no escaping.
                cmd.Parameters.AddWithValue("@uid", acc);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<DBObject.Verify>(reader);
                }
            }
        }

        public DBObject.Verify LoglastRecord()
        {
            // limit 0,1 means offset 0, count 1 in SQLite, so only the row with the largest st is
            // read.
            string ssql = "select * from t_verify  order by st DESC limit 0,1";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<DBObject.Verify>(reader);
            }
        }

        public Boolean updateForUUid(DBObject.Verify sysnotify)
        {
            // The row to change is matched on its UID column.
            if (SQLiteDBUtils.Update(sysnotify, tablename, "UID", DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清空所有记录的验证通知
        /// </summary>
        public void clearSysNotify()
        {
            // Unlike DeleteAll, this runs on Connection without a transaction, yet it also removes
            // every row.
            string ssql = "delete from t_verify ";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 清空某个记录的验证通知
        /// </summary>
        /// <param name="uid"></param>
        public void clearSysNotify(string uid)
        {
            string ssql = "delete from t_verify where UID=@uid";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            {
                // Only rows whose UID equals uid are removed.
                cmd.Parameters.AddWithValue("@uid", uid);
                cmd.ExecuteNonQuery();
            }
        }

        #endregion 验证通知
    }
}
