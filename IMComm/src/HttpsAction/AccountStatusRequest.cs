namespace IMComm.HttpsAction
{
    /// <summary>
    /// Request body of the account-availability check (regist).
    /// </summary>
    public class AccountStatusRequest
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string acc { get; set; }
    }
}
