/*
 * Carries the parameters for the registration-code request: the client credentials, the phone
 * number, and a method name that defaults to "getRegistCode". AcquireVerifyCodeAction sets all of
 * them except method before handing the object to HttpAction.
 */
namespace IMComm.HttpsAction
{
    public class AcquireVerifyCodeRequest 
    {
        private string _client_id;
        private string _client_secret;
        private string _method = "getRegistCode";
        private string _phone;
        public string client_id
        {
            get { return _client_id; }
            set { _client_id = value; }
        }
       
        public string client_secret
        {
            get { return _client_secret; }
            set { _client_secret = value; }
        }
        public string method
        {
            get { return _method; }
            set { _method = value; }
        }
          public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
           }
}
