/*
 * Holds one process-wide current user in a static field, null until a caller assigns it.
 */
namespace MIVATIX.DBComm.View
{
   public  class CurrentUserContent
    {
       static MIVATIX.DBComm.DBObject.User _User;
       public static MIVATIX.DBComm.DBObject.User CurrentUser
       {
           get { return _User; }
           set { _User = value; }
       }
    }
}
