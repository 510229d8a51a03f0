/*
 * Handles events from the contact, group and recent lists of the main chat window, and fills those
 * three lists from the local database at startup. Handlers that change the view read friends,
 * users, remarks, groups and session stats, then rebuild the chat area for the chosen friend or
 * group. The fields currentfrineds and currentGroups hold that choice, and each handler that picks
 * one clears the other. initUser must run before InitFriends, because the blacklst field it loads
 * is read while friends and blacklisted users are added. The handlers that switch to the recent
 * list, and InitRecent, end by setting BtnTalk's icon and Tag from the unread maps and the notice
 * read flag.
 */
using System;
using System.Collections.Generic;
using IMSys;
using MIVATIX.DBComm;
using System.Drawing;
using System.Windows.Forms;
using MIVATIX.DBComm.DBObject;
using JustLib;
using IMTalk.Context;
using Lanletec.EAP.DB.SQLite;
using MessageBox = System.Windows.Forms.MessageBox;
using Newtonsoft.Json.Linq;
using IMTalkDB.DBObject;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// 同意好友申请
        /// </summary>
        private void ucApproval_onAgree(object ucapproval, string acc)
        {
            // The work is wrapped in a delegate and queued with BeginInvoke below, so the controls
            // are touched on the UI thread. acc is the friend ID as a string. A non-numeric acc
            // makes Convert.ToInt32 throw, which the first catch logs, and f stays null.
            Glass.SafeInvoke agreeInvoke = new Glass.SafeInvoke(() =>
            {
                // f is declared outside both try blocks so the second block can still reset the
                // view when loading failed. With f null, that block only clears the chat area and
                // switches to the recent list.
                Friends f = null;
                try
                {
                    f = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(acc));
                    if (f != null)
                    {
                        agreeFriends(f.FRIENDID, f.SESSIONID);
                        // The friend is added to the contact list only when userlsb does not
                        // already hold that ID, so a second agree for the same account does not
                        // list the friend twice.
                        if (!userlsb.ContainsUser(f.FRIENDID + ""))
                        {
                            string nackname = "";
                            User User = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
                            nackname = User.NICK;
                            string imgpth = FileHandler.GetImgPath(User.AVATARD, VarType.UserMiddeHeadIcon);
                            // The display name starts as the user's NICK and is replaced by the
                            // remark NICK when a remark row exists for that UID. Every name built
                            // in this file follows the same order.
                            UserRemarks userRemarksmod = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(User.UID);
                            if (userRemarksmod != null)
                            {
                                nackname = userRemarksmod.NICK;
                            }

                            ContextUser ctu = new ContextUser(f.FRIENDID + "", "", nackname, f.SESSIONID + "", "", imgpth, "");
                            ctu.UserStatus = UserStatus.Online;
                            userlsb.AddUser(ctu);
                        }
                    }
                }
                catch (Exception ex)
                {
                    IMLog.Log.Debug("", ex);
                }

                try
                {
                    // The selection is cleared before the rebuild, so if anything below throws, no
                    // stale friend stays current.
                    currentfrineds = null;

                    // The chat area is rebuilt as one table cell sized to panel10, and only
                    // pimtalk is left in splitContainer2's second panel.
                    inittableLayoutPanel();
                    tableLayoutPanel1.Controls.Clear();
                    splitContainer2.Panel2.Controls.Clear();
                    splitContainer2.Panel2.Controls.Add(pimtalk);
                    tableLayoutPanel1.RowCount = 1;
                    tableLayoutPanel1.ColumnCount = 1;
                    tableLayoutPanel1.Size = panel10.Size;
                    // The accepted account's unread entry is removed and its recent row stops
                    // flashing, so it no longer counts toward the unread icon below.
                    newmsgHashFriends.Remove(acc);
                    recentlsb.SetTwinkleState(acc, false, false);

                    if (f != null)
                    {
                        string nackname = f.FRIENDNACKNAME;
                        // isTransate is true when no translate record of type "1" exists for this
                        // friend. Groups use type "2" in groupListBox_GroupDoubleClicked.
                        isTransate = IMTalkDBDAO.BizDb.DaoTranslate.getUID(f.FRIENDID, "1") == null;

                        User User = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
                        nackname = User.NICK;
                        UserRemarks userRemarksmod = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(User.UID);
                        if (userRemarksmod != null)
                        {
                            nackname = userRemarksmod.NICK;
                        }

                        string imgpth = "";
                        lblTips.Text = nackname;
                        imgpth = FileHandler.GetImgPath(User.AVATARD, VarType.UserMiddeHeadIcon);

                        ContextUser ctu = new ContextUser(f.FRIENDID + "", "", nackname, f.SESSIONID + "", "", imgpth, "");
                        ctu.UserStatus = UserStatus.Online;
                        // If the friend already has a recent row, it is removed first, so
                        // AddRecentUnit at index 0 moves it to the top instead of adding a second
                        // row.
                        if (recentlsb.GetConstructRecent(ctu))
                        {
                            recentlsb.RemoveUser(f.FRIENDID + "");
                        }
                        recentlsb.AddRecentUnit(ctu, 0);

                        currentfrineds = f;
                        // ucpanelhashtable is emptied each time a friend or group is opened.
                        ucpanelhashtable.Clear();
                        panel5.Visible = true;
                        pimtalk.Visible = true;
                        panel9.Dock = DockStyle.None;
                        pimtalk.Dock = DockStyle.Fill;
                        panel10.Visible = true;
                        panel12.Dock = DockStyle.Fill;
                        panel12.BackColor = Color.Red;
                        friendsstrip.Visible = true;
                        groupstrips.Visible = false;
                        btnCall.Visible = true;
                        // currentfrineds is set before InitFriends(currentfrineds) runs, and
                        // currentGroups is cleared after it, so only the friend is selected.
                        InitFriends(currentfrineds);
                        currentGroups = null;
                    }

                    recentlsb.Visible = true;
                    userlsb.Visible = false;
                    grouplsb.Visible = false;
                    BtnPerson.BackgroundImage = Properties.Resources.联系人;
                    BtnGroup.BackgroundImage = Properties.Resources.群组;
                    // BtnTalk gets Tag "3" and the selected icon only when both unread maps are
                    // empty and the notice flag read is 1. For example, if newmsgHashGroup holds
                    // one group ID, the result is Tag "4" and the QQ2 icon.
                    if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1)
                    {
                        BtnTalk.BackgroundImage = Properties.Resources.消息_选中1;
                        BtnTalk.Tag = "3";
                    }
                    else
                    {
                        BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                        BtnTalk.Tag = "4";
                    }
                }
                catch (Exception ex)
                {
                    IMLog.Log.Debug("", ex);
                }
            });
            // BeginInvoke returns at once. Errors inside the delegate are logged by its own catch
            // blocks and never reach the caller.
            this.BeginInvoke(agreeInvoke);
        }

        /// <summary>
        /// 清空系统通知
        /// </summary>
        private void sysnofify_OnClearRecord()
        {
            // The stored system notices are deleted in one transaction, which is rolled back on
            // any failure and always released. The approval panel is then emptied even when the
            // delete was rolled back.
            Glass.SafeInvoke clearInvoke = new Glass.SafeInvoke(() =>
            {
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoVerify.clearSysNotify();
                    IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception)
                {
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }

                // The null check lets this run before the approval panel has been created.
                if (approvalinit != null)
                {
                    approvalinit.Controls.Clear();
                }
            });
            this.BeginInvoke(clearInvoke);
        }

        /// <summary>
        /// 删除最近联系记录
        /// </summary>
        private void recentlsb_DeleteRecordClicked(string obj1, bool obj2)
        {
            // A positive ID is a friend or group row, and its session stat is deleted. Any other
            // value is the notice row. obj2 is not used.
            string id = obj1;
            if (Convert.ToInt32(id) > 0)
            {
                try
                {
                    // The ID is looked up both as a friend and as a group, and each match has its
                    // session stat row deleted: a friend by its SESSIONID, a group by its GID.
                    Friends f = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(id));
                    Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(id));
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    if (f != null)
                    {
                        IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(f.SESSIONID);
                    }
                    if (g != null)
                    {
                        IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(g.GID);
                    }
                    IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception)
                {
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }

                // Here only the chat pane is hidden and both selections are cleared; the recent
                // row itself is not removed by this code.
                pimtalk.Visible = false;
                currentfrineds = null;
                currentGroups = null;
                return;
            }

            // Deleting the notice row stores SysNotifyShow as "false". InitRecent reads this value
            // and leaves the notice out on the next load.
            SysConfig.SetParameterValue("SysNotifyShow", "false");
            approvalinit.Visible = false;
            currentfrineds = null;
            currentGroups = null;
        }

        /// <summary>
        /// 双击群组
        /// </summary>
        private void groupListBox_GroupDoubleClicked(IGroup group)
        {
            try
            {
                // Double-clicking the group already open only switches to the recent list and
                // refreshes the icons, without rebuilding the chat area. GID is compared as a
                // string with group.ID.
                if (currentGroups != null && currentGroups.GID.ToString().Equals(group.ID))
                {
                    recentlsb.Visible = true;
                    userlsb.Visible = false;
                    grouplsb.Visible = false;
                    if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1)
                    {
                        BtnTalk.BackgroundImage = Properties.Resources.消息_选中1;
                        BtnTalk.Tag = "3";
                    }
                    else
                    {
                        BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                        BtnTalk.Tag = "4";
                    }
                    BtnPerson.BackgroundImage = Properties.Resources.联系人;
                    BtnGroup.BackgroundImage = Properties.Resources.群组;
                    return;
                }

                inittableLayoutPanel();
                tableLayoutPanel1.Controls.Clear();
                splitContainer2.Panel2.Controls.Clear();
                splitContainer2.Panel2.Controls.Add(pimtalk);
                // The ID conversion and the lookup run before the inner try, so their exceptions
                // fall to the outer catch.
                Groups gsm = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(group.ID));
                try
                {
                    newmsgHashGroup.Remove(group.ID.ToString());
                    // When the group no longer exists locally, the method returns after the chat
                    // area has been cleared and the unread entry removed. The list switch and icon
                    // update below are skipped.
                    if (gsm == null)
                    {
                        return;
                    }

                    string imgpth = "";
                    imgpth = FileHandler.GetImgPath(gsm.AVATARD, VarType.GroupMiddeHeadIcon);
                    GroupContext gp = new GroupContext(gsm.GID + "", gsm.NAME, gsm.MNGERID + "", gsm.NOTICE, gsm.MEMBERVER + "", imgpth);
                    // RemoveUnit followed by AddRecentUnit at 0 moves the group's recent row to
                    // the top.
                    recentlsb.RemoveUnit(gp);
                    recentlsb.AddRecentUnit(gp, 0);
                    ucpanelhashtable.Clear();
                    lblTips.Text = gsm.NAME;
                    panel5.Visible = true;
                    panel9.Visible = true;
                    panel9.Dock = DockStyle.Right;
                    pimtalk.Visible = true;
                    pimtalk.Dock = DockStyle.Fill;
                    panel10.Visible = true;
                    // The friend selection is cleared and the group is made current, the reverse
                    // of ucApproval_onAgree.
                    currentfrineds = null;
                    currentGroups = gsm;
                    isTransate = IMTalkDBDAO.BizDb.DaoTranslate.getUID(gsm.GID, "2") == null;
                    // The call button and the friend toolbar are hidden and the group toolbar is
                    // shown.
                    btnCall.Visible = false;
                    friendsstrip.Visible = false;
                    groupstrips.Visible = true;
                    groupinit(gsm);
                }
                catch (Exception)
                {
                }

                recentlsb.Visible = true;
                userlsb.Visible = false;
                grouplsb.Visible = false;
                if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1)
                {
                    BtnTalk.BackgroundImage = Properties.Resources.消息_选中1;
                    BtnTalk.Tag = "3";
                }
                else
                {
                    BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                    BtnTalk.Tag = "4";
                }
                BtnPerson.BackgroundImage = Properties.Resources.联系人;
                BtnGroup.BackgroundImage = Properties.Resources.群组;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 退出群组
        /// </summary>
        private void groupListBox_QuitGroupClicked(IGroup group)
        {
            try
            {
                // If the user declines the confirmation, the method returns before any lookup or
                // request.
                if (!ESBasic.Helpers.WindowsHelper.ShowQuery(string.Format("您确定要退出群{0}({1})吗？", group.ID, group.Name)))
                {
                    return;
                }

                Groups gsm = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(group.ID));
                // The owner (MNGERID equal to the current UID) may quit only when the group lists
                // at most one member. With two or more members, the quit is refused here and no
                // request is sent.
                if (gsm != null && gsm.MNGERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    List<GroupMember> gmlst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(group.ID));
                    if (gmlst.Count > 1)
                    {
                        MessageBox.Show("群主不能退群！", "失败成功");
                        return;
                    }
                }

                // The request carries code 63, a fresh UUID as "oi" and the group ID as a number
                // under "ct"; for example, group "1001" becomes "gid":1001. The same UUID is set
                // below as the packet's message ID. long.Parse throws on a non-numeric ID, and the
                // outer catch takes that.
                string messageId = LYUUID.randomUUID();
                JObject request = new JObject();
                request.Add("cd", 63);
                request.Add("oi", messageId);
                JObject content = new JObject();
                content.Add("gid", long.Parse(group.ID));
                request.Add("ct", content);

                // The packet is built as a PUBLISH, encrypted with the session's AES key and IV,
                // and sent through transMessage, which returns the reply decoder.
                IMComm.client.DataPacketEncoder encoder = new IMComm.client.DataPacketEncoder(IMComm.client.MessageType.PUBLISH, false, request, null);
                encoder.encode(IMComm.client.MessageDispatcher.imSession.getAesKey(), IMComm.client.MessageDispatcher.imSession.getAesIV(), IMComm.client.MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(messageId);
                IMComm.client.DataPacketDecoder decoder = IMComm.client.MessageDispatcher.transMessage(encoder);
                // A missing reply, a reply other than PUBACK, or an unencrypted reply throws
                // IOException. The outer catch shows it as a timeout, with the exception message.
                if (decoder == null || decoder.getMessageType() != IMComm.client.MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (!decoder.isEncrypt())
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }

                JObject response = decoder.getJObject();
                // The local group, list entry and recent row are removed, and the success shown,
                // only when the reply carries "ak".
                if (response["ak"] != null)
                {
                    // The local group row is deleted in its own transaction. The list and recent
                    // entries below are removed, and success is shown, even if that delete rolled
                    // back.
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoGroups.delGroup(long.Parse(group.ID));
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }

                    // The recent row is removed with RemoveUser and the group ID, the same call
                    // used for friend IDs.
                    grouplsb.RemoveGroup(group.ID);
                    recentlsb.RemoveUser(group.ID.ToString());

                    MessageBox.Show(string.Format("您已经退出群{0}({1})。", group.ID, group.Name), "成功！");
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method ends here with the same timeout caption, including
                // parse errors and rejected replies.
                CCWin.MessageBoxEx.Show("请求超时！" + ex.Message, "数据请求超市");
            }
        }

        private void groupListBox_ChatRecordClicked(IGroup group)
        {
        }

        #region 主界面中各组件的初始化

        /// <summary>
        /// 初始化好友控件
        /// </summary>
        private void initUser()
        {

            // The friend map is emptied before the blacklist entry is added, so each call rebuilds
            // it from the database.
            IMSocketContext.GetCurrentUser.FriendDicationary.Clear();
            // blacklst is kept in a field because FriendsAdd and addBlacklst read it later.
            // initUser must run before InitFriends so they see the current list.
            blacklst = IMTalkDBDAO.BizDb.DaoBlackList.getLst();
            List<string> xu = new List<string>();
            for (int i = 0; i < blacklst.Count; i++)
            {
                xu.Add(blacklst[i].BLACKUID.ToString());
            }


            // Blacklisted UIDs are stored as strings under the key "黑名单", the same catalog name
            // that addBlacklst gives those users' list entries.
            IMSocketContext.GetCurrentUser.FriendDicationary.Add("黑名单", xu);
            userlsb.CurrentUser = IMSocketContext.GetCurrentUser;
          
        }

       
        /// <summary>
        /// 初始化好友列表
        /// </summary>
        private void InitFriends()
        {
            // Friends not in the blacklist are added first, then blacklisted ones under their own
            // catalog, and then the tree's root is expanded.
            List<Friends> userList = IMTalkDBDAO.BizDb.DaoFriends.getFriendsList();
            FriendsAdd(userList);
            addBlacklst(blacklst);
            userlsb.ExpandRoot();
        }

        /// <summary>
        /// 添加黑名单
        /// </summary>
        private void addBlacklst(List<Blacklist> blacklst)
        {
            // A blacklisted UID is shown only when it is also in the friends table, because the
            // entry needs the friend's session ID. The user and remark lookups still run for UIDs
            // that are not friends.
            for (int i = 0; i < blacklst.Count; i++)
            {
                Blacklist itemUser = (Blacklist)blacklst[i];

                string nackname = "";

                User User = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(itemUser.BLACKUID);
                nackname = User.NICK;
                UserRemarks userRemarksmod = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(User.UID);

                if (userRemarksmod != null)
                {
                    nackname = userRemarksmod.NICK;
                }

                string imgpth = "";

                imgpth = FileHandler.GetImgPath(User.AVATARD, VarType.UserMiddeHeadIcon);

                 Friends f = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(itemUser.BLACKUID);

                 if (f != null)
                 {
                     ContextUser ctu = new ContextUser(itemUser.BLACKUID + "", "", nackname, f.SESSIONID+"", "", imgpth, "");
                     // DefaultFriendCatalog files this entry under the "黑名单" catalog that initUser
                     // created.
                     ctu.DefaultFriendCatalog = "黑名单";
                     ctu.UserStatus = UserStatus.Online;
                     userlsb.AddUser(ctu);
                 }
                
            }
        
        }

        /// <summary>
        /// Every friend whose ID is not in blacklst is added. Each friend scans the whole
        /// blacklist, so F friends and B entries cost up to F×B comparisons.
        /// </summary>
        private void FriendsAdd(List<Friends> userList)
        {
            for(int i=0;i<userList.Count;i++)
            {
                Friends itemFrind = (Friends)userList[i];

                Blacklist ff =blacklst.Find(delegate(Blacklist bl) { return (itemFrind.FRIENDID == bl.BLACKUID); });
                if (ff == null)
                {
                    string nackname = "";

                    User User = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(itemFrind.FRIENDID);
                    nackname = User.NICK;
                    UserRemarks userRemarksmod = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(User.UID);

                    if (userRemarksmod != null)
                    {
                        nackname = userRemarksmod.NICK;
                    }

                    string imgpth = "";

                    imgpth = FileHandler.GetImgPath(User.AVATARD, VarType.UserMiddeHeadIcon);

                    // A friend with a non-empty AVATARD has its session ID queued in refreshlst.
                    // addGroup queues a group when its AVATARD is empty.
                    if (!string.IsNullOrEmpty(User.AVATARD))
                    {
                        refreshlst.Add(itemFrind.SESSIONID + "");
                    }

                    ContextUser ctu = new ContextUser(itemFrind.FRIENDID + "", "", nackname, itemFrind.SESSIONID + "", "", imgpth, "");
                    ctu.UserStatus = UserStatus.Online;
                    // The entry for the current user's own ID goes through the two-argument
                    // AddUser with 0; every other friend uses the one-argument form.
                    if (itemFrind.FRIENDID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                    {
                        userlsb.AddUser(ctu,0);
                    }
                    else
                    {
                        userlsb.AddUser(ctu);
                    }
                }
            }
        }


        /// <summary>
        /// 初始化群组控件
        /// </summary>
        private void InitGroup()
        {
            // The group list is initialized with the current user and an empty second argument
            // before every stored group is added.
            grouplsb.Initialize(IMSocketContext.GetCurrentUser, "");
            List<Groups> grouplist = IMTalkDBDAO.BizDb.DaoGroups.getAllList();
            for (int i = 0; i < grouplist.Count; i++)
            {
                addGroup(grouplist[i]);
            }
        }

        /// <summary>
        /// Builds one group entry. Its member count is the number of GroupMember rows, so three
        /// rows give "3", and its MemberList holds those members' user IDs as strings.
        /// </summary>
        private void addGroup(Groups groups)
        {
            string img = "";
            img = FileHandler.GetImgPath(groups.AVATARD,VarType.GroupMiddeHeadIcon);

            if (string.IsNullOrEmpty(groups.AVATARD))
            {
                refreshlst.Add(groups.GID + "");
            }

            List<GroupMember> gmlst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(groups.GID);

            GroupContext group = new GroupContext(groups.GID + "", groups.NAME, groups.MNGERID + "", groups.NOTICE, gmlst.Count + "", img);
            // MemberList is cleared before filling, so it holds exactly the rows just read.
            group.MemberList.Clear();
            foreach (GroupMember gm in gmlst)
            {
                group.MemberList.Add(gm.USERID + "");
            }

            grouplsb.AddGroup(group);

        }

        /***
         * 初始化最近联系需要的参数及数据
         * ***/
        private void InitRecent()
        {
            // lastRecord is the latest verify notice. The sessions are walked in the order
            // getAllList returns them, and the notice row is placed among them by time.
            Verify lastRecord =  IMTalkDBDAO.BizDb.DaoVerify.LoglastRecord();
            //设置才是否显示系统通知
            if (SysConfig.GetParameterValue("SysNotifyShow") != null && SysConfig.GetParameterValue("SysNotifyShow").Equals("false"))
            {
                // A stored SysNotifyShow of "false", set when the notice row is deleted, drops the
                // notice for this load.
                lastRecord = null;
            }
            List<SessionStat> statelist =IMTalkDBDAO.BizDb.DaoSessionStat.getAllList();

            // ud is the next position in the recent list. It grows only when a row is actually
            // added, so skipped sessions leave no gap.
            int ud = 0;
            if (statelist != null)
            {
                // With no sessions but a pending notice, only the notice row is shown.
                if (statelist.Count == 0 && lastRecord != null)
                {
                    //初始化系统提示未读传参数
                    newmsgSysnotify.read = lastRecord.READED == 0 ? 0 : 1;

                    // The notice row's ID is "-" + UID; UID 12 gives "-12", which
                    // recentlsb_DeleteRecordClicked reads as non-positive and treats as the
                    // notice.
                    newmsgSysnotify.uid = lastRecord.UID+"";

                    ContextUser sysNotify = new ContextUser("-" + lastRecord.UID, "", "好友验证", lastRecord.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.UserMiddeHeadIcon), "");
                    // 添加系统提示tup
                    sysNotify.UserStatus =  UserStatus.Online;
                    recentlsb.AddRecentUnit(sysNotify, ud);

                    ud++;
                }
                // For example, with sessions at times 30, 20 and 10 in that order and a notice ST
                // of 15, the rows are 30 at 0, 20 at 1, the notice at 2 and 10 at 3.
                for (int i = 0; i < statelist.Count; i++)
                {
                    // The notice is inserted once, just before the first session whose OCCTIME
                    // compares below the notice's ST. lastRecord is then set to null so it cannot
                    // be added again. If no session is older, the notice goes last, below.
                    if (lastRecord != null && statelist[i].OCCTIME.CompareTo(lastRecord.ST) < 0)
                    {
                        //初始化系统提示未读传参数
                        newmsgSysnotify.uid = lastRecord.UID + "";

                        // read becomes 0 when READED is 0 and 1 for any other value. The icon
                        // check at the end treats 1 as read.
                        newmsgSysnotify.read = lastRecord.READED == 0 ? 0 : 1;

                        ContextUser sysNotify = new ContextUser("-" + lastRecord.UID, "", "好友验证", lastRecord.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.UserMiddeHeadIcon), "");
                        // 添加系统提示tup
                        sysNotify.UserStatus = UserStatus.Online;
                        recentlsb.AddRecentUnit(sysNotify, ud);

                        lastRecord = null;

                        ud++;
                    }
                    
                    // STYPE 1 marks a friend session. Any other value is looked up as a group by
                    // SESSIONID.
                    if (statelist[i].STYPE == 1)
                    {
                        // Session ID 0 and the current user's own UID are skipped and add no row.
                        if(statelist[i].SESSIONID !=0 && statelist[i].SESSIONID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                        {
                        Friends recentFri = IMTalkDBDAO.BizDb.DaoFriends.getFriendForSessionID(statelist[i].SESSIONID);
                        // The blacklist is read again from the database for each friend session
                        // instead of being taken from blacklst. A friend whose Find match is
                        // non-null adds no row and does not advance ud.
                        List<Blacklist> userList = IMTalkDBDAO.BizDb.DaoBlackList.getLst();
                            //前提是recentFri不为空
                            if (recentFri != null)
                            {
                            Blacklist ff = userList.Find(delegate(Blacklist tbl) { return (tbl.BLACKUID == recentFri.FRIENDID); });

                            if (ff == null)
                            {
                                string nackname = recentFri.FRIENDNACKNAME;

                                User User = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(recentFri.FRIENDID);
                                nackname = User.NICK;
                                UserRemarks userRemarksmod = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(User.UID);

                                if (userRemarksmod != null)
                                {
                                    nackname = userRemarksmod.NICK;
                                }

                                string imgpth = "";

                                imgpth = FileHandler.GetImgPath(User.AVATARD, VarType.UserMiddeHeadIcon);
                                ContextUser user = new ContextUser(recentFri.FRIENDID + "", "", nackname, recentFri.SESSIONID + "", "", imgpth, "");
                                user.UserStatus = UserStatus.Online;

                                //0 line add recentlb
                                recentlsb.AddRecentUnit(user, ud);
                                ud++;
                            }
                        }
                      }
                    }
                    else
                    {
                        // A group session whose group is gone adds no row and does not advance ud.
                        Groups gsm = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(statelist[i].SESSIONID);

                        //0 line add recentlb
                        if (gsm != null)
                        {

                            string imgpth = "";
                            imgpth = FileHandler.GetImgPath(gsm.AVATARD,VarType.GroupMiddeHeadIcon);
                            GroupContext gp = new GroupContext(gsm.GID + "", gsm.NAME, gsm.MNGERID + "", gsm.NOTICE, gsm.MEMBERVER + "", imgpth);
                            recentlsb.AddRecentUnit(gp, ud);
                            ud++;
                        }
                    }
                }
                // With sessions present, lastRecord is still set here only when no session was
                // older than the notice, so the notice goes last. When statelist is empty, the
                // notice was added before the loop, and the Count > 0 test keeps it from being
                // added again.
                if (statelist.Count > 0 && lastRecord != null)
                {
                    newmsgSysnotify.uid = lastRecord.UID + "";
                    newmsgSysnotify.read = lastRecord.READED == 0 ? 0 : 1;
                    ContextUser sysNotify = new ContextUser("-" + lastRecord.UID, "", "好友验证", lastRecord.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.UserMiddeHeadIcon), "");
                    sysNotify.UserStatus = UserStatus.Online;
                    recentlsb.AddRecentUnit(sysNotify, ud);
                }
            }

            //初始化广播通知图标
            if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1)
            {
                // newmsgSysnotify.read keeps its earlier value when no notice row was built above,
                // so the icon may reflect a flag set before this load.
                BtnTalk.BackgroundImage = Properties.Resources.消息_选中1;
                BtnTalk.Tag = "3";
            }
            else
            {
                BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                BtnTalk.Tag = "4";
            }


        }

        #endregion
    }
}
