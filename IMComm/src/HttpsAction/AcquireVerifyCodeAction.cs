/*
 * Requests a registration verification code for a phone number through HttpAction and exposes the
 * outcome through read-only properties. exc fills an AcquireVerifyCodeRequest with the client id
 * and secret from SysConfig, sends it, and copies the reply's code, description and expiry into
 * fields.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace IMComm.HttpsAction
{
    public class AcquireVerifyCodeAction
    {


        private int _returnCode;
        private bool _isSuccess;
        private string _errorMsg;
        private int _expires_in;
        public int returnCode
        {
            get { return _returnCode; }
        }
        public bool isSuccess
        {
            get { return _isSuccess; }
        }
        public string errorMsg
        {
            get { return _errorMsg; }
        }
        public int expires_in {
            get { return _expires_in; }
        }

        public void exc(string _phone) {
            try
            {
                AcquireVerifyCodeRequest request = new AcquireVerifyCodeRequest();

                request.client_id = IMSys.SysConfig.GetParameterValue("clientid");
                request.client_secret = IMSys.SysConfig.GetParameterValue("client_secret");
                request.phone = _phone;
                HttpAction httpAction = new HttpAction("regist");
                accountResponse = (AcquireVerifyCodeResponse)httpAction.exc(request,typeof(AcquireVerifyCodeResponse));
                // ack_code 0 counts as success and stores expires_in; any other code stores the
                // code and ack_desc. Fields are not reset first, so after a failure followed by a
                // success, errorMsg still holds the old text.
                if (accountResponse.ack_code == 0)
                {
                    _expires_in = accountResponse.expires_in;
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = true;
                }
                else {
                    _returnCode = accountResponse.ack_code;
                    _errorMsg = accountResponse.ack_desc;
                    _isSuccess = false;
                  
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, including a null reply being cast and dereferenced
                // above; returnCode keeps its previous value.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                IMLog.Log.Error("获取注册验证码", ex);
            }
           
        
        }
        private AcquireVerifyCodeResponse accountResponse;
       }
}
