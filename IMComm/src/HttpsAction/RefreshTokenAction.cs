/*
 * Refreshes the OAuth access token. exc builds a RefreshTokenRequest from the configured client id
 * and secret plus the given refresh token, and sends it through an HttpAction created for "auth".
 * It casts the reply to an AccountOAuthResponse. On ack_code 0 it has save persist the new tokens,
 * server address, AES key and IV into IMSys.SysConfig, then sets isSuccess. Otherwise it keeps the
 * server's ack_desc as errorMsg. Callers read the result properties after exc returns.
 */
using System;

namespace IMComm.HttpsAction
{
    public class RefreshTokenAction
    {
        private int _returnCode;

        public int returnCode
        {
            get { return _returnCode; }
        }

        private bool _isSuccess;

        public bool isSuccess
        {
            get { return _isSuccess; }
        }
        private string _errorMsg;

        public string errorMsg
        {
            get { return _errorMsg; }
        }

        private AccountOAuthResponse accountResponse;

        public void exc(string _refreshToken)
        {
            try
            {
                RefreshTokenRequest req = new RefreshTokenRequest();

                req.client_id = IMSys.SysConfig.GetParameterValue("clientid");
                req.client_secret = IMSys.SysConfig.GetParameterValue("client_secret");
                req.refresh_token = _refreshToken;

                HttpAction ha = new HttpAction("auth");

                accountResponse = (AccountOAuthResponse)ha.exc(req, typeof(AccountOAuthResponse));

                // Only ack_code 0 counts as success; any other value leaves the stored
                // configuration untouched.
                if (accountResponse.ack_code == 0)
                {
                    _returnCode = accountResponse.ack_code;
                    // save runs before _isSuccess is set, so if it throws (an empty hosts list or
                    // a null parameter, for instance) the catch below reports failure instead.
                    this.save(accountResponse);
                    _isSuccess = true;

                }
                else
                {
                    _errorMsg = accountResponse.ack_desc;
                    _isSuccess = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here with a fixed message, including a null response failing
                // on ack_code. The detail goes only to the log.
                _errorMsg = "服务器异常";
                _isSuccess = false;
                IMLog.Log.Error("获取注册验证码", ex);
            }
        }

        /// <summary>
        /// Each value is set in IMSys.SysConfig, and Save at the end persists them. hosts[0] is
        /// read first, so an empty host list throws before anything is written; only the first host
        /// is kept.
        /// </summary>
        private void save(AccountOAuthResponse accOAuth)
        {
            IMSys.SysConfig.SetParameterValue(SessionConfig.SERVER_IP, accOAuth.parameter.hosts[0].ip);
            IMSys.SysConfig.SetParameterValue(SessionConfig.SERVER_PORT, accOAuth.parameter.hosts[0].port.ToString());

            IMSys.SysConfig.SetParameterValue(SessionConfig.ACCESS_TOKEN, accOAuth.access_token);
            IMSys.SysConfig.SetParameterValue(SessionConfig.ACCOUNT, accOAuth.parameter.uid.ToString());
            
            IMSys.SysConfig.SetParameterValue(SessionConfig.AES_IV, accOAuth.parameter.aesiv);
            IMSys.SysConfig.SetParameterValue(SessionConfig.AES_KEY, accOAuth.parameter.aeskey);

            IMSys.SysConfig.SetParameterValue(SessionConfig.MACHINE_CODE, MachineEnvironment.getMachineCode());
            IMSys.SysConfig.SetParameterValue(SessionConfig.REFRESH_TOKEN, accOAuth.refresh_token);
            IMSys.SysConfig.SetParameterValue(SessionConfig.TOKEN_EXPIRESIN, accOAuth.expires_in.ToString());

            // 获取token的时间戳 (DateTime.Now.Ticks, the unit IMSession compares in)
            IMSys.SysConfig.SetParameterValue(SessionConfig.TOKEN_TIMESTAMP, DateTime.Now.Ticks.ToString());
            IMSys.SysConfig.SetParameterValue(SessionConfig.USER_ID, accOAuth.parameter.uid.ToString());
            IMSys.SysConfig.Save();
        }
    }
}
