/*
 * Manages friend rows in T_FRIENDS. Writes use SQLiteDBUtils or the base class's
 * CurrentTransaction. Lookups read through the plain Connection and map rows with
 * SQLiteDBUtils.Read for a single Friends or ReadList for many. The search overload links to
 * T_USERS by matching FRIENDID against user UIDs. The transaction-based deletes need an open
 * transaction: DeleteAll and excsql read its Connection directly, while delUID simply does nothing
 * when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;
using System.Data.SQLite;
namespace IMTalkDB.DAOObject
{
    public class DaoFriends : SQLiteDao
    {
        private string tablename = "T_FRIENDS";
        internal DaoFriends(SQLiteDataBase database)
            : base(database)
        {
        }
        public Int32 Insert(Friends _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }


        public bool InsertList(List<Friends> _user)
        {
            if (SQLiteDBUtils.InsertList(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Clears the whole table in the current transaction and returns true whenever
        /// ExecuteNonQuery does not throw, however many rows were removed.
        /// </summary>
        public bool DeleteAll()
        {
            string sql = "delete from " + tablename;
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
            return true;
        }


        public bool updateForUUid(Friends _user)
        {

            // SESSIONID, not FRIENDID, is the column name given to Update, and a negative result
            // becomes false.
            if (SQLiteDBUtils.Update(_user, tablename, "SESSIONID", DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Does the same as updateForUUid for a whole list, in one UpdateList call with SESSIONID
        /// as the column.
        /// </summary>
        public bool updateListUUid(List<Friends> _user)
        {

            if (SQLiteDBUtils.UpdateList(_user, tablename, "SESSIONID", DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public List<Friends> getFriendsList()
        {
            string sql = "select * from " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<Friends>(reader);
            }
        }

        public List<Friends> getFriendsList(int status)
        {
            string sql = "select * from " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<Friends>(reader);
            }
        }
        /// <summary>
        /// Builds the same FRIENDID lookup as getFriendForID.
        /// </summary>
        public Friends findUid(int friendid)
        {
            string sql = "select * from " + tablename + " where FRIENDID=" + friendid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<Friends>(reader);
            }
        }
        /// <summary>
        /// Acts only when DataBase.CurrentTransaction is set; with no open transaction the call
        /// returns without deleting.
        /// </summary>
        public void delUID(int friendsid)
        {
            if (DataBase.CurrentTransaction != null)
            {
                SQLiteTransaction trans = DataBase.CurrentTransaction;
                SQLiteConnection con = trans.Connection;
                String sql = "delete from " + tablename + " where FRIENDID=" + friendsid;
                using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
        public Friends getFriendForSessionID(int sessionid)
        {
            // For sessionid 7 the query is "select * from T_FRIENDS where SESSIONID=7", and Read
            // returns the mapped row.
            string sql = "select * from " + tablename + " where SESSIONID=" + sessionid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<Friends>(reader);
            }

        }
        public Friends getFriendForID(int friendid)
        {
            string sql = "select * from " + tablename + " where FRIENDID=" + friendid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<Friends>(reader);
            }

        }

        public void excsql(String sql)
        {
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public List<Friends> getFriendsList(String querystr)
        {
            // The subquery collects the T_USERS UIDs whose NICK, acc or PHONE contains the search
            // text, and only friends whose FRIENDID is among them are returned.
            string sql = "select * from " + tablename+ " where Friendid in ( select UID from T_USERS where NICK like @query or acc like @query or PHONE like @query) ";

            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                // The text is wrapped in % wildcards, so "ann" becomes "%ann%". A null querystr
                // joins to "%%", which matches every non-null value.
                cmd.Parameters.AddWithValue("@query", "%" + querystr + "%");
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<Friends>(reader);
                }
            }
        }
    }
}
