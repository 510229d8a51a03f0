/*
 * Holds the in-memory models of the contact list: ContextUser for a user and GroupContext for a
 * group, each with a second id property that reads the first. ContextUser loads its avatar from
 * disk through FileHandler.GetImg on every read of HeadImage, so callers get a new Image each
 * time, and a grey placeholder when the file is absent.
 */
using System.Collections.Generic;
using System.Drawing;
using IMSys;
using JustLib;

namespace IMTalk.Context
{
    /// <summary>
    /// 列表中的用户（好友、群成员、本人）：id、显示名、签名和头像文件。
    /// </summary>
    public class ContextUser : IUser
    {
        public ContextUser(string userId, string account, string name, string sessionId, string signature, string imgpath, string catalog)
        {
            UserID = userId;
            Name = name;
            Signature = signature;
            Imgpath = imgpath;
        }

        public string UserID { get; set; }
        /// <summary>
        /// Read-only alias of UserID; setting UserID changes both.
        /// </summary>
        public string ID { get { return UserID; } }
        public string Name { get; set; }
        public string Signature { get; set; }
        public string Imgpath { get; set; }
        public string DefaultFriendCatalog { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays at the enum's zero value until assigned.
        /// </summary>
        public UserStatus UserStatus { get; set; }

        /// <summary>头像：Imgpath 的图片，文件不在时是占位图。</summary>
        public Image HeadImage { get { return FileHandler.GetImg(Imgpath, VarType.UserHead); } }

        /// <summary>本人的用户行（只用于当前用户）。</summary>
        public MIVATIX.DBComm.DBObject.User CurrentUser { get; set; }

        /// <summary>好友分组 → 该组用户id（本人：黑名单）。</summary>
        public Dictionary<string, List<string>> FriendDicationary = new Dictionary<string, List<string>>();
    }

    /// <summary>
    /// 列表中的群。
    /// </summary>
    public class GroupContext : IGroup
    {
        public GroupContext(string gid, string name, string mngerId, string notice, string memberVer, string imgpath)
        {
            ID = gid;
            Name = name;
        }

        public string ID { get; set; }
        /// <summary>
        /// Read-only alias of ID.
        /// </summary>
        public string GroupID { get { return ID; } }
        /// <summary>成员的用户id。</summary>
        public List<string> MemberList = new List<string>();
        public string Name { get; set; }
    }

    /// <summary>
    /// ChatType values are fixed numbers, so member order does not affect them.
    /// </summary>
    public class ChatContent
    {
        /// <summary>消息类型（MSGTYPE）。</summary>
        public enum ChatType { tips = 0, text = 1, image = 2, file = 4, video = 5 }
    }

    /// <summary>下载请求的 usertype。</summary>
    public enum userType { group = 13 }
}

namespace IMTalk.Dlg
{
    /// <summary>聊天记录窗口的种类。</summary>
    public enum ChatType { FriendsChat, GroupChat }
}
