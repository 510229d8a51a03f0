/*
 * Plain data holder for a version-check reply, with no validation in any property. An instance
 * that was never filled still reports ack_code 0, which the field notes below define as success,
 * and its strings stay null.
 */
using System;

namespace IMComm.HttpsAction
{
    public class UploadAppResponse
    {
        private int _ack_code;
        private string _ack_desc;
        private string _minver;
        private string _lastver;
        private string _upgradeurl;
        /*
        ack_code	    返回码	0表示成功，其它表明失败
        ack_desc	    返回码描述	说明返回结果的详细信息
        minver	        系统支持的最低版本
        lastver	        系统支持的最高版本
        upgradeurl	    升级地址
        */
        public int ack_code { get { return _ack_code; } set { _ack_code = value; } }
        public String ack_desc { get { return _ack_desc; } set { _ack_desc = value; } }
        public string minver {get { return _minver; } set { _minver = value; } }
        public string lastver {get { return _lastver; } set { _lastver = value; } }
        public string upgradeurl {get { return _upgradeurl; } set { _upgradeurl = value; } }
    }
}
