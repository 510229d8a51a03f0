using System;
using System.Windows.Forms;
using IMTalk.setup;

namespace IMTalkAutoSetup
{
    static class Program
    {
        /// <summary>
        /// Started by IMTalk's DownProess with "install folder" "unzip folder" "zip file".
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmSetup frm = new frmSetup();
            frm.Folder_name = args[0];
            frm.UnzipToDir = args[1];
            frm.ZipFileName = args[2];
            Application.Run(frm);
        }
    }
}
