namespace IMComm.HttpsAction
{
    /// <summary>
    /// Request body of a new login captcha (auth).
    /// </summary>
    public class RefreshCodeReq
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string acc { get; set; }
    }
}
