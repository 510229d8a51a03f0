// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Collections.Generic;
using IMTalk.Context;
using IMTalk.IMControls;
using IMTalkDB.DBObject;

namespace IMTalk.Dlg
{
    public class IMCommDeleterGroupMember : UCPanel
    {
        public IMCommDeleterGroupMember(GroupMemberModify modify, Groups groups) { throw new NotImplementedException(); }
        public List<ContextUser> ContextUserLst;
    }
}
