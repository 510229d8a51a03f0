// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    // Base of the chat rows. Uid stays virtual: VIReseaveChatPanel overrides it.
    public class DefaultChatPanel : UserControl
    {
        public virtual string Uid { get; set; }
        public event UCShowPic OnShowPic;
        public event UCShowInfo OnUCShowInfo;
    }
}
