using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IMComm;
using IMComm.HttpsAction;
using IMComm.LanguageAction;
using IMComm.service;
using IMSys;
using IMTalk.Context;
using IMTalk.Handler;
using IMTalk.Tests.Server;
using IMTalkDB;
using MIVATIX.DBComm;

namespace IMTalk.Tests.UI
{
    /// <summary>One signed-in user of the program: an AppDomain of its own (the program keeps its state in static
    /// fields) with its own working folder, logged in at the stand-in server, its database built and its session
    /// started as the program's start does, and a UI thread with a message loop on which jobs run.</summary>
    public sealed class ProgramUser : IDisposable
    {
        readonly AppDomain domain;
        readonly Remote remote;
        public readonly string Folder;

        public ProgramUser(StandInServer server, string account, string password)
        {
            Folder = TestDb.NewFolder();
            domain = AppDomain.CreateDomain(account, null, AppDomain.CurrentDomain.SetupInformation);
            remote = (Remote)domain.CreateInstanceAndUnwrap(typeof(Remote).Assembly.FullName, typeof(Remote).FullName);
            string old = Directory.GetCurrentDirectory();
            try { remote.Start(Folder, server.HttpPort, account, password); }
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
            Form ui;

            public override object InitializeLifetimeService() { return null; }

            public void Start(string dir, int httpPort, string account, string password)
            {
                Directory.SetCurrentDirectory(dir);
                SysConfig.SetParameterValue("serverAdrr", "http://127.0.0.1:" + httpPort);
                SysConfig.SetParameterValue("clientid", "imtalk-pc");
                SysConfig.SetParameterValue("client_secret", "imtalk-pc-secret");
                foreach (FieldInfo f in typeof(LangeuageURL).GetFields())
                    f.SetValue(null, "http://127.0.0.1:" + httpPort + "/NiuTransServer/translation");
                var login = new AccountOAuthAction();
                login.exc(account, password, "");
                if (!login.isSuccess) throw new InvalidOperationException("login: " + login.errorMsg);

                new DBBuilder(DBBuilder.dbconfigxml).Build(Path.Combine(dir, "imtalkdb.db"));
                IMTalkDBDAO.init();
                DBhelper.init();
                string uid = SysConfig.GetParameterValue(SessionConfig.USER_ID);
                IMSocketContext.GetCurrentUser = new ContextUser(uid, account, account, "", "", "", "");
                var done = new ManualResetEvent(false);
                Exception failed = null;
                var lh = new LoginHandler();
                lh.onDownFinish += () => done.Set();
                lh.onDownException += e => { failed = e; done.Set(); };
                lh.exc();
                if (!done.WaitOne(30000) || failed != null) throw new InvalidOperationException("session: " + failed);

                var ready = new ManualResetEvent(false);
                var t = new Thread(() =>
                {
                    ui = new Form();
                    ui.CreateControl();
                    ui.Handle.ToString();
                    ready.Set();
                    Application.Run();
                });
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Start();
                ready.WaitOne();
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
