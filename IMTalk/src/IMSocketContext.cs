/*
 * Holds process-wide static session state: the current user plus public string and flag fields
 * that any caller can read or overwrite directly, with no locking.
 */
using System.Net.Sockets;

using IMComm.client;

using Newtonsoft.Json.Linq;

using IMSys;
using IMTalk.Context;
using System.Windows.Forms;
using IMTalk.Dlg;

namespace IMTalk
{
    /// <summary>
    /// 是通信发信的带状态的会话上下文
    /// 针对ＴＣＰ
    /// </summary>
    public class IMSocketContext
    {

        public static string ai;
        public static bool isimg = false;

        public static string firendsVer;
        public static string blackListVer;
        public static string groupsVer;

        private static ContextUser _GetCurrentUser = null;
        /// <summary>
        /// Starts null until a caller assigns it, so readers must handle null.
        /// </summary>
        public static ContextUser GetCurrentUser
        {
            get { return _GetCurrentUser; }
            set { _GetCurrentUser = value; }
        }
    }
}
