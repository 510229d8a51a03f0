// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using IMTalk.IMControls;
using IMTalkDB.DBObject;

namespace IMTalk.Dlg
{
    public class CreateGroup : UCPanel
    {
        public CreateGroup() { throw new NotImplementedException(); }
        public Groups CurrentGroups;
        public event CreateGroupSuccess createGroupSucess;
    }
}
