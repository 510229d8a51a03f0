/*
 * Stores and loads SysNotify rows in T_SYSNOTIFY. Writes go through SQLiteDBUtils on the owning
 * DataBase. The single Insert hands back SQLiteDBUtils' raw integer, while the list and update
 * methods reduce it to a bool that is false only when negative. Reads run on Connection, and the
 * notify-id filters return the newest rows first by INSERTDATE. clearSysNotify also runs straight
 * on Connection rather than through a transaction, unlike the deletes in DaoGroups.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;

namespace IMTalkDB.DAOObject
{
    public class DaoSysNotify : SQLiteDao
    {
        String tablename = "T_SYSNOTIFY";

        internal DaoSysNotify(SQLiteDataBase database)
            : base(database)
        {

        }

        /// <summary>
        /// Returns the raw result, so callers must apply their own test, such as the ret &lt; 0
        /// check the other writers here use.
        /// </summary>
        public int Insert(SysNotify _user)
        {
            return SQLiteDBUtils.Insert(_user, tablename, DataBase);
        }

        public bool InsertList(List<SysNotify> _user)
        {

            int ret = SQLiteDBUtils.InsertList<SysNotify>(_user, tablename, DataBase);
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
        /// Rows are matched on the ID column.
        /// </summary>
        public bool updateForUUid(SysNotify _user)
        {
            int ret = SQLiteDBUtils.Update(_user, tablename, "ID", DataBase);

            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public List<SysNotify> loadList()
        {
            String strSql = "select * from " + tablename;
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<SysNotify>(resultSet);
            }
        }

        public List<SysNotify> loadList(int notifyid)
        {
            // Returns the rows for one NOTIFYID, sorted descending by INSERTDATE; the int is
            // written straight into the SQL text.
            string strSql = "select * from " + tablename + " where NOTIFYID = " + notifyid + " order by INSERTDATE desc";
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<SysNotify>(resultSet);
            }
        }
        public List<SysNotify> loadList(int notifyid, int tmpnofityid)
        {
            // Rows matching either id come back as one list in a single date order, not grouped by
            // id. Passing the same id twice gives the same rows as the one-argument overload.
            string strSql = "select * from " + tablename + " where NOTIFYID = " + notifyid + " or NOTIFYID = " + tmpnofityid + " order by INSERTDATE desc";
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<SysNotify>(resultSet);
            }
        }

        public bool UpdateList(List<SysNotify> sysnotifylst)
        {

            // Each item is updated by its ID column; a negative total gives false.
            int ret =SQLiteDBUtils.UpdateList(sysnotifylst, tablename, "ID", DataBase);

            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        public SysNotify loadSysNotify(string acc)
        {
            string strSql = "select * from " + tablename + " where ID = @ID";
            using (SQLiteCommand sqlite = new SQLiteCommand(strSql, Connection))
            {
                // A null acc is bound as an empty string, so the parameter is never a database
                // NULL.
                sqlite.Parameters.AddWithValue("@ID", acc ?? "");
                using (SQLiteDataReader resultSet = sqlite.ExecuteReader())
                {
                    return SQLiteDBUtils.Read<SysNotify>(resultSet);
                }
            }

        }

        public void clearSysNotify()
        {
            // Deletes every notification row, running directly on Connection, so no transaction
            // has to be opened first.
            string strSql = "DELETE  from " +  tablename;
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
