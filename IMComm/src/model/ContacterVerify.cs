/*
 * Record of a contact verification from another user: the sender's ID, a trade code, a message ID,
 * the verification payload, when it occurred, the related User, a status and a read flag. Each
 * value sits in a private field reached through Java-style get/set methods with no validation. A
 * public static list is declared alongside for holding such records.
 */
using System;
using System.Collections.Generic;

namespace IMComm.model {
    public class ContacterVerify {
        /// <summary>
        /// Static and mutable, so one list is shared by every instance and every caller; nothing in
        /// this class adds to or reads it.
        /// </summary>
        public static List<ContacterVerify> CREATOR = new List<ContacterVerify>();

        private long fromUserID;
        private int tradeCode;
        private string messageID;
        private string verifyData;
        private string occurTime;
        private User user;
        /// <summary>
        /// A new record starts with status 2 until setStatus replaces it.
        /// </summary>
        private int status = 2;
        /// <summary>
        /// Unread by default, since a bool field starts false.
        /// </summary>
        private bool _isReaded;

        public ContacterVerify() {
            // Defaults the occurrence time to the creation moment as DateTime.Now ticks, counted
            // in 100-nanosecond intervals since the start of year 1 and stored as a decimal
            // string; setOccurTime may replace it with any string.
            occurTime = DateTime.Now.Ticks.ToString();
        }
        public string getMessageID() {
            return messageID;
        }
        public void setMessageID(string messageID) {
            this.messageID = messageID;
        }
        public string getOccurTime() {
            return occurTime;
        }
        public void setOccurTime(string occurTime) {
            this.occurTime = occurTime;
        }
        public int getStatus() {
            return status;
        }
        public void setStatus(int status) {
            this.status = status;
        }
        public int getTradeCode() {
            return tradeCode;
        }
        public void setTradeCode(int tradeCode) {
            this.tradeCode = tradeCode;
        }
        public User getUser() {
            return user;
        }
        public void setUser(User user) {
            this.user = user;
        }
        public string getVerifyData() {
            return verifyData;
        }
        public void setVerifyData(string verifyData) {
            this.verifyData = verifyData;
        }
        public bool isReaded() {
            return _isReaded;
        }

        public void setReaded(bool readed) {
            this._isReaded = readed;
        }

        public long getFromUserID() {
            return fromUserID;
        }

        public void setFromUserID(long fromUserID) {
            this.fromUserID = fromUserID;
        }



    }
}
