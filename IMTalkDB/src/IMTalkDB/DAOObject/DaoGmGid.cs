/*
 * Reads and writes rows of the SQLite table T_GM_GID. Each row is keyed by an integer OBJID,
 * grouped by SESSIONID and carries MID, MSGTYPE and STAT columns. Inserts and the OBJID-keyed
 * update go through SQLiteDBUtils with the DataBase inherited from SQLiteDao, and row queries map
 * reader rows to GmGid objects with SQLiteDBUtils.Read or ReadList. Queries run on the inherited
 * Connection outside any transaction. By contrast, excsq, delGroupsGmGid, Clear and updateGroupid
 * take CurrentTransaction and its connection, so a transaction must be open before calling them,
 * and its commit or rollback decides whether their changes last.
 */
using System.Collections.Generic;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;
using System.Data.SQLite;

namespace IMTalkDB.DAOObject
{
    public class DaoGmGid : SQLiteDao
    {
        /// <summary>
        /// Table name concatenated into every statement below, so all methods of this class touch
        /// only T_GM_GID.
        /// </summary>
        private string tablename = "T_GM_GID";
        /// <summary>
        /// Internal, so only code in this assembly can create the DAO; the database handle is
        /// passed to SQLiteDao, which provides the DataBase, Connection and CurrentTransaction
        /// members used below.
        /// </summary>
        internal DaoGmGid(SQLiteDataBase database) : base(database) { }
        /// <summary>
        /// Returns SQLiteDBUtils.Insert's integer result unchanged; unlike InsertList, no
        /// negative-to-false mapping is applied here.
        /// </summary>
        public int Insert(GmGid _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }
        /// <summary>
        /// Treats a negative count from SQLiteDBUtils.InsertList as failure; a result of zero or
        /// more returns true.
        /// </summary>
        public bool InsertList(List<GmGid> _user)
        {
            if (SQLiteDBUtils.InsertList<GmGid>(_user, tablename, DataBase) < 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Despite the method name, the row to update is matched by the OBJID column. A negative
        /// result from SQLiteDBUtils.Update becomes false and any other value true.
        /// </summary>
        public bool updateForUUid(GmGid _user)
        {
            if (SQLiteDBUtils.Update(_user, tablename, "OBJID", DataBase) < 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns the largest OBJID in the whole table, across all sessions. _max stays 0 only if
        /// the reader yields no row; the NULL that max() gives for an empty table is left to
        /// SQLiteReaderUtils.GetInt.
        /// </summary>
        public int GetGmGidMax()
        {
            int _max = 0;
            string sql = "select max(OBJID) as objidmax from  " + tablename;
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        _max = SQLiteReaderUtils.GetInt(reader, "objidmax");
                    }
                }
            }

            return _max;
        }
        /// <summary>
        /// Counts the rows of one session despite the objidmax alias; for example, three rows with
        /// that SESSIONID give 3.
        /// </summary>
        public int GetGmGidMaxRecordCount(string sessionid)
        {
            int _max = 0;
            string sql = "select count(*) as objidmax from  " + tablename + " where SESSIONID = @sessionid";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@sessionid", sessionid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        _max = SQLiteReaderUtils.GetInt(reader, "objidmax");
                    }
                }
            }

            return _max;
        }

        public List<GmGid> getGmGidList(int objid, string groupid)
        {
            // objid is an int, so its concatenated text is digits only; rows with MSGTYPE 0 are
            // skipped and the rest come lowest OBJID first.
            string sql = "select * from " + tablename + " where OBJID>" + objid + " and SESSIONID=@groupid and MSGTYPE!=0 order by OBJID ASC";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@groupid", groupid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }

        /// <summary>
        /// page is passed straight to OFFSET, so it counts rows, not pages. For example, pagecount
        /// 20 and page 40 skip the 40 highest matching OBJIDs and return the next 20.
        /// </summary>
        public List<GmGid> getGmGidList(int objid, string groupid, int pagecount, int page)
        {
            //倒序查询
            string sql = "select * from " + tablename + " where OBJID>" + objid + " and SESSIONID=@groupid and MSGTYPE!=0 order by OBJID DESC LIMIT "+pagecount+" OFFSET "+page;
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@groupid", groupid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }
        /// <summary>
        /// Returns every row with the given MID in that session, not just one, ordered by OBJID
        /// ascending.
        /// </summary>
        public List<GmGid> getGmGidforidAndGroupIdList(string gmgidid, string groupid)
        {
            string sql = "select * from " + tablename + " where MID=@mid and SESSIONID=@groupid order by OBJID ASC";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@mid", gmgidid);
                command.Parameters.AddWithValue("@groupid", groupid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }
        /// <summary>
        /// Same OBJID window and session as the two-argument overload, but filters on STAT equal to
        /// the start string instead of excluding MSGTYPE 0.
        /// </summary>
        public List<GmGid> getGmGidList(int objid, string groupid,string start)
        {
            string sql = "select * from " + tablename + " where OBJID>" + objid + " and SESSIONID=" 
                + "@groupid and STAT = @stat order by OBJID ASC";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@groupid", groupid);
                command.Parameters.AddWithValue("@stat", start);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }
        /// <summary>
        /// 查找编号不超过指定值的消息
        /// </summary>
        /// <param name="objid"></param>
        /// <param name="groupid"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public List<GmGid> getGmGidList(int objid, string groupid, int start)
        {
            // Bounds OBJID on both sides, with objid exclusive and start inclusive. For example,
            // objid 10 and start 15 return OBJIDs 11 to 15, and a start no greater than objid
            // matches no rows.
            string sql = "select * from " + tablename + " where OBJID>" + objid + " and SESSIONID="
                + "@groupid and OBJID <= " + start + " order by OBJID ASC";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@groupid", groupid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }

        /// <summary>
        /// 根据状态查询数据库记录
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public List<GmGid> getGmGidforStartList(string start)
        {
            // Filters on STAT alone, across all sessions.
            string sql = "select * from " + tablename + " where STAT = @stat order by OBJID ASC";

            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@stat", start);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GmGid>(reader);
                }
            }
        }

        /// <summary>
        /// 获取消息
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public GmGid getMsgObj(string start)
        {
            // The string argument is bound as the OBJID to match, and SQLiteDBUtils.Read maps the
            // row it reads.
            string sql = "select * from " + tablename + " where OBJID = @objid order by OBJID ASC";
            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@objid", start);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<GmGid>(reader);
                }
            }
        }
        /// <summary>
        /// 在当前事务中执行SQL语句
        /// </summary>
        /// <param name="sql"></param>
        public void excsq(string sql)
        {
            // Runs the caller's SQL text as-is on the current transaction's connection, so the
            // statement commits or rolls back with that transaction; nothing is returned, not even
            // a row count.
            SQLiteTransaction trans = this.CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            using (SQLiteCommand command = new SQLiteCommand(sql, conn, trans))
            {
                command.ExecuteNonQuery();
            }
        }

         /// <summary>
         /// Ordering by OBJID ascending puts the lowest OBJID first among rows that share a MID.
         /// </summary>
         public GmGid getMsgId(string msgid)
        {
            string sql = "select * from " + tablename + " where MID = @mid order by OBJID ASC";


            using (SQLiteCommand command = new SQLiteCommand(sql, this.Connection))
            {
                command.Parameters.AddWithValue("@mid", msgid);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<GmGid>(reader);
                }
            }   
        }


        public void delGroupsGmGid(long groupID)
        {
            // groupID is a long, so the concatenated literal is digits only; this removes every
            // row of that session inside the current transaction.
            string sql = "delete from " + tablename + " where SESSIONID=" + groupID;
            SQLiteTransaction trans = this.CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            using (SQLiteCommand command = new SQLiteCommand(sql, conn, trans))
            {
                command.ExecuteNonQuery();
            }
        }


        public void Clear()
        {
            // Deletes every row of the table with no filter, inside the current transaction, so a
            // rollback restores them.
            string sql = "delete from " + tablename;
            SQLiteTransaction trans = this.CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            using (SQLiteCommand command = new SQLiteCommand(sql, conn, trans))
            {
                command.ExecuteNonQuery();
            }
        }

        public bool updateGroupid(int groupid, int stat)
        {
            SQLiteTransaction trans = this.CurrentTransaction;
            SQLiteConnection conn = trans.Connection;
            // Both ints are written as quoted literals, and rows already at STAT '-1' never have
            // that value overwritten. The method returns true whenever ExecuteNonQuery does not
            // throw.
            string sql = "UPDATE " + tablename + " SET STAT = '" + stat + "' WHERE SESSIONID = '" + groupid + "' and STAT!='-1'";
            using (SQLiteCommand command = new SQLiteCommand(sql, conn, trans))
            {
                command.ExecuteNonQuery();
            }
            return true;
        }
    }
}
