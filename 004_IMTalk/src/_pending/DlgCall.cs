// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;
using IMTalkDB.DBObject;

namespace IMTalk.Dlg
{
    public class DlgCall : UCPanel
    {
        public DlgCall(Friends friends) { throw new NotImplementedException(); }
    }
}
