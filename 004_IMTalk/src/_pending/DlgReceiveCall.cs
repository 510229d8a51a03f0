// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Collections;
using IMTalk.IMControls;
using IMTalkDB.DBObject;

namespace IMTalk.Dlg
{
    public class DlgReceiveCall : UCPanel
    {
        public DlgReceiveCall(Hashtable hashtable) { throw new NotImplementedException(); }
        public Friends Friends;
    }
}
