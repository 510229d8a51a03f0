/*
 * Keeps per-user remark rows in T_USERREMARKS, which are looked up, updated and deleted by USERID.
 * Writes go through SQLiteDBUtils or the base class's CurrentTransaction, which must already be
 * open for DeleteAll and DeleteRecord. The lookup reads through the plain Connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;
using System.Data.SQLite;
namespace IMTalkDB.DAOObject
{
   public class DaoUserRemarks : SQLiteDao
    {
        private string tablename = "T_USERREMARKS";
        internal DaoUserRemarks(SQLiteDataBase database)
            : base(database)
        {
        }
        public Int32 Insert(UserRemarks _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }


        public bool updateForUUid(UserRemarks _user)
        {
            // USERID is the column name handed to Update, and a negative result becomes false.
            if (SQLiteDBUtils.Update(_user, tablename, "USERID", DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool InsertList(List<UserRemarks> _user) {

            if (SQLiteDBUtils.InsertList(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        
        }
        public bool DeleteAll()
        {
            string sql = "delete from " + tablename;
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
            // Returns true whenever the delete does not throw, even if the table was already
            // empty.
            return true;
        }

        public UserRemarks getUserRemarkid(int userid)
        {
            // NICK!=' ' drops rows whose NICK is a single space. Because != against NULL is not
            // true in SQL, it also drops rows with a NULL NICK. For userid 9 the filter is USERID
            // = 9.
            string sql = "select * from " + tablename + " where USERID = " + userid + " and NICK!=' '";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<UserRemarks>(reader);
            }
        }
        public void DeleteRecord(int userid)
        {
            string sql = "delete from " + tablename + " where USERID = " + userid;
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
              
                cmd.ExecuteNonQuery();
            }

        }
    }
}
