/*
 * Static translation endpoints, one per language, all on the same host and path and differing only
 * by port. The fields are plain static, not const or readonly, so any code can point them
 * elsewhere at runtime.
 */
namespace IMComm.LanguageAction
{
    public class LangeuageURL
    {
         public static string TibetanURL = "http://203.0.113.10:8383/NiuTransServer/translation";
        public static string UyghurURL = "http://203.0.113.10:8088/NiuTransServer/translation";
        public static string KazakhURL = "http://203.0.113.10:8585/NiuTransServer/translation";

        public static  string KoreanURL = "http://203.0.113.10:8484/NiuTransServer/translation";
        public static  string MongolianURL = "http://203.0.113.10:8888/NiuTransServer/translation";
        public static  string YiRUL = "http://203.0.113.10:8787/NiuTransServer/translation";
    }
}
