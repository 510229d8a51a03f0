/*
 * Plain data object that keeps one private field behind each get/set property and has no logic, so
 * values pass through unchanged. Numeric fields start at 0 and strings at null until something
 * assigns them. No property checks ranges, formats or the links between fields, so keeping them
 * consistent is up to the code that fills and stores the object.
 */
namespace IMTalkDB.DBObject
{
    public class GmGid
    {
        /// <summary>
        /// Starts at 0 until assigned; nothing here keeps it unique.
        /// </summary>
        private int _OBJID;
        private string _MID;
        private int _SESSIONID;
        private int _FROMID;
        private int _TRADECODE;
        private int _MSGTYPE;
        private string _CONTENT;
        /// <summary>
        /// Free-form strings with no parsing or format check here. Sorting them as text is
        /// chronological only when every writer uses one fixed-width format, such as yyyy-MM-dd
        /// HH:mm:ss.
        /// </summary>
        private string _OCCTIME;
        private string _CRTTIME;
        private string _STAT;
        private string _EXTCOL1;
        private string _EXTCOL2 ;
        private string _TRANSLATIONCONTENT;
        private string _JSONCONTENT;
        /// <summary>
        /// A plain int with no range enforced here.
        /// </summary>
        private int _ISDOWN;


        public int OBJID
        {
            get { return _OBJID; }
            set { _OBJID = value; }
        }

        public string MID
        {
            get { return _MID; }
            set { _MID = value; }
        }

        public int SESSIONID
        {
            get { return _SESSIONID; }
            set { _SESSIONID = value; }
        }

        public int FROMID
        {
            get { return _FROMID; }
            set { _FROMID = value; }
        }


        public int TRADECODE
        {
            get { return _TRADECODE; }
            set { _TRADECODE = value; }
        }

        public int MSGTYPE
        {
            get { return _MSGTYPE; }
            set { _MSGTYPE = value; }
        }

        public string CONTENT
        {
            get { return _CONTENT; }
            set { _CONTENT = value; }
        }

        public string OCCTIME
        {
            get { return _OCCTIME; }
            set { _OCCTIME = value; }
        }

        public string CRTTIME
        {
            get { return _CRTTIME; }
            set { _CRTTIME = value; }
        }

        public string STAT
        {
            get { return _STAT; }
            set { _STAT = value; }
        }

        public string EXTCOL1
        {
            get { return _EXTCOL1; }
            set { _EXTCOL1 = value; }
        }

        public string EXTCOL2
        {
            get { return _EXTCOL2; }
            set { _EXTCOL2 = value; }
        }

        public string TRANSLATIONCONTENT
        {
            get { return _TRANSLATIONCONTENT; }
            set { _TRANSLATIONCONTENT = value; }
        }

        public string JSONCONTENT
        {
            get { return _JSONCONTENT; }
            set { _JSONCONTENT = value; }
        }

        public int ISDOWN
        {
            get { return _ISDOWN; }
            set { _ISDOWN = value; }
        }
        
     }
}
