/*
 * Keeps one process-wide BizDB; init swaps in a new one, while references fetched earlier keep the
 * old instance.
 */
using IMTalkDB;

namespace MIVATIX.DBComm
{
    public class IMTalkDBDAO
    {
        private static BizDB bizDb = new BizDB();

        public static BizDB BizDb
        {
            get { return bizDb; }
        }


        public static void init() {
            bizDb = new BizDB();
        }
    }
}
