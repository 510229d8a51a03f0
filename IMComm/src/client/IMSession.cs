/*
 * Keeps one user's connection session: server address, OAuth tokens and their timing, AES key and
 * IV, machine code and per-list data versions. The constructor loads all of these from SysConfig,
 * taking only the user ID as an argument. Setters then change values in memory, and commit does
 * nothing, so nothing here writes back to config. isValid checks that every part is present and in
 * range. isExpire and isArriveRefreshTokenTime build on isValid to judge token age from
 * tokenTimestamp. isMustDownloadAllData compares the current machine code with a prior code that
 * callers must set.
 */
using System;
using IMSys;
using IMComm.model;

namespace IMComm.client
{
    public class IMSession
    {
        /// <summary>
        /// Holds the server, user, token and AES values. setSessionBean replaces this object as a
        /// whole, so the AES values parsed by the constructor are replaced along with it.
        /// </summary>
        private SessionBean sessionBean;

        /// <summary>
        /// Read from config, or a fresh random UUID when config has none; it is compared with
        /// priorMachineCode to decide whether a full download is needed.
        /// </summary>
        private string machineCode = null;
        private string priorMachineCode = null;
        /// <summary>
        /// Only stored and returned here; no method in this class reads its contents.
        /// </summary>
        private byte[] verifySerial;
        private long friendVer;
        private long groupVer;
        private long blacklistVer;
        private long remarkVer;
        private long lastOnLineTimestamp;
        //标记是否是有效的
        public bool _isValid = true;

        //获取session
        public IMSession(long userID)
        {
            sessionBean = new SessionBean();
            sessionBean.serverIp = SysConfig.GetParameterValue(SessionConfig.SERVER_IP);
            // Convert.ToInt32 returns 0 for a null config value, which isValid later rejects. It
            // throws FormatException on non-numeric text, so construction fails in that case.
            sessionBean.serverPort = Convert.ToInt32(SysConfig.GetParameterValue(SessionConfig.SERVER_PORT));
            sessionBean.userID = userID;

            sessionBean.accessToken = SysConfig.GetParameterValue(SessionConfig.ACCESS_TOKEN);
            sessionBean.refreshToken = SysConfig.GetParameterValue(SessionConfig.REFRESH_TOKEN);
            // Int64.Parse throws on null or non-numeric text, unlike Convert.ToInt32 above, so a
            // missing timestamp or expiry makes construction fail. The stored timestamp must be in
            // DateTime ticks, because isExpire compares it with DateTime.Now.Ticks.
            sessionBean.tokenTimestamp = Int64.Parse(SysConfig.GetParameterValue(SessionConfig.TOKEN_TIMESTAMP));
            sessionBean.expiresIn = Int64.Parse(SysConfig.GetParameterValue(SessionConfig.TOKEN_EXPIRESIN));

            // The fields are long, but the values are parsed with Convert.ToInt32. A stored
            // version beyond int range throws OverflowException, and a missing key gives 0.
            friendVer = Convert.ToInt32(SysConfig.GetParameterValue("FriendsVersion"));
            groupVer = Convert.ToInt32(SysConfig.GetParameterValue("GroupVersion"));
            blacklistVer = Convert.ToInt32(SysConfig.GetParameterValue("BlackVersion"));
            remarkVer = Convert.ToInt32(SysConfig.GetParameterValue("RemarkVerssion"));

            try
            {
                // lastOnLineTimestamp starts at 0 whatever config holds; only
                // setLastOnLineTimestamp changes it.
                lastOnLineTimestamp = 0;
            }
            catch (Exception e)
            {
                lastOnLineTimestamp = 0;
            }

            string aes_key = SysConfig.GetParameterValue(SessionConfig.AES_KEY);
            // The key must decode from Base64 to 16, 24 or 32 bytes, the AES-128, 192 and 256 key
            // sizes. Bad Base64 or any other length leaves aesKey null, which makes isValid return
            // false instead of throwing here.
            if (aes_key != null)
            {
                try
                {
                    sessionBean.aesKey = Convert.FromBase64String(aes_key);
                    if (sessionBean.aesKey.Length != 16 && sessionBean.aesKey.Length != 24 && sessionBean.aesKey.Length != 32)
                        sessionBean.aesKey = null;
                }
                catch (Exception e)
                {
                    sessionBean.aesKey = null;
                }
            }

            // The IV must be one AES block, 16 bytes.
            string aes_iv = SysConfig.GetParameterValue(SessionConfig.AES_IV);
            if (aes_iv != null)
            {
                try
                {
                    sessionBean.aesIV = Convert.FromBase64String(aes_iv);
                    if (sessionBean.aesIV.Length != 16)
                        sessionBean.aesIV = null;
                }
                catch (Exception e)
                {
                    sessionBean.aesIV = null;
                }
            }

            machineCode = SysConfig.GetParameterValue(SessionConfig.MACHINE_CODE);
            // A missing or empty code is replaced by a new random UUID on each construction, and
            // that UUID is not stored back in config.
            if (String.IsNullOrEmpty(machineCode))
            {
                machineCode = LYUUID.randomUUID();
            }

        }

        public string getServerIp()
        {
            return sessionBean.serverIp;
        }

        public int getServerPort()
        {
            return sessionBean.serverPort;
        }


        public long getUserID()
        {
            return sessionBean.userID;
        }
        public void setUserID(long userid)
        {
            sessionBean.userID = userid;
        }

        public string getAccessToken()
        {
            return sessionBean.accessToken;
        }

        public string getRefreshToken()
        {
            return sessionBean.refreshToken;
        }

        public long getTokenTimestamp()
        {
            return sessionBean.tokenTimestamp;
        }

        public long getExpiresIn()
        {
            return sessionBean.expiresIn;
        }

        public string getMachineCode()
        {
            return machineCode;
        }

        public byte[] getAesIV()
        {
            return sessionBean.aesIV;
        }

        public byte[] getAesKey()
        {
            return sessionBean.aesKey;
        }

        public void setServerIp(string serverIp)
        {
            sessionBean.serverIp = serverIp;
        }

        public long getFriendVer()
        {
            return friendVer;
        }

        public void setFriendVer(long friendVer)
        {
            this.friendVer = friendVer;
        }

        public long getGroupVer()
        {
            return groupVer;
        }

        public void setGroupVer(long groupVer)
        {
            this.groupVer = groupVer;
        }

        public long getBlacklistVer()
        {
            return blacklistVer;
        }

        public void setBlacklistVer(long blacklistVer)
        {
            this.blacklistVer = blacklistVer;
        }

        public long getRemarkVer()
        {
            return remarkVer;
        }

        public void setRemarkVer(long remarkVer)
        {
            this.remarkVer = remarkVer;
        }

        public long getLastOnLineTimestamp()
        {
            return lastOnLineTimestamp;
        }

        public void setLastOnLineTimestamp(long lastOnLineTimestamp)
        {
            this.lastOnLineTimestamp = lastOnLineTimestamp;
        }

        public void setServerPort(int serverPort)
        {
            sessionBean.serverPort = serverPort;
        }

        public void setAccessToken(string accessToken)
        {
            sessionBean.accessToken = accessToken;
        }

        public void setRefreshToken(string refreshToken)
        {
            sessionBean.refreshToken = refreshToken;
        }

        /// <summary>
        /// Takes no argument and stamps the current local time in ticks of 100 ns. setAccessToken
        /// does not restamp the time, so this must be called whenever a new token's age should
        /// restart.
        /// </summary>
        public void setTokenTimestamp()
        {
            sessionBean.tokenTimestamp = DateTime.Now.Ticks;
        }

        public void setExpiresIn(long expiresIn)
        {
            sessionBean.expiresIn = expiresIn;
        }

        public string getPriorMachineCode()
        {
            return priorMachineCode;
        }

        public byte[] getVerifySerial()
        {
            return verifySerial;
        }

        public void setPriorMachineCode(string priorMachineCode)
        {
            this.priorMachineCode = priorMachineCode;
        }

        public void setVerifySerial(byte[] verifySerial)
        {
            this.verifySerial = verifySerial;
        }

        public bool isMustDownloadAllData() {
            // True when either code is null or the two differ; for example, leaving
            // priorMachineCode unset gives true. string.Equals is ordinal, so codes that differ
            // only in letter case count as different.
            return priorMachineCode == null || machineCode == null || !priorMachineCode.Equals(machineCode);
        }

        //设置aes参数
        public bool setAesData(String key, String iv) {
            byte[] aeskey = null;
            try
            {
                // Convert.FromBase64String throws on null or malformed input, and the catch turns
                // that into a false return.
                aeskey = Convert.FromBase64String(key);
                if (aeskey.Length != 16 && aeskey.Length != 24 && aeskey.Length != 32)
                    return false;
            }
            catch (Exception e)
            {
                return false;
            }

            byte[] aesiv = null;
            try
            {
                aesiv = Convert.FromBase64String(iv);
                if (aesiv.Length != 16)
                    return false;
            }
            catch (Exception e)
            {
                return false;
            }

            // Both values are checked before either is stored, so a false return leaves the
            // previous key and IV untouched.
            sessionBean.aesIV = aesiv;
            sessionBean.aesKey = aeskey;

            return true;
        }

        /// <summary>
        /// Empty: calling it saves nothing, so session changes exist only in this object.
        /// </summary>
        public void commit()
        {
        }

        //使session无效
        public void invalid()
        {
            // No method here sets the flag back to true; only a direct write to the public
            // _isValid field can.
            _isValid = false;
        }

        //校验session参数是否完整有效
        public bool isValid()
        {
            // Accepted ranges are a port from 1 to 65500, a user ID of at least 1, a non-blank
            // server IP and both tokens, a timestamp of at least 1, expiresIn of at least 600, and
            // both AES values present. For example, expiresIn 599 fails, and so does a token made
            // only of spaces.
            if (!_isValid
                    || sessionBean.serverIp == null || sessionBean.serverIp.Trim().Length == 0
                    || sessionBean.serverPort < 1 || sessionBean.serverPort > 65500
                    || sessionBean.userID < 1
                    || sessionBean.accessToken == null || sessionBean.accessToken.Trim().Length == 0
                    || sessionBean.refreshToken == null || sessionBean.refreshToken.Trim().Length == 0
                    || sessionBean.tokenTimestamp < 1
                    || sessionBean.expiresIn < 600
                    || sessionBean.aesIV == null
                    || sessionBean.aesKey == null)
            {
                return false;
            }

            return true;
        }

        //verify expired
        public bool isExpire()
        {
            if (!isValid())
            {
                return true;
            }
            // The elapsed time and the limit are both in ticks of 100 ns; expiresIn is in seconds.
            long ms = sessionBean.expiresIn * TimeSpan.TicksPerSecond;
            // With expiresIn 7200, the limit is 7200 × 10,000,000 = 72,000,000,000 ticks, or two
            // hours. Math.Abs also treats a timestamp in the future as elapsed time, so a clock
            // moved back by more than the span also counts as expired.
            if (Math.Abs(DateTime.Now.Ticks - sessionBean.tokenTimestamp) > ms)
            {
                return true;
            }
            return false;
        }

        //verify if arrive refreshToken invoking time
        public bool isArriveRefreshTokenTime()
        {
            //session invalid
            if (!isValid())
            {
                return false;
            }

            // Half the expiry span, in the same tick units as isExpire. An invalid session returns
            // false here, not true.
            long ms = sessionBean.expiresIn * TimeSpan.TicksPerSecond / 2;
            // With expiresIn 7200, a refresh becomes due after one hour, while isExpire keeps
            // returning false until two hours have passed.
            if (Math.Abs(DateTime.Now.Ticks - sessionBean.tokenTimestamp) > ms)
            {
                return true;
            }
            return false;
        }

        public SessionBean getSessionBean()
        {
            // Returns the live object, so any change a caller makes to it shows up in this
            // session.
            return sessionBean;
        }

        public void setSessionBean(SessionBean sessionBean)
        {
            // Passing null makes every later getter that reads sessionBean, and isValid, throw
            // NullReferenceException.
            this.sessionBean = sessionBean;
        }
        
    }
}
