/*
 * Decides which language a text is in, maps between short language codes, enum values and service
 * codes, and chooses whether and how a message should be translated for a user. getLagTreation
 * ties these together: it detects the message's language, reads the user's language from their
 * code, and hands a LanguageReq to LanguageFactory only when one side is Chinese.
 */
using System;
using System.Linq;

namespace IMComm.LanguageAction
{
    public class LanguageChange
    {
      /// <summary>
      /// Returns the language of the first character that falls in a known Unicode block, so "abc中"
      /// is Chinese because Latin letters match no range. Text with no match returns
      /// defaultLanguage, but null returns Chinese whatever the default.
      /// </summary>
      public static LangeuageEnum getLanguageFromText(string text, LangeuageEnum defaultLanguage)
        {
            if (text == null)
            {
                return LangeuageEnum.Chinese;
            }
            char[] chars = text.ToCharArray();
            int i=0;
          
            while (i < chars.Length)
            {
                int c = chars[i++] & 0xffff;
                if (c >= 0x1800 && c <= 0x188F)
                {
                    return LangeuageEnum.Mongolian;
                }
                else if (c >= 0x600 && c <= 0x6F9)
                {
                    // Arabic-script text gives Kazakh only when the default is Kazakh and Uyghur
                    // otherwise; with a Chinese default it yields Uyghur.
                    return  LangeuageEnum.Uyghur == defaultLanguage ? LangeuageEnum.Uyghur : LangeuageEnum.Kazakh == defaultLanguage ? LangeuageEnum.Kazakh: LangeuageEnum.Uyghur ;
                }
                else if (c >= 0x0F00 && c <= 0x0FB9)
                {
                    return LangeuageEnum.Tibetan;
                }
                else if (c >= 0xA000 && c < 0xA4CF)
                {
                    return LangeuageEnum.Yi;
                }
                else if (c >= 0x1100 && c <= 0x11FE || c >= 0x3131 && c <= 0x318F || c >= 0xAC00 && c <= 0xD7AF)
                {
                    return LangeuageEnum.Korean;
                }
                else if (c >= 0x4e00 && c <= 0x9fbf || c >= 0xFE10 && c <= 0xFE1F
                        || c >= 0x2F00 && c <= 0x2FDF)
                {
                    return LangeuageEnum.Chinese;
                }
            }
            return defaultLanguage;
        }

        /// <summary>
        /// Unknown codes and null fall through to Chinese, as do "hw" and "zhw".
        /// </summary>
        public static LangeuageEnum LanguageJudge(string langtype)
        {
            switch (langtype)
            {

                case "hw":
                    return LangeuageEnum.Chinese;
                case "mgw":
                    return LangeuageEnum.Mongolian;
                case "zw":
                    return LangeuageEnum.Tibetan;
                case "www":
                    return LangeuageEnum.Uyghur;
                case "hsw":
                    return LangeuageEnum.Kazakh;
                case "cxw":
                    return LangeuageEnum.Korean;
                case "lw" :
                    return LangeuageEnum.Yi;
                case "zhw":
                    return LangeuageEnum.Chinese;

            }
            return LangeuageEnum.Chinese;
        }

        /// <summary>
        /// Produces the two-letter code sent as from and to; any value outside the seven listed
        /// returns "hw".
        /// </summary>
        public  static string LanguageContext(LangeuageEnum langtype)
        {
            switch (langtype)
            {
                case  LangeuageEnum.Chinese:

                    return "zh";
                case LangeuageEnum.Mongolian:
                    return "mo";
                case LangeuageEnum.Tibetan:
                    return "ti";
                case LangeuageEnum.Uyghur:
                    return "uy";
                case LangeuageEnum.Kazakh:
                    return "ka";
                case LangeuageEnum.Korean:
                    return "ko";
                case LangeuageEnum.Yi:
                    return "yi";
                default:
                    return "hw";
            }

        }
        /// <summary>
        /// Only "hw", "www" and "cxw" have an entry; every other code gives "".
        /// </summary>
        public static string LanguageContent(string langtype)
        {
            switch (langtype)
            {
                  case "hw":
                      return "tts.cloud.wangjing";
                case "www":
                    return "tts.cloud.uyghur";
                case "cxw":
                    return "tts.cloud.yumi";
            }
            return "";
        }
        /// <summary>
        /// Returns false for Tibetan and Yi, so getLagTreation skips a message when its language
        /// and the user's are both the same one of these.
        /// </summary>
        public static  bool LanguageIsTration(LangeuageEnum langtype)
        {
            if (langtype == LangeuageEnum.Kazakh || langtype == LangeuageEnum.Korean || LangeuageEnum.Chinese == langtype || langtype == LangeuageEnum.Uyghur || langtype == LangeuageEnum.Mongolian) {
               return true;
               }
           
            return false;
        }
        public static string getLagTreation(string msgcontent, string userContent)
        {

            LangeuageEnum Contentlangtype =getLanguageFromText(msgcontent,LangeuageEnum.Chinese);
            LangeuageEnum userContentType = LanguageJudge(userContent);
            // Returns "" (no translation) when both sides are Chinese, when both are the same
            // language outside LanguageIsTration's set, or when they differ and neither is
            // Chinese. Same-language pairs inside the set reach the last branch, so Uyghur text
            // for a "www" user is sent from uy to zh.
            if (Contentlangtype == userContentType && userContentType == LangeuageEnum.Chinese )
            {
                return "";
            }
            else if (Contentlangtype == userContentType && userContentType != LangeuageEnum.Chinese && !LanguageIsTration(userContentType))
            {
                return "";
            }
            else if (Contentlangtype != userContentType && Contentlangtype !=LangeuageEnum.Chinese && userContentType!=LangeuageEnum.Chinese) {
                return "";
            }
            else {
                LanguageFactory factoty = new LanguageFactory();
                LanguageReq req = new LanguageReq();
                req.from = LanguageContext(Contentlangtype);
                req.to = LanguageContext(userContentType);
                req.src_text = msgcontent;
                String _msgcontent = "";
                // Chinese text goes to the user's language through the factory entry for the
                // user's language; "你好" for a "www" user goes from zh to uy. Any other text goes
                // to zh through the factory entry for its own language.
                if (Contentlangtype == LangeuageEnum.Chinese)
                {
                    _msgcontent = factoty.GetLanguageFactory(userContentType, req);
                }
                else {
                    req.to = "zh";
                    _msgcontent = factoty.GetLanguageFactory(Contentlangtype, req);
                }
                return _msgcontent;
            }
        }
    }
}
