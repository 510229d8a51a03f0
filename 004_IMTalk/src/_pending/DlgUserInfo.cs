// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class DlgUserInfo : UCPanel
    {
        public DlgUserInfo(string uid) { throw new NotImplementedException(); }
        public event delfriends OnDelFriends;
        public event changeUserInfo OnchangeUserInfo;
        public event blackUserLst onblackUserLst;
    }
}
