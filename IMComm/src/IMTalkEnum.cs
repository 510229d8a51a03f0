namespace IMComm
{
    public enum IMTalkEnum
    {
        Sucess = 0,           //调用接口成功
        /// <summary>
        /// Matches captcha ack_code 2, which RefreshCodeLoginAction also treats as success.
        /// </summary>
        Verify = 2,           //为了阻止服务器认为它是 requset的条件
        ErrorCode = 9999,       //默认错误
    }
}
