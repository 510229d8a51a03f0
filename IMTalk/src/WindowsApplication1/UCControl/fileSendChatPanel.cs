using System;
using System.Drawing;
using System.IO;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 自己发的文件行：content 是本地文件路径，显示文件名和大小。
    /// </summary>
    public class fileSendChatPanel : SendChatPanel
    {
        public fileSendChatPanel(string content, MsgType msgtype, Image ico, string name)
            : base(ico, name, MsgLabel(Path.GetFileName(content) + "\r\n" + (File.Exists(content) ? IMTalk.Handler.SysHelp.convertFileSize(new FileInfo(content).Length) : ""), null, 200))
        {
        }
    }
}
