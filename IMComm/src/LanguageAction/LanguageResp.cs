/*
 * Holds the translated text parsed from a translation reply.
 */
using System;

namespace IMComm.LanguageAction
{
    public class LanguageResp
    {
        private string _tgt_text;
        public String tgt_text { get { return _tgt_text; } set { _tgt_text = value; } }
    }
}
