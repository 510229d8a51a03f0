/*
 * Exercises the SQLite layer: the schema build, BizDB transactions, key-matched DAO updates, the
 * thread lock of SQLiteDataBase, and the reflection-based read and write helpers. Most tests start
 * from TestDb.Create and reach the file through IMTalkDBDAO.BizDb. Count and the last two tests
 * open their own SQLiteConnection to look at rows directly. The BizDB tests release each
 * transaction in finally, whether the body commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using IMTalkDB;
using IMTalkDB.DBObject;
using Lanletec.EAP.DB.SQLite;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Db
{
    public class DatabaseTests
    {
        /// <summary>
        /// Runs one scalar query on a fresh connection; Convert.ToInt64 turns the result into long
        /// so the asserts can compare it.
        /// </summary>
        static long Count(string file, string sql)
        {
            using (var cn = new SQLiteConnection("Data Source=" + file))
            {
                cn.Open();
                using (var cmd = new SQLiteCommand(sql, cn))
                    return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void Build_creates_the_schema_and_a_second_build_changes_nothing()
        {
            string file = TestDb.Create();
            Assert.Equal(1, Count(file, "select count(*) from TS_VER"));
            // SQLite matches like 'T%' without regard to case, so the 13 tables include both the
            // TS_ and the T_ ones.
            Assert.Equal(13, Count(file, "select count(*) from sqlite_master where type='table' and name like 'T%'"));

            // Building the same file again leaves TS_VER at one row, and DBHandle's connection
            // string then names this file.
            new DBBuilder(DBBuilder.dbconfigxml).Build(file);
            Assert.Equal(1, Count(file, "select count(*) from TS_VER"));
            Assert.Contains(file, DBHandle.getConnectionStr());
        }

        [Fact]
        public void Daos_write_in_a_transaction_that_commits_or_rolls_back()
        {
            TestDb.Create();
            BizDB db = IMTalkDBDAO.BizDb;
            db.BeginTransaction();
            try
            {
                db.DaoFriends.Insert(new Friends { SESSIONID = 7, FRIENDID = 42, REMARK = "r" });
                db.CommitTransaction();
            }
            finally { db.ReleaseTransaction(); }

            db.BeginTransaction();
            try
            {
                // This insert is rolled back, so friend 43 must be absent afterwards, while the
                // committed friend 42 keeps session 7.
                db.DaoFriends.Insert(new Friends { SESSIONID = 8, FRIENDID = 43 });
                db.RollbackTransaction();
            }
            finally { db.ReleaseTransaction(); }

            Assert.Equal(7, db.DaoFriends.getFriendForID(42).SESSIONID);
            Assert.Null(db.DaoFriends.getFriendForID(43));
            // Release leaves no current transaction behind, after a commit or a rollback alike.
            Assert.Null(db.CurrentTransaction);
        }

        [Fact]
        public void Translate_and_SysNotify_updates_find_their_rows_by_key()
        {
            TestDb.Create();
            BizDB db = IMTalkDBDAO.BizDb;
            db.BeginTransaction();
            try
            {
                db.DaoTranslate.Insert(new Translate { UID = 5, RSV = "1" });
                // updateForUUid finds the row by UID 5 and rewrites RSV; the null lookup for RSV 1
                // below shows that no second row was added.
                Assert.True(db.DaoTranslate.updateForUUid(new Translate { UID = 5, RSV = "2" }));
                db.DaoSysNotify.Insert(new SysNotify { ID = "a", NOTIFYID = 1, CONTEXT = "old" });
                db.DaoSysNotify.Insert(new SysNotify { ID = "b", NOTIFYID = 1, CONTEXT = "old" });
                // Both notices share NOTIFYID 1, so UpdateList has to match each one by its ID to
                // give them different texts.
                Assert.True(db.DaoSysNotify.UpdateList(new List<SysNotify>
                {
                    new SysNotify { ID = "a", NOTIFYID = 1, CONTEXT = "new a" },
                    new SysNotify { ID = "b", NOTIFYID = 1, CONTEXT = "new b" },
                }));
                db.CommitTransaction();
            }
            finally { db.ReleaseTransaction(); }

            Assert.NotNull(db.DaoTranslate.getUID(5, "2"));
            Assert.Null(db.DaoTranslate.getUID(5, "1"));
            var contexts = db.DaoSysNotify.loadList(1).ConvertAll(n => n.CONTEXT);
            // The texts are sorted first because the order loadList returns them in is not part of
            // the check.
            contexts.Sort();
            Assert.Equal(new[] { "new a", "new b" }, contexts);
        }

        [Fact]
        public void The_database_lock_is_reentrant_for_its_thread_and_held_against_others()
        {
            string file = TestDb.Create();
            var db = new SQLiteDataBase("Data Source=" + file);
            db.BeginTransaction();
            try
            {
                // A second begin on the same thread passes the lock and is refused at once.
                var nested = Assert.Throws<SQLiteDbException>(() => db.BeginTransaction(1));
                Assert.Contains("当前线程已经启动事务", nested.Message);

                Exception other = null;
                // Failures on the worker thread are caught into other, since an exception there
                // would not reach this test's asserts.
                var t = new Thread(() =>
                {
                    try { db.BeginTransaction(1); db.ReleaseTransaction(); }
                    catch (Exception e) { other = e; }
                });
                t.Start();
                t.Join();
                Assert.IsType<SQLiteDbException>(other);
                // While the first thread holds the lock, a begin from another thread fails with a
                // message of its own, not the nested-begin one.
                Assert.Contains("没有获得数据库锁", other.Message);
            }
            finally { db.ReleaseTransaction(); }

            // Once released, another thread gets its own transaction and connection.
            Exception after = null;
            // The Assert calls inside this thread throw into the catch, so a null after also
            // covers them.
            var t2 = new Thread(() =>
            {
                try
                {
                    db.BeginTransaction(1);
                    Assert.NotNull(db.CurrentConnection);
                    db.CommitTransaction();
                    db.ReleaseTransaction();
                }
                catch (Exception e) { after = e; }
            });
            t2.Start();
            t2.Join();
            Assert.Null(after);
            db.Dispose();
        }

        [Fact]
        public void Readers_and_parameters_convert_nulls()
        {
            string file = TestDb.Create();
            using (var cn = new SQLiteConnection("Data Source=" + file))
            {
                cn.Open();
                // NICK and DEPTID are bound as null through SQLiteCommandUtils.Add.
                using (var cmd = new SQLiteCommand("insert into T_USERS (UID, NICK, DEPTID) values (@UID, @NICK, @DEPTID)", cn))
                {
                    SQLiteCommandUtils.Add(cmd, "@UID", 1);
                    SQLiteCommandUtils.Add(cmd, "@NICK", (object)null);
                    SQLiteCommandUtils.Add(cmd, "@DEPTID", (object)null);
                    cmd.ExecuteNonQuery();
                }
                using (var cmd = new SQLiteCommand("select * from T_USERS", cn))
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // A null text column reads as null, or as the default given in the third
                    // argument; a null integer column reads as 0.
                    Assert.Null(SQLiteReaderUtils.GetString(r, "NICK"));
                    Assert.Equal("x", SQLiteReaderUtils.GetString(r, "NICK", "x"));
                    Assert.Equal(0, SQLiteReaderUtils.GetInt(r, "DEPTID"));
                    Assert.Equal(1, SQLiteReaderUtils.GetInt(r, "UID"));
                }
            }
            // The DAO's user mapping gives the same results for the same row.
            var user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(1);
            Assert.Null(user.NICK);
            Assert.Equal(0, user.DEPTID);
        }
        /// <summary>
        /// Its properties are typed long, double and short, which the reflection helpers must write
        /// and read without narrowing.
        /// </summary>
        public class Reading
        {
            public long ID { get; set; }
            public double VALUE { get; set; }
            public short UNIT { get; set; }
        }

        [Fact]
        public void Insert_and_update_write_long_double_and_short_properties()
        {
            using (var cn = new SQLiteConnection("Data Source=" + Path.Combine(TestDb.NewFolder(), "r.db")))
            {
                cn.Open();
                new SQLiteCommand("create table T_READING (ID integer, VALUE real, UNIT integer)", cn).ExecuteNonQuery();
                using (SQLiteTransaction trans = cn.BeginTransaction())
                {
                    // ID 5000000000 is beyond the int limit of 2147483647, so a write through a
                    // 32-bit integer would change it.
                    SQLiteDBUtils.Insert(new Reading { ID = 5000000000, VALUE = 2.5, UNIT = 3 }, "T_READING", trans);
                    // Update matches the row by the ID column and replaces VALUE and UNIT.
                    SQLiteDBUtils.Update(new Reading { ID = 5000000000, VALUE = 7.25, UNIT = 4 }, "T_READING", "ID", trans);
                    trans.Commit();
                }
                using (var cmd = new SQLiteCommand("select * from T_READING", cn))
                using (SQLiteDataReader r = cmd.ExecuteReader())
                {
                    Reading got = SQLiteDBUtils.Read<Reading>(r);
                    // Comparing boxed values checks the runtime types too: long, double and short.
                    Assert.Equal(new object[] { 5000000000L, 7.25, (short)4 }, new object[] { got.ID, got.VALUE, got.UNIT });
                }
            }
        }
    }
}
