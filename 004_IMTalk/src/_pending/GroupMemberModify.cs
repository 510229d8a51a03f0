// PENDING (issue 7): compile-only placeholder; replaced by the real class.
namespace IMTalk.Dlg
{
    public enum GroupMemberModify { addMember, deleteMember }
}
