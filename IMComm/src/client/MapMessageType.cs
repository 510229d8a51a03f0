/*
 * Names the trade codes of server pushes as int constants, each copied at compile time from a
 * MessageTradeCode member, so an assembly that reads them sees a changed MessageTradeCode value
 * only after it is rebuilt.
 */
namespace IMComm.client
{
    /// <summary>
    /// Trade codes of the pushes DispatchPushMessage handles (the *PUSH codes of MessageTradeCode).
    /// </summary>
    public class MapMessageType
    {
        /// <summary>
        /// Being const, each value can serve as a case label in a switch. If two of these constants
        /// resolve to the same MessageTradeCode value, such a switch fails to compile.
        /// </summary>
        public const int RECV_CHATMESSAGE = MessageTradeCode.CONTACTERMESSAGEPUSH;
        public const int CONTACT_ADDCONTACT = MessageTradeCode.ADDFRIENDMESSAGEPUSH;
        public const int CONTACT_ADDCONTACTREP = MessageTradeCode.APPROVEADDFRIENDPUSH;
        /// <summary>
        /// The GROUP_ constants take the group-side push codes, kept separate from the
        /// single-contact codes above.
        /// </summary>
        public const int GROUP_CHATMESSAGE = MessageTradeCode.GROUPMESSAGEPUSH;
        public const int GROUP_CREATENOTIFY = MessageTradeCode.CREATEGROUPPUSH;
        public const int GROUP_CHANGENAME = MessageTradeCode.GROUPNAMECHANGEDPUSH;
        public const int GROUP_CHANGEAVATAR = MessageTradeCode.GROUPAVATARCHANGEDPUSH;
        public const int GROUP_ADDMEMBER = MessageTradeCode.ADDGROUPMEMBERPUSH;
        public const int GROUP_DELETEMEMBER = MessageTradeCode.DELGROUPMEMBERPUSH;
        public const int GROUP_EXIT = MessageTradeCode.GROUPMEMBEREXITPUSH;
        public const int GROUP_JOIN = MessageTradeCode.USERJOINGROUPPUSH;
        public const int GROUP_NICKCHANGED = MessageTradeCode.GROUPUSERNICKCHANGEDPUSH;
        public const int GROUP_NOTICECHANGED = MessageTradeCode.GROUPNOTICECHANGEDPUSH;
        //好友修改昵称的通知
        public const int CONTACT_REMARKMODIFYNOTIFY = MessageTradeCode.UPDATENICKNAME_NOTICE;
        //收到打招呼
        public const int BRO_CALL_IN = MessageTradeCode.RECEIVE_CALL_HI;
        //收到打招呼统计通知
        public const int BRO_CALL_END = MessageTradeCode.PUSH_CALL_HI_RESCULT;
        // No code is known for this push; 196 only keeps it apart from the others.
        public const int BRO_CALL_RECEIVECUT = 196;
    }
}
