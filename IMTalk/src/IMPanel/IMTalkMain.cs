#region using...
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IMTalk.IMControls;
using IMTalk.Context;
using IMSys;
using IMComm;
using CCWin.SkinControl;
using JustLib;
using IMTalk.Dlg;
using IMTalkDB.DBObject;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MIVATIX.DBComm;
using static MIVATIX.DBComm.IMTalkDBDAO;
using MIVATIX.DBComm.DBObject;
using IMTalk.Chat;
using IMComm.client;
using IMComm.model;
using IMComm.database;
using IMComm.receiver;
using System.Collections;
using System.Threading;
using IMTalk.Handler;
using IMComm.remotecall;
using System.IO;
using IMLog;
using JustLib.UnitViews;
using CCWin.SkinClass;
using Lanletec.EAP.DB.SQLite;
using System.Diagnostics;
using User = MIVATIX.DBComm.DBObject.User;
using GroupMember = IMTalkDB.DBObject.GroupMember;
using Blacklist = IMTalkDB.DBObject.Blacklist;
using SessionStat = IMTalkDB.DBObject.SessionStat;
#endregion


namespace IMTalk.IMPanel
{
    public partial class IMTalkMain : UCPanel,IHeadImageGetter
    {
        /// <summary>
        /// Holds friend session ids, group ids and the current user's uid, added whenever an entry
        /// is built before its avatar can be shown. DownFileTask_OnDownEvent and
        /// DownFileAction_OnupdateVar rebuild the matching entry and remove the id. List.Remove
        /// drops only the first match, so an id added twice stays until it is removed twice.
        /// </summary>
        List<string> refreshlst = new List<string>();
        /// <summary>
        /// Friend ids checked by LongConnectionThread_OnReveive: a chat message from a sender not
        /// in this list only makes that friend's entry blink. fc_OnRetReceive removes an id and
        /// does its refresh only while the list is non-empty.
        /// </summary>
        List<string> friendslst = new List<string>();
        /// <summary>
        /// Group ids whose GroupChat panel is open. groupListBox_ChatRecordClicked adds them and
        /// groupChat_OnRetReceive removes them. Incoming group messages for ids not in this list
        /// only make the group entry blink.
        /// </summary>
        List<string> groupdslst = new List<string>();
        /// <summary>
        /// Maps a friend uid string to its open chat panel. Hashtable's indexer returns null for a
        /// missing key, so each lookup falls back to blinking the list entry instead of throwing.
        /// Because the table is static, every IMTalkMain instance shares it, which is why the
        /// constructor clears it.
        /// </summary>
        public static Hashtable friendsUCPanelLst = new Hashtable();
        /// <summary>
        /// Maps a group id string to its open GroupChat panel. It is filled in
        /// groupListBox_ChatRecordClicked and emptied per id in groupChat_OnRetReceive.
        /// </summary>
        Hashtable groupUCPanelLst = new Hashtable();
        ManualResetEvent userChatEvent = new ManualResetEvent(false);
        ManualResetEvent gmgidChatEvent = new ManualResetEvent(false);
        /// <summary>
        /// Maps the caller's "pi" value to the incoming-call dialog, so the push that carries the
        /// other side's response can find the dialog and close it.
        /// </summary>
        Hashtable receiveCall = new Hashtable();
        /// <summary>
        /// Set by the first kick-out notice and never cleared, so each later notice from either
        /// handler returns at once instead of stacking more message boxes.
        /// </summary>
        bool isKickingFlag = false;
        /// <summary>
        /// Blacklist rows loaded by initUser. FriendsAdd filters on it and InitFriends passes it to
        /// addBlacklst, so initUser must run before either, or the field is still null when they
        /// read it.
        /// </summary>
        List<Blacklist> blacklst;

        /// <summary>
        /// The single ChatRecord window. The open handlers reuse it while it is non-null, and
        /// recentlstClose sets it to null when the window reports its close, so the next open
        /// creates a fresh one.
        /// </summary>
        ChatRecord chatRecord;

       /// <summary>
       /// The constructor builds the lists in dependency order and subscribes to the push events,
       /// so it must be created where IMSocketContext already holds a logged-in user.
       /// </summary>
       public IMTalkMain()
        {
            InitializeComponent();

            // The black-list setup gets the context user and this panel. The panel is passed as
            // well because it implements IHeadImageGetter.
            userlsb.InitializeBlack(IMSocketContext.GetCurrentUser, this);

            // Any remark stored against the current user's own uid is deleted at start-up. The
            // delete runs in its own transaction, which is rolled back on any exception, and
            // ReleaseTransaction runs in finally on both paths.
            IMTalkDB.DBObject.UserRemarks userRemark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
            if (userRemark != null)
            {
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(userRemark.USERID);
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
            }
            // initUser goes first: it loads blacklst and the "黑名单" entry of FriendDicationary,
            // which InitFriends and FriendsAdd read next.
            initUser();
            InitEvent();
            // Friends, groups and recent sessions fill their three list boxes from the local
            // database. Each can add ids to refreshlst when an avatar is still pending.
            InitFriends();//初始化好友列表  
            InitGroup();//初始化群列表
            InitRecent();

        
            
            // The recent list starts as the only visible view, which matches BtnTalk's selected
            // state.
            InitControlVisible();

            
          
            // initdata runs after the friend list is filled, because it replaces the current
            // user's own entry only when userlsb already contains it.
            initdata();

            // The static panel table is cleared so that panels left by an earlier instance are not
            // found by this one.
            friendsUCPanelLst.Clear();


            // These handlers can be raised off the UI thread, so each one posts its control
            // updates through BeginInvoke.
            MessageDispatcher.onMsgNotify += new msgNotify(MessageDispatcher_onMsgNotify);
            DispatchPushMessage.onFriendchat += new friendchat(DispatchPushMessage_onFriendchat);
            DispatchPushMessage.OnUpdateNotify += new updateNotify(DispatchPushMessage_OnUpdateNotify);
            // Expands the root of the friend tree after every entry is in place.
            userlsb.ExpandRoot();

            // Sets the approval icon from pending verification rows before any push arrives.
            InitNotify();


            this.Text = "民汉对话通";


            // Centres the panel on the primary screen using integer division. For example, a
            // 1920x1080 screen and a 316x574 panel give (802, 253).
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);

        }
        /// <summary>
        /// Rebuilds the blacklist state. It reloads blacklst from the database and stores the
        /// blacklisted uids as strings under the "黑名单" key of the user's FriendDicationary, then
        /// rebinds userlsb to the user context. Callers re-run it after any blacklist change so
        /// that both views agree.
        /// </summary>
        private void initUser()
        {
            // Clearing comes first so that the Add of the "黑名单" key below does not meet an entry
            // left from an earlier call.
            IMSocketContext.GetCurrentUser.FriendDicationary.Clear();
            blacklst = BizDb.DaoBlackList.getLst();
            List<string> tmplst = new List<string>();
            for (int i = 0; i < blacklst.Count; i++)
            {
                tmplst.Add(blacklst[i].BLACKUID.ToString());
            }
            IMSocketContext.GetCurrentUser.FriendDicationary.Add("黑名单", tmplst);
            userlsb.CurrentUser = IMSocketContext.GetCurrentUser;
        }
        /// <summary>
        /// Shows the highlighted approval icon (审批01) when getVerifylst(0) returns at least one
        /// row, and the plain icon otherwise. A failure is only written to the console, and the
        /// icon keeps its current image.
        /// </summary>
        private void InitNotify()
        {
            try
            {
                List<Verify> Vlst = BizDb.DaoVerify.getVerifylst(0);
                if (Vlst != null && Vlst.Count > 0)
                {
                    tsbtnApproval.Image = IMTalk.Properties.Resources.审批01;
                }
                else
                {
                    tsbtnApproval.Image = IMTalk.Properties.Resources.审批;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        //离线消息
        private void InitUnRead()
        {
            // Called from IMTalkMain_Load to mark conversations that hold stored unread messages.
            // Any exception ends the whole pass silently, so entries after the failing row are not
            // marked.
            try
            {
                List<FriendMsg> tmplst = BizDb.DaoFriendsMsg.getMsgFriendforStartList("2");
                int i = 0;
                for (i = 0; i < tmplst.Count; i++)
                {
                    // A sender is marked only if it has an entry in userlsb and is not the current
                    // user, so messages from self or from unknown users leave no blinking entry.
                    if (userlsb.ContainsUser(tmplst[i].FROMID.ToString()) && tmplst[i].FROMID!=IMSocketContext.GetCurrentUser.CurrentUser.UID)
                    {
                        userlsb.SetTwinkleState(tmplst[i].FROMID.ToString(), true);
                        userlsb.SetTwinkleState(tmplst[i].FROMID.ToString(), true);
                    }
                }
                List<GmGid> gmgidlst = BizDb.DaoGmGid.getGmGidforStartList("2");
                for (i = 0; i < gmgidlst.Count; i++)
                {
                    // Only rows whose MSGTYPE is 1, 2, 51 or 52 mark a group, and only if the
                    // group still exists locally, so messages for groups already left are ignored.
                    if (gmgidlst[i].MSGTYPE == 2 || gmgidlst[i].MSGTYPE == 52 || gmgidlst[i].MSGTYPE == 1 || gmgidlst[i].MSGTYPE == 51)
                    {
                        Groups group = BizDb.DaoGroups.getGroupId(gmgidlst[i].SESSIONID);
                        if (group != null)
                        {
                            grouplsb.SetTwinkleState(gmgidlst[i].SESSIONID.ToString(), true);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

        }
         
        /// <summary>
        /// Handles a finished file download. filetype selects the case, and the hashtable carries
        /// either the affected record under "user" or a message id under "msgid". Each case posts
        /// its work to the UI thread. The try around BeginInvoke only catches failures to post: an
        /// exception inside a delegate is raised later on the UI thread, outside these catch
        /// blocks.
        /// </summary>
        void DownFileTask_OnDownEvent(int filetype,Hashtable hashtable)
        {
            try
            {
                switch (filetype)
                {
                    case 7:
                        try
                        {
                            SafeInvoke safeInvoke = new SafeInvoke(() =>
                            {
                                // A null "user" entry ends this case before anything is touched.
                                User tmpUser = (User)hashtable["user"];
                                if (tmpUser == null)
                                {
                                    return;
                                }
                                //自己
                                if (tmpUser.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                                {
                                    // For the current user, the stored record is read by the
                                    // USER_ID session parameter, its ACC and UID are copied into
                                    // the downloaded record, and that record becomes the current
                                    // user. initdata then redraws the header name, signature and
                                    // picture.
                                    User neWuser = BizDb.DaoUser.getUserforUid(Convert.ToInt32(IMSys.SysConfig.GetParameterValue(SessionConfig.USER_ID)));

                                    tmpUser.ACC = neWuser.ACC;
                                    tmpUser.UID = neWuser.UID;
                                    IMSocketContext.GetCurrentUser.Signature = tmpUser.SIGNINFO;

                                    IMSocketContext.GetCurrentUser.UserID = tmpUser.UID.ToString();
                                    IMSocketContext.GetCurrentUser.CurrentUser = tmpUser;
                                    initdata();
                                }


                                if (userlsb.ContainsUser(tmpUser.UID.ToString()))
                                {
                                    if (userlsb.ContainsUser(tmpUser.UID.ToString()))
                                    {
                                        string name = tmpUser.NICK;
                                        // The entry is rebuilt only when the avatar file exists at
                                        // the path from GetImgPath. Otherwise the old entry stays,
                                        // and so does the id in refreshlst.
                                        string img = FileHandler.GetImgPath(tmpUser.AVATARD, VarType.USERS_HEADIMG);
                                        if (File.Exists(img))
                                        {
                                            // The display name is the downloaded NICK unless a
                                            // UserRemarks row exists for the uid, in which case
                                            // the remark's NICK wins. friends must be non-null
                                            // here, because its SESSIONID goes into the new entry.
                                            Friends friends = BizDb.DaoFriends.getFriendForID(tmpUser.UID);
                                            UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(tmpUser.UID);
                                            if (userremark != null)
                                            {
                                                name = userremark.NICK;
                                            }
                                            // ContextUser takes the uid, the display name, the
                                            // friend's session id and the image path, and the
                                            // other slots stay empty. This is the same shape used
                                            // for every friend entry in this class.
                                            ContextUser cu = new ContextUser(tmpUser.UID + "",
                                                "",
                                                name,
                                                friends.SESSIONID + "",
                                                "",
                                                img,
                                                "");
                                            cu.UserStatus = UserStatus.ONLINE;
                                            userlsb.UserInfoChanged(cu);
                                            // The recent list is updated only when
                                            // GetConstructRecent reports that it already holds
                                            // this user, so a download never adds a new recent
                                            // entry.
                                            bool be = recentlsb.GetConstructRecent(cu);
                                            if (be)
                                            {
                                                recentlsb.UserStatusChanged(cu);
                                            }

                                            // The pending id is removed by session id, because
                                            // friend entries are put into refreshlst by SESSIONID.
                                            refreshlst.Remove(friends.SESSIONID.ToString());
                                        }
                                    }
                                }

                            });
                            this.BeginInvoke(safeInvoke);
                        }
                        catch (Exception)
                        {

                        }
                        break;

                    case 9:
                        try
                        {
                            SafeInvoke safeInvoke = new SafeInvoke(() =>
                            {
                                // Runs the same friend refresh as the case above without the
                                // current-user branch, so here the header and own record are left
                                // alone.
                                User tmpUser = (User)hashtable["user"];
                                if (userlsb.ContainsUser(tmpUser.UID.ToString()))
                                {
                                    if (userlsb.ContainsUser(tmpUser.UID.ToString()))
                                    {
                                        string name = tmpUser.NICK;
                                        string img = FileHandler.GetImgPath(tmpUser.AVATARD, VarType.USERS_HEADIMG);
                                        if (File.Exists(img))
                                        {
                                            Friends friends = BizDb.DaoFriends.getFriendForID(tmpUser.UID);
                                            UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(tmpUser.UID);
                                            if (userremark != null)
                                            {
                                                name = userremark.NICK;
                                            }
                                            ContextUser cu = new ContextUser(tmpUser.UID + "",
                                                "",
                                                name,
                                                friends.SESSIONID + "",
                                                "",
                                                img,
                                                "");
                                            cu.UserStatus = UserStatus.ONLINE;
                                            userlsb.UserInfoChanged(cu);
                                            bool be = recentlsb.GetConstructRecent(cu);
                                            if (be)
                                            {
                                                recentlsb.UserStatusChanged(cu);
                                            }
                                            refreshlst.Remove(friends.SESSIONID.ToString());
                                        }
                                    }
                                }
                            });
                            this.BeginInvoke(safeInvoke);
                        }
                        catch (Exception)
                        {

                        }
                        break;
                    case 8:
                        try
                        {
                            SafeInvoke safeInvoke = new SafeInvoke(() =>
                            {
                                // In this case the "user" key holds a Groups record, not a User.
                                Groups tmpGroup = (Groups)hashtable["user"];
                                if (!string.IsNullOrEmpty(tmpGroup.AVATARD))
                                {
                                    string path = FileHandler.GetImgPath(tmpGroup.AVATARD, VarType.GROUPS_HEADIMG);

                                    // The group entry is rebuilt from the record only when
                                    // File.Exists reports no file at the path. When the file
                                    // exists, nothing changes in this case.
                                    if (!File.Exists(path))
                                    {
                                        GroupContext gc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", path);
                                        // Remove-then-add replaces the group entry, and the recent
                                        // entry is re-added at position 0, the front of the list,
                                        // as InitRecent's rising index shows.
                                        grouplsb.RemoveGroup(tmpGroup.GID + "");
                                        grouplsb.AddGroup(gc);
                                        recentlsb.RemoveUser(tmpGroup.GID.ToString());
                                        recentlsb.AddRecentUnit(gc, 0);
                                        refreshlst.Remove(tmpGroup.GID.ToString());
                                    }
                                }
                            });
                            this.BeginInvoke(safeInvoke);
                        }
                        catch (Exception)
                        {

                        }
                        break;
                    case 12:
                        try
                        {
                            SafeInvoke safeInvoke = new SafeInvoke(() =>
                                    {
                                        // Finds the stored message by "msgid", then the open panel
                                        // of its sender. A missing panel gives null, and the cast
                                        // of null to FriendsChat stays null, so the null check
                                        // skips the update.
                                        FriendMsg eriendmsg = BizDb.DaoFriendsMsg.getMsgObj(hashtable["msgid"].ToString());
                                        if (eriendmsg != null)
                                        {
                                            UCPanel p = (UCPanel)friendsUCPanelLst[eriendmsg.FROMID.ToString()];

                                            FriendsChat p1 = (FriendsChat)p;
                                            if (p1 != null)
                                            {
                                                p1.showsuopic(hashtable["msgid"].ToString());
                                            }
                                        }
                                    });
                            this.BeginInvoke(safeInvoke);
                        }
                        catch (Exception)
                        {

                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                IMLog.Log.Debug("更新文件", ex);
            }
        }

        /// <summary>
        /// Routes a push update by comparing msgType with the ActionMessage constants. Each branch
        /// reads its data from hashtable keys such as "ms", "gid", "pi" and "sr", and posts UI work
        /// to the UI thread. The only thing done on the calling thread is the group kick-out's
        /// database delete.
        /// </summary>
        void DispatchPushMessage_OnUpdateNotify(string msgType, Hashtable hashtable)
        {
            try
            {
                if (msgType.Equals(ActionMessage.ACTION_FRIENDCHAT_MESSAGE))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        SessionMessage sm = (SessionMessage)hashtable["ms"];
                        // Parse throws on content that is not JSON, which ends the delegate before
                        // any list is touched. The parsed object is not read afterwards.
                        JObject jo = Newtonsoft.Json.Linq.JObject.Parse(sm.getContent());

                        //接收到好友消息

                        FriendMsg friendmsg = BizDb.DaoFriendsMsg.getMsgId(sm.getMessageID());

                        UCPanel p = (UCPanel)friendsUCPanelLst[friendmsg.FROMID.ToString()];

                        if (p != null)
                        {
                            List<FriendMsg> tmp = new List<FriendMsg>();
                            tmp.Add(friendmsg);
                            p.updateUI(tmp);
                        }
                        else
                        {
                            userlsb.SetTwinkleState(friendmsg.FROMID.ToString(), true);
                        }

                        // The chat-record window receives a copy too. The second argument is true
                        // for friend messages and false for group messages.
                        if (chatRecord != null)
                        {
                            List<FriendMsg> tmp = new List<FriendMsg>();
                            tmp.Add(friendmsg);
                            chatRecord.updateUI(tmp, true);
                        }

                        //更新最近记录
                        Friends fri = BizDb.DaoFriends.getFriendForID(friendmsg.FROMID);
                        // The name is set three times: FRIENDNACKNAME is replaced by the user's
                        // NICK, which a UserRemarks NICK replaces in turn, so a remark always
                        // wins.
                        string name = fri.FRIENDNACKNAME;
                        User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                        name = friuser.NICK;
                        UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                        if (rem != null)
                        {
                            name = rem.NICK;
                        }
                        string hideimgpath = "";
                        hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                        ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                        cu.UserStatus = UserStatus.ONLINE;
                        // Both branches add the entry at position 0. The found entry is removed
                        // first, so the sender moves to the top instead of being listed twice.
                        bool be = recentlsb.GetConstructRecent(cu);
                        if (be)
                        {
                            recentlsb.RemoveUser(fri.FRIENDID.ToString());
                            recentlsb.AddRecentUnit(cu, 0);
                        }
                        else
                        {
                            recentlsb.AddRecentUnit(cu, 0);
                        }
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_GROUPCHAT_MESSAGE))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        SessionMessage sm = (SessionMessage)hashtable["ms"];

                        // Only trade code 52 updates the UI. The other codes fall through and do
                        // nothing.
                        if (sm.getTradeCode() == 52)
                        {
                            // All stored group-message rows for this message id and session are
                            // sent as a list to the open group panel or to the chat-record window.
                            List<GmGid> lst = BizDb.DaoGmGid.getGmGidforidAndGroupIdList(sm.getMessageID(), sm.getSessionID().ToString());
                            UCPanel p = (UCPanel)groupUCPanelLst[sm.getSessionID().ToString()];
                            if (p != null)
                            {
                                p.updateUI(lst);
                            }
                            else
                            {
                                grouplsb.SetTwinkleState(sm.getSessionID().ToString(), true);
                            }

                            if (chatRecord != null)
                            {
                                chatRecord.updateUI(lst, false);
                            }

                            // The group moves to the top of the recent list by RemoveUnit then
                            // AddRecentUnit. A missing group throws inside this try and is
                            // ignored, so message delivery above is unaffected.
                            try
                            {
                                Groups tmpGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(sm.getSessionID()));

                                string tmpimg = "";
                                tmpimg = IMSys.FileHandler.GetImgPath(tmpGroup.AVATARD, VarType.GROUPS_HEADIMG);
                                GroupContext groupcont = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", tmpimg);
                                recentlsb.RemoveUnit(groupcont);
                                recentlsb.AddRecentUnit(groupcont, 0);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if (sm.getTradeCode() == 64)//多端登录
                        { }
                        else
                        {
                            int tradeCode = sm.getTradeCode();
                        }
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_ADD_CONTACTER_OK))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        // Re-reads every friend and adds only those without an entry. Existing
                        // entries keep their old name and picture.
                        List<Friends> fris = BizDb.DaoFriends.getFriendsList();
                        for (int i = 0; i < fris.Count; i++)
                        {
                            Friends fri = fris[i];
                            string name = "";
                            User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                            name = friuser.NICK;
                            string hideimgpath=IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                            UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                            if (rem != null)
                            {
                                name = rem.NICK;
                            }
                            ContextUser cu;

                            if (!userlsb.ContainsUser(fri.FRIENDID.ToString()))
                            {
                                 cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                                cu.UserStatus = UserStatus.ONLINE;
                                userlsb.AddUser(cu);
                            }
                        }
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_GROUPNAME_CHANGED))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                        {
                            try
                            {
                                // The "gid" key holds the group id. The path here comes from
                                // Path.Combine on HeaderImagePath instead of GetImgPath.
                                string gid = hashtable["gid"].ToString();

                                Groups tmpGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(gid));
                                if (tmpGroup != null && !string.IsNullOrEmpty(tmpGroup.AVATARD))
                                {
                                    string path = Path.Combine(IMSys.FileHandler.HeaderImagePath, tmpGroup.AVATARD);
                                    if (!File.Exists(path))
                                    {
                                        GroupContext gc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", path);
                                        grouplsb.RemoveGroup(tmpGroup.GID + "");
                                        grouplsb.AddGroup(gc);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                
                            }
                        
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_NEWGROUP_DOWNLOAD))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        try
                        {
                            string gid = hashtable["gid"].ToString();
                            // Pages the member list from the server synchronously inside the
                            // UI-thread delegate, so the UI waits until every page has arrived. A
                            // failure skips the whole branch through the outer catch.
                            downloadGroupMenmber(long.Parse(gid));
                            Groups tmpGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(gid));
                            if (tmpGroup != null)
                            {
                                string path = IMSys.FileHandler.GetImgPath(tmpGroup.AVATARD, VarType.GROUPS_HEADIMG);

                                GroupContext gc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", path);
                                // The member list is read back from the database that
                                // downloadGroupMenmber just saved, so the group entry shows the
                                // fresh members.
                                List<GroupMember> lst = BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(gid));
                                gc.MemberList.Clear();
                                foreach (GroupMember p in lst)
                                {
                                    gc.MemberList.Add(p.USERID.ToString());
                                }
                                grouplsb.RemoveGroup(tmpGroup.GID + "");
                                grouplsb.AddGroup(gc);
                                try
                                {
                                    recentlsb.RemoveUnit(gc);
                                    recentlsb.AddRecentUnit(gc, 0);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_GROUPNUMBER_KICKOUT))
                {
                    // The database work runs on whichever thread raised the event, and
                    // grouplsb.RemoveGroup is posted to the UI thread through BeginInvoke.
                    string gid = hashtable["gid"].ToString();
                    // The group row and its member rows are deleted in one transaction. A failure
                    // rolls both back, yet the list entry is still removed below. A missing "gid"
                    // key throws on ToString before the transaction, and the outer catch ends the
                    // branch.
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        BizDb.DaoGroups.delGroup(long.Parse(gid));
                        BizDb.DaoGroupsMember.deleteGroupId(gid);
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
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        grouplsb.RemoveGroup(gid);
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_CONTACTER_VERIFY))
                {
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        // Turns the approval icon to its highlighted image. tsbtnApproval_Click
                        // turns it back after the approval dialog closes.
                        tsbtnApproval.Image = IMTalk.Properties.Resources.审批01;
                    });
                    this.BeginInvoke(safeInvoke);
                }
                else if (msgType.Equals(ActionMessage.ACTION_CALL_FRIENDCHAT_MESSAGE))
                {//收到远程通话请求
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        // An older dialog stored for the same "pi" value is replaced, so the
                        // response handler always finds the newest dialog. ShowDialog blocks this
                        // delegate until the user answers or the response push sets DialogResult.
                        DlgReceiveCall dlgcall = new DlgReceiveCall(hashtable);
                        if (receiveCall.ContainsKey(hashtable["pi"].ToString()))
                        {
                            receiveCall.Remove(hashtable["pi"].ToString());
                        }
                        receiveCall.Add(hashtable["pi"].ToString(), dlgcall);
                        // When the call is accepted, an open chat-record window is told
                        // speakCall(1). Otherwise a new window is built for the friend found by
                        // taking "pi" as the uid. After acceptance the dialog stays in
                        // receiveCall.
                        if (dlgcall.ShowDialog() == DialogResult.OK)//接受电话请求
                        {
                            try
                            {
                                if (chatRecord != null)
                                {
                                    chatRecord.speakCall(1);
                                }
                                else
                                {
                                    string accid = hashtable["pi"].ToString();
                                    Friends fri = BizDb.DaoFriends.findUid(Convert.ToInt32(accid));
                                    chatRecord = new ChatRecord(fri, false);
                                    chatRecord.speakCall(1);
                                    chatRecord.Show();
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else
                        {
                            // A refused or cancelled call drops its dialog from the table.
                            receiveCall.Remove(hashtable["pi"].ToString());
                        }
                    });
                    this.BeginInvoke(safeInvoke);
                    
                }
                else if (msgType.Equals(ActionMessage.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE))
                {//收到远程通话对方回应消息
                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        // "pi" names the other side and "sr" its response: "0" leads to
                        // speakCall(0), and any other value to closeCall.
                        string account=hashtable["pi"].ToString();
                        string type = hashtable["sr"].ToString();
                        try
                        {
                            // Setting DialogResult on the modal dialog closes it, which ends the
                            // ShowDialog wait in the incoming-call branch. That branch then sees
                            // Cancel and removes the entry.
                            DlgReceiveCall dlgcall = (DlgReceiveCall)receiveCall[hashtable["pi"].ToString()];
                            if (dlgcall != null)
                            {
                                dlgcall.DialogResult = DialogResult.Cancel;
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                        // This step has its own try, so a failure closing the dialog does not stop
                        // the panel and the chat-record window from being updated.
                        try
                        {
                            FriendsChat p = (FriendsChat)friendsUCPanelLst[account];
                            if (p != null)
                            {
                                if (type.Equals("0"))
                                {
                                    p.speakCall(0);
                                }
                                else
                                {
                                    p.closeCall();
                                }
                            }
                            if (chatRecord != null)
                            {
                                if (type.Equals("0"))
                                {
                                    chatRecord.speakCall(0);
                                }
                                else
                                {
                                    chatRecord.closeCall();
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });
                    this.BeginInvoke(safeInvoke);
                    
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Syncs the group list page by page, starting from the "GroupVersion" parameter. Each
        /// request sends cd 230 with "pg". Each reply must be an encrypted PUBACK with "ak" 0, and
        /// its "ct" holds the next "pg", the "nxt" flag and the "ls" array. Groups are collected
        /// and saved together only after the last page, so an exception on any page saves nothing.
        /// </summary>
        private void updateGroups()
        {
            int nextPageFlag = 1;
            // The parameter goes through Convert.ToInt32, so it must fit in an int even though it
            // is held as a long.
            long pgFrom = Convert.ToInt32(SysConfig.GetParameterValue("GroupVersion"));
            int total = 0;
            List<Group> lst = new List<Group>(50);
            do
            {
                JObject req = new JObject();
                string messageId = LYUUID.randomUUID();
                req.Add("oi", messageId);
                req.Add("cd", 230);

                JObject content = new JObject();
                content.Add("pg", pgFrom);

                req.Add("ct", content);

                DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, req, null);
                req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(),MessageDispatcher.imSession.getAesIV());
                req_pkt.setMessageID(messageId);

                // transMessage returns the reply packet. A null reply or a type other than PUBACK
                // is turned into an IOException.
                DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);

                if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!resp_pkt.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject json = resp_pkt.getJObject();

                // The status comes from "ak" and the error text from "ad". Any non-zero status
                // throws with the "ad" text as the message.
                int status = Convert.ToInt32(json["ak"].ToString());
                String message = json["ad"].ToString();

                if (message == null)
                {
                    message = "服务器啥也没返回！";
                }

                if (status != 0)
                {
                    throw new IOException(message);
                }

                json = JObject.Parse(json["ct"].ToString());

                if (json == null)
                {
                    throw new IOException("获取群列表无属性ct");
                }

                // The returned "pg" becomes the next request's start. For example, start 0 with a
                // reply of pg=120 and nxt=1 sends pg 120 next, and the loop stops on the first
                // reply whose nxt is not 1.
                long groupVersion = Int64.Parse(json["pg"].ToString());
                pgFrom = groupVersion;
                nextPageFlag = Convert.ToInt32(json["nxt"].ToString());
                JArray ls = (JArray)JsonConvert.DeserializeObject(json["ls"].ToString());

                if (ls == null)
                {
                    throw new IOException("获取群列表无属性ls");
                }

                for (int i = 0; i < ls.Count; i++)
                {
                    long tmpgro = 0;
                    JObject tmpobj = (JObject)ls[i];
                    // An "rid" of 0 aborts the sync with an IOException.
                    long groupId = Int64.Parse(tmpobj["rid"].ToString());

                    if (groupId == 0)
                    {
                        throw new IOException("获取联系人群列表无属性rid");
                    }

                    // For a group already stored, its old member version is kept in tmpgro for the
                    // comparison below. A new group leaves tmpgro at 0.
                    Group group = LocalData.queryGroupWithGroupID(groupId);

                    if (group == null)
                    {
                        group = new Group();
                    }
                    else
                    {
                        tmpgro = group.getMemberVersion();

                    }

                    group.setGroupID(groupId);
                    group.setGroupName(tmpobj["nm"].ToString());

                    if (group.getGroupName() == null)
                    {
                        group.setGroupName(" ");
                    }

                    // JObject's indexer returns null for a missing key, so "au" is optional. When
                    // it is present, the avatar is queued for download with usertype 8 and the
                    // group id as "acc", and Set wakes the download worker.
                    if ((tmpobj["au"]) != null)
                    {
                        group.setAvatar(tmpobj["au"].ToString());
                        Hashtable downl_ht1 = new Hashtable();
                        downl_ht1.Add("fu", tmpobj["au"].ToString());
                        downl_ht1.Add("futype", 1);
                        downl_ht1.Add("usertype", 8);
                        downl_ht1.Add("acc", group.getGroupID().ToString());
                        DownFileTask.downfileQueue.Enqueue(downl_ht1);
                        DownFileTask.downfileEvent.Set();
                    }

                    group.setMemberVersion(long.Parse(tmpobj["mv"].ToString()));
                    group.setManagerID(long.Parse(tmpobj["mr"].ToString()));

                    // Members are fetched again only when the server's "mv" differs from the
                    // stored one. For example, stored 5 and server 6 triggers a fetch, and a new
                    // group fetches unless the server sends mv 0.
                    if (group.getMemberVersion() != tmpgro)
                    {
                        downloadGroupMenmber(groupId);
                    }

                    lst.Add(group);
                }

                total = total + ls.Count;

            } while (nextPageFlag == 1);

            LocalData.saveMyGroupList(lst);
        }
        /// <summary>
        /// Fetches the full member list of one group, always from version 0. It uses the same
        /// request pattern with cd 231, "pg" and "gu". Each member's avatar is queued with usertype
        /// 10 together with its group id, and the collected list is saved once, after the last
        /// page.
        /// </summary>
        private static  void downloadGroupMenmber(long groupID)
        {
            long versionFrom = 0;
            int hasNextPage = 1;
            List<IMComm.model.GroupMember> lst = new List<IMComm.model.GroupMember>(200);

            do
            {
                JObject req = new JObject();
                String messageId = LYUUID.randomUUID();
                req.Add("oi", messageId);
                req.Add("cd", 231);

                JObject content = new JObject();
                content.Add("pg", versionFrom);
                content.Add("gu", groupID);

                req.Add("ct", content);    // end content
                DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, req, null);
                req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                req_pkt.setMessageID(messageId);

                DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);

                if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!resp_pkt.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject json = resp_pkt.getJObject();

                int status = Convert.ToInt32(json["ak"].ToString());
                String message = json["ad"].ToString();

                if (message == null)
                {
                    message = "服务器啥也没返回！";
                }

                if (status != 0)
                {
                    throw new IOException(message);
                }

                json = JObject.Parse(json["ct"].ToString());

                if (json == null)
                {
                    throw new IOException("获取群列表无属性ct");
                }

                versionFrom = Int64.Parse(json["pg"].ToString());
                hasNextPage = Convert.ToInt32(json["nxt"].ToString());

                JArray ls = (JArray)JsonConvert.DeserializeObject(json["ls"].ToString());

                if (ls == null)
                {
                    throw new IOException("获取群列表无属性ls");
                }

                for (int i = 0; i < ls.Count; i++)
                {
                    JObject tmpobj = (JObject)ls[i];
                    IMComm.model.GroupMember groupMember = new IMComm.model.GroupMember();
                    IMComm.model.User user = null;
                    groupMember.setGroupID(groupID);
                    // A "uid" of 0 aborts the download with an IOException.
                    groupMember.setUserID(Int64.Parse(tmpobj["uid"].ToString()));

                    if (groupMember.getUserID() == 0)
                    {
                        throw new IOException("获取群成员无属性uid");
                    }
                    if ((tmpobj["nm"]) != null)
                    {
                        groupMember.setNick(tmpobj["nm"].ToString());
                    }

                    // An existing local user record is updated in place, and an unknown uid gets a
                    // new User carrying only that uid before its nick is set.
                    user = LocalData.queryUserFromUserID(groupMember.getUserID());

                    if (user == null)
                    {
                        user = new IMComm.model.User();
                        user.setUserID(groupMember.getUserID());
                    }

                    // The member's "nm" value also becomes the user's nick.
                    user.setNick(tmpobj["nm"].ToString());

                    if (user.getNick() == null)
                    {
                        throw new IOException("获取群成员无属性nm");
                    }

                    groupMember.setUser(user);

                    if ((tmpobj["au"]) != null)
                    {
                        user.setAvatar(tmpobj["au"].ToString());
                        Hashtable downl_ht = new Hashtable();
                        downl_ht.Add("fu", tmpobj["au"].ToString());
                        downl_ht.Add("futype", 1);
                        downl_ht.Add("usertype", 10);
                        downl_ht.Add("acc", groupMember.getUserID().ToString());
                        downl_ht.Add("groupsid", groupMember.getGroupID().ToString());


                        DownFileTask.downfileQueue.Enqueue(downl_ht);
                        DownFileTask.downfileEvent.Set();
                    }

                    // Every downloaded member gets status 0. groupChat_OnRetReceive later reads
                    // members with status "0".
                    groupMember.setStatus(0);
                    lst.Add(groupMember);
                }

            } while (hasNextPage == 1);

            LocalData.saveGroupMemberList(groupID, lst);
        }
        void DispatchPushMessage_onFriendchat(string msgType, Hashtable hashtable)
        {
            if (msgType.Equals(ActionMessage.ACTION_FRIENDCHAT_MESSAGE))
            {
               
            }
        }


        /// <summary>
        /// Handles only the kick-out notice. The first notice shows a message box, and after OK the
        /// client starts IMTalk.exe again with the startup path as its argument, then ends this
        /// process with exit code 0.
        /// </summary>
        void MessageDispatcher_onMsgNotify(string msgtype)
        {
            if (msgtype.Equals(ActionMessage.ACTION_KICKOUT_USER))
            {
                SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        if (isKickingFlag)
                        {
                            return;
                        }

                        isKickingFlag = true;

                        if (MessageBox.Show("用户已经在别处登录", "提示", MessageBoxButtons.OK) == DialogResult.OK)
                        {
                            Process rePro = new Process();
                            rePro.StartInfo.FileName = "IMTalk.exe";
                            rePro.StartInfo.Arguments = Application.StartupPath;
                            rePro.Start();
                            Environment.Exit(0);

                        }
                    });
                this.BeginInvoke(safeInvoke);
            }
        }

        /// <summary>
        /// Ends the whole process when the panel is disposed. Any exception from Exit is swallowed.
        /// </summary>
        private void IMTalkMain_Disposed(object sender, EventArgs e)
        {
            try
            {
                Environment.Exit(0);
            }
            catch (Exception)
            {
               
            }
            
        }
        /// <summary>
        /// 长连接发送异常
        /// </summary>
        /// <param name="notifytype">发送类型</param>
        /// <param name="session">异常对象id</param>
        /// <param name="exceptionContext">异常内容</param>
        void LongConnectionThread_OnMsgSendException(MsgType notifytype, String session, String exceptionContext)
        {
            // Only friend-chat send failures are handled. The error text is shown in the open
            // panel keyed by the session string, and it is dropped when no panel is open.
            switch (notifytype)
            {

                case MsgType.FRIENDCHAT_MSG://好友消息异常

                    SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        UCPanel p = (UCPanel)friendsUCPanelLst[session];
                        if (p != null)
                        {
                            p.showMsg(exceptionContext);
                        }
                    });
                    this.BeginInvoke(safeInvoke);

                    break;

                default:
                    break;
            }
        }
        //通讯录，最近记录更新
        void DownFileAction_OnupdateVar(vartype _vartype)
        {
            // Refreshes entries after avatar files are updated. Unlike the other handlers it
            // changes controls directly, without BeginInvoke, so it must be raised on the UI
            // thread. Exceptions from the FRIEND and GROUPS cases are logged with the "更新异常" tag.
            try
            {
                switch (_vartype)
                {
                    case vartype.FRIEND:
                        List<Friends> lst = BizDb.DaoFriends.getFriendsList();
                        for (int i = 0; i < lst.Count; i++)
                        {
                            Friends fri = lst[i];
                            // Only friends whose session id is still pending in refreshlst are
                            // rebuilt, and only when the avatar file exists. The id is removed
                            // only after that rebuild.
                            string key = refreshlst.Find((string str) => { return str.Equals(fri.SESSIONID.ToString()); });
                            if (key != null)
                            {
                                if (!string.IsNullOrEmpty(fri.AVATARD))
                                {
                                    if (userlsb.ContainsUser(fri.FRIENDID.ToString()))
                                    {
                                        // Here the name is FRIENDNACKNAME, replaced by the Friends
                                        // REMARK when one is set. UserRemarks is not read in this
                                        // case.
                                        string name = fri.FRIENDNACKNAME;
                                        if (!string.IsNullOrEmpty(fri.REMARK))
                                        {
                                            name = fri.REMARK;
                                        }
                                        string img = Path.Combine(IMSys.FileHandler.HeaderImagePath, fri.AVATARD);
                                        if (File.Exists(img))
                                        {
                                            ContextUser cu = new ContextUser(fri.FRIENDID + "",
                                           "",
                                           name,
                                           fri.SESSIONID + "",
                                           "",
                                           img,
                                           "");
                                            cu.UserStatus = UserStatus.ONLINE;
                                            userlsb.UserInfoChanged(cu);
                                            bool be = recentlsb.GetConstructRecent(cu);
                                            if (be)
                                            {
                                                recentlsb.UserStatusChanged(cu);
                                            }
                                            refreshlst.Remove(key);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case vartype.GROUPS:

                        List<Groups> tmpGroupsLst = BizDb.DaoGroups.getAllList();
                        Groups tmpGroup = null;
                        for (int i = 0; i < tmpGroupsLst.Count; i++)
                        {
                            tmpGroup = tmpGroupsLst[i];
                            // A pending group id is rebuilt only when File.Exists reports no file
                            // at the combined path. The id then leaves refreshlst.
                            string key = refreshlst.Find((string str) => { return str.Equals(tmpGroup.GID.ToString()); });
                            if (!string.IsNullOrEmpty(key))
                            {
                                if (!string.IsNullOrEmpty(tmpGroup.AVATARD))
                                {
                                    string img = Path.Combine(IMSys.FileHandler.HeaderImagePath, tmpGroup.AVATARD);
                                   
                                    if (!File.Exists(img))
                                    {
                                        GroupContext gc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", img);
                                        
                                       
                                        grouplsb.RemoveGroup(tmpGroup.GID + "");
                                        grouplsb.AddGroup(gc);
                                        recentlsb.RemoveUser(tmpGroup.GID.ToString());
                                        recentlsb.AddRecentUnit(gc, 0);
                                        
                                        refreshlst.Remove(key);
                                    }
                                }
                            }
                        }
                        break;
                    case vartype.USER://自己

                        try
                        {
                            // The current user's record is re-read only while the in-memory user
                            // has no avatar name. Once the stored record has one, it replaces the
                            // current user and its picture is loaded.
                            if (string.IsNullOrEmpty(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD))
                            {
                                User tmpuser = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                                if (!string.IsNullOrEmpty(tmpuser.AVATARD))
                                {
                                    IMSocketContext.GetCurrentUser.CurrentUser = tmpuser;
                                    // Image.FromFile keeps the file open for as long as the image
                                    // is alive.
                                    picSelf.Image = System.Drawing.Image.FromFile(Path.Combine(IMSys.FileHandler.HeaderImagePath, IMSocketContext.GetCurrentUser.CurrentUser.AVATARD));
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("更新异常", ex);
            }
        }
        /// <summary>
        /// 长连接接收数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="notifyType"></param>
        void LongConnectionThread_OnReveive(Object obj, NotifyType notifyType)
        {
            // Handles notices from the long connection. obj depends on notifyType: a List<Friends>
            // for contact added, a List<FriendMsg> for friend chat, and a GmGid for group chat. A
            // wrong type throws an InvalidCastException inside the posted delegate.
            try
            {
                switch (notifyType)
                {
                    case NotifyType.ACTION_KICKOUT_USER:
                        // The same kick-out handling as MessageDispatcher_onMsgNotify. Both share
                        // isKickingFlag, so only one box ever appears.
                        SafeInvoke safeInvoke = new SafeInvoke(() =>
                    {
                        if (isKickingFlag)
                        {
                            return;
                        }

                        isKickingFlag = true;

                        if (MessageBox.Show("用户已经在别处登录", "提示", MessageBoxButtons.OK) == DialogResult.OK)
                        {
                            Process rePro = new Process();
                            rePro.StartInfo.FileName = "IMTalk.exe";
                            rePro.StartInfo.Arguments = Application.StartupPath;
                            rePro.Start();
                            Environment.Exit(0);

                        }
                    });
                        this.BeginInvoke(safeInvoke);
                        break;
                    case NotifyType.ACTION_CONTACTER_ADD:
                        SafeInvoke safeInvoke1 = new SafeInvoke(() =>
                                {
                                    try
                                    {
                                        List<Friends> fris = (List<Friends>)obj;
                                        // Adds the new friends through FriendsAdd, which skips
                                        // blacklisted ids and queues pending avatars.
                                        FriendsAdd(fris);
                                    }
                                    catch (Exception ex)
                                    {
                                        IMLog.Log.Error("主界面-添加好友通知", ex);
                                    }
                                });
                        this.BeginInvoke(safeInvoke1);
                        break;
                    case NotifyType.ACTION_FRIENDCHAT_MESSAGE:
                        SafeInvoke safeInvoke4 = new SafeInvoke(() =>
                                {
                                    List<FriendMsg> friendmsg = (List<FriendMsg>)obj;
                                    for (int i = 0; i < friendmsg.Count; i++)
                                    {
                                        // A message whose sender is not in friendslst only lights
                                        // that friend's entry. Otherwise the message goes to
                                        // the open panel.
                                        string key = friendslst.Find((string str) => { return str.Equals(friendmsg[i].FROMID.ToString()); });
                                        if (string.IsNullOrEmpty(key))
                                        {
                                            userlsb.SetTwinkleState(friendmsg[i].FROMID.ToString(), true);
                                        }
                                        else
                                        {
                                            UCPanel p = (UCPanel)friendsUCPanelLst[friendmsg[i].FROMID.ToString()];
                                            if (p != null)
                                            {
                                                List<FriendMsg> tmp = new List<FriendMsg>();
                                                tmp.Add(friendmsg[i]);
                                                p.updateUI(tmp);
                                            }
                                        }
                                    }
                                });
                        this.BeginInvoke(safeInvoke4);
                        break;
                    case NotifyType.ACTION_GROUPCHAT_MESSAGE:
                        SafeInvoke safeInvoke5 = new SafeInvoke(() =>
                                {
                                    GmGid gmgid = (GmGid)obj;
                                    string key = groupdslst.Find((string str) => { return str.Equals(gmgid.SESSIONID.ToString()); });
                                    if (string.IsNullOrEmpty(key))
                                    {
                                        grouplsb.SetTwinkleState(gmgid.SESSIONID.ToString(), true);
                                        return;
                                    }
                                    // Only groups in groupdslst reach this point. The GmGid object
                                    // itself is passed to updateUI, where other paths pass a list.
                                    UCPanel p = (UCPanel)groupUCPanelLst[gmgid.SESSIONID.ToString()];
                                    if (p != null)
                                    {
                                        p.updateUI(obj);
                                    }
                                });
                        this.BeginInvoke(safeInvoke5);
                        break;
                    case NotifyType.ACTION_CONTACTER_VERIFY:
                    case NotifyType.ACTION_GROUP_VERIFY:
                        SafeInvoke safeInvoke2 = new SafeInvoke(() =>
                                {
                                    // Both verification kinds turn on the same approval icon.
                                    tsbtnApproval.Image = IMTalk.Properties.Resources.审批01;
                                });
                        this.BeginInvoke(safeInvoke2);
                        break;

                    case NotifyType.ACTION_SYSTEM_NOTIFY:
                    case NotifyType.ACTION_GROUP_NOTIFY:
                        SafeInvoke safeInvoke3 = new SafeInvoke(() =>
                            {
                                // System and group notices turn the notify icon to its highlighted
                                // image. tsbtnNotify_Click turns it back.
                                tsbtnNotify.Image = IMTalk.Properties.Resources.xiaoxitonzghi;
                            });
                        this.BeginInvoke(safeInvoke3);
                        //处理通知消息
                        break;
                }
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("通知消息异常", ex);
            }
        }
       
      

        /// <summary>
        /// Redraws the header from the current user, then replaces the user's own friend entry when
        /// one is listed. Everything after the signature and name runs inside a try that swallows
        /// errors, so a failed image load also skips the own-entry refresh.
        /// </summary>
        private void initdata()
        {
            // Signatures longer than 12 characters are cut to their first 12 plus "...". For
            // example, a 15-character signature shows as 12 characters followed by "...", while
            // one of exactly 12 is shown whole. A null signature sets the label text to null.
            if (!string.IsNullOrEmpty(IMSocketContext.GetCurrentUser.Signature) && IMSocketContext.GetCurrentUser.Signature.Length > 12)
            {
                lblSignature.Text = IMSocketContext.GetCurrentUser.Signature.Substring(0, 12) + "...";
            }
            else
            {
                lblSignature.Text = IMSocketContext.GetCurrentUser.Signature;
            }
            lblAcc.Text = IMSocketContext.GetCurrentUser.CurrentUser.NICK;

            // A remark for the user's own uid replaces NICK in the header. The constructor deletes
            // such a remark before this first runs.
            UserRemarks userRemark = BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
            if (userRemark != null)
            {
                lblAcc.Text = userRemark.NICK;
            }
            try
            {
                Image img;
                 // The picture is loaded only when the user has an avatar name. Otherwise the uid
                 // is queued in refreshlst for a later refresh.
                 if (!string.IsNullOrEmpty(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD))
                {

                    img = Image.FromFile(Path.Combine(IMSys.FileHandler.HeaderImagePath, IMSocketContext.GetCurrentUser.CurrentUser.AVATARD));
                    picSelf.Image = img;
                    
                }
                else
                {
                    refreshlst.Add(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString());
                }
                
                //更新自己
                if (userlsb.ContainsUser(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString()))
                {
                    userlsb.RemoveUser(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString());
                    string Himg = IMSys.FileHandler.GetImgPath(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.USERS_HEADIMG);
                    string name = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                    Friends friends = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(IMSocketContext.GetCurrentUser.CurrentUser.UID));
                    UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                    if (userremark != null)
                    {
                        name = userremark.NICK;
                    }
                    ContextUser cu = new ContextUser(IMSocketContext.GetCurrentUser.CurrentUser.UID + "",
                    "",
                    name,
                    friends.SESSIONID + "",
                    "",
                    Himg,
                    "");                   
                    
                    cu.UserStatus = UserStatus.ONLINE;
                    userlsb.AddUser(cu);

                    bool be = recentlsb.GetConstructRecent(cu);
                    if (be)
                    {
                        recentlsb.UserStatusChanged(cu);
                    }
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Connects the list-box events to the handlers below. The DelBlackClicked event takes a
        /// CbGeneric&lt;IUser&gt;, so it binds to the IUser overload of userlsb_DelBlackClicked,
        /// not the string one.
        /// </summary>
        private void InitEvent()
        {
            //好友操作

            userlsb.AddCatalogClicked += new ESBasic.CbGeneric(friendListBox1_AddCatalogClicked);
            userlsb.ChangeCatalogNameClicked += new ESBasic.CbGeneric<string>(friendListBox1_ChangeCatalogNameClicked);
            userlsb.UserDoubleClicked += new ESBasic.CbGeneric<IUser>(friendListBox1_UserDoubleClicked);
            userlsb.RemoveUserClicked += new ESBasic.CbGeneric<IUser>(friendListBox1_RemoveUserClicked);
            userlsb.QueryUserInfoClicked += new ESBasic.CbGeneric<IUser>(friendListBox1_QueryUserInfoClicked);
            userlsb.ChatRecordClicked += new ESBasic.CbGeneric<IUser>(friendListBox1_ChatRecordClicked);
            userlsb.CatalogAdded += new ESBasic.CbGeneric<string>(friendListBox1_CatalogAdded);
            userlsb.CatalogNameChanged += new ESBasic.CbGeneric<string, string, bool>(friendListBox1_CatalogNameChanged);
            userlsb.CatalogRemoved += new ESBasic.CbGeneric<string>(friendListBox1_CatalogRemoved);
            userlsb.FriendCatalogMoved += new ESBasic.CbGeneric<string, string, string>(friendListBox1_FriendCatalogMoved);
            //黑名单
            userlsb.DelBlackClicked += new ESBasic.CbGeneric<IUser>(userlsb_DelBlackClicked);
            userlsb.ModifyUserRemarksClicked += new ESBasic.CbGeneric<IUser>(userlsb_ModifyUserRemarksClicked);
            //最近记录
            recentlsb.UnitDoubleClicked += new ESBasic.CbGeneric<string, bool>(recentListBox1_UserDoubleClicked);
            recentlsb.ChatRecordClicked += new ESBasic.CbGeneric<string, bool>(recentListBox1_ChatRecordClicked);
            recentlsb.DeleteRecordClicked += new ESBasic.CbGeneric<string, bool>(recentlsb_DeleteRecordClicked);
            //群操作
            grouplsb.GroupDoubleClicked += new ESBasic.CbGeneric<IGroup>(groupListBox_GroupDoubleClicked);
            grouplsb.DismissGroupClicked += new ESBasic.CbGeneric<IGroup>(groupListBox_DismissGroupClicked);
            grouplsb.QuitGroupClicked += new ESBasic.CbGeneric<IGroup>(groupListBox_QuitGroupClicked);
            grouplsb.ChatRecordClicked += new ESBasic.CbGeneric<IGroup>(groupListBox_ChatRecordClicked);
            grouplsb.GroupInfoClicked += new ESBasic.CbGeneric<IGroup>(grouplsb_GroupInfoClicked);
            grouplsb.GroupCodeClicked += new ESBasic.CbGeneric<IGroup>(grouplsb_GroupCodeClicked);
            grouplsb.GroupModtifyClicked += new ESBasic.CbGeneric<IGroup>(grouplsb_GroupModtifyClicked);



            // Sets the icon style that userlsb uses for its items.
            userlsb.IconSizeMode = ChatListItemIcon.RightRoundIcon;


        }

        /// <summary>
        /// After the remark dialog returns OK, rebuilds the friend's name and refreshes the list
        /// entry, the open chat panel's title, the recent entry and, for the user's own uid, the
        /// header label. For the own uid the remark is ignored and NICK is shown.
        /// </summary>
        private void userlsb_ModifyUserRemarksClicked(IUser obj)
        {
            DlgModifyRemark dlgmr = new DlgModifyRemark(obj.ID);
            if (dlgmr.ShowDialog() == DialogResult.OK)
            {
                User user = BizDb.DaoUser.getUserforUid(Convert.ToInt32(obj.ID));
                string name = user.NICK;
                if (user.UID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(obj.ID));
                    if (userremark != null)
                    {
                        name = userremark.NICK;
                    }
                }
                string Himg = FileHandler.GetImgPath(user.AVATARD, VarType.USERS_HEADIMG);
             
                Friends friends = BizDb.DaoFriends.getFriendForID(user.UID);
                // friends must exist for this uid, because its SESSIONID goes into the rebuilt
                // entry.
                ContextUser cu = new ContextUser(user.UID + "",
                "",
                name,
                friends.SESSIONID + "",
                "",
                Himg,
                "");
                cu.UserStatus = UserStatus.ONLINE;
                userlsb.UserInfoChanged(cu);
                UCPanel p = (UCPanel)friendsUCPanelLst[obj.ID];
                if (p != null)
                {
                   p.updatename(name);
                }
                bool be = recentlsb.GetConstructRecent(cu);
                if (be)
                {
                    recentlsb.UserStatusChanged(cu);
                }
                if (user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    lblAcc.Text = name;
                }
            }
        }

        /// <summary>
        /// Unblocks a friend by id. It sends cd 21 with "rui" set to the id, deletes the local
        /// blacklist row on success, reloads the blacklist state and rebuilds the friend's entry.
        /// friendListBox1_FriendCatalogMoved calls it with the user's own id. Any failure,
        /// including a failed request, is swallowed.
        /// </summary>
        private void userlsb_DelBlackClicked(string objid)
        {
            try
            {
                string messageid = LYUUID.randomUUID();
                JObject info = new JObject();
                info.Add("oi", messageid);
                info.Add("cd", 21);
                JObject jo = new JObject();
                jo.Add("rui", Convert.ToInt32(objid));
                info.Add("ct", jo);
                DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, info, null);
                req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                req_pkt.setMessageID(messageid);
                DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);

                if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!resp_pkt.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject json = resp_pkt.getJObject();

                // Success requires "ak" to be present and equal to "0".
                if (json["ak"] != null && json["ak"].ToString().Equals("0"))
                {
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(objid));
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
                    // initUser reloads blacklst and the "黑名单" ids before the entry is rebuilt.
                    initUser();
                    Friends fri = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(objid));
                    if (fri != null)
                    {
             
                        // The entry is removed and re-added without a DefaultFriendCatalog.
                        // addBlacklst, by contrast, sets "黑名单" explicitly.
                        userlsb.RemoveUser(objid);
                        string name = "";
                        User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                        name = friuser.NICK;
                        UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                        if (rem != null)
                        {
                            name = rem.NICK;
                        }
                        string hideimgpath = "";
                        hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                        // The session id is queued in refreshlst whenever the friend has an avatar
                        // name, so a later download event refreshes the picture.
                        if (!string.IsNullOrEmpty(friuser.AVATARD))
                        {
                            refreshlst.Add(fri.SESSIONID.ToString());
                        }
                        ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                        cu.UserStatus = UserStatus.ONLINE;
                        userlsb.AddUser(cu);
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// The same unblock flow as the string overload, taking the id from the IUser that
        /// InitEvent binds to userlsb.DelBlackClicked.
        /// </summary>
        private void userlsb_DelBlackClicked(IUser obj)
        {
            try
            {
                string messageid = LYUUID.randomUUID();
                JObject info = new JObject();
                info.Add("oi", messageid);
                info.Add("cd", 21);
                JObject jo = new JObject();
                jo.Add("rui", Convert.ToInt32(obj.ID));
                info.Add("ct", jo);
                DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, info, null);
                req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                req_pkt.setMessageID(messageid);
                DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);

                if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!resp_pkt.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject json = resp_pkt.getJObject();

                if (json["ak"] != null && json["ak"].ToString().Equals("0"))
                {
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(obj.ID));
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
                    initUser();
                    Friends fri = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(obj.ID));
                    if (fri != null)
                    {
                        userlsb.RemoveUser(obj.ID);
                        string name = "";
                        User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                        name = friuser.NICK;
                        UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                        if (rem != null)
                        {
                            name = rem.NICK;
                        }
                        string hideimgpath = "";
                        hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                        if (!string.IsNullOrEmpty(friuser.AVATARD))
                        {
                            refreshlst.Add(fri.SESSIONID.ToString());
                        }
                        ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                        cu.UserStatus = UserStatus.ONLINE;
                        userlsb.AddUser(cu);
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Shows the group's code picture as a modal dialog.
        /// </summary>
        private void grouplsb_GroupCodeClicked(IGroup obj)
        {
            IMGroupCodePic imgcode = new IMGroupCodePic(obj.ID);
            imgcode.ShowDialog();
        }

        /// <summary>
        /// When the group-info dialog returns OK, re-reads the group, rebuilds its entry with the
        /// current member list, puts it back at its old position, moves it to the top of the recent
        /// list and renames an open group panel.
        /// </summary>
        private void grouplsb_GroupInfoClicked(IGroup obj)
        {
            IMShowGroupInfo shw = new IMShowGroupInfo(obj.ID);
            if (shw.ShowDialog() == DialogResult.OK)
            {
                shw.CurrentGroups = BizDb.DaoGroups.getGroupId(shw.CurrentGroups.GID);

                string path = IMSys.FileHandler.GetImgPath(shw.CurrentGroups.AVATARD, VarType.GROUPS_HEADIMG);

                GroupContext gc = new GroupContext(shw.CurrentGroups.GID + "", shw.CurrentGroups.NAME, shw.CurrentGroups.MNGERID + "", shw.CurrentGroups.NOTICE, shw.CurrentGroups.MEMBERVER + "", path);
                List<GroupMember> lst = BizDb.DaoGroupsMember.getListGroupId(shw.CurrentGroups.GID);
                gc.MemberList.Clear();
                foreach (GroupMember p in lst)
                {
                    gc.MemberList.Add(p.USERID.ToString());
                }

                // The position is read before RemoveGroup, because removing the entry changes the
                // positions of the entries after it.
                int index = grouplsb.GroupPostion(shw.CurrentGroups.GID.ToString());
                grouplsb.RemoveGroup(shw.CurrentGroups.GID.ToString());
                grouplsb.insertGroup(gc, index);
                recentlsb.RemoveUnit(gc);
                recentlsb.AddRecentUnit(gc, 0);

                UCPanel p2 = (UCPanel)groupUCPanelLst[shw.CurrentGroups.GID.ToString()];
                if (p2 != null)
                {
                    p2.updatename(shw.CurrentGroups.NAME);
                }
            }
        }
        private void friendListBox1_AddCatalogClicked()
        {

        }

        private void friendListBox1_ChangeCatalogNameClicked(string catalogName)
        {

        }

        /// <summary>
        /// Opens a GroupChat only when none is registered for the group, so a second request for an
        /// open group does nothing. The new panel's send and close events are wired, its id is
        /// added to groupdslst so that pushed messages go to it, and the group entry stops
        /// blinking.
        /// </summary>
        private void groupListBox_ChatRecordClicked(IGroup group)
        {

            if (!groupUCPanelLst.Contains(group.ID))
            {
                GroupChat gc = new GroupChat(group.ID);
                gc.OnRetReceive += new RetReceive(groupChat_OnRetReceive);
                gc.OnSendMsg += new SendMsg(groupChat_OnSendMsg);
                gc.Show();
                groupdslst.Add(group.ID);
                grouplsb.SetTwinkleState(group.ID.ToString(), false);
                groupUCPanelLst.Add(group.ID, gc);
            }
        }

        /// <summary>
        /// Called when a group panel sends a message. The parameter holds a group id. The group
        /// moves to the top of the recent list, and an unknown id returns quietly.
        /// </summary>
        void groupChat_OnSendMsg(string friendid)
        {
            SafeInvoke safe = new SafeInvoke(() =>
                {
                    try
                    {
                        Groups temGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(friendid));
                        if (temGroup == null)
                        {
                            return;
                        }
                        string tmpimg = "";
                        tmpimg = IMSys.FileHandler.GetImgPath(temGroup.AVATARD, VarType.GROUPS_HEADIMG);
                        GroupContext gcc = new GroupContext(temGroup.GID + "", temGroup.NAME, temGroup.MNGERID + "", temGroup.NOTICE, temGroup.MEMBERVER + "", tmpimg);
                        recentlsb.RemoveUnit(gcc);
                        recentlsb.AddRecentUnit(gcc, 0);
                    }
                    catch (Exception)
                    {

                    }
                });
            this.BeginInvoke(safe);
        }

        /// <summary>
        /// Called when a group panel reports back with its group id, and only while some group
        /// panel is registered. A group no longer in the database is removed from the group and
        /// recent lists. Otherwise its panel is forgotten and the friend list, the blacklist
        /// entries and this group's entry are all rebuilt from the database.
        /// </summary>
        void groupChat_OnRetReceive(string friendid)
        {
            if (groupdslst.Count > 0)
            {
                Groups group = BizDb.DaoGroups.getGroupId(Convert.ToInt32(friendid));
                if (group == null)
                {
                    grouplsb.RemoveGroup(friendid);
                    GroupContext gcc = new GroupContext(friendid, "", "", "", "", null);
                    recentlsb.RemoveUnit(gcc);
                    return;
                }
                groupdslst.Remove(friendid);
                groupUCPanelLst.Remove(friendid);
                try
                {
                    // This local list shadows the blacklst field. initUser, called next, reloads
                    // the field as well.
                    List<Blacklist> blacklst = BizDb.DaoBlackList.getLst();
                    initUser();
                    string name;
                    ContextUser cu;
                    // Each blacklisted friend's entry is removed and re-added so that it carries
                    // the current name and avatar path.
                    for (int i = 0; i < blacklst.Count; i++)
                    {

                        Friends fri = BizDb.DaoFriends.getFriendForID(blacklst[i].BLACKUID);
                        if (fri != null)
                        {
                            userlsb.RemoveUser(fri.FRIENDID.ToString());

                            name = "";
                            User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                            name = friuser.NICK;
                            UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                            if (rem != null)
                            {
                                name = rem.NICK;
                            }
                            string hideimgpath = "";
                            hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                            if (!string.IsNullOrEmpty(friuser.AVATARD))
                            {
                                refreshlst.Add(fri.SESSIONID.ToString());
                            }
                            cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                            cu.UserStatus = UserStatus.ONLINE;
                            userlsb.AddUser(cu);
                        }
                    }
                    // Reconciles the "我的好友" catalog with the Friends table. Entries without a
                    // Friends row are removed, listed friends are removed from fris, and the
                    // friends left in fris are added afterwards. For example, rows {A, B, C} and
                    // entries {A, B, D} remove D and add C.
                    List<Friends> fris = BizDb.DaoFriends.getFriendsList();
                    CCWin.SkinControl.ChatListItemCollection chatItemc = userlsb.GetAllItem();
                    foreach (CCWin.SkinControl.ChatListItem item in chatItemc)
                    {
                        if (item.Text.Equals("我的好友"))
                        {
                            foreach (CCWin.SkinControl.ChatListSubItem itemsub in item.SubItems)
                            {
                                ContextUser tmpContextuser = (ContextUser)itemsub.Tag;
                                Friends tmpfriend = fris.Find((Friends tmpf) => { return tmpf.FRIENDID == Convert.ToInt32(tmpContextuser.UserID); });
                                if (tmpfriend == null)
                                {
                                    userlsb.RemoveUser(tmpContextuser.UserID);
                                }
                                fris.Remove(tmpfriend);
                            }
                        }
                        else if (item.Text.Equals("黑名单"))
                        {
                            // Entries under "黑名单" whose uid has no blacklist row are removed.
                            foreach (CCWin.SkinControl.ChatListSubItem itemsub in item.SubItems)
                            {
                                ContextUser tmpContextuser = (ContextUser)itemsub.Tag;
                                Blacklist tmpfriend = blacklst.Find((Blacklist tmpf) => { return tmpf.BLACKUID == Convert.ToInt32(tmpContextuser.UserID); });
                                if (tmpfriend == null)
                                {
                                    userlsb.RemoveUser(tmpContextuser.UserID);
                                }
                            }
                        }
                    }
                    for (int i = 0; i < fris.Count; i++)
                    {
                        Friends fri = fris[i];
                        name = "";
                        User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                        name = friuser.NICK;
                        UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                        if (rem != null)
                        {
                            name = rem.NICK;
                        }
                        string hideimgpath = "";
                        hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                        if (!string.IsNullOrEmpty(friuser.AVATARD))
                        {
                            refreshlst.Add(fri.SESSIONID.ToString());
                        }
                        cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                        cu.UserStatus = UserStatus.ONLINE;
                        userlsb.AddUser(cu);
                    }
                    Groups tmpGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(friendid));

                    if (tmpGroup != null)
                    {



                        string path = IMSys.FileHandler.GetImgPath(tmpGroup.AVATARD, VarType.GROUPS_HEADIMG);

                        GroupContext gc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", path);



                        // The rebuilt group entry lists only members with status "0", and keeps
                        // its position in the group list.
                        List<GroupMember> lst = BizDb.DaoGroupsMember.getListGroupIdForStatus(Convert.ToInt32(friendid), "0");
                        gc.MemberList.Clear();
                        foreach (GroupMember p in lst)
                        {
                            gc.MemberList.Add(p.USERID.ToString());
                        }

                        int index = grouplsb.GroupPostion(gc.GroupID);
                        grouplsb.RemoveGroup(gc.GroupID);
                        grouplsb.insertGroup(gc, index);
                    }
                    CCWin.SkinControl.ChatListItemCollection chatItemc2 = userlsb.GetAllItem();

                    // Only the first catalog is checked. Any entry whose shown name differs from a
                    // stored remark is rebuilt with that remark, for example an entry showing "A"
                    // with remark "B" then shows "B".
                    for (int i = 0; i < chatItemc2[0].SubItems.Count; i++)
                    {
                        UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(chatItemc2[0].SubItems[i].ID));
                        if (userremark != null && !chatItemc2[0].SubItems[i].NicName.Equals(userremark.NICK))
                        {

                            User user = BizDb.DaoUser.getUserforUid(Convert.ToInt32(chatItemc2[0].SubItems[i].ID));
                            string Himg = FileHandler.GetImgPath(user.AVATARD, VarType.USERS_HEADIMG);


                            Friends friends = BizDb.DaoFriends.getFriendForID(user.UID);
                            ContextUser tmpContextuser = new ContextUser(user.UID + "",
                            "",
                            userremark.NICK,
                            friends.SESSIONID + "",
                            "",
                            Himg,
                            "");
                            tmpContextuser.UserStatus = UserStatus.ONLINE;
                            userlsb.UserInfoChanged(tmpContextuser);
                            bool be = recentlsb.GetConstructRecent(tmpContextuser);
                            if (be)
                            {
                                recentlsb.UserStatusChanged(tmpContextuser);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    IMLog.Log.Error("测试", ex);
                }
            }
        }
        /// <summary>
        /// Opens the remark dialog for the current user's own membership in the group, passing the
        /// group id and the member nickname now stored. When no membership row exists, nothing
        /// opens.
        /// </summary>
        private void grouplsb_GroupModtifyClicked(IGroup obj)
        {
            GroupMember gmem = BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(obj.ID), IMSocketContext.GetCurrentUser.CurrentUser.UID);
            if (gmem != null)
            {
                DlgModifyRemark dlgmr = new DlgModifyRemark(long.Parse(obj.ID), gmem.GROUPMEMBERNICK);
                dlgmr.ShowDialog();
            }
        }

        /// <summary>
        /// Leaves a group after three checks: its chat panel must be closed, the user must confirm,
        /// and the group manager may leave only while being the sole member. The server gets cd 63
        /// with "gid". Any "ak" value in the reply deletes the local group and its entries, and the
        /// success box appears even when "ak" is absent. Exceptions show the timeout message with
        /// their text.
        /// </summary>
        private void groupListBox_QuitGroupClicked(IGroup group)
        {
            try
            {
                UCPanel p = (UCPanel)groupUCPanelLst[group.ID.ToString()];
                if (p != null)
                {
                    MessageBox.Show("请先关闭聊天对话框！", "提示");
                    return;
                }
                if (!ESBasic.Helpers.WindowsHelper.ShowQuery(string.Format("您确定要退出群{0}({1})吗？", group.ID, group.Name)))
                {
                    return;
                }
                Groups tmpgroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(group.ID));
                // For example, a manager of a one-member group may leave, while a manager of a
                // three-member group is refused.
                if (tmpgroup.MNGERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    List<GroupMember> lst = BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(group.ID));
                    if (lst.Count > 1)
                    {
                        MessageBox.Show("群主不能退群！", "失败成功");
                        return;
                    }
                }
                string messageid = LYUUID.randomUUID();

                JObject
                    jo = new JObject();
                jo.Add("cd", 63);
                jo.Add("oi", messageid);
                JObject jos = new JObject();
                jos.Add("gid", Convert.ToInt64(group.ID));
                jo.Add("ct", jos);

                DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, jo, null);
                req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                req_pkt.setMessageID(messageid);

                DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);
                if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!resp_pkt.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject json = resp_pkt.getJObject();
                if (json["ak"] != null)
                {
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        BizDb.DaoGroups.delGroup(Int64.Parse(group.ID));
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
                    grouplsb.RemoveGroup(group.ID);
                    recentlsb.RemoveUser(group.ID.ToString());
                }

                MessageBox.Show("成功！", string.Format("您已经退出群{0}({1})。", group.ID, group.Name));


            }
            catch (Exception ex)
            {
                CCWin.MessageBoxEx.Show("请求超时！" + ex.Message, "数据请求超市");
            }
        }

        private void groupListBox_DismissGroupClicked(IGroup group)
        {

        }

        /// <summary>
        /// Opens the chat-record window for a group and moves the group to the top of the recent
        /// list. When a window already exists it is shown as it is, without switching it to this
        /// group.
        /// </summary>
        private void groupListBox_GroupDoubleClicked(IGroup group)
        {
            //打开群的时候设置基本信息
            try
            {
                Groups tmpGroup = BizDb.DaoGroups.getGroupId(Convert.ToInt32(group.ID));
                if (chatRecord == null)
                {
                    chatRecord = new ChatRecord(tmpGroup, true);
                }
                // A close handler is attached on each call. recentlstClose only sets the field to
                // null, so several attachments give the same result.
                chatRecord.onChatRecordCloss += new OnChatRecordCloss(recentlstClose);
                chatRecord.Show();
                try
                {
                    if (tmpGroup == null)
                    {
                        return;
                    }
                    string tmpimg = "";
                    tmpimg = IMSys.FileHandler.GetImgPath(tmpGroup.AVATARD, VarType.GROUPS_HEADIMG);
                    GroupContext gcc = new GroupContext(tmpGroup.GID + "", tmpGroup.NAME, tmpGroup.MNGERID + "", tmpGroup.NOTICE, tmpGroup.MEMBERVER + "", tmpimg);
                    recentlsb.RemoveUnit(gcc);
                    recentlsb.AddRecentUnit(gcc, 0);
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {

            }
        }



        #region 打开最近消息对话框
        private void recentListBox1_ChatRecordClicked(string unitID, bool isGroup)
        {
            Console.WriteLine("");
        }

        /// <summary>
        /// The recent id is looked up both as a friend uid and as a group id. A friend match takes
        /// precedence, so an id found in both tables opens the friend's record. An id found in
        /// neither does nothing.
        /// </summary>
        private void recentListBox1_UserDoubleClicked(string unitID, bool isGroup)
        {
            Friends recentFri = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(unitID));
            Groups recentGp = BizDb.DaoGroups.getGroupId(Convert.ToInt32(unitID));
            if (recentFri != null)
            {
                if (chatRecord == null)
                {
                    chatRecord = new ChatRecord(recentFri, false);
                }
                chatRecord.onChatRecordCloss += new OnChatRecordCloss(recentlstClose);
                chatRecord.Show();
            }
            else if (recentFri == null && recentGp != null)
            {
                if (chatRecord == null)
                {
                    chatRecord = new ChatRecord(recentGp, true);
                }
                chatRecord.onChatRecordCloss += new OnChatRecordCloss(recentlstClose);
                chatRecord.Show();
            }
        }
        /// <summary>
        /// Dropping the reference makes the next open build a new ChatRecord.
        /// </summary>
        void recentlstClose()
        {
            if (chatRecord != null)
            {
                chatRecord = null;
            }
        }
        #endregion
        #region 清除会话信息
        /// <summary>
        /// Deletes the session statistics for the friend's session and for the group with this id
        /// in one transaction, both of them when the id matches in both tables.
        /// </summary>
        private void recentlsb_DeleteRecordClicked(string obj1, bool obj2)
        {
            string id = obj1;
            try
            {
                Friends frids = BizDb.DaoFriends.getFriendForID(Convert.ToInt32(id));
                Groups grous = BizDb.DaoGroups.getGroupId(Convert.ToInt32(id));
                IMTalkDBDAO.BizDb.BeginTransaction();
                if (frids != null)
                {
                    BizDb.DaoSessionStat.deleteSessionID(frids.SESSIONID);
                }
                if (grous != null)
                {
                    BizDb.DaoSessionStat.deleteSessionID(grous.GID);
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
        }
        #endregion
        /// <summary>
        /// Runs when a friend is dragged between catalogs. The move only changes what is sent to
        /// the server and written to the blacklist table, and the list box itself places the entry.
        /// </summary>
        private void friendListBox1_FriendCatalogMoved(string friendID, string oldCatalog, string newCatalog)
        {
            //黑名单和好友之间的移动
            if (friendID.Equals(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString()))
            {
                // Moving oneself is answered with an unblock of one's own id and a message, and
                // nothing further happens.
                userlsb_DelBlackClicked(friendID);
                MessageBox.Show("不能把自己移动到黑名单", "提示");
                return;
            }
            bool isfri = true;
            // isfri starts true, so every move except one into "黑名单" takes the unblock branch.
            // Example: a move between two other catalogs still sends the unblock request.
            if (newCatalog.Equals("黑名单"))
            {
                isfri = false;
            }
            else if (newCatalog.Equals("我的好友")
                && oldCatalog.Equals("黑名单"))
            {
                isfri = true;
            }

            if (!isfri)
            {
                try
                {
                    var messageid = LYUUID.randomUUID();
                    JObject jo = new JObject();

                    jo.Add("oi", messageid);
                    // The block request is cd 19 with "rui" set to the friend. Any "ak" in the
                    // reply adds a blacklist row, but initUser is not re-run here.
                    jo.Add("cd", 19);
                    JObject jo2 = new JObject();
                    jo2.Add("rui", Convert.ToInt32(friendID));
                    jo.Add("ct", jo2);

                    DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, jo, null);
                    req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    req_pkt.setMessageID(messageid);

                    DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);
                    if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!resp_pkt.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject resp_content = resp_pkt.getJObject();
                    //更新
                    if (resp_content["ak"] != null)
                    {
                        Blacklist bl = new Blacklist();
                        bl.BLACKUID = Convert.ToInt32(friendID);
                        bl.REMARK = "";
                        // Both timestamps use local time in "yyyy-MM-dd HH:mm:ss" form.
                        bl.CRTTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        bl.UPTIME = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        try
                        {
                            IMTalkDBDAO.BizDb.BeginTransaction();
                            // The row is inserted only when no row exists for this uid, so
                            // repeated moves into "黑名单" do not add duplicates.
                            if (BizDb.DaoBlackList.getUID(bl.BLACKUID) == null)
                            {
                                BizDb.DaoBlackList.Insert(bl);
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
                    }
                }
                catch (Exception)
                { }

            }
            else
            {
                try
                {

                    var messageid = LYUUID.randomUUID();
                    JObject jo = new JObject();

                    jo.Add("oi", messageid);
                    // The unblock request is cd 21. The local row is deleted only when "ak" is
                    // "0".
                    jo.Add("cd", 21);
                    JObject jo2 = new JObject();
                    jo2.Add("rui", Convert.ToInt32(friendID));
                    jo.Add("ct", jo2);

                    DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, jo, null);
                    req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());

                    req_pkt.setMessageID(messageid);

                    DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);
                    if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }

                    if (!resp_pkt.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject resp_content = resp_pkt.getJObject();
                    //更新
                    if (resp_content["ak"] != null && resp_content["ak"].ToString().Equals("0"))
                    {
                        try
                        {
                            IMTalkDBDAO.BizDb.BeginTransaction();
                            BizDb.DaoBlackList.delBlackLst(Convert.ToInt32(friendID));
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

                    }
                }
                catch (Exception)
                { }

            }
        }

        private void friendListBox1_CatalogRemoved(string catalog)
        {
        }

        private void friendListBox1_CatalogNameChanged(string oldName, string newName, bool isMerge)
        {
        }

        private void friendListBox1_CatalogAdded(string catalog)
        {
        }
        /// <summary>
        /// 打开聊天记录框
        /// </summary>
        /// <param name="friend"></param>
        private void friendListBox1_ChatRecordClicked(JustLib.IUser friend)
        {
        }
        /// <summary>
        /// 双击好友
        /// </summary>
        /// <param name="friend"></param>
        private void friendListBox1_UserDoubleClicked(JustLib.IUser friend)
        {
            // Opens the chat-record window for the friend, reusing an open one, then moves the
            // friend to the top of the recent list. Any failure is swallowed.
            try
            {
                //打开好友聊天框
                Friends fri = BizDb.DaoFriends.findUid(Convert.ToInt32(friend.ID));
                if (chatRecord == null)
                {
                    chatRecord = new ChatRecord(fri, false);
                }
                chatRecord.onChatRecordCloss += new OnChatRecordCloss(recentlstClose);
                chatRecord.Show();
                if (fri != null)
                {
                    string name = fri.FRIENDNACKNAME;
                    User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                    name = friuser.NICK;
                    UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                    if (rem != null)
                    {
                        name = rem.NICK;
                    }
                    string hideimgpath = "";
                    hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                    ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                    cu.UserStatus = UserStatus.ONLINE;
                    bool be = recentlsb.GetConstructRecent(cu);
                    if (be)
                    {
                        recentlsb.RemoveUser(fri.FRIENDID.ToString());
                        recentlsb.AddRecentUnit(cu, 0);
                    }
                    else
                    {
                        recentlsb.AddRecentUnit(cu, 0);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Called when a friend panel sends a message. The friend moves to the top of the recent
        /// list, and the return after re-adding keeps the entry from being added a second time.
        /// </summary>
        private void fc_OnSendMsg(string friendid)
        {
            SafeInvoke safe = new SafeInvoke(() =>
               {
                   Friends fri = BizDb.DaoFriends.findUid(Convert.ToInt32(friendid));
                   if (fri != null)
                   {
                       string name = fri.FRIENDNACKNAME;
                       User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                       name = friuser.NICK;
                       UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                       if (rem != null)
                       {
                           name = rem.NICK;
                       }
                       string hideimgpath = "";
                       hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                       ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                       cu.UserStatus = UserStatus.ONLINE;
                       bool be = recentlsb.GetConstructRecent(cu);
                       if (be)
                       {
                           recentlsb.RemoveUser(fri.FRIENDID.ToString());
                           recentlsb.AddRecentUnit(cu, 0);
                           return;
                       }

                       recentlsb.AddRecentUnit(cu, 0);
                   }
               });
            this.BeginInvoke(safe);
        }

        /// <summary>
        /// Called when a friend panel reports back. The panel is forgotten and the friend's entry
        /// and recent entry are rebuilt with the current remark or NICK. This happens only while
        /// friendslst is non-empty.
        /// </summary>
        void fc_OnRetReceive(string friendid)
        {
            if (friendslst.Count > 0)
            {
                friendslst.Remove(friendid);
                friendsUCPanelLst.Remove(friendid);
                try
                {

                    User friuser = BizDb.DaoUser.getUserforUid(Convert.ToInt32(friendid));
                    string name = friuser.NICK;
                    UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(friendid));
                    if (rem != null)
                    {
                        name = rem.NICK;
                    }
                    string hideimgpath = "";
                    hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                    Friends fri = BizDb.DaoFriends.getFriendForID(friuser.UID);
                    ContextUser cu = new ContextUser(friuser.UID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                    cu.UserStatus = UserStatus.ONLINE;
                    userlsb.UserInfoChanged(cu);
                    bool be = recentlsb.GetConstructRecent(cu);
                    if (be)
                    {
                        recentlsb.UserStatusChanged(cu);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Shows the info dialog for the user's stored record. An unknown uid returns without a
        /// dialog.
        /// </summary>
        private void friendListBox1_QueryUserInfoClicked(JustLib.IUser friend)
        {
            string accid = friend.ID;
            User usr = BizDb.DaoUser.getUserforUid(Convert.ToInt32(accid));
            if (usr == null)
            {
                return;
            }

            IMFriendInfo IMb = new IMFriendInfo(usr);
            IMb.ShowDialog();
        }

        /// <summary>
        /// Deletes a friend after three checks: the id must not be "0" or the user's own uid, no
        /// chat panel may be open, and the user must confirm. The server gets cd 17 with the friend
        /// id. Only "ak" "0" deletes the local row and both list entries, and otherwise the "ad"
        /// text is shown.
        /// </summary>
        private void friendListBox1_RemoveUserClicked(JustLib.IUser friend)
        {
            string accid = friend.ID;


            if (accid.Equals("0") || Convert.ToInt32(accid)==IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                MessageBox.Show("不能删除本人","提示");
                return;
            }
            Friends fri = BizDb.DaoFriends.findUid(Convert.ToInt32(accid));
            UCPanel p = (UCPanel)friendsUCPanelLst[accid];

            if (p != null)
            {
                MessageBox.Show("请先关闭消息对话框", "提示");
                return;
            }
            User usr = BizDb.DaoUser.getUserforUid(Convert.ToInt32(accid));
            if (MessageBox.Show("确定要删除好友【" + usr.NICK + "】", "删除好友", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                try
                {
                    string messageId = LYUUID.randomUUID();
                    JObject req = new JObject();
                    req.Add("oi", messageId);
                    req.Add("cd", 17);

                    JObject content = new JObject();
                    content.Add("rui", fri.FRIENDID);

                    req.Add("ct", content);    // end content
                    DataPacketEncoder req_pkt = new DataPacketEncoder(MessageType.PUBLISH, false, req, null);
                    req_pkt.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    req_pkt.setMessageID(messageId);
                    DataPacketDecoder resp_pkt = MessageDispatcher.transMessage(req_pkt);

                    if (resp_pkt == null || resp_pkt.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }

                    if (!resp_pkt.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }

                    JObject json = resp_pkt.getJObject();

                    if (json["ak"] != null && json["ak"].ToString().Equals("0"))
                    {

                        try
                        {
                            IMTalkDBDAO.BizDb.BeginTransaction();
                            BizDb.DaoFriends.delUID(Convert.ToInt32(fri.FRIENDID));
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
                        userlsb.RemoveUser(fri.FRIENDID.ToString());
                        
                        recentlsb.RemoveUser(fri.FRIENDID.ToString());
                        MessageBox.Show("好友删除成功", "提示");
                    }
                    else
                    {
                        MessageBox.Show("好友删除异常" + json["ad"].ToString(), "提示");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("好友删除失败" + ex.Message, "提示");
                }
            }
        }


        /// <summary>
        /// Exactly one of the three lists is visible at a time. This matches BtnTalk_Click's
        /// selection.
        /// </summary>
        private void InitControlVisible()
        {
            userlsb.Visible = false;
            grouplsb.Visible = false;
            recentlsb.Visible = true;
        }

        /// <summary>
        /// Lists non-blacklisted friends first, then the blacklisted ones under "黑名单". Both read
        /// blacklst, which initUser must already have loaded.
        /// </summary>
        private void InitFriends()
        {

            List<Friends> friends = BizDb.DaoFriends.getFriendsList();
            FriendsAdd(friends);

            addBlacklst(blacklst);
        }

        /// <summary>
        /// A blacklisted uid is listed only when a Friends row still exists for it, because the
        /// entry needs that row's session id.
        /// </summary>
        private void addBlacklst(List<Blacklist> blacklst)
        {

            for (int i = 0; i < blacklst.Count; i++)
            {

                Blacklist bli = blacklst[i];
                string name = "";
                User friuser = BizDb.DaoUser.getUserforUid(bli.BLACKUID);
                name = friuser.NICK;
                UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                if (rem != null)
                {
                    name = rem.NICK;
                }
                string hideimgpath = "";
                hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                Friends fri = BizDb.DaoFriends.getFriendForID(bli.BLACKUID);
                if (fri != null)
                {
                    ContextUser cu = new ContextUser(bli.BLACKUID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                    cu.DefaultFriendCatalog = "黑名单";
                    cu.UserStatus = UserStatus.ONLINE;
                    userlsb.AddUser(cu);

                }
            }
        }
        /// <summary>
        /// Adds an entry for each friend not in blacklst and queues its session id in refreshlst
        /// when it has an avatar name. It is used at start-up and for contact-added notices.
        /// </summary>
        private void FriendsAdd(List<Friends> userList)
        {
            for (int i = 0; i < userList.Count; i++)
            {

                Friends fri = userList[i];
                Blacklist result = blacklst.Find((Blacklist bl) => { return fri.FRIENDID == bl.BLACKUID; });
                if (result == null)
                {
                    string name = "";
                    User friuser = BizDb.DaoUser.getUserforUid(fri.FRIENDID);
                    name = friuser.NICK;
                    UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                    if (rem != null)
                    {
                        name = rem.NICK;
                    }
                    string hideimgpath = "";
                    hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                    if (!string.IsNullOrEmpty(friuser.AVATARD))
                    {
                        refreshlst.Add(fri.SESSIONID.ToString());
                    }
                    ContextUser cu = new ContextUser(fri.FRIENDID + "", "", name, fri.SESSIONID + "", "", hideimgpath, "");
                    cu.UserStatus = UserStatus.ONLINE;
                    userlsb.AddUser(cu);
                }
            }
        }
        /// <summary>
        /// Initializes the group list box with the user context, then adds every stored group
        /// through addGroup, which queues groups without an avatar name.
        /// </summary>
        private void InitGroup()
        {
            grouplsb.Initialize(IMSocketContext.GetCurrentUser, "");
            List<Groups> groupsLst = BizDb.DaoGroups.getAllList();

            for (int i = 0; i < groupsLst.Count; i++)
            {
                addGroup(groupsLst[i]);//初始化Group
            }
        }
        /// <summary>
        /// Fills the recent list in stored order. STYPE 1 rows are friends, found by session id,
        /// and every other row is a group, found by taking SESSIONID as the group id. i counts only
        /// added entries, so positions stay contiguous: rows [blacklisted friend, group, friend]
        /// put the group at 0 and the friend at 1.
        /// </summary>
        private void InitRecent()
        {
            List<SessionStat> recent = BizDb.DaoSessionStat.getAllList();
            int i = 0;
            if (recent != null)
            {
                for (int j = 0; j < Convert.ToInt32(recent.Count); j++)
                {
                    if (recent[j].STYPE == 1)//好友
                    {
                        // Friend rows with session id 0, or whose session id equals the user's own
                        // uid, are skipped.
                        if (recent[j].SESSIONID != 0 && recent[j].SESSIONID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                        {
                            Friends recentFri = BizDb.DaoFriends.getFriendForSessionID(recent[j].SESSIONID);
                            List<Blacklist> black = BizDb.DaoBlackList.getLst();
                            if (recentFri != null)
                            {
                                Blacklist bli = black.Find((Blacklist tbl) => { return tbl.BLACKUID == recentFri.FRIENDID; });
                                if (bli == null)
                                {
                                    string name = recentFri.FRIENDNACKNAME;
                                    User friuser = BizDb.DaoUser.getUserforUid(recentFri.FRIENDID);
                                    name = friuser.NICK;
                                    UserRemarks rem = BizDb.DaoUserRemarks.getUserRemarkid(friuser.UID);
                                    if (rem != null)
                                    {
                                        name = rem.NICK;
                                    }
                                    string hideimgpath = "";
                                    hideimgpath = IMSys.FileHandler.GetImgPath(friuser.AVATARD, VarType.USERS_HEADIMG);
                                    ContextUser cu = new ContextUser(recentFri.FRIENDID + "", "", name, recentFri.SESSIONID + "", "", hideimgpath, "");
                                    cu.UserStatus = UserStatus.ONLINE;
                                    recentlsb.AddRecentUnit(cu, i);
                                    i++;
                                }
                            }
                        }
                    }
                    else//群组
                    {
                        Groups recentFri = BizDb.DaoGroups.getGroupId(recent[j].SESSIONID);
                        if (recentFri != null)
                        {
                            string tmpimg = "";
                            tmpimg = IMSys.FileHandler.GetImgPath(recentFri.AVATARD, VarType.GROUPS_HEADIMG);
                            GroupContext gc = new GroupContext(recentFri.GID + "", recentFri.NAME, recentFri.MNGERID + "", recentFri.NOTICE, recentFri.MEMBERVER + "", tmpimg);
                   
                            recentlsb.AddRecentUnit(gc, i);
                            i++;
                        }
                    }
                }
            }
        }

        #region 主菜单

        private void skinToolStrip1_Paint(object sender, PaintEventArgs e)
        {

        }
        private void IMTalkMain_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Provides head images to the list box through IHeadImageGetter. The cast accepts only
        /// ContextUser, so any other IUser throws InvalidCastException.
        /// </summary>
        public Image GetHeadImage(IUser user)
        {
            return ((ContextUser)user).HeadImage;
        }



        #endregion

        private void tspFriends_ButtonClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Bound to the settings toolbar button. It opens the settings dialog without blocking the
        /// panel.
        /// </summary>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            DlgSysSetting dld = new DlgSysSetting();
            dld.Show();
        }

        private void toolStripSplitButton2_ButtonClick(object sender, EventArgs e)
        {


        }

        private void skinLabel2_MouseUp(object sender, MouseEventArgs e)
        {

            // Forwards the label event to the panel's own mouse handling.
            base.OnMouseUp(e);
        }

        private void skinLabel2_MouseMove(object sender, MouseEventArgs e)
        {

            base.OnMouseMove(e);
        }

        private void skinLabel2_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
        #region 主菜单
        /// <summary>
        /// The menu opens above and to the right of the tool strip's top-left corner, because the
        /// strip sits at the bottom edge of the panel.
        /// </summary>
        private void toolstripButton_mainMenu_Click(object sender, EventArgs e)
        {
            this.skinContextMenuStrip_main.Show(skinToolStrip1, new Point(0, 0), ToolStripDropDownDirection.AboveRight);

        }
        private void 个人资料ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After the profile dialog closes, initdata redraws the header from the current user.
            IMUpdateUserInfo IMCh = new IMUpdateUserInfo();
            IMCh.ShowDialog();
            initdata();
        }

        /// <summary>
        /// After the add-friend dialog returns OK, adds every friend without an entry. The name is
        /// FRIENDNACKNAME, then REMARK, then a UserRemarks NICK, each replacing the one before. The
        /// stored AVATARD is passed as it is, not as a path from GetImgPath.
        /// </summary>
        private void 添加好友toolStripMenuItem_Click(object sender, EventArgs e)
        {
            IMAddFriend ad = new IMAddFriend();
            if (ad.ShowDialog() == DialogResult.OK)
            {
                List<Friends> lst = BizDb.DaoFriends.getFriendsList();
                for (int i = 0; i < lst.Count; i++)
                {
                    Friends fri = lst[i];
                    if (!userlsb.ContainsUser(fri.FRIENDID.ToString()))
                    {
                        string name = fri.FRIENDNACKNAME;
                        if (!string.IsNullOrEmpty(fri.REMARK))
                        {
                            name = fri.REMARK;
                        }
                        UserRemarks userremark = BizDb.DaoUserRemarks.getUserRemarkid(fri.FRIENDID);
                        if (userremark != null)
                        {
                            name = userremark.NICK;
                        }
                        ContextUser cu = new ContextUser(fri.FRIENDID + "",
                            "",
                            name,
                            fri.SESSIONID + "",
                            "",
                            fri.AVATARD,
                            "");
                        userlsb.AddUser(cu);
                    }
                }
            }
        }

        private void tsmiCode_Click(object sender, EventArgs e)
        {
            // Shows the current user's code dialog modally.
            DlgCodeShow dcs=new DlgCodeShow();
            dcs.ShowDialog();
        }


        private void IMTalkMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the process with exit code 0.
            Environment.Exit(0);

        }
        #endregion

        private void toolStripButton1_Click(object sender, EventArgs e)
        {

        }

        private void tsbtnNotify_Click(object sender, EventArgs e)
        {
            // The notify icon goes back to its plain image once the notice dialog closes.
            IMSysNotify SysIsfo = new IMSysNotify();
            SysIsfo.ShowDialog();
            tsbtnNotify.Image = IMTalk.Properties.Resources.消息通知;
        }

        private void tsbtnApproval_Click(object sender, EventArgs e)
        {
            // The approval icon goes back to its plain image once the approval dialog closes.
            IMApprovalNotify Approva = new IMApprovalNotify();
            Approva.ShowDialog();
            tsbtnApproval.Image = IMTalk.Properties.Resources.审批;
        }

        private void IMTalkMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Exit in FormClosing ends the process before FormClosed is reached.
            Environment.Exit(0);
        }

        private void BtnTalk_Click(object sender, EventArgs e)
        {
            // Shows only the recent list and marks BtnTalk with its selected image. The other two
            // buttons get their plain images.
            recentlsb.Visible = true;
            userlsb.Visible = false;
            grouplsb.Visible = false;

            this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.xiaoxi_xuanzhong;
            this.BtnPerson.BackgroundImage = IMTalk.Properties.Resources.lianxiren;
            this.BtnGroup.BackgroundImage = IMTalk.Properties.Resources.qunzu;
        }

        private void BtnPerson_Click(object sender, EventArgs e)
        {
            // Shows only the friend list and marks BtnPerson as selected.
            userlsb.Visible = true;
            grouplsb.Visible = false;
            recentlsb.Visible = false;
            this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.xiaoxi;
            this.BtnPerson.BackgroundImage = IMTalk.Properties.Resources.lianxiren_xuanzhong;
            this.BtnGroup.BackgroundImage = IMTalk.Properties.Resources.qunzu;
        }

        private void BtnGroup_Click(object sender, EventArgs e)
        {
            // Shows only the group list and marks BtnGroup as selected.
            userlsb.Visible = false;
            grouplsb.Visible = true;
            recentlsb.Visible = false;
            this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.xiaoxi;
            this.BtnPerson.BackgroundImage = IMTalk.Properties.Resources.lianxiren;
            this.BtnGroup.BackgroundImage = IMTalk.Properties.Resources.qunzu_xuanzhong;
        }

        private void pictureBox2_MouseEnter(object sender, EventArgs e)
        {

        }
        #region 最小化 关闭
        /// <summary>
        /// Shared by the close and minimize boxes through sender, so each box turns red while the
        /// pointer is over it.
        /// </summary>
        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox p = (PictureBox)sender;
            p.BackColor = Color.Red;
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox p = (PictureBox)sender;
            p.BackColor = Color.Transparent;
        }


        /// <summary>
        /// Starts a drag with the left button only. It records the offset from the window's
        /// top-left corner to the pointer in screen coordinates, and label senders convert through
        /// the label's own origin.
        /// </summary>
        private void PanTitle_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left != e.Button) return;
            if (sender is SkinLabel)
            {
                Point point = ((SkinLabel)sender).PointToScreen(e.Location);
                offset = new Point(point.X - this.Left, point.Y - this.Top);
            }
            else
            {
                Point point = this.PointToScreen(e.Location);
                offset = new Point(point.X - this.Left, point.Y - this.Top);
            }
        }        //鼠标按住左键移动
        /// <summary>
        /// Places the window so that the recorded offset stays under the pointer. For example, a
        /// window at (100,50) pressed at screen (130,60) stores offset (30,10), and a pointer at
        /// (230,160) then moves the window to (200,150).
        /// </summary>
        private void PanTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left != e.Button) return;
            if (sender is SkinLabel)
            {
                Point point = MousePosition;
                Location = new Point(point.X - offset.X, point.Y - offset.Y);
            }
            else
            {
                Point point = MousePosition;
                Location = new Point(point.X - offset.X, point.Y - offset.Y);
            }
        }
        /// <summary>
        /// Written by PanTitle_MouseDown and read by PanTitle_MouseMove during a left-button drag.
        /// </summary>
        Point offset;

        private void PBClose_Click(object sender, EventArgs e)
        {
            // The close box ends the whole process, not just this panel.
            Environment.Exit(0);
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            // The minimize box only minimizes the window and leaves the process running.
            WindowState = FormWindowState.Minimized;
        }
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // button1 starts hidden in InitializeComponent, so this runs only once the button is
            // made visible.
            ChatRecord cr=new ChatRecord();
            cr.Show();
        }

        private void 创建群ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // addGroup is reached both through the createGroupSucess event and when the dialog
                // returns OK. Exceptions from the dialog are swallowed.
                CreateGroup cg = new CreateGroup();
                cg.createGroupSucess += new CreateGroupSuccess(cg_createGroupSucess);
                if (cg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    addGroup(cg.CurrentGroups);
                    
                }

            }
            catch (Exception)
            {
                
            }
        }

        void cg_createGroupSucess(Groups currentGroups)
        {
            addGroup(currentGroups);
        }
        /// <summary>
        /// Adds a group entry built from its stored record and member rows. The member count sent
        /// is the number of rows, so three member rows give "3", and MemberList gets each member's
        /// uid. Groups without an avatar name are queued in refreshlst.
        /// </summary>
        private void addGroup(Groups groups)
        {
            string path = "";
            path = IMSys.FileHandler.GetImgPath(groups.AVATARD, VarType.GROUPS_HEADIMG);
            if (string.IsNullOrEmpty(groups.AVATARD))
            {
                refreshlst.Add(groups.GID.ToString());
            }
            List<GroupMember> lst = BizDb.DaoGroupsMember.getListGroupId(groups.GID);
            GroupContext gc = new GroupContext(groups.GID + "", groups.NAME, groups.MNGERID + "", groups.NOTICE, lst.Count + "", path);
            gc.MemberList.Clear();
            foreach (GroupMember p in lst)
            {
                gc.MemberList.Add(p.USERID.ToString());
            }
            grouplsb.AddGroup(gc);
        }
        #region 初始化数据
        private void recentlsb_Load(object sender, EventArgs e)
        {

        }

        private void IMTalkMain_Load(object sender, EventArgs e)
        {
            // The download worker starts, and updateLoadFile runs, before this panel subscribes to
            // OnDownEvent, so any event raised earlier is not delivered to this handler. The
            // unread pass then marks conversations with stored messages.
            DownFileTask.startdownfile();
            DownFileTask.updateLoadFile();
            DownFileTask.OnDownEvent += new DownEvent(DownFileTask_OnDownEvent);
            InitUnRead();
        }
        #endregion

        #region 系统设置
        private void 修改密码ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The exit menu item ends the whole process.
            Environment.Exit(0);

        }
        #endregion
        #region 系统信息
        private void tspmenuInfo_Click(object sender, EventArgs e)
        {
            // Shows the about dialog without blocking the panel.
            IMSysInfo SysIsfo = new IMSysInfo();
            SysIsfo.Show();
        }
        #endregion

        private void picSelf_Click(object sender, EventArgs e)
        {
            // Clicking the own picture opens the profile dialog and redraws the header when it
            // closes, the same as the profile menu item.
            IMUpdateUserInfo IMCh = new IMUpdateUserInfo();
            IMCh.ShowDialog();
            initdata();
        }

        private void lblSignature_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }


        private void skinToolStrip1_Paint_1(object sender, PaintEventArgs e)
        {

        }

        private void grouplsb_Load(object sender, EventArgs e)
        {

        }

        private void lblAcc_Click(object sender, EventArgs e)
        {
        }

        private void BtnTalk_MouseEnter(object sender, EventArgs e)
        {
            // The talk button turns red while the pointer is over it and becomes transparent when
            // the pointer leaves.
            this.BtnTalk.BackColor = Color.Red;
        }

        private void BtnTalk_MouseLeave(object sender, EventArgs e)
        {
            this.BtnTalk.BackColor = Color.Transparent;
        }
    }
}
