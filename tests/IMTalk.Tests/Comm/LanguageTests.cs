/*
 * Checks how LanguageChange and LanguageChange2 pick a text's language: the script of its first
 * recognized character decides, and the second argument is returned when none is recognized.
 */
using IMComm.LanguageAction;
using Xunit;

namespace IMTalk.Tests.Comm
{
    public class LanguageTests
    {
        [Fact]
        public void The_language_of_a_text_is_that_of_its_first_known_script()
        {
            // Latin is skipped here and Tibetan precedes the Chinese character.
            Assert.Equal(LangeuageEnum.Tibetan, LanguageChange.getLanguageFromText("ok བོད་ཡིག 中", LangeuageEnum.Chinese));
            Assert.Equal(LangeuageEnum.Mongolian, LanguageChange.getLanguageFromText("ᠮᠣᠩᠭᠣᠯ", LangeuageEnum.Chinese));
            Assert.Equal(LangeuageEnum.Uyghur, LanguageChange.getLanguageFromText("ئۇيغۇرچە", LangeuageEnum.Chinese));
            // Both this and the Uyghur line are Arabic script; only the default differs, and the
            // Kazakh default yields Kazakh.
            Assert.Equal(LangeuageEnum.Kazakh, LanguageChange.getLanguageFromText("قازاقشا", LangeuageEnum.Kazakh));
            Assert.Equal(LangeuageEnum.Korean, LanguageChange.getLanguageFromText("한국어", LangeuageEnum.Chinese));
            Assert.Equal(LangeuageEnum.Chinese, LanguageChange.getLanguageFromText("abc 中文", LangeuageEnum.Yi));
            // Digits and Latin letters alone fall back to the default.
            Assert.Equal(LangeuageEnum.Yi, LanguageChange.getLanguageFromText("123 abc", LangeuageEnum.Yi));

            Assert.Equal(LangeuageEnum2._Viet, LanguageChange2.getLanguageFromText("Tiếng Việt", LangeuageEnum2._Zn));
            Assert.Equal(LangeuageEnum2._Arab, LanguageChange2.getLanguageFromText("12 سلام", LangeuageEnum2._Zn));
            Assert.Equal(LangeuageEnum2._En, LanguageChange2.getLanguageFromText("hello", LangeuageEnum2._Zn));
            Assert.Equal(LangeuageEnum2._Zn, LanguageChange2.getLanguageFromText("123", LangeuageEnum2._Zn));
        }
    }
}
