/*
 * Reads a list of SQL statements from dbConfig.xml in the current working directory and runs them
 * against the business database in one transaction. After a commit, config.deleteFile() is called;
 * any exception rolls back instead. The transaction is released in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IMSys;
using System.IO;
using System.Data.SQLite;
using MIVATIX;
namespace IMTalk.Handler
{
    /// <summary>
    /// 负责数据库系统升级后的字段修复
    /// </summary>
    public class DBhelper
    {
        private static string dbfilepath = System.IO.Directory.GetCurrentDirectory();
        private static string dbfilename = "dbConfig.xml";
        public static void init()
        {

            DBConfig config = new DBConfig();
            // When Load returns false, init does nothing at all.
            Boolean isExit = config.Load(Path.Combine(dbfilepath, dbfilename));
            if (isExit)
            {
                List<String> sqls = config.SqlList;
                if (sqls == null || config.SqlList.Count < 0)
                {
                    return;
                }
                try
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                    SQLiteConnection conn = MIVATIX.DBComm.IMTalkDBDAO.BizDb.Connection;
                    for (int i = 0; i < sqls.Count; i++)
                    {
                       // Statements run in list order on the transaction's connection, so later
                       // statements see earlier changes.
                       SQLiteCommand command = new SQLiteCommand(sqls[i], conn);
                       command.ExecuteNonQuery();
                    }
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                    // Called only after commit, so a failed run leaves the file for the next init
                    // call.
                    config.deleteFile();
                }
                catch (System.Exception)
                {
                    // The exception is swallowed, so callers get no signal of failure.
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
            }
        }
    }
}
