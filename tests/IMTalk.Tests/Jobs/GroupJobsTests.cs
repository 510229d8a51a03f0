/*
 * These tests drive the group and own-account jobs of the IMMain window: creating groups, editing
 * their profile, QR code, members and nicknames, quitting a group, and the user's own profile, QR
 * code, settings, search and kick-out. Each user's helpers run through ProgramUser.Run on that
 * user's window, held in main. Open also starts Answer, which records every message box into boxes
 * and answers it, and tests compare that list with the texts they expect. Modal dialogs are
 * answered by an OnDialog timer that is queued before the click that opens them. IMMain's private
 * fields are reached by name through F. Results come back as compact strings from the lists or the
 * local database, and the other user's side is checked under ProgramUser.Wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CCWin.SkinControl;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using IMTalkDB.DBObject;
using JustLib.UnitViews;
using MIVATIX.DBComm;
using Xunit;
using ZXing;

namespace IMTalk.Tests.Jobs
{
    /// <summary>The main window's group and own-account jobs (groups; own profile, QR code, settings, search, kick-out) driven
    /// through IMMain's menus, lists and strips as a user does, with the dialogs they open answered from a timer
    /// (seed: alice 1001, bob 1002, carol 1003, friends; group 5001 开发组, manager alice, members all three).</summary>
    public class GroupJobsTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public GroupJobsTests(StandInServer server) { this.server = server; }

        /// <summary>
        /// Set by Open, or directly in the kick-out test. The static helpers read the user's window
        /// from here.
        /// </summary>
        static IMMain main;
        /// <summary>
        /// Entries are only ever added, so a test that compares the whole joined list expects every
        /// box shown in that user's run so far.
        /// </summary>
        static readonly List<string> boxes = new List<string>();

        /// <summary>Opens the main window and answers its message boxes.</summary>
        static string Open(string[] a)
        {
            main = new IMMain();
            main.Show();
            // The answering timer starts after the window is shown and runs for the rest of the
            // user's run.
            Answer(a);
            return "";
        }

        /// <summary>From now on every message box is noted (caption|text) and answered with OK, or 是 for a question.</summary>
        static string Answer(string[] a)
        {
            // This timer is never stopped, so it keeps answering boxes every 100 ms until the
            // user's run ends.
            var t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                // The message box form is matched by its type name. ToList copies the list first,
                // because setting DialogResult closes the modal form, and that would change
                // OpenForms while it is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    // The box's text and button set are private fields of that form, so they are
                    // read by reflection.
                    Func<string, object> field = n => f.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    boxes.Add(f.Text + "|" + field("msgbox_text"));
                    // A button set whose name starts with "YesNo" is answered 是, and any other set
                    // is answered OK. An entry is recorded as caption|text, for example
                    // "提示|用户已经在别处登录".
                    f.DialogResult = field("msgbox_buttons").ToString().StartsWith("YesNo") ? DialogResult.Yes : DialogResult.OK;
                }
            };
            t.Start();
            return "";
        }

        /// <summary>
        /// Reads a private field of IMMain by its designer name. If the name is wrong, GetField
        /// gives null, and the call fails with a NullReferenceException.
        /// </summary>
        static T F<T>(string name) { return (T)typeof(IMMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main); }

        /// <summary>Runs act once on the dialog of type T as soon as it is shown (IMMain shows its dialogs modally).</summary>
        static void OnDialog<T>(Action<T> act) where T : Form
        {
            var t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                // Only a visible dialog of type T counts, so a hidden one left from an earlier
                // step is not picked up.
                T d = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (d == null) return;
                // The timer stops before act, so a click inside act that opens a nested modal
                // dialog does not lead to act running a second time on the same form.
                t.Stop();
                act(d);
            };
            t.Start();
        }

        /// <summary>
        /// Searches the child controls recursively and clicks the first one with that name, which
        /// must be a Button.
        /// </summary>
        static void Press(Form d, string button) { ((Button)d.Controls.Find(button, true)[0]).PerformClick(); }

        static void Type(Form d, string box, string text) { d.Controls.Find(box, true)[0].Text = text; }

        /// <summary>Ticks the users uids in the dialog's list.</summary>
        static void Tick(Form d, string list, params string[] uids)
        {
            // Each item is a ContextUser. Its box is ticked exactly when its UserID is in uids, so
            // any other item is unticked.
            var clb = (CheckedListBox)d.Controls.Find(list, true)[0];
            for (int i = 0; i < clb.Items.Count; i++)
                clb.SetItemChecked(i, uids.Contains(((ContextUser)clb.Items[i]).UserID));
        }

        /// <summary>A new picture through the avatar dialog (button) of dialog d.</summary>
        static void NewAvatar(Form d, string button, Color c)
        {
            // The head-image dialog is answered by setting its CurrentImage property through
            // reflection and closing with OK, instead of letting the user pick a file.
            OnDialog<GG2014.HeadImageForm>(h =>
            {
                // The picture is 40×40, so the pixel (20, 20) that Group and EditSelf read lies
                // inside its single colour.
                var bmp = new Bitmap(40, 40);
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(c);
                typeof(GG2014.HeadImageForm).GetProperty("CurrentImage").SetValue(h, bmp);
                h.DialogResult = DialogResult.OK;
            });
            Press(d, button);
        }

        /// <summary>The entry of the group list's menu named item clicked on group gid.</summary>
        static void GroupMenu(string gid, string item)
        {
            // Unlike a right click, this sets the selected sub-item and clicks the menu item
            // without showing the menu.
            var list = Ui.All<ChatListBox>(F<GroupListBox>("grouplsb"))[0];
            list.SelectSubItem = list.Items.SelectMany(i => i.SubItems).First(s => s.ID == gid);
            list.SubItemMenu.Items.Cast<ToolStripItem>().First(m => m.Text == item).PerformClick();
        }

        /// <summary>The names in the group list of the main window.</summary>
        static string Groups(string[] a)
        {
            return string.Join(",", Ui.All<ChatListBox>(F<GroupListBox>("grouplsb"))[0].Items.SelectMany(i => i.SubItems).Select(s => s.DisplayName));
        }

        /// <summary>The member pane of the open group: header and member ids.</summary>
        static string Members(string[] a)
        {
            // The pane header is followed by the ids of the first catalog's entries; for example,
            // "群成员（3） 1001,1002,1003".
            return F<Label>("lblgroupname").Text + " " + string.Join(",", F<ChatListBox>("groupMemberLstBox").Items[0].SubItems.Select(s => s.ID));
        }

        static string MemberNames(string[] a)
        {
            return string.Join(",", F<ChatListBox>("groupMemberLstBox").Items[0].SubItems.Select(s => s.DisplayName));
        }

        static string OpenGroup(string[] a)
        {
            // Calls the private double-click handler of the group list, passing the entry's Tag,
            // which opens that group's chat as a double click does.
            typeof(IMMain).GetMethod("groupListBox_GroupDoubleClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(main, new object[] { Ui.All<ChatListBox>(F<GroupListBox>("grouplsb"))[0].Items.SelectMany(i => i.SubItems).First(s => s.ID == a[0]).Tag });
            // Returns the chat header in lblTips. The search test, for example, expects "Carol"
            // there.
            return F<Label>("lblTips").Text;
        }

        /// <summary>The group a[0] in the local database: name, notice, its picture's colour, member ids with their group nicks.</summary>
        static string Group(string[] a)
        {
            Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(int.Parse(a[0]));
            // The group picture is loaded only when the row has an AVATARD path. Its centre
            // pixel's colour name is hex ARGB, such as ffff0000 for the red picture that NewAvatar
            // set.
            Bitmap pic = string.IsNullOrEmpty(g?.AVATARD) ? null : (Bitmap)FileHandler.getContentImg(g.AVATARD);
            // A missing row gives "", which tests treat as "not there" or "has left". A new group
            // with no notice and no picture gives "周末" + " " + "" + " " + "" + " " +
            // "1001,1002,1003", that is "周末   1001,1002,1003" with three spaces.
            return g == null ? "" : g.NAME + " " + g.NOTICE.Trim() + " " + (pic == null ? "" : pic.GetPixel(20, 20).Name) + " " + string.Join(",", IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(g.GID)
                .OrderBy(m => m.USERID).Select(m => m.USERID + (string.IsNullOrEmpty(m.GROUPMEMBERNICK) ? "" : ":" + m.GROUPMEMBERNICK)));
        }

        /// <summary>Creates group a[0] through 创建群 inviting a[1..]; returns its id.</summary>
        static string Create(string[] a)
        {
            // The CreateGroup answer is queued before the menu click. It types the name, ticks the
            // invited friends and presses OK.
            OnDialog<CreateGroup>(d =>
            {
                Type(d, "txtGroupName", a[0]);
                Tick(d, "clbFriends", a.Skip(1).ToArray());
                Press(d, "gBtnOK");
            });
            F<ToolStripMenuItem>("创建群ToolStripMenuItem1").PerformClick();
            // The new id is found by name among the local groups, so the first group with that
            // name wins.
            return IMTalkDBDAO.BizDb.DaoGroups.getAllList().First(g => g.NAME == a[0]).GID + "";
        }

        [Fact]
        public void Create_with_members_shows_the_group_and_reaches_them()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                string gid = alice.Run(Create, "周末", "1002", "1003");
                Assert.Contains("周末", alice.Run(Groups));
                // The second argument of Assert.True is the message shown on failure, here bob's
                // view of the group when the wait ended.
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) == "周末   1001,1002,1003"), bob.Run(Group, gid));
                Assert.True(ProgramUser.Wait(() => bob.Run(Groups).Contains("周末")), bob.Run(Groups));
            }
        }

        /// <summary>群资料 on 5001: new name, notice and picture, 确定; returns the boxes shown.</summary>
        static string EditGroup(string[] a)
        {
            OnDialog<IMShowGroupInfo>(d =>
            {
                Type(d, "stxtGroupName", a[0]);
                Type(d, "stxtGroupNotify", a[1]);
                // button1 is the picture button of the group profile. It opens the head-image
                // dialog, which NewAvatar answers with red.
                NewAvatar(d, "button1", Color.Red);
                Press(d, "gBtnOK");
            });
            GroupMenu("5001", "群资料");
            // In alice's run, the only box shown so far is the save confirmation, with an empty
            // caption, so the result is "|修改成功".
            return string.Join(";", boxes);
        }

        [Fact]
        public void Group_profile_changes_reach_the_members()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                // A message of the group before: the program keeps the group it read for it (LocalData).
                bob.Run(a => { OpenGroup(a); F<TextBox>("chatBoxSend").Text = "改名前"; F<Button>("gbtnSend").PerformClick(); return ""; }, "5001");
                // The wait ends once alice's database holds a group-message row for 5001.
                Assert.True(ProgramUser.Wait(() => alice.Run(a => IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0, "5001").Count + "") != "0"));
                Assert.Equal("|修改成功", alice.Run(EditGroup, "测试组", "周四发版"));
                Assert.StartsWith("测试组", alice.Run(Groups));
                Assert.Equal("测试组 周四发版 ffff0000 1001,1002,1003", alice.Run(Group, "5001"));
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, "5001") == "测试组 周四发版 ffff0000 1001,1002,1003"), bob.Run(Group, "5001"));
                Assert.True(ProgramUser.Wait(() => bob.Run(Groups).StartsWith("测试组")), bob.Run(Groups));
                // A member who is not the manager gets no upload button.
                Assert.Equal("测试组 False", bob.Run(a =>
                {
                    string seen = null;
                    OnDialog<IMShowGroupInfo>(d =>
                    {
                        // For bob, who is not the manager, the profile shows the new name but
                        // hides the picture button.
                        seen = d.Controls.Find("stxtGroupName", true)[0].Text + " " + d.Controls.Find("button1", true)[0].Visible;
                        Press(d, "gbtnCancel");
                    });
                    GroupMenu("5001", "群资料");
                    return seen;
                }));
                // A member leaving keeps the new name and notice at the manager.
                string ver = alice.Run(a => IMTalkDBDAO.BizDb.DaoGroups.getGroupId(5001).MEMBERVER + "");
                using (var carol = new ProgramUser(server, "carol", "carol123"))
                    carol.Run(a => { Open(a); GroupMenu("5001", "退出该群"); return ""; });
                Assert.True(ProgramUser.Wait(() => alice.Run(a => IMTalkDBDAO.BizDb.DaoGroups.getGroupId(5001).MEMBERVER + "") != ver));
                // After the member change, the new name, notice and red picture are still there,
                // and only carol is gone from the members.
                Assert.Equal("测试组 周四发版 ffff0000 1001,1002", alice.Run(Group, "5001"));
            }
        }

        static string Decode(Image img)
        {
            // Gives null when there is no image or when ZXing finds no code in it.
            Result r = img == null ? null : new BarcodeReader().Decode((Bitmap)img);
            return r == null ? null : r.Text;
        }

        /// <summary>The text of the QR code on the screen where the dialog's picture box is.</summary>
        static string Drawn(Form d)
        {
            Control box = d.Controls.Find("skinPicBox", true)[0];
            // Refresh and DoEvents let the dialog paint before its pixels are copied.
            d.Refresh();
            Application.DoEvents();
            var seen = new Bitmap(box.Width, box.Height);
            using (Graphics g = Graphics.FromImage(seen))
                g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, box.Size);
            return Decode(seen);
        }

        /// <summary>群二维码 from the group list (a[0] "list") or the open group's strip: the text of the code drawn on the dialog.</summary>
        static string GroupCode(string[] a)
        {
            string shown = null;
            OnDialog<IMGroupCodePic>(d =>
            {
                shown = Drawn(d);
                Press(d, "gBtnOK");
            });
            // "list" goes through the group list's menu, and any other value goes through the open
            // group's strip, which needs OpenGroup to have run first.
            if (a[0] == "list") GroupMenu("5001", "群二维码");
            else F<ToolStripButton>("toolStripButton7").PerformClick();
            return shown;
        }

        [Fact]
        public void Group_qr_code_shows_the_groups_bar()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                Assert.Equal("imtalk://group/5001", alice.Run(GroupCode, "list"));
                alice.Run(OpenGroup, "5001");
                // Both routes must draw the same code, the group link for 5001.
                Assert.Equal("imtalk://group/5001", alice.Run(GroupCode, "strip"));
            }
        }

        /// <summary>添加成员 (a[0] "add") or 删除成员 on the open group with the users a[1..]; returns the member pane.</summary>
        static string ChangeMembers(string[] a)
        {
            // Adding and deleting share the IMCommDeleterGroupMember dialog, which is answered by
            // ticking clbUsers and pressing OK.
            OnDialog<IMCommDeleterGroupMember>(d =>
            {
                Tick(d, "clbUsers", a.Skip(1).ToArray());
                Press(d, "gBtnOK");
            });
            // toolStripSplitButton5 is the add button and tssbtnDelMember the delete button on the
            // open group's strip.
            F<ToolStripButton>(a[0] == "add" ? "toolStripSplitButton5" : "tssbtnDelMember").PerformClick();
            return Members(a);
        }

        [Fact]
        public void Adding_and_removing_members_reach_them()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                carol.Run(Open);
                string gid = alice.Run(Create, "项目", "1002");
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) != ""));
                alice.Run(OpenGroup, gid);
                // After carol is added, the pane counts three members.
                Assert.Equal("群成员（3） 1001,1002,1003", alice.Run(ChangeMembers, "add", "1003"));
                Assert.True(ProgramUser.Wait(() => carol.Run(Group, gid) == "项目   1001,1002,1003"), carol.Run(Group, gid));
                Assert.True(ProgramUser.Wait(() => carol.Run(Groups).Contains("项目")), carol.Run(Groups));
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) == "项目   1001,1002,1003"), bob.Run(Group, gid));
                // Bob switches to group 5001, so his removal from the new group below hits a group
                // that is not open.
                bob.Run(OpenGroup, "5001");
                Assert.Equal("群成员（2） 1001,1003", alice.Run(ChangeMembers, "del", "1002"));
                Assert.True(ProgramUser.Wait(() => carol.Run(Group, gid) == "项目   1001,1003"), carol.Run(Group, gid));
                // Bob's group list drops the group once his removal reaches him.
                Assert.True(ProgramUser.Wait(() => !bob.Run(Groups).Contains("项目")), bob.Run(Groups));
                // Removed from a group that is not open: the open chat stays.
                Assert.Equal("True", bob.Run(a => F<SplitContainer>("splitContainer2").Panel2.Controls.Contains(F<Control>("pimtalk")) + ""));
            }
        }

        /// <summary>修改我的群昵称 on group 5001 in the group list: a[0] typed in, 确定.</summary>
        static string GroupNick(string[] a)
        {
            // 修改我的群昵称 opens DlgModifyRemark, which is answered by typing the nickname and pressing
            // OK.
            OnDialog<DlgModifyRemark>(d =>
            {
                Type(d, "txtModifyRemark", a[0]);
                Press(d, "gbtnOk");
            });
            GroupMenu("5001", "修改我的群昵称");
            // Returns the member display names of the open group; alice's new nickname comes
            // first, as in "老A,…".
            return MemberNames(a);
        }

        [Fact]
        public void Own_group_nickname_reaches_the_members()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                // Both users open group 5001, so that each has a member pane to check.
                bob.Run(OpenGroup, "5001");
                alice.Run(OpenGroup, "5001");
                Assert.StartsWith("老A,", alice.Run(GroupNick, "老A"));
                Assert.Contains("1001:老A", alice.Run(Group, "5001"));
                Assert.True(ProgramUser.Wait(() => bob.Run(MemberNames).Contains("老A")), bob.Run(MemberNames));
            }
        }

        [Fact]
        public void Quitting_a_group_reaches_the_others()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                alice.Run(Open);
                // The group is created while carol's window is not open yet.
                string gid = alice.Run(Create, "读书会", "1003");
                // The new group must reach carol's database before she opens her window and quits
                // it.
                Assert.True(ProgramUser.Wait(() => carol.Run(Group, gid) != ""));
                carol.Run(Open);
                carol.Run(a => { GroupMenu(a[0], "退出该群"); return ""; }, gid);
                // Quitting removes the group row from carol's database.
                Assert.Equal("", carol.Run(Group, gid));
                Assert.DoesNotContain("读书会", carol.Run(Groups));
                // The confirmation question, answered 是 by Answer, comes first, followed by the
                // success box; both name the group as id(name).
                Assert.Equal("提示|您确定要退出群" + gid + "(读书会)吗？;成功！|您已经退出群" + gid + "(读书会)。", carol.Run(a => string.Join(";", boxes)));
                // Alice's copy keeps the group with herself as its only member.
                Assert.True(ProgramUser.Wait(() => alice.Run(Group, gid) == "读书会   1001"), alice.Run(Group, gid));
            }
        }

        /// <summary>群资料 on group a[0] kept open (not modal): a red picture and 确定, then a blue one and 确定 again in the
        /// same dialog, as a retry after a failed upload does.</summary>
        static string EditAvatarTwice(string[] a)
        {
            // The dialog is shown without ShowDialog, so Press returns and the second round runs
            // in the same dialog.
            var d = new IMShowGroupInfo(a[0]);
            d.Show();
            foreach (Color c in new[] { Color.Red, Color.Blue })
            {
                // Each round queues its own answer for the head-image dialog before pressing the
                // picture button, first with red and then with blue.
                NewAvatar(d, "button1", c);
                Press(d, "gBtnOK");
            }
            d.Close();
            return "";
        }

        [Fact]
        public void A_second_ok_in_the_group_profile_sends_its_own_picture()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                string gid = alice.Run(Create, "相册", "1002");
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) != ""));
                alice.Run(EditAvatarTwice, gid);
                // Bob must end up with the blue picture, ff0000ff, which is the one chosen before
                // the second OK.
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid).Contains("ff0000ff")), bob.Run(Group, gid));
            }
        }

        /// <summary>个人资料 from the main menu: nickname a[0] and a new picture, 确定; returns the picture shown as the own
        /// avatar.</summary>
        static string EditSelf(string[] a)
        {
            OnDialog<IMUpdateUserInfo>(d =>
            {
                Type(d, "txtNick", a[0]);
                // gbtnHead opens the head-image dialog, which is answered with a blue picture.
                NewAvatar(d, "gbtnHead", Color.Blue);
                Press(d, "gBtnOK");
            });
            F<ToolStripMenuItem>("个人资料ToolStripMenuItem").PerformClick();
            // Reads the centre pixel of the own avatar in the main window, which gives ff0000ff
            // for the blue picture.
            return ((Bitmap)F<PictureBox>("picself").Image).GetPixel(20, 20).Name;
        }

        [Fact]
        public void Own_nickname_and_avatar_are_saved_and_reach_friends()
        {
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                bob.Run(Open);
                carol.Run(Open);
                Assert.Equal("ff0000ff", bob.Run(EditSelf, "Bobby"));
                // The current user's nickname must be updated in memory, and the stored AVATAR
                // must start with "f/".
                Assert.Equal("Bobby True", bob.Run(a => IMSocketContext.GetCurrentUser.CurrentUser.NICK + " " + (IMTalkDBDAO.BizDb.DaoUser.getUserforUid(1002).AVATAR ?? "").StartsWith("f/")));
                // Carol's stored copy of bob's profile must pick up the new nickname.
                Assert.True(ProgramUser.Wait(() => carol.Run(a => IMTalkDBDAO.BizDb.DaoUser.getUserforUid(1002).NICK) == "Bobby"));
            }
        }

        [Fact]
        public void Own_qr_code_shows_the_own_bar()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                Assert.Equal("imtalk://user/1001", alice.Run(a =>
                {
                    string shown = null;
                    OnDialog<DlgCodeShow>(d =>
                    {
                        shown = Drawn(d);
                        Press(d, "gBtnOK");
                    });
                    // toolStripMenuItem1 opens DlgCodeShow with the user's own code, expected to
                    // be the user link for 1001.
                    F<ToolStripMenuItem>("toolStripMenuItem1").PerformClick();
                    return shown;
                }));
            }
        }

        /// <summary>The read-aloud stand-in keeps no trace but the player's first use.</summary>
        static string Spoken(string[] a)
        {
            // Reads the private playerInit field of the hciOperation instance. Its text turns
            // "True" once received text has been read aloud.
            return typeof(HCIHandler.hciOperation).GetField("playerInit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(HCIHandler.hciOperation.getHciOperation()).ToString();
        }

        [Fact]
        public void Settings_turn_on_reading_received_messages_aloud()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                alice.Run(a =>
                {
                    F<ToolStripMenuItem>("设置ToolStripMenuItem").PerformClick();
                    // The settings dialog is still open after the click returns, so it is looked
                    // up among the open forms, and exactly one must exist.
                    var d = Application.OpenForms.OfType<DlgSysSetting>().Single();
                    ((CheckBox)d.Controls.Find("chkVoice", true)[0]).Checked = true;
                    Press(d, "gbtnOk");
                    // Alice opens group 5001, so that bob's message arrives in an open chat.
                    return OpenGroup(new[] { "5001" });
                });
                // The voice setting is saved per user as isVoice_1001 in SysConfig.cfg in alice's
                // folder.
                Assert.Contains("isVoice_1001=true", File.ReadAllText(Path.Combine(alice.Folder, "SysConfig.cfg")));
                bob.Run(a =>
                {
                    OpenGroup(a);
                    F<TextBox>("chatBoxSend").Text = "大家好";
                    F<Button>("gbtnSend").PerformClick();
                    return "";
                }, "5001");
                // The wait ends once bob's group message has made alice's player start.
                Assert.True(ProgramUser.Wait(() => alice.Run(Spoken) == "True"));
            }
        }

        [Fact]
        public void Search_opens_the_chat_of_the_friend_found()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(Open);
                Assert.Equal("Carol True", alice.Run(a =>
                {
                    // "Car" is typed into the main window's own search box, so a partial nickname
                    // is enough to find the friend.
                    F<SkinTextBox>("stxtFriendid").SkinTxt.Text = "Car";
                    F<Button>("button1").PerformClick();
                    // The results appear in a SearchFriends form that is still open after the
                    // click returns.
                    var list = Ui.All<ListView>(Application.OpenForms.OfType<SearchFriends>().Single())[0];
                    list.Items[0].Selected = true;
                    // A double click on the selected result is raised through the protected
                    // OnDoubleClick of the list.
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                    return F<Label>("lblTips").Text + " " + F<Panel>("pimtalk").Visible;
                }));
            }
        }

        /// <summary>A second login of the same account: the first run says so and, once answered, saves AutoLogin false and
        /// starts IMTalk.exe of the working folder again (which shows its login screen) before it ends. So that nothing
        /// starts and the tests go on, the working folder holds a pipe named IMTalk.exe and the PATH no opener: the start
        /// opens the pipe (the request seen here), finds no program in it and fails.</summary>
        [Fact]
        public void A_second_login_kicks_out_and_restarts_into_the_login_screen()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                // The window is opened without Answer, so boxes are recorded only from the call at
                // 911 on.
                alice.Run(a => { main = new IMMain(); main.Show(); return ""; });
                string path = Environment.GetEnvironmentVariable("PATH"), dir = Directory.GetCurrentDirectory(), pipe = Path.Combine(TestDb.NewFolder(), "IMTalk.exe");
                // The mkfifo command creates a named pipe with mode 755, so that the start attempt
                // finds an executable-looking IMTalk.exe.
                Process.Start("mkfifo", "-m 755 " + pipe).WaitForExit();
                // Opening a FIFO for writing blocks until some reader opens it, so this task
                // completes exactly when the restart opens the pipe.
                var started = System.Threading.Tasks.Task.Run(() => new FileStream(pipe, FileMode.Open, FileAccess.Write).Dispose());
                // With PATH empty and the pipe's folder as the working folder, the start finds
                // only the pipe.
                Environment.SetEnvironmentVariable("PATH", "");
                Directory.SetCurrentDirectory(Path.GetDirectoryName(pipe));
                try
                {
                    // The second login with the same account is what kicks out alice's first run.
                    using (new ProgramUser(server, "alice", "alice123"))
                    {
                        alice.Run(Answer);
                        // The restart must open the pipe within 20 s.
                        Assert.True(started.Wait(20000));
                    }
                }
                finally
                {
                    // If the restart never came, opening the pipe for reading releases the blocked
                    // writer, so the task does not stay stuck.
                    if (!started.IsCompleted) new FileStream(pipe, FileMode.Open, FileAccess.Read).Dispose();
                    // PATH and the working folder are restored whether the wait succeeded or not.
                    Environment.SetEnvironmentVariable("PATH", path);
                    Directory.SetCurrentDirectory(dir);
                }
                Assert.Equal("提示|用户已经在别处登录", alice.Run(a => string.Join(";", boxes)));
                // Before restarting, the first run saved AutoLogin=false in alice's SysConfig.cfg.
                Assert.Contains("AutoLogin=false", File.ReadAllText(Path.Combine(alice.Folder, "SysConfig.cfg")));
            }
        }

        /// <summary>An unread friend request lights the recent tab (BtnTalk.Tag "4") when the main window opens.</summary>
        [Fact]
        public void An_unread_friend_request_lights_the_recent_tab()
        {
            using (var dave = new ProgramUser(server, "dave", "dave123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                // Dave sends friend request 13 to carol directly, through the private static send
                // method of DlgUserInfo, with the message "我是Dave".
                dave.Run(a => typeof(DlgUserInfo).GetMethod("send", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { 13, new Newtonsoft.Json.Linq.JObject { { "ui", 1003 }, { "vfd", "我是Dave" } } }).ToString());
                // The request must be stored in carol's database before her window opens.
                Assert.True(ProgramUser.Wait(() => carol.Run(a => (IMTalkDBDAO.BizDb.DaoVerify.LoglastRecord() != null).ToString()) == "True"));
                // When the window opens, it finds the unread request and sets the recent tab's Tag
                // to "4".
                Assert.Equal("4", carol.Run(a => { Open(a); return F<Button>("BtnTalk").Tag.ToString(); }));
            }
        }

        /// <summary>A group still listed whose local row is gone (e.g. the group list was saved again meanwhile) can still
        /// be left.</summary>
        [Fact]
        public void A_listed_group_without_its_local_row_can_be_left()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                alice.Run(Open);
                string gid = alice.Run(Create, "旧群", "1003");
                Assert.True(ProgramUser.Wait(() => carol.Run(Group, gid) != ""));
                carol.Run(a =>
                {
                    Open(a);
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // The local group row is deleted after the window has listed the group, so the
                    // list still shows it.
                    IMTalkDBDAO.BizDb.DaoGroups.delGroup(long.Parse(a[0]));
                    IMTalkDBDAO.BizDb.CommitTransaction();
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                    GroupMenu(a[0], "退出该群");
                    return "";
                }, gid);
                // The success box still names the group by id and name, even though its local row
                // is gone.
                Assert.EndsWith("成功！|您已经退出群" + gid + "(旧群)。", carol.Run(a => string.Join(";", boxes)));
                // Alice's copy shows that carol really left the group on the server.
                Assert.True(ProgramUser.Wait(() => alice.Run(Group, gid) == "旧群   1001"), alice.Run(Group, gid));
            }
        }
    }
}
