/*
 * Carries a translation result: the target text together with the echoed source text and language
 * pair, plus an error code and message. Every member is a plain get/set property over its own
 * private field, with no checks or conversions.
 */
using System.Linq;


namespace IMComm.LanguageAction
{
    /// <summary>
    /// 语言翻译返回结果
    /// </summary>
    public class LanguageResp
    {
        private string _to;
        private string _from;
        private string _tgt_text;
        /// <summary>
        /// The error code is held as a string rather than a number, so checks against it must
        /// compare string values.
        /// </summary>
        private string _error_code;
        private string _error_msg;
        private string _src_text;


	
        public string to {
             get { return _to; }
             set { _to = value; }
        }

        public string from {
             get { return _from; }
             set { _from = value; }
        }

        public string tgt_text {
             get { return _tgt_text; }
             set { _tgt_text = value; }
        }

        public string error_code {
             get { return _error_code; }
             set { _error_code = value; }
        }

        public string error_msg {
             get { return _error_msg; }
             set { _error_msg = value; }
        }

        public string src_text {
             get { return _src_text; }
             set { _src_text = value; }
        }


    }
}
