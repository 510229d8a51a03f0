/*
 * Asks the server whether this client must or may upgrade. exc posts the configured client id and
 * secret to the "auth" method through HttpAction. Only when ack_code is 0 does it record success
 * and pass the response to versionjudge. versionjudge compares the server's minimum and latest
 * versions with SysHandler.sysVersion and sets the flags and upgrade URL that callers read through
 * the properties. Failures are logged rather than thrown, so callers must check isSuccess.
 */
using IMSys;
using System;

namespace IMComm.HttpsAction
{
    /// <summary>
    /// 升级版本检测
    /// </summary>
    public class UpLoadVersion
    {
        public int returnCode { get { return _returnCode; } }
        private int _returnCode;
        public bool isSuccess { get { return _isSuccess; } }
        private bool _isSuccess;
        public string errorMsg { get { return _errorMsg; } }
        private string _errorMsg;
        //是否提示升级
        private bool isNewVersion;
        //是否强制升级
        private bool isLastVertion;
        //安装地址
        private string uploadUrl;
        public bool IsNewVersion { get { return isNewVersion; } set { isNewVersion = value; } }
        public bool IsLastVertion { get { return isLastVertion; } set { isLastVertion = value; } }
        public string UploadUrl { get { return uploadUrl; } set { uploadUrl = value; } }
        private UploadAppResponse accountResponse;
        // 数据请求
        public void exc()
        {
            try
            {
                var accountReq = new UploadAppRequst();
                accountReq.client_id = SysConfig.GetParameterValue("clientid");
                accountReq.client_secret = SysConfig.GetParameterValue("client_secret");
                var request = new HttpAction("auth");
                accountResponse = (UploadAppResponse)request.exc(accountReq, typeof(UploadAppResponse));
                // A non-zero ack_code leaves isSuccess false and the version flags untouched.
                if (accountResponse.ack_code == 0)
                {
                    _errorMsg = accountResponse.ack_desc;
                    _returnCode = accountResponse.ack_code;
                    _isSuccess = true;
                    versionjudge(accountResponse);
                }
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("检测版本异常", ex);

            }
        }
        /// <summary>
        /// 判断客户端版本
        /// </summary>
        /// <param name="accountResponse"></param>
        private void versionjudge(UploadAppResponse accountResponse)
        {
            // The upgrade URL is stored before any comparison, so it is set in both the forced and
            // the optional case.
            uploadUrl = accountResponse.upgradeurl;
            // Versions are compared part by part, numerically where both parts are numbers.
            // For example, "1.10" sorts above "1.9".
            if (CompareVersion(accountResponse.minver, SysHandler.sysVersion) > 0)//如果服务器版本大于当前客户端版本
            {
                // A forced upgrade returns immediately, so IsNewVersion is never evaluated in that
                // case.
                isLastVertion = true;//强制升级
                return;
            }
            else if (CompareVersion(accountResponse.minver, SysHandler.sysVersion) <= 0)
            {
                // This is reached when the client is at or above the minimum version, so no forced
                // upgrade applies.
                isLastVertion = false;
            }
            if (CompareVersion(accountResponse.lastver, SysHandler.sysVersion) > 0)
            {
                isNewVersion = true;//提示升级
            }
        }

        private static int CompareVersion(string a, string b)
        {
            if (a == null || b == null) return a.CompareTo(b);
            // Missing trailing parts count as "0", so "1.2" equals "1.2.0". For "2.1" against
            // "2.1.3", the third step compares 0 with 3 and returns a negative result.
            string[] pa = a.Split('.'), pb = b.Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                string sa = i < pa.Length ? pa[i] : "0", sb = i < pb.Length ? pb[i] : "0";
                int na, nb;
                // If either part is not a number, the two parts are compared as strings instead.
                int c = int.TryParse(sa, out na) && int.TryParse(sb, out nb) ? na.CompareTo(nb) : sa.CompareTo(sb);
                if (c != 0) return c;
            }
            // Zero means every part matched.
            return 0;
        }
    }
}
