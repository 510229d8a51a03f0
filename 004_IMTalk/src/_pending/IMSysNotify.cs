// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;

namespace IMTalk.IMPanel
{
    public class IMSysNotify : UCPanel
    {
        public IMSysNotify() { throw new NotImplementedException(); }
    }
}
