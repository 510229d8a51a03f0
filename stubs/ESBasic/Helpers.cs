// Stand-in for the outside library ESBasic, written from IMTalk's callers: choosing a file to open and
// asking a yes/no question.
using System.Linq;
using System.Windows.Forms;

namespace ESBasic.Helpers
{
    public static class FileHelper
    {
        /// <summary>The chosen file's path, or null when the dialog is cancelled.</summary>
        public static string GetFileToOpen(string title)
        {
            return GetFileToOpen2(title, null, null);
        }

        /// <summary>As GetFileToOpen, starting in dir (when given) and offering only the extensions given (".jpg").</summary>
        public static string GetFileToOpen2(string title, string dir, string[] extensions)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                if (dir != null)
                    dialog.InitialDirectory = dir;
                if (extensions != null && extensions.Length > 0)
                {
                    string patterns = string.Join(";", extensions.Select(e => "*" + e));
                    dialog.Filter = patterns + "|" + patterns;
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }

    public static class WindowsHelper
    {
        /// <summary>True when the user answers yes.</summary>
        public static bool ShowQuery(string query)
        {
            return MessageBox.Show(query, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
