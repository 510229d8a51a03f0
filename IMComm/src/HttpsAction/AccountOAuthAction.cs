/*
 * Logs a user in against the "auth" HTTP endpoint, using client credentials from SysConfig, and
 * reports the result through the read-only returnCode, isSuccess and errorMsg properties plus a
 * settable Img. exc sends an AccountOAuthRequst through HttpAction and branches on ack_code. A
 * code of 0 saves the session settings through save, 2 turns verify_pic into an image for the
 * caller, and any other code only records the code and its description. Callers read the
 * properties after exc returns, and each call overwrites them.
 */
using Newtonsoft.Json;
using System;
using System.Data.SQLite;
using System.Drawing;
using IMComm;
using IMSys;
using IMTalkDB;
using IMLog;

namespace IMComm.HttpsAction
{
    public class AccountOAuthAction
    {
        private int _returnCode;
        private bool _isSuccess = false;
        private string _errorMsg = null;
        //存储相关验证码图片
        private Image img;
        /// <summary>
        /// Holds the last response received; it stays set after exc returns, but no property
        /// exposes it.
        /// </summary>
        private AccountOAuthResponse accountResponse;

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

        public Image Img
        {
            get { return img; }
            set { img = value; }
        }
        /// <summary>
        /// Runs one login attempt synchronously and never throws. Every exception is caught and
        /// turned into errorMsg, including the one raised when the response is null.
        /// </summary>
        public void exc(string uid, string pwd,string verifycode)
        {
            try
            {
                AccountOAuthRequst oauthRequest = new AccountOAuthRequst();
                oauthRequest.client_id = SysConfig.GetParameterValue("clientid");
                oauthRequest.client_secret = SysConfig.GetParameterValue("client_secret");
                oauthRequest.username = uid;
                oauthRequest.password = pwd;
                oauthRequest.verifycode = verifycode;
                HttpAction http = new HttpAction("auth");
                accountResponse = (AccountOAuthResponse)http.exc(oauthRequest, typeof(AccountOAuthResponse));
                //认证成功标志
                if (accountResponse.ack_code == 0)
                {
                    _errorMsg = accountResponse.ack_desc;
                    _returnCode = accountResponse.ack_code;
                    // The flag is set before save runs. If save throws, the catch below resets it
                    // to false and replaces errorMsg, while returnCode stays 0.
                    _isSuccess = true;
                    //存储相关配置
                    save(accountResponse);
                }
                else if (accountResponse.ack_code == 2)//需要输入验证码
                {
                    // Img is replaced only in this branch, so after any other outcome it still
                    // holds the picture from an earlier attempt.
                    img = SysHandler.GenerateImage(accountResponse.verify_pic);
                    _returnCode = accountResponse.ack_code;
                    _errorMsg = accountResponse.ack_desc;
                    _isSuccess = false;
                }
                else
                {
                    _errorMsg = accountResponse.ack_desc;
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = false;
                }
            }
            catch (Exception ex)
            {
                // The message separates a missing serverAdrr setting from any other failure.
                // returnCode is not touched here and keeps its previous value.
                if (string.IsNullOrEmpty(SysConfig.GetParameterValue("serverAdrr")))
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
        /// <summary>
        /// Copies the session data into SysConfig and calls Save once after every value is set;
        /// FenvovioIMClientBase later reads SERVER_IP and SERVER_PORT from these settings. Only the
        /// first entry of parameter.hosts is used, and an empty or null hosts list throws back into
        /// exc's catch.
        /// </summary>
        private void save(AccountOAuthResponse accOAuth)
        {
            //IP
            SysConfig.SetParameterValue(SessionConfig.SERVER_IP, accOAuth.parameter.hosts[0].ip);
            //Port
            SysConfig.SetParameterValue(SessionConfig.SERVER_PORT, accOAuth.parameter.hosts[0].port.ToString());
            //新产生一个token
            SysConfig.SetParameterValue(SessionConfig.ACCESS_TOKEN, accOAuth.access_token);
            //账户
            SysConfig.SetParameterValue(SessionConfig.ACCOUNT, accOAuth.parameter.uid.ToString());
            //AESIV
            SysConfig.SetParameterValue(SessionConfig.AES_IV, accOAuth.parameter.aesiv);
            //AESKEY
            SysConfig.SetParameterValue(SessionConfig.AES_KEY, accOAuth.parameter.aeskey);
            //机器码
            SysConfig.SetParameterValue(SessionConfig.MACHINE_CODE, MachineEnvironment.getMachineCode());
            //刷新token
            SysConfig.SetParameterValue(SessionConfig.REFRESH_TOKEN, accOAuth.refresh_token);
            //超时时间
            SysConfig.SetParameterValue(SessionConfig.TOKEN_EXPIRESIN, accOAuth.expires_in.ToString());
            //时间戳 (DateTime.Now.Ticks, the unit IMSession compares in)
            SysConfig.SetParameterValue(SessionConfig.TOKEN_TIMESTAMP, DateTime.Now.Ticks.ToString());
            SysConfig.SetParameterValue(SessionConfig.USER_ID, accOAuth.parameter.uid.ToString());
            SysConfig.Save();
        }
    }
}
