/*
 * Values run 0 to 5; each alias equals friendmsg (4) or groupmsg (5) and compares equal to it.
 */
namespace IMComm
{
    public enum DownFileType
    {
        user,
        friendsvar,
        group,
        groupmember,
        friendmsg,
        groupmsg,
        FriendsPic = friendmsg,
        local = friendmsg,
        MsgPic = friendmsg,
        SendFriendPic = friendmsg,
        GroupPic = groupmsg,
        yuan_picture = groupmsg,
        SendGroupPic = groupmsg
    }
}
