/*
 * Reads and writes T_GROUPS rows as Groups objects. Inserts and updates go through SQLiteDBUtils
 * with the owning DataBase, and their count becomes a bool where only a negative result means
 * failure. Queries run on Connection and map rows with Read or ReadList. Every delete and excSql
 * instead run on base.CurrentTransaction, so a transaction must be open on the owning database
 * before calling them, and committed afterwards for the change to stay.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;

namespace IMTalkDB.DAOObject
{
    public class DaoGroups : SQLiteDao
    {
        /// <summary>
        /// One table name is used by every statement here, so renaming the table means changing
        /// only this string.
        /// </summary>
        String tablename = "T_GROUPS";

        internal DaoGroups(SQLiteDataBase database)
            : base(database)
        {

        }

        /// <summary>
        /// A zero from SQLiteDBUtils.Insert counts as success; false is returned only for a
        /// negative value.
        /// </summary>
        public bool Insert(Groups _user)
        {

            int ret = SQLiteDBUtils.Insert(_user, tablename, DataBase);

            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool InsertList(List<Groups> _user)
        {

            int ret = SQLiteDBUtils.InsertList<Groups>(_user, tablename, DataBase);
            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Despite its name, this matches rows on the GID column of the given group.
        /// </summary>
        public bool updateForUUid(Groups _user)
        {
            int ret = SQLiteDBUtils.Update(_user, tablename, "GID", DataBase);

            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public List<Groups> getAllList()
        {
            String strSql = "select * from " + tablename;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<Groups>(resultSet);
            }
        }

        public Groups getGroupId(int gid)
        {
            // Because gid is an int, concatenating it gives text like "... where GID = 42" with no
            // quoting involved.
            string strSql = "select * from " + tablename + " where GID = " + gid;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                return SQLiteDBUtils.Read<Groups>(resultSet);
            }
        }

        /// <summary>
        /// Yields the largest GID. The 0 default survives only when Read returns false; an empty
        /// table still returns one row whose objidmax is NULL, so the result then depends on how
        /// SQLiteReaderUtils.GetInt treats NULL.
        /// </summary>
        public int getGidMax()
        {
            int max = 0;
            string strSql = "select max(GID) as objidmax from  " + tablename;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                if (resultSet.Read())
                {
                    max = SQLiteReaderUtils.GetInt(resultSet, "objidmax");
                }
            }
            return max;
        }

        public void delGroup(Groups currentGroups)
        {
            // Reading currentGroups.GID means a null argument throws NullReferenceException before
            // any SQL runs.
            string strSql = "delete from " + tablename + " where GID = " + currentGroups.GID;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, base.CurrentTransaction.Connection, base.CurrentTransaction))
            {
                sqlite.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Performs the same delete keyed by a raw id, for callers that hold no Groups object.
        /// </summary>
        public void delGroup(long currentGroupsid)
        {
            string strSql = "delete from " + tablename + " where GID = " + currentGroupsid;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, base.CurrentTransaction.Connection, base.CurrentTransaction))
            {
                sqlite.ExecuteNonQuery();
            }
        }

        public void delAll()
        {
            // Removes every row in T_GROUPS, inside the current transaction like the single
            // deletes.
            string strSql = "delete from " + tablename;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, base.CurrentTransaction.Connection, base.CurrentTransaction))
            {
                sqlite.ExecuteNonQuery();
            }
        }
        public void excSql(string sql)
        {
            // The given statement text runs as-is, with no parameters, on the current transaction.
            string strSql = sql;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, base.CurrentTransaction.Connection, base.CurrentTransaction))
            {
                sqlite.ExecuteNonQuery();
            }
        }



        public List<Groups> getAllList(string nick)
        {
            // Performs a substring search on the name column through a bound parameter: nick "ab"
            // becomes "%ab%", which matches "xaby". A null nick concatenates to "%%", matching
            // every non-null name. Any % or _ inside nick act as LIKE wildcards.
            String strSql = "select * from " + tablename + " where name like @NICK";
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            {
                sqlite.Parameters.AddWithValue("@NICK", "%" + nick + "%");
                using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<Groups>(resultSet);
                }
            }
        }
    }
}
