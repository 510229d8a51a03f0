/**
 * 通知协议---通知类型
 *
 */
namespace IMComm
{
    public enum NotifyType
    {
        /// <summary>
        /// Values are set explicitly and not in order; 0 is Kicking, not a default.
        /// </summary>
        defaultType = 1,//默认类型
        TwoUserChat = 2, //两人聊天

        AddFriendNotify = 16,// 加好友
        GroupNotify = 52, //请求加群通知
        CreateGroupNotify = 54,//创建群通知
        AddFriend = 14,//好友添加确认消息
        WithdrawGroup = 64, //成员退群
        GroupMemberDelete = 62,//踢出群通知
        DismissGroup = 68, //解散群
        UserIntoGroup = 70, //用户进群通知
        Kicking = 0, //用户被踢
        RefreshToken = 3, //客户端 token 过期了
        ACTION_KICKOUT_USER = Kicking,
        ACTION_CONTACTER_ADD = AddFriendNotify,
        ACTION_FRIENDCHAT_MESSAGE = TwoUserChat,
        ACTION_GROUPCHAT_MESSAGE = GroupNotify,
        ACTION_CONTACTER_VERIFY = AddFriend,
        // Nothing raises these three; the values only keep them apart.
        ACTION_GROUP_VERIFY = 101,
        ACTION_SYSTEM_NOTIFY = 102,
        ACTION_GROUP_NOTIFY = 103,
    }
}
