/*
 * Runs the friend search popup and a call between two signed-in accounts, each inside its own
 * program domain through ProgramUser.Run. Listen adds an OnUpdateNotify handler in a domain that
 * saves an incoming call into called and the answer into answered. Call opens DlgCall in the
 * caller's domain, and Accept builds DlgReceiveCall from called in the callee's domain, so Listen
 * has to run in both domains before Call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IMComm.client;
using IMComm.receiver;
using IMTalk.Dlg;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Dialogs
{
    /// <summary>The search popup and the call dialogs against the stand-in server. The static helpers run in a
    /// user's domain (ProgramUser.Run); the static fields are that domain's.</summary>
    public class SearchCallTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public SearchCallTests(StandInServer server) { this.server = server; }

        /// <summary>
        /// These fields are per domain, so each account's Listen fills its own copy.
        /// </summary>
        static Hashtable called;
        static string answered = "";

        /// <summary>Searches text and double-clicks every row; returns what OndoubleClicked got.</summary>
        static string Search(string[] a)
        {
            var got = new List<string>();
            var s = new SearchFriends(new Point(0, 0), a[0]);
            // Each row reports whether it is a group, then its id: True:5001 for a group,
            // False:1002 for a friend.
            s.OndoubleClicked += (o, g) => got.Add(g + ":" + (o is Groups ? ((Groups)o).GID : ((Friends)o).FRIENDID));
            s.Show();
            ListView lv = s.Controls.OfType<ListView>().Single();
            foreach (ListViewItem it in lv.Items)
            {
                it.Selected = true;
                // OnDoubleClick is protected, so it is invoked by reflection on the ListView after
                // the row is selected.
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { EventArgs.Empty });
            }
            s.Close();
            return string.Join(",", got);
        }

        [Fact]
        public void SearchFindsFriendsByNickOrRemarkAndGroupsByName()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                // A friend is found by nick or remark, here 1002 and 1003, and a group by its
                // name, here 5001.
                Assert.Equal("False:1002", alice.Run(Search, "小B"));
                Assert.Equal("False:1003", alice.Run(Search, "aro"));
                Assert.Equal("True:5001", alice.Run(Search, "开发"));
            }
        }

        static string Listen(string[] a)
        {
            DispatchPushMessage.OnUpdateNotify += (t, h) =>
            {
                if (t == ActionMessage.ACTION_CALL_FRIENDCHAT_MESSAGE) called = h;
                if (t == ActionMessage.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE) answered = h["sr"] + " " + h["pi"];
            };
            return "";
        }

        static string Call(string[] a)
        {
            new DlgCall(IMTalkDBDAO.BizDb.DaoFriends.findUid(int.Parse(a[0]))).Show();
            return "";
        }

        static string Accept(string[] a)
        {
            var d = new DlgReceiveCall(called);
            d.Show();
            ((Button)d.Controls.Find("gbtnOk", false)[0]).PerformClick();
            return d.Friends.FRIENDID + " " + d.DialogResult;
        }

        [Fact]
        public void CallIsAcceptedThroughThePushes()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Listen);
                bob.Run(Listen);
                alice.Run(Call, "1002");
                Assert.True(ProgramUser.Wait(() => bob.Run(a => called == null ? "" : called["ui"].ToString()) == "1001"));
                Assert.Equal("1001 OK", bob.Run(Accept));
                // Accepting sends the caller a push whose sr is 0 and whose pi is the callee,
                // 1002.
                Assert.True(ProgramUser.Wait(() => alice.Run(a => answered) == "0 1002"));
            }
        }
    }
}
