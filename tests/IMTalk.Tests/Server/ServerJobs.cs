/*
 * Drives IMComm's client jobs (login, captcha, registration, token refresh, session download,
 * messaging, file transfer, translation and kick-out) against a server shared by every test
 * through the class fixture, with each step run in a Peer and checked by the string it returns.
 * Helpers return strings such as "True 0 False" so a whole result fits one assertion. Asynchronous
 * effects are observed through two shared channels: names collected in the static notes list and
 * rows counted in the SQLite file named by Db, both polled with Wait. A session must be started
 * after a successful Login, since StartSession reads the user id that login stores in SysConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using IMComm;
using IMComm.client;
using IMComm.HttpsAction;
using IMComm.LanguageAction;
using IMComm.receiver;
using IMComm.remotecall;
using IMComm.service;
using IMSys;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IMTalk.Tests.Server
{
    /// <summary>IMComm's server jobs against the stand-in server (accounts from stubs/IMServer/seed.json).
    /// The static helpers run inside a user's domain (Peer.Run).</summary>
    public class ServerJobs : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public ServerJobs(StandInServer server) { this.server = server; }

        internal static string Db;
        /// <summary>
        /// Shared between the client's threads and the test thread, so every read and write takes a
        /// lock on the list itself.
        /// </summary>
        static readonly List<string> notes = new List<string>();

        internal static void Note(string n) { lock (notes) notes.Add(n); }

        /// <summary>
        /// Polls every 100 ms up to 200 times, so it gives up after about 20 seconds, then checks
        /// once more so the result reflects the final state rather than the loop counter.
        /// </summary>
        static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        static bool Noted(string n) { lock (notes) return notes.Contains(n); }

        /// <summary>
        /// Opens a fresh connection per call. It also reads single non-count values such as
        /// SESSIONID; when no row matches, ExecuteScalar yields null and Convert.ToInt64 turns that
        /// into 0.
        /// </summary>
        static long Count(string sql)
        {
            using (var cn = new SQLiteConnection("Data Source=" + Db))
            {
                cn.Open();
                using (var cmd = new SQLiteCommand(sql, cn)) return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Expects account, password and captcha code in that order; the result reads success,
        /// return code, then whether a captcha image came back, e.g. "False 2 True".
        /// </summary>
        static string Login(string[] a)
        {
            var x = new AccountOAuthAction();
            x.exc(a[0], a[1], a[2]);
            return x.isSuccess + " " + x.returnCode + " " + (x.Img != null);
        }

        static string StartSession(string[] a)
        {
            // Builds the session from the user id saved by the last successful Login, then reports
            // whether the download-finished note arrived within Wait's limit.
            SingletonService.getInstance().startFenvovioIMClient(new IMSession(long.Parse(SysConfig.GetParameterValue(SessionConfig.USER_ID))));
            return Wait(() => Noted(ActionMessage.ACTION_DOWNLOAD_FINISHED)).ToString();
        }

        static string Send(string[] a)
        {
            string oi = LYUUID.randomUUID();
            // The fresh UUID is both the payload's "oi" and the packet's message ID; a[0] becomes
            // the numeric "cd" and a[1] must be valid JSON for "ct".
            var enc = new DataPacketEncoder(MessageType.PUBLISH, false, new JObject { ["oi"] = oi, ["cd"] = int.Parse(a[0]), ["ct"] = JObject.Parse(a[1]) }, null);
            enc.setMessageID(oi);
            DataPacketDecoder r = MessageDispatcher.transMessage(enc);
            // transMessage hands back the reply packet or null; the reply's "ak" field is what the
            // tests expect to read "0".
            return r == null ? "no reply" : r.getJObject()["ak"].ToString();
        }

        internal static string Stop(string[] a)
        {
            // Returns an empty string only so the call fits the string[]-to-string shape that
            // Peer.Run takes.
            SingletonService.getInstance().onDestroy();
            return "";
        }

        [Fact]
        public void Log_in_saves_the_session_a_wrong_password_fails_and_three_ask_for_a_captcha()
        {
            using (var p = new Peer(server))
            {
                // A wrong password gives return code 1 with no captcha image; a correct one gives
                // 0 and stores the session values checked next.
                Assert.Equal("False 1 False", p.Run(Login, "alice", "wrong", ""));
                Assert.Equal("True 0 False", p.Run(Login, "alice", "alice123", ""));
                Assert.Equal("1001 127.0.0.1 " + server.TcpPort + " True", p.Run(a => SysConfig.GetParameterValue(SessionConfig.USER_ID) + " "
                    + SysConfig.GetParameterValue(SessionConfig.SERVER_IP) + " " + SysConfig.GetParameterValue(SessionConfig.SERVER_PORT) + " " + new IMSession(1001).isValid()));

                p.Run(Login, "dave", "wrong", "");
                p.Run(Login, "dave", "wrong", "");
                // The third wrong attempt switches the answer to code 2 with an image; the two
                // before it are not asserted.
                Assert.Equal("False 2 True", p.Run(Login, "dave", "wrong", ""));
                Assert.Equal("True 2 True", p.Run(a => { var x = new AccountAction(); x.execute("dave"); return x.isSuccess + " " + x.returnCode + " " + (x.Img != null); }));
                // Even the right password is refused while the captcha is pending and no code is
                // given.
                Assert.Equal("False 2 True", p.Run(Login, "dave", "dave123", ""));
                string code = server.Code("CAPTCHA dave", () => Assert.Equal("True 2 True",
                    p.Run(a => { var x = new RefreshCodeLoginAction(); x.exc("dave"); return x.isSuccess + " " + x.returnCode + " " + (x.Img != null); })));
                // The code taken from the "CAPTCHA dave" key while the captcha is refreshed is
                // what lets the correct password through.
                Assert.Equal("True 0 False", p.Run(Login, "dave", "dave123", code));
            }
        }

        [Fact]
        public void Register_check_the_account_get_codes_and_reset_the_password()
        {
            using (var p = new Peer(server))
            {
                // Checked before and after registration: True while "erin" is free, False once the
                // account exists.
                Func<string[], string> status = a => { var x = new AccountStatusAction(); x.exc("erin"); return x.isSuccess.ToString(); };
                Assert.Equal("True", p.Run(status));
                string code = server.Code("SMS 13900000005", () => Assert.Equal("True 300",
                    p.Run(a => { var x = new AcquireVerifyCodeAction(); x.exc("13900000005"); return x.isSuccess + " " + x.expires_in; })));
                // The SMS code obtained above arrives through a[0] as the third argument.
                Assert.Equal("True", p.Run(a => { var x = new AccountRegisterAction(); x.exc("Erin", "erin1", a[0], "13900000005", "hw", "erin"); return x.isSuccess.ToString(); }, code));
                Assert.Equal("False", p.Run(status));
                Assert.Equal("True 0 False", p.Run(Login, "erin", "erin1", ""));

                code = server.Code("SMS 13900000005", () => Assert.Equal("True 300",
                    p.Run(a => { var x = new ResetPwdVerifyCodeAction(); x.exc("13900000005"); return x.isSuccess + " " + x.expires_in; })));
                Assert.Equal("True", p.Run(a => { var x = new ResetPasswordAction(); x.exc(a[0], "13900000005", "erin2"); return x.isSuccess.ToString(); }, code));
                // After the reset, the old password fails with code 1 and only the new one works.
                Assert.Equal("False 1 False", p.Run(Login, "erin", "erin1", ""));
                Assert.Equal("True 0 False", p.Run(Login, "erin", "erin2", ""));
            }
        }

        [Fact]
        public void The_token_is_refreshed_and_the_version_checked()
        {
            using (var p = new Peer(server))
            {
                p.Run(Login, "carol", "carol123", "");
                Assert.Equal("True True", p.Run(a =>
                {
                    string old = SysConfig.GetParameterValue(SessionConfig.ACCESS_TOKEN);
                    var x = new RefreshTokenAction();
                    x.exc(SysConfig.GetParameterValue(SessionConfig.REFRESH_TOKEN));
                    // The second value compares the access token before and after the refresh, so
                    // "True" means a new token was stored.
                    return x.isSuccess + " " + (SysConfig.GetParameterValue(SessionConfig.ACCESS_TOKEN) != old);
                }));
                Assert.Equal("True False http://127.0.0.1:18080/IMTalkAutoSetup.exe",
                    p.Run(a => { var x = new UpLoadVersion(); x.exc(); return x.isSuccess + " " + x.IsLastVertion + " " + x.UploadUrl; }));
                // Each request registers the certificate check once, not once more per request.
                Assert.Equal("1", p.Run(a => System.Net.ServicePointManager.ServerCertificateValidationCallback.GetInvocationList().Length.ToString()));
            }
        }

        [Fact]
        public void A_session_downloads_the_user_friends_remarks_groups_members_and_blacklist()
        {
            using (var p = new Peer(server))
            {
                p.Run(Login, "alice", "alice123", "");
                Assert.Equal("True", p.Run(StartSession));
                // Each condition maps to one expected count in order: one user row, two friends,
                // one remark, one group, three members, one blacklisted user.
                Assert.Equal("1 2 1 1 3 1", p.Run(a => string.Join(" ", new[]
                {
                    "T_USERS where UID=1001 and ACC='alice'", "T_FRIENDS where FRIENDID in (1002,1003)", "T_USERREMARKS where USERID=1002 and NICK='小B'",
                    "T_GROUPS where GID=5001", "T_GROUPMEMBER where GROUPID=5001", "T_BLACKLIST where BLACKUID=1004"
                }.Select(t => Count("select count(*) from " + t)))));
            }
        }

        [Fact]
        public void A_friend_message_and_a_group_message_reach_the_other_user_and_are_stored()
        {
            using (var alice = new Peer(server))
            using (var bob = new Peer(server))
            {
                alice.Run(Login, "alice", "alice123", "");
                bob.Run(Login, "bob", "bob123", "");
                Assert.Equal("True", alice.Run(StartSession));
                Assert.Equal("True", bob.Run(StartSession));
                // Count reads the friend session id here, not a count.
                string sid = alice.Run(a => Count("select SESSIONID from T_FRIENDS where FRIENDID=1002").ToString());
                Assert.Equal("0", alice.Run(Send, "1", "{\"si\":" + sid + ",\"tu\":1002,\"mt\":1,\"ms\":{\"mb\":\"hi bob\",\"ln\":\"hw\"}}"));
                // Code 51 with si and tu both 5001 sends to the group, while code 1 above sends to
                // user 1002.
                Assert.Equal("0", alice.Run(Send, "51", "{\"si\":5001,\"tu\":5001,\"mt\":1,\"ms\":{\"mb\":\"hi all\",\"ln\":\"hw\"}}"));
                // Polled from bob's side, because the stored rows are what shows delivery.
                Assert.Equal("True", bob.Run(a => Wait(() =>
                    Count("select count(*) from T_FRIENDMSG where FROMID=1001 and JSONCONTENT like '%hi bob%'") == 1
                    && Count("select count(*) from T_GM_GID where SESSIONID=5001 and FROMID=1001 and JSONCONTENT like '%hi all%'") == 1).ToString()));

                // Texts sent one after another reach bob as pushes that queue up; each is handled at once, not after a wait.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                for (int i = 0; i < 6; i++)
                    Assert.Equal("0", alice.Run(Send, "1", "{\"si\":" + sid + ",\"tu\":1002,\"mt\":1,\"ms\":{\"mb\":\"row " + i + "\",\"ln\":\"hw\"}}"));
                Assert.Equal("True", bob.Run(a => Wait(() => Count("select count(*) from T_FRIENDMSG where FROMID=1001 and JSONCONTENT like '%row %'") == 6).ToString()));
                // The stopwatch covers the six sends plus bob's storing, so all of it must fit in
                // 2.5 seconds.
                Assert.True(watch.ElapsedMilliseconds < 2500, watch.ElapsedMilliseconds + " ms");
            }
        }

        [Fact]
        public void A_file_goes_up_and_comes_back_byte_for_byte_and_a_user_is_found_by_account()
        {
            // The fixed seed 4 makes the 250000 random bytes the same on every run.
            byte[] data = new byte[250000];
            new Random(4).NextBytes(data);
            string src = Path.Combine(TestDb.NewFolder(), "report.bin");
            File.WriteAllBytes(src, data);
            using (var p = new Peer(server))
            {
                p.Run(Login, "alice", "alice123", "");
                Assert.Equal("True", p.Run(StartSession));
                string url = p.Run(a =>
                {
                    string fu = null;
                    // The handler's second argument is the uploaded file's URL; Wait below polls
                    // for it.
                    DownFileTask.OnUpLoadEvent += (msg, u) => fu = u;
                    DownFileTask.updateLoadFile();
                    // The upload job reads its work from this queue and starts when the event is
                    // signalled.
                    DownFileTask.uploadfile.Enqueue(new Hashtable { { "filetype", "" }, { "filepath", a[0] }, { "userid", "1001" }, { "mid", "m1" } });
                    DownFileTask.uploadfileEvent.Set();
                    Wait(() => fu != null);
                    return fu;
                }, src);
                // The upload leaves the file free: it opens for writing with no sharing.
                new FileStream(src, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                using (var q = new Peer(server))
                {
                    // Bob asks for the file before his session is up: that download fails, and the same file can be
                    // asked for again once it is up.
                    q.Run(Login, "bob", "bob123", "");
                    // The first request is only given a second to run and its result is not
                    // asserted.
                    q.Run(a =>
                    {
                        DownFileTask.startdownfile();
                        DownFileTask.downfileQueue.Enqueue(new Hashtable { { "fu", a[0] }, { "futype", 2 }, { "usertype", 2 } });
                        DownFileTask.downfileEvent.Set();
                        Thread.Sleep(1000);
                        return "";
                    }, url);
                    Assert.Equal("True", q.Run(StartSession));
                    string path = q.Run(a =>
                    {
                        string got = null;
                        // Only notifications of type 2 carry the downloaded path under "varpath".
                        DownFileTask.OnDownEvent += (type, ht) => { if (type == 2) got = (string)ht["varpath"]; };
                        DownFileTask.downfileQueue.Enqueue(new Hashtable { { "fu", a[0] }, { "futype", 2 }, { "usertype", 2 } });
                        DownFileTask.downfileEvent.Set();
                        Wait(() => got != null);
                        return got;
                    }, url);
                    // A byte-for-byte match of the downloaded copy with the original bytes.
                    Assert.Equal(data, File.ReadAllBytes(path));
                }
                Assert.Equal("True 1002 Bob", p.Run(a =>
                {
                    var x = new AccUserInfoAction();
                    x.exc("bob");
                    // The lookup by account must return exactly one user, 1002 named Bob.
                    return x.IsSucess + " " + string.Join(",", x.AccUserInfoList.Select(u => u.uid + " " + u.nm));
                }));
            }
        }

        [Fact]
        public void A_text_is_translated()
        {
            using (var p = new Peer(server))
                Assert.Equal("[ko] 你好", p.Run(a => LanguageChange.getLagTreation("你好", "cxw")));
        }

        [Fact]
        public void A_second_login_of_the_same_account_kicks_out_the_first()
        {
            using (var first = new Peer(server))
            using (var second = new Peer(server))
            {
                first.Run(Login, "carol", "carol123", "");
                Assert.Equal("True", first.Run(StartSession));
                second.Run(Login, "carol", "carol123", "");
                Assert.Equal("True", second.Run(StartSession));
                // The first peer learns of the second login only through the kick-out note, so it
                // polls for it.
                Assert.Equal("True", first.Run(a => Wait(() => Noted(ActionMessage.ACTION_KICKOUT_USER)).ToString()));
            }
        }
    }
}
