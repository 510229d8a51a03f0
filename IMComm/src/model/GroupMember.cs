/*
 * Holds one member of a group through get and set methods: group and user ids, a nick, a status, a
 * remark, a linked User and a checked flag. The constructor stamps createTime with
 * DateTime.Now.Ticks as a string. Unlike Contacter, it has no update time.
 */
using System;
using System.Collections.Generic;

namespace IMComm.model
{
    public class GroupMember
    {
    
        /// <summary>
        /// A static list shared by all GroupMember instances; this class never fills or reads it.
        /// </summary>
        public static List<GroupMember> CREATOR = new List<GroupMember>();

        private long groupID;
        private long userID;
        private string nick;
        /// <summary>
        /// No status values are defined in this class; callers supply them.
        /// </summary>
        private int status;
        private string remark;
        private string createTime;
        private User user;
        private bool _isChecked;

        public GroupMember()
        {
            createTime = DateTime.Now.Ticks.ToString();
        }
    
        public string getCreateTime() {
		    return createTime;
	    }
	    public void setCreateTime(string createTime) {
		    this.createTime = createTime;
	    }
	    public long getGroupID() {
		    return groupID;
	    }
	    public void setGroupID(long groupID) {
		    this.groupID = groupID;
	    }
	    public string getNick() {
		    return nick;
	    }
	    public void setNick(string nick) {
		    this.nick = nick;
	    }

	    public string getRemark() {
		    return remark;
	    }
	    public void setRemark(string remark) {
		    this.remark = remark;
	    }
	    public int getStatus() {
		    return status;
	    }
	    public void setStatus(int status) {
		    this.status = status;
	    }

	    public User getUser() {
		    return user;
	    }
	    public void setUser(User user) {
		    this.user = user;
	    }
	    public long getUserID() {
		    return userID;
	    }
	    public void setUserID(long userID) {
		    this.userID = userID;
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
