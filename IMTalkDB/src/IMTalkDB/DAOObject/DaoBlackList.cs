/*
 * Reads and writes blacklist rows in the T_BLACKLIST table through the shared SQLiteDao base.
 * Inserts and updates go to SQLiteDBUtils together with the owning DataBase. Deletes and raw SQL
 * run on the base class's CurrentTransaction, so a transaction must already be open before calling
 * them, or reading its Connection throws. Lookups run on the plain Connection with no transaction,
 * and negative counts from SQLiteDBUtils are turned into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using System.Data.SQLite;
using IMTalkDB.DBObject;
namespace IMTalkDB.DAOObject
{
    public class DaoBlackList : SQLiteDao
    {
        private string tablename = "T_BLACKLIST";
        internal DaoBlackList(SQLiteDataBase database)
            : base(database)
        {
                }
        public Int32 Insert(Blacklist _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }
        public  bool InsertList(List<Blacklist> _user)
        {
            // Any negative result from SQLiteDBUtils counts as failure; zero or a positive count
            // counts as success.
            if (SQLiteDBUtils.InsertList(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public bool updateForUUid(Blacklist _user)
        {
            // BLACKUID is the column name handed to SQLiteDBUtils.Update, and a negative result
            // becomes false.
            if (SQLiteDBUtils.Update(_user, tablename, "BLACKUID", DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public void delAll()
        {
            string sql = "delete from " + tablename;
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Runs the caller's SQL text unchanged inside the current transaction and returns nothing.
        /// </summary>
        public void excSql(String sql)
        {
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }
        public Blacklist getUID(int uid)
        {
            // For uid 42 this builds "select * from T_BLACKLIST where BLACKUID=42". Read maps the
            // row before the reader and the command are disposed on return.
            string sql = "select * from " + tablename + " where BLACKUID=" + uid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<Blacklist>(reader);
            }
        }
        public void delBlackLst(int uid)
        {
            string sql = "delete from " + tablename + " where BLACKUID=" + uid;
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }
        public List<Blacklist> getLst()
        {
            
            string sql = "select * from " + tablename + " ";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<Blacklist>(reader);
            }

        }
    }
}
