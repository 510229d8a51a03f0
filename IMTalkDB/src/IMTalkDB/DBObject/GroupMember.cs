/*
 * Holds one group member's values in nine private fields, each exposed through a get/set property
 * of the same upper-case name. If the object is passed to the reflection-based builders in
 * DBSQLStatement, every public property name becomes a column name, so renaming a property changes
 * the SQL.
 */
using System;
using MIVATIX.DBComm;
using Lanletec.EAP.DB.SQLite;

namespace IMTalkDB.DBObject
{
    public class GroupMember
    {
        private Int32 _USERID;
        private Int32 _GROUPID;
        private String _NICK;
        private String _REMARK;
        private String _CRTTIME;
        private String _STAT;
        private String _AVATARD;
        private String _AVATAR;
        private String _GROUPMEMBERNICK;
        
        public Int32 USERID {get{return _USERID;}set{_USERID=value;}}
        public Int32 GROUPID {get{return _GROUPID;}set{_GROUPID=value;}}
        public String NICK { get { return _NICK; } set { _NICK = value; } }
        public String REMARK { get { return _REMARK; } set { _REMARK = value; } }
        /// <summary>
        /// CRTTIME is held as a string, so its format is whatever the writer stored.
        /// </summary>
        public String CRTTIME { get { return _CRTTIME; } set { _CRTTIME = value; } }
        public String STAT { get { return _STAT; } set { _STAT = value; } }
        public String AVATARD { get { return _AVATARD; } set { _AVATARD = value; } }
        public String AVATAR { get { return _AVATAR; } set { _AVATAR = value; } }
        public String GROUPMEMBERNICK { get { return _GROUPMEMBERNICK; } set { _GROUPMEMBERNICK = value; } }
    }
}
