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
            uploadUrl = accountResponse.upgradeurl;
            // Versions are compared as plain strings, so a multi-digit part sorts before a shorter
            // one. For example, "1.10" sorts below "1.9".
            if (accountResponse.minver.CompareTo(SysHandler.sysVersion) > 0)//如果服务器版本大于当前客户端版本
            {
                // A forced upgrade returns immediately, so IsNewVersion is never evaluated in that
                // case.
                isLastVertion = true;//强制升级
                return;
            }
            else if (accountResponse.minver.CompareTo(SysHandler.sysVersion) <= 0)
            {
                isLastVertion = false;
            }
            if (accountResponse.lastver.CompareTo(SysHandler.sysVersion) > 0)
            {
                isNewVersion = true;//提示升级
            }
        }
    }
}
