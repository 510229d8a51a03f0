/*
 * Holds an Int32 UID and a string RSV, each behind a get/set property.
 */
using System;
using MIVATIX.DBComm;
using Lanletec.EAP.DB.SQLite;

namespace IMTalkDB.DBObject
{
    public class Translate
    {
        private Int32 _UID;
        private String _RSV;

        public Int32 UID { get { return _UID; } set { _UID = value; } }
        public String RSV { get { return _RSV; } set { _RSV = value; } }
    }
}
