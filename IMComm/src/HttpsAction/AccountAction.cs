/*
 * Asks the auth endpoint, for one account, whether login needs a verification picture, and keeps
 * the outcome in fields that callers read afterwards. execute builds a CommAccountLogin request
 * with client credentials from SysConfig, sends it through HttpAction, and maps the reply's
 * ack_code. Codes 0 and 2 both count as success, and code 2 also turns verify_pic into an Image
 * through SysHandler. Callers must call execute before reading returnCode, isSuccess, errorMsg or
 * Img. Nothing is reset between calls, so values from an earlier call stay in any field a later
 * call does not set.
 */
using System;
using IMSys;
using IMComm.Object;
using IMLog;
using System.Drawing;


namespace IMComm.HttpsAction
{
    public class AccountAction
    {
        private int _returnCode = 0;
        private string _errorMsg = null;
        private Image img;
        private bool _isSuccess = false;

        private CommAccountLoginResponse commRes;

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
        public Image Img
        {
            get { return img; }
            set { img = value; }
        }

        //获取是否需要验证码
        public void execute(String uid)
        {
            try
            {
                CommAccountLogin request = new CommAccountLogin();
                request.client_id = SysConfig.GetParameterValue("clientid");
                request.client_secret = SysConfig.GetParameterValue("client_secret");
                request.acc = uid;
                HttpAction action = new HttpAction("auth");

                // The cast assumes HttpAction returns the requested type; if it throws, the catch
                // below handles it like any other exception.
                commRes = (CommAccountLoginResponse)action.exc(request, typeof(CommAccountLoginResponse));
                
                if (commRes.ack_code == 0)
                {
                    _returnCode = commRes.ack_code;
                    _isSuccess = true;
                }
                else if (commRes.ack_code == 2)
                {
                    // Img is set only on this path, so after a code 0 reply it still holds
                    // whatever picture an earlier call produced.
                    img = SysHandler.GenerateImage(commRes.verify_pic);

                    _returnCode = commRes.ack_code;
                    _isSuccess = true;                     
                }
                else
                {
                    _returnCode = commRes.ack_code;
                    _errorMsg = "获取用户账号";
                    _isSuccess = false;
                }
            }
            catch (Exception ex)
            {
                // Only errorMsg and isSuccess change when anything throws; returnCode keeps its
                // previous value, so callers should test isSuccess before trusting it.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                Log.Error("获取用户账号需要输入验证码", ex);
            }
        }
    }
}
