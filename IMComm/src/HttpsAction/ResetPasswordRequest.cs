/*
 * Carries the fields of a password-reset request, which ResetPasswordAction fills and hands to
 * HttpAction. method starts as "reset", so callers do not have to choose the server action. The
 * other fields start null until set.
 */
namespace IMComm.HttpsAction
{
    public class ResetPasswordRequest
    {
        /// <summary>
        /// Preset and settable; ResetPasswordAction leaves this value unchanged when building its
        /// request.
        /// </summary>
        private string _method = "reset";
        private string _client_id;
        private string _client_secret;

        private string _phone;
        private string _pwd;
        private string _verifycode;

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

        public string pwd
        {
            get { return _pwd; }
            set { _pwd = value; }
        }

        public string verifycode
        {
            get { return _verifycode; }
            set { _verifycode = value; }
        }

    }
}
