// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class msgRecord : UCPanel
    {
        public msgRecord(ChatType chatType, int objid, string id, Point location) { throw new NotImplementedException(); }
    }
}
