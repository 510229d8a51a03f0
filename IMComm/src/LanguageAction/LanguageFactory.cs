/*
 * Translates text into one of six languages by posting a request and returning only the translated
 * text. GetLanguageFactory passes the LangeuageURL member that matches the chosen LangeuageEnum,
 * converted to text, as the URL. It sends the JSON form of lggReq (credentials plus source text)
 * through LanguageHelper, parses the reply as LanguageResp and cleans up tgt_text. All six cases
 * run the same steps and differ only in the URL member. Exceptions from the request or the parsing
 * are logged and returned as a message string, not thrown.
 */
using System;
using IMTalk.Json;

namespace IMComm.LanguageAction
{
    public class LanguageFactory
    {
        public string GetLanguageFactory(LangeuageEnum lagEnum, LanguageReq lggReq)
        {
            String res=null;
            try
            {
                LanguageHelper languageHelper = new LanguageHelper();
                switch (lagEnum)
                {
                    case LangeuageEnum.Kazakh:
                        // LangeuageURL.KazakhURL is the address of the Kazakh service.
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.KazakhURL.ToString(), lggReq.ToString());
                        // An empty reply skips parsing, so res stays empty and the return below
                        // turns it into a single space.
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        // Returns one space, not an empty string, when there is no translation.
                        // Every \n is removed but \r is kept, so a tgt_text of "a\r\nb" comes back
                        // as "a\rb".
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    case LangeuageEnum.Korean:
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.KoreanURL.ToString(), lggReq.ToString());
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    case LangeuageEnum.Tibetan:
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.TibetanURL.ToString(), lggReq.ToString());
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    case LangeuageEnum.Uyghur:
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.UyghurURL.ToString(), lggReq.ToString());
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    case LangeuageEnum.Yi:
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.YiRUL.ToString(), lggReq.ToString());
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    case LangeuageEnum.Mongolian:
                        res = languageHelper.OpenReadWithHttps(LangeuageURL.MongolianURL.ToString(), lggReq.ToString());
                        if (!string.IsNullOrEmpty(res))
                        {
                            var response = (LanguageResp)new JsonParser(res).Parse(typeof(LanguageResp));
                            res = response.tgt_text;
                        }
                        return String.IsNullOrEmpty(res)?" ":res.Replace("\n","");
                    // Reached only for values outside the six members, such as a cast integer 0 or
                    // 7; the source text comes back untranslated.
                    default:
                        return lggReq.src_text;
                }
            }
            catch (Exception ex)
            {
                // The error text takes the place of a translation, so any caller that displays the
                // result displays this message.
                IMLog.Log.Error("翻译错误", ex);
                return "翻译错误【" + ex.Message + "】";
            }
        }
    }
}
