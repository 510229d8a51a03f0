/*
 * Holds the state of one recent-contact session: its id and type, unread count, pinned flag with
 * its stamp time, latest message and a selection flag. Every member is a plain get/set pair with
 * no checks. A new instance stamps createTime with the current ticks and starts unpinned,
 * unchecked and with zero unread messages.
 */
using System;
using System.Collections.Generic;

namespace IMComm.model
{
    /**
	 * 最近联系人会话状态
	 */
    public class SessionStat
    {

        /**
         * 会话类型：好友
         */
        public static int SESSIONOFFRIEND = 1;

        /**
         * 会话类型：讨论组
         */
        public static int SESSIONOFGROUP = 2;

        /**
         * 会话类型：应用消息
         */
        public static int SESSIONOFAPPLICATION = 3;

        private long sessionID;
        /// <summary>
        /// The SESSIONOF constants above give 1, 2 and 3 for this field, but the setter does not
        /// check the value.
        /// </summary>
        private int sessionType;
        private int unreadNumber;
        private bool _isTop;//置顶
        private string createTime;//置顶时间,根据置顶时间排序
        private SessionMessage sessionMessage;

        private bool _isChecked = false;//是否被选择

        /// <summary>
        /// Static list shared by the whole process; constructing an instance does not add it to the
        /// list.
        /// </summary>
        public static List<SessionStat> CREATOR = new List<SessionStat>();

        public SessionStat()
        {
            // Ticks from DateTime.Now, stored as a decimal string. Current values all have 18
            // digits, so comparing these strings as text gives the same order as comparing the
            // numbers.
            createTime = DateTime.Now.Ticks.ToString();
        }

        public string getCreateTime()
        {
            return createTime;
        }

        public void setCreateTime(string createTime)
        {
            this.createTime = createTime;
        }

        public bool isTop()
        {
            return _isTop;
        }

        public void setTop(bool top)
        {
            this._isTop = top;
        }

        public long getSessionID()
        {
            return sessionID;
        }

        public void setSessionID(long sessionID)
        {
            this.sessionID = sessionID;
        }

        public SessionMessage getSessionMessage()
        {
            return sessionMessage;
        }

        public void setSessionMessage(SessionMessage sessionMessage)
        {
            this.sessionMessage = sessionMessage;
        }

        public int getSessionType()
        {
            return sessionType;
        }

        public void setSessionType(int sessionType)
        {
            this.sessionType = sessionType;
        }

        public int getUnreadNumber()
        {
            return unreadNumber;
        }

        public void setUnreadNumber(int unreadNumber)
        {
            // Stored as given; no lower bound is checked.
            this.unreadNumber = unreadNumber;
        }

        public bool isChecked()
        {
            return _isChecked;
        }

        public void setChecked(bool isChecked)
        {
            this._isChecked = isChecked;
        }

    }
}
