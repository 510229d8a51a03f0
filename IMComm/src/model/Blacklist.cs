/*
 * Plain model of a blacklisted user: the blocked user's id, a remark, the User object, and
 * creation and update stamps, each read and written through get/set method pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IMComm.model
{
    public class Blacklist
    {
        private long blackUserID;
        private String remark;
        private String updateTime;
        private String createTime;
        private User user;

        /// <summary>
        /// Static, so one list is shared by every instance and every caller.
        /// </summary>
        public static List<Blacklist> CREATOR = new List<Blacklist>();

        public Blacklist()
        {
            // Both stamps start as the same string of local clock ticks (100-nanosecond units);
            // setters can later replace either one with any string.
            createTime = DateTime.Now.Ticks.ToString();
            updateTime = createTime;
        }

        public long getBlackUserID()
        {
            return blackUserID;
        }

        public void setBlackUserID(long blackUserID)
        {
            this.blackUserID = blackUserID;
        }

        public String getCreateTime()
        {
            return createTime;
        }

        public void setCreateTime(String createTime)
        {
            this.createTime = createTime;
        }

        public String getRemark()
        {
            return remark;
        }

        public void setRemark(String remark)
        {
            this.remark = remark;
        }

        public String getUpdateTime()
        {
            return updateTime;
        }

        public void setUpdateTime(String updateTime)
        {
            this.updateTime = updateTime;
        }

        public User getUser()
        {
            return user;
        }

        public void setUser(User user)
        {
            this.user = user;
        }
    }
}
