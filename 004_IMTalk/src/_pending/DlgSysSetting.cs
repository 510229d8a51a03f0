// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class DlgSysSetting : UCPanel
    {
        public DlgSysSetting() { throw new NotImplementedException(); }
        public event ClearRecord OnClearRecord;
    }
}
