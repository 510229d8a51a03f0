/*
 * Groups dotted key strings that name operation modes: grammar, free talk, dialog and a local
 * grammar mode, each held in a public static field.
 */
namespace IMTalk.HCIHandler
{
    public class ASROperationList
    {
        public static string GRAMMAR = "asr.cloud.grammar";
        public static string FREETALK = "asr.cloud.freetalk";
        /// <summary>
        /// Each free-talk variant from here down to TAIWAN appends one domain segment to the
        /// FREETALK value.
        /// </summary>
        public static string MUSIC = "asr.cloud.freetalk.music";
        public static string POI = "asr.cloud.freetalk.poi";
        public static string ENGLISH = "asr.cloud.freetalk.english";
        public static string UYGHUR = "asr.cloud.freetalk.uyghur";
        public static string TAIWAN = "asr.cloud.freetalk.taiwan";
        public static string DIALOG = "asr.cloud.dialog";
        public static string V4 = " asr.local.grammar.v4";
    }
}
