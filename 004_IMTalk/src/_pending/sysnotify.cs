// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Windows.Forms;

namespace IMTalk.IMControls
{
    public class sysnotify : UserControl
    {
        public sysnotify() { throw new NotImplementedException(); }
        public event ClearAllRecord OnClearRecord;
    }
}
