/*
 * Stores and queries chat message rows of table T_FRIENDMSG through the SQLiteDao base, typed as
 * FriendMsg. Inserts and keyed updates go through SQLiteDBUtils, and a negative result from them
 * is reported as false. Read methods open a command on the base Connection and return what
 * SQLiteDBUtils builds from the reader, filtered by session, sender or status and ordered by
 * OBJID. excSql, Clear and updateForid instead run on the connection of base.CurrentTransaction,
 * so a transaction must be open before they are called.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;

namespace IMTalkDB.DAOObject
{
    public class DaoFriendsMsg : SQLiteDao
    {
        /// <summary>
        /// Fixed table name, concatenated into every SQL string below, so all reads and writes of
        /// this class hit this one table.
        /// </summary>
        private string tablename = "T_FRIENDMSG";

        /// <summary>
        /// Internal, so only code in this assembly creates it; the database goes to SQLiteDao,
        /// which supplies the DataBase, Connection and CurrentTransaction used below.
        /// </summary>
        internal DaoFriendsMsg(SQLiteDataBase database)
            : base(database)
        {

        }

        public bool Insert(FriendMsg _user)
        {
            // SQLiteDBUtils.Insert returns an int; any negative value counts as failure, zero or
            // more as success.
            if (SQLiteDBUtils.Insert(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        public bool InsertList(List<FriendMsg> _user)
        {
            // The whole list goes to SQLiteDBUtils in one call; a negative result gives false.
            if (SQLiteDBUtils.InsertList<FriendMsg>(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        public bool updateForUUid(FriendMsg _user)
        {
            // Matched on the OBJID column, so _user.OBJID must hold the serial of an existing row;
            // a negative result gives false.
            if (SQLiteDBUtils.Update(_user, tablename, "OBJID", DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        public int getfriendmsgMax()
        {
            int uuid = 0;
            // MAX gives the highest stored serial; the alias objidmax is the name read back below.
            string sql = "select max(OBJID) as objidmax from  " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    // uuid stays 0 if no row is read.
                    if (reader.Read())
                    {
                        uuid = SQLiteReaderUtils.GetInt(reader, "objidmax");
                    }
                }
            }
            return uuid;
        }

        public int getFiendsMsgRecord(string session)
        {
            int uuid = 0;
            // Counts one session's rows; the count reuses the alias objidmax, so the same read as
            // getfriendmsgMax applies.
            string sql = "select count(*) as objidmax from  " + tablename + " where SESSIONID=@session";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@session", session);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        uuid = SQLiteReaderUtils.GetInt(reader, "objidmax");
                    }
                }
            }
            return uuid;
        }


        public List<FriendMsg> getMsgList(string friendid)
        {
            // Only rows whose FROMID equals friendid, lowest OBJID first, with no row limit.
            string sql = "select * from " + tablename + " where FROMID= @friendid  order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@friendid", friendid);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public List<FriendMsg> getMsgList(int objid, string friendid)
        {
            // OBJID >= objid is inclusive, so objid 40 returns row 40 itself plus 41, 42 and so on
            // from that sender; objid goes into the text while friendid is bound.
            string sql = "select * from " + tablename + " where OBJID >= " + objid + " and  FROMID=@friendid order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@friendid", friendid);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }

        public List<FriendMsg> getMsgFriendAndMeList(int objid, string friendid)
        {
            // The int objid is compared with FROMID, not OBJID, so the result merges rows from two
            // senders. Example: objid 7 and friendid "12" give FROMID = 7 or FROMID = '12'.
            string sql = "select * from " + tablename + " where  FROMID = " + objid + " or  FROMID=@friendid order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@friendid", friendid);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public List<FriendMsg> getMsgFriendAndMeList(string session)
        {
            string sql = "select * from " + tablename + " where  SESSIONID=@session  order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@session", session);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public List<FriendMsg> getMsgFriendAndMeList(string session, int objid)
        {
            // OBJID < objid is exclusive: objid 100 returns only the session's rows with serials
            // below 100, oldest first.
            string sql = "select * from " + tablename + " where  SESSIONID=@session and OBJID <" + objid+" order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@session", session);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public List<FriendMsg> getMsgFriendAndMeList(string session,int page,int pagecount,int objid)
        {
            // page goes straight into OFFSET, so it counts rows, not pages: page 20 with pagecount
            // 10 skips 20 matching rows below objid and returns the next 10 in ascending OBJID.
            string sql = "select * from " + tablename + " where  SESSIONID=@session and  objid < " + objid + " order by OBJID ASC  LIMIT "+pagecount+" OFFSET "+page;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@session", session);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public List<FriendMsg> getMsgFriendAndMeList(string session, int page, int pagecount)
        {
            // Descending order puts the newest serials at offset 0: page 0 with pagecount 20
            // returns the session's 20 highest OBJIDs, newest first.
            string sql = "select * from " + tablename + " where  SESSIONID=@session  order by OBJID DESC LIMIT " + pagecount + " OFFSET " + page;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@session", session);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }


        public List<FriendMsg> getMsgFriendAndMeList(int objid, string friendid, string stat)
        {
            // The parentheses keep the OR together so the STAT filter applies to both senders;
            // without them STAT would bind only to the friendid branch.
            string sql = "select * from " + tablename + " where  (FROMID = " + objid + " or  FROMID=@friendid) and STAT=@stat order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@friendid", friendid);
                cmd.Parameters.AddWithValue("@stat", stat);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }

        public List<FriendMsg> getMsgFriendforStartList(string stat)
        {
            // Every row with the given STAT, across all sessions and senders.
            string sql = "select * from " + tablename + " where  STAT=@stat order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@stat", stat);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<FriendMsg>(reader);
                }
            }
        }
        public FriendMsg getMsgObj(string stat)
        {
            // The string argument stat is bound to @objid and compared with OBJID;
            // SQLiteDBUtils.Read turns the reader into a single FriendMsg.
            string sql = "select * from " + tablename + " where  OBJID=@objid order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@objid", stat);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<FriendMsg>(reader);
                }
            }
        }

        public FriendMsg getMsgId(string msgid)
        {
            // If several rows share the MID, ascending OBJID puts the lowest serial first in the
            // reader.
            string sql = "select * from " + tablename + " where  MID=@msgid order by OBJID ASC";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@msgid", msgid);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<FriendMsg>(reader);
                }
            }
        }


        public void excSql(string sql)
        {
            // Runs caller-built SQL inside the open transaction; CurrentTransaction is
            // dereferenced, so calling without one throws NullReferenceException.
            SQLiteTransaction CurrentTransaction = base.CurrentTransaction;
            SQLiteConnection CurrentConnection = CurrentTransaction.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, CurrentConnection, CurrentTransaction))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public void Clear()
        {
            SQLiteTransaction CurrentTransaction = base.CurrentTransaction;
            SQLiteConnection CurrentConnection = CurrentTransaction.Connection;
            // No WHERE clause, so every row is deleted; the change is kept only when the
            // surrounding transaction commits.
            string sql = "delete from " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, CurrentConnection, CurrentTransaction))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public bool updateForid(int friendsid,int p)
        {
            SQLiteTransaction CurrentTransaction = base.CurrentTransaction;
            SQLiteConnection CurrentConnection = CurrentTransaction.Connection;
            // Both ints are written as quoted literals. Example: friendsid 1005 and p 1 give
            // UPDATE T_FRIENDMSG SET STAT = '1' WHERE FROMID = '1005'.
            string sql = "UPDATE " + tablename + " SET STAT = '" + p + "' WHERE FROMID = '" + friendsid + "'";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, CurrentConnection, CurrentTransaction))
            {
                cmd.ExecuteNonQuery();
            }
            // true whenever ExecuteNonQuery does not throw, even if no row matched.
            return true;
        }
    }
}
