/*
 * Holds one session-status record as plain get/set properties over private fields, with upper-case
 * names that follow the column style used in the DAO queries. No setter checks or converts
 * anything, so ints that are never assigned stay 0 and strings that are never assigned stay null.
 */
namespace IMTalkDB.DBObject
{
  public   class SessionStat
    {
      private int _SESSIONID;

      public int SESSIONID
      {
          get { return _SESSIONID; }
          set { _SESSIONID = value; }
      }
      private int _STYPE;

    public int STYPE
    {
        get { return _STYPE; }
        set { _STYPE = value; }
    }
      private string _MID;


      public string MID
      {
          get { return _MID; }
          set { _MID = value; }
      }
      private int _FROMID;

      public int FROMID
      {
          get { return _FROMID; }
          set { _FROMID = value; }
      }
      private int _TRADECODE;

      public int TRADECODE
      {
          get { return _TRADECODE; }
          set { _TRADECODE = value; }
      }
      private int _MSGTYPE;

      public int MSGTYPE
      {
          get { return _MSGTYPE; }
          set { _MSGTYPE = value; }
      }
      private  string _CONTENT;

      public string CONTENT
      {
          get { return _CONTENT; }
          set { _CONTENT = value; }
      }
      /// <summary>
      /// Both time values are kept as strings, so their format is whatever the writer supplied, and
      /// nothing here parses them.
      /// </summary>
      private  string _OCCTIME;

      public string OCCTIME
      {
          get { return _OCCTIME; }
          set { _OCCTIME = value; }
      }
      private  string _CRTTIME;

      public string CRTTIME
      {
          get { return _CRTTIME; }
          set { _CRTTIME = value; }
      }
      /// <summary>
      /// STAT is a string here, unlike the int fields around it.
      /// </summary>
      private string _STAT;

      public string STAT
      {
          get { return _STAT; }
          set { _STAT = value; }
      }
      private int _UNREADCN;

      public int UNREADCN
      {
          get { return _UNREADCN; }
          set { _UNREADCN = value; }
      }
      private  int _ISTOP;

      public int ISTOP
      {
          get { return _ISTOP; }
          set { _ISTOP = value; }
      }
     

    }
}
