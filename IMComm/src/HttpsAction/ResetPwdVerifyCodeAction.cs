/*
 * Requests a password reset verification code for a phone number. exc sends the configured client
 * id and secret with the phone through HttpAction on the regist route. It stores the outcome in
 * returnCode, isSuccess, errorMsg and expires_in.
 */
using IMLog;
using System;

namespace IMComm.HttpsAction
{
    public class ResetPwdVerifyCodeAction
    {
        private int _returnCode;
        private bool _isSuccess;
        private string _errorMsg;
        private int _expires_in;
        public int returnCode { get { return _returnCode; } }
        public bool isSuccess { get { return _isSuccess; } }
        public string errorMsg { get { return _errorMsg; } }
        public int expires_in { get { return _expires_in; } }
        private ResetPwdVerifyCodeResponse accountResponse;
        public void exc(string _phone)
        {
            try
            {
                ResetPwdVerifyCodeRequest _loginRequest = new ResetPwdVerifyCodeRequest();
                _loginRequest.client_id = IMSys.SysConfig.GetParameterValue("clientid");
                _loginRequest.client_secret = IMSys.SysConfig.GetParameterValue("client_secret");
                _loginRequest.phone = _phone;
                HttpAction h = new HttpAction("regist");
                accountResponse = (ResetPwdVerifyCodeResponse)h.exc(_loginRequest, typeof(ResetPwdVerifyCodeResponse));

                int ack_code = accountResponse.ack_code;
                // Only ack_code 0 updates expires_in. On failure ack_desc becomes errorMsg, and
                // expires_in keeps any value from an earlier call.
                if (ack_code == 0)
                {
                    _expires_in = accountResponse.expires_in;
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = true;
                }
                else
                {
                    _returnCode = accountResponse.ack_code;
                    _errorMsg = accountResponse.ack_desc;
                    _isSuccess = false;
                }
            }
            catch (Exception e)
            {
                // Any failure to send, receive or cast lands here with a fixed message. returnCode
                // and expires_in stay unchanged, so read them only when isSuccess is true.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                Log.Error("获取重置密码验证码", e);
            }
        }
    }
}
