/*
 * Holds a translation request's source text and its source and target languages.
 */
using System.Linq;
using Newtonsoft.Json;

namespace IMComm.LanguageAction
{
    /// <summary>
    /// 语言请求
    /// </summary>
    public class LanguageReq {
        private string _src_text;
        private string _to;
        private string _from;


	
        public string src_text {
            get { return _src_text; }
            set { _src_text = value; }
        }

        public string to {
            get { return _to; }
            set { _to = value; }
        }

        public string from {
            get { return _from; }
            set { _from = value; }
        }

        /// <summary>
        /// Builds a query-string form in the fixed order from, to, src_text with values joined
        /// as-is, e.g. from=en&amp;to=zh&amp;src_text=hi; a null field gives an empty value.
        /// </summary>
        public override string ToString() {
            return "from=" + _from + "&to=" + _to + "&src_text=" + _src_text;
        }


    }
}
