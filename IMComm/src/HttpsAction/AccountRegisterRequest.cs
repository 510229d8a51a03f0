/*
 * Carries the string fields of a registration request; every property is null until set.
 */
namespace IMComm.HttpsAction
{
    /// <summary>
    /// Request body of registration (regist).
    /// </summary>
    public class AccountRegisterRequest
    {
        /// <summary>
        /// client_id and client_secret also head each other request body in this namespace.
        /// </summary>
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string pwd { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string ln { get; set; }
        public string acc { get; set; }
        public string verifycode { get; set; }
    }
}
