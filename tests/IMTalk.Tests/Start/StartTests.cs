using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IMComm;
using IMComm.receiver;
using IMTalk.Handler;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using MIVATIX.DBComm;
using Xunit;

namespace IMTalk.Tests.Start
{
    /// <summary>The program's start (Program.Start, the login screen IMLogin, LoginHandler) against the stand-in server.
    /// The static helpers run on a user's UI thread (ProgramUser.Run); their static fields are that domain's.</summary>
    public class StartTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public StartTests(StandInServer server) { this.server = server; }

        static IMLogin login;

        static T Find<T>(string name) where T : Control { return (T)login.Controls.Find(name, true)[0]; }

        /// <summary>A login screen as Program.Main shows it; a[0] and a[1] typed in and 登录 clicked; returns the message.</summary>
        static string Login(string[] a)
        {
            login = new IMLogin();
            login.Show();
            Find<TextBox>("txtAccount").Text = a[0];
            Find<TextBox>("txtPassword").Text = a[1];
            Find<Button>("gbtnLogin").PerformClick();
            return Find<Label>("lblMsg").Text;
        }

        static string MainShown(string[] a)
        {
            return (Application.OpenForms.OfType<IMMain>().Any(f => f.Visible) && !login.Visible).ToString();
        }

        /// <summary>Runs job with the working folder the program has (its start sets it once; tests share one process).</summary>
        static void InFolder(ProgramUser user, Action job)
        {
            string old = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(user.Folder);
            try { job(); }
            finally { Directory.SetCurrentDirectory(old); }
        }

        [Fact]
        public void The_login_screen_signs_in_fills_the_database_and_opens_the_main_window()
        {
            using (var alice = new ProgramUser(server))
            {
                InFolder(alice, () =>
                {
                    Assert.Equal("正在登录...", alice.Run(Login, "alice", "alice123"));
                    Assert.True(ProgramUser.Wait(() => alice.Run(MainShown) == "True"));
                });
                Assert.Equal("1001 Alice 1003 开发组 alice", alice.Run(a => IMSocketContext.GetCurrentUser.UserID + " " + IMSocketContext.GetCurrentUser.CurrentUser.NICK
                    + " " + IMTalkDBDAO.BizDb.DaoFriends.findUid(1003).FRIENDID + " " + IMTalkDBDAO.BizDb.DaoGroups.getGroupId(5001).NAME + " " + SessionConfig.getLastUserAccount()));
            }
        }

        [Fact]
        public void An_empty_field_and_a_wrong_password_are_refused_with_their_messages_the_third_asks_for_a_captcha()
        {
            using (var dave = new ProgramUser(server))
            {
                Assert.Equal("账号和密码不能为空", dave.Run(Login, "dave", ""));
                Assert.Equal("密码错误", dave.Run(Login, "dave", "wrong"));
                dave.Run(Login, "dave", "wrong");
                Assert.Equal("密码错误，请输入验证码 True True", dave.Run(a => Login(a) + " " + Find<PictureBox>("picCode").Visible + " " + (Find<PictureBox>("picCode").Image != null), "dave", "wrong"));
                Assert.Equal("False", dave.Run(MainShown));
            }
        }

        /// <summary>An earlier run signed in with 自动登录 checked; the next login screen signs in with the stored refresh
        /// token as soon as it is shown, its password box empty.</summary>
        [Fact]
        public void Auto_login_signs_in_with_the_stored_refresh_token()
        {
            using (var bob = new ProgramUser(server))
            {
                InFolder(bob, () =>
                {
                    bob.Run(a =>
                    {
                        login = new IMLogin();
                        Find<TextBox>("txtAccount").Text = a[0];
                        Find<TextBox>("txtPassword").Text = a[1];
                        Find<CheckBox>("chkAutoLogin").Checked = true;
                        return login.signin(false) + " " + (login.start() != null);
                    }, "bob", "bob123");
                    Assert.Equal("0", server.Code("HTTP /auth refresh_token", () => bob.Run(a => { login = new IMLogin(); login.Show(); return ""; })));
                    Assert.True(ProgramUser.Wait(() => bob.Run(MainShown) == "True"));
                });
                Assert.Equal("1002 bob", bob.Run(a => IMSocketContext.GetCurrentUser.UserID + " " + Find<TextBox>("txtAccount").Text + Find<TextBox>("txtPassword").Text));
            }
        }

        /// <summary>LoginHandler: a finished download without the user's row is a failure raised through onDownException
        /// (it threw on the network thread, and the login screen waited for ever).</summary>
        [Fact]
        public void A_download_without_the_user_row_is_raised_as_a_failure()
        {
            TestDb.Create();
            Exception failed = null;
            var lh = new LoginHandler();
            lh.onDownException += e => failed = e;
            typeof(LoginHandler).GetMethod("MessageDispatcher_onMsgNotify", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(lh, new object[] { ActionMessage.ACTION_DOWNLOAD_FINISHED });
            Assert.Equal("用户信息下载失败", failed.Message);
        }
    }
}
