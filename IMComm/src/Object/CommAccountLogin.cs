/*
 * Holds the fields of a credential request shaped like RefreshTokenRequest: client id and secret,
 * a grant_type preset to "checkVerify", and an acc value the caller sets.
 */
using System;

namespace IMComm.Object
{
    public class CommAccountLogin
    {
        string _client_id;

        public string client_id
        {
            get { return _client_id; }
            set { _client_id = value; }
        }

        string _client_secret;

        public string client_secret
        {
            get { return _client_secret; }
            set { _client_secret = value; }
        }

        string _grant_type = "checkVerify";

        public string grant_type
        {
            get { return _grant_type; }
            set { _grant_type = value; }
        }

        string _acc;

        public string acc
        {
            get { return _acc; }
            set { _acc = value; }
        }
    }
}
