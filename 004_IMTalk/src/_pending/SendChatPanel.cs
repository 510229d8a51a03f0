// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;

namespace WindowsApplication1.UCControl
{
    public class SendChatPanel : DefaultChatPanel
    {
        public SendChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text) { throw new NotImplementedException(); }
        public SendChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text, Font font) { throw new NotImplementedException(); }
        public void setsendpic(bool sending) { }
        public void setsendpicok(bool ok) { }
    }
}
