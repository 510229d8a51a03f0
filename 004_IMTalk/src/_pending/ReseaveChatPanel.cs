// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;

namespace WindowsApplication1.UCControl
{
    public class ReseaveChatPanel : DefaultChatPanel
    {
        public ReseaveChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text) { throw new NotImplementedException(); }
        public ReseaveChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text, Font font) { throw new NotImplementedException(); }
        public void showsuolietu(Image img) { }
        public void UpdateImg(Image img) { }
    }
}
