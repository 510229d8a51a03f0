/*
 * Two start-up checks run against a fresh test database. The first seeds a user, a friend, a group
 * with a member and a verify request, sets the current user, and builds each listed window; an
 * exception thrown by any constructor fails the test. The second writes dbConfig.xml into the
 * working folder and runs DBhelper.init twice. This shows the SQL runs all-or-nothing and the file
 * is deleted only on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using IMTalk.Context;
using IMTalk.Handler;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Main
{
    public class FormsTests
    {
        /// <summary>The windows whose designers read their pictures from the embedded resources open (the pictures are absent).</summary>
        [Fact]
        public void Windows_with_designer_resources_open()
        {
            TestDb.Create();
            var db = IMTalkDBDAO.BizDb;
            // The seed rows go in one transaction. ReleaseTransaction runs in finally whether or
            // not the commit is reached.
            db.BeginTransaction();
            try
            {
                db.DaoUser.Insert(new MIVATIX.DBComm.DBObject.User { UID = 1, NICK = "我", LANGUAGE = "chinese" });
                db.DaoUser.Insert(new MIVATIX.DBComm.DBObject.User { UID = 2, NICK = "好友", LANGUAGE = "chinese" });
                db.DaoFriends.Insert(new Friends { FRIENDID = 2, SESSIONID = 100, FRIENDNACKNAME = "好友", STAT = "0" });
                db.DaoGroups.Insert(new Groups { GID = 10, NAME = "群", MNGERID = 1, STAT = "0" });
                db.DaoGroupsMember.Insert(new GroupMember { GROUPID = 10, USERID = 2, NICK = "好友", STAT = "0" });
                db.DaoVerify.Insert(new Verify { UID = 2, FROMUID = 2, VFD = "你好", STATUS = 0 });
                db.CommitTransaction();
            }
            finally { db.ReleaseTransaction(); }
            // The windows read the signed-in user from IMSocketContext, so that user must be set
            // before any of them is built.
            IMSocketContext.GetCurrentUser = new ContextUser("1", "", "我", "", "", "", "") { CurrentUser = db.DaoUser.getUserforUid(1) };

            var opened = new List<Control>
            {
                new IMTalk.IMPanel.IMTalkMain(),
                new IMTalk.Chat.ChatRecord(db.DaoFriends.findUid(2), false),
                new IMTalk.Chat.FriendsChat("2"),
                new IMTalk.Chat.GroupChat("10"),
                new IMTalk.Dlg.DlgModifyRemark("2"),
                new IMTalk.IMPanel.AddFriendsInfo("2"),
                new IMTalk.IMPanel.IMAddFriend(),
                new WindowsApplication1.UCControl.VIReseaveChatPanel(new FriendMsg { JSONCONTENT = "{\"mb\":\"a.jpg\",\"ab\":\"a.mp4\"}" }, null, "好友", false),
            };
            // Each window is disposed after construction, so none stays open after the test.
            opened.ForEach(c => c.Dispose());
        }

        /// <summary>Start-up repair: the statements of dbConfig.xml run once in one transaction, then the file goes;
        /// a failing statement undoes the others and keeps the file for the next start.</summary>
        [Fact]
        public void Upgrade_sql_of_dbConfig_xml_runs_once()
        {
            TestDb.Create();
            string dir = TestDb.NewFolder(), old = Directory.GetCurrentDirectory(), file = Path.Combine(dir, "dbConfig.xml");
            // dbConfig.xml is looked up in the working folder, so the folder is switched here and
            // restored in finally.
            Directory.SetCurrentDirectory(dir);
            try
            {
                File.WriteAllText(file, "<dbConfig><sql>CREATE TABLE T_UP (A INTEGER)</sql><sql>INSERT INTO T_UP VALUES (7)</sql></dbConfig>");
                // Both statements succeed, so the table holds 7 and the file is deleted.
                Init();
                Assert.False(File.Exists(file));
                // The second statement names the missing table T_NONE and fails. This undoes the
                // insert of 8 and leaves the file in place.
                File.WriteAllText(file, "<dbConfig><sql>INSERT INTO T_UP VALUES (8)</sql><sql>INSERT INTO T_NONE VALUES (1)</sql></dbConfig>");
                Init();
                Assert.True(File.Exists(file));
                // group_concat returns "7" and not "7,8", which shows the second file's first
                // insert was rolled back.
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT group_concat(A) FROM T_UP", IMTalkDBDAO.BizDb.Connection))
                    Assert.Equal("7", cmd.ExecuteScalar().ToString());
            }
            finally { Directory.SetCurrentDirectory(old); }
        }

        // DBhelper takes the working folder when it is first used.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Init() { DBhelper.init(); }
    }
}
