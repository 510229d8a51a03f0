/*
 * Plain model of one session message: row id, message id, session and sender ids, trade code,
 * type, content, two extra text columns, timestamps, status, stype and unread count. Each value is
 * read and written through a get/set method pair. The constructor stamps the creation and
 * occurrence times, and every other value stays at its default until a setter runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IMComm.model
{
    public class SessionMessage
    {
        /// <summary>
        /// One static list shared by every instance; getCREATOR returns this same list, not a copy.
        /// </summary>
        public static  List<SessionMessage> CREATOR = new List<SessionMessage>();

        /// <summary>
        /// The STAT_ values run from 0 to 4. They are static fields rather than const, so they
        /// cannot serve as switch labels and can be reassigned.
        /// </summary>
        public static int STAT_NORMAL = 0;
        public static int STAT_CANCEL = 1;
        public static int STAT_DELETE = 2;
        public static int STAT_SENDING = 3;
        public static int STAT_FAILED = 4;
        private long rowid;
        private String messageID;
        private long sessionID;
        private long fromUserID;
        private int tradeCode;
        private int messageType;
        private String content;
        private String extendCol1;
        private String extendCol2;
        private String occurTime;
        private String createTime;
        private int status;
        private int stype;
        private int unreadCN;

        private int isTop;

        public SessionMessage()
        {
            // createTime is the local clock's tick count as a string, and occurTime starts equal
            // to it; setters can later set either one to any string.
            createTime = DateTime.Now.Ticks.ToString();
            occurTime = createTime;
        }

        public String getContent()
        {
            return content;
        }

        public String getCreateTime()
        {
            return createTime;
        }

        public static List<SessionMessage> getCREATOR()
        {
            return CREATOR;
        }

        public long getFromUserID()
        {
            return fromUserID;
        }

        public String getMessageID()
        {
            return messageID;
        }

        public int getMessageType()
        {
            return messageType;
        }

        public String getOccurTime()
        {
            return occurTime;
        }

        public long getRowid()
        {
            return rowid;
        }

        public long getSessionID()
        {
            return sessionID;
        }

        public int getStatus()
        {
            return status;
        }

        public int getTradeCode()
        {
            return tradeCode;
        }

        /// <summary>
        /// Stores the string as given, null included.
        /// </summary>
        public void setContent(String content)
        {
            this.content = content;
        }

        public void setCreateTime(String createTime)
        {
            this.createTime = createTime;
        }

        public void setFromUserID(long fromUserID)
        {
            this.fromUserID = fromUserID;
        }

        public void setMessageID(String messageID)
        {
            this.messageID = messageID;
        }

        public void setMessageType(int messageType)
        {
            this.messageType = messageType;
        }

        public void setOccurTime(String occurTime)
        {
            this.occurTime = occurTime;
        }

        public void setRowid(long rowid)
        {
            this.rowid = rowid;
        }

        public void setSessionID(long sessionID)
        {
            this.sessionID = sessionID;
        }

        /// <summary>
        /// Stores any int; nothing in this class limits it to the STAT_ values.
        /// </summary>
        public void setStatus(int status)
        {
            this.status = status;
        }

        public void setTradeCode(int tradeCode)
        {
            this.tradeCode = tradeCode;
        }

        public String getExtendCol1()
        {
            return extendCol1;
        }

        public void setExtendCol1(String extendCol1)
        {
            this.extendCol1 = extendCol1;
        }

        public String getExtendCol2()
        {
            return extendCol2;
        }

        public void setExtendCol2(String extendCol2)
        {
            this.extendCol2 = extendCol2;
        }

        public int getStype()
        {
            return stype;
        }

        public void setStype(int stype)
        {
            this.stype = stype;
        }

        public int getUnreadCN()
        {
            return unreadCN;
        }

        public void setUnreadCN(int unreadCN)
        {
            this.unreadCN = unreadCN;
        }
    }
}
