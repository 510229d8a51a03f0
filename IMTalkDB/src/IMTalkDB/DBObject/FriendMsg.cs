using MIVATIX.DBComm;

namespace IMTalkDB.DBObject
{
    /// <summary>
    /// Most_ImMessage实体类
    /// </summary>
    public class FriendMsg
    {
        #region Constructor

        /// <summary>
        /// A public parameterless constructor is needed so that SQLiteDBUtils can create instances
        /// when reading rows.
        /// </summary>
        public FriendMsg()
        { }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// 消息流水ID
        /// </summary>
        private int _OBJID;

        /// <summary>
        /// 消息唯一ID
        /// </summary>
        private string _MID;

        /// <summary>
        /// 会话ID
        /// </summary>
        private int _SESSIONID;

        /// <summary>
        /// 0系统消息；非0源UserId
        /// </summary>
        private int _FROMID;

        /// <summary>
        /// 信息交易码
        /// </summary>
        private int _TRADECODE;

        /// <summary>
        /// 消息源类型,0：文本，1：图片，2：语音
        /// </summary>
        private int _MSGTYPE;

        /// <summary>
        /// 消息详情
        /// </summary>
        private string _CONTENT;

        /// <summary>
        /// 发送时间
        /// </summary>
        private string _OCCTIME;

        /// <summary>
        /// Last Updated
        /// </summary>
        private string _CRTTIME;

        /// <summary>
        /// 消息状态
        /// </summary>
        private string _STAT;

        /// <summary>
        /// 翻译消息内容
        /// </summary>
        private string _TRANSLATIONCONTENT;

        /// <summary>
        /// JSON消息内容
        /// </summary>
        private string _JSONCONTENT;

        /// <summary>
        /// 是否已经下载
        /// </summary>
        private int _ISDOWN;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// 消息流水ID
        /// </summary>
        public int OBJID
        {
            set { _OBJID = value; }
            get { return _OBJID; }
        }

        /// <summary>
        /// 消息唯一ID
        /// </summary>
        public string MID
        {
            set { _MID = value; }
            get { return _MID; }
        }

        /// <summary>
        /// 会话ID
        /// </summary>
        public int SESSIONID
        {
            set { _SESSIONID = value; }
            get { return _SESSIONID; }
        }

        /// <summary>
        /// 0系统消息；非0源UserId
        /// </summary>
        public int FROMID
        {
            set { _FROMID = value; }
            get { return _FROMID; }
        }

        /// <summary>
        /// 信息交易码
        /// </summary>
        public int TRADECODE
        {
            set { _TRADECODE = value; }
            get { return _TRADECODE; }
        }

        /// <summary>
        /// 消息源类型,0：文本，1：图片:2.表情 3.名片 4.文件
        /// </summary>
        public int MSGTYPE
        {
            set { _MSGTYPE = value; }
            get { return _MSGTYPE; }
        }

        /// <summary>
        /// 消息详情
        /// </summary>
        public string CONTENT
        {
            set { _CONTENT = value; }
            get { return _CONTENT; }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        public string OCCTIME
        {
            set { _OCCTIME = value; }
            get { return _OCCTIME; }
        }

        /// <summary>
        /// Last Updated
        /// </summary>
        public string CRTTIME
        {
            set { _CRTTIME = value; }
            get { return _CRTTIME; }
        }

        /// <summary>
        /// 消息状态
        /// </summary>
        public string STAT
        {
            set { _STAT = value; }
            get { return _STAT; }
        }

        /// <summary>
        /// 翻译消息内容
        /// </summary>
        public string TRANSLATIONCONTENT
        {
            set { _TRANSLATIONCONTENT = value; }
            get { return _TRANSLATIONCONTENT; }
        }

        /// <summary>
        /// JSON消息内容
        /// </summary>
        public string JSONCONTENT
        {
            set { _JSONCONTENT = value; }
            get { return _JSONCONTENT; }
        }

        /// <summary>
        /// 是否已经下载
        /// </summary>
        public int ISDOWN
        {
            set { _ISDOWN = value; }
            get { return _ISDOWN; }
        }

        #endregion Public Properties
    }
}
