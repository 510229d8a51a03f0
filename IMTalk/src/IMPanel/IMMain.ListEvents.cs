/*
 * Wires the friend, recent-chat and group list boxes of the main form to handlers that open a
 * conversation in the chat pane, edit group details, delete friends through the server and clear
 * recent records. The handlers share form state: currentfrineds or currentGroups marks the open
 * conversation, and newmsgHashFriends, newmsgHashGroup and newmsgSysnotify hold unread state that
 * sets the BtnTalk icon and tag. Server calls build a JSON body with oi, cd and ct, encode it with
 * the session's AES key and IV, send it through MessageDispatcher.transMessage, and accept only an
 * encrypted PUBACK whose ak is 0. Local database writes go through a Begin, Commit or Rollback,
 * then Release sequence on BizDb. Before opening a conversation, inittableLayoutPanel replaces the
 * message table, so messages are always added to a fresh panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Collections.Concurrent;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using ESBasic;
using IMComm.client;
using IMComm.model;
using IMComm.remotecall;
using IMSys;
using IMTalk.Dlg;
using IMTalk.Handler;
using IMTalk.IMPanel;
using IMTalk.Properties;
using JustLib;
using JustLib.UnitViews;
using IMComm;
using IMComm.database;
using IMTalk.Context;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {

        /// <summary>
        /// Subscribes the handlers in this partial class to the list box events; none of them runs
        /// until this has been called.
        /// </summary>
        private void InitEvent() {
            //好友列表相关事件
            this.userlsb.UserDoubleClicked += new CbGeneric<IUser>(friendListBox1_UserDoubleClicked);
            // Removal and info queries go to handlers that ask the server or the local database,
            // not only the UI.
            this.userlsb.RemoveUserClicked += new CbGeneric<IUser>(friendListBox1_RemoveUserClicked);
            this.userlsb.QueryUserInfoClicked += new CbGeneric<IUser>(friendListBox1_QueryUserInfoClicked);

            // The catalog-move, blacklist and remark handlers take the same callback shapes as
            // declared here.
            this.userlsb.FriendCatalogMoved += new CbGeneric<String, String, string>(friendListBox1_FriendCatalogMoved);
            this.userlsb.DelBlackClicked += new CbGeneric<IUser>(userlsb_DelBlackClicked);
            this.userlsb.ModifyUserRemarksClicked += new CbGeneric<IUser>(userlsb_ModifyUserRemarksClicked);
            //最近聊天相关事件
            this.recentlsb.DeleteRecordClicked += new CbGeneric<string, bool>(recentlsb_DeleteRecordClicked);
            // A single click on a recent unit reuses the double-click handler name for opening
            // that chat.
            this.recentlsb.UnitClicked += new CbGeneric<string, bool>(recentListBox1_UserDoubleClicked);
            this.recentlsb.DeleteAllRecordClicked += new CbGeneric<string, bool>(recentlsb_DeleteAllRecordClicked);
            //讨论组相关事件
            this.grouplsb.GroupDoubleClicked += new CbGeneric<IGroup>(groupListBox_GroupDoubleClicked);
            // Each group menu action gets the clicked IGroup, whose ID is a numeric group ID in
            // string form.
            this.grouplsb.QuitGroupClicked += new CbGeneric<IGroup>(groupListBox_QuitGroupClicked);
            this.grouplsb.ChatRecordClicked += new CbGeneric<IGroup>(groupListBox_ChatRecordClicked);
            this.grouplsb.GroupInfoClicked += new CbGeneric<IGroup>(grouplsb_GroupInfoClicked);
            this.grouplsb.GroupCodeClicked += new CbGeneric<IGroup>(grouplsb_GroupCodeClicked);
            // Remark editing rebuilds the group row and may redraw the open group chat.
            this.grouplsb.GroupModtifyClicked += new CbGeneric<IGroup>(grouplsb_GroupModtifyClicked);
        }
      
        /// <summary>
        /// Clears every recent-chat session and resets all unread state; both parameters are
        /// ignored and any exception is swallowed, so a failure leaves the list as it was with no
        /// message.
        /// </summary>
        private void recentlsb_DeleteAllRecordClicked(string obj1, bool obj2) {
            try {
                try {
                    // Session IDs are cleared in their own transaction; Release in finally runs
                    // after either commit or rollback.
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.clearSessionID();
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                } catch (Exception ex1) {
                    // A failed clear is rolled back silently, but the code below still rebuilds
                    // the recent list.
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                } finally {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
                // Hidden before InitRecent, so the friend-request row is not listed again.
                SysConfig.SetParameterValue("SysNotifyShow", "false");
                InitRecent();
                // With every record gone, the chat pane is hidden and no friend or group is left
                // open.
                pimtalk.Visible = false;
                currentfrineds = null;
                currentGroups = null;
                // Unread friend and group entries are dropped and the system notice is marked read
                // with no owner uid.
                newmsgHashFriends.Clear();
                newmsgSysnotify.read = 1;
                newmsgHashGroup.Clear();
                newmsgSysnotify.uid = "";
                // Tag "3" means nothing is unread and "4" means something is; with the counters
                // just cleared and read set to 1, the first branch is taken.
                if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1) {
                    BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息_选中1;
                    BtnTalk.Tag = "3";
                } else {
                    BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.QQ2;
                    BtnTalk.Tag = "4";
                }
            } catch (Exception ex) {
            }
        }

        private void RecentChat_UnitClicked(string unitID, bool isGroup) {
        }

        /// <summary>
        /// Loads the first page of chat history for a friend into tableLayoutPanel1 and refreshes
        /// the display name and avatar; the caller must set currentfrineds first, because this
        /// method writes to it directly.
        /// </summary>
        private void InitFriends(IMTalkDB.DBObject.Friends fs) {
            user = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(fs.FRIENDID);
            if (user != null) {
                fs.AVATARD = user.AVATARD;
                fs.FRIENDNACKNAME = user.NICK;
                // The fresh avatar and nickname are copied to both fs and currentfrineds so later
                // code sees them.
                currentfrineds.AVATARD = user.AVATARD;
                currentfrineds.FRIENDNACKNAME = user.NICK;
                string nick = user.NICK;
                IMTalkDB.DBObject.UserRemarks userr = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                if (userr != null)
                    nick = userr.NICK;
                // A saved remark name takes precedence over the user's own nickname.
                currentfrineds.FRIENDNACKNAME = nick;
            }
           
            pagerecord = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getFiendsMsgRecord(fs.SESSIONID.ToString());
            // Page count is rounded up, e.g. 45 records with pagecout 20 gives ceil(2.25) = 3
            // pages.
            pageAllCount = (int)Math.Ceiling(pagerecord * 1.0 / pagecout);
            // Only the first page is read: offset 0, pagecout rows.
            List<IMTalkDB.DBObject.FriendMsg> friendMsgs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(fs.SESSIONID.ToString(), 0, pagecout);
            // Reversed before display, so rows are added in the opposite order from the DAO's and
            // j counts in that order.
            friendMsgs.Reverse();
            for (int j = 0; j < friendMsgs.Count; j++) {
                AddFriendMsg(friendMsgs[j], j, fs.FRIENDID);
                // Ends up holding the OBJID of the first displayed message; if the page is empty
                // it keeps its previous value.
                pageObjid = friendMsgs[0].OBJID;
            }
            tableLayoutPanel1.Focus();
            // Updates this friend's message rows with 0 in its own transaction; a failure is
            // rolled back and not reported.
            try {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForid(fs.FRIENDID, 0);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            } catch (Exception ex1) {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            } finally {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }

        #region 修改群备注
        /// <summary>
        /// Edits the current user's nickname inside a group, then rebuilds the group's list entry
        /// and, if a group chat is open, redraws that chat.
        /// </summary>
        void grouplsb_GroupModtifyClicked(IGroup obj) {
            // Looks up the current user's membership row; if there is none, nothing happens.
            IMTalkDB.DBObject.GroupMember fs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(obj.ID), IMSocketContext.GetCurrentUser.CurrentUser.UID);
            if (fs != null) {
                // The dialog starts from the nickname stored locally.
                DlgModifyRemark dlgm = new DlgModifyRemark(long.Parse(obj.ID), fs.GROUPMEMBERNICK);
                if (dlgm.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    IMTalkDB.DBObject.Groups gs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(obj.ID));
                    string image = FileHandler.GetImgPath(gs.AVATARD, VarType.Group);
                    // The context is rebuilt from the database after the dialog closes, so it
                    // shows whatever the dialog saved.
                    GroupContext context = new GroupContext("" + gs.GID, gs.NAME, gs.MNGERID + "", gs.NOTICE, gs.MEMBERVER + "", image);
                    List<IMTalkDB.DBObject.GroupMember> memberlist = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(gs.GID));
                    // Member IDs are listed again from the local database so the row carries the
                    // full current membership.
                    context.MemberList.Clear();
                    foreach (IMTalkDB.DBObject.GroupMember gmember in memberlist) {
                        context.MemberList.Add(gmember.USERID + "");
                    }
                    {
                        // The old position is read before removal so the rebuilt row goes back
                        // into the same slot.
                        int indexID = grouplsb.GroupPostion(gs.GID + "");
                        grouplsb.RemoveGroup(gs.GID + "");
                        grouplsb.insertGroup(context, indexID);

                        // The member list on the left belongs to the open group, so it is only
                        // touched when a group is open.
                        if (currentGroups!=null) {//修改左侧界面
                            for (int i = 0; i < groupMemberLstBox.Items[0].SubItems.Count; i++) {
                                CCWin.SkinControl.ChatListSubItem sitem = groupMemberLstBox.Items[0].SubItems[i];
                                // The current user's row is taken out, reloaded with the new
                                // nickname and put back at the same index i.
                                if (sitem.ID.Equals(IMSocketContext.GetCurrentUser.CurrentUser.UID + "")) {
                                    groupMemberLstBox.Items[0].SubItems.Remove(sitem);
                                    fs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(obj.ID), IMSocketContext.GetCurrentUser.CurrentUser.UID);
                                    sitem.NicName = fs.GROUPMEMBERNICK;
                                    sitem.DisplayName = fs.GROUPMEMBERNICK;
                                    groupMemberLstBox.Items[0].SubItems.Insert(i, sitem);
                                    break;
                                }
                            }
                            // Redraws the group in currentGroups, which need not be the group that
                            // was just edited.
                            if (currentGroups != null) {
                                try {
                                    inittableLayoutPanel();
                                    tableLayoutPanel1.Controls.Clear();
                                    // A fresh table is created and emptied before the open group
                                    // is reloaded by its GID.
                                    IMTalkDB.DBObject.Groups grous = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                                    try {
                                        // A missing group returns early, leaving the newly created
                                        // table empty.
                                        if (grous == null)
                                            return;
                                        image = FileHandler.GetImgPath(grous.AVATARD, VarType.Group);
                                        GroupContext gcontext = new GroupContext("" + grous.GID, grous.NAME, grous.MNGERID + "", grous.NOTICE, grous.MEMBERVER + "", image);
                                        // Removing and re-adding at index 0 moves the group to the
                                        // top of the recent list.
                                        recentlsb.RemoveUnit(gcontext);
                                        recentlsb.AddRecentUnit(gcontext, 0);

                                        ucpanelhashtable.Clear();
                                        lblTips.Text = grous.NAME;
                                        panel5.Visible = true;
                                        panel9.Visible = true;
                                        panel9.Dock = DockStyle.Right;
                                        pimtalk.Visible = true;
                                        pimtalk.Dock = DockStyle.Fill;
                                        panel10.Visible = true;
                                        // Opening a group clears the friend selection, so only the
                                        // group is current.
                                        currentfrineds = null;
                                        currentGroups = grous;
                                        // isTransate is true when no translate record of type "2"
                                        // exists for this group; friend chats use type "1".
                                        isTransate = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(grous.GID, "2") == null;
                                        btnCall.Visible = false;
                                        friendsstrip.Visible = false;
                                        groupstrips.Visible = true;
                                        // groupinit then fills the chat pane from the reloaded
                                        // group.
                                        groupinit(grous);
                                    } catch (Exception ex) {
                                    }
                                } catch (Exception ex1) {
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the group's code picture in a modal dialog; nothing changes afterwards.
        /// </summary>
        void grouplsb_GroupCodeClicked(IGroup obj) {
            IMGroupCodePic src = new IMGroupCodePic(obj.ID);
            src.ShowDialog();
        }

        /// <summary>
        /// Opens the group info dialog and, only on OK, rebuilds the group's row and moves it to
        /// the top of the recent list.
        /// </summary>
        void grouplsb_GroupInfoClicked(IGroup obj) {
            IMShowGroupInfo infosrc = new IMShowGroupInfo(obj.ID);
            if (infosrc.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                // The group is read again from the database by GID so the row shows what the
                // dialog saved.
                infosrc.CurrentGroups = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.getGroupId(infosrc.CurrentGroups.GID);
                string image = FileHandler.GetImgPath(infosrc.CurrentGroups.AVATARD, VarType.Group);
                GroupContext context = new GroupContext("" + infosrc.CurrentGroups.GID, infosrc.CurrentGroups.NAME, infosrc.CurrentGroups.MNGERID + "", infosrc.CurrentGroups.NOTICE, infosrc.CurrentGroups.MEMBERVER + "", image);
                List<IMTalkDB.DBObject.GroupMember> memberlist = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(infosrc.CurrentGroups.GID);
                context.MemberList.Clear();
                foreach (IMTalkDB.DBObject.GroupMember gmember in memberlist) {
                    context.MemberList.Add(gmember.USERID + "");
                }
                {
                    // The position is kept so the rebuilt row replaces the old one in place.
                    int indexID = grouplsb.GroupPostion(infosrc.CurrentGroups.GID + "");
                    grouplsb.RemoveGroup(infosrc.CurrentGroups.GID + "");
                    grouplsb.insertGroup(context, indexID);
                    // Removing and re-adding at index 0 moves the group to the top of the recent
                    // list.
                    recentlsb.RemoveUnit(context);
                    recentlsb.AddRecentUnit(context, 0);
                }
            }
        }

        #region 好友列表
        /// <summary>
        /// Opens a chat with a friend: switches to the recent list, puts the friend at its top,
        /// clears the friend's unread state and loads the first page of history. Any exception is
        /// logged at debug level and the view is left as it was.
        /// </summary>
        private void friendListBox1_UserDoubleClicked(IUser friend) {
            try {
                // If this friend's chat is already open, it only switches to the recent list and
                // refreshes the talk button, without reloading history.
                if (currentfrineds != null && friend.ID.Equals("" + currentfrineds.FRIENDID)) {
                    recentlsb.Visible = true;
                    userlsb.Visible = false;
                    grouplsb.Visible = false;
                    BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人;
                    BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组;
                    if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1) {
                        BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息_选中1;
                        BtnTalk.Tag = "3";
                    } else {
                        BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.QQ2;
                        BtnTalk.Tag = "4";
                    }
                    return;
                }
                // Builds a new table and puts pimtalk back as the only child of
                // splitContainer2.Panel2.
                inittableLayoutPanel();
                tableLayoutPanel1.Controls.Clear();
                splitContainer2.Panel2.Controls.Clear();
                splitContainer2.Panel2.Controls.Add(pimtalk);
                tableLayoutPanel1.RowCount = 1;
                tableLayoutPanel1.ColumnCount = 1;
                tableLayoutPanel1.Size = panel10.Size;
                // The friend is looked up by numeric ID; Convert.ToInt32 throws on a non-numeric
                // ID, which the catch logs.
                IMTalkDB.DBObject.Friends fs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(friend.ID));
                // Unread state is cleared even when no friend row is found.
                newmsgHashFriends.Remove(friend.ID);
                recentlsb.SetTwinkleState(friend.ID + "", false, false);
                if (fs != null) {
                    string nick = fs.FRIENDNACKNAME;
                    // isTransate is true when no translate record of type "1" exists for this
                    // friend.
                    isTransate = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(fs.FRIENDID, "1") == null;
                    MIVATIX.DBComm.DBObject.User friendUser = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(fs.FRIENDID);
                    // The nickname from the user table replaces the one stored on the friend row,
                    // and a remark replaces both.
                    nick = friendUser.NICK;
                    IMTalkDB.DBObject.UserRemarks userr = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(friendUser.UID);
                    if (userr != null)
                        nick = userr.NICK;
                    string image = "";
                    lblTips.Text = nick;
                    image = FileHandler.GetImgPath(friendUser.AVATARD, VarType.User);
                    ContextUser cuser = new ContextUser(fs.FRIENDID + "", "", nick, fs.SESSIONID + "", "", image, "");
                    cuser.UserStatus = UserStatus.Online;
                    // Whether the friend is already in the recent list or not, it ends up at index
                    // 0; an existing entry is removed first so it is not listed twice.
                    bool exists = recentlsb.GetConstructRecent(cuser);
                    if (exists) {
                        recentlsb.RemoveUser(fs.FRIENDID + "");
                        recentlsb.AddRecentUnit(cuser, 0);
                    } else {
                        recentlsb.AddRecentUnit(cuser, 0);
                    }
                    // Must come before InitFriends, which writes the refreshed nickname and avatar
                    // into currentfrineds.
                    currentfrineds = fs;
                    ucpanelhashtable.Clear();
                    panel5.Visible = true;
                    pimtalk.Visible = true;
                    panel9.Dock = DockStyle.None;
                    pimtalk.Dock = DockStyle.Fill;
                    panel10.Visible = true;
                    panel12.Dock = DockStyle.Fill;
                    panel12.BackColor = System.Drawing.Color.Red;
                    friendsstrip.Visible = true;
                    groupstrips.Visible = false;
                    btnCall.Visible = true;
                    InitFriends(currentfrineds);
                    // The group selection is cleared only after the friend chat has been loaded.
                    currentGroups = null;
                }
                // The recent list is shown even if the friend row was missing.
                recentlsb.Visible = true;
                userlsb.Visible = false;
                grouplsb.Visible = false;
                BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人;
                BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组;
                // Tag "3" when nothing is unread and the system notice is read, otherwise "4" with
                // the other icon.
                if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1) {
                    BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息_选中1;
                    BtnTalk.Tag = "3";
                } else {
                    BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.QQ2;
                    BtnTalk.Tag = "4";
                }
            } catch (Exception ex) {
                IMLog.Log.Debug("", ex);
            }
        }

        /// <summary>
        /// Deletes a friend after a confirmation prompt: sends a request to the server and, once
        /// accepted, removes the friend from the local database and both lists.
        /// </summary>
        private void friendListBox1_RemoveUserClicked(IUser friend) {
            string uid = friend.ID;
            // The ID "0" and the current user's own ID are rejected with a message.
            if (uid.Equals("0") || Convert.ToInt32(uid) == IMSocketContext.GetCurrentUser.CurrentUser.UID) {
                MessageBox.Show("不能删除本人", "提示");
                return;
            }
            IMTalkDB.DBObject.Friends fs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(uid));
            // Returns silently if the friend is not stored locally.
            if (fs == null)
                return;
            // The chat pane is hidden before the prompt whenever the open chat is this friend,
            // even if the user then cancels.
            if (currentfrineds != null && fs.FRIENDID == currentfrineds.FRIENDID) {
                pimtalk.Visible = false;
            }
            MIVATIX.DBComm.DBObject.User friendUser = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            // The prompt shows the user table nickname and falls back to the nickname on the
            // friend row.
            if (MessageBox.Show("确定要删除好友【" + (friendUser != null ? friendUser.NICK : fs.FRIENDNACKNAME) + "】", "删除好友", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
                try {
                    // Command 17 with rui set to the friend ID; oi is a new UUID that also becomes
                    // the packet's message ID.
                    string oi = IMSys.LYUUID.randomUUID();
                    JObject jobj = new JObject();
                    jobj.Add("oi", oi);
                    jobj.Add("cd", 17);
                    JObject ct = new JObject();
                    ct.Add("rui", fs.FRIENDID);
                    jobj.Add("ct", ct);
                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, jobj);

                    encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    encoder.setMessageID(oi);

                    DataPacketDecoder decoded = MessageDispatcher.transMessage(encoder);
                    // A missing reply or one that is not a PUBACK raises an IOException, which the
                    // outer catch turns into a failure message.
                    if (decoded == null || decoded.getMessageType() != MessageType.PUBACK) {
                        throw new IOException("服务器连接哪去了！");
                    }
                    // A reply that is not encrypted is also treated as a failure.
                    if (!decoded.isEncrypt()) {
                        throw new IOException("必须加密，不加密关闭！");
                    }

                    JObject jobj1 = decoded.getJObject();
                    // ak "0" is success; any other ak shows the server's ad text as an error.
                    if (jobj1["ak"] != null && jobj1["ak"].ToString().Equals("0")) {
                        try {
                            // Remarks and the friend row are deleted together, so a failure rolls
                            // both back.
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(fs.FRIENDID);
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.delUID(fs.FRIENDID);
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                        } catch (Exception ex1) {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                        } finally {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        // The list rows are removed after the transaction block whether it
                        // committed or rolled back.
                        userlsb.RemoveUser(fs.FRIENDID + "");
                        recentlsb.RemoveUser(fs.FRIENDID + "");
                        // Clears the open conversation if it was this friend.
                        if (currentfrineds != null && currentfrineds.FRIENDID == fs.FRIENDID) {
                            currentfrineds = null;
                        }
                        MessageBox.Show("好友删除成功", "提示");
                    } else {
                        MessageBox.Show("好友删除异常" + jobj1["ad"].ToString(), "提示");
                    }
                } catch (Exception ex) {
                    MessageBox.Show("好友删除失败" + ex.Message, "提示");
                }
            }
        }

        /// <summary>
        /// Opens the friend info dialog for a user stored locally; an unknown user does nothing.
        /// </summary>
        private void friendListBox1_QueryUserInfoClicked(IUser friend) {
            string uid = friend.ID;
            MIVATIX.DBComm.DBObject.User friendUser = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            if (friendUser == null)
                return;
            IMFriendInfo infosrc = new IMFriendInfo(friendUser);
            infosrc.ShowDialog();
        }
        #endregion

        #region 群讨论组
        /// <summary>
        /// Creates a new message table each time, places it as the only child of panel10 and
        /// empties the send box; callers then fill the new table.
        /// </summary>
        void inittableLayoutPanel() {
            // The field is replaced, so any earlier table is dropped from panel10 by the Clear
            // below.
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.BackColor = System.Drawing.Color.White;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(8, 0, 5, 0);
            // It starts with no rows; rows are added as messages are appended.
            tableLayoutPanel1.RowCount = 0;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(495, 10);
            tableLayoutPanel1.TabIndex = 139;
            panel10.Controls.Clear();
            panel10.Controls.Add(tableLayoutPanel1);
            // Clearing the send box here means switching conversations drops any unsent text.
            chatBoxSend.Text = "";
        }
        

        //帐号群资料
        static void downloadGroupMenmber(long groupID) {
            //拉取数据
            long pg = 0;
            // Downloads every member of a group page by page with command 231, then saves the
            // whole list locally in one call after the loop. nxt starts at 1 so at least one page
            // is requested; any error throws an IOException and nothing is saved.
            int nxt = 1;
            // Initial capacity 200 only sets the starting size; the list grows as needed.
            List<IMComm.model.GroupMember> memberlist = new List<IMComm.model.GroupMember>(200);

            do {
                /*
                 *{"cd":231,"ct":{"pg":0,"gu":0},"oi":"DE4527BCADF14FF08B306B06C54C516C"}
                 */
                JObject jobj = new JObject();
                // Each page request gets its own UUID as oi and message ID.
                string oi = IMSys.LYUUID.randomUUID();
                jobj.Add("oi", oi);
                jobj.Add("cd", 231);
                JObject ct = new JObject();
                // pg is the page cursor sent to the server: 0 on the first request, then whatever
                // the previous reply returned.
                ct.Add("pg", pg);
                ct.Add("gu", groupID);
                jobj.Add("ct", ct);
                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, jobj);

                encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(oi);

                // The call blocks until a reply is decoded or returns null, which is treated as a
                // lost connection.
                DataPacketDecoder decoded = MessageDispatcher.transMessage(encoder);
                if (decoded == null || decoded.getMessageType() != MessageType.PUBACK) {//得到 PUBACK
                    throw new IOException("服务器连接哪去了！");
                }

    
                if (!decoded.isEncrypt()) {
                    throw new IOException("必须加密，不加密关闭！");
                }
               
                JObject jobj1 = decoded.getJObject();
                // A missing ak or ad field makes this throw before the ak check.
                int ak = Convert.ToInt32(jobj1["ak"].ToString());
                string ad = jobj1["ad"].ToString();
                if (ad == null) {
                    ad = "服务器啥也没返回！";
                }
                // A non-zero ak aborts the whole download with the server's ad text.
                if (ak != 0) {
                    throw new IOException(ad);
                }
                //处理数据
                
                jobj1 = JObject.Parse(jobj1["ct"].ToString());
                if (jobj1 == null) {
                    throw new IOException("获取群列表无属性ct");
                }
                
                // The reply gives the next cursor and whether more pages follow, e.g. pg 1 with
                // nxt 1 asks for another page, and nxt 0 ends the loop.
                pg = long.Parse(jobj1["pg"].ToString());
                nxt = Convert.ToInt32(jobj1["nxt"].ToString());
                // ls holds this page's members as a JSON array.
                JArray jarr = (JArray)JsonConvert.DeserializeObject(jobj1["ls"].ToString());
                if (jarr == null) {
                    throw new IOException("获取群列表无属性ls");
                }
                for (int i = 0; i < jarr.Count; i++) {
                    JObject jobj2 = (JObject)jarr[i];

                    IMComm.model.GroupMember members = new IMComm.model.GroupMember();

                    IMComm.model.User user = null;
                    members.setGroupID(groupID);
                    // uid is required; a zero uid aborts the download.
                    members.setUserID(long.Parse(jobj2["uid"].ToString()));
                    if (members.getUserID() == 0) {
                        throw new IOException("获取群成员无属性uid");
                    }
                    if (jobj2["nm"] != null) {
                        members.setNick(jobj2["nm"].ToString());
                    }
                   
                    // An existing local user record is reused; otherwise a new one is built with
                    // only the user ID.
                    user = IMComm.database.LocalData.queryUserFromUserID(members.getUserID());
                    //检查下user是否在数据库里面，以及检查下 下载该user的 头像
                    if (user == null) {
                        user = new IMComm.model.User();
                        user.setUserID(members.getUserID());
                    }
                    // The page's nm field overwrites the user's nickname, so local nicknames
                    // follow the server.
                    user.setNick(jobj2["nm"].ToString());
                    if (user.getNick() == null) {
                        throw new IOException("获取群成员无属性nm");
                    }
                    members.setUser(user);
                    // When an avatar URL is present, a download job is queued and the worker is
                    // signalled through downfileEvent.
                    if (jobj2["au"] != null) {
                        user.setAvatar(jobj2["au"].ToString());
                        //下载头像
                        Hashtable htable = new Hashtable();
                        htable.Add("fu", jobj2["au"].ToString());
                        htable.Add("futype", 1);
                        // usertype 10 marks the job as a group and member avatar; groupsid and acc
                        // tell the worker which group and user it belongs to.
                        htable.Add("usertype", 10);//群和成员头像
                        htable.Add("acc", "" + members.getUserID());
                        htable.Add("groupsid", "" + members.getGroupID());
                        DownFileTask.downfileQueue.Enqueue(htable);
                        DownFileTask.downfileEvent.Set();
                    }
                    // Every downloaded member is stored with status 0 and added to the list saved
                    // after the last page.
                    members.setStatus(0);
                    memberlist.Add(members);
                }

            } while (nxt == 1);
            //群成员数据保存到数据库
            IMComm.database.LocalData.saveGroupMemberList(groupID, memberlist);
            
        }
        #endregion
    }
}
