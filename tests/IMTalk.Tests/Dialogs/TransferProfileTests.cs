/*
 * Tests the file transfer dialog and two profile dialogs inside signed-in user domains, with one
 * StandInServer shared by all tests of the class through the class fixture. Each lambda passed to
 * ProgramUser.Run executes in that user's domain, so a static field set in one Run is read back by
 * a later Run of the same user. A value crosses users only through Run's string arguments and
 * return value. In the transfer test, the URL of the upload goes from alice's domain to bob's.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IMComm.remotecall;
using IMTalk.Dlg;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Dialogs
{
    /// <summary>The file transfer dialog and the profile dialogs against the stand-in server. The static helpers run
    /// in a user's domain (ProgramUser.Run); the static fields are that domain's.</summary>
    public class TransferProfileTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public TransferProfileTests(StandInServer server) { this.server = server; }

        /// <summary>
        /// alice and bob each hold their own copy of these fields, so the Wait lambdas read the
        /// dialog that the same user's domain created.
        /// </summary>
        static DlgSendProessing transfer;
        static string downloaded, events = "";

        /// <summary>
        /// Find searches nested controls too. An absent name makes the [0] index throw, and a
        /// control of another type makes the cast throw.
        /// </summary>
        static void Click(Form f, string button) { ((Button)f.Controls.Find(button, true)[0]).PerformClick(); }

        [Fact]
        public void A_file_goes_up_and_comes_down_through_the_transfer_dialog()
        {
            byte[] data = new byte[150000];
            // The fixed seed of 7 gives the same 150000 bytes on every run, so a failure repeats
            // with identical content.
            new Random(7).NextBytes(data);
            string src = Path.Combine(TestDb.NewFolder(), "plan.bin");
            File.WriteAllBytes(src, data);
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                // The main window starts DownFileTask's upload and download threads.
                alice.Run(a => { DownFileTask.updateLoadFile(); transfer = new DlgSendProessing(a[0]); transfer.Show(); return ""; }, src);
                // The upload counts as finished only when the dialog sets DialogResult to OK. A
                // false result from Wait fails the test.
                Assert.True(ProgramUser.Wait(() => alice.Run(a => transfer.DialogResult.ToString()) == "OK"));
                // The URL is read from alice's domain and passed as a[0] to bob's domain.
                string url = alice.Run(a => transfer.Fileurl);
                bob.Run(a =>
                {
                    DownFileTask.startdownfile();
                    // The second argument, "m1", selects the download form. ondownfile reports
                    // that id with the local path, so downloaded reads "m1 <path>".
                    transfer = new DlgSendProessing(a[0], "m1");
                    transfer.ondownfile += (id, p) => downloaded = id + " " + p;
                    transfer.Show();
                    return "";
                }, url);
                Assert.True(ProgramUser.Wait(() => bob.Run(a => transfer.DialogResult.ToString()) == "OK"));
                string got = bob.Run(a => downloaded);
                Assert.StartsWith("m1 ", got);
                // Substring(3) drops the three characters "m1 " and leaves the path. The
                // downloaded bytes must equal the uploaded ones exactly.
                Assert.Equal(data, File.ReadAllBytes(got.Substring(3)));
            }
        }

        /// <summary>Opens the profile of user a[0], clicks the button a[1]; returns the events raised and whether
        /// the friend and blacklist rows of that user are there.</summary>
        static string Profile(string[] a)
        {
            Ui.AnswerBoxes();
            // events is reset on each call because the static field outlives one Run within the
            // same domain.
            events = "";
            var d = new DlgUserInfo(a[0]);
            d.OnDelFriends += u => events += "del " + u;
            d.onblackUserLst += (u, black) => events += "black " + u + " " + black;
            d.Show();
            Click(d, a[1]);
            // a[0] must be numeric, or int.Parse throws.
            int uid = int.Parse(a[0]);
            // The two flags report whether the user still has rows in the local friend and
            // blacklist tables.
            return events + " friend " + (IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(uid) != null)
                + " blacklist " + (IMTalkDBDAO.BizDb.DaoBlackList.getUID(uid) != null);
        }

        [Fact]
        public void A_friend_is_deleted_and_put_on_and_off_the_blacklist_from_the_profile_dialog()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                // The first click on gbtnBlack raises black with True and adds a blacklist row,
                // while the friend row stays.
                Assert.Equal("black 1002 True friend True blacklist True", alice.Run(Profile, "1002", "gbtnBlack"));
                // A second click toggles back: it raises False and removes the blacklist row.
                Assert.Equal("black 1002 False friend True blacklist False", alice.Run(Profile, "1002", "gbtnBlack"));
                // gbtnDel raises only del and removes the friend row.
                Assert.Equal("del 1003 friend False blacklist False", alice.Run(Profile, "1003", "gbtnDel"));
            }
            // Carol's friend list, downloaded at her sign-in, no longer holds alice.
            using (var carol = new ProgramUser(server, "carol", "carol123"))
                Assert.Equal("False", carol.Run(a => (IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(1001) != null).ToString()));
        }

        [Fact]
        public void The_own_nickname_and_email_are_changed_and_the_nickname_reaches_a_friend()
        {
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                // The expected string checks four things: DialogResult OK, the stored nickname and
                // email, and the nickname of the session's current user.
                Assert.Equal("OK 爱丽丝 a@example.cn 爱丽丝", alice.Run(a =>
                {
                    Ui.AnswerBoxes();
                    var d = new IMUpdateUserInfo();
                    d.Show();
                    d.Controls.Find("txtNick", true)[0].Text = a[0];
                    d.Controls.Find("txtEmail", true)[0].Text = a[1];
                    Click(d, "gBtnOK");
                    var u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(1001);
                    return d.DialogResult + " " + u.NICK + " " + u.EMAIL + " " + IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                }, "爱丽丝", "a@example.cn"));
                // Push 306 renames alice in bob's user rows.
                Assert.True(ProgramUser.Wait(() => bob.Run(a => IMTalkDBDAO.BizDb.DaoUser.getUserforUid(1001).NICK) == "爱丽丝"));
            }
        }
    }
}
