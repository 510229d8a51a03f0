/*
 * This part of the IMMain form saves and sends text messages, runs the borderless window's close,
 * minimize and drag controls, and reacts to events from the user-info dialog. It also handles the
 * main menu actions. For both friend and group chats, a send builds a message record, then
 * replaces the session summary row and inserts the message inside one database transaction. It
 * then draws the message in tableLayoutPanel1 and passes the record to a new background thread.
 * The fields currentfrineds and currentGroups say which chat is open, and most handlers branch on
 * them. After a dialog closes, the handlers reread the database to refresh the friend list
 * (userlsb), the recent list (recentlsb), the group member list and the chat header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MIVATIX.DBComm;
using CCWin;
using CCWin.SkinControl;
using Glass;
using IMLog;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.Properties;
using IMTalkDB.DBObject;
using JustLib;
using MIVATIX.DBComm.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using JustLib.UnitViews;
using Newtonsoft.Json;
using System.Media;
using Lanletec.EAP.DB.SQLite;

namespace IMTalk.IMPanel
{
   public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// Sends a text message in the open friend chat, so currentfrineds must be set before this
        /// is called. OBJID is the highest stored friend-message id plus one, so if the highest is
        /// 41 the new message gets 42. CRTTIME is copied from OCCTIME, so both hold the same
        /// second.
        /// </summary>
        private void FriendsSendMsg(string context)
        {
            FriendMsg obj = new FriendMsg();
            obj.CONTENT = context;
            obj.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            obj.MID = LYUUID.randomUUID();
            obj.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.text; //文本
            obj.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            obj.CRTTIME = obj.OCCTIME;
            obj.SESSIONID = currentfrineds.SESSIONID;
            obj.STAT = "2";//自己ID
            obj.TRADECODE = 2;
            obj.OBJID = BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;

            // The session summary row is looked up by the chat's session id. If there is none, a
            // new one is created, so the same fill-in steps below serve both the first message and
            // later ones.
            SessionStat session = BizDb.DaoSessionStat.getSessionID(currentfrineds.SESSIONID);
            if(session==null)
            {
                session = new SessionStat();
    
            }

            session.CONTENT = obj.CONTENT;
            session.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            session.FROMID = obj.FROMID;
            session.MID = obj.MID;
            session.MSGTYPE = obj.MSGTYPE;
            session.SESSIONID = obj.SESSIONID;
            session.STAT = obj.STAT;
            session.STYPE = 1; //个人聊天
            session.TRADECODE = obj.TRADECODE;
            // The unread count is set to zero every time the user sends in this session.
            session.UNREADCN = 0;

            //保存数据库信息
            try
            {
                // Deleting and then inserting the session row inside the transaction replaces the
                // summary rather than updating it. The commit makes the new summary and the
                // message appear together. If any step throws, the rollback leaves neither, and
                // ReleaseTransaction runs on both paths.
                BizDb.BeginTransaction();
                BizDb.DaoSessionStat.deleteSessionID(session.SESSIONID);
                BizDb.DaoSessionStat.Insert(session);
                BizDb.DaoFriendsMsg.Insert(obj);
                BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }

            //清空文件路径
            fileTypeList.Clear();
            // The current RowCount is passed as the position, so the new message is drawn after
            // the rows already shown. This drawing happens whether or not the save above
            // succeeded.
            AddFriendMsg(obj, tableLayoutPanel1.RowCount, currentfrineds.FRIENDID);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            isSend = true;

            // The network send runs on its own thread, with the message passed as the thread start
            // argument, so the UI thread is not held while it runs.
            Thread send = new Thread(friendssend);
            send.Start(obj);
        }

        /// <summary>
        /// Group counterpart of FriendsSendMsg; currentGroups must be set. The message is kept in
        /// the field gmgidmsg instead of a local, so the field holds the last group message sent.
        /// Each call also increments gmdMsgCount.
        /// </summary>
        private void savemsg(string context)
        {
            gmgidmsg = new GmGid();
            gmgidmsg.CONTENT = context;
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.text;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            // For group messages the session id is the group's GID, so the group's session summary
            // row is keyed by GID.
            gmgidmsg.SESSIONID = currentGroups.GID;
            gmgidmsg.STAT = "2";//自己ID
            gmgidmsg.TRADECODE = 2;
            gmgidmsg.OBJID = BizDb.DaoGmGid.GetGmGidMax() + 1;
           
            gmdMsgCount++;
            SessionStat session = BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (session == null)
            {
                session = new SessionStat();

            }

            session.CONTENT = gmgidmsg.CONTENT;
            session.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            session.FROMID = gmgidmsg.FROMID;
            session.MID = gmgidmsg.MID;
            session.MSGTYPE = gmgidmsg.MSGTYPE;
            session.SESSIONID = currentGroups.GID;
            session.STAT = gmgidmsg.STAT;
            // STYPE 2 here and 1 in FriendsSendMsg keep group and personal rows apart within the
            // same session table.
            session.STYPE = 2; //群聊
            session.TRADECODE = gmgidmsg.TRADECODE;
            session.UNREADCN = 0;

            //保存数据库信息
            try
            {
                BizDb.BeginTransaction();
                BizDb.DaoSessionStat.deleteSessionID(session.SESSIONID);
                BizDb.DaoSessionStat.Insert(session);
                BizDb.DaoGmGid.Insert(gmgidmsg);
                BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The failure is logged before the rollback, so the message still appears in the
                // chat below even when it was not stored.
                IMLog.Log.Error("数据插入错误", ex);
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }

            //清空文件路径
            fileTypeList.Clear();
            // groupupdateid draws the group message at the current last row, as AddFriendMsg does
            // for friends.
            groupupdateid(gmgidmsg, tableLayoutPanel1.RowCount, currentGroups);
            
           
            
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();

            // The group message goes to filesend on a background thread, with gmgidmsg as the
            // start argument.
            Thread send = new Thread(filesend);
            send.Start(gmgidmsg);
        }
        /// <summary>
        /// Environment.Exit ends the whole process with code 0 instead of only closing this form.
        /// </summary>
        private void PBClose_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Stores where the cursor sits relative to the form's top-left corner in screen
        /// coordinates. For example, a click at screen (500,300) with the form at (400,250) gives
        /// an offset of (100,50).
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left != e.Button) return;

            Point p = PointToScreen(e.Location);
            offset = new Point(p.X - this.Left, p.Y - this.Top);
        }

        /// <summary>
        /// While the left button is held, the form moves so the cursor keeps the offset stored on
        /// MouseDown. With offset (100,50), a cursor at (520,310) places the form at (420,260).
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left != e.Button) return;
            Point pt = MousePosition;
            Location = new Point(pt.X - offset.X, pt.Y - offset.Y);
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            PBClose.BackColor = Color.Transparent;
        }

        /// <summary>
        /// The close and minimize boxes turn red while pressed, and their MouseLeave handlers set
        /// them back to transparent.
        /// </summary>
        private void PBClose_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            PBClose.BackColor = Color.Red;
        }

        private void PBMin_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            PBMin.BackColor = Color.Red;
        }

        private void PBMin_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void PBMin_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            PBMin.BackColor = Color.Transparent;
        }

        //群聊
        private void groupMemberLstBox_DoubleClickSubItem(object sender, ChatListEventArgs e)
        {
            // The member's ContextUser is read from the double-clicked item's Tag. All three
            // dialog events are subscribed before the modal ShowDialog call, so any change made in
            // the dialog reaches this form's handlers while it is open.
            ChatListSubItem p = e.SelectSubItem;
            ContextUser cu = (ContextUser)p.Tag;
            Friends fd = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(cu.ID));
            DlgUserInfo dui = new DlgUserInfo(cu.ID);
            dui.OnDelFriends += new delfriends(dlgUserinfo_OnDelFriends);
            dui.OnchangeUserInfo += new changeUserInfo(dlgUserinfo_OnchangeUserInfo);
            dui.onblackUserLst += new blackUserLst(dlgUserinfo_onblackUserLst);
            dui.ShowDialog();
        }
        /// <summary>
        /// The removal is queued on the form's UI thread with BeginInvoke. The user is taken out of
        /// the friend list and the recent list only while a group chat is open.
        /// </summary>
        private void dlgUserinfo_OnDelFriends(string userid)
        {
            try
            {
                this.BeginInvoke(new SafeInvoke(() =>
                {
                    if (currentGroups != null)
                    {
                        userlsb.RemoveUser(userid);
                        recentlsb.RemoveUser(userid);
                    }
                }));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs only when a group chat is open. The member is searched for in the first group of
        /// groupMemberLstBox by ID. The item is removed and reinserted at the same index m so the
        /// list shows its remark nickname, and break stops at the first match.
        /// </summary>
        private void dlgUserinfo_OnchangeUserInfo(string userid)
        {
            //群成员回复昵称
            if (currentGroups != null)
            {
                //取出用户id
                for (int m = 0; m < groupMemberLstBox.Items[0].SubItems.Count; m++)
                {
                    ChatListSubItem item = groupMemberLstBox.Items[0].SubItems[m];
                    if (item.ID.Equals(userid.ToString()))
                    {
                        groupMemberLstBox.Items[0].SubItems.Remove(item);
                        UserRemarks data = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(userid));
                        if (data != null)
                        {
                            item.NicName = data.NICK;
                            item.DisplayName = data.NICK;
                        }
                        groupMemberLstBox.Items[0].SubItems.Insert(m, item);
                        break;
                    }
                }

                // If no user row exists for the id, the method returns before touching any other
                // list.
                MIVATIX.DBComm.DBObject.User fds = BizDb.DaoUser.getUserforUid(Convert.ToInt32(userid));
                if (fds == null) return;

                // The display name is the user's own nickname, replaced by a remark only when the
                // user is not the current account. For example, a friend with nick "A" and remark
                // "B" shows as "B".
                string nick = fds.NICK;
                if (fds.UID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(userid));
                    if (remark != null)
                    {
                        nick = remark.NICK;
                    }
                }

                string headimg = FileHandler.GetImgPath(fds.AVATARD, VarType.HEAD);

                //更新friendslistbox 
                Friends fdsUser = BizDb.DaoFriends.getFriendForID(fds.UID);
                // The session id comes from the friend row, or is the empty string when the user
                // is not a friend.
                ContextUser msguser = new ContextUser(fds.UID + "", "", nick, fdsUser != null ? fdsUser.SESSIONID + "" : "", "", headimg, "");
                msguser.UserStatus = UserStatus.Online;

                userlsb.UserInfoChanged(msguser);

                // The recent list entry is updated only when GetConstructRecent reports true for
                // this user.
                bool result = recentlsb.GetConstructRecent(msguser); ;
                //更新recentlist 
                if (result)
                    recentlsb.UserStatusChanged(msguser);

                //判断如果是在好友聊天界面
                if (currentfrineds != null)
                {
                    // The chat header shows the new name only when the changed user is the friend
                    // whose chat is open.
                    if (fds.UID == currentfrineds.FRIENDID)
                    {
                        lblTips.Text = nick;
                       
                    }
                }


                //更新群聊
                if (currentGroups != null)
                {
                    try
                    {
                        // Rebuilds the open group chat from the database. It clears the message
                        // panel, rereads the group row, and moves the group to index 0 of the
                        // recent list by removing and re-adding it. It then clears
                        // ucpanelhashtable, shows the group panels, sets currentfrineds to null,
                        // stores the reloaded group and calls groupinit. If the group row is gone,
                        // it returns after the panel has already been cleared.
                        inittableLayoutPanel();
                        tableLayoutPanel1.Controls.Clear();

                        Groups group = BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                        if (group == null) return;

                        headimg = FileHandler.GetImgPath(group.AVATARD, VarType.GROUP);
                        recentlsb.RemoveUnit(new GroupContext(group.GID + "", group.NAME, group.MNGERID + "", group.NOTICE, group.MEMBERVER + "", headimg));

                        recentlsb.AddRecentUnit(new GroupContext(group.GID + "", group.NAME, group.MNGERID + "", group.NOTICE, group.MEMBERVER + "", headimg), 0);

                        ucpanelhashtable.Clear();
                        lblTips.Text = group.NAME;
                        panel5.Visible = true;
                        panel9.Visible = true;
                        panel9.Dock = DockStyle.Right;
                        pimtalk.Visible = true;
                        pimtalk.Dock = DockStyle.Fill;
                        panel10.Visible = true;
                        currentfrineds = null;
                        currentGroups = group;
                        // isTransate is true when there is no translation row for this group id
                        // with type "2". The friend chat reads type "1" for a friend id in the
                        // same way.
                        isTransate = BizDb.DaoTranslate.getUID(group.GID, "2") == null; //账户模式
                        btnCall.Visible = false;

                        friendsstrip.Visible = false;
                        groupstrips.Visible = true;
                        groupinit(group);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Walks every catalog in the friend list. In "我的好友", flag true removes the user. Flag
        /// false removes the user and adds them back with their resolved nickname and avatar when a
        /// friend row exists. In "黑名单", flag true adds the user as a new entry.
        /// </summary>
        private void dlgUserinfo_onblackUserLst(string obj, bool flag)
        {
            ChatListItemCollection col = userlsb.GetAllItem();
            foreach (ChatListItem item in col)
            {
                if (item.Text.Equals("我的好友"))
                {
                    //移除
                    if (flag == true)
                    {
                        userlsb.RemoveUser(obj);
                    }
                    else
                    {
                        userlsb.RemoveUser(obj);
                        // Nickname resolution: the user's own NICK, overridden by a stored remark
                        // when one exists.
                        string nick = "";
                        MIVATIX.DBComm.DBObject.User us = BizDb.DaoUser.getUserforUid(Convert.ToInt32(obj));
                        nick = us.NICK;
                        UserRemarks ur = BizDb.DaoUserRemarks.getUserRemarkid(us.UID);
                        if (ur != null)
                        {
                            nick = ur.NICK;
                        }
                        string imgpath = FileHandler.GetImgPath(us.AVATARD, VarType.HEAD);
                        Friends frd = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(obj));
                        if (frd != null)
                        {

                            Image imgurl = FileHandler.GetImg(imgpath, VarType.HEAD);

                            MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(Convert.ToInt32(frd.FRIENDID));
                            string acc = user.ACC;
                            if (string.IsNullOrEmpty(user.ACC))
                            {
                                acc = user.PHONE;
                            }

                          

                            ContextUser userf = new ContextUser(frd.FRIENDID + "", "", nick, frd.SESSIONID + "", "", FileHandler.GetImgPath(imgpath, VarType.HEAD), "");
                            userf.DefaultFriendCatalog = "我的好友";
                            userf.UserStatus = UserStatus.Online;


                            ChatListSubItem item2 = new ChatListSubItem(frd.FRIENDID + "", "", nick, "", ChatListSubItem.UserStatus.Online, imgurl);
                            item2.Tag = userf;
                            // AddAccordingToStatus places the re-added friend by online status,
                            // while the blacklist branch below appends with Add.
                            item.SubItems.AddAccordingToStatus(item2);
                        }
                    }
                }
                else if (item.Text.Equals("黑名单"))
                {
                    if (item.Text.Equals("黑名单"))
                    {
                        string nick = "";
                        MIVATIX.DBComm.DBObject.User us = BizDb.DaoUser.getUserforUid(Convert.ToInt32(obj));
                        nick = us.NICK;
                        UserRemarks ur = BizDb.DaoUserRemarks.getUserRemarkid(us.UID);
                        if (ur != null)
                        {
                            nick = ur.NICK;
                        }
                        string imgpath = FileHandler.GetImgPath(us.AVATARD, VarType.HEAD);
                        //添加到黑名单
                        if (flag == true)
                        {
                            Blacklist bcontact = BizDb.DaoBlackList.getUID(Convert.ToInt32(obj));
                            Friends frd = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(obj));
                            if (frd != null)
                            {

                                Image imgurl = FileHandler.GetImg(imgpath, VarType.HEAD);
                           
                                MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(Convert.ToInt32(frd.FRIENDID));
                                string acc = user.ACC;
                                if (string.IsNullOrEmpty(user.ACC))
                                {
                                    acc = user.PHONE;
                                }

                              

                                ContextUser userf = new ContextUser(frd.FRIENDID + "", "", nick, frd.SESSIONID + "", "", FileHandler.GetImgPath(imgpath, VarType.HEAD), "");
                                userf.DefaultFriendCatalog = "黑名单";
                                userf.UserStatus = UserStatus.Online;

                                ChatListSubItem item2 = new ChatListSubItem(frd.FRIENDID + "", "", nick, "", ChatListSubItem.UserStatus.Online, imgurl);
                                item2.Tag = userf;
                                item.SubItems.Add(item2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the profile editor modally. Avatar refresh work is done only when
        /// IMSocketContext.isimg is true after the dialog closes, and the flag is reset to false
        /// afterwards so the next open starts clear.
        /// </summary>
        private void picself_Click(object sender, EventArgs e)
        {
            IMUpdateUserInfo dui = new IMUpdateUserInfo();
            dui.ShowDialog();
            if (IMSocketContext.isimg == true)
            {
                try
                {

                    picself.Image = FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HEAD);


                    MIVATIX.DBComm.DBObject.User user = IMSocketContext.GetCurrentUser.CurrentUser;
                    string image = FileHandler.GetImgPath(user.AVATARD, VarType.HEAD);
                    // The friend list entry for the current account is refreshed only if the
                    // avatar file exists on disk.
                    if (File.Exists(image))
                    {
                        Friends fd = BizDb.DaoFriends.getFriendForID(user.UID);
                        UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                        string nickname = user.NICK;
                        if (remark != null)
                        {
                            nickname = remark.NICK;
                        }
                        ContextUser headuser = new ContextUser(user.UID + "", "", nickname, fd.SESSIONID + "", "", image, "");
                        headuser.UserStatus = UserStatus.Online;
                        userlsb.UserInfoChanged(headuser);
                    }
                    IMSocketContext.isimg = false;
                    if (currentGroups != null)
                    {
                        string uid = IMSocketContext.GetCurrentUser.CurrentUser.UID + "";
                        //取出用户id
                        for (int m = 0; m < groupMemberLstBox.Items[0].SubItems.Count; m++)
                        {
                            ChatListSubItem item = groupMemberLstBox.Items[0].SubItems[m];
                            if (item.ID.Equals(uid.ToString()))
                            {
                                groupMemberLstBox.Items[0].SubItems.Remove(item);
                                UserRemarks data = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(uid));
                                if (data != null)
                                {
                                    item.NicName = data.NICK;
                                    item.DisplayName = data.NICK;
                                    groupMemberLstBox.Items[0].SubItems.Insert(m, item);
                                    break;
                                }

                                GroupMember gm = BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(uid));
                                item.NicName = gm.NICK;
                                item.DisplayName = gm.NICK;
                                groupMemberLstBox.Items[0].SubItems.Insert(m, item);

                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The menu is anchored 190 pixels plus the picture's height below pictureBox1's origin
            // and opens above-right. For a height of 40 the anchor point is (0,230).
            skinContextMenuStrip_main.Show(pictureBox1, new Point(0,  190+pictureBox1.Height), ToolStripDropDownDirection.AboveRight);
        } 




        #region "菜单事件"


        private void 创建群ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // addGroup runs only when the create dialog returns OK, with the group the dialog
                // exposes.
                CreateGroup dcg = new CreateGroup();
                if (dcg.ShowDialog() == DialogResult.OK)
                {
                    addGroup(dcg.CurrentGroups);
                }
            }
            catch (Exception)
            {

            }
        }

        private void 添加好友toolStripMenuItem_Click(object sender, EventArgs e)
        {
            #region
            try
            {
                // After an OK result, every stored friend is read again and any friend not already
                // in userlsb is added. The nickname is FRIENDNACKNAME, replaced by REMARK if that
                // is non-empty, then by a UserRemarks entry if one exists. For example, a remark
                // "R" plus a UserRemarks nick "U" gives "U".
                IMAddFriend dlgad = new IMAddFriend();
                if (dlgad.ShowDialog() == DialogResult.OK)
                {
                    //由于前端无消息通知的数据。那这边接受到消息之后，就去先查找到相关的好友
                    //1、先添加到left的userlistbox上
                    List<Friends> fdslist = BizDb.DaoFriends.getFriendsList();
                    for (int i = 0; i < fdslist.Count; i++)
                    {
                        Friends fds = fdslist[i];
              
                        if (!userlsb.ContainsUser(fds.FRIENDID + ""))
                        {
                            string nick = fds.FRIENDNACKNAME;
                            if (!string.IsNullOrEmpty(fds.REMARK))
                            {
                                nick = fds.REMARK;
                            }
                            UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(fds.FRIENDID);
                            if (remark != null)
                            {
                                nick = remark.NICK;
                            }

                            ContextUser ucontext = new ContextUser(fds.FRIENDID + "", "", nick, fds.SESSIONID + "", "", fds.AVATARD, "");
                            userlsb.AddUser(ucontext);
                        }
                    }
                    // When the dialog produced a verification record, a "好友验证" entry is put at the
                    // top of the recent list. Prefixing the UID with "-" gives that entry an ID
                    // distinct from the plain user ID.
                    if (dlgad.verify != null)
                    {
                         try
                        {
                            // With no notification uid recorded yet, the entry is simply added.
                            // Otherwise the previous "-uid" entry is removed first, so only one
                            // verification entry stays in the list. Both paths record the new uid
                            // and reset read to 0.
                            if (newmsgSysnotify.uid.Length <= 0)
                            {

                                IMSys.SysConfig.SetParameterValue("SysNotifyShow", "true");

                                //新消息提示
                                Verify VM = dlgad.verify;
                                ContextUser  ucontext = new ContextUser("-"+VM.UID, "", "好友验证", VM.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png",VarType.HEAD), "");
                                ucontext.UserStatus = UserStatus.Online;
                                recentlsb.AddRecentUnit(ucontext, 0);
                                newmsgSysnotify.uid = VM.UID + "";
                                newmsgSysnotify.read = 0;

                            }
                            else
                            {

                                IMSys.SysConfig.SetParameterValue("SysNotifyShow", "true");

                                //新消息提示
                                Verify VM = dlgad.verify;
                                ContextUser ucontext = new ContextUser("-"+VM.UID, "", "好友验证", VM.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.HEAD), "");
                                ucontext.UserStatus = UserStatus.Online;
                                recentlsb.RemoverMsg("-" + newmsgSysnotify.uid);
                                newmsgSysnotify.uid = VM.UID + "";
                                newmsgSysnotify.read = 0;
                                recentlsb.AddRecentUnit(ucontext, 0);
                            }
                        }
                        catch (Exception)
                        {

                        }



                        // The talk button's Tag moves from "1" to "2" (image qq1) or from "3" to
                        // "4" (image QQ2). Any other tag leaves the button unchanged.
                        if (BtnTalk.Tag.Equals("1"))
                        {
                            BtnTalk.BackgroundImage = Resources.qq1;
                            BtnTalk.Tag = "2";
                        }
                        else if (BtnTalk.Tag.Equals("3"))
                        {
                            BtnTalk.BackgroundImage = Resources.QQ2;
                            BtnTalk.Tag = "4";
                        }
                    
                    }
                }
            }
            catch (Exception)
            {

            }
            #endregion
        }

        private void 个人资料ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same avatar and friend list refresh as picself_Click, without the group member
            // update.
            IMUpdateUserInfo dui = new IMUpdateUserInfo();
            dui.ShowDialog();
            if (IMSocketContext.isimg == true)
            {
                try
                {

                    picself.Image = FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HEAD);


                    MIVATIX.DBComm.DBObject.User user = IMSocketContext.GetCurrentUser.CurrentUser;
                    string image = FileHandler.GetImgPath(user.AVATARD, VarType.HEAD);
                    if (File.Exists(image))
                    {
                        Friends fd = BizDb.DaoFriends.getFriendForID(user.UID);
                        UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                        string nickname = user.NICK;
                        if (remark != null)
                        {
                            nickname = remark.NICK;
                        }
                        ContextUser headuser = new ContextUser(user.UID + "", "", nickname, fd.SESSIONID + "", "", image, "");
                        headuser.UserStatus = UserStatus.Online;
                        userlsb.UserInfoChanged(headuser);
                    }
                    IMSocketContext.isimg = false;
                }
                catch (Exception)
                {

                }
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            

            // Shows DlgCodeShow modally and does nothing after it closes.
            DlgCodeShow ds = new DlgCodeShow();
            ds.ShowDialog();
        }

        private void tspmenuInfo_Click(object sender, EventArgs e)
        {
            IMSysInfo IS = new IMSysInfo();
            // The system info window is opened modeless with Show, so the main form stays usable.
            IS.Show();
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        private void 设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The settings window is also modeless. Its OnClearRecord event is wired to
            // dlg_OnClearRecord before it is shown.
            DlgSysSetting ds = new DlgSysSetting();
            ds.OnClearRecord += new ClearRecord(dlg_OnClearRecord);
            ds.Show();
        }

        void dlg_OnClearRecord()
        {
            try
            {
                // BeginInvoke queues the panel reset on the form's UI thread, so the event can be
                // raised from any thread. Only the displayed messages are cleared here.
                this.BeginInvoke(new SafeInvoke(() =>
                {
                    inittableLayoutPanel();
                    tableLayoutPanel1.Controls.Clear();
                }));
            }
            catch (Exception)
            {

            }
        }

        private void 审批ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The main menu picture is reset to the zhucaidan image before the approval dialog
                // opens.
                pictureBox1.Image = Resources.zhucaidan;
                IMApprovalNotify dlg = new IMApprovalNotify();
                dlg.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        private void 消息ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IMSysNotify dlg = new IMSysNotify();
            dlg.ShowDialog();
        }


        #endregion

        #region
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // isDelFriend must return true before the friend info dialog opens; otherwise a
            // message box is shown and the method stops.
            if (!isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能操作！");
                return;
            }

            MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(currentfrineds.FRIENDID);
            IMFriendInfo dlg = new IMFriendInfo(user);
            dlg.ShowDialog();
            // The dialog may have switched translation for this friend, as opening the chat reads it.
            this.isTransate = BizDb.DaoTranslate.getUID(currentfrineds.FRIENDID, "1") == null;
        }

        /// <summary>
        /// Edits the open friend's remark. Only after an OK result does it reread the user and the
        /// remark and update the chat header, the friend list and, when GetConstructRecent reports
        /// true, the recent list.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (!isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能再进行操作！");
                return;
            }
            MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(currentfrineds.FRIENDID);
            DlgModifyRemark dlg = new DlgModifyRemark(user.UID + "");
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string nick = user.NICK;
                UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                if (remark != null)
                {
                    nick = remark.NICK;
                }

                lblTips.Text = nick;

                // The user row is read again after the dialog, so the avatar path uses the values
                // stored now.
                user = BizDb.DaoUser.getUserforUid(currentfrineds.FRIENDID);
                string headimg = FileHandler.GetImgPath(user.AVATARD, VarType.HEAD);

                //更新friendslistbox 
                Friends fdsUser = BizDb.DaoFriends.getFriendForID(user.UID);

                UserRemarks rkusernick = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                string remakr = user.NICK;
                if (rkusernick != null)
                {
                    remakr = rkusernick.NICK;
                }


                // The session id comes from the friend row, which is read again just above.
                ContextUser msguser = new ContextUser(user.UID + "", "", remakr, fdsUser.SESSIONID + "", "", headimg, "");
                msguser.UserStatus = UserStatus.Online;
                userlsb.UserInfoChanged(msguser);

                bool result = recentlsb.GetConstructRecent(msguser); ;
                //更新recentlist 
                if (result)
                    recentlsb.UserStatusChanged(msguser);
            }
        }
        #endregion

    }
}
