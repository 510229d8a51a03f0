/*
 * Groups the app's table access objects around one SQLite database. Constructing it opens on the
 * connection string that DBHandle.getConnectionStr() returns at that moment. It then builds one
 * DAO per table, each handed this same BizDB as its database. Callers reach the tables only
 * through the read-only properties, so all DAOs work against this one object. Because the string
 * is read in the constructor, a BizDB created before that string is ready keeps the earlier value.
 */
using Lanletec.EAP.DB.SQLite;
using MIVATIX.DBComm;
using IMTalkDB.DAOObject;
using MIVATIX.DBComm.DAOObject;

namespace IMTalkDB
{
    public class BizDB : SQLiteDataBase
    {
        /// <summary>
        /// Each DAO field is assigned once in the constructor and has no setter, so a property
        /// returns the same instance for this object's whole life.
        /// </summary>
        private DaoBlackList _DaoBlackList;
        private DaoSessionStat _DaoSessionStat;
        private DaoGmGid _DaoGmGid;
        private DaoSysNotify _DaoSysNotify;
        private DaoUserRemarks _DaoUserRemarks;
        private DaoVerify _DaoVerify;
        private DaoTranslate _DaoTranslate;
        private DaoUser _DaoUser;
        private DaoFriends _DaoFriends;
        private DaoGroups _DaoGroups;
        private DaoGroupsMember _DaoGroupsMember;
        private DaoFriendsMsg _DaoFriendsMsg;

        public DaoSessionStat DaoSessionStat
        {
            get { return _DaoSessionStat; }
        }

        public DaoGmGid DaoGmGid
        {
            get { return _DaoGmGid; }
        }

        public DaoSysNotify DaoSysNotify
        {
            get { return _DaoSysNotify; }
        }

        public DaoUserRemarks DaoUserRemarks
        {
            get { return _DaoUserRemarks; }
        }

        public DaoVerify DaoVerify
        {
            get { return _DaoVerify; }
        }

        public DaoTranslate DaoTranslate
        {
            get { return _DaoTranslate; }
        }
    

        /// <summary>
        /// Every DAO is bound here to this instance, so getting DAOs for a different connection
        /// string means creating a new BizDB.
        /// </summary>
        public BizDB()
            : base(DBHandle.getConnectionStr())
        {
            //构建
            this._DaoBlackList = new DaoBlackList(this);

            this._DaoUser = new DaoUser(this);

            this._DaoFriends = new DaoFriends(this);

            this._DaoGroups = new DaoGroups(this);

            this._DaoGroupsMember = new DaoGroupsMember(this);

            this._DaoFriendsMsg = new DaoFriendsMsg(this);

            this._DaoSessionStat = new DaoSessionStat(this);
            this._DaoGmGid = new DaoGmGid(this);
            this._DaoSysNotify = new DaoSysNotify(this);
            this._DaoVerify = new DaoVerify(this);
            this._DaoUserRemarks = new DaoUserRemarks(this);
            this._DaoTranslate = new DaoTranslate(this);
        }

        public DaoUser DaoUser
        {
            get { return _DaoUser; }
        }

        public DaoFriends DaoFriends
        {
            get { return _DaoFriends; }
        }

        public DaoBlackList DaoBlackList
        {
            get { return _DaoBlackList; }
        }

        public DaoGroups DaoGroups
        {
            get { return _DaoGroups; }
        }

        public DaoGroupsMember DaoGroupsMember
        {
            get { return _DaoGroupsMember; }
        }

        public DaoFriendsMsg DaoFriendsMsg
        {
            get { return _DaoFriendsMsg; }
        }
    }
}
