/*
 * Holds the reply HttpAction produces for AcquireVerifyCodeAction: ack_code 0 is read as success,
 * ack_desc is read as the error text otherwise, and expires_in is copied only on success.
 */
namespace IMComm.HttpsAction
{
    public class AcquireVerifyCodeResponse 
    {
        private int _ack_code;
        private string _ack_desc;
        private int _expires_in;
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
        public int expires_in
        {
            get { return _expires_in; }
            set { _expires_in = value; }
        }
    }
}
