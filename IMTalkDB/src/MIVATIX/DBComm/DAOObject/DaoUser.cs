/*
 * Reads and writes rows of table T_USERS as User objects through the SQLiteDao base. Insert hands
 * back SQLiteDBUtils' int result as is, while InsertList and updateForUUid turn a negative result
 * into false. Queries run on the base Connection; DeleteForUUIDStr and excsql run on the
 * connection of base.CurrentTransaction and need a transaction open first.
 */
using System.Collections.Generic;
using Lanletec.EAP.DB.SQLite;
using MIVATIX.DBComm.DBObject;
using System.Data.SQLite;
using MIVATIX.DBComm;

namespace MIVATIX.DBComm.DAOObject
{
    public class DaoUser : SQLiteDao
    {
        private string tablename = "T_USERS";

        internal DaoUser(SQLiteDataBase database) : base(database)
        {

        }

        public int Insert(User _user)
        {
            // Unlike InsertList, the raw int is returned without mapping a negative value to
            // false.
            return  SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }

        public bool InsertList(List<MIVATIX.DBComm.DBObject.User> _user)
        {
            if (SQLiteDBUtils.InsertList<MIVATIX.DBComm.DBObject.User>(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            return true;
        }

        public bool DeleteForUUIDStr(string uuidstr)
        {
            SQLiteTransaction CurrentTransaction = base.CurrentTransaction;
            SQLiteConnection CurrentConnection = CurrentTransaction.Connection;
            List<string> ids = new List<string>();
            if (uuidstr != null)
            {
                // Each comma-separated part is stripped of spaces and surrounding single quotes,
                // and empty parts are dropped: " 'a', 'b' ,," yields a and b.
                foreach (string part in uuidstr.Split(','))
                {
                    string id = part.Trim().Trim('\'').Trim();
                    if (id.Length > 0)
                    {
                        ids.Add(id);
                    }
                }
            }
            List<string> names = new List<string>();
            for (int i = 0; i < ids.Count; i++)
            {
                names.Add("@uid" + i);
            }
            // One placeholder per id, e.g. UID in (@uid0,@uid1); with null or empty input the IN
            // list is empty.
            string sql = "delete from " + tablename + " where UID in (" + string.Join(",", names) + ")";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, CurrentConnection, CurrentTransaction))
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    cmd.Parameters.AddWithValue(names[i], ids[i]);
                }
                cmd.ExecuteNonQuery();
            }
            // true after execution, however many rows were deleted.
            return true;
        }


        public bool updateForUUid(User _user)
        {
            // The row is matched on UID, so _user.UID must name an existing row.
            if (SQLiteDBUtils.Update(_user, tablename, "UID", DataBase)<0)
            {
                return false;
            }
            return true;
        }

        public List<User> getAllUser()
        {
            string sql = "select * from " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<User>(reader);
                }
            }
        }

        public User getUserforUid(int uid)
        {
            // uid is an int placed directly in the text; SQLiteDBUtils.Read turns the reader into
            // a single User.
            string  sql = "select * from " + tablename+" where UID ="+uid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<User>(reader);
                }
            }
        }

        public User getCurrent()
        {
            // Same unfiltered query as getAllUser but read as one User; with no ORDER BY, which
            // row comes first follows SQLite's scan order.
            string sql = "select * from " + tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<User>(reader);
                }
            }
        }

        public User getUserforAccAndPhone(string username)
        {
            // One bound value is compared with both ACC and PHONE, so either an account or a phone
            // value finds the row.
            string sql = "select * from " + tablename + " where ACC=@username or PHONE=@username";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@username", username);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<User>(reader);
                }
            }
        }

        public void excsql(string sql)
        {
            SQLiteTransaction CurrentTransaction = base.CurrentTransaction;
            SQLiteConnection CurrentConnection = CurrentTransaction.Connection;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, CurrentConnection, CurrentTransaction))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }



}
