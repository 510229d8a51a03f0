/*
 * Sends a password reset for a phone number to the "regist" endpoint and keeps the outcome for
 * callers to read. exc fills a ResetPasswordRequest, whose method field is already "reset", with
 * client credentials from SysConfig plus the phone, new password and verification code, then posts
 * it through HttpAction. ack_code 0 counts as success. Any other code is a failure, and the
 * server's ack_desc is copied into errorMsg.
 */
using System;
using IMSys;
using IMLog;
using IMComm;

namespace IMComm.HttpsAction
{
    public class ResetPasswordAction
    {
        private int _returnCode = 0;
        private bool _isSuccess = false;
        private string _errorMsg = null;

        private ResetPasswordResponse accountResponse;

        public int returnCode
        {
            get
            {
                return _returnCode;
            }
        }

        public bool isSuccess
        { 
            get
            {
                return _isSuccess;
            }
        }

        public string errorMsg
        {
            get
            {
                return _errorMsg;
            }
        }
        public void exc(string verifycode, string _phone, string _pwd)
        {
            try
            {
                ResetPasswordRequest request = new ResetPasswordRequest();
                request.client_id = SysConfig.GetParameterValue("clientid");
                request.client_secret = SysConfig.GetParameterValue("client_secret");
                request.pwd = _pwd;
                request.phone = _phone;
                request.verifycode = verifycode;

                HttpAction action = new HttpAction("regist");
                accountResponse = (ResetPasswordResponse)action.exc(request, typeof(ResetPasswordResponse));

                if (accountResponse.ack_code == 0)
                {
                    // On success errorMsg is not cleared, so a message from an earlier failed call
                    // can remain.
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
                // When the call throws, returnCode keeps its previous value and only isSuccess and
                // errorMsg are updated.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                Log.Error("重置用户密码", ex);
            }
        }
    }
}
