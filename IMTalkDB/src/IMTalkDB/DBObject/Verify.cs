using MIVATIX.DBComm;
namespace IMTalkDB.DBObject
{
    /// <summary>
    /// 添加好友验证表信息
    /// </summary>
    public class Verify
    {
        /// <summary>
        ///S-> 被邀请人UID； C-> 邀请人UID；
        /// </summary>	
        private int _UID;
        /// <summary>
        /// S-> 被邀请人ID类型 1专家 2客户; C-> 邀请人ID类型 1专家 2客户;
        /// </summary>	
        private int _TC;
        /// <summary>
        /// C/S S-华丽分割G-ImDataBase.PERSONTYPE.SALER C/S S-华丽分割  G-ImDataBase.PERSONTYPE.CUSTOM C/S S-华丽分割 G-ImDataBase.PERSONTYPE.SALER;  C/S 客户端发起 Q-请求 邀请 华丽分割 C-取消邀请 服务器发起 Y-同意 邀请 华丽分割N-服务器发起 拒绝邀请 C/S
        /// </summary>	
        private string _ST;
        /// <summary>
        /// C-咨询内容简述最少6个字 C/S
        /// </summary>	
        private string _MI;
        /// <summary>
        /// 验证信息发送日期
        /// </summary>	
        private string _VFD;
        /// <summary>
        /// 0-待验证1-服务器发起 已发送请求邀请2-客户端发起 已发送请求 c-返回邀请失败3-已同意邀请 被动方请求加好友 4-已经发送 主动方请求加好友5-已拒绝邀请
        /// </summary>	
        private int _STATUS;
        /// <summary>
        /// 判断状态 0.客户端自己发的 1；对方UID
        /// </summary>	
        private int _FROMUID;
        /// <summary>
        /// 0.未读 1，已读
        /// </summary>	
        private int _READED;

        /// <summary>
        ///S-> 被邀请人UID； C-> 邀请人UID； C/S
        /// </summary>
        public int UID
        {
            get { return _UID; }
            set { _UID = value; }
        }
        /// <summary>
        /// S-> 被邀请人ID类型 1专家 2客户; C-> 邀请人ID类型 1专家 2客户;  C/S
        /// </summary>
        public int TC
        {
            get { return _TC; }
            set { _TC = value; }
        }
        /// <summary>
        /// C/S S-华丽分割 G-ImDataBase.PERSONTYPE.SALER C/S S-华丽分割  G-ImDataBase.PERSONTYPE.CUSTOM  C/S S-华丽分割 G-ImDataBase.PERSONTYPE.SALER SearchFriendInfoNotify+ImDataBase.PERSONTYPE+qx+拒绝 取消；AF+ImDataBase.PERSONTYPE +sp+同意请求
        /// </summary>
        public string ST
        {
            get { return _ST; }
            set { _ST = value; }
        }
        /// <summary>
        /// C 附加文字
        /// </summary>
        public string MI
        {
            get { return _MI; }
            set { _MI = value; }
        }
        /// <summary>
        /// 验证信息发送日期
        /// </summary>
        public string VFD
        {
            get { return _VFD; }
            set { _VFD = value; }
        }
        /// <summary>
        /// 0-待验证1-服务器发起 已发送请求邀请2-客户端发起 已发送请求 c-返回邀请失败3-已同意邀请4-已经发送 主动方请求加好友 N-已拒绝邀请
        /// </summary>
        public int STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; }
        }
        /// <summary>
        ///判断状态 0.客户端自己发的 1；对方 UID
        /// </summary>
        public int FROMUID
        {
            get { return _FROMUID; }
            set { _FROMUID = value; }
        }
        /// <summary>
        ///0.未读 1，已读
        /// </summary>
        public int READED
        {
            get { return _READED; }
            set { _READED = value; }
        }
    }
}
