using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CCWin.SkinControl;
using IMComm.client;
using IMComm.remotecall;
using IMSys;
using IMTalk.Chat;
using IMTalk.Dlg;
using IMTalk.HCIHandler;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using JustLib;
using JustLib.UnitViews;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;
using WindowsApplication1.UCControl;
using Xunit;

namespace IMTalk.Tests.Jobs
{
    /// <summary>The main window's chat jobs with alice and bob, each signed in with an IMMain of their own, against
    /// the stand-in server. The static helpers run in a user's domain (ProgramUser.Run); the static fields are that
    /// domain's. Each test has a stand-in server of its own (pushes a user has not taken stay there). The speech stand-in recognises IMTALK_SPEECH_TEXT.</summary>
    public class ChatJobsTests
    {
        public ChatJobsTests()
        {
            Environment.SetEnvironmentVariable("IMTALK_SPEECH_TEXT", "语音说的话");
        }

        static IMMain main;
        const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;

        static object M(string name, params object[] a) { return typeof(IMMain).GetMethod(name, Own).Invoke(main, a); }

        static T F<T>(string name) { return (T)typeof(IMMain).GetField(name, Own).GetValue(main); }

        static TableLayoutPanel Table { get { return F<TableLayoutPanel>("tableLayoutPanel1"); } }

        /// <summary>alice and bob signed in at a server of their own, each with the main window shown.</summary>
        static void Both(Action<ProgramUser, ProgramUser> job)
        {
            using (var server = new StandInServer())
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                alice.Run(Open);
                bob.Run(Open);
                job(alice, bob);
            }
        }

        static bool Wait(Func<bool> done) { return ProgramUser.Wait(done); }

        static string Open(string[] a)
        {
            Ui.AnswerBoxes();
            main = new IMMain();
            main.Show();
            return "";
        }

        static ChatListBox List(string field) { return Ui.All<ChatListBox>(F<Control>(field))[0]; }

        /// <summary>Double-click on friend a[0] in the friend list, or on group a[1] in the group list.</summary>
        static string OpenChat(string[] a)
        {
            ChatListSubItem s = List(a.Length > 1 ? "grouplsb" : "userlsb").Items.SelectMany(i => i.SubItems).First(x => x.ID == a.Last());
            if (a.Length > 1) M("groupListBox_GroupDoubleClicked", (IGroup)s.Tag);
            else M("friendListBox1_UserDoubleClicked", (IUser)s.Tag);
            return "";
        }

        static string Say(string[] a)
        {
            F<TextBox>("chatBoxSend").Text = a[0];
            F<Button>("gbtnSend").PerformClick();
            return "";
        }

        /// <summary>Clicks a[0], a tool button of the chat; one that opens a modal dialog is clicked after Run returns.</summary>
        static string Click(string[] a)
        {
            main.BeginInvoke(new Action(F<ToolStripButton>(a[0]).PerformClick));
            return "";
        }

        /// <summary>Answers the next file dialog with the file a[0], as the user picks it.</summary>
        static string Pick(string[] a)
        {
            var t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "DialogForm");
                if (f == null) return;
                t.Stop();
                Ui.All<ComboBox>(f).Last(c => c.GetType() == typeof(ComboBox)).Text = a[0];
                Ui.All<Button>(f).First(b => b.Text == "Open").PerformClick();
            };
            t.Start();
            return "";
        }

        static T Dialog<T>() where T : Form { return Application.OpenForms.OfType<T>().FirstOrDefault(); }

        static string Texts(string[] a) { return string.Join("|", Ui.All<Label>(Table).Where(l => l.Visible).Select(l => l.Text)); }

        /// <summary>The sizes of the pictures in the chat's message rows.</summary>
        static string Pics(string[] a)
        {
            return string.Join("|", Ui.All<DefaultChatPanel>(Table).SelectMany(r => Ui.All<PictureBox>(r).Where(p => p.Parent != r)).Select(p => p.Image.Width + "x" + p.Image.Height));
        }

        /// <summary>"MSGTYPE:STAT:ISDOWN" of the open chat's messages, oldest first.</summary>
        static string Rows(string[] a)
        {
            var f = F<IMTalkDB.DBObject.Friends>("currentfrineds");
            if (f != null) return string.Join("|", IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(f.SESSIONID + "", 0, 20).Select(m => m.MSGTYPE + ":" + m.STAT + ":" + m.ISDOWN).Reverse());
            return string.Join("|", IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0, F<IMTalkDB.DBObject.Groups>("currentGroups").GID + "").Select(m => m.MSGTYPE + ":" + m.STAT + ":" + m.ISDOWN));
        }

        /// <summary>Clicks the picture of the last picture row; the size of what the viewer shows (once shown).</summary>
        static string View(string[] a)
        {
            ShowPic sp = Dialog<ShowPic>();
            if (sp == null)
            {
                DefaultChatPanel row = Ui.All<DefaultChatPanel>(Table).Last(r => Ui.All<PictureBox>(r).Any(p => p.Parent != r));
                Ui.Click(Ui.All<PictureBox>(row).First(p => p.Parent != row));
                return "";
            }
            Image img = Ui.All<PictureBox>(sp).Single(p => p.Name == "pictureBox1").Image;
            return img.Width + "x" + img.Height;
        }

        /// <summary>Clicks 下载 (or 打开文件) on the last received file row; the local path of that file once downloaded.</summary>
        static string Download(string[] a)
        {
            FileReseaveChatPanel row = Ui.All<FileReseaveChatPanel>(Table).Last();
            if (a.Length > 0)
            {
                LinkLabel link = Ui.All<LinkLabel>(row).Single();
                typeof(LinkLabel).GetMethod("OnLinkClicked", Own).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
            var fm = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(row.Uid);
            return fm != null ? (fm.ISDOWN == 1 ? fm.TRANSLATIONCONTENT : "") : (IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(row.Uid).ISDOWN == 1 ? IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(row.Uid).TRANSLATIONCONTENT : "");
        }

        static string NewPicture(int w, int h)
        {
            string path = Path.Combine(TestDb.NewFolder(), "photo.png");
            using (var b = new Bitmap(w, h)) b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        /// <summary>The friend (我的好友/黑名单), group and recent lists; a message for a chat that is not open
        /// makes its recent entry twinkle and lights the tab until that chat is opened from the recent list.</summary>
        [Fact]
        public void Lists_and_unread_marks()
        {
            Both((alice, bob) =>
            {
                Assert.Equal("我的好友:1001,1002,1003 黑名单:1004 我的群组:5001 最近联系人:", alice.Run(a => string.Join(" ", new[] { "userlsb", "grouplsb", "recentlsb" }
                    .SelectMany(l => List(l).Items).Select(i => i.Text + ":" + string.Join(",", i.SubItems.Select(s => s.ID))))));
                bob.Run(OpenChat, "1003");
                alice.Run(OpenChat, "1002");
                alice.Run(Say, "在吗");
                Func<string[], string> recent = a => string.Join(",", List("recentlsb").Items[0].SubItems.Select(s => s.ID + ((bool)typeof(ChatListSubItem).GetField("IsTwinkle", Own).GetValue(s) ? "*" : ""))) + " " + F<Button>("BtnTalk").Tag;
                Assert.True(Wait(() => bob.Run(recent) == "1001*,1003 4"));
                Assert.DoesNotContain("在吗", bob.Run(Texts));
                bob.Run(a => M("recentListBox1_UserDoubleClicked", "1001", false) + "");
                Assert.Equal("1001,1003 3", bob.Run(recent));
                Assert.Contains("在吗", bob.Run(Texts));
                Assert.Equal("True False", bob.Run(a => { Ui.Click(F<Button>("BtnGroup")); return List("grouplsb").Visible + " " + List("recentlsb").Visible; }));
            });
        }

        /// <summary>A text typed and sent reaches the friend, shown with its translation and read aloud (the
        /// speech stand-in's player) when the settings say so; the sender's copy is acknowledged. With translation
        /// switched off for that friend (IMFriendInfo) the reopened chat shows the text alone.</summary>
        [Fact]
        public void Friend_text_translated_and_read_aloud()
        {
            Both((alice, bob) =>
            {
                bob.Run(a => { SysConfig.SetParameterValue("isVoice_1002", "true"); return ""; });
                alice.Run(OpenChat, "1002");
                bob.Run(OpenChat, "1001");
                alice.Run(Say, "你好");
                Assert.True(Wait(() => bob.Run(Texts).Contains("[ko] 你好")));
                Assert.True(Wait(() => alice.Run(Rows) == "1:1:0"));
                Assert.Equal("True", bob.Run(a => typeof(hciOperation).GetField("playerInit", Own).GetValue(hciOperation.getHciOperation()) + ""));
                // Switched off from the open chat's header (好友资料), the next text comes alone.
                bob.Run(Click, "toolStripButton2");
                string off = "";
                Assert.True(Wait(() => (off += bob.Run(a =>
                {
                    IMFriendInfo info = Dialog<IMFriendInfo>();
                    if (info == null) return "";
                    Ui.All<CheckBox>(info).Single(c => c.Name == "cbbIsTranslate").Checked = false;
                    Ui.All<Button>(info).Single(c => c.Name == "gbtnNickUpdata").PerformClick();
                    return "off";
                })) != ""));
                alice.Run(Say, "再见");
                Assert.True(Wait(() => bob.Run(Texts).EndsWith("Alice|再见")), bob.Run(Texts));
                bob.Run(a => { OpenChat(new[] { "1003" }); return OpenChat(new[] { "1001" }); });
                Assert.Equal("Alice|你好|Alice|再见", bob.Run(Texts));
            });
        }

        /// <summary>A picture picked from a file and an emotion: thumbnail and original uploaded, then the
        /// message sent without waiting out the 3 s for the original; the friend's thumbnail is downloaded and
        /// shown; clicking a picture shows the original (the sender's own file; the friend's downloaded).</summary>
        [Fact]
        public void Pictures_and_emotions_sent_received_and_viewed()
        {
            string photo = NewPicture(800, 600);
            Both((alice, bob) =>
            {
                alice.Run(OpenChat, "1002");
                bob.Run(OpenChat, "1001");
                alice.Run(Pick, photo);
                DateTime t = DateTime.Now;
                alice.Run(Click, "toolStripButton9");
                Assert.True(Wait(() => alice.Run(Rows) == "2:1:0"));
                Assert.True(DateTime.Now - t < TimeSpan.FromSeconds(3));
                Assert.True(Wait(() => bob.Run(Rows) == "2:0:1" && bob.Run(Pics) == "133x100"));
                alice.Run(View);
                Assert.Equal("800x600", alice.Run(View));
                bob.Run(View);
                Assert.True(Wait(() => bob.Run(View) == "800x600"));
                alice.Run(a => { F<ToolStripButton>("toolStripButton8").PerformClick(); Ui.Click(Ui.All<PictureBox>(F<Form>("emotionForm"))[3]); return ""; });
                Assert.True(Wait(() => bob.Run(Rows) == "2:0:1|2:0:1" && bob.Run(Pics) == "133x100|24x24"));
            });
        }

        /// <summary>A file picked and sent (uploaded, then its message) arrives under the text before it; the
        /// friend downloads it and the row offers to open it.</summary>
        [Fact]
        public void File_sent_downloaded()
        {
            string file = Path.Combine(TestDb.NewFolder(), "报告.txt");
            File.WriteAllText(file, "第一季度");
            Both((alice, bob) =>
            {
                alice.Run(OpenChat, "1002");
                bob.Run(OpenChat, "1001");
                alice.Run(Say, "发你一个文件");
                alice.Run(Pick, file);
                alice.Run(Click, "toolStripButton10");
                Assert.True(Wait(() => alice.Run(Rows) == "1:1:0|4:1:0"));
                Assert.True(Wait(() => bob.Run(a => Ui.All<FileReseaveChatPanel>(Table).Length + "") == "1"));
                Assert.Equal("True", bob.Run(a =>
                {
                    Control[] rows = Table.Controls.Cast<Control>().ToArray();
                    return (Table.GetRow(rows.Single(r => Ui.All<FileReseaveChatPanel>(r).Any() || r is FileReseaveChatPanel)) > Table.GetRow(rows[0])) + "";
                }));
                Assert.Contains("报告.txt", bob.Run(Texts));
                bob.Run(Download, "click");
                string got = null;
                Assert.True(Wait(() => !string.IsNullOrEmpty(got = bob.Run(Download))));
                Assert.Equal("第一季度", File.ReadAllText(got));
                Assert.Contains("打开文件", bob.Run(a => string.Join("|", Ui.All<LinkLabel>(Table).Select(l => l.Text))));
            });
        }

        /// <summary>The group chat: its member pane, a text (read aloud when the settings say so), voice input,
        /// an emotion (the sender views it) and a file reach the other member, who downloads the file; a member's
        /// profile.</summary>
        [Fact]
        public void Group_chat()
        {
            string file = Path.Combine(TestDb.NewFolder(), "纪要.txt");
            File.WriteAllText(file, "开会");
            Both((alice, bob) =>
            {
                bob.Run(a => { SysConfig.SetParameterValue("isVoice_1002", "true"); return ""; });
                alice.Run(OpenChat, "g", "5001");
                bob.Run(OpenChat, "g", "5001");
                Assert.Equal("群成员（3） 1001,1002,1003", alice.Run(a => F<Label>("lblgroupname").Text + " " + string.Join(",", F<ChatListBox>("groupMemberLstBox").Items[0].SubItems.Select(s => s.ID))));
                alice.Run(Say, "大家好");
                Assert.True(Wait(() => bob.Run(Texts).Contains("大家好")));
                Assert.Equal("True", bob.Run(a => typeof(hciOperation).GetField("playerInit", Own).GetValue(hciOperation.getHciOperation()) + ""));
                alice.Run(a => { F<ToolStripButton>("toolStripButton1").PerformClick(); F<ToolStripButton>("toolStripButton1").PerformClick(); return ""; });
                Assert.True(Wait(() => bob.Run(Texts).Contains("语音说的话")));
                alice.Run(a => { F<ToolStripButton>("toolStripButton8").PerformClick(); Ui.Click(Ui.All<PictureBox>(F<Form>("emotionForm"))[3]); return ""; });
                Assert.True(Wait(() => bob.Run(Pics) == "24x24"));
                alice.Run(View);
                Assert.True(Wait(() => alice.Run(View) == "24x24"));
                alice.Run(Pick, file);
                alice.Run(Click, "toolStripButton10");
                Assert.True(Wait(() => alice.Run(Rows).EndsWith("4:1:0")));
                Assert.True(Wait(() => bob.Run(Texts).Contains("纪要.txt")));
                bob.Run(Download, "click");
                string got = null;
                Assert.True(Wait(() => !string.IsNullOrEmpty(got = bob.Run(Download))));
                Assert.Equal("开会", File.ReadAllText(got));
                bob.Run(a =>
                {
                    ChatListSubItem s = F<ChatListBox>("groupMemberLstBox").Items[0].SubItems.First(x => x.ID == "1001");
                    main.BeginInvoke(new Action(() => M("groupMemberLstBox_DoubleClickSubItem", null, new ChatListEventArgs(s))));
                    return "";
                });
                Assert.True(Wait(() => bob.Run(a => Dialog<DlgUserInfo>() == null ? "" : string.Join("|", Ui.All<Label>(Dialog<DlgUserInfo>()).Select(l => l.Text))).Contains("昵称：Alice")));
                bob.Run(a => { Dialog<DlgUserInfo>().Close(); return ""; });
            });
        }

        /// <summary>Voice input (识别 to start, again to stop) sends what was recognised, once per stop; a call
        /// (呼叫) rings at the friend, who accepts: both chats start voice input, and what each says is sent.</summary>
        [Fact]
        public void Voice_input_and_call()
        {
            Both((alice, bob) =>
            {
                alice.Run(OpenChat, "1002");
                Func<string[], string> speak = a => { F<ToolStripButton>("toolStripButton1").PerformClick(); return F<bool>("begin") + ""; };
                Assert.Equal("True", alice.Run(speak));
                Assert.Equal("False", alice.Run(speak));
                // Each text is seen sent before the next is spoken, as the user sees it.
                Assert.True(Wait(() => alice.Run(Rows) == "1:1:0"), alice.Run(Rows));
                alice.Run(speak);
                alice.Run(speak);
                Assert.True(Wait(() => alice.Run(Rows) == "1:1:0|1:1:0"), alice.Run(Rows) + " / " + alice.Run(Texts));
                alice.Run(Click, "btnCall");
                Assert.True(Wait(() => bob.Run(a => (Dialog<DlgReceiveCall>() != null) + "") == "True"));
                bob.Run(a => { Ui.All<Button>(Dialog<DlgReceiveCall>()).Single(b => b.Name == "gbtnOk").PerformClick(); return ""; });
                Assert.True(Wait(() => bob.Run(a => F<bool>("begin") + " " + F<IMTalkDB.DBObject.Friends>("currentfrineds")?.FRIENDID) == "True 1001"));
                Assert.True(Wait(() => alice.Run(a => F<bool>("begin") + " " + (Dialog<DlgCall>() == null)) == "True True"));
                // The speech stand-in, like the engine, is one per process and reports to the last program that
                // set it up; here both users share one process, so each takes it back before it stops.
                Func<string[], string> stop = a => { hciOperation.getHciOperation().InitRecorder(); F<ToolStripButton>("toolStripButton1").PerformClick(); return ""; };
                alice.Run(stop);
                Assert.True(Wait(() => bob.Run(Rows).Split('|').Count(r => r == "1:0:0") == 3), bob.Run(Rows) + " / " + alice.Run(Rows));
                bob.Run(stop);
                Assert.True(Wait(() => bob.Run(Rows).Contains("1:1:0")), bob.Run(Rows) + " / " + alice.Run(Rows) + " / " + bob.Run(Texts));
                Assert.Equal(4, bob.Run(Texts).Split('|').Count(t => t.Contains("语音说的话")));
            });
        }

        /// <summary>聊天记录 lists the chat's messages with who sent them, for a friend and for a group.</summary>
        [Fact]
        public void History()
        {
            Both((alice, bob) =>
            {
                alice.Run(OpenChat, "1002");
                bob.Run(OpenChat, "1001");
                alice.Run(Say, "第一句");
                Assert.True(Wait(() => bob.Run(Texts).Contains("第一句")));
                bob.Run(Say, "回答");
                Assert.True(Wait(() => alice.Run(Texts).Contains("回答")));
                Func<string[], string> history = a =>
                {
                    msgRecord r = Dialog<msgRecord>();
                    if (r == null || a.Length == 0) return r == null ? "" : Ui.All<TextBox>(r).Single().Text;
                    r.Close();
                    return "";
                };
                alice.Run(Click, "toolStripButton13");
                string got = "";
                Assert.True(Wait(() => (got = alice.Run(history)) != ""));
                alice.Run(history, "close");
                Assert.Matches("^Alice .*: 第一句\r?\n小B .*: 回答$", got);
                bob.Run(Click, "toolStripButton13");
                Assert.True(Wait(() => (got = bob.Run(history)) != ""));
                bob.Run(history, "close");
                Assert.Matches("^Alice .*: 第一句\r?\nBob .*: 回答$", got);
                alice.Run(OpenChat, "g", "5001");
                alice.Run(Say, "群里说");
                alice.Run(Click, "toolStripButton13");
                Assert.True(Wait(() => (got = alice.Run(history)) != ""));
                alice.Run(history, "close");
                Assert.Matches("^Alice .*: 群里说$", got);
            });
        }

        /// <summary>A member leaving (pushed off the UI thread) rebuilds the open group chat without that member,
        /// with every row made on the UI thread.</summary>
        [Fact]
        public void Group_member_leaving_rebuilds_the_open_chat_on_the_UI_thread()
        {
            Both((alice, bob) =>
            {
                alice.Run(OpenChat, "g", "5001");
                alice.Run(Say, "大家好");
                bob.Run(a =>
                {
                    string oi = LYUUID.randomUUID();
                    var enc = new DataPacketEncoder(MessageType.PUBLISH, false, new JObject { ["oi"] = oi, ["cd"] = 63, ["ct"] = new JObject { ["gid"] = 5001 } }, null);
                    enc.setMessageID(oi);
                    return MessageDispatcher.transMessage(enc).getJObject()["ak"] + "";
                });
                Assert.True(Wait(() => alice.Run(a => F<Label>("lblgroupname").Text) == "群成员（2）"));
                Assert.Equal("大家好 False", alice.Run(a => Texts(a) + " " + Ui.All<Control>(Table).Any(c => c.InvokeRequired)));
            });
        }

        /// <summary>A video row takes only the download it asked for: another file arriving leaves its preview alone.</summary>
        [Fact]
        public void Video_row_takes_only_its_own_download()
        {
            string pic = NewPicture(64, 48);
            var msg = new IMTalkDB.DBObject.FriendMsg { JSONCONTENT = "{\"mb\":\"f/video-preview\",\"ab\":\"f/video\"}" };
            var row = new VIReseaveChatPanel(msg, new Bitmap(32, 32), "bob", false);
            row.CreateControl();
            PictureBox preview = Ui.All<PictureBox>(row).Single(p => p.Name == "picUrl");
            Image before = preview.Image;
            DownFileTask.onDownEvent(2, new Hashtable { { "fu", "f/other" }, { "varpath", pic } });
            Application.DoEvents();
            Assert.Same(before, preview.Image);
            DownFileTask.onDownEvent(2, new Hashtable { { "fu", "f/video-preview" }, { "varpath", pic } });
            Application.DoEvents();
            Assert.Equal(new Size(64, 48), preview.Image.Size);
        }
    }
}
