/*
 * Holds the process-wide SQLite connection string, by default imtalkdb.db in the current directory
 * with pooling; SetConnectionStr replaces it with only a Data Source.
 */
using System.Data.SQLite;

namespace MIVATIX.DBComm
{
    public class DBHandle
    {
        public static string retConn = "Data Source=" + System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "imtalkdb.db") + ";Pooling=true;FailIfMissing=false";
        public static string getConnectionStr()
        {
            return retConn;
        }
        public static void SetConnectionStr(string conStr)
        {
            retConn = "Data Source=" + conStr;
        }

    }
}
