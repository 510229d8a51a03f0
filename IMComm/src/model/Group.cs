/*
 * Holds one group's data as plain fields with get/set pairs. No setter validates or derives
 * anything, so each getter returns exactly the last value set. A new instance stamps createTime
 * and updateTime with the same tick value and starts with translation turned on. The ids, manager,
 * status and member version start at zero, and the text fields start at null.
 */
using System;
using System.Collections.Generic;

namespace IMComm.model
{
    public class Group
    {

        private long groupID;
        private String groupName = null;
        private String avatarDownload = null;
        private String avatar = null;
        private String notice = null;
        private long managerID;
        private int status;
        private long memberVersion;
        private String updateTime = null;
        private String createTime = null;
        private bool trans = true;//是否翻译(群聊天)

        /// <summary>
        /// One list shared by the whole process; constructing a Group does not add it to the list.
        /// </summary>
        public static List<Group> CREATOR = new List<Group>();

        public Group()
        {
            // DateTime.Now.Ticks counts 100-nanosecond intervals in local time and is stored as a
            // decimal string. updateTime copies it, so both match until a setter changes one of
            // them.
            createTime = DateTime.Now.Ticks.ToString();
            updateTime = createTime;
        }

        public String getAvatar()
        {
            return avatar;
        }

        public void setAvatar(String avatar)
        {
            this.avatar = avatar;
        }

        public String getAvatarDownload()
        {
            return avatarDownload;
        }

        public void setAvatarDownload(String avatarDownload)
        {
            this.avatarDownload = avatarDownload;
        }

        public String getCreateTime()
        {
            return createTime;
        }

        public void setCreateTime(String createTime)
        {
            this.createTime = createTime;
        }

        public long getGroupID()
        {
            return groupID;
        }

        public void setGroupID(long groupID)
        {
            this.groupID = groupID;
        }

        public String getGroupName()
        {
            return groupName;
        }

        public void setGroupName(String groupName)
        {
            this.groupName = groupName;
        }

        public long getManagerID()
        {
            return managerID;
        }

        public void setManagerID(long managerID)
        {
            this.managerID = managerID;
        }

        public long getMemberVersion()
        {
            return memberVersion;
        }

        public void setMemberVersion(long memberVersion)
        {
            this.memberVersion = memberVersion;
        }

        public String getNotice()
        {
            return notice;
        }

        public void setNotice(String notice)
        {
            this.notice = notice;
        }

        public int getStatus()
        {
            return status;
        }

        public void setStatus(int status)
        {
            this.status = status;
        }

        public bool isTrans()
        {
            return trans;
        }

        public void setTrans(bool trans)
        {
            this.trans = trans;
        }

        public String getUpdateTime()
        {
            return updateTime;
        }

        public void setUpdateTime(String updateTime)
        {
            // No other setter touches updateTime, so it keeps its old value unless this setter is
            // called.
            this.updateTime = updateTime;
        }

    }
}
