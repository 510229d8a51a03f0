/*
 * Plain data holder for the login request that AccountOAuthAction.exc fills in and passes to
 * HttpAction.exc; each property wraps one private field with no checks.
 */
using System.Data.SQLite;

namespace IMComm.HttpsAction
{
   public class AccountOAuthRequst
    {
        private  string _client_id;
        private  string _client_secret;
        /// <summary>
        /// exc never sets grant_type or clienttype, so on that path the request keeps these two
        /// defaults.
        /// </summary>
        private string _grant_type = "password";
        private  string _username;
        private  string _password;
        private int _clienttype = 8;
        /// <summary>
        /// exc always assigns this from its verifycode argument, whatever the value.
        /// </summary>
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
        public string grant_type
        {
            get { return _grant_type; }
            set { _grant_type = value; }
        }
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        public int clienttype
        {
            get { return _clienttype; }
            set { _clienttype = value; }
        }

        public string verifycode
        {
            get { return _verifycode; }
            set { _verifycode = value; }
        }
    }
}
