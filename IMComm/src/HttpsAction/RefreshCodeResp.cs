/*
 * Reply of the refresh code call. ack_code and ack_desc report the outcome, and verify_pic is the
 * string RefreshCodeLoginAction decodes when ack_code is 2.
 */
namespace IMComm.HttpsAction
{
    public class RefreshCodeResp
    {
        private int _ack_code;
         private string _ack_desc;
         private string _verify_pic;
         public int ack_code
         {
             get { return _ack_code; }
             set { _ack_code = value; }
         }
         public string ack_desc
         {
             get { return _ack_desc; }
             set { _ack_desc = value; }
         }
         public string verify_pic
         {
             get { return _verify_pic; }
             set { _verify_pic = value; }
         }

    }
}
