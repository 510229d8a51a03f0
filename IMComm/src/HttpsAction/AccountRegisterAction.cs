/*
 * Builds a registration request from the caller's inputs plus the client ID and secret read from
 * system configuration, then sends it through an HttpAction created with "regist". The outcome is
 * stored in private fields that the three read-only properties expose. Call exc before reading
 * returnCode, isSuccess or errorMsg, since the object only keeps what its latest call set.
 */
using System;

namespace IMComm.HttpsAction
{
    public class AccountRegisterAction
    {

        private int _returnCode;
        private bool _isSuccess;
        private string _errorMsg;
        private AccountRegisterResponse accountResponse;

        public int returnCode
        {
            get { return this._returnCode; }
        }
        public bool isSuccess
        {
            get { return this._isSuccess; }
        }
        public String errorMsg
        {
            get { return this._errorMsg; }
        }

        /// <summary>
        /// An ack_code of 0 marks success; any other code also copies ack_desc into errorMsg. Any
        /// exception sets isSuccess false with a fixed server-error message and is logged, while
        /// returnCode keeps whatever it held before.
        /// </summary>
        public void exc(string _username, string pwd, string verifycode, string _phone, string _ln, string _acc)
        {
            try
            {

                AccountRegisterRequest request = new AccountRegisterRequest();
                request.client_id = IMSys.SysConfig.GetParameterValue("clientid");
                request.client_secret = IMSys.SysConfig.GetParameterValue("client_secret");
                request.pwd = pwd;
                request.name = _username;
                request.phone = _phone;
                request.ln = _ln;
                request.acc = _acc;
                request.verifycode = verifycode;

                HttpAction httpOperation = new HttpAction("regist");
                // The response type passed in tells HttpAction what to build, so the cast to
                // AccountRegisterResponse matches it.
                accountResponse = (AccountRegisterResponse)httpOperation.exc(request, typeof(AccountRegisterResponse));
                if (accountResponse.ack_code == 0)
                {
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
            catch (Exception ex)
            {
                _errorMsg = "服务器异常";
                _isSuccess = false;
                IMLog.Log.Error("获取用户账号需要输入验证码", ex);
            }
        }

    }
}
