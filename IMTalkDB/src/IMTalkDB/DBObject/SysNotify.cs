using MIVATIX.DBComm;
namespace IMTalkDB.DBObject
{
    /// <summary>
    /// 系統 微信公眾號 信息信息
    /// </summary>
    public class SysNotify
    {
        /// <summary>
        /// 消息主动ID
        /// </summary>		
        private string _ID;
        /// <summary>
        /// 1-公共消息 2-个人消息
        /// </summary>		
        private int _NOTIFYID;
        /// <summary>
        /// 消息内容
        /// </summary>		
        private string _CONTEXT;
        /// <summary>
        /// 显示状态 0-读 1-未读；
        /// </summary>		
        private NotifyStatus _STATUS;
        /// <summary>
        /// 存储状态 0-删除 1-存储
        /// </summary>		
        private string _REMARK;
        /// <summary>
        /// 产生时间
        /// </summary>		
        private string _INSERTDATE;
        /// <summary>
        /// 个人账户
        /// </summary>		
        private string _ACC;
        /// <summary>
        /// S-之前自动发起加入通讯录的操作失败	C-跳转对应的赋值第一条可以查看的消息
        /// </summary>	
        private int _RET;
        /// <summary>
        /// S-之前自动发起加入通讯录的操作失败	C-跳转对应的赋值第一条可以查看的消息
        /// </summary>		
        public int RET
        {
            get { return _RET; }
            set { _RET = value; }
        }
        /// <summary>
        /// 消息主动ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 1-公共消息 2-个人消息
        /// </summary>
        public int NOTIFYID
        {
            get { return _NOTIFYID; }
            set { _NOTIFYID = value; }
        }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string CONTEXT
        {
            get { return _CONTEXT; }
            set { _CONTEXT = value; }
        }
        /// <summary>
        /// 显示状态 0-读 1-未读；
        /// </summary>
        public NotifyStatus STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; }
        }
        /// <summary>
        /// 存储状态 0-删除 1-存储
        /// </summary>
        public string REMARK
        {
            get { return _REMARK; }
            set { _REMARK = value; }
        }
        /// <summary>
        /// 产生时间
        /// </summary>
        public string INSERTDATE
        {
            get { return _INSERTDATE; }
            set { _INSERTDATE = value; }
        }
        /// <summary>
        /// 个人账户（消息分类）
        /// </summary>
        public string ACC
        { get { return _ACC; } set { _ACC = value; } }
    }
}
