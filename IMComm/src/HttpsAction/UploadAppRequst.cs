/*
 * Holds the fields of a version-query request: a client id and secret, a grant_type that starts as
 * "version_query", and a clienttype that starts as 8. Each property only wraps its backing field.
 */
using IMSys;
using System;

namespace IMComm.HttpsAction
{
    public class UploadAppRequst
    {

        private string _client_id;
        private string _client_secret;
        private string _grant_type = "version_query";
        private int _clienttype = 8;
        public String client_id { get { return _client_id; } set { _client_id = value; } }
        public String client_secret { get { return _client_secret; } set { _client_secret = value; } }
        public string grant_type { get { return _grant_type; } set { _grant_type = value; } }
        public int clienttype { get { return _clienttype; } set { _clienttype = value; } }
    }
}
