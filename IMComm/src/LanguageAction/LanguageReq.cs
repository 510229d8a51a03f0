/*
 * Builds the JSON body for a translation request. ToString reads client_id and client_secret from
 * SysConfig at call time and adds src_text, replacing any null with an empty string.
 */
using IMSys;
using Newtonsoft.Json;
using System;

namespace IMComm.LanguageAction
{
    public class LanguageReq
    {

        private string _src_text = "";
        public String src_text { get { return _src_text; } set { _src_text = value; } }
        public override string ToString()
        {
            return JsonConvert.SerializeObject(new
            {
                client_id = SysConfig.GetParameterValue("clientid") ?? "",
                client_secret = SysConfig.GetParameterValue("client_secret") ?? "",
                src_text = this.src_text ?? ""
            });
        }
    }
}
