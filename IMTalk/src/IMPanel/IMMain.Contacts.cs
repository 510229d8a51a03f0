/*
 * Handles contact-list actions in the main IM window: taking users off the blacklist, moving
 * friends into or out of the blacklist catalog, editing remarks, opening a chat or the
 * notification view from the recent list, and saving a newly agreed friend. Each server call
 * builds the same envelope: a JObject with a fresh UUID as OI, a command code (19, 21 or 207) and
 * a CT object. It is encoded as an encrypted PUBLISH with the session's AES key, and
 * MessageDispatcher.transMessage returns the reply. That reply must be an encrypted PUBACK. Local
 * tables change only after that reply, inside BizDb transactions, and then userlsb and recentlsb
 * are refreshed. The handlers share the form fields currentfrineds, currentGroups and the unread
 * tables, which decide how BtnTalk is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CCWin;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics;
using IMTalk.Dlg;
using JustLib.UnitViews;
using JustLib;
using MIVATIX.DBComm.DBObject;
using System.Collections;
using IMSys;
using MIVATIX.DBComm;
using IMTalkDB.DBObject;
using Blacklist = IMTalkDB.DBObject.Blacklist;
using CCWin.SkinControl;
using Newtonsoft.Json.Linq;
using IMComm.client;
using IMComm.model;
using IMTalk.IMControls;
using IMTalk.Context;
using IMJson;
using IMLog;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// Sends command 21 with objid as RUI. Once the server accepts, it deletes the local
        /// blacklist row and puts the contact back in userlsb. friendListBox1_FriendCatalogMoved
        /// calls it when users drag their own entry. objid must parse as Int32; otherwise Convert
        /// throws, and the empty outer catch ends the call without a message.
        /// </summary>
        private void userlsb_DelBlackClicked(string objid)
        {
            try
            {
                //删除黑名单
                string oi = IMSys.LYUUID.randomUUID();

                JObject packet = new JObject();
                packet.Add(JsonDef.JK_OI, oi);
                packet.Add(JsonDef.JK_CD, 21);

                JObject ctxt = new JObject();
                ctxt.Add(JsonDef.JK_RUI, Convert.ToInt32(objid));

                packet.Add(JsonDef.JK_CT, ctxt);

                DataPacketEncoder upconfirm =
                    new DataPacketEncoder(MessageType.PUBLISH, false, packet);
                // The key and IV are read from MessageDispatcher.imSession at call time. The
                // session IV is passed as both the second and the third argument.
                upconfirm.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(),
                                 MessageDispatcher.imSession.getAesIV());
                upconfirm.setMessageID(oi);
                // A null reply, a reply that is not a PUBACK, or an unencrypted reply becomes an
                // IOException. Here the empty catch at the end of the method swallows it.
                DataPacketDecoder dpd_back = MessageDispatcher.transMessage(upconfirm);

                if (dpd_back == null ||
                    dpd_back.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!dpd_back.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject jpacketback = dpd_back.getJObject();
                // Only AK "0" counts as acceptance. The local row changes only after the server
                // has replied with an encrypted PUBACK.
                if (jpacketback[JsonDef.JK_AK] != null && jpacketback[JsonDef.JK_AK].ToString().Equals("0"))
                {
                    try
                    {
                        // Begin, delete and commit form one transaction. A failure rolls back and
                        // is swallowed, and ReleaseTransaction runs either way, so the refresh
                        // below still happens when the delete failed.
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(objid));
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                    initUser();

                    // Only a contact that still has a friend row is removed and re-added to
                    // userlsb, as an Online entry built from fresh table data.
                    Friends f = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(objid));
                    if (f != null)
                    {
                        userlsb.RemoveUser(objid);

                        string name = "";
                        // The display name is the remark nick when a UserRemarks row exists, else
                        // the user's NICK. For example, NICK "Li" with remark "Boss" shows "Boss".
                        MIVATIX.DBComm.DBObject.User u = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
                        name = u.NICK;
                        UserRemarks r = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(u.UID);
                        if (r != null)
                        {
                            name = r.NICK;
                        }

                        string avartPath = "";
                        // The avatar path is derived from AVATARD. The friend's session id is
                        // added to refreshlst only when AVATARD is non-empty.
                        avartPath = FileHandler.GetImgPath(u.AVATARD, VarType.user);
                        if (!string.IsNullOrEmpty(u.AVATARD))
                        {
                            refreshlst.Add(f.SESSIONID.ToString());
                        }
                        // ContextUser receives the friend id, display name, session id and avatar
                        // path; the remaining arguments are empty strings.
                        ContextUser cu = new ContextUser(f.FRIENDID.ToString(), "", name, f.SESSIONID.ToString(), "", avartPath, "");
                        cu.UserStatus = JustLib.UserStatus.Online;
                        userlsb.AddUser(cu);


                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Syncs a catalog drag with the server and the local blacklist table. A move that fails,
        /// for example when friendID does not parse as an Int32, is reported and undone.
        /// </summary>
        private void friendListBox1_FriendCatalogMoved(string friendID, string oldCatalog, string newCatalog)
        {
            // Compares as strings against the current UID's ToString. A match runs the blacklist
            // removal for that id, shows a notice and returns, so neither server branch below
            // runs.
            if (friendID.Equals(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString()))
            {
                userlsb_DelBlackClicked(friendID);
                MessageBox.Show("不能把自己移动到黑名单", "提示");
                return;
            }

            //将好友添加到选中的分组中
            bool isupdateJson = true;
            //根据当前分组移动到选中的分组
            if (newCatalog.Equals("黑名单"))
            {
                // Only a move into 黑名单, from any catalog, takes the code 19 (add to blacklist)
                // branch. Every other move, including one between two other catalogs, takes the
                // code 21 removal branch below.
                isupdateJson = false;
            }
            else if (newCatalog.Equals("我的好友") && oldCatalog.Equals("黑名单"))
            {
                // Assigns the value isupdateJson already holds, so this branch leaves the routing
                // unchanged.
                isupdateJson = true;
            }

            if (!isupdateJson)
            {
                //向后端移动操作
                try
                {
                    // Command 19 carries the friend id as RUI and passes the same reply checks as
                    // the removal paths. Here any failure, including a parse error, reaches the
                    // catch below.
                    string oi = IMSys.LYUUID.randomUUID();

                    JObject packet = new JObject();
                    packet.Add(JsonDef.JK_OI, oi);
                    packet.Add(JsonDef.JK_CD, 19);

                    JObject ctxt = new JObject();
                    ctxt.Add(JsonDef.JK_RUI, Convert.ToInt32(friendID));

                    packet.Add(JsonDef.JK_CT, ctxt);

                    DataPacketEncoder upconfirm =
                        new DataPacketEncoder(MessageType.PUBLISH, false, packet);
                    upconfirm.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(),
                                     MessageDispatcher.imSession.getAesIV());
                    upconfirm.setMessageID(oi);
                    DataPacketDecoder dpd_back = MessageDispatcher.transMessage(upconfirm);

                    if (dpd_back == null ||
                        dpd_back.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!dpd_back.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }

                    JObject jpacketback = dpd_back.getJObject();
                    // Any reply that carries an AK field leads to the local insert, whatever its
                    // value. The removal paths require the value "0".
                    if (jpacketback[JsonDef.JK_AK] != null)
                    {
                        Blacklist b = new Blacklist();
                        b.BLACKUID = Convert.ToInt32(friendID);
                        b.REMARK = "";
                        // CRTTIME and UPTIME both store the local time as text in the "yyyy-MM-dd
                        // HH:mm:ss" form, read separately, so they can differ by a second at a
                        // boundary.
                        b.CRTTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        b.UPTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        try
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                            // A null from getUID means no row exists yet, so repeated moves of the
                            // same id leave at most one blacklist row for it.
                            if (MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoBlackList.getUID(b.BLACKUID) == null)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoBlackList.Insert(b);
                            }
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The list is rebuilt from the unchanged tables, which undoes the move.
                    MessageBox.Show("移入黑名单失败" + ex.Message, "提示");
                    initUser();
                    InitFriends();
                }
            }
            else
            {
                //向后端移动操作
                try
                {
                    // Same command 21 exchange as userlsb_DelBlackClicked, but without rebuilding
                    // userlsb. A reply whose AK is not "0" leaves the table as it was and shows no
                    // message.
                    string oi = IMSys.LYUUID.randomUUID();

                    JObject packet = new JObject();
                    packet.Add(JsonDef.JK_OI, oi);
                    packet.Add(JsonDef.JK_CD, 21);
                    JObject ctxt = new JObject();
                    ctxt.Add(JsonDef.JK_RUI, Convert.ToInt32(friendID));
                    packet.Add(JsonDef.JK_CT, ctxt);

                    DataPacketEncoder upconfirm =
                        new DataPacketEncoder(MessageType.PUBLISH, false, packet);
                    upconfirm.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(),
                                     MessageDispatcher.imSession.getAesIV());
                    upconfirm.setMessageID(oi);
                    DataPacketDecoder dpd_back = MessageDispatcher.transMessage(upconfirm);

                    if (dpd_back == null ||
                        dpd_back.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!dpd_back.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }

                    JObject jpacketback = dpd_back.getJObject();
                    if (jpacketback[JsonDef.JK_AK] != null && jpacketback[JsonDef.JK_AK].ToString().Equals("0"))
                    {
                        try
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                            // A database failure here is rolled back and swallowed, so no failure
                            // message appears and the catalog stays as the user dragged it.
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(friendID));
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("移出黑名单失败" + ex.Message, "提示");
                    // Rebuilds both lists from the tables, so the dragged entry returns to its
                    // catalog as stored.
                    initUser();
                    InitFriends();
                }
            }
        }


        /// <summary>
        /// Does the same as the string overload, taking the id from obj.ID, which must parse as
        /// Int32. Every failure is swallowed by the empty catch at the end.
        /// </summary>
        private void userlsb_DelBlackClicked(IUser obj)
        {
            try
            {
                //删除黑名单
                string oi = IMSys.LYUUID.randomUUID();

                JObject packet = new JObject();
                packet.Add(JsonDef.JK_OI, oi);
                packet.Add(JsonDef.JK_CD, 21);

                JObject ctxt = new JObject();
                ctxt.Add(JsonDef.JK_RUI, Convert.ToInt32(obj.ID));

                packet.Add(JsonDef.JK_CT, ctxt);

                DataPacketEncoder upconfirm =
                    new DataPacketEncoder(MessageType.PUBLISH, false, packet);
                upconfirm.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(),
                                 MessageDispatcher.imSession.getAesIV());
                upconfirm.setMessageID(oi);
                DataPacketDecoder dpd_back = MessageDispatcher.transMessage(upconfirm);

                if (dpd_back == null ||
                    dpd_back.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!dpd_back.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject jpacketback = dpd_back.getJObject();
                if (jpacketback[JsonDef.JK_AK] != null && jpacketback[JsonDef.JK_AK].ToString().Equals("0"))
                {
                    try
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                        // The delete happens only after an AK of "0". A failed delete is rolled
                        // back, and initUser below still runs.
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(obj.ID));
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                    initUser();

                    Friends f = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(obj.ID));
                    if (f != null)
                    {
                        userlsb.RemoveUser((obj.ID));

                        string name = "";
                        MIVATIX.DBComm.DBObject.User u = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
                        name = u.NICK;
                        // A remark nick, when present, replaces the user's NICK in the rebuilt
                        // entry.
                        UserRemarks r = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(u.UID);
                        if (r != null)
                        {
                            name = r.NICK;
                        }

                        string avartPath = "";
                        avartPath = FileHandler.GetImgPath(u.AVATARD, VarType.user);
                        if (!string.IsNullOrEmpty(u.AVATARD))
                        {
                            refreshlst.Add(f.SESSIONID.ToString());
                        }
                        ContextUser cu = new ContextUser(f.FRIENDID.ToString(), "", name, f.SESSIONID.ToString(), "", avartPath, "");
                        cu.UserStatus = JustLib.UserStatus.Online;
                        userlsb.AddUser(cu);


                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens DlgModifyRemark for obj.ID. Only an OK result rebuilds the entry from the tables
        /// and pushes it to userlsb, to recentlsb and to the chat title. There is no catch here, so
        /// a parse or lookup error reaches the caller.
        /// </summary>
        private void userlsb_ModifyUserRemarksClicked(IUser obj)
        {
            DlgModifyRemark rf = new IMTalk.Dlg.DlgModifyRemark(obj.ID);
            if (rf.ShowDialog() == DialogResult.OK)
            {
                MIVATIX.DBComm.DBObject.User u = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(obj.ID));
                string name = u.NICK;
                // The current user's own entry never takes a remark and keeps its own NICK.
                if (u.UID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    UserRemarks r = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(obj.ID));
                    if (r != null)
                    {
                        name = r.NICK;
                    }
                }
                string avartPath = "";
                avartPath = FileHandler.GetImgPath(u.AVATARD, VarType.user);


                Friends f = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(u.UID);

                // The friend row's session id becomes part of the entry. A contact without one
                // gets an empty session id.
                ContextUser cu = new ContextUser(u.UID.ToString(), "", name, f != null ? f.SESSIONID.ToString() : "", "", avartPath, "");
                cu.UserStatus = JustLib.UserStatus.Online;
                userlsb.UserInfoChanged(cu);
                // recentlsb is updated only when GetConstructRecent returns true for the rebuilt
                // entry.
                bool isconstructRecent = recentlsb.GetConstructRecent(cu);
                if (isconstructRecent)
                {
                    recentlsb.UserStatusChanged(cu);
                }
                // The title changes only when the edited contact is the open friend chat. With a
                // group open, currentfrineds is null and the title stays.
                if (currentfrineds != null && u.UID == currentfrineds.FRIENDID)
                {
                    lblTips.Text = name;
                }

            }


        }
        /// <summary>
        /// Creates a new Panel on every call and stores it in approvalinit. Because Dock is Fill,
        /// layout replaces the Location and Size set here once the panel is added to a container.
        /// </summary>
        private void approvaNotifylinit()
        {
            approvalinit = new Panel();
            approvalinit.Dock = DockStyle.Fill;
            approvalinit.AutoScroll = true;
            approvalinit.BackColor = Color.White;
            approvalinit.Location = new System.Drawing.Point(1, 38);
            approvalinit.Name = "panelControl";
            approvalinit.Size = new System.Drawing.Size(279, 431);
            approvalinit.TabIndex = 6;
        }

        /// <summary>
        /// Attached to each approval row's OnDoubleClick; its body is empty, so a double click on a
        /// row does nothing.
        /// </summary>
        private void ucApproval_OnDoubleClick(string acc)
        {

        }

        /// <summary>
        /// A negative unitID opens the system notification view. Otherwise isGroup picks the friend
        /// or the group chat, and re-opening the chat already shown returns early. The finally
        /// block redraws BtnTalk on every path, including those early returns.
        /// </summary>
        private void recentListBox1_UserDoubleClicked(string unitID, bool isGroup)
        {

            try
            {
                try
                {
                    //控件中选择好友发生改变的事件 如果双击的是系统通知
                    if (Convert.ToInt32(unitID) < 0)
                    {
                        // Clearing both current pointers means no chat counts as open while
                        // notices are shown.
                        currentGroups = null;
                        currentfrineds = null;
                        approvaNotifylinit();
                        // Each Verify row becomes one UCApproval below the sysnotify header. A
                        // null list leaves only the header.
                        List<Verify> lst = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoVerify.getVerifylst();
                        sysnotify notfy = new sysnotify();
                        notfy.OnClearRecord += new ClearAllRecord(sysnofify_OnClearRecord);
                        notfy.Dock = DockStyle.Top;
                        approvalinit.Controls.Add(notfy);
                        // Marks the notices read; the finally block checks this flag when choosing
                        // BtnTalk's image.
                        newmsgSysnotify.read = 1;
                        if (lst != null)
                        {
                            for (int i = 0; i < lst.Count; i++)
                            {
                                UCApproval ucap = new UCApproval(lst[i]);
                                ucap.onAgree += new OnAgree(ucApproval_onAgree);
                                // The first row sits at y 40 and row i at Height*i+30. With Height
                                // 50, rows land at 40, 80 and 130.
                                if (i == 0)
                                {
                                    ucap.Location = new Point(0, 40);
                                }
                                else
                                {
                                    ucap.Location = new Point(0, ucap.Height * i + 30);
                                }
                                ucap.OnDoubleClick += new DoubleClick(ucApproval_OnDoubleClick);



                           
                                // Rows with READED non-zero get setbtnStatus(false). Only rows
                                // with READED 0 are registered in ucpprovalHashTable, keyed by
                                // UID.
                                if (lst[i].READED != 0)
                                {
                                    ucap.setbtnStatus(false);
                            
                                }
                                else
                                {
                                    // Hashtable.Add throws ArgumentException on a duplicate key,
                                    // so an earlier row for the same UID is removed first and the
                                    // newest row is kept.
                                    if (ucpprovalHashTable.ContainsKey(lst[i].UID))
                                    {
                                        ucpprovalHashTable.Remove(lst[i].UID);
                                    }
                                    ucpprovalHashTable.Add(lst[i].UID, ucap);
                                    
                                }

                                approvalinit.Controls.Add(ucap);
                                ucap.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));



                            }


                        }
                        // The right pane is swapped only after every row is built.
                        splitContainer2.Panel2.Controls.Clear();
                        splitContainer2.Panel2.Controls.Add(approvalinit);
                    }
                    else
                    {
                        //控件中选择好友发生改变的事件
                        if (!isGroup)
                        {
                            // If the looked-up friend is the one already open, the method returns
                            // before touching any control.
                            Friends findUid = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(unitID));
                            if (currentfrineds != null && findUid != null && currentfrineds.FRIENDID == findUid.FRIENDID)
                            {
                                return;
                            }
                            // The pane is cleared before the null check below. An id with no
                            // friend row leaves an empty chat pane, and currentfrineds stays
                            // unchanged.
                            inittableLayoutPanel();
                            tableLayoutPanel1.Controls.Clear();
                            splitContainer2.Panel2.Controls.Clear();
                            splitContainer2.Panel2.Controls.Add(pimtalk);

                            // Clearing the unread entry here, before the finally block, lets the
                            // BtnTalk check treat this chat as read.
                            newmsgHashFriends.Remove((unitID).ToString());
                            recentlsb.SetTwinkleState(unitID ?? "", false);

                            if (findUid != null)
                            {
                                string nick = findUid.FRIENDNACKNAME;
                                // isTransate is true when DaoTranslate has no row for this friend
                                // with type "1". The group path passes "2".
                                isTransate = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(findUid.FRIENDID, "1") == null;
                                //根据朋友id查朋友的昵称
                                MIVATIX.DBComm.DBObject.User u = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(findUid.FRIENDID);
                                // FRIENDNACKNAME is overwritten by the user's NICK, which a remark
                                // nick in turn replaces.
                                nick = u.NICK;
                                UserRemarks r = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(u.UID);
                                if (r != null)
                                {
                                    nick = r.NICK;
                                }
                                string avartPath = "";
                                lblTips.Text = nick;
                                avartPath = FileHandler.GetImgPath(u.AVATARD, VarType.user);
                                ContextUser user = new ContextUser(findUid.FRIENDID.ToString(), "", nick, findUid.SESSIONID.ToString(), "", avartPath, "");
                                user.UserStatus = JustLib.UserStatus.Online;
                                // Both branches end with AddRecentUnit(user, 0). When
                                // GetConstructRecent is true, the old entry is removed first.
                                bool isconstructRecent = recentlsb.GetConstructRecent(user);
                                if (isconstructRecent)
                                {
                                    recentlsb.RemoveUser((findUid.FRIENDID).ToString());
                                    recentlsb.AddRecentUnit(user, 0);

                                }
                                else
                                {
                                    recentlsb.AddRecentUnit(user, 0);
                                }

                                // currentfrineds is set before InitFriends receives it.
                                // currentGroups is cleared only after that call.
                                currentfrineds = findUid;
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
                                currentGroups = null;

                            }
                        }
                        //控件中选择群组发生改变的事件
                        else
                        {
                            try
                            {
                                // Compares the open group's GID as a string with unitID, so
                                // re-opening the shown group returns early.
                                if (currentGroups != null)
                                {
                                    if(currentGroups.GID.ToString().Equals(unitID))
                                    {
                                        return;
                                    }
                                }

                                splitContainer2.Panel2.Controls.Clear();
                                splitContainer2.Panel2.Controls.Add(pimtalk);
                                recentlsb.SetTwinkleState(unitID ?? "", true);
                                inittableLayoutPanel();
                                tableLayoutPanel1.Controls.Clear();

                                // A missing group returns after the pane is already cleared,
                                // leaving currentGroups and currentfrineds as they were.
                                Groups findUnitID = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(unitID));
                                try
                                {

                                    newmsgHashGroup.Remove(unitID.ToString());
                                    if (findUnitID == null)
                                    {
                                        return;
                                    }
                                    string avartPath = "";
                                    avartPath = FileHandler.GetImgPath(findUnitID.AVATARD,VarType.group);
                                    GroupContext _groupuser =
                                        new GroupContext(findUnitID.GID.ToString(), findUnitID.NAME, findUnitID.MNGERID.ToString(), findUnitID.NOTICE, findUnitID.MEMBERVER.ToString(), avartPath);

                                    // RemoveUnit followed by AddRecentUnit re-inserts the group
                                    // entry with current data.
                                    recentlsb.RemoveUnit(_groupuser);
                                    recentlsb.AddRecentUnit(_groupuser, 0);
                                    ucpanelhashtable.Clear();

                                    lblTips.Text = findUnitID.NAME;
                                    panel5.Visible = true;
                                    panel9.Visible = true;
                                    panel9.Dock = DockStyle.Right;
                                    pimtalk.Visible = true;
                                    pimtalk.Dock = DockStyle.Fill;
                                    panel10.Visible = true;
                                    currentfrineds = null;
                                    // Opening a group sets currentGroups and nulls currentfrineds.
                                    // The remark handler and the friend early-return then see no
                                    // friend as open.
                                    currentGroups = findUnitID;
                                    isTransate = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(findUnitID.GID, "2") == null;
                                    btnCall.Visible = false;
                                    friendsstrip.Visible = false;
                                    groupstrips.Visible = true;
                                    // groupinit runs after currentGroups and isTransate are set.
                                    groupinit(findUnitID);

                                    currentfrineds = null;

                                }
                                catch (Exception e2)
                                {


                                }
                            }
                            catch (Exception e)
                            {

                            }

                        }
                    }

                }
                catch (Exception ex)
                {
                    // For negative ids, approvalinit is shown again after a partial failure. A
                    // non-numeric unitID makes this second Convert throw as well, and that
                    // exception leaves the method after the finally block.
                    Log.Debug("splitContainer2" + ex.Message);
                    if (Convert.ToInt32(unitID) < 0)
                    {
                        splitContainer2.Panel2.Controls.Clear();
                        splitContainer2.Panel2.Controls.Add(approvalinit);
                    }
                }
            }
            finally
            {
                // The quieter image and Tag "3" appear only when no friend or group has unread
                // messages and the notices are read. Otherwise the image switches and Tag becomes
                // "4".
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
          
        }
        /// <summary>
        /// Fetches the profile of uid with command 207 and stores it as a local contact under the
        /// given session id. Nothing here catches, so connection, encryption, parse and
        /// missing-field errors reach the caller. A reply whose AK is not "0" returns without
        /// saving.
        /// </summary>
        private void agreeFriends(long uid, int session)
        {
            //请求好友信息信息
            string oi = IMSys.LYUUID.randomUUID();

            JObject packet = new JObject();
            packet.Add(JsonDef.JK_OI, oi);
            packet.Add(JsonDef.JK_CD, 207);

            JObject ctxt = new JObject();
            ctxt.Add(JsonDef.JK_UID, uid);

            packet.Add(JsonDef.JK_CT, ctxt);

            DataPacketEncoder getusrreq =
                new DataPacketEncoder(MessageType.PUBLISH, false, packet);
            getusrreq.encode(MessageDispatcher.imSession.getAesKey(),
                             MessageDispatcher.imSession.getAesIV(),
                             MessageDispatcher.imSession.getAesIV());
            getusrreq.setMessageID(oi);
            DataPacketDecoder dpd_back = MessageDispatcher.transMessage(getusrreq);

            if (dpd_back == null ||
                dpd_back.getMessageType() != MessageType.PUBACK)
            {
                throw new IOException("服务器连接哪去了！");
            }
            if (!dpd_back.isEncrypt())
            {
                throw new IOException("必须加密，不加密关闭！");
            }

            JObject jpacketback = dpd_back.getJObject();
            if (jpacketback[JsonDef.JK_AK] != null
                && (jpacketback[JsonDef.JK_AK]).ToString().Equals(
                    "0"))
            {
                ((jpacketback[JsonDef.JK_OI])).ToString();
                // The CT token is re-parsed from its string form into a JObject.
                JObject user_json = JObject.Parse(((jpacketback[JsonDef.JK_CT])).ToString());
                if (user_json == null)
                {
                    throw new IOException("获取我的用户信息无属性ct");
                }
                // Nick, account and phone are read without a presence check. Sex, email, avatar,
                // language, department and signature are read only when present.
                IMComm.model.User user = new IMComm.model.User();
                user.setUserID(uid);
                user.setNick(((user_json[JsonDef.JK_NM])).ToString());
                if (user.getNick() == null)
                {
                    throw new IOException("获取我的用户信息无属性nm");
                }
                user.setAccount(((user_json[JsonDef.JK_ACC])).ToString());
                if (user.getAccount() == null)
                {
                    throw new IOException("获取我的用户信息无属性acc");
                }

                if (user_json["sex"] != null)
                {
                    user.setSex(((user_json["sex"])).ToString());
                }
                user.setPhone(((user_json[JsonDef.JK_PH])).ToString());
                if (user.getPhone() == null)
                {
                    throw new IOException("获取我的用户信息无属性ph");
                }
                if (user_json[JsonDef.JK_EM] != null)
                {
                    user.setEmail(((user_json[JsonDef.JK_EM])).ToString());
                }
                if (user_json[JsonDef.JK_AU] != null)
                {
                    user.setAvatar(((user_json[JsonDef.JK_AU])).ToString());

                    // The download entry carries the keys fu, futype, usertype and acc.
                    // downfileEvent is set after Enqueue, so the entry is already queued when the
                    // event fires.
                    Hashtable hashTable = new Hashtable();
                    hashTable.Add("fu", ((user_json[JsonDef.JK_AU])).ToString());
                    hashTable.Add("futype", 1);
                    hashTable.Add("usertype", 7);
                    hashTable.Add("acc", (((user_json[JsonDef.JK_ACC])).ToString()));
                    IMComm.remotecall.DownFileTask.downfileQueue.Enqueue(hashTable);

                    IMComm.remotecall.DownFileTask.downfileEvent.Set();
                }


                // The language falls back to "hw" only when LN is absent and the user has none
                // yet.
                if (user_json[JsonDef.JK_LN] != null)
                {
                    user.setLanguage(((user_json[JsonDef.JK_LN])).ToString());
                }
                else if (user.getLanguage() == null)
                {
                    user.setLanguage("hw");
                }


                if (user_json[JsonDef.JK_DP] != null)
                {
                    // long.Parse throws on a non-numeric department value, which aborts the save.
                    user.setDeptID(long.Parse(((user_json[JsonDef.JK_DP])).ToString()));
                }

                if (user_json[JsonDef.JK_SN] != null)
                {
                    user.setSignInfo(((user_json[JsonDef.JK_SN])).ToString());
                }
                // The Contacter links the fetched user, its id and the session passed in;
                // saveContacter writes it to local storage.
                Contacter contacter = new Contacter();
                contacter.setFriendID(user.getUserID());
                contacter.setSessionID(session);
                contacter.setUser(user);
                IMComm.database.LocalData.saveContacter(contacter);
            }
        }

    }
}
