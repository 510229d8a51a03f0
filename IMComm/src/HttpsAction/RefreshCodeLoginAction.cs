/*
 * Requests a fresh verification code for an account. exc sends the configured client id and secret
 * with the account through HttpAction on the auth route. It then sets returnCode, errorMsg and
 * isSuccess, and for code 2 it also sets the image decoded from verify_pic.
 */
using IMLog;
using IMSys;
using System;
using System.Drawing;

namespace IMComm.HttpsAction
{
    public class RefreshCodeLoginAction
    {
        private int _returnCode;
        private bool _isSuccess;
        private string _errorMsg;
        private Image img;
        public int returnCode { get { return _returnCode; } }
        public bool isSuccess { get { return _isSuccess; } }
        public string errorMsg { get { return _errorMsg; } }
        /// <summary>
        /// Img is replaced only by an ack_code 2 reply. After other replies or an exception it
        /// keeps the image from an earlier call, or one the caller set.
        /// </summary>
        public Image Img { get { return img; } set { img = value; } }

        public void exc(String _acc)
        {
            try
            {
                RefreshCodeReq _loginRequest = new RefreshCodeReq();
                _loginRequest.client_id = SysConfig.GetParameterValue("clientid");
                _loginRequest.client_secret = SysConfig.GetParameterValue("client_secret");
                _loginRequest.acc = _acc;
                HttpAction a = new HttpAction("auth");
                RefreshCodeResp _loginResponse = (RefreshCodeResp)a.exc(_loginRequest, typeof(RefreshCodeResp));
                // Codes 0 and 2 both count as success. Code 0 carries only the description; code 2
                // also carries picture data that SysHandler.GenerateImage turns into an Image.
                if (_loginResponse.ack_code == 0)
                {
                    _errorMsg = _loginResponse.ack_desc;
                    _returnCode = _loginResponse.ack_code;
                    _isSuccess = true;
                }
                else if (_loginResponse.ack_code == 2)
                {
                    img = SysHandler.GenerateImage(_loginResponse.verify_pic);
                    // 正常返回
                    _returnCode = _loginResponse.ack_code;
                    _errorMsg = _loginResponse.ack_desc;
                    _isSuccess = true;
                }
                else
                {
                    _errorMsg = _loginResponse.ack_desc;
                    _returnCode = _loginResponse.ack_code;
                    _isSuccess = false;
                }

            }
            catch (Exception ex)
            {
                // The message depends on configuration. An empty serverAdrr setting gives a fixed
                // message; otherwise the exception text is appended to a generic one. returnCode
                // is left unchanged in both cases.
                if (String.IsNullOrEmpty(SysConfig.GetParameterValue("serverAdrr")))
                {
                    _errorMsg = "服务器配制失败";
                }
                else
                {
                    _errorMsg = "服务器异常" + ex.Message;
                }
                _isSuccess = false;
                Log.Error("服务器异常", ex);
            }


        }
    }
}
