/*
 * Stores T_TRANSLATE rows, which are told apart by UID together with the RSV column. Insert and
 * update go through SQLiteDBUtils. The deletes and raw SQL run on the base class's
 * CurrentTransaction and need one to be open, while getUID reads through the plain Connection.
 */
using System;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using System.Data.SQLite;
using IMTalkDB.DBObject;
namespace IMTalkDB.DAOObject
{
   public class DaoTranslate : SQLiteDao
    {
        private string tablename = "T_TRANSLATE";
        internal DaoTranslate(SQLiteDataBase database)
            : base(database)
        {
        }
        public Int32 Insert(Translate _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }
        public bool updateForUUid(Translate _user)
        {
            // Rows are matched on the UID column of T_TRANSLATE.
            if (SQLiteDBUtils.Update(_user, tablename, "UID", DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Removes every row inside the current transaction.
        /// </summary>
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
        public void delforUID(int uid,String status)
        {
            // Only uid is joined into the SQL; status is bound. A null status is sent as an empty
            // string, so it matches rows whose RSV is '' but never rows whose RSV is NULL, because
            // SQL = does not match NULL.
            string sql = "delete from " + tablename + " where UID = " + uid + " and RSV = @status";
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.Parameters.AddWithValue("@status", status ?? "");
                cmd.ExecuteNonQuery();
            }
        }
        public void excSql(String sql)
        {
            SQLiteTransaction trans = CurrentTransaction;
            SQLiteConnection con = trans.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con, trans))
            {
                cmd.ExecuteNonQuery();
            }
        }
        public Translate getUID(int uid, String status)
        {
            // Uses the same UID plus RSV filter and null handling as delforUID, and Read maps the
            // result to a single Translate.
            string sql = "select * from " + tablename + " where UID=" + uid + " and rsv = @status";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@status", status ?? "");
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<Translate>(reader);
                }
            }
        }
    }
}
