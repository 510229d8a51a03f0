/*
 * Pairs an integer USERID with a NICK string; both properties store whatever is assigned, null
 * included, without validation.
 */
using System;

namespace IMTalkDB.DBObject
{
    public class UserRemarks
    {
        private Int32 _USERID;
        public Int32 USERID
        {
            get { return _USERID; }
            set { _USERID = value; }
        }
        private String _NICK;
        public String NICK
        {
            get { return _NICK; }
            set { _NICK = value; }
        }        
    }
}
