/*
 * Holds one friend record as settable properties: integer SESSIONID, FRIENDID and ISCONTRANTS,
 * plus string fields for status, remark, times, nickname, avatars, language and TRANS. Each
 * property reads and writes its private backing field with no checks, so null strings and any text
 * are kept as given. Reflection mappers like AccessOperation.ReadProperty pick a column by
 * property name and type, so renaming a property or changing its type would change how such a
 * mapper fills it.
 */
using System;

namespace IMTalkDB.DBObject
{
    public class Friends
    {
        private Int32 _SESSIONID;
        public Int32 SESSIONID
        {
            get { return _SESSIONID; }
            set { _SESSIONID = value; }
        }
        private Int32 _FRIENDID;
        public Int32 FRIENDID
        {
            get { return _FRIENDID; }
            set { _FRIENDID = value; }
        }
        private String _STAT;
        public String STAT
        {
            get { return _STAT; }
            set { _STAT = value; }
        }
        private String _REMARK;
        public String REMARK
        {
            get { return _REMARK; }
            set { _REMARK = value; }
        }
        /// <summary>
        /// UPTIME and CRTTIME are strings, not DateTime, so any date parsing or formatting happens
        /// outside this class.
        /// </summary>
        private String _UPTIME;
        public String UPTIME
        {
            get { return _UPTIME; }
            set { _UPTIME = value; }
        }
        private String _CRTTIME;
        public String CRTTIME
        {
            get { return _CRTTIME; }
            set { _CRTTIME = value; }
        }
        private String _FRIENDNACKNAME;
        public String FRIENDNACKNAME
        {
            get { return _FRIENDNACKNAME; }
            set { _FRIENDNACKNAME = value; }
        }
        private String _AVATARD;
        public String AVATARD
        {
            get { return _AVATARD; }
            set { _AVATARD = value; }
        }
        private String _AVATAR;
        public String AVATAR
        {
            get { return _AVATAR; }
            set { _AVATAR = value; }
        }
        private String _LANGUAGE;
        public String LANGUAGE
        {
            get { return _LANGUAGE; }
            set { _LANGUAGE = value; }
        }
        private String _TRANS;
        public String TRANS
        {
            get { return _TRANS; }
            set { _TRANS = value; }
        }
        private Int32 _ISCONTRANTS;
        public Int32 ISCONTRANTS
        {
            get { return _ISCONTRANTS; }
            set { _ISCONTRANTS = value; }
        }
    }
}
