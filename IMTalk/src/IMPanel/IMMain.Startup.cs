/*
 * Builds the main chat window: the constructor fills the friend, group and recent lists, then
 * attaches handlers to the message dispatcher, the push dispatcher and the DownFileTask
 * file-transfer events, and sets up the emotion picker. Event handlers do their UI work inside a
 * SafeInvoke delegate queued with BeginInvoke, so list controls are changed on the form's own
 * thread. DownFileTask_OnDownEvent picks a branch by a numeric kind to refresh a contact, a group,
 * a chat thumbnail or a downloaded file record. It finds waiting panels in fileDown and
 * showPicHashtable, and clears ids from refreshlst once an avatar file is on disk. Upload results
 * are written into updatefile, and two ManualResetEvents are signalled for code waiting on an
 * upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using JustLib;
using JustLib.Controls;
using JustLib.UnitViews;


using WindowsApplication1.UCControl;

using ESBasic;
using Lanletec.EAP.DB.SQLite;
using Lanletec.EAP.DB;
using IMJson;
using IMComm;
using IMSys;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMComm.client;
using IMComm.receiver;
using IMComm.remotecall;
using IMTalkDB.DBObject;
using IMTalk.Context;
using IMTalk.IMPanel;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Common;
using Newtonsoft.Json;
using IMTalk.Properties;
using CCWin.SkinControl;
using Glass;


namespace IMTalk.IMPanel
{
    //主窗口
    public partial class IMMain : Form, IHeadImageGetter
    {
        private string addfriends = "添加好友成功!";

        /// <summary>
        /// Controls exist only after InitializeComponent, so it runs first. The lists are filled
        /// before the dispatcher and DownFileTask handlers are attached, so any later event that
        /// looks up userlsb, grouplsb or recentlsb finds them populated.
        /// </summary>
        public IMMain()
        {
            InitializeComponent();

            // This form implements IHeadImageGetter, so passing it lets the friend list get
            // avatars through GetHeadImage below.
            userlsb.InitializeBlack(IMSocketContext.GetCurrentUser, this);//webwork无法捕捉头像，改用本地方式获得
            pContactPerson.Dock = DockStyle.Fill;
            pimtalk.Visible = false;

            initUser();//显示当前用户信息
            InitEvent();

            InitFriends();
            InitGroup();
            InitRecent();

            // Each of these handlers queues its UI work with BeginInvoke, so the events may be
            // raised from any thread.
            MessageDispatcher.onMsgNotify += new msgNotify(MessageDispatcher_onMsgNotify);
            DispatchPushMessage.onFriendchat += new friendchat(DispatchPushMessage_onFriendchat);
            DispatchPushMessage.OnUpdateNotify += new updateNotify(DispatchPushMessage_OnUpdateNotify);

            emotionFrmEvent();
            this.picself.Image = FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HeadImage);

            DownFileTask.startdownfile();
            DownFileTask.updateLoadFile();
            DownFileTask.OnDownEvent += new DownEvent(DownFileTask_OnDownEvent);
            DownFileTask.OnUpLoadEvent += new UpLoadEvent(DownFileTask_OnUpLoadEvent);
            DownFileTask.OnUpLoadFilePro += new UpLoadFilePro(DownFileTask_OnUpLoadFilePro);
            // OnUpLoadEvent gets two handlers, DownFileTask_OnUpLoadEvent and upLoadEvent, and
            // both run for each upload event in the order they were attached.
            DownFileTask.OnUpLoadEvent += new UpLoadEvent(upLoadEvent);
            // Group chat pictures go through the same download handler as the other kinds, where
            // kind 13 shows them.
            DownFileTask.OnGroupChatPic += new GroupChatPic(DownFileTask_OnDownEvent);

            // With Panel1 fixed, resizing the form leaves the left panel's width alone and gives
            // the extra space to Panel2.
            splitContainer2.FixedPanel = FixedPanel.Panel1;

            //增加双缓冲
            this.SetStyle(ControlStyles.UserPaint |
                      ControlStyles.AllPaintingInWmPaint |
                      ControlStyles.DoubleBuffer, true);
            // UpdateStyles applies the style flags set just above to the existing window.
            this.UpdateStyles();

            // The tag holds a state string: a value of "1" is switched to the selected message
            // icon and state "3".
            if (BtnTalk.Tag.ToString().Equals("1"))
            {
                BtnTalk.BackgroundImage = Resources.消息_选中1;
                BtnTalk.Tag = "3";
            }
        }

        private void mh_MouseMoveEvent(object sender, MouseEventArgs e)
        {
            Point location = e.Location;
            int x = location.X;
            int y = e.Location.Y;
        }

        //开辟新线程完成好友刷新ＵＩ操作
        private void threadstart()
        {
            // The database reads and the list change all run inside the queued delegate, so
            // threadstart returns at once and the work happens later on the form's thread.
            SafeInvoke sinvoke = new SafeInvoke(() =>
            {
                //增添刷新操作
                Friends friend = BizDb.DaoFriends.getFriendForID(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                Blacklist bl = blacklst.Find(m => { return friend.FRIENDID == m.BLACKUID; });


                // The shown name defaults to the user's NICK and is replaced by a saved remark
                // when there is one; for example, NICK "Tom" with the remark "Boss" shows "Boss".
                string titlenick = "";
                MIVATIX.DBComm.DBObject.User tempuser = BizDb.DaoUser.getUserforUid(friend.FRIENDID);

                titlenick = tempuser.NICK;
                UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(tempuser.UID);
                if (remark != null)
                {
                    titlenick = remark.NICK;
                }

                string path = "";
                path = FileHandler.GetImgPath(tempuser.AVATARD, VarType.HeadImage);
                // A non-empty avatar id queues the friend's session id in refreshlst, and the
                // download handler removes it once the avatar file is found on disk.
                if (!string.IsNullOrEmpty(tempuser.AVATARD))    //则向服务器请求数据
                {
                    refreshlst.Add(friend.SESSIONID.ToString());
                }
                // The entry carries the friend id, shown name, session id and local avatar path,
                // and is marked Online whatever the friend's real presence.
                ContextUser peers = new ContextUser(friend.FRIENDID.ToString(), "", titlenick, friend.SESSIONID.ToString(), "", path, "");
                peers.UserStatus = UserStatus.Online;



                if (userlsb.ContainsUser(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString()))
                {
                    userlsb.RemoveUser(IMSocketContext.GetCurrentUser.CurrentUser.UID.ToString());
                }
                userlsb.AddUser(peers);
            });

            this.BeginInvoke(sinvoke);
        }

        /// <summary>
        /// The first four characters of msg are a prefix and the rest is the key: "gao_abc.png"
        /// gives the key "abc.png". Only a key already in updatefile gets the url, so callers must
        /// register the key before uploading. uploadresertevent is signalled on every call that
        /// gets this far, and uploadabtevent also for the "gao_" prefix. A msg shorter than four
        /// characters makes Substring throw, and the swallowed exception means neither event is
        /// set.
        /// </summary>
        private void DownFileTask_OnUpLoadEvent(string msg, string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    if (updatefile.ContainsKey(msg.Substring(4)))
                    {
                        updatefile.Remove(msg.Substring(4));
                        updatefile.Add(msg.Substring(4), url);
                    }
                }
                uploadresertevent.Set();
                if (msg.StartsWith("gao_"))
                {
                    uploadabtevent.Set();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// refreshlst holds session ids (friends) or group ids (groups) whose avatar is still
        /// awaited from the server.
        /// </summary>
        private List<string> refreshlst = new List<string>();
        /// <summary>
        /// showPicHashtable maps a message MID to the ReseaveChatPanel waiting for its thumbnail,
        /// and kinds 12 and 13 remove the entry once the image is shown.
        /// </summary>
        private Hashtable showPicHashtable = new Hashtable();

        protected override CreateParams CreateParams
        {
            get
            {
                // The extra extended-style bit is ORed into the base parameters each time the
                // window handle is created.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;

                return cp;
            }
        }

        //接受新消息类型，queueType，8,群内容
        private Hashtable newmsgHashFriends = new Hashtable();
        //msgid类型，包括文本，图片，文件，语音，eg0
        private Hashtable newmsgHashGroup = new Hashtable();
        //系统接受到的消息，函数到处用到
        private sysaddfriendsinfo newmsgSysnotify = new sysaddfriendsinfo();

        /// <summary>
        /// Each branch only builds a delegate and queues it with BeginInvoke, so exceptions thrown
        /// while the delegate runs surface on the form's thread, not in these try blocks. The
        /// catches here only cover building and queuing.
        /// </summary>
        void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)
        {
            try
            {
                switch (filetype)
                {
                    #region 更新联系人信息

                    case 7: //QUeueTYPE
                        try
                        {
                            // For kinds 7 and 9 the "user" entry holds a User, and for kind 8 the
                            // same key holds a Groups.
                            SafeInvoke sinvoke = new SafeInvoke(() =>
                            {
                                //获取对方的资料信息
                                MIVATIX.DBComm.DBObject.User uu = (MIVATIX.DBComm.DBObject.User)hashtable["user"];
                                if (uu == null)
                                {
                                    return;
                                }
                                // When the update is about the signed-in user, the stored row for
                                // the configured USER_ID supplies ACC and UID over the incoming
                                // values. The result then becomes the current user, the own avatar
                                // is reloaded and the friend list is rebuilt.
                                if (uu.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                                {
                                    MIVATIX.DBComm.DBObject.User Foc = BizDb.DaoUser.getUserforUid(Convert.ToInt32(SysConfig.GetParameterValue(SessionConfig.USER_ID)));
                                    uu.ACC = Foc.ACC;
                                    uu.UID = Foc.UID;
                                    IMSocketContext.GetCurrentUser.Signature = uu.SIGNINFO;
                                    IMSocketContext.GetCurrentUser.UserID = uu.UID.ToString();
                                    IMSocketContext.GetCurrentUser.CurrentUser = uu;
                                    this.picself.Image = FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HeadImage);

                                    InitFriends();
                                }
                                // The list entry changes only when the user is in userlsb and the
                                // avatar file exists on disk. Otherwise nothing is updated and the
                                // session id stays in refreshlst for a later event.
                                if (userlsb.ContainsUser(uu.UID.ToString()))
                                {
                                    if (userlsb.ContainsUser(uu.UID.ToString()))
                                    {
                                        string titlenick = uu.NICK;
                                        string path = FileHandler.GetImgPath(uu.AVATARD, VarType.HeadImage);
                                        if (File.Exists(path))
                                        {
                                            Friends friend = BizDb.DaoFriends.getFriendForID(uu.UID);
                                            UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(uu.UID);
                                            if (remark != null)
                                            {
                                                titlenick = remark.NICK;
                                            }
                                            ContextUser peers = new ContextUser(uu.UID.ToString(), "", titlenick, friend.SESSIONID.ToString(), "", path, "");
                                            peers.UserStatus = UserStatus.Online;
                                            // The friend list is updated in place, and the recent
                                            // list only when GetConstructRecent reports that it
                                            // holds this peer.
                                            userlsb.UserInfoChanged(peers);
                                            bool isconsttecuser = recentlsb.GetConstructRecent(peers);
                                            if (isconsttecuser)
                                            {
                                                recentlsb.UserStatusChanged(peers);
                                            }
                                            refreshlst.Remove(friend.SESSIONID.ToString());
                                        }
                                    }
                                }
                            });

                            this.BeginInvoke(sinvoke);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    #endregion
                    #region 更新新消息中friend信息
                    // Kind 9 repeats kind 7's contact refresh without the signed-in-user branch.
                    case 9:
                        try
                        {
                            SafeInvoke sinvoke = new SafeInvoke(() =>
                            {
                                //获取对方的资料信息
                                MIVATIX.DBComm.DBObject.User uu = (MIVATIX.DBComm.DBObject.User)hashtable["user"];
                                if (userlsb.ContainsUser(uu.UID.ToString()))
                                {
                                    if (userlsb.ContainsUser(uu.UID.ToString()))
                                    {
                                        string titlenick = uu.NICK;
                                        string path = FileHandler.GetImgPath(uu.AVATARD, VarType.HeadImage);
                                        if (File.Exists(path))
                                        {
                                            Friends friend = BizDb.DaoFriends.getFriendForID(uu.UID);
                                            UserRemarks remark = BizDb.DaoUserRemarks.getUserRemarkid(uu.UID);
                                            if (remark != null)
                                            {
                                                titlenick = remark.NICK;
                                            }
                                            ContextUser peers = new ContextUser(uu.UID.ToString(), "", titlenick, friend.SESSIONID.ToString(), "", path, "");
                                            peers.UserStatus = UserStatus.Online;
                                            userlsb.UserInfoChanged(peers);
                                            bool isconsttecuser = recentlsb.GetConstructRecent(peers);
                                            if (isconsttecuser)
                                            {
                                                recentlsb.UserStatusChanged(peers);
                                            }
                                            refreshlst.Remove(friend.SESSIONID.ToString());
                                        }
                                    }


                                }
                            });
                            this.BeginInvoke(sinvoke);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    #endregion
                    #region 更新群信息
                    // A group is refreshed only when it has an avatar id and the image file is on
                    // disk, and its member count and member ids are reloaded from the database.
                    case 8:
                        try
                        {
                            SafeInvoke sinvoke = new SafeInvoke(() =>
                            {
                                IMTalkDB.DBObject.Groups grs = (IMTalkDB.DBObject.Groups)hashtable["user"];
                                if (!String.IsNullOrEmpty(grs.AVATARD))
                                {
                                    string path = FileHandler.GetImgPath(grs.AVATARD, VarType.GroupImage);
                                    if (File.Exists(path))
                                    {
                                        List<GroupMember> list = BizDb.DaoGroupsMember.getListGroupId(grs.GID);
                                        GroupContext gc = new GroupContext(grs.GID.ToString(), grs.NAME, grs.MNGERID.ToString(), grs.NOTICE, list.Count.ToString(), path);
                                        gc.MemberList.Clear();
                                        foreach (GroupMember gm in list)
                                        {
                                            gc.MemberList.Add(gm.USERID.ToString());
                                        }
                                        // The position is read before removal and the new group
                                        // context is reinserted there, so a group at index 3 stays
                                        // at index 3 in the group list.
                                        int ispostion = grouplsb.GroupPostion(grs.GID.ToString());
                                        grouplsb.RemoveGroup(grs.GID.ToString());

                                        grouplsb.insertGroup(gc, ispostion);
                                        // In the recent list the group is moved to the top (index
                                        // 0) instead of keeping its place.
                                        if (recentlsb.GetConstructRecent(gc))
                                        {
                                            recentlsb.RemoveUnit(gc);
                                            recentlsb.AddRecentUnit(gc, 0);  
                                        }
                                        // Groups are tracked in refreshlst by GID, while friends
                                        // are tracked by session id.
                                        refreshlst.Remove(grs.GID.ToString());
                                    }
                                }
                            });
                            this.BeginInvoke(sinvoke);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    #endregion
                    #region 刷新聊天窗口图片
                    // Kind 12 loads the friend message by msgid, finds its waiting panel by MID
                    // and shows a thumbnail scaled to SysHandler.fileSize.
                    case 12:    //更新聊天窗体图片
                        try
                        {
                            SafeInvoke sinvoke = new SafeInvoke(() =>
                            {
                                FriendMsg fm = BizDb.DaoFriendsMsg.getMsgObj(hashtable["msgid"].ToString());
                                if (fm != null)
                                {
                                    ReseaveChatPanel rcptemp = (ReseaveChatPanel)showPicHashtable[fm.MID];
                                    if (rcptemp != null)
                                    {
                                        rcptemp.showsuolietu(FileHandler.getContentImg(fm.CONTENT, SysHandler.fileSize.Width, SysHandler.fileSize.Height));
                                        showPicHashtable.Remove(fm.MID);
                                    }
                                }
                            });
                            this.BeginInvoke(sinvoke);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    #endregion
                    #region 更新文件操作
                    // Unlike the other kinds, queuing here has no inner try, so a failure is
                    // caught by the outer catch and logged.
                    case 2:     //2,更新文件的问题
                        {
                            SafeInvoke sinvoke = new SafeInvoke(() =>
                            {
                                // Adding "" turns the msgid into a string key, and a null entry
                                // becomes "". A panel found here is shown as finished before the
                                // database is checked.
                                FileReseaveChatPanel frcptemp = fileDown[hashtable["msgid"] + ""] as FileReseaveChatPanel;
                                if (frcptemp != null)
                                {
                                    frcptemp.showui(true, hashtable["varpath"].ToString());
                                }
                                //更新数据库的变动
                                FriendMsg fm = BizDb.DaoFriendsMsg.getMsgId(hashtable["msgid"] + "");
                                // A group file has no friend message: its group message is updated.
                                GmGid gm = fm == null ? BizDb.DaoGmGid.getMsgId(hashtable["msgid"] + "") : null;
                                // A msgid with neither a friend nor a group message updates the
                                // panel only and writes nothing.
                                if (fm == null && gm == null)
                                {
                                    return;
                                }
                                if (fm != null)
                                {
                                    // The local path of the downloaded file is stored in
                                    // TRANSLATIONCONTENT, and ISDOWN = 1 marks it as downloaded.
                                    fm.TRANSLATIONCONTENT = hashtable["varpath"].ToString();
                                    fm.ISDOWN = 1;
                                }
                                else
                                {
                                    gm.TRANSLATIONCONTENT = hashtable["varpath"].ToString();
                                    gm.ISDOWN = 1;
                                }
                                // The update runs in a transaction: commit on success, rollback on
                                // any exception, and ReleaseTransaction in finally on both paths.
                                try
                                {
                                    ((SQLiteDataBase)IMTalkDBDAO.BizDb).BeginTransaction();
                                    if (fm != null)
                                        BizDb.DaoFriendsMsg.updateForUUid(fm);
                                    else
                                        BizDb.DaoGmGid.updateForUUid(gm);
                                    ((SQLiteDataBase)IMTalkDBDAO.BizDb).CommitTransaction();
                                }
                                catch (Exception)
                                {
                                    ((SQLiteDataBase)IMTalkDBDAO.BizDb).RollbackTransaction();
                                }
                                finally
                                {
                                    ((SQLiteDataBase)IMTalkDBDAO.BizDb).ReleaseTransaction();
                                }
                            });
                            this.BeginInvoke(sinvoke);
                        }
                        break;
                    #endregion
                    // 13: a group chat picture (OnGroupChatPic), shown like case 12.
                    case 13:
                        // When no group message matches the msgid, the panel lookup is skipped and
                        // nothing is shown.
                        this.BeginInvoke(new SafeInvoke(() =>
                        {
                            GmGid gm = BizDb.DaoGmGid.getMsgId(hashtable["msgid"].ToString());
                            ReseaveChatPanel rcptemp = gm == null ? null : (ReseaveChatPanel)showPicHashtable[gm.MID];
                            if (rcptemp != null)
                            {
                                rcptemp.showsuolietu(FileHandler.getContentImg(gm.CONTENT, SysHandler.fileSize.Width, SysHandler.fileSize.Height));
                                showPicHashtable.Remove(gm.MID);
                            }
                        }));
                        break;
                }
            }
            catch (Exception e)
            {
                // Failures outside the queued delegates are only logged at debug level and do not
                // stop later events.
                IMLog.Log.Debug("更新文件", e);
            }

        }

        //好友验证
        private Panel approvalinit = new Panel();

        //用户控件cpble的内容
        private System.Collections.Hashtable ucpprovalHashTable = new System.Collections.Hashtable();

        /// <summary>
        /// The cast means any IUser that is not a ContextUser throws InvalidCastException here.
        /// </summary>
        public Image GetHeadImage(IUser user)
        {
            ContextUser cu = (ContextUser)user;
            return cu.HeadImage;
        }

        private void emotionForm_LostFocus(object sender, EventArgs e)
        {
            emotionForm.Visible = false;
        }

        /// <summary>
        /// The picker is created once per main window. Its Load handler positions it over the
        /// toolbar, and losing focus hides it again.
        /// </summary>
        private void emotionFrmEvent()
        {
            this.emotionForm = new EmotionForm();
            this.emotionForm.Load += new EventHandler(this.emotionForm_Load);
            emotionForm.Initialize(GlobalResourceManager.EmotionList);
            this.emotionForm.EmotionClicked += new CbGeneric<int, Image>(this.emotionForm_Clicked);
            this.emotionForm.Visible = false;
            this.emotionForm.LostFocus += new EventHandler(emotionForm_LostFocus);
            emotionForm.Visible = false;
            emotionForm.Show();
        }

        //文件下载的hash队列
        private System.Collections.Hashtable fileDown = new System.Collections.Hashtable();
        private List<ChatListSubItem> clsiLst = new List<CCWin.SkinControl.ChatListSubItem>();

        private int curpage = 1;
        private int pagecout = 10;

        private System.Collections.Hashtable showpiclst = new Hashtable();
        private List<string> fileTypeList = new List<string>();
        private string suoliePic = "";

        private string uploadurl = "";

        private System.Collections.Hashtable ucpanelhashtable = new Hashtable();
        /// <summary>
        /// The index is zero-based while emotions are numbered from 1, so clicking the first
        /// emotion (index 0) sends emotion 1. A friend chat takes priority over a group chat. When
        /// neither is open, nothing is sent and the picker stays visible.
        /// </summary>
        private void emotionForm_Clicked(int index, Image img)
        {
            if (currentfrineds != null)
            {
                this.emotionForm.Visible = false;
                isemonte = true;
                SendPic(FileHandler.GetEmotion(index + 1), "png");
            }
            else if (currentGroups != null)
            {
                this.emotionForm.Visible = false;
                isemonte = true;
                savepic(FileHandler.GetEmotion(index + 1), "png");
            }
        }

        private void emotionForm_Load(object sender, EventArgs e)
        {
            // The picker is centred on x = Left + 30, with its bottom edge at the top of
            // skToolMenu. For example, Left 100 and width 200 give x = 100 + 30 - 100 = 30.
            this.emotionForm.Location = new Point(this.Left + 30 - this.emotionForm.Width / 2, this.Top + this.skToolMenu.Top - this.emotionForm.Height);
        }

        int rowheight = 800;
        /// <summary>
        /// Both events start unsignalled and are set by DownFileTask_OnUpLoadEvent. A
        /// ManualResetEvent stays signalled until Reset, so waiters must reset it before the next
        /// upload.
        /// </summary>
        ManualResetEvent uploadresertevent = new ManualResetEvent(false);
        ManualResetEvent uploadabtevent = new ManualResetEvent(false);
        private string fileurl = "";

        /// <summary>
        /// Maps an upload key (msg without its four-character prefix) to the url returned by the
        /// upload.
        /// </summary>
        public Hashtable updatefile = new Hashtable();

        //保存消息ID用于重发
        private Hashtable sendmsg = new Hashtable();

        //接受来自服务器上的消息
        private void MessageDispatcher_onMsgNotify(string msgtype)
        {
            // isKickingFlag is checked and set on the form's thread, so repeated kick
            // notifications show the dialog only once. After OK, auto-login is turned off and
            // saved, IMTalk.exe is started with the startup path as its argument, and the process
            // exits with code 0.
            if (msgtype.Equals(ActionMessage.ACTION_KICKOUT_USER))
            {

                SafeInvoke sinvoke = new SafeInvoke(() =>
                {
                    if (isKickingFlag)
                    {
                        return;
                    }
                    isKickingFlag = true;
                    if (MessageBox.Show("用户已经在别处登录", "提示", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        SysConfig.SetParameterValue("AutoLogin", "false");
                        SysConfig.Save();
                        Process pp = new Process() { StartInfo = { FileName = "IMTalk.exe", Arguments = Application.StartupPath } };
                        pp.Start();
                        Environment.Exit(0);
                    }
                });
                this.BeginInvoke(sinvoke);
            }
        }

        private void DispatchPushMessage_onFriendchat(string msgType, Hashtable hashtable)
        {
            msgType.Equals(ActionMessage.ACTION_FRIENDCHAT_MESSAGE);
        }

    }
}
