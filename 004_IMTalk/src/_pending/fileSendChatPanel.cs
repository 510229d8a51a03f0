// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;

namespace WindowsApplication1.UCControl
{
    public class fileSendChatPanel : SendChatPanel
    {
        public fileSendChatPanel(string content, MsgType msgtype, Image ico, string name) : base(0, msgtype, ico, name, null, content) { throw new NotImplementedException(); }
    }
}
