/*
 * Turns a recognizer's JSON text into an hciResult, and names a language by scanning text for the
 * first character that falls in one of several fixed Unicode script ranges. Both methods are
 * static and share no state, so they can be called in any order. The recorder state enum only
 * gives names to event codes.
 */
using IMTalk.Json;
using System;

namespace IMTalk.HCIHandler
{
    public class hciHander
    {
        public static string freeTalk = "asr.cloud.freetalk";
        public static string uyghur = "asr.cloud.freetalk.uyghur";

        /// <summary>录音机状态变化事件的值。</summary>
        public enum STATE_CHANGE
        {
            /// <summary>
            /// The codes are not contiguous (0, then 5 to 8), so casting any other integer gives an
            /// enum value with no name.
            /// </summary>
            HCI_RECORDER_EVENT_RECORDER_BEGIN = 0,
            HCI_RECORDER_EVENT_RECOGNIZING = 5,
            HCI_RECORDER_EVENT_RECOGNIZE_END = 6,
            HCI_RECORDER_ERROR_NO_VALID_SOUND = 7,
            HCI_RECORDER_EVENT_RECORDER_END = 8
        }


        /**
         * json格式字符串转为Result对象
         * 
         * @param jsonContext
         * 
         * @return
         */
        public static hciResult GetJosn(String jsonContext) 
        {
            JsonParser parser = new JsonParser(jsonContext);
            // If Parse returns an object that is not an hciResult, this cast throws
            // InvalidCastException instead of returning null.
            hciResult result = (hciResult)parser.Parse(typeof(hciResult));
            return result;
        }

        /**
	 * 各个语言的语言范围为：
	 * <p>
	 * 蒙文：U+1800-U+188F；
	 * <p>
	 * 维语：U+0600-U+06F9；
	 * <p>
	 * 藏文：U+0F00-U+0FB9；
	 * <p>
	 * 彝文：U+A000-U+A4CE；
	 * <p>
	 * 朝鲜语： U+1100-U+11FE；U+3131-U+318F；U+AC00-U+D7AF；
	 * <p>
	 * 汉文：U+4E00-U+9FBF；U+FE10-U+FE1F；U+2F00-U+2FDF；
	 * @param text
	 * @return
	 */
        public static String getLanguageFromText(String text, String defaultLanguage)
        {
            // Null text always gives "chinese", whatever defaultLanguage is. An empty string skips
            // the loop and returns defaultLanguage.
            if (text == null)
                return "chinese";
            char[] c = text.ToCharArray();
            // The first character in any listed range decides the result. For "hi 中", the
            // characters 'h', 'i' and ' ' match nothing, and '中' (U+4E2D) lies in 0x4E00-0x9FBF,
            // so the result is "chinese".
            for (int i = 0; i < c.Length; i++)
            {
                // A char is a UTF-16 code unit, so characters outside the BMP arrive as surrogates
                // (0xD800 and up). These sit above every range checked here.
                int h = c[i] & 0xffff;
                if ((h >= 0x1800 && h <= 0x188f))
                {
                    return "mongolian";
                }
                else if ((h >= 0x0600 && h <= 0x06f9))
                {
                    // For strings, == compares values. Arabic-script text gives "kazakh" only when
                    // the default is "kazakh"; in every other case it gives "uyghur".
                    if ("uyghur" == defaultLanguage) {
                        return "uyghur";
                    } else if ("kazakh" == defaultLanguage) {
                        return "kazakh";
                    } else {
                        return "uyghur";
                    }
                }
                else if ((h >= 0x0f00 && h <= 0x0fb9))
                {
                    return "tibetan";
                }
                else if ((h >= 0xa000 && h < 0xa4cf))
                {
                    return "yi";
                }
                else if ((h >= 0x1100 && h <= 0x11fe) || (h >= 0x3131 && h <= 0x318f) || (h >= 0xac00 && h <= 0xd7af))
                {
                    return "korean";
                }

                else if ((h >= 0x4e00 && h <= 0x9fbf) || (h >= 0xfe10 && h <= 0xfe1f) || (h >= 0x2f00 && h <= 0x2fdf))
                {
                    return "chinese";
                }
            }
            // When no character matches, such as Latin-only text, the caller's default is returned
            // unchanged, even if it is null.
            return defaultLanguage;
        }
    }
}
