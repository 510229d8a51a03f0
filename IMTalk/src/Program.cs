/*
 * Prepares the process and starts the client. It sets the working directory, opens a size-limited
 * log and, when configured, points every translation address at one endpoint. It then runs a
 * version check that can download an update, and finally opens the login form. Start is public and
 * takes the directory as a parameter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IMComm.HttpsAction;
using IMComm.LanguageAction;
using IMLog;
using IMSys;
using IMTalk.Dlg;
using IMTalk.IMPanel;

namespace IMTalk
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。args[0]：工作目录（被踢下线后重启时传入），否则为程序目录。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A directory passed on the command line takes precedence over the startup path.
            Start(args.Length > 0 ? args[0] : Application.StartupPath);
            Application.EnableVisualStyles();

            //版本检测：强制升级，或用户同意升级时下载并安装
            UpLoadVersion version = new UpLoadVersion();
            version.exc();
            // IsLastVertion forces the download without asking. IsNewVersion only asks the user.
            // Either way, the login form still runs afterwards.
            if (version.IsLastVertion || (version.IsNewVersion && MessageBox.Show("发现新版本，是否升级？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes))
            {
                new DownProess(version.UploadUrl).ShowDialog();
            }
            Application.Run(new IMLogin());
        }

        /// <summary>
        /// 工作目录（配置、数据库、图片都在这里）、日志，以及配置 translateAdrr 指定的翻译服务。
        /// </summary>
        public static void Start(string dir)
        {
            Directory.SetCurrentDirectory(dir);
            // 10 * 1024 * 1024 is 10,485,760 bytes.
            Log.Init(Path.Combine(dir, "log"), "IMTalk.log", 10 * 1024 * 1024, 1024);
            // IMMain exits through Environment.Exit, which raises ProcessExit but not Application.ApplicationExit.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Log.Flush();
            string translate = SysConfig.GetParameterValue("translateAdrr");
            if (!string.IsNullOrEmpty(translate))
            {
                // Writes the same address into every public static field of LangeuageURL.
                // SetValue(null, …) works only on static fields, so an instance field there would
                // throw.
                foreach (FieldInfo f in typeof(LangeuageURL).GetFields())
                {
                    f.SetValue(null, translate);
                }
            }
        }
    }
}
