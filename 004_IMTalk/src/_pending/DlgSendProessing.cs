// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class DlgSendProessing : UCPanel
    {
        public DlgSendProessing(string path) { throw new NotImplementedException(); }
        public DlgSendProessing(string content, string msgid) { throw new NotImplementedException(); }
        public string Fileurl;
        public event OnDownFile ondownfile;
    }
}
