/*
 * Handles pictures and the member list in the main chat window: it opens full-size viewers for
 * image messages, refreshes a group member's list entry after their profile dialog, queues file
 * downloads, switches panels, and sends a chosen picture to a friend or a group. Sending saves the
 * image under a random name with a thumbnail, writes the message row and the session-summary row
 * in one transaction, adds the message to the chat layout, then starts a thread to transmit it.
 * Open viewers are tracked in showpiclst by message uid, and an entry is dropped when its viewer
 * reports closing. The fileTypeList field is shared by the click handler and the two send methods:
 * entries are added, the first entry supplies the file extension, and the list is cleared after
 * each send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using IMTalk.Context;
using IMTalk.Dlg;
using JustLib;
using JustLib.Controls;
using IMSys;
using static IMTalk.IMSocketContext;
using CCWin.SkinControl;
using IMTalk.Handler;
using IMTalk.Chat;
using IMComm.client;
using WindowsApplication1.UCControl;
using IMComm.remotecall;
using IMTalkDB.DBObject;
using IMLog;
using ESBasic.Helpers;
using Glass;
namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        #region 系统

        /// <summary>
        /// 聊天界面显示大图
        /// </summary>
        /// <param name="uid"></param>
        private void chatPanel_OnShowPic(string uid)
        {
            // Any exception ends the handler silently, and no viewer opens.
            try
            {
                // An open friend chat takes precedence; the group message table is searched only
                // when no friend chat is current.
                if (currentfrineds != null)
                {
                    if (!string.IsNullOrEmpty(uid))
                    {
                        // The uid is a message id, and a viewer opens only when that message
                        // exists and its type is image.
                        FriendMsg friendmsg = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(uid);//先判断是不是好友消息
                        if (friendmsg != null && friendmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)
                        {
                            // A new viewer is created only when none is tracked for this uid;
                            // otherwise the tracked one is restored and raised, so repeated clicks
                            // reuse one window.
                            if (!showpiclst.Contains(uid.ToString()))
                            {
                                ShowPic sp = new ShowPic(IMComm.DownFileType.SendFriendPic, uid);
                                // The close handler removes the uid from showpiclst, so the next
                                // click on the same image builds a fresh viewer.
                                sp.OnClosePic += new ClosePic(showpic_OnClosePic);
                                sp.Show();
                                if (showpiclst.ContainsKey(uid))
                                {
                                    showpiclst.Remove(uid);
                                }
                                showpiclst.Add(uid, sp);
                            }
                            else
                            {
                                ShowPic sp = (ShowPic)showpiclst[uid];
                                if (sp.WindowState == FormWindowState.Minimized)
                                {
                                    sp.WindowState = FormWindowState.Normal;
                                }
                                // Restoring a minimized window is not enough to raise it above
                                // other windows, so it is also pushed to the foreground by handle.
                                SysDelegate.SetForegroundWindow(sp.Handle);
                            }
                        }
                    }
                }
                else if (currentGroups != null)
                {
                    if (!string.IsNullOrEmpty(uid))
                    {
                        GmGid gmgidmsg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);
                        if (gmgidmsg != null && gmgidmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)
                        {
                            if (!showpiclst.Contains(uid.ToString()))
                            {
                                ShowPic sp = new ShowPic(IMComm.DownFileType.SendGroupPic, uid);
                                sp.OnClosePic += new ClosePic(showpic_OnClosePic);
                                sp.Show();
                                if (showpiclst.ContainsKey(uid))
                                {
                                    showpiclst.Remove(uid);
                                }
                                showpiclst.Add(uid, sp);
                            }
                            else
                            {
                                ShowPic sp = (ShowPic)showpiclst[uid];
                                if (sp.WindowState == FormWindowState.Minimized)
                                {
                                    sp.WindowState = FormWindowState.Normal;
                                }
                                SysDelegate.SetForegroundWindow(sp.Handle);
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }


        /// <summary>
        /// 群主头像点击事件
        /// </summary>
        /// <param name="uid"></param>
        private void chatPanel_OnUCShowInfo(string uid)
        {
            // The uid passed in is a group message id, and FROMID of that message is the sender
            // whose avatar was clicked.
            GmGid gmgidmsg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);//群主头像uid存的事fromid
            uid = gmgidmsg.FROMID.ToString();//这样就取到了fromid（群主的）
            // ShowDialog blocks, so the lookups below read the user's data after the profile
            // dialog has closed and reflect any changes made there.
            new DlgUserInfo(uid).ShowDialog();
            User currentuser = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(uid));
            string nick = currentuser.NICK;
            // A personal remark nickname, when present, replaces the user's own nickname in the
            // list entry.
            if (remarks != null)
            {
                nick = remarks.NICK;
            }
            // The member row for this user in the current group supplies the group id and the
            // avatar path for the rebuilt entry.
            GroupMember member = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(currentuser.UID));
            User mus = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(member.USERID);
            String avatard = FileHandler.GetImgPath(mus.AVATARD, VarType.user);
            ContextUser friend = new ContextUser(currentuser.UID + "", "", nick, member.GROUPID + "", "", avatard, "");
            friend.UserStatus = JustLib.UserStatus.NotOnline;
            //资料修改头像同步(存在头像路径就刷新头像)     
            Friends fr = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(member.USERID);
            // The entry is rebuilt only when the member is also in the friends table.
            if (fr != null)
            {
                // delUserItem removes the old entry and returns its index, and the new entry goes
                // back in at that index. When no entry was found (-1), the new entry is appended
                // instead.
                int positionid = delUserItem(friend);
                if (positionid == -1)
                {
                    AddUserItem(friend);
                    return;
                }
                insertUserItem(positionid, friend);
            }

        }

        /// <summary>
        /// 文件下载好了
        /// </summary>
        /// <param name="filepath"></param>
        private void fileReseaveChatPanel_onDownFileSucess(string objectid, string filepath)
        {
            // The id is tried as a friend message first, and that message's CONTENT holds the file
            // address.
            FriendMsg friendmsg = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(objectid);
            try
            {
                string fu = "";
                if (friendmsg != null)
                {
                    fu = friendmsg.CONTENT;
                }
                else {
                    // A message that is not a friend message is looked up as a group message. If
                    // neither exists, the exception path below runs.
                    // A received group message keeps the file's address in its JSON only.
                    GmGid sgmsg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(objectid);
                    fu = Newtonsoft.Json.Linq.JObject.Parse(sgmsg.JSONCONTENT)["mb"].ToString();
                }

                // The request is a Hashtable with keys msgid, fu, futype and usertype. It is
                // enqueued before the event is set, so the download worker finds the item when it
                // wakes.
                Hashtable ht = new Hashtable();
                ht.Add("msgid", objectid);
                ht.Add("fu", fu);
                ht.Add("futype", 2);//filetype=2，非聊天界面进行下载
                ht.Add("usertype", 2);
                DownFileTask.downfileQueue.Enqueue(ht);
                DownFileTask.downfileEvent.Set();
            }
            catch (Exception)
            {
                try
                {
                    // On failure, the waiting panel stored in fileDown under this id is told to
                    // show its failed state with filepath. BeginInvoke runs this on the form's UI
                    // thread, and errors at this step are ignored.
                    SafeInvoke s = new SafeInvoke(delegate
                    {
                        FileReseaveChatPanel sp = (FileReseaveChatPanel)this.fileDown[objectid];
                        sp.showui(false,filepath);
                    });
                    this.BeginInvoke(s);

                }
                catch (Exception)
                {
                }
            }
        }
       
       
        /// <summary>
        /// 插入好友列表(资料修改头像同步)
        /// </summary>
        /// <param name="postion"></param>
        /// <param name="friend"></param>
        private void insertUserItem(int postion, ContextUser friend)
        {
            System.Drawing.Image img = null;
            // The avatar image is loaded from the entry's stored path, so a changed avatar shows
            // in the reinserted entry.
            img = FileHandler.GetImg(friend.Imgpath,VarType.user);
            String account = "";
            User ff = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
            account = ff.ACC;
            // The second column shows the account name, or the phone number when the account is
            // empty.
            if (string.IsNullOrEmpty(ff.ACC))
            {
                account = ff.PHONE;
            }
            // Status is always set to NotOnline, whatever the user's real presence.
            ChatListSubItem nclsi = new ChatListSubItem(friend.UserID, account, friend.Name, friend.Signature, (ChatListSubItem.UserStatus)(int)JustLib.UserStatus.NotOnline, img);

            nclsi.Tag = friend;
            clsiLst.Add(nclsi);

            // Only the first group of groupMemberLstBox is changed; the new entry goes in at
            // postion, the index delUserItem returned for the removed entry.
            groupMemberLstBox.Items[0].SubItems.Insert(postion, nclsi);
        }
        /// <summary>
        /// showpic关闭
        /// </summary>
        /// <param name="uid"></param>
        void showpic_OnClosePic(string uid)
        {
            // Called by a viewer as it closes, so showpiclst does not keep a window that no longer
            // exists.
            if (showpiclst.Contains(uid))
            {
                showpiclst.Remove(uid);
            }
        }
        /// <summary>
        /// 删除好友列表(资料修改头像同步)
        /// </summary>
        /// <param name="friend"></param>
        private int delUserItem(ContextUser friend)
        {
            // Returns -1 when no entry matches or when anything throws, and insertUserItem's
            // caller then appends instead of inserting.
            int index = -1;
            try
            {

                System.Drawing.Image img = null;
                img = FileHandler.GetImg(friend.Imgpath, VarType.user);
                User ff = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
                String account = ff.ACC;
                ChatListSubItem nclsi = new ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, (ChatListSubItem.UserStatus)(int)JustLib.UserStatus.NotOnline, img);
                if (string.IsNullOrEmpty(ff.ACC))
                {
                    account = ff.PHONE;
                }
                nclsi.Tag = friend;
                clsiLst.Add(nclsi);
                // Linear search of the first group, matching on the ContextUser kept in each
                // entry's Tag. For example, if the user sits at index 3, that entry is removed, 3
                // is returned, and the group shrinks by one until the caller inserts the fresh
                // entry back at 3.
                for (int i = 0; i < groupMemberLstBox.Items[0].SubItems.Count; i++)
                {
                    ChatListSubItem clsi = groupMemberLstBox.Items[0].SubItems[i];
                    ContextUser friend1 = (ContextUser)(clsi.Tag);
                    if (friend1.UserID.Equals(friend.UserID))
                    {
                        groupMemberLstBox.Items[0].SubItems.RemoveAt(i);
                        index = i;
                        // Only the first match is removed.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("好友删除失败", ex);
                return -1;
            }
            return index;

        }

        #endregion

        #region 控件事件

       

        /// <summary>
        /// Shows the contacts panel filling the area and hides the chat panel.
        /// </summary>
        private void BtnPerson_Click(object sender, EventArgs e)
        {
            pContactPerson.Visible = true;
            pContactPerson.Dock = DockStyle.Fill;
            pimtalk.Visible = false;
        }

        /// <summary>
        /// Shows the chat panel filling the area and hides both the contacts panel and panel5.
        /// </summary>
        private void BtnTalk_Click(object sender, EventArgs e)
        {
            pimtalk.Visible = true;
            pContactPerson.Visible = false;
            pimtalk.Dock = DockStyle.Fill;
            panel5.Visible = false;
        }

        private void pimtalk_Paint(object sender, PaintEventArgs e)
        {

        }

        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void pContactPerson_Paint(object sender, PaintEventArgs e)
        {

        }

       

        private void groupListBox1_Load(object sender, EventArgs e)
        {

        }
        private void groupMemberLstBox_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Places the emoticon form 5 px right of the cursor with its bottom edge at the cursor's
        /// height, then toggles its visibility. For example, with the cursor at (100, 500) and a
        /// form height of 200, the form moves to (105, 300).
        /// </summary>
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            Point p = Control.MousePosition;
            Point point1 = new Point(p.X + 5, Control.MousePosition.Y - emotionForm.Height);
            emotionForm.Location = point1;
            emotionForm.Visible = !emotionForm.Visible;
        }

        /// <summary>
        /// The group path runs only when no friend chat is open and a group is current; every other
        /// case goes to the friend path.
        /// </summary>
        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            if (currentfrineds == null && currentGroups != null)
            {
                try
                {
                    // Only the four listed image extensions can be chosen, and a null path means
                    // the user cancelled.
                    string filePath = FileHelper.GetFileToOpen2("请选择图片", null, new[] { ".jpg", ".bmp", ".png", ".gif" });
                    if (filePath == null)
                    {
                        return;
                    }

                    Image img = Image.FromFile(filePath);
                    // isemonte false marks a file picked from disk rather than an emoticon, so the
                    // send method uses the thumbnail as the preview.
                    isemonte = false;
                    // The extension is added without its dot before the send method adds it again
                    // with the dot. Because the list is cleared after each send, the dot-less form
                    // is entry 0 and is used to build file names. For example, picking a.png makes
                    // the list ["png", ".png"] and the stored name "<uuid>.png".
                    fileTypeList.Add(Path.GetExtension(filePath).Replace(".", ""));
                    savepic(img, Path.GetExtension(filePath));
                }
                catch (Exception ex)
                {
                    Log.Error("选择图片异常",ex);

                }
            }
            else {
                try
                {
                    // isDelFriend returns false when the friend row is gone, and sending is then
                    // refused with a message box.
                    if (!isDelFriend())
                    {
                        MessageBox.Show("好友已经被删除，不能再发送消息！");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("选择图片异常", ex);
                    return;
                }
                try
                {
                    string filePath = FileHelper.GetFileToOpen2("请选择图片", null, new[] { ".jpg", ".bmp", ".png", ".gif" });
                    if (filePath == null)
                    {
                        return;
                    }

                    Image img = Image.FromFile(filePath);
                    fileTypeList.Add(Path.GetExtension(filePath).Replace(".", ""));
                    isemonte = false;
                    SendPic(img, Path.GetExtension(filePath));
                }
                catch (Exception ex)
                {
                    Log.Error("选择图片异常", ex);

                }
            }
        }
        /// <summary>
        /// 判断好友是否被删除
        /// </summary>
        public bool isDelFriend()
        {
            // Returns true while a friends row still exists for the current chat's FRIENDID, and
            // false once it has been removed.
            Friends fre = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(currentfrineds.FRIENDID);
            if (fre == null)
            {
                return false;

            }
            return true;

        }

        /// <summary>
        /// 群界面图片选择事件
        /// </summary>
        /// <param name="img"></param>
        private void savepic(Image img, string picext)
        {

            fileTypeList.Add(picext);
            gmgidmsg = new GmGid();
            if (img != null)
            {
                if (fileTypeList.Count <= 0)
                {
                    fileTypeList.Add(picext);
                }
                // The original is saved under a random name. A thumbnail is then written next to
                // it under a second random name with the same extension.
                String filename = LYUUID.randomUUID();
                FileHandler.saveHeaderImg(img, filename, fileTypeList[0]);
                gmgidmsg.CONTENT = filename + "." + fileTypeList[0];
                string suolie = LYUUID.randomUUID();
                SysHandler.GetPicThumbnail(System.IO.Path.Combine(FileHandler.HeaderImagePath, filename + "." + fileTypeList[0]), System.IO.Path.Combine(FileHandler.HeaderImagePath, suolie + "." + fileTypeList[0]), 400, 300, 50);
                // uploadurl is a shared field naming the full-size file, which the send path uses
                // afterwards.
                uploadurl = filename + "." + fileTypeList[0];
                // For an emoticon, the preview name is the original file itself; for a file from
                // disk, it is the thumbnail.
                if (isemonte)//表情
                {
                    suoliePic = gmgidmsg.CONTENT;
                }
                else
                {
                    suoliePic = suolie + "." + fileTypeList[0];
                }

            }
            gmgidmsg.FROMID = GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.image;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = currentGroups.GID;
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 2;
            // The new row id is the table's current maximum plus one, read before the transaction
            // starts.
            gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
            gmdMsgCount++;
            //sessionstat
            SessionStat sessionstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sessionstat == null)
            {
                sessionstat = new SessionStat();
            }
            sessionstat.CONTENT = gmgidmsg.CONTENT;
            sessionstat.CRTTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionstat.FROMID = gmgidmsg.FROMID;
            sessionstat.MID = gmgidmsg.MID;
            sessionstat.MSGTYPE = gmgidmsg.MSGTYPE;
            sessionstat.SESSIONID = currentGroups.GID;
            sessionstat.STAT = gmgidmsg.STAT;
            sessionstat.STYPE = 2;// 会话类型 1=个人 2=群组
            sessionstat.TRADECODE = gmgidmsg.TRADECODE;
            sessionstat.UNREADCN = 0;
            try
            {
                // Delete-then-insert replaces the summary row, and the message insert runs in the
                // same transaction, so a failure rolls all three back. ReleaseTransaction runs in
                // every case.
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionstat);
                IMTalkDBDAO.BizDb.DaoGmGid.Insert(gmgidmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                Log.Error("数据插入错误",ex);
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();

            }
            // Clearing the list here is what keeps entry 0 equal to the current picture's
            // extension on the next pick.
            fileTypeList.Clear();
            // The message is drawn as a new row at the layout's current row count, and the input
            // box is emptied and refocused.
            groupupdateid(gmgidmsg, tableLayoutPanel1.RowCount, currentGroups);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            // gmgidmsg is a shared field, so the message is handed to the sending thread as its
            // start argument.
            new System.Threading.Thread(groupSend).Start(gmgidmsg);
        }

        /// <summary>
        /// 单聊发送图片
        /// </summary>
        private void SendPic(Image img, string imgext)
        {

            fileTypeList.Add(imgext);
            FriendMsg friendmsg = new FriendMsg();
            if (img != null)
            {

                // Same save and thumbnail steps as the group path, but the result is stored in a
                // FriendMsg.
                String filename = LYUUID.randomUUID();
                if (fileTypeList.Count <= 0)
                {
                    fileTypeList.Add(imgext);
                }
                FileHandler.saveHeaderImg(img, filename, fileTypeList[0]);
                string suolie = LYUUID.randomUUID();
                SysHandler.GetPicThumbnail(System.IO.Path.Combine(FileHandler.HeaderImagePath, filename + "." + fileTypeList[0]), System.IO.Path.Combine(FileHandler.HeaderImagePath,suolie + "." + fileTypeList[0]), 400, 300, 50);
                friendmsg.CONTENT = filename+"."+fileTypeList[0];
                uploadurl = filename + "." + fileTypeList[0];
                if (isemonte)//表情
                {
                    suoliePic = friendmsg.CONTENT;
                }
                else
                {
                    suoliePic = suolie + "." + fileTypeList[0];
                }
            }

            friendmsg.FROMID = GetCurrentUser.CurrentUser.UID;
            friendmsg.MID = LYUUID.randomUUID();
            friendmsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.image;
            friendmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            friendmsg.CRTTIME = friendmsg.OCCTIME;
            friendmsg.SESSIONID = currentfrineds.SESSIONID;
            friendmsg.STAT = "2";
            friendmsg.TRADECODE = 2;
            // The row id again comes from the current maximum plus one.
            friendmsg.OBJID = IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            //sessionstat
            SessionStat sessionstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(currentfrineds.SESSIONID);
            if (sessionstat == null)
            {
                sessionstat = new SessionStat();
            }
            sessionstat.CONTENT = friendmsg.CONTENT;
            sessionstat.CRTTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionstat.FROMID = friendmsg.FROMID;
            sessionstat.MID = friendmsg.MID;
            sessionstat.MSGTYPE = friendmsg.MSGTYPE;
            sessionstat.SESSIONID = friendmsg.SESSIONID;
            sessionstat.STAT = friendmsg.STAT;
            // A summary type of 1 marks a one-to-one session.
            sessionstat.STYPE = 1;// 会话类型 1=个人 2=群组
            sessionstat.TRADECODE = friendmsg.TRADECODE;
            sessionstat.UNREADCN = 0;
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionstat);
                IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(friendmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                // Unlike the group path, a rollback here is not logged. In both paths the message
                // is still shown and sent afterwards.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();

            AddFriendMsg(friendmsg, tableLayoutPanel1.RowCount, currentfrineds.FRIENDID);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            // isSend is set before the background thread starts transmitting the message.
            isSend = true;
            new System.Threading.Thread(friendssend).Start(friendmsg);

        }
        #endregion

       
    }
}
