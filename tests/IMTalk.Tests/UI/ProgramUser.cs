using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IMComm.service;
using IMTalk.Handler;
using IMTalk.IMPanel;
using IMTalk.Tests.Server;

namespace IMTalk.Tests.UI
{
    /// <summary>One signed-in user of the program: an AppDomain of its own (the program keeps its state in static
    /// fields) with its own working folder, started by the program's own start (Program.Start, the login screen's sign-in
    /// and start), so logged in at the stand-in server with its database built and its session started, and a UI
    /// thread with a message loop on which jobs run.</summary>
    public sealed class ProgramUser : IDisposable
    {
        readonly AppDomain domain;
        readonly Remote remote;
        public readonly string Folder;

        public ProgramUser(StandInServer server, string account, string password) : this(server)
        {
            string old = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Folder);
            try { remote.SignIn(account, password); }
            finally { Directory.SetCurrentDirectory(old); }
        }

        /// <summary>The program started in a folder of its own (its SysConfig.cfg pointing at the server) as far as
        /// its login screen, not signed in; the UI thread's form is a login screen that is never shown.</summary>
        public ProgramUser(StandInServer server)
        {
            Folder = TestDb.NewFolder();
            domain = AppDomain.CreateDomain("user", null, AppDomain.CurrentDomain.SetupInformation);
            remote = (Remote)domain.CreateInstanceAndUnwrap(typeof(Remote).Assembly.FullName, typeof(Remote).FullName);
            string old = Directory.GetCurrentDirectory();
            try { remote.Start(Folder, server.HttpPort); }
            finally { Directory.SetCurrentDirectory(old); }
        }

        /// <summary>Runs job on this user's UI thread (job must capture nothing; pass what it needs in args).</summary>
        public string Run(Func<string[], string> job, params string[] args) { return remote.Run(job, args); }

        /// <summary>Runs job on a worker thread of this user's domain, e.g. to wait while the UI thread works.</summary>
        public string RunOff(Func<string[], string> job, params string[] args) { return job == null ? null : remote.RunOff(job, args); }

        public void Dispose()
        {
            try { remote.Stop(); } catch (Exception) { }
            AppDomain.Unload(domain);
        }

        /// <summary>Polls done for up to 20 s.</summary>
        public static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        public class Remote : MarshalByRefObject
        {
            IMLogin ui;

            public override object InitializeLifetimeService() { return null; }

            public void Start(string dir, int httpPort)
            {
                File.WriteAllLines(Path.Combine(dir, "SysConfig.cfg"), new[] { "serverAdrr=http://127.0.0.1:" + httpPort,
                    "clientid=imtalk-pc", "client_secret=imtalk-pc-secret", "translateAdrr=http://127.0.0.1:" + httpPort + "/NiuTransServer/translation" });
                Program.Start(dir);
                // The working folder is the process's: the picture folder is taken while it is this user's.
                IMSys.FileHandler.HeaderImagePath.ToString();
                var ready = new ManualResetEvent(false);
                var t = new Thread(() =>
                {
                    ui = new IMLogin();
                    ready.Set();
                    Application.Run();
                });
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Start();
                ready.WaitOne();
            }

            /// <summary>Signs in through the login screen's own steps and waits for the session's download; the main
            /// window, which the screen opens next, is left out.</summary>
            public void SignIn(string account, string password)
            {
                var done = new ManualResetEvent(false);
                Exception failed = null;
                string refused = (string)ui.Invoke(new Func<string>(() =>
                {
                    ui.Controls.Find("txtAccount", true)[0].Text = account;
                    ui.Controls.Find("txtPassword", true)[0].Text = password;
                    if (!ui.signin(false)) return ui.Controls.Find("lblMsg", true)[0].Text;
                    LoginHandler lh = ui.start();
                    lh.onDownFinish += () => done.Set();
                    lh.onDownException += e => { failed = e; done.Set(); };
                    lh.exc();
                    return null;
                }));
                if (refused != null) throw new InvalidOperationException("login: " + refused);
                if (!done.WaitOne(30000) || failed != null) throw new InvalidOperationException("session: " + failed);
            }

            public string Run(Func<string[], string> job, string[] args) { return (string)ui.Invoke(job, new object[] { args }); }

            public string RunOff(Func<string[], string> job, string[] args) { return job(args); }

            public void Stop()
            {
                SingletonService.getInstance().onDestroy();
                ui.Invoke(new Action(Application.ExitThread));
            }
        }
    }
}
