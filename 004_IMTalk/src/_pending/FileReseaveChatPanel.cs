// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;

namespace WindowsApplication1.UCControl
{
    public class FileReseaveChatPanel : DefaultChatPanel
    {
        public FileReseaveChatPanel(string content, Image ico, string name, bool isDown) { throw new NotImplementedException(); }
        public string filepath;
        public event downfilesucess onDownFileSucess;
        public void showui(bool flag, string filepath) { }
        public void setdownSuccess() { }
    }
}
