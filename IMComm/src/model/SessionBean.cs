/*
 * Holds one session's connection and login state: the AES key and IV, the server address and port,
 * the user ID, access and refresh tokens, and a token timestamp with its lifetime. Every field is
 * public and also wrapped by a get/set pair, so code may use either path and both read and write
 * the same storage. No check is made on any value, and nothing here compares tokenTimestamp or
 * expiresIn against the clock.
 */
using System;

namespace IMComm.model {
    public class SessionBean {
        // Session目标信息
        public byte[] aesKey;
        public byte[] aesIV;
        public String serverIp;
        public int serverPort;
        //session信息
        public long userID;
        public string accessToken;
        public string refreshToken;
        public long tokenTimestamp;
        public long expiresIn; 


        public string getAccessToken() {
            return accessToken;
        }
        public void setAccessToken(string accessToken) {
            this.accessToken = accessToken;
        }
        public byte[] getAesIV() {
            return aesIV;
        }
        /// <summary>
        /// Keeps the caller's array reference rather than a copy, so later changes to that array
        /// change this session's IV as well.
        /// </summary>
        public void setAesIV(byte[] aesIV) {
            this.aesIV = aesIV;
        }
        public byte[] getAesKey() {
            return aesKey;
        }
        /// <summary>
        /// Like setAesIV, stores the array reference itself, so the key bytes stay shared with the
        /// caller.
        /// </summary>
        public void setAesKey(byte[] aesKey) {
            this.aesKey = aesKey;
        }
        public long getExpiresIn() {
            return expiresIn;
        }
        public void setExpiresIn(long expiresIn) {
            this.expiresIn = expiresIn;
        }
        public string getRefreshToken() {
            return refreshToken;
        }
        /// <summary>
        /// Replacing the refresh token leaves accessToken, tokenTimestamp and expiresIn as they
        /// were; each must be set separately.
        /// </summary>
        public void setRefreshToken(string refreshToken) {
            this.refreshToken = refreshToken;
        }
        public string getServerIp() {
            return serverIp;
        }
        public void setServerIp(string serverIp) {
            this.serverIp = serverIp;
        }
        public int getServerPort() {
            return serverPort;
        }
        public void setServerPort(int serverPort) {
            this.serverPort = serverPort;
        }
        public long getTokenTimestamp() {
            return tokenTimestamp;
        }
        public void setTokenTimestamp(long tokenTimestamp) {
            this.tokenTimestamp = tokenTimestamp;
        }
        public long getUserID() {
            return userID;
        }
        public void setUserID(long userID) {
            this.userID = userID;
        }
    }
}
