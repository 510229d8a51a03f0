/*
 * Plain data holder for the login reply built by HttpAction.exc. AccountOAuthAction reads ack_code
 * to choose its branch and verify_pic for the code-2 image. On success it also reads the tokens,
 * the expiry and the parameter block when saving.
 */
using System.Data.SQLite;
using IMComm.Object;
namespace IMComm.HttpsAction
{
  public  class AccountOAuthResponse
    {
        private int _ack_code;
        private string _ack_desc;
        private string _access_token;
        private string _token_type = "IM";
        /// <summary>
        /// These defaults stay when the reply leaves the fields unset; save stores expires_in as
        /// text, so 3600 is what gets saved in that case.
        /// </summary>
        private int _expires_in = 3600;
        private string _refresh_token;
        /// <summary>
        /// Starts non-null, so parameter itself can be dereferenced, but save still needs its hosts
        /// list to hold at least one entry.
        /// </summary>
        private CommOAuthParamter _parameter = new CommOAuthParamter();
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
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
        public string token_type
        {
            get { return _token_type; }
            set { _token_type = value; }
        }
        public int expires_in
        {
            get { return _expires_in; }
            set { _expires_in = value; }
        }
        public string refresh_token
        {
            get { return _refresh_token; }
            set { _refresh_token = value; }
        }
        public CommOAuthParamter parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        public string verify_pic
        {
            get { return _verify_pic; }
            set { _verify_pic = value; }
        }
    }
}
