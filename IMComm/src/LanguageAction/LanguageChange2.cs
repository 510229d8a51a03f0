using System.Text.RegularExpressions;

namespace IMComm.LanguageAction
{
    /// <summary>
    /// Languages the chat rows lay out differently.
    /// </summary>
    public enum LangeuageEnum2
    {
        _Zn,        //汉语
        _En,        //英语
        _Viet,      //越南语
        _Arab,      //阿拉伯字母
        _Turk,      //土耳其语
        _Romania,   //罗马尼亚语
        _Cambodian  //高棉语
    }

    public class LanguageChange2
    {
        /// <summary>
        /// Like LanguageChange.getLanguageFromText: the first character in a script or letter set
        /// of one language decides. Plain Latin letters give English when nothing else matches;
        /// otherwise defaultLanguage.
        /// </summary>
        public static LangeuageEnum2 getLanguageFromText(string text, LangeuageEnum2 defaultLanguage)
        {
            if (text == null)
            {
                return LangeuageEnum2._Zn;
            }
            bool latin = false;
            foreach (char ch in text)
            {
                int c = ch;
                if (c >= 0x4e00 && c <= 0x9fbf || c >= 0x2F00 && c <= 0x2FDF)
                {
                    return LangeuageEnum2._Zn;
                }
                else if (c >= 0x600 && c <= 0x6FF)
                {
                    return LangeuageEnum2._Arab;
                }
                else if (c >= 0x1780 && c <= 0x17FF)
                {
                    return LangeuageEnum2._Cambodian;
                }
                else if (c >= 0x1EA0 && c <= 0x1EF9 || c == 0x110 || c == 0x111 || c == 0x1A0 || c == 0x1A1 || c == 0x1AF || c == 0x1B0)
                {
                    return LangeuageEnum2._Viet;
                }
                else if (c == 0x11E || c == 0x11F || c == 0x130 || c == 0x131 || c == 0x15E || c == 0x15F)
                {
                    return LangeuageEnum2._Turk;
                }
                else if (c == 0x102 || c == 0x103 || c >= 0x218 && c <= 0x21B || c == 0x162 || c == 0x163)
                {
                    return LangeuageEnum2._Romania;
                }
                else if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z')
                {
                    latin = true;
                }
            }
            return latin ? LangeuageEnum2._En : defaultLanguage;
        }
    }

    public class IsNumeric
    {
        /// <summary>
        /// True for a whole or decimal number such as "12", "-3" or "4.5".
        /// </summary>
        public static bool IsNumber(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[+-]?\d+(\.\d+)?$");
        }
    }
}
