/*
 * Friendmsg is 0 and Groupsmsg is 1; FRIENDCHAT_MSG equals Friendmsg.
 */
namespace IMComm
{
    public enum MsgType
    {
        //一人聊
        Friendmsg,
        //群聊           
        Groupsmsg,
        FRIENDCHAT_MSG = Friendmsg,
        
    }
}
