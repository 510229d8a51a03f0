/*
 * These tests drive the friend jobs of the IMMain window as a user would: sending, accepting and
 * refusing friend requests, the friend profile and remark dialogs, deleting and blacklisting
 * friends, and deleting recent chats. Each test signs in one or more ProgramUser instances against
 * the shared server fixture and hands static helpers to Run, where they work on that user's window
 * through the static field main. Open must therefore be the first thing each user runs. Any dialog
 * a click is about to open is answered by a timer that When queues before the click. Each helper
 * returns a string built from list entries, stored Verify rows or database counts, and the test
 * compares it with the expected text.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CCWin.SkinControl;
using IMComm.service;
using IMTalk.Dlg;
using IMTalk.IMControls;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Jobs
{
    /// <summary>The friend jobs and the recent list's delete jobs, run in the main window of signed-in users of the
    /// stand-in server (alice 1001, bob 1002, carol 1003 are friends; dave 1004 is alice's, on her blacklist). The static
    /// helpers run in a user's domain (ProgramUser.Run), where main is that user's main window.</summary>
    public class FriendJobsTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        /// <summary>
        /// xUnit builds the IClassFixture once for the class and passes the same StandInServer to
        /// every test, so all tests here share one server and its accounts.
        /// </summary>
        public FriendJobsTests(StandInServer server) { this.server = server; }

        /// <summary>
        /// Set by Open. Because the helpers run in the user's domain, this field holds that user's
        /// window, and F, Pick, Menu and Units search it.
        /// </summary>
        static IMMain main;

        /// <summary>
        /// Looks up a control of the main window by its name. For example, "recentlsb" is the
        /// recent list and "userlsb" is the friend list.
        /// </summary>
        static Control F(string name) { return Ui.Find<Control>(main, name); }

        /// <summary>
        /// Ui.AnswerBoxes is called before the window is created, and only then is the window built
        /// and shown. It returns "" because Run expects a string result.
        /// </summary>
        static string Open(string[] a) { Ui.AnswerBoxes(); main = new IMMain(); main.Show(); return ""; }

        /// <summary>Runs act on the dialog T as soon as the handler about to run has shown it.</summary>
        static void When<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread. Its ticks are also served while a
            // modal dialog runs its own message loop, which is why the timer must be started
            // before the click that shows the dialog.
            var t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                // Only visible forms count, so a form of the same type that is already hidden or
                // closing is not picked up.
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                // The dialog is not shown yet, so the check is repeated on the next tick, 100 ms
                // later.
                if (f == null) return;
                // The timer stops before act runs. If act clicks something that opens another
                // modal loop, a later tick would otherwise find the same dialog and run act a
                // second time.
                t.Stop();
                act(f);
            };
            t.Start();
        }

        /// <summary>
        /// Calls a protected On... method of Control, such as OnMouseClick, OnDoubleClick or
        /// OnMouseEnter, by reflection. This raises the event with its handlers just as real input
        /// would.
        /// </summary>
        static void Fire(Control c, string on, EventArgs e)
        {
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        static void MainMenu(string text)
        {
            // The main menu is a private field of IMMain, so it is read by reflection under its
            // field name.
            var m = (ContextMenuStrip)typeof(IMMain).GetField("skinContextMenuStrip_main", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            // Only top-level items of the main menu are searched. If no item has the text, First
            // throws and the test fails at this point.
            m.Items.OfType<ToolStripMenuItem>().First(i => i.Text == text).PerformClick();
        }

        /// <summary>Selects the first entry of the list whose id matches, as a click on it does.</summary>
        static ChatListBox Pick(string list, Func<string, bool> id)
        {
            // The named list control hosts the ChatListBox that holds the entries, and the first
            // one found is used.
            ChatListBox box = Ui.All<ChatListBox>(F(list))[0];
            // The sub-items of every catalog are flattened, so the entry is found whichever
            // catalog holds it. Setting SelectSubItem is what the list's menu handlers read as the
            // clicked entry.
            box.SelectSubItem = box.Items.SelectMany(i => i.SubItems).First(s => id(s.ID));
            return box;
        }

        /// <summary>The entry's context menu: clicks the item at path (a submenu path for 移动联系人至).</summary>
        static void Menu(string list, string id, params string[] path)
        {
            ChatListBox box = Pick(list, x => x == id);
            // The menu is shown before its items are looked up, so any code that prepares the
            // items on opening has run.
            box.SubItemMenu.Show(box, Point.Empty);
            ToolStripItem item = null;
            ToolStripItemCollection items = box.SubItemMenu.Items;
            // Each step of the path is looked up in the items reached so far. For ["移动联系人至",
            // "黑名单"], the first step finds the top-level item and moves to its drop-down items,
            // and the second step picks the leaf from that submenu. If a step is not a
            // ToolStripMenuItem, items becomes null and the next step throws.
            foreach (string p in path)
            {
                item = items.Cast<ToolStripItem>().First(x => x.Text == p);
                items = (item as ToolStripMenuItem)?.DropDownItems;
            }
            // The menu is closed before the click, so it is not left open while the handler shows
            // its dialogs or message boxes.
            box.SubItemMenu.Close();
            item.PerformClick();
        }

        /// <summary>A click on the recent list's 好友验证 entry.</summary>
        static void Notice()
        {
            // The request entry of the recent list has an id that starts with "-", followed by the
            // other user's id; for example, bob's list shows "-1004" after he asks dave.
            Fire(Pick("recentlsb", x => x.StartsWith("-")), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        /// <summary>The request of the user named nick in the opened 好友验证 entry.</summary>
        static UCApproval Row(string nick) { return Ui.All<UCApproval>(main).First(r => Ui.Find<Label>(r, "lblApproval").Text == nick); }

        /// <summary>The list's entries as catalog/id/name.</summary>
        static string Units(string list)
        {
            // Each entry becomes catalog/id/name, for example "我的好友/1002/Bob", and the entries are
            // joined with commas. An empty list gives "", which the recent-list deletion test
            // relies on.
            return string.Join(",", Ui.All<ChatListBox>(F(list))[0].Items.SelectMany(i => i.SubItems.Select(s => i.Text + "/" + s.ID + "/" + s.DisplayName)));
        }

        static Button Button(Control c, string name) { return Ui.Find<Button>(c, name); }

        /// <summary>Asks account a[0] to be a friend through the main menu's 添加好友; returns the recent list.</summary>
        static string Ask(string[] a)
        {
            // The dialog answer is queued before the menu click, because 添加好友 opens IMAddFriend
            // and MainMenu returns only after it closes. The id is typed into the inner text box
            // of the SkinTextBox, then the search button is pressed, then OK.
            When<IMAddFriend>(d =>
            {
                ((SkinTextBox)d.Controls.Find("stxtFriendid", true)[0]).SkinTxt.Text = a[0];
                Ui.Click(Button(d, "gbtnSearch"));
                Ui.Click(Button(d, "gbtnOk"));
            });
            MainMenu("添加好友");
            // A request that has been sent shows up in the recent list as "-" plus the other
            // user's id, for example "/-1004/好友验证".
            return Units("recentlsb");
        }

        /// <summary>
        /// Types into the chat that is open and presses send, so a chat must have been opened
        /// first, for example through 发送消息.
        /// </summary>
        static string Send(string[] a)
        {
            F("chatBoxSend").Text = a[0];
            Ui.Click(F("gbtnSend"));
            return "";
        }

        /// <summary>
        /// Returns null when no request is stored for uid, and Asked turns that into "none".
        /// </summary>
        static Verify Request(int uid) { return IMTalkDBDAO.BizDb.DaoVerify.getVerify(uid); }

        /// <summary>The stored request of user uid as "STATUS READED", or "none".</summary>
        static string Asked(int uid) { Verify v = Request(uid); return v == null ? "none" : v.STATUS + " " + v.READED; }

        static bool Friend(int uid) { return IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(uid) != null; }

        static long Count(ProgramUser u, string sql)
        {
            // Opens the user's own imtalkdb.db file in their folder directly, bypassing the
            // program's DAO. The using block closes the connection again.
            using (var cn = new SQLiteConnection("Data Source=" + Path.Combine(u.Folder, "imtalkdb.db")))
            {
                cn.Open();
                // SQLite returns count(*) as a 64-bit integer, so the cast to long matches a count
                // query; other kinds of query would fail here.
                return (long)new SQLiteCommand(sql, cn).ExecuteScalar();
            }
        }

        [Fact]
        public void A_friend_request_accepted_in_the_recent_list_puts_each_in_the_others_list()
        {
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            using (var dave = new ProgramUser(server, "dave", "dave123"))
            {
                bob.Run(Open);
                dave.Run(Open);
                // Bob asks dave, who is not yet his friend, and the request entry for 1004 appears
                // in bob's own recent list at once.
                Assert.Contains("/-1004/好友验证", bob.Run(Ask, "dave"));
                // This waits until dave has stored bob's request as status 0, unread 0, and his
                // recent list shows a "-" entry. The pieces concatenate to "0 0 True".
                Assert.True(ProgramUser.Wait(() => dave.Run(a => Asked(1002) + " " + Units("recentlsb").Contains("/-")) == "0 0 True"));
                dave.Run(a =>
                {
                    Notice();
                    // Opening the entry lists the requests, and Bob's row is agreed to.
                    Ui.Click(Button(Row("Bob"), "gbtnagree"));
                    return "";
                });
                // The acceptance has to reach bob through the server, so his friend list is
                // checked under a wait until dave shows up as "我的好友/1004/Dave".
                Assert.True(ProgramUser.Wait(() => bob.Run(a => Units("userlsb")).Contains("我的好友/1004/Dave")));
                // Units and Friend are concatenated, so "…/1002/Bob" is directly followed by
                // "True" only when bob is both listed and stored as dave's friend.
                Assert.True(ProgramUser.Wait(() => dave.Run(a => Units("userlsb") + Friend(1002)).Contains("我的好友/1002/BobTrue")));
                // Opened again, the request stays answered.
                Assert.Equal("1 False", dave.Run(a =>
                {
                    Notice();
                    // Opening the entry a second time must show the request as read (1) and no
                    // longer offer the agree button.
                    return Request(1002).READED + " " + Button(Row("Bob"), "gbtnagree").Visible;
                }));
            }
        }

        [Fact]
        public void A_friend_request_refused_in_the_approval_list_reaches_the_asker_and_adds_no_friend()
        {
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            using (var dave = new ProgramUser(server, "dave", "dave123"))
            {
                carol.Run(Open);
                dave.Run(Open);
                carol.Run(Ask, "dave");
                // Dave can only refuse once carol's request has reached his database, so this
                // waits for any stored request from 1003.
                Assert.True(ProgramUser.Wait(() => dave.Run(a => Asked(1003)) != "none"));
                // The expected text is read as follows: the refuse button was enabled before the
                // click, the status is now 2 and read 1, the refusal mark appears exactly once in
                // VFD, and carol is not a friend.
                Assert.Equal("True 2 1 1 False", dave.Run(a =>
                {
                    string live = "";
                    When<IMApprovalNotify>(d =>
                    {
                        // The rows of IMApprovalNotify are keyed by the requester's id as a
                        // string.
                        Button no = Button((UCApproval)d.ucpprovalHashTable["1003"], "gbtnRefuse");
                        live = no.Enabled + "";
                        Ui.Click(no);
                        // The approval dialog is closed after the refusal, which lets
                        // MainMenu("审批") return to the code below.
                        Ui.Click(Ui.Find<PictureBox>(d, "PBClose"));
                    });
                    MainMenu("审批");
                    Verify v = Request(1003);
                    return live + " " + v.STATUS + " " + v.READED + " " + Regex.Matches(v.VFD, "已经拒绝").Count + " " + Friend(1003);
                }));
                // The refusal must come back to carol, the asker, so her stored request to 1004
                // must become "2 1".
                Assert.True(ProgramUser.Wait(() => carol.Run(a => Asked(1004)) == "2 1"));
                // The request entry stays in carol's recent list after the refusal.
                Assert.Contains("/-1004/", carol.Run(a => Units("recentlsb")));
            }
        }

        [Fact]
        public void The_profile_shows_the_friend_and_stores_translation_off_once()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                Assert.Equal("Bob| True False", alice.Run(a =>
                {
                    string s = "";
                    // On the first opening, the nickname, the signature and the translate box are
                    // read, the box is unticked, and the change is saved.
                    When<IMFriendInfo>(d =>
                    {
                        var on = Ui.Find<CheckBox>(d, "cbbIsTranslate");
                        // An empty signature gives "Bob|" followed by " True" for the ticked box.
                        // The second opening then appends " False", which makes "Bob| True False".
                        s = Ui.Find<Control>(d, "slblNick").Text + "|" + Ui.Find<Control>(d, "slblSigninfo").Text + " " + on.Checked;
                        on.Checked = false;
                        Ui.Click(Button(d, "gbtnNickUpdata"));
                    });
                    Menu("userlsb", "1002", "查看资料");
                    // The second opening reads back the unticked state and saves again without any
                    // change.
                    When<IMFriendInfo>(d =>
                    {
                        s += " " + Ui.Find<CheckBox>(d, "cbbIsTranslate").Checked;
                        Ui.Click(Button(d, "gbtnNickUpdata"));
                    });
                    Menu("userlsb", "1002", "查看资料");
                    return s;
                }));
                // After two saves, exactly one T_TRANSLATE row for 1002 with RSV '1' must exist,
                // so the second save has not added another row.
                Assert.Equal(1, Count(alice, "select count(*) from T_TRANSLATE where UID = 1002 and RSV = '1'"));
            }
        }

        [Fact]
        public void A_remark_reaches_the_server_and_renames_the_friend()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                // server.Code wraps the run. The test expects the answer "ok" for the request that
                // it names for alice.
                Assert.Equal("ok", server.Code("TCP alice 10 ", () => alice.Run(a =>
                {
                    When<DlgModifyRemark>(d =>
                    {
                        Ui.Find<TextBox>(d, "txtModifyRemark").Text = "老B";
                        Ui.Click(Button(d, "gbtnOk"));
                    });
                    Menu("userlsb", "1002", "修改备注");
                    return "";
                })));
                // The new remark must appear both as the display name in the friend list and as
                // NICK of the stored remark row for 1002.
                Assert.Equal("True 老B", alice.Run(a => Units("userlsb").Contains("/1002/老B") + " " + IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(1002).NICK));
            }
        }

        [Fact]
        public void A_deleted_friend_leaves_the_server_the_list_and_the_database()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                // The deletion goes through the entry's menu, and the server must answer the
                // request it names with "ok".
                Assert.Equal("ok", server.Code("TCP alice 17 ", () => alice.Run(a => { Menu("userlsb", "1003", "删除好友"); return ""; })));
                // Carol must be gone from the friend list and from the friends table.
                Assert.Equal("False False", alice.Run(a => Units("userlsb").Contains("/1003/") + " " + Friend(1003)));
            }
        }

        /// <summary>Bob's catalog in the friend list and whether the blacklist table holds him.</summary>
        static string Black(string[] a)
        {
            // Takes bob's entry from the list, keeps its catalog part, and adds whether the
            // blacklist table holds him; for example, "黑名单 True".
            return Units("userlsb").Split(',').First(u => u.Contains("/1002/")).Split('/')[0] + " " + (IMTalkDBDAO.BizDb.DaoBlackList.getUID(1002) != null);
        }

        [Fact]
        public void A_blacklisted_friend_is_refused_and_taken_back_both_ways()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                // Bob opens a chat with alice first, so that his later Send calls have a chat to
                // type into.
                bob.Run(a => { Open(a); Menu("userlsb", "1001", "发送消息"); return ""; });
                Assert.Equal("黑名单 True", alice.Run(a => { Menu("userlsb", "1002", "移动联系人至", "黑名单"); return Black(a); }));
                // While bob is on alice's blacklist, the server's answer to his message is the
                // refusal text instead of "ok".
                Assert.Equal("对方拒绝接收您的消息", server.Code("TCP bob 1 ", () => bob.Run(Send, "while black")));
                Assert.Equal("我的好友 False", alice.Run(a => { Menu("userlsb", "1002", "移出黑名单"); return Black(a); }));
                Assert.Equal("ok", server.Code("TCP bob 1 ", () => bob.Run(Send, "taken back")));
                // Bob is blacklisted again, so that the next step can check the other way back, a
                // move into 我的好友, which also removes him from the blacklist.
                alice.Run(a => { Menu("userlsb", "1002", "移动联系人至", "黑名单"); return ""; });
                Assert.Equal("ok", server.Code("TCP alice 21 ", () => alice.Run(a => { Menu("userlsb", "1002", "移动联系人至", "我的好友"); return ""; })));
                Assert.Equal("我的好友 False", alice.Run(Black));
            }
            // With the server gone, a move into 黑名单 is reported as failed and undone; Carol, moved before, stays.
            using (var gone = new StandInServer())
            using (var alice = new ProgramUser(gone, "alice", "alice123"))
            {
                // Against a second server, carol is moved into 黑名单 while that server is still
                // running, so her move succeeds.
                alice.Run(a => { Open(a); Menu("userlsb", "1003", "移动联系人至", "黑名单"); return ""; });
                // With this server disposed, the next move has no server to answer it.
                gone.Dispose();
                Assert.Equal("True 我的好友 False 黑名单", alice.Run(a =>
                {
                    Menu("userlsb", "1002", "移动联系人至", "黑名单");
                    // The expected result "True 我的好友 False 黑名单" means the failure box was shown,
                    // bob is back in 我的好友 and not stored as blacklisted, and carol is still in
                    // 黑名单.
                    return Ui.Boxes.Any(b => b.StartsWith("移入黑名单失败")) + " " + Black(a) + " " + Units("userlsb").Split(',').First(u => u.Contains("/1003/")).Split('/')[0];
                }));
            }
        }

        [Fact]
        public void Recent_chats_are_deleted_one_and_all_and_the_request_entry_stays_away()
        {
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                // Carol sends "hi" to bob, which gives her recent list a chat entry for 1002.
                carol.Run(a => { Open(a); Menu("userlsb", "1002", "发送消息"); return Send(new[] { "hi" }); });
                // The request to dave adds a second recent entry, "-1004".
                Assert.Contains("/-1004/", carol.Run(Ask, "dave"));
                Assert.Equal("False 0", carol.Run(a =>
                {
                    Menu("recentlsb", "1002", "删除会话");
                    // After 删除会话 on bob's chat, the entry is gone and no session stat row is left.
                    return Units("recentlsb").Contains("/1002/") + " " + IMTalkDBDAO.BizDb.DaoSessionStat.getAllList().Count;
                }));
                // 清空会话列表, clicked from the request entry's menu, empties the whole list, and that
                // includes the request entry itself.
                Assert.Equal("", carol.Run(a => { Menu("recentlsb", "-1004", "清空会话列表"); return Units("recentlsb"); }));
            }
        }

        /// <summary>The details dialog of a request (AddFriendsInfo, a double click on a row of 审批): the nickname of a
        /// user it had to ask the server for, its hover colours; the row (requester, time, message) it answers is
        /// disabled after. It opens too for a requester the server does not know.</summary>
        [Fact]
        public void A_request_answered_in_its_details_updates_its_row_once()
        {
            using (var dave = new ProgramUser(server, "dave", "dave123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                dave.Run(Open);
                carol.Run(Open);
                // Dave asks carol, so dave's approval list holds a row for 1003 whose details he
                // can open.
                dave.Run(Ask, "carol");
                Assert.Equal("Carol Red Red Transparent", dave.Run(a =>
                {
                    string s = "";
                    When<IMApprovalNotify>(d =>
                    {
                        // The details answer is queued inside the approval answer, right before
                        // the double click that opens AddFriendsInfo over the approval dialog.
                        When<AddFriendsInfo>(f =>
                        {
                            Control close = Ui.Find<PictureBox>(f, "PBClose"), min = Ui.Find<PictureBox>(f, "PBMin");
                            // Entering close and then min turns both red, and leaving min makes it
                            // transparent again. Together with the nickname fetched for carol,
                            // this gives "Carol Red Red Transparent".
                            Fire(close, "OnMouseEnter", EventArgs.Empty);
                            Fire(min, "OnMouseEnter", EventArgs.Empty);
                            s = Ui.Find<Label>(f, "lblnick").Text + " " + close.BackColor.Name + " " + min.BackColor.Name;
                            Fire(min, "OnMouseLeave", EventArgs.Empty);
                            s += " " + min.BackColor.Name;
                            Ui.Click(close);
                        });
                        Fire(Ui.Find<Label>((UCApproval)d.ucpprovalHashTable["1003"], "lblApproval"), "OnDoubleClick", EventArgs.Empty);
                        Ui.Click(Ui.Find<PictureBox>(d, "PBClose"));
                    });
                    MainMenu("审批");
                    return s;
                }));
                Assert.True(ProgramUser.Wait(() => carol.Run(a => Asked(1004)) != "none"));
                Assert.Equal("Dave True 验证消息: 我是Dave False False True 2 1 1", carol.Run(a =>
                {
                    string s = "";
                    When<IMApprovalNotify>(d =>
                    {
                        var row = (UCApproval)d.ucpprovalHashTable["1004"];
                        Label time = Ui.Find<Label>(row, "label1");
                        // The time label must show the stored ST in MM-dd HH:mm format and be at
                        // least as wide as its preferred width, so that the text is not cut off.
                        s = Ui.Find<Label>(row, "lblApproval").Text + " " + (time.Text == DateTime.Parse(Request(1004).ST).ToString("MM-dd HH:mm") && time.Width >= time.PreferredWidth) + " " + Ui.Find<Label>(row, "lblverinfo").Text;
                        When<AddFriendsInfo>(f => Ui.Click(Button(f, "gbtnRefuse")));
                        Fire(Ui.Find<Label>(row, "lblApproval"), "OnDoubleClick", EventArgs.Empty);
                        // After 拒绝 in the details, the row's agree and refuse buttons are disabled
                        // and its message label shows the refusal.
                        s += " " + Button(row, "gbtnagree").Enabled + " " + Button(row, "gbtnRefuse").Enabled + " " + Ui.Find<Label>(row, "lblverinfo").Text.Contains("已经拒绝");
                        Ui.Click(Ui.Find<PictureBox>(d, "PBClose"));
                    });
                    MainMenu("审批");
                    Verify v = Request(1004);
                    // The refusal is stored once: status 2, read 1, and one refusal mark in VFD.
                    return s + " " + v.STATUS + " " + v.READED + " " + Regex.Matches(v.VFD, "已经拒绝").Count;
                }));
                // A request from an account the server no longer knows still opens its details, with no profile.
                Assert.Equal(" True", carol.Run(a =>
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // A request from 1099, an account the server does not know, is written
                    // straight into carol's verify table inside its own transaction.
                    IMTalkDBDAO.BizDb.DaoVerify.Insert(new Verify { UID = 1099, FROMUID = 1099, VFD = "我是谁", ST = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), STATUS = 0 });
                    IMTalkDBDAO.BizDb.CommitTransaction();
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                    // s stays "not opened" if the details never appear, so a failed assertion
                    // shows which step went missing.
                    string s = "not opened";
                    When<IMApprovalNotify>(d =>
                    {
                        // The expected " True" means an empty nickname, because no profile was
                        // found, and a refuse button that is still offered.
                        When<AddFriendsInfo>(f => { s = Ui.Find<Label>(f, "lblnick").Text + " " + Button(f, "gbtnRefuse").Visible; Ui.Click(Ui.Find<PictureBox>(f, "PBClose")); });
                        Fire(Ui.Find<Label>((UCApproval)d.ucpprovalHashTable["1099"], "lblApproval"), "OnDoubleClick", EventArgs.Empty);
                        Ui.Click(Ui.Find<PictureBox>(d, "PBClose"));
                    });
                    MainMenu("审批");
                    return s;
                }));
            }
        }

        /// <summary>A request the server refuses is not stored, and a nickname change whose connection drops leaves
        /// everything as it was and says it failed.</summary>
        [Fact]
        public void A_refused_request_and_a_lost_nickname_change_change_nothing()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                Assert.Equal("False none", alice.Run(a =>
                {
                    // The friend row is lost locally; the server still has them as friends and refuses the request.
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // Only the local friend row of bob is deleted; the server still counts them as
                    // friends.
                    IMTalkDBDAO.BizDb.DaoFriends.delUID(1002);
                    IMTalkDBDAO.BizDb.CommitTransaction();
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                    // The server refuses the request, so neither a "-1002" recent entry nor a
                    // stored request appears, which gives "False none".
                    return Ask(new[] { "bob" }).Contains("/-1002/") + " " + Asked(1002);
                }));
                // The connection is gone: the change gets no answer within its 20 s.
                alice.Run(a => { SingletonService.getInstance().onDestroy(); return ""; });
                Assert.Equal("None Alice True", alice.Run(a =>
                {
                    // The dialog is opened for alice's own id 1001, where it changes her nickname.
                    var d = new DlgModifyRemark("1001");
                    d.Show();
                    Ui.Find<TextBox>(d, "txtModifyRemark").Text = "A2";
                    try { Ui.Click(Button(d, "gbtnOk")); }
                    catch (TargetInvocationException e) { return e.InnerException.Message; }
                    // "None Alice True" means the dialog did not close with a result, the nickname
                    // is unchanged, and the failure box was shown.
                    return d.DialogResult + " " + IMSocketContext.GetCurrentUser.CurrentUser.NICK + " " + Ui.Boxes.Contains("修改昵称失败");
                }));
            }
        }
    }
}
