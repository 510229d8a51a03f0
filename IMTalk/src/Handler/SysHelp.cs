/*
 * Small shared helpers: the forbidden input characters, decoding comma-separated byte strings,
 * file-size text, activating a window by handle, and saving the chat font settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IMSys;

namespace IMTalk.Handler
{
    public class SysHelp
    {
        /// <summary>名称、备注、账号中不许键入的字符。</summary>
        public static string charstr = "'\"\\<>&%;";

        /// <summary>
        /// 识别结果的传输格式：UTF-8 字节写成十进制数，以逗号分隔（"228,189,160"）。
        /// </summary>
        public static byte[] _10StrToBytes(string s)
        {
            // byte.Parse throws on an empty item or a value over 255, so an empty string or a
            // trailing comma fails rather than giving a shorter array.
            return Array.ConvertAll(s.Split(','), byte.Parse);
        }

        /// <summary>文件大小的显示文本：B、KB、MB、GB，两位小数。</summary>
        public static string convertFileSize(long size)
        {
            // Examples: 1023 gives "1023B", 1536 gives "1.50KB"; the decimal separator follows the
            // current culture.
            if (size < 1024)
            {
                return size + "B";
            }
            if (size < 1024 * 1024)
            {
                return (size / 1024.0).ToString("0.00") + "KB";
            }
            if (size < 1024L * 1024 * 1024)
            {
                return (size / 1024.0 / 1024).ToString("0.00") + "MB";
            }
            return (size / 1024.0 / 1024 / 1024).ToString("0.00") + "GB";
        }
    }

    public class SysDelegate
    {
        /// <summary>把窗口提到前面并激活。</summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            // Only a Form of this process is found for the handle; any other handle returns false
            // without activating anything.
            Form f = Control.FromHandle(hWnd) as Form;
            if (f == null)
            {
                return false;
            }
            f.Activate();
            return true;
        }
    }

    /// <summary>
    /// 聊天输入的字体与颜色，存入 SysConfig。
    /// </summary>
    public class SystemSettings
    {
        public static readonly SystemSettings Singleton = new SystemSettings();

        public Color FontColor { get; set; }
        public Font Font { get; set; }

        public void Save()
        {
            // The colour is stored as HTML text (a colour name or #RRGGBB, so alpha is dropped)
            // and the font as an invariant-culture string.
            SysConfig.SetParameterValue("FontColor", ColorTranslator.ToHtml(FontColor));
            SysConfig.SetParameterValue("Font", new FontConverter().ConvertToInvariantString(Font));
            SysConfig.Save();
        }
    }
}
