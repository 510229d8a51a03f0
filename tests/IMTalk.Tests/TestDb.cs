using System;
using System.IO;
using IMTalkDB;
using MIVATIX.DBComm;

namespace IMTalk.Tests
{
    /// <summary>A fresh database file built from the embedded schema, as the program's start builds it.</summary>
    public static class TestDb
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "imtalk-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Create()
        {
            string file = Path.Combine(NewFolder(), "imtalkdb.db");
            new DBBuilder(DBBuilder.dbconfigxml).Build(file);
            IMTalkDBDAO.init();
            return file;
        }
    }
}
