/*
 * Holds a user's profile through get and set methods with no checks. It stores a numeric id,
 * account, nick, contact and personal details, avatar strings, a department id and a version
 * number. There is no constructor, so the strings start null and the long fields start at 0 until
 * set.
 */
using System.Collections.Generic;
namespace IMComm.model {
	public class User {
		private long userID;
		private string sex;
		private string nick;
		private string account;
		private string phone;
		private string language;
		/// <summary>
		/// Birthday is kept as a string with no format enforced here.
		/// </summary>
		private string birthday;
		private string email;
		private string avatarDownload;
		private string avatar;
		private long deptID;
		/// <summary>
		/// A plain long set by callers; nothing in this class increments it.
		/// </summary>
		private long userVersion;
		private string signInfo;
		private string address;
		/// <summary>
		/// Static and shared by all User objects. getCREATOR hands out this same list, so changes
		/// made through it are seen everywhere.
		/// </summary>
		public static List<User> CREATOR = new List<User>();
		public string  getAccount() {
			return account;
		}
		public string getAddress() {
			return address;
		}
		public string getAvatar() {
			return avatar;
		}
		public string getAvatarDownload() {
			return avatarDownload;
		}
		public string getBirthday() {
			return birthday;
		}
		public static List<User> getCREATOR() {
			return CREATOR;
		}
		public long getDeptID() {
			return deptID;
		}
		public string getEmail() {
			return email;
		}
		public string getLanguage() {
			return language;
		}
		public string getNick() {
			return nick;
		}
		public string getPhone() {
			return phone;
		}
		public string getSex() {
			return sex;
		}
		public string getSignInfo() {
			return signInfo;
		}
		public long getUserID() {
			return userID;
		}
		public long getUserVersion() {
			return userVersion;
		}
		public void setAccount(string account) {
			this.account = account;
		}
		public void setAddress(string address) {
			this.address = address;
		}
		public void setAvatar(string avatar) {
			this.avatar = avatar;
		}
		public void setAvatarDownload(string avatarDownload) {
			this.avatarDownload = avatarDownload;
		}
		public void setBirthday(string birthday) {
			this.birthday = birthday;
		}
		public void setDeptID(long deptID) {
			this.deptID = deptID;
		}
		public void setEmail(string email) {
			this.email = email;
		}
		public void setLanguage(string language) {
			this.language = language;
		}
		public void setNick(string nick) {
			this.nick = nick;
		}
		public void setPhone(string phone) {
			this.phone = phone;
		}
		public void setSex(string sex) {
			this.sex = sex;
		}
		public void setSignInfo(string signInfo) {
			this.signInfo = signInfo;
		}
		public void setUserID(long userID) {
			this.userID = userID;
		}
		public void setUserVersion(long userVersion) {
			this.userVersion = userVersion;
		}
	}
}
