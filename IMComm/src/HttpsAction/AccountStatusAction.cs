/*
 * Asks the server whether an account is available. exc builds a request from the configured client
 * id and secret plus the account, and posts it through HttpAction on the regist route. It then
 * records the outcome in returnCode, isSuccess and errorMsg, which the caller reads afterwards.
 */
using IMLog;
using System;

namespace IMComm.HttpsAction
{
    public class AccountStatusAction
    {
        private int _returnCode;
        private bool _isSuccess;
        private string _errorMsg;
        public int returnCode { get { return _returnCode; } }
        public bool isSuccess { get { return _isSuccess; } }
        public string errorMsg { get { return _errorMsg; } }
        private AccountStatusResponse accountResponse;
        public void exc(string uid)
        {
            try
            {
                AccountStatusRequest _loginRequest = new AccountStatusRequest();
                _loginRequest.client_id = IMSys.SysConfig.GetParameterValue("clientid");
                _loginRequest.client_secret = IMSys.SysConfig.GetParameterValue("client_secret");
                _loginRequest.acc = uid;
                HttpAction h = new HttpAction("regist");
                accountResponse = (AccountStatusResponse)h.exc(_loginRequest, typeof(AccountStatusResponse));

                // Code 0 means success. Any other code is kept in returnCode with isSuccess false,
                // and errorMsg keeps whatever an earlier call set.
                int ack_code = accountResponse.ack_code;
                if (ack_code == 0)
                {
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = true;
                }
                else
                {
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = false;
                }
            }
            catch (Exception e)
            {
                // A send failure, a null response or a failed cast lands here. returnCode keeps
                // its previous value, so check isSuccess first.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                Log.Error("获取用户账号可用状态", e);
            }
        }
    }
}
