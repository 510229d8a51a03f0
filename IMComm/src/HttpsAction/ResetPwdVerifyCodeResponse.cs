/*
 * Reply of the reset password code request. Unlike AccountStatusResponse, it does not derive from
 * CommResponse; it declares its own ack_code and ack_desc, plus expires_in, which
 * ResetPwdVerifyCodeAction copies on success.
 */
namespace IMComm.HttpsAction
{
    public class ResetPwdVerifyCodeResponse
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
