/*
 * Holds one contact relation through Java-style get and set methods. It stores the friend's id, a
 * session id, a status code (its 1 to 5 meanings are listed below), a remark, a linked User and
 * two flags. The constructor stamps createTime and updateTime with the same DateTime.Now.Ticks
 * string, and the setters can overwrite both later.
 */
using System;
using System.Collections.Generic;


namespace IMComm.model
{
    public class Contacter
    {
    
        /// <summary>
        /// Static and shared by every Contacter; nothing in this class adds to it or reads it.
        /// </summary>
        public static List<Contacter> CREATOR = new List<Contacter>();

        /// <summary>
        /// Defaults to true until setTrans(false) is called, while _isChecked defaults to false.
        /// </summary>
        private bool trans = true;
	
	
        private long sessionID;
	    private long friendID;
	    private int status;
        /*
	     1：我为对方的好友
	     2：正在加入好友中，并未成为好友
	     3：同意对方加入好友，并让对方加入为好友
	     4：拒绝对方加入好友，或从好友中删除好友
	     5: 对方删除自己
		 */
        
	    private string remark;
	    private string updateTime;
	    private string createTime;
	    private User user;
	
        private bool _isChecked;
    
        public Contacter()
        {
            // Stored as the decimal string of DateTime.Now.Ticks, the same unit as the token
            // timestamp saved by RefreshTokenAction. Parse it back to long to compare or subtract.
            createTime = DateTime.Now.Ticks.ToString();
            updateTime = createTime;
        }
    
        public string getCreateTime() {
		    return createTime;
	    }
	    public void setCreateTime(string createTime) {
		    this.createTime = createTime; 
	    } 
	    public  long getFriendID() {
		    return friendID;
	    }
	    public  void setFriendID(long friendID) {
		    this.friendID = friendID;
	    }
	    public string getRemark() {
		    return remark;
	    }
	    public void setRemark(string remark) {
		    this.remark = remark;
	    }
	    public long getSessionID() {
		    return sessionID;
	    }
	    public void setSessionID(long sessionID) {
		    this.sessionID = sessionID;
	    }
	    public int  getStatus() {
		    return status;
	    }
	    public void setStatus(int status) {
		    this.status = status;
	    }
	
	    public bool isTrans() {
		    return trans;
	    }
	    public void setTrans(bool trans) {
		    this.trans = trans;
	    }
	
	    public string getUpdateTime() {
		    return updateTime;
	    }
	    public void setUpdateTime(string updateTime) {
		    this.updateTime = updateTime;
	    }

        public User getUser() {
		    return user;
	    }
	    public void setUser(User user) {
		    this.user = user;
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
