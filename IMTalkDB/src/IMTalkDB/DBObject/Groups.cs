/*
 * Holds one group's values in twelve private fields, each behind a get/set property of the same
 * upper-case name. GID, MNGERID, DATAVER, MEMBERVER and TRANS are Int32; the rest are strings.
 * When DBSQLStatement builds SQL from such an object, each public property name becomes a column
 * name.
 */
using System;
using MIVATIX.DBComm;
using Lanletec.EAP.DB.SQLite;

namespace IMTalkDB.DBObject
{
    public class Groups
    {
        private Int32 _GID;
        private String _NAME;
        private String _AVATARD;
        private String _AVATAR;
        private String _NOTICE;
        private Int32 _MNGERID;
        private String _STAT;
        private Int32 _DATAVER;
        private Int32 _MEMBERVER;
        private String _UPTIME;
        private String _CRTTIME;
        private Int32 _TRANS;
        
        public Int32 GID {get{return _GID;}set{_GID=value;}}
        public String NAME { get { return _NAME; } set { _NAME = value; } }
        public String AVATARD { get { return _AVATARD; } set { _AVATARD = value; } }
        public String AVATAR { get { return _AVATAR; } set { _AVATAR = value; } }
        public String NOTICE { get { return _NOTICE; } set { _NOTICE = value; } }
        public Int32 MNGERID {get{return _MNGERID;}set{_MNGERID=value;}}
        public String STAT { get { return _STAT; } set { _STAT = value; } }
        public Int32 DATAVER {get{return _DATAVER;}set{_DATAVER=value;}}
        public Int32 MEMBERVER { get { return _MEMBERVER; } set { _MEMBERVER = value; } }
        /// <summary>
        /// UPTIME and CRTTIME are strings, so comparing them compares text, not dates.
        /// </summary>
        public String UPTIME { get { return _UPTIME; } set { _UPTIME = value; } }
        public String CRTTIME { get { return _CRTTIME; } set { _CRTTIME = value; } }
        public Int32 TRANS {get{return _TRANS;}set{_TRANS=value;}}
    }
}
