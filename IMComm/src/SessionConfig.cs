/*
 * Names the configuration keys for session data and stores the last signed-in user through
 * SysConfig. The methods here read and write only the last-user id and account. The key fields are
 * static but not readonly, so any code can change a key name at run time.
 */
using IMSys;
using System;


namespace IMComm
{
    public class SessionConfig
    {

        public static String ACCOUNT = "im.Account.";

        public static String SERVER_IP = "serverIp";

        public static String SERVER_PORT = "serverPort";

        public static String USER_ID = "userID";

        public static String ACCESS_TOKEN = "accessToken";

        public static String REFRESH_TOKEN = "refreshToken";

        public static String TOKEN_TIMESTAMP = "tokenTimestamp";

        public static String TOKEN_EXPIRESIN = "expiresIn";

        public static String MACHINE_CODE = "machineCode";

        public static String AES_KEY = "aesKey";

        public static String AES_IV = "aesIV";

        /// <summary>
        /// These three private keys are reachable only through the methods below.
        /// </summary>
        private static String DEFAULTUSER = "defaultuser";

        private static String LAST_USERID = "lastUser";

        private static String LAST_ACCOUNT = "lastAccount";

        /// <summary>
        /// 上一次登录的用户ID
        /// </summary>
        /// <returns></returns>
        public static long getLastUserID()
        {
            // Reads the "lastUser" key that setLastUser writes. long.Parse throws if the stored
            // value is missing or not numeric.
            return long.Parse(SysConfig.GetParameterValue(LAST_USERID));
        }

        /// <summary>
        /// 上一次登录的用户账号
        /// </summary>
        /// <returns></returns>
        public static String getLastUserAccount()
        {
            return SysConfig.GetParameterValue(LAST_ACCOUNT);
        }

        /// <summary>
        /// 记录最后操作的用户信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="account"></param>
        public static void setLastUser(long userID, String account)
        {
            // Both values are set before Save, so they are written out together. The id is stored
            // as text, for example 42 as "42", and getLastUserID parses it back.
            SysConfig.SetParameterValue(LAST_USERID, userID.ToString());
            SysConfig.SetParameterValue(LAST_ACCOUNT, account);
            SysConfig.Save();
        }
    }
}
