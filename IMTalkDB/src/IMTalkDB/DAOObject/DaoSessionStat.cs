/*
 * Reads and writes rows of the T_SESSIONSTAT table on top of SQLiteDao, using its DataBase and
 * Connection members. Inserts and the update hand the object to SQLiteDBUtils and turn its result
 * into a Boolean. Queries build SQL text, run it on Connection and map rows with
 * SQLiteDBUtils.Read or ReadList. Both delete methods act only while DataBase.CurrentTransaction
 * is set; with no transaction they return without deleting anything.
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
    public class DaoSessionStat : SQLiteDao
    {
        private string tablename = "T_SESSIONSTAT";
        internal DaoSessionStat(SQLiteDataBase database) : base(database) { }


        /// <summary>
        /// Only a negative result from SQLiteDBUtils.Insert counts as failure, so a result of 0
        /// still returns true.
        /// </summary>
        public Boolean Insert(DBObject.SessionStat _user)
        {
            if (SQLiteDBUtils.Insert(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }
        public Boolean InsertList(List<DBObject.SessionStat> _user)
        {
            if (SQLiteDBUtils.InsertList<DBObject.SessionStat>(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The row to change is found by its SESSIONID column.
        /// </summary>
        public Boolean updateForUUid(DBObject.SessionStat _user)
        {
            if (SQLiteDBUtils.Update(_user, tablename, "SESSIONID", DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        public List<DBObject.SessionStat> getAllList()
        {
            // ISTOP sorts ascending, then CRTTIME descending, so among rows with equal ISTOP the
            // largest CRTTIME comes first.
            string ssql = "select * from " + tablename + " order by ISTOP,CRTTIME DESC";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<DBObject.SessionStat>(reader);
            }
        }

        public DBObject.SessionStat getSessionID(int sessionid)
        {
            // The int is written straight into the SQL text, so 42 gives where SESSIONID = 42.
            string ssql = "select * from " + tablename + " where SESSIONID = " + sessionid + "";
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<DBObject.SessionStat>(reader);
            }
        }

        public void deleteSessionID(int sessionid)
        {
            SQLiteTransaction trans = DataBase.CurrentTransaction;
            if (null != trans)
            {
                // The command runs on the transaction's connection, not on Connection.
                SQLiteConnection conn = trans.Connection;
                string ssql = "delete  from " + tablename + " where SESSIONID = " + sessionid + "";
                using (SQLiteCommand cmd = new SQLiteCommand(ssql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }


        public void clearSessionID()
        {
            SQLiteTransaction trans = DataBase.CurrentTransaction;
            if (null != trans)
            {
                SQLiteConnection conn = trans.Connection;
                // There is no WHERE clause, so every row of the table is deleted.
                string ssql = "delete  from " + tablename + "";
                using (SQLiteCommand cmd = new SQLiteCommand(ssql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The caller's SQL runs on Connection as given, outside any transaction, and the
        /// affected-row count is discarded.
        /// </summary>
        public void excSql(string ssql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(ssql, Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }



    }
}
