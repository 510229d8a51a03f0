/*
 * Static SQLite helpers that open connections from DBHandle.getConnectionStr(). getAccessAction
 * hands out one shared connection kept in a static field. It opens that connection on first use
 * and reopens or replaces it when it is not open; the OleDbConn setter lets a caller install that
 * connection. ExeSql, ExeSqlList and getDbDataReader instead open a new connection each time while
 * holding the static lock, so those three never overlap within the process; getAccessAction takes
 * no lock. The write methods run inside a transaction and report commit or rollback as true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace MIVATIX.DBComm
{
    public class AccessExc
    {
        /// <summary>
        /// Lock object shared by ExeSql, ExeSqlList and getDbDataReader.
        /// </summary>
        private static readonly object obj = new object();
        private static SQLiteConnection oleDbConn=null;
        public static SQLiteConnection OleDbConn
        {
            set { oleDbConn = value; }
        }

        /// <summary>
        /// The constructor is private because every member is static, so no instance is needed.
        /// </summary>
        private AccessExc()
        {
        }

        public static SQLiteConnection getAccessAction()
        {
            if (null == oleDbConn)
            {
                oleDbConn = new SQLiteConnection(DBHandle.getConnectionStr());
                oleDbConn.Open();
                return oleDbConn;
            }
            try
            {
                // An existing but closed connection gets its connection string set again and is
                // reopened. If that throws, the catch replaces it with a new connection, and a
                // failure there propagates to the caller.
                if (oleDbConn.State != System.Data.ConnectionState.Open)
                {
                    oleDbConn.ConnectionString = DBHandle.getConnectionStr();
                    oleDbConn.Open();
                }
            }
            catch (Exception)
            {
                oleDbConn = new SQLiteConnection(DBHandle.getConnectionStr());
                oleDbConn.Open();
            }
            return oleDbConn;

        }

        public static Boolean ExeSql(string sql)
        {
            lock (AccessExc.obj)
            {
                using (SQLiteConnection oleConn = new SQLiteConnection(DBHandle.getConnectionStr()))
                {
                    oleConn.Open();
                    SQLiteTransaction oleTrans = oleConn.BeginTransaction();
                    using (SQLiteCommand oleCmd = new SQLiteCommand())
                    {
                        try
                        {
                            oleCmd.Connection = oleConn;
                            oleCmd.Transaction = oleTrans;
                            oleCmd.CommandText = sql;
                            oleCmd.ExecuteNonQuery();
                            oleTrans.Commit();
                        }
                        catch (Exception)
                        {
                            // Any exception from the statement or the commit rolls back and is
                            // reported as false, not rethrown.
                            oleTrans.Rollback();
                            return false;
                        }
                        finally
                        {
                            oleCmd.Dispose();
                            oleTrans.Dispose();
                        }
                        return true;
                    }
                }
            }
        }

        public static Boolean ExeSqlList(List<string> sqlList)
        {
            lock (AccessExc.obj)
            {
                using (SQLiteConnection oleConn = new SQLiteConnection(DBHandle.getConnectionStr()))
                {
                    oleConn.Open();
                    SQLiteTransaction oleTrans = oleConn.BeginTransaction();
                    using (SQLiteCommand oleCmd = new SQLiteCommand())
                    {
                        try
                        {
                            oleCmd.Connection = oleConn;
                            oleCmd.Transaction = oleTrans;
                            int i = 0;
                            for (int j = 0; j < sqlList.Count; j++)
                            {
                                oleCmd.CommandText = sqlList[j];
                                // Only the total of affected rows is checked against the statement
                                // count. Three statements affecting 1, 1 and 1 give 3 and commit,
                                // and two statements affecting 0 and 2 give 2 and also commit. An
                                // empty list gives 0 equals 0 and commits nothing.
                                i += oleCmd.ExecuteNonQuery();
                            }
                            if (i != sqlList.Count)
                            {
                                // Throwing sends control to the catch, which rolls back every
                                // statement in the list and returns false.
                                throw new Exception();
                            }
                            oleTrans.Commit();
                        }
                        catch (Exception)
                        {
                            oleTrans.Rollback();
                            return false;
                        }
                        finally
                        {
                            oleCmd.Dispose();
                            oleTrans.Dispose();
                        }
                        return true;
                    }
                }
            }
        }

        public static SQLiteDataReader getDbDataReader(string sql)
        {
            lock (AccessExc.obj)
            {
                SQLiteDataReader reader = null;
                // On success the connection is not disposed here, because the returned reader still
                // needs it open; closing the reader closes it.
                SQLiteConnection oleConn = new SQLiteConnection(DBHandle.getConnectionStr());
                try
                {
                    oleConn.Open();
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = oleConn;
                        command.CommandText = sql;
                        reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    }
                }
                catch (Exception)
                {
                    oleConn.Dispose();
                }
                // reader is still null if opening or executing failed, so callers get null instead
                // of an exception. The lock is released on return, so reading from the returned
                // reader happens outside it.
                return reader;
            }
        }
    }
}
