namespace IMComm.HttpsAction
{
    /// <summary>
    /// Request body of the password-reset code (regist).
    /// </summary>
    public class ResetPwdVerifyCodeRequest
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string phone { get; set; }
    }
}
