/*
 * Plain holder for one T_USERS row as DaoUser reads and writes it; DaoUser filters on UID, ACC and
 * PHONE, which share their names with properties here. Each property wraps a private field with a
 * bare get and set, with no checks or conversion, so strings such as SEX, BIRTHDAY and AVATAR keep
 * whatever form they were given. DaoUser.updateForUUid keys its update on UID, so that property
 * must hold an existing row's id before an update.
 */
namespace MIVATIX.DBComm.DBObject
{
    public class User
    {
        /// <summary>
        /// Reference-type fields start as null and the int fields UID, DEPTID and UVER at 0 until
        /// set.
        /// </summary>
        private int _UID;
        private string _SEX;
        private string _NICK;
        private string _ACC;
        private string _PHONE;
        private string _LANGUAGE;
        private string _BIRTHDAY;
        private string _EMAIL;
        private string _AVATARD;
        private string _AVATAR;
        private int _DEPTID;
        private int _UVER;
        private string _SIGNINFO;
        private string _ADDRESS;
        private string _RSV1;
        /// <summary>
        /// 用户ID 
        /// </summary>
        public int UID
        {
            get { return _UID; }
            set { _UID = value; }
        }
        /// <summary>
        /// 男 M ， 女 F
        /// </summary>
        public string SEX
        {
            get { return _SEX; }
            set { _SEX = value; }
        }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NICK
        {
            get { return _NICK; }
            set { _NICK = value; }
        }
        /// <summary>
        /// 用户帐号
        /// </summary>
        public string ACC
        {
            get { return _ACC; }
            set { _ACC = value; }
        }
        /// <summary>
        /// 手机
        /// </summary>
        public string PHONE
        {
            get { return _PHONE; }
            set { _PHONE = value; }
        }
        /// <summary>
        /// 语言 - langid
        /// </summary>
        public string LANGUAGE
        {
            get { return _LANGUAGE; }
            set { _LANGUAGE = value; }
        }
        /// <summary>
        /// yyyyMMdd
        /// </summary>
        public string BIRTHDAY
        {
            get { return _BIRTHDAY; }
            set { _BIRTHDAY = value; }
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string EMAIL
        {
            get { return _EMAIL; }
            set { _EMAIL = value; }
        }
        /// <summary>
        /// avatard
        /// </summary>
        public string AVATARD
        {
            get { return _AVATARD; }
            set { _AVATARD = value; }
        }
        /// <summary>
        /// 用户头像 - 索引 --1,2,...12
        /// </summary>
        public string AVATAR
        {
            get { return _AVATAR; }
            set { _AVATAR = value; }
        }
        /// <summary>
        ///  客服部门
        /// </summary>
        public int DEPTID
        {
            get { return _DEPTID; }
            set { _DEPTID = value; }
        }
        /// <summary>
        /// 用户数据版本  -- 用户数据变化就会增加版本 - 客户端用于，批量查询。- 聊天消息首次进入查询。
        /// </summary>
        public int UVER
        {
            get { return _UVER; }
            set { _UVER = value; }
        }
        /// <summary>
        /// SIGNINFO, ADDRESS and RSV1 have no summary and, like the others, pass values through
        /// unchanged.
        /// </summary>
        public string SIGNINFO
        {
            get{return _SIGNINFO;}
            set{_SIGNINFO=value;}
        }

        public string ADDRESS
        {
            get{return _ADDRESS;}
            set{_ADDRESS=value;}
        }

        public string RSV1
        {
            get{return _RSV1;}
            set{_RSV1=value;}
        }
    }
}
