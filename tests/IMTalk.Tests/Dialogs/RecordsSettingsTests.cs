/*
 * Drives the history window, the system settings dialog and the system notice list against a
 * seeded local database. Seed builds the database fresh and, in one transaction, writes a friend
 * chat, a group chat with notices between its messages, and a session entry. It then sets
 * IMSocketContext.GetCurrentUser to user 1, so the dialogs show that user's messages as 我. The
 * voice check runs TurnVoiceOn and ReadVoice in separate AppDomains, so the saved setting must
 * survive a fresh load of the settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.IMPanel;
using IMTalkDB;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using IMTalk.Tests.UI;
using Xunit;

namespace IMTalk.Tests.Dialogs
{
    /// <summary>The history, settings and system-notice dialogs against a local database.</summary>
    public class RecordsSettingsTests
    {

        /// <summary>Me (1), friend 2 (session 100) with messages 1..n, group 10 with member 3.</summary>
        static BizDB Seed(int n)
        {
            TestDb.Create();
            var db = IMTalkDBDAO.BizDb;
            db.BeginTransaction();
            try
            {
                db.DaoUser.Insert(new MIVATIX.DBComm.DBObject.User { UID = 1, NICK = "我" });
                db.DaoUser.Insert(new MIVATIX.DBComm.DBObject.User { UID = 2, NICK = "好友" });
                db.DaoFriends.Insert(new Friends { FRIENDID = 2, SESSIONID = 100, STAT = "0" });
                db.DaoGroupsMember.Insert(new GroupMember { GROUPID = 10, USERID = 3, NICK = "群友", STAT = "0" });
                // Timestamps end in the two-digit second i, so text order and time order agree.
                // Even i comes from friend 2, message 3 has MSGTYPE 2, and message 1 carries JSON
                // with mb beside its plain content.
                for (int i = 1; i <= n; i++)
                {
                    string t = "2024-01-01 10:00:" + i.ToString("00");
                    db.DaoFriendsMsg.Insert(new FriendMsg { OBJID = i, SESSIONID = 100, FROMID = i % 2 == 0 ? 2 : 1, MSGTYPE = i == 3 ? 2 : 1, CONTENT = "f" + i, JSONCONTENT = i == 1 ? "{\"mb\":\"json1\"}" : "", OCCTIME = t, STAT = "0" });
                    db.DaoGmGid.Insert(new GmGid { OBJID = 2 * i, SESSIONID = 10, FROMID = i % 2 == 0 ? 3 : 1, MSGTYPE = 1, CONTENT = "g" + i, OCCTIME = t, STAT = "0" });
                    // Each group message is followed by a MSGTYPE 0 notice with OBJID 2i+1, so the
                    // two never share an id.
                    db.DaoGmGid.Insert(new GmGid { OBJID = 2 * i + 1, SESSIONID = 10, MSGTYPE = 0, CONTENT = "notice", OCCTIME = t, STAT = "0" });
                }
                db.DaoSessionStat.Insert(new SessionStat { SESSIONID = 100, STYPE = 1, CONTENT = "f" + n });
                db.CommitTransaction();
            }
            finally { db.ReleaseTransaction(); }
            // CurrentUser is read back from the committed rows, so the current user can only be
            // set once the transaction is done.
            IMSocketContext.GetCurrentUser = new ContextUser("1", "", "我", "", "", "", "") { CurrentUser = db.DaoUser.getUserforUid(1) };
            return db;
        }

        /// <summary>Newest page first, oldest line at the top; 上一页 goes back page by page, 下一页 returns;
        /// group notices (MSGTYPE 0) neither show nor count.</summary>
        [Fact]
        public void History_pages_through_friend_and_group_messages()
        {
            // 23 messages at ten per page make three pages: 14 to 23, 4 to 13, and 1 to 3.
            Seed(23);
            using (var f = new msgRecord(ChatType.FriendsChat, 0, "2", new Point(5, 5)))
            {
                f.Show();
                Assert.Equal(new Point(5, 5), f.Location);
                var txt = Ui.Find<TextBox>(f, "txtRecord");
                // Even seconds are from friend 2, shown by the nick 好友; odd ones are from user 1.
                Assert.Equal(Enumerable.Range(14, 10).Select(i => (i % 2 == 0 ? "好友" : "我") + " 2024-01-01 10:00:" + i + ": f" + i), txt.Lines);
                Ui.Find<Button>(f, "btnPrev").PerformClick();
                Ui.Find<Button>(f, "btnPrev").PerformClick();
                // The oldest page shows message 1 by its JSON mb text and shows message 3, which
                // has MSGTYPE 2, as [图片] instead of its content.
                Assert.Equal(new[] { "我 2024-01-01 10:00:01: json1", "好友 2024-01-01 10:00:02: f2", "我 2024-01-01 10:00:03: [图片]" }, txt.Lines);
                Assert.False(Ui.Find<Button>(f, "btnPrev").Enabled);
                // Page numbers count back from the newest page, so the oldest of three is 3/3 and
                // 上一页 is then disabled.
                Assert.Equal("3/3", Ui.Find<Label>(f, "lblPage").Text);
                Ui.Find<Button>(f, "btnNext").PerformClick();
                // 下一页 from the oldest page shows the middle page, which starts at message 4.
                Assert.Equal("好友 2024-01-01 10:00:04: f4", txt.Lines[0]);
            }
            using (var f = new msgRecord(ChatType.GroupChat, 0, "10", new Point(5, 5)))
            {
                f.Show();
                var txt = Ui.Find<TextBox>(f, "txtRecord");
                Assert.Equal("我 2024-01-01 10:00:23: g23", txt.Lines.Last());
                // The notices are left out, so the group's newest page also runs from 14 to 23,
                // with 14 sent by member 3 and 23 by user 1.
                Assert.Equal("群友 2024-01-01 10:00:14: g14", txt.Lines[0]);
                Ui.Find<Button>(f, "btnPrev").PerformClick();
                Ui.Find<Button>(f, "btnPrev").PerformClick();
                Assert.Equal(new[] { "g1", "g2", "g3" }, txt.Lines.Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
                Assert.False(Ui.Find<Button>(f, "btnPrev").Enabled);
            }
        }

        static void TurnVoiceOn()
        {
            // This domain's current user is uid 7, so the voice setting is saved for 7 only.
            IMSocketContext.GetCurrentUser = new ContextUser("7", "", "我", "", "", "", "");
            using (var d = new DlgSysSetting())
            {
                d.Show();
                Ui.Find<CheckBox>(d, "chkVoice").Checked = true;
                Ui.Find<Button>(d, "gbtnOk").PerformClick();
            }
        }

        static void ReadVoice() { AppDomain.CurrentDomain.SetData("result", SysConfig.GetIsVoice("7") + " " + SysConfig.GetIsVoice("8")); }

        static object Run(CrossAppDomainDelegate job)
        {
            AppDomain d = AppDomain.CreateDomain("run", null, AppDomain.CurrentDomain.SetupInformation);
            try { d.DoCallBack(job); return d.GetData("result"); }
            finally { AppDomain.Unload(d); }
        }

        /// <summary>Read-aloud saved by 确定 is on for that user at the next start; 清空聊天记录 empties friend and
        /// group messages and the session list, then raises OnClearRecord.</summary>
        [Fact]
        public void Settings_save_read_aloud_and_clear_the_records()
        {
            string dir = TestDb.NewFolder(), old = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                Run(TurnVoiceOn);
                // After a fresh start, voice is on for 7 and still off for 8.
                Assert.Equal("True False", Run(ReadVoice));
            }
            finally { Directory.SetCurrentDirectory(old); }

            // A fresh database with three messages per chat and one session entry gives the clear
            // button rows to delete.
            var db = Seed(3);
            int raised = 0;
            using (var d = new DlgSysSetting())
            {
                d.OnClearRecord += () => raised++;
                d.Show();
                Ui.Find<Button>(d, "gbtnClear").PerformClick();
            }
            Assert.Equal(1, raised);
            Assert.Equal(0, db.DaoFriendsMsg.getFiendsMsgRecord("100"));
            Assert.Equal(0, db.DaoGmGid.GetGmGidMaxRecordCount("10"));
            Assert.Empty(db.DaoSessionStat.getAllList());
        }

        /// <summary>Stored notices are listed newest first; 清空列表 deletes them.</summary>
        [Fact]
        public void System_notices_are_listed_and_cleared()
        {
            var db = Seed(0);
            db.BeginTransaction();
            try
            {
                db.DaoSysNotify.Insert(new SysNotify { ID = "a", NOTIFYID = 1, CONTEXT = "系统维护", INSERTDATE = "2024-01-01 09:00:00" });
                db.DaoSysNotify.Insert(new SysNotify { ID = "b", NOTIFYID = 2, CONTEXT = "欢迎使用", INSERTDATE = "2024-01-02 09:00:00" });
                db.CommitTransaction();
            }
            finally { db.ReleaseTransaction(); }
            using (var f = new IMSysNotify())
            {
                f.Show();
                var txt = Ui.Find<TextBox>(f, "txtNotify");
                // The newer INSERTDATE comes first, and each line is the date, two spaces, then
                // the text.
                Assert.Equal(new[] { "2024-01-02 09:00:00  欢迎使用", "2024-01-01 09:00:00  系统维护" }, txt.Lines);
                Ui.Find<Button>(f, "gbtnclear").PerformClick();
                Assert.Empty(txt.Lines);
            }
            Assert.Empty(db.DaoSysNotify.loadList());
        }
    }
}
