using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JustLib.Controls;
using IMSys;
using IMTalkDB.DBObject;
using SessionStat = IMTalkDB.DBObject.SessionStat;
using IMTalk.IMControls;
using IMComm.database;
using IMComm.model;
using System.Collections;
using System.IO;
using IMComm.client;
using WindowsApplication1;
using WindowsApplication1.UCControl;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IMTalk.Dlg;
using IMTalk.HCIHandler;
using IMTalk.IMPanel;
using MIVATIX.DBComm.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMJson;
using IMComm.remotecall;
using IMTalk.Handler;
using System.Threading;
using IMComm;
using IMLog;
using IMComm.LanguageAction;

namespace IMTalk.Chat
{
    public partial class FriendsChat : UCPanel
    {
        public bool Isreceive
        {
            get { return isreceive; }
            set { isreceive = value; }
        }
        /// <summary>
        /// Holds extensions for the next picture send. SendPic uses only element 0 as the extension
        /// of the saved copy and its thumbnail. Every send path clears the list, so an extension
        /// added by the image picker before SendPic appends its own "png" wins.
        /// </summary>
        List<string> fileTypeList = new List<string>();
        private bool isreceive = false;

        public event SendMsg OnSendMsg;
        /// <summary>
        /// Runs after each local send of text, a picture or a file, with friends.FRIENDID as text.
        /// By then the row is already stored and shown. Nothing happens when no handler is
        /// attached.
        /// </summary>
        private void onSendMsg(string friendid)
        {
            if (OnSendMsg != null)
            {
                OnSendMsg(friendid);

            }
        }

        public event RetReceive OnRetReceive;
        /// <summary>
        /// Runs with this window's friendid from both FormClosing and Disposed, so a handler can
        /// receive the same id more than once for one window.
        /// </summary>
        private void OnRet(string friendsid)
        {
            if (OnRetReceive != null)
            {
                OnRetReceive(friendsid);

            }
        }
        private int txtlength = 80;
        /// <summary>
        /// Maps a file row's MID string to its panel, so dlg_ondownfile can find the panel when a
        /// download dialog reports back. Hashtable.Add throws if the same MID is added twice.
        /// </summary>
        private Hashtable fileDown = new Hashtable();
        private Hashtable showPicHashtable = new Hashtable();
        private IMTalk.Dlg.DlgCall dlgCall;
        /// <summary>
        /// The signature text that agreeFriendsRun fetches on its worker thread and reads back on
        /// the UI thread inside the BeginInvoke lambda.
        /// </summary>
        private string siginfo = "";
        private int curpage = 1;
        /// <summary>
        /// Page size for history. Init loads this many of the newest rows and also divides the
        /// stored count by it to get the page total.
        /// </summary>
        private int pagecout = 10;
        /// <summary>
        /// Open picture viewers keyed by the row's OBJID string. Clicking the same picture twice
        /// brings the existing viewer forward instead of opening a second one.
        /// </summary>
        private Hashtable showpiclst = new Hashtable();
        /// <summary>
        /// Holds the local thumbnail file name while a picture send is in flight.
        /// DownFileTask_OnUpLoadEvent replaces it with the server's value, and send() puts whatever
        /// it holds at that moment into the payload's mb field.
        /// </summary>
        private string suoliePic = "";
        /// <summary>
        /// Set by the thumbnail upload callback. send() resets it after queuing the thumbnail and
        /// then waits on it.
        /// </summary>
        private ManualResetEvent uploadresertevent = new ManualResetEvent(false);
        /// <summary>
        /// Set by the full-size upload callback. send() resets it after queuing the large image and
        /// then waits on it briefly before building the payload.
        /// </summary>
        private ManualResetEvent uploadabtevent = new ManualResetEvent(false);
        private string uploadurl = "";
        private readonly object sendPicLock = new object();
        /// <summary>
        /// Picture rows keyed by the int OBJID, so download and thumbnail callbacks that carry only
        /// an id can reach the row. String ids must go through Convert.ToInt32 first, because a
        /// boxed int key and a string key never match in a Hashtable.
        /// </summary>
        private Hashtable ucpanelhashtable = new Hashtable();
        private EmotionForm emotionForm;
        private string friendid;
        /// <summary>
        /// fs and friends are two separate lookups of the same friend record. fs supplies SESSIONID
        /// and FRIENDID for queries and payloads; friends also supplies the display name and avatar
        /// that AddFriendMsg draws on incoming rows.
        /// </summary>
        private IMTalkDB.DBObject.Friends fs;
        private MIVATIX.DBComm.DBObject.User user;
        private IMTalkDB.DBObject.Friends friends;
        private int objid;
        private Thread _sendthread;
        private int maxFriendmsg;
        /// <summary>
        /// Running sum of the heights of the rows added so far. It is used as the vertical
        /// AutoScrollPosition target that keeps the newest row in view.
        /// </summary>
        private int controlheight;
        private bool isSend;
        /// <summary>
        /// True when DaoTranslate.getUID finds no record for this friend with "1". Only then does
        /// AddFriendMsg fetch translations and show them next to text messages.
        /// </summary>
        private bool isTransate;
        /// <summary>
        /// OBJID of the oldest message Init loaded. The history dialog starts from it.
        /// </summary>
        private int pageObjid;
        private int pagerecord;
        private int pageAllCount;
        /// <summary>
        /// True while a speech recording started by beginspeak is running. beginspeak toggles on
        /// this flag, and FormClosed uses it to stop the recorder.
        /// </summary>
        public bool begin;



        /// <summary>
        /// Order matters here. friends must be loaded before Init, which reads its avatar and name.
        /// The DownFileTask handlers are attached before Init so that downloads AddFriendMsg queues
        /// while loading history can already reach this window. Convert.ToInt32 throws on a
        /// non-numeric _friendid, so the id must be a decimal integer string.
        /// </summary>
        public FriendsChat(string _friendid)
        {
            InitializeComponent();
            this.friendid = _friendid;
            this.isTransate = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(Convert.ToInt32(_friendid), "1") == null;
            this.Disposed += new EventHandler(FriendsChat_Disposed);
            friends = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(friendid));
            this.DoubleBuffered = true;
            // Together with DoubleBuffered, these styles make the form paint off-screen, which
            // reduces flicker while many rows are added.
            this.SetStyle(ControlStyles.UserPaint
            | ControlStyles.AllPaintingInWmPaint
            | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            // DownFileTask's events are static, so every open chat window receives every upload
            // and download event. Each handler checks its own ids before acting.
            DownFileTask.OnDownEvent += new DownEvent(DownFileTask_OnDownEvent);
            DownFileTask.OnUpLoadEvent += new UpLoadEvent(DownFileTask_OnUpLoadEvent);
            DownFileTask.OnUpLoadAbEvent += new UpLoadAbEvent(DownFileTask_OnUpLoadAbEvent);
            tableLayoutPanel1.Padding = new Padding(0, 0, 0, 0);
            this.Init();
            // The profile refresh is a blocking server exchange, so it runs on its own thread
            // after Init has already shown the stored name and signature.
            Thread agreeFriends = new Thread(agreeFriendsRun);
            agreeFriends.Start();
            // Centers the window on the primary screen. For example, a 1920x1080 screen and a
            // 980x490 window give (470, 295).
            this.Location = new Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
        }

        /// <summary>
        /// Asks the server for the friend's profile, stores it through LocalData.saveContacter
        /// under the friend's session id, and shows the signature. Any failure, from a missing
        /// reply to a missing JSON field, ends in the empty catch and leaves the values Init
        /// loaded.
        /// </summary>
        private void agreeFriendsRun()
        {
            try
            {
                long userid = long.Parse(friendid);
                String messageID = LYUUID.randomUUID();

                // Request envelope: oi is a fresh UUID that is also set as the packet's message
                // id, cd is a numeric command code, and ct carries the arguments. Here ct holds
                // only the friend's uid.
                JObject deviceInfo = new JObject();
                deviceInfo.Add("oi", messageID);
                deviceInfo.Add("cd", 207);

                JObject jsonObject = new JObject();
                jsonObject.Add("uid", userid);
                deviceInfo.Add("ct", jsonObject);

                DataPacketEncoder request = new DataPacketEncoder(MessageType.PUBLISH, false, deviceInfo, null);
                // The packet is encoded with the session's AES key, and the IV is passed for both
                // IV arguments. The reply must be a PUBACK and must be encrypted; otherwise an
                // IOException ends the exchange. send, filesend and callRescult repeat this same
                // pattern.
                request.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                request.setMessageID(messageID);

                DataPacketDecoder response = MessageDispatcher.transMessage(request);
                if (response == null || response.getMessageType() != MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (response.isEncrypt() == false)
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }

                JObject jobj = response.getJObject();
                // Only an ak of "0" counts as success. Any other ak, or none at all, leaves the
                // stored contact and the label untouched.
                if (jobj["ak"] != null && jobj["ak"].ToString().Equals("0"))
                {
                    string oi = jobj["oi"].ToString();
                    // ct is parsed again from its string form, so it must hold a JSON object.
                    JObject ct = JObject.Parse(jobj["ct"].ToString());
                    if (ct == null) { throw new System.IO.IOException("获取我的用户信息无属性ct"); }

                    IMComm.model.User me = new IMComm.model.User();
                    me.setUserID(Convert.ToInt32(userid));

                    me.setNick(ct["nm"].ToString());
                    if (me.getNick() == null) { throw new System.IO.IOException("获取我的用户信息无属性nm"); }

                    me.setAccount(ct["acc"].ToString());
                    if (me.getAccount() == null) { throw new System.IO.IOException("获取我的用户信息无属性acc"); }

                    if (ct["sex"] != null)
                        me.setSex(ct["sex"].ToString());
                    me.setPhone(ct["ph"].ToString());
                    if (me.getPhone() == null) { throw new System.IO.IOException("获取我的用户信息无属性ph"); }

                    if (ct["em"] != null)
                        me.setEmail(ct["em"].ToString());
                    if (ct["au"] != null)
                        me.setAvatar(ct["au"].ToString());

                    // When the reply has no ln and the new User has no language yet, the language
                    // falls back to "hw".
                    if (ct["ln"] != null)
                        me.setLanguage(ct["ln"].ToString());
                    else if (me.getLanguage() == null)
                        me.setLanguage("hw");

                    if (ct["dp"] != null)
                        me.setDeptID(long.Parse(ct["dp"].ToString()));
                    if (ct["sn"] != null)
                        me.setSignInfo(ct["sn"].ToString());

                    Contacter user = new Contacter();
                    user.setFriendID(me.getUserID());
                    user.setSessionID(friends.SESSIONID);
                    user.setUser(me);
                    LocalData.saveContacter(user);
                    this.siginfo = me.getSignInfo();
                    // The label belongs to the UI thread, so the assignment is posted with
                    // BeginInvoke instead of running on this worker thread.
                    SafeInvoke si = new SafeInvoke(() => { this.slblSiginfo.Text = siginfo; });
                    this.BeginInvoke(si);
                }
            }
            catch (System.Exception e)
            {
            }
        }


        /// <summary>
        /// Callback for the full-size picture upload. It matches only when the file-name part of
        /// msg equals the local name currently in uploadurl; it then stores the returned url there
        /// and releases send()'s short wait. Events for files sent from other windows don't match
        /// and are ignored.
        /// </summary>
        void DownFileTask_OnUpLoadAbEvent(String msg, String url)
        {
            if (!string.IsNullOrEmpty(msg) && Path.GetFileName(msg).Equals(uploadurl))
            {
                uploadurl = url;
                uploadabtevent.Set();
            }
        }

        /// <summary>
        /// Runs when DownFileTask finishes a download that AddFriendMsg queued. The msgid entry is
        /// the row's OBJID. The message is read again from the store, and if this window shows that
        /// row, its image is rebuilt at 160x100 from the stored CONTENT. Ids that belong to other
        /// windows find no entry and stop at the null check. Errors only go to the console.
        /// </summary>
        void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)

        {
            try
            {
                if (hashtable == null)
                {
                    return;
                }
                if (hashtable["msgid"] == null)
                {
                    return;
                }
                string msgID = hashtable["msgid"].ToString();
                FriendMsg fm = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(msgID);
                if (fm == null)
                {
                    return;
                }

                ReseaveChatPanel rcp = (ReseaveChatPanel)ucpanelhashtable[Convert.ToInt32(msgID)];
                if (rcp != null)
                {
                    rcp.UpdateImg(FileHandler.getContentImg(fm.CONTENT, 160, 100));
                }
            }
            catch (Exception err)
            {
                Console.Write(err.Message);
            }
        }
        /// <summary>
        /// The close boxes call Dispose, so this handler is what raises OnRetReceive when the
        /// window is closed that way.
        /// </summary>
        void FriendsChat_Disposed(object sender, EventArgs e)
        {
            OnRet(this.friendid);
        }
        /// <summary>
        /// Can be called from any thread. The message box is posted to the UI thread, and the given
        /// text is appended to a fixed failure prefix.
        /// </summary>
        public override void showMsg(String msgContext)
        {
            SafeInvoke si = new SafeInvoke(() =>
            {
                MessageBox.Show("消息发送失败" + msgContext);
            });
            this.BeginInvoke(si);
        }
        /// <summary>
        /// Loads the friend and user records and picks the display name; a saved remark wins over
        /// the nickname. It sets the title, avatar and icon, shows the newest page of history, and
        /// then calls updateForid(friendid, 0) inside a transaction. When no user row exists, the
        /// name and signature are blank and the avatar comes from friends as loaded.
        /// </summary>
        private void Init()
        {

            fs = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(friendid));
            user = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friendid));

            // Copies the current avatar and nickname onto both friend objects, so rows drawn later
            // use the profile values rather than what the friend table held.
            if (user != null)
            {
                fs.AVATARD = user.AVATARD;
                fs.FRIENDNACKNAME = user.NICK;

                friends.AVATARD = user.AVATARD;
                friends.FRIENDNACKNAME = user.NICK;
            }
            if (user != null)
            {
                String nm = user.NICK;
                UserRemarks ur = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                if (ur != null)
                {
                    nm = ur.NICK;
                }
                friends.FRIENDNACKNAME = nm;
                this.userInfo.Text = nm;
                this.slblSiginfo.Text = user.SIGNINFO;
            }
            else
            {
                this.userInfo.Text = "";
                this.slblSiginfo.Text = "";
            }
            this.Text = userInfo.Text;
            this.picFriendAv.Image = FileHandler.GetImg(friends.AVATARD, VarType.jpg);
            this.Icon = FileHandler.getICon(new Bitmap(FileHandler.GetImg(friends.AVATARD, VarType.jpg)));
            //初始化聊天记录
            pagerecord = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getFiendsMsgRecord(this.fs.SESSIONID.ToString());
            // Integer ceiling of the record count over the page size. For example, 23 rows at 10
            // per page give 2.3, rounded up to 3; zero rows give 0.
            pageAllCount = (int)Math.Ceiling(pagerecord * 1.0 / pagecout);
            this.maxFriendmsg = pagerecord;

            List<FriendMsg> msglst = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(this.fs.SESSIONID.ToString(), 0, pagecout);
            // The DAO returns newest first, so reversing puts the oldest at the top. pageObjid
            // ends as msglst[0].OBJID, the oldest loaded row. With no rows the loop never runs and
            // pageObjid keeps its default.
            msglst.Reverse();
            for (int i = 0; i < msglst.Count; i++)
            {
                this.AddFriendMsg(msglst[i], i);
                this.pageObjid = msglst[0].OBJID;
            }
            tableLayoutPanel1.Focus();
            // Scrolls to the summed row height so the newest message is visible when the window
            // opens.
            tableLayoutPanel1.AutoScrollPosition = new Point(0, controlheight);
            try
            {
                // A failure here is rolled back and swallowed; the window still opens.
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForid(Convert.ToInt32(friendid), 0);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception err)
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }
        public override string uidStr()
        {
            return this.friendid;
        }
        /// <summary>
        /// Opens a viewer only for picture messages (MSGTYPE 2). Text and file rows share this
        /// handler, but their messages have another type, so clicking them does nothing.
        /// </summary>
        void chatPanel_OnShowPic(string uid)
        {
            if (!string.IsNullOrEmpty(uid))
            {
                FriendMsg friendmsg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(uid);

                if (friendmsg != null && friendmsg.MSGTYPE == 2)
                {
                    if (!this.showpiclst.Contains(uid.ToString()))
                    {
                        ShowPic showpc = new ShowPic(IMComm.DownFileType.local, uid);
                        showpc.OnClosePic += new ClosePic(showpic_OnClosePic);
                        showpc.Show();
                        this.showpiclst.Add(uid, showpc);
                    }
                    else
                    {
                        ShowPic showpc = (ShowPic)this.showpiclst[uid];
                        if (showpc.WindowState == FormWindowState.Minimized)
                        {
                            showpc.WindowState = FormWindowState.Normal;
                        }
                        // The viewer is restored from minimized first and then brought to the
                        // front with SetForegroundWindow.
                        SysDelegate.SetForegroundWindow(showpc.Handle);
                    }
                }
            }
        }
        /// <summary>
        /// Removes the closed viewer, so the next click on the same picture opens a fresh one
        /// instead of reusing a closed form.
        /// </summary>
        void showpic_OnClosePic(string uid)
        {
            if (this.showpiclst.Contains(uid))
            {
                this.showpiclst.Remove(uid);
            }
        }
        private void wxchartbox_Click(object sender, EventArgs e)
        {

        }
        #region 表情窗体事件
        /// <summary>
        /// 表情窗体事件
        /// </summary>
        private void emotionFrmEvent()
        {
            // Built once when the window loads and then only shown or hidden. The toolbar's
            // MouseUp handler reads emotionForm.Height, so it relies on this having run.
            emotionForm = new EmotionForm();
            emotionForm.Load += new EventHandler(emotionForm_Load);
            emotionForm.Initialize(GlobalResourceManager.EmotionList);
            emotionForm.EmotionClicked += new ESBasic.CbGeneric<int, Image>(emotionForm_Clicked);
            emotionForm.Visible = false;
            emotionForm.LostFocus += new EventHandler(emotionForm_LostFocus);
            emotionForm.Visible = false;
            emotionForm.Show();
        }
        void emotionForm_Load(object sender, EventArgs e)
        {
            // Centers the emoticon form 30 px right of the window's left edge, with its bottom at
            // the toolbar's top. For example, Left 100 and a width of 300 give x = 100 + 30 - 150
            // = -20; Top 50, toolbar top 314 and a height of 200 give y = 164.
            this.emotionForm.Location = new Point(this.Left + 30 - this.emotionForm.Width / 2, this.Top + this.skToolMenu.Top - this.emotionForm.Height);
        }
        void emotionForm_Clicked(int index, Image img)
        {
            // Emoticon indexes are zero-based here, but GetEmotion is called with index + 1, so
            // the first emoticon (index 0) loads image 1. With fileTypeList empty, SendPic stores
            // it under the png extension.
            emotionForm.Visible = false;
            SendPic(FileHandler.GetEmotion(index + 1));
        }
        void emotionForm_LostFocus(object sender, EventArgs e)
        {
            // Losing focus hides the form, so clicking anywhere else dismisses it.
            emotionForm.Visible = false;
            
        }
        #endregion

        private void FriendsChat_Paint(object sender, PaintEventArgs e)
        {
        }
        #region  事件
        /// <summary>
        /// 字体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            // The chosen font and colour go to the input box and are saved through
            // SystemSettings.Singleton.Save only when OK is pressed. Cancelling changes nothing,
            // and any exception is ignored.
            try
            {
                this.fontDialog1.Font = chatBoxSend.Font;
                this.fontDialog1.Color = chatBoxSend.ForeColor;
                if (DialogResult.OK == fontDialog1.ShowDialog())
                {
                    chatBoxSend.Font = this.fontDialog1.Font;
                    chatBoxSend.ForeColor = this.fontDialog1.Color;
                    SystemSettings.Singleton.FontColor = fontDialog1.Color;
                    SystemSettings.Singleton.Font = fontDialog1.Font;
                    SystemSettings.Singleton.Save();
                }
            }
            catch (Exception err)
            {
            }
        }
        /// <summary>
        /// 按下抓住窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skinPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            // The title panel and its labels forward presses, moves and releases to the base class
            // handlers, so the base's mouse behaviour covers the whole title area.
            base.OnMouseDown(e);
        }
        /// <summary>
        /// 移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skinPanel1_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
        /// <summary>
        /// 释放抓住窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void skinPanel1_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
        /// <summary>
        /// 表情切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripSplitButton2_MouseUp(object sender, MouseEventArgs e)
        {
            if (!this.isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能再发送消息！");
                return;
            }
            // Places the emoticon form 5 px right of the cursor with its bottom edge at the
            // cursor. Each click toggles its visibility.
            Point p = new Point(MousePosition.X + 5, System.Windows.Forms.Control.MousePosition.Y - emotionForm.Height);
            emotionForm.Location = p;
            emotionForm.Visible = !emotionForm.Visible;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gbtnClose_Click(object sender, EventArgs e)
        {
            // Calls Dispose rather than Close; the Disposed handler raises OnRetReceive.
            this.Dispose();
        }
        /// <summary>
        /// 发送图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void toolStripSplitButton3_ButtonClick(object sender, EventArgs e)
        {

            try
            {
                // The chosen file's extension is added before SendPic appends "png", so element 0,
                // which SendPic uses, is the real extension. For example, "photo.gif" yields
                // "gif", and the copy is saved under a .gif name. Errors such as an unreadable
                // image are logged, and nothing is sent.
                if (!this.isDelFriend())
                {
                    MessageBox.Show("好友已经被删除，不能再发送消息！");
                    return;
                }
                string filepath = ESBasic.Helpers.FileHelper.GetFileToOpen2("请选择图片", null, new string[]
                    {
                        ".jpg",
                        ".bmp",
                        ".png",
                        ".gif"
                    });
                if (filepath == null)
                {
                    return;
                }
                Image img = Image.FromFile(filepath);
                fileTypeList.Add(Path.GetExtension(filepath).Replace(".", ""));
                SendPic(img);
            }
            catch (Exception err)
            {
                Log.Error("选择图片异常", err);
            }
        }
        /// <summary>
        /// 发送线程
        /// </summary>
        private void SendRun()
        {
            while (true)
            {
                try
                {
                    List<FriendMsg> msgfsglst = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(IMSocketContext.GetCurrentUser.CurrentUser.UID, this.friendid, "2");
                    for (int i = 0; i < msgfsglst.Count; i++)
                    {
                    }
                    Thread.Sleep(5000);
                }
                catch (Exception err)
                {
                }
            }

        }
        private void gbtnSend_Click(object sender, EventArgs e)
        {
            this.SendMsg();
        }

        /// <summary>
        /// 图片发送
        /// </summary>
        /// <param name="img"></param>
        private void SendPic(Image img)
        {
            // Saves a copy of the image and a reduced thumbnail under two new UUID names, records
            // a type-2 row and its SessionStat, and shows the row. It then uploads both files and
            // posts the message on a worker thread. A null img skips the file steps, but the row
            // is still stored and sent.
            fileTypeList.Add("png");
            FriendMsg msgobj = new FriendMsg();
            string picUpload = "";
            string picSuolie = "";
            if (img != null)
            {
                string imgpic = LYUUID.randomUUID();
                if (fileTypeList.Count <= 0)
                {
                    fileTypeList.Add("png");
                }
                FileHandler.saveHeaderImg(img, imgpic, fileTypeList[0]);
                string suoiliepic = LYUUID.randomUUID();
                // The thumbnail is made from the file just written, so saveHeaderImg must run
                // first. Both names share fileTypeList[0] as their extension.
                SysHandler.GetPicThumbnail(Path.Combine(FileHandler.HeaderImagePath, imgpic + "." + fileTypeList[0]), Path.Combine(System.IO.Path.Combine(FileHandler.HeaderImagePath, suoiliepic + "." + fileTypeList[0])), 800, 600, 50);
                msgobj.CONTENT = imgpic + "." + fileTypeList[0];
                // The send thread puts the local file name in uploadurl, where it stays until
                // DownFileTask_OnUpLoadAbEvent replaces it with the server's value.
                picUpload = imgpic + "." + fileTypeList[0];
                picSuolie = suoiliepic + "." + fileTypeList[0];
            }

            msgobj.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            msgobj.MID = LYUUID.randomUUID();
            msgobj.MSGTYPE = 2;
            msgobj.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            msgobj.CRTTIME = msgobj.OCCTIME;
            msgobj.SESSIONID = this.fs.SESSIONID;
            msgobj.STAT = "2";
            msgobj.TRADECODE = 2;
            // The next local id is the stored maximum plus one; for example, a maximum of 41 gives
            // 42. It must be unique, because ucpanelhashtable.Add in AddFriendMsg throws on a
            // repeated OBJID.
            msgobj.OBJID = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            this.maxFriendmsg += 1;
            // The session's summary row is replaced as a whole. It is deleted and inserted again
            // in the same transaction as the message, with UNREADCN reset to 0.
            SessionStat stat = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.fs.SESSIONID);
            if (stat == null)
            {
                stat = new SessionStat();
            }
            stat.CONTENT = msgobj.CONTENT;
            stat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stat.FROMID = msgobj.FROMID;
            stat.MID = msgobj.MID;
            stat.MSGTYPE = msgobj.MSGTYPE;
            stat.SESSIONID = msgobj.SESSIONID;
            stat.STAT = msgobj.STAT;
            stat.STYPE = 1;
            stat.TRADECODE = msgobj.TRADECODE;
            stat.UNREADCN = 0;
            // If the transaction fails, it is rolled back and the exception is dropped, but the
            // row is still shown and sent below.
            try
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(stat.SESSIONID);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.Insert(stat);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(msgobj);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception err)
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            // Passing Controls.Count as the position appends the row after every existing one.
            this.AddFriendMsg(msgobj, tableLayoutPanel1.Controls.Count);
            this.chatBoxSend.Text = string.Empty;
            this.chatBoxSend.Focus();
            this.onSendMsg(friends.FRIENDID.ToString());
            isSend = true;
            // The upload waits can block for up to 33 seconds, so they run off the UI thread.
            // Picture sends from this window take turns on the shared upload fields.
            Thread sendtd = new Thread(() =>
            {
                lock (sendPicLock)
                {
                    uploadurl = picUpload;
                    suoliePic = picSuolie;
                    send(msgobj);
                }
            });
            sendtd.Start();
        }
        /// <summary>
        /// 文件发送
        /// </summary>
        /// <param name="filepath"></param>
        private void SendFile(string filepath)
        {
            // Follows the same record, show and send flow as SendPic, but for any file. CONTENT is
            // the full local path, MSGTYPE and STYPE are both 4, and filesend does the transfer.
            FriendMsg msgobj = new FriendMsg();
            msgobj.CONTENT = filepath;
            msgobj.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            msgobj.MID = LYUUID.randomUUID();
            msgobj.MSGTYPE = 4;
            msgobj.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            msgobj.CRTTIME = msgobj.OCCTIME;
            msgobj.SESSIONID = this.fs.SESSIONID;
            msgobj.STAT = "2";
            msgobj.TRADECODE = 2;
            msgobj.OBJID = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            this.maxFriendmsg += 1;
            SessionStat stat = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.fs.SESSIONID);
            if (stat == null)
            {
                stat = new SessionStat();
            }
            stat.CONTENT = msgobj.CONTENT;
            stat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stat.FROMID = msgobj.FROMID;
            stat.MID = msgobj.MID;
            stat.MSGTYPE = msgobj.MSGTYPE;
            stat.SESSIONID = msgobj.SESSIONID;
            stat.STAT = msgobj.STAT;
            stat.STYPE = 4;
             
            stat.TRADECODE = msgobj.TRADECODE;
            stat.UNREADCN = 0;
            try
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(stat.SESSIONID);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.Insert(stat);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(msgobj);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception err)
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            this.AddFriendMsg(msgobj, tableLayoutPanel1.Controls.Count);
            this.chatBoxSend.Text = string.Empty;
            this.chatBoxSend.Focus();
            this.onSendMsg(friends.FRIENDID.ToString());
            isSend = true;
            // Uses filesend rather than send, because only filesend has a branch for type 4.
            Thread sendtd = new Thread(new ParameterizedThreadStart(filesend));
            sendtd.Start(msgobj);
        }


        private void filesend(object objfriendmsg)
        {
            // Worker-thread sender used by SendFile. For type 4 it opens DlgSendProessing modally
            // on this worker thread to transfer the file, then posts the resulting Fileurl. The
            // type-2 and type-1 branches build the same payloads as send().
            try
            {
                FriendMsg msgobj = (FriendMsg)objfriendmsg;
                String messageID = LYUUID.randomUUID();

                JObject deviceInfo = new JObject();
                deviceInfo.Add("oi", messageID);
                deviceInfo.Add("cd", 1);

                JObject jsonObject = new JObject();
                jsonObject.Add("si", msgobj.SESSIONID);
                jsonObject.Add("tu", fs.FRIENDID);

                if (msgobj.MSGTYPE == 2)
                {
                    #region 发送小图
                    Hashtable uploadhashtable = new Hashtable();
                    uploadhashtable.Add("filetype", "");
                    uploadhashtable.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, suoliePic));
                    uploadhashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    uploadhashtable.Add("mid", suoliePic);

                    DownFileTask.uploadfile.Enqueue(uploadhashtable);
                    DownFileTask.uploadfileEvent.Set();

                    this.uploadresertevent.Reset();
                    //等待上传成功
                    this.uploadresertevent.WaitOne(30 * 1000);

                    #endregion
                    #region  发送大图

                    Hashtable uploadabtnhashtable = new Hashtable();
                    uploadabtnhashtable.Add("filetype", "");
                    uploadabtnhashtable.Add("pictype", "1");
                    uploadabtnhashtable.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, msgobj.CONTENT));
                    uploadabtnhashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);


                    DownFileTask.uploadfile.Enqueue(uploadabtnhashtable);
                    DownFileTask.uploadfileEvent.Set();

                    this.uploadabtevent.Reset();
                    //等待上传成功
                    this.uploadabtevent.WaitOne(3 * 1000);

                    #endregion
                    jsonObject.Add("mt", msgobj.MSGTYPE);
                    JObject ms = new JObject();
                    ms.Add("ab", uploadurl);
                    ms.Add("mb", suoliePic);
                    ms.Add("ln", "hw");
                    jsonObject.Add("ms", ms);
                    deviceInfo.Add("ct", jsonObject);
                    msgobj.JSONCONTENT = ms.ToString();
                }

                else if (msgobj.MSGTYPE == 1)
                {

                    jsonObject.Add("mt", msgobj.MSGTYPE);
                    JObject msm = new JObject();
                    msm.Add("mb", msgobj.CONTENT);
                    msm.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    jsonObject.Add("ms", msm);
                    deviceInfo.Add("ct", jsonObject);
                    msgobj.JSONCONTENT = msm.ToString();
                }
                else if (msgobj.MSGTYPE == 4)
                {
                    DlgSendProessing dsp = new DlgSendProessing((String)(msgobj.CONTENT));
                    dsp.ShowDialog();
                    // FileInfo is read after the dialog closes, so the file must still exist at
                    // CONTENT. Otherwise fi.Length throws and the send ends in the catch.
                    FileInfo fi = new FileInfo(msgobj.CONTENT);
                    jsonObject.Add("mt", msgobj.MSGTYPE);
                    JObject msm = new JObject();
                    // The last '/'-separated segment of Fileurl is sent as ab; for example, a
                    // Fileurl ending in /docs/report.pdf gives report.pdf. fs carries the local
                    // file size formatted by SysHelp.convertFileSize.
                    string[] paths =  dsp.Fileurl.Split('/');

                    msm.Add("mb", dsp.Fileurl);
                    msm.Add("ab", paths[paths.Length-1]);
                    msm.Add("ln", "hw");
                    msm.Add("fs", SysHelp.convertFileSize(fi.Length));
                    jsonObject.Add("ms", msm);
                    deviceInfo.Add("ct", jsonObject);
                }


                DataPacketEncoder request = new DataPacketEncoder(MessageType.PUBLISH, false, deviceInfo, null);
                request.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                request.setMessageID(messageID);

                DataPacketDecoder response = MessageDispatcher.transMessage(request);
                if (response == null || response.getMessageType() != MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (response.isEncrypt() == false)
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }

                JObject jobj = response.getJObject();
                // On an ak of "0", the row is rewritten with STAT "1". Otherwise the server's ad
                // text is shown in a message box from this worker thread.
                if (jobj["ak"] != null && jobj["ak"].ToString().Equals("0"))
                {
                    msgobj.STAT = "1";
                    try
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(msgobj);
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception err)
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                }
                else
                {
                    // A reply without ad throws here, and the send ends in the debug-log catch.
                    MessageBox.Show(jobj["ad"].ToString(), "提示");
                }
                Console.WriteLine(jobj);
            }
            catch (Exception e)
            {
                Log.Debug("数据发送失败");
            }
        }
        /// <summary>
        /// 发送文本
        /// </summary>
        /// <param name="context"></param>
        private void SendMsg(String context)
        {

            // Text-send path used by speech recognition. It matches SendMsg(), but takes the text
            // as a parameter, does not check the friend again, does not reject empty text, and
            // still clears the input box.
            FriendMsg msgobj = new FriendMsg();
            msgobj.CONTENT = context;
            msgobj.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            msgobj.MID = LYUUID.randomUUID();
            msgobj.MSGTYPE = 1;
            msgobj.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            msgobj.CRTTIME = msgobj.OCCTIME;
            msgobj.SESSIONID = this.fs.SESSIONID;
            msgobj.STAT = "2";
            msgobj.TRADECODE = 2;
            msgobj.OBJID = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            this.maxFriendmsg += 1;
            SessionStat stat = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.fs.SESSIONID);
            if (stat == null)
            {
                stat = new SessionStat();
            }
            stat.CONTENT = msgobj.CONTENT;
            stat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stat.FROMID = msgobj.FROMID;
            stat.MID = msgobj.MID;
            stat.MSGTYPE = msgobj.MSGTYPE;
            stat.SESSIONID = msgobj.SESSIONID;
            stat.STAT = msgobj.STAT;
            stat.STYPE = 1;
            stat.TRADECODE = msgobj.TRADECODE;
            stat.UNREADCN = 0;
            try
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(stat.SESSIONID);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.Insert(stat);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(msgobj);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception err)
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            this.AddFriendMsg(msgobj, tableLayoutPanel1.Controls.Count);
            this.chatBoxSend.Text = string.Empty;
            this.chatBoxSend.Focus();
            this.onSendMsg(friends.FRIENDID.ToString());
            this.isSend = true;
            Thread sendtd = new Thread(new ParameterizedThreadStart(send));
            sendtd.Start(msgobj);
        }

        public bool isDelFriend()
        {
            // Returns true while getFriendForID still finds the friend and false once it finds
            // none. Callers treat false as deleted and stop with a message.
            IMTalkDB.DBObject.Friends friend1 = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(this.friendid));
            if (friend1 == null)
            {
                return false;
            }
            return true;
        }

        private void SendMsg()
        {
            // Both Enter and the send button end here. The friend check runs first; then an empty
            // box returns silently without touching the store.
            if (!this.isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能再发送消息！");
                return;
            }
            FriendMsg msgobj = new FriendMsg();
            msgobj.CONTENT = chatBoxSend.Text;
            if (string.IsNullOrEmpty(msgobj.CONTENT))
            {
                return;
            }
            msgobj.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            msgobj.MID = LYUUID.randomUUID();
            msgobj.MSGTYPE = 1;
            msgobj.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            msgobj.CRTTIME = msgobj.OCCTIME;
            msgobj.SESSIONID = this.fs.SESSIONID;
            msgobj.STAT = "2";
            msgobj.TRADECODE = 2;
            msgobj.OBJID = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            this.maxFriendmsg += 1;
            SessionStat stat = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.fs.SESSIONID);
            if (stat == null)
            {
                stat = new SessionStat();
            }
            stat.CONTENT = msgobj.CONTENT;
            stat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stat.FROMID = msgobj.FROMID;
            stat.MID = msgobj.MID;
            stat.MSGTYPE = msgobj.MSGTYPE;
            stat.SESSIONID = msgobj.SESSIONID;
            stat.STAT = msgobj.STAT;
            stat.STYPE = 1;
            stat.TRADECODE = msgobj.TRADECODE;
            stat.UNREADCN = 0;
            try
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(stat.SESSIONID);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoSessionStat.Insert(stat);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(msgobj);
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception err)
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            this.AddFriendMsg(msgobj, tableLayoutPanel1.Controls.Count);
            this.chatBoxSend.Text = string.Empty;
            this.chatBoxSend.Focus();
            this.onSendMsg(friends.FRIENDID.ToString());
            this.isSend = true;
            Thread sendtd = new Thread(new ParameterizedThreadStart(send));

            sendtd.Start(msgobj);
        }

        private void send(object objfriendmsg)
        {
            // Worker-thread sender for text and picture rows; SendPic calls it under sendPicLock.
            // For a picture it queues the thumbnail upload and waits, then queues the full-size
            // upload and waits again. Finally it reads suoliePic and uploadurl, which hold server
            // values if the callbacks matched in time and local names otherwise.
            try
            {
                FriendMsg msgobj = (FriendMsg)objfriendmsg;
                String messageID = LYUUID.randomUUID();

                JObject deviceInfo = new JObject();
                deviceInfo.Add("oi", messageID);
                deviceInfo.Add("cd", 1);

                // Message envelope: si is the session and tu is the recipient FRIENDID. mt and ms
                // are added next, depending on the type.
                JObject jsonObject = new JObject();
                jsonObject.Add("si", msgobj.SESSIONID);
                jsonObject.Add("tu", fs.FRIENDID);

                if (msgobj.MSGTYPE == 2)
                {
                    #region 发送小图
                    Hashtable uploadhashtable = new Hashtable();
                    uploadhashtable.Add("filetype", "");
                    uploadhashtable.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, suoliePic));
                    uploadhashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    // The thumbnail's file name is also passed as mid. That is the value
                    // DownFileTask_OnUpLoadEvent compares against suoliePic.
                    uploadhashtable.Add("mid", suoliePic);

                    DownFileTask.uploadfile.Enqueue(uploadhashtable);
                    DownFileTask.uploadfileEvent.Set();

                    // The event is reset only after the upload has been queued and signalled. A
                    // timeout is not treated as an error, and the send continues with whatever
                    // suoliePic holds.
                    this.uploadresertevent.Reset();
                    //等待上传成功
                    this.uploadresertevent.WaitOne(30 * 1000);

                    #endregion
                    #region  发送大图

                    Hashtable uploadabtnhashtable = new Hashtable();
                    uploadabtnhashtable.Add("filetype", "");
                    // The full-size upload carries pictype "1" and no mid. Its callback is matched
                    // by file name in DownFileTask_OnUpLoadAbEvent instead.
                    uploadabtnhashtable.Add("pictype", "1");
                    uploadabtnhashtable.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, msgobj.CONTENT));
                    uploadabtnhashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);


                    DownFileTask.uploadfile.Enqueue(uploadabtnhashtable);
                    DownFileTask.uploadfileEvent.Set();

                    this.uploadabtevent.Reset();
                    //等待上传成功
                    this.uploadabtevent.WaitOne(3 * 1000);

                    #endregion
                    jsonObject.Add("mt", msgobj.MSGTYPE);
                    JObject ms = new JObject();
                    // ab and mb take the current values of uploadurl and suoliePic. ln is fixed to
                    // "hw" for pictures, while text uses the user's own language.
                    ms.Add("ab", uploadurl);
                    ms.Add("mb", suoliePic);
                    ms.Add("ln", "hw");
                    jsonObject.Add("ms", ms);
                    deviceInfo.Add("ct", jsonObject);
                    msgobj.JSONCONTENT = ms.ToString();
                }
                else
                {

                    // Any type other than 2 is sent as text with mt 1, so this branch expects a
                    // text row.
                    jsonObject.Add("mt", 1);
                    JObject ms = new JObject();
                    ms.Add("mb", msgobj.CONTENT);
                    ms.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    jsonObject.Add("ms", ms);
                    deviceInfo.Add("ct", jsonObject);
                    msgobj.JSONCONTENT = ms.ToString();
                }


                DataPacketEncoder request = new DataPacketEncoder(MessageType.PUBLISH, false, deviceInfo, null);
                request.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                request.setMessageID(messageID);

                DataPacketDecoder response = MessageDispatcher.transMessage(request);
                if (response == null || response.getMessageType() != MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (response.isEncrypt() == false)
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }

                JObject jobj = response.getJObject();
                if (jobj["ak"] != null && jobj["ak"].ToString().Equals("0"))
                {
                    // Success rewrites the stored row with STAT "1" and the JSON built above.
                    // Later history loads read the text back from that JSON through AddFriendMsg.
                    msgobj.STAT = "1";
                    try
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(msgobj);
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception err)
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                }
                else
                {
                    MessageBox.Show(jobj["ad"].ToString(), "提示");
                }
                Console.WriteLine(jobj);
            }
            catch (Exception e)
            {
                // Any failure, including the IOExceptions above and a missing ad field, only
                // writes a debug log.
                Log.Debug("数据发送失败");
            }
        }

        /// <summary>
        /// A thumbnail upload reports success with its local file name as msg. Only this
        /// window's own thumbnail stores the returned name and releases the waiting send.
        /// </summary>
        void DownFileTask_OnUpLoadEvent(String msg, String url)
        {
            if (!string.IsNullOrEmpty(msg) && msg.Equals(suoliePic))
            {

                this.suoliePic = url;
                this.uploadresertevent.Set();
            }
        }


        #endregion

        private void FriendsChat_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops a running recording and detaches the recognizer callbacks, so the shared
            // hciOperation instance no longer calls into this closed window.
            if (begin)
            {
                hciOperation.getHciOperation().endRecorder();
                begin = false;
                this.endSpeakCallbacks();
            }
        }
        private void toolStripSplitButton4_ButtonClick(object sender, EventArgs e)
        {
            string str = null;
            str = ESBasic.Helpers.FileHelper.GetFileToOpen("请选择要发送的文件");
            if (!string.IsNullOrEmpty(str))
            {
                DlgSendProessing p = new DlgSendProessing(str);
                p.ShowDialog();
            }
        }
        private void gbtnSend_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SendMsg();
            }
        }
        private void chatBoxSend_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends whatever modifiers are held, because only KeyCode is checked.
            // chatBoxSend_KeyPress separately swallows the '\r' so the multiline box gets no line
            // break. The send button's KeyDown is wired to this handler too.
            if (e.KeyCode == Keys.Return)
            {
                SendMsg();
                e.Handled = true;
            }
        }
        private void FriendsChat_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnRet(this.friendid);
        }
        public override void updatename(string username)
        {
            // Posts the new name to both the title label and the window text, so it can be called
            // from any thread.
            SafeInvoke si = new SafeInvoke(() => { this.userInfo.Text = username; this.Text = username; });
            this.BeginInvoke(si);
        }
         public override void updateUI(Object obj)
         {
             // Shows incoming messages passed in as a List<FriendMsg>. For text it reads the mb
             // field and, when LanguageContent returns a non-empty code, translates it into the
             // current user's language, keeps the translation for AddFriendMsg, and speaks it when
             // voice is on for that user. Translation or playback errors are swallowed, and the
             // row is still added.
             List<FriendMsg> lstmsg = (List<FriendMsg>)obj;
            for (int i = 0; i < lstmsg.Count; i++)
            {
                try
                {
                    if (lstmsg[i].MSGTYPE == 1)
                    {
                        string context = JObject.Parse(lstmsg[i].JSONCONTENT)["mb"].ToString();
                        LangeuageEnum language = LanguageChange.getLanguageFromText(context, LangeuageEnum.Chinese);
                         string uidlanguage = LanguageChange.LanguageContent(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                        if (!string.IsNullOrEmpty(uidlanguage))
                        {
                            string tran = LanguageChange.getLagTreation(context, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                            // An empty translation leaves TRANSLATIONCONTENT untouched, and the
                            // original text is spoken instead.
                            if (string.IsNullOrEmpty(tran))
                            {
                                tran = context;
                            }
                            else
                            {
                                lstmsg[i].TRANSLATIONCONTENT =  tran;
                            }
                            if (SysConfig.GetIsVoice(IMSocketContext.GetCurrentUser.UserID))
                            {
                                hciOperation.getHciOperation().play(tran, uidlanguage);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {

                }
                this.AddFriendMsg(lstmsg[i], tableLayoutPanel1.Controls.Count);
                // maxFriendmsg starts at the history count taken in Init and grows with each row
                // added. updateUI() uses it as the index of the first stored message not yet shown.
                this.maxFriendmsg += 1;
             
            }
         }

         public override void receiveDlg()
         {

         }

       public override void updateUI()
        {
            // Reads the whole session again and appends only rows from index maxFriendmsg onward.
            // For example, 25 stored rows with maxFriendmsg at 23 add rows 23 and 24. This relies
            // on the DAO returning rows in a stable order that matches the count kept in
            // maxFriendmsg.
            List<FriendMsg> lstmsg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(this.fs.SESSIONID.ToString());
            for (int i = this.maxFriendmsg; i < lstmsg.Count; i++)
            {
                this.AddFriendMsg(lstmsg[i], tableLayoutPanel1.Controls.Count);
            }
        }

        public void showsuopic(string objid)
        {
            try
            {
                // Shows a thumbnail sized to SysHandler.fileSize on the picture row with this
                // OBJID. A non-numeric id or a missing message ends in the empty catch, and an
                // unknown row stops at the null check.
                ReseaveChatPanel rcp = (ReseaveChatPanel)ucpanelhashtable[Convert.ToInt32(objid)];
                if (rcp != null)
                {
                    FriendMsg fm = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(objid.ToString());
                    rcp.showsuolietu(FileHandler.getContentImg(fm.CONTENT, SysHandler.fileSize.Width, SysHandler.fileSize.Height));
                }
            }
            catch (Exception err)
            {
            }
        }

        public void closeCall()
        {
            // Closes an open call dialog and shows a message, then enables the call button again
            // whether or not a dialog was open.
            try
            {
                if (dlgCall != null)
                {
                    dlgCall.Close();
                    System.Windows.Forms.MessageBox.Show("已经拒绝打招呼");
                }

                btnCall.Enabled = true;
            }
            catch (Exception err)
            {

            }
        }
        public void speakCall(int i)
        {
            // Closes the call dialog and starts speech capture if it is not already running. On
            // success the call button stays disabled; if beginspeak returns false, a message box
            // is shown.
            try
            {
                if (dlgCall != null)
                {
                    dlgCall.Close();
                }

                if (!begin)
                {
                    if (this.beginspeak())
                    {
                        btnCall.Enabled = false;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("已经被占用...");
                    }
                }
            }
            catch (Exception err)
            {

            }
        }
        /// <summary>
        /// 增加聊天记录
        /// </summary>
        /// <param name="friendsMsg"></param>
        /// <param name="postion"></param>

        private void AddFriendMsg(FriendMsg friendsMsg, int postion)
        {
            // Adds one message as a row at row postion and grows RowCount by one on each call.
            // Rows from the friend (FROMID equals friendid) use the friend's avatar and name and
            // are anchored left; the user's own rows use the current user's avatar and are
            // anchored right. Afterwards it scrolls toward the bottom, saves STAT "0" and any
            // translation, and queues pictures that are not yet downloaded.
            this.tableLayoutPanel1.RowCount += 1;
            if (friendsMsg.FROMID == Convert.ToInt32(friendid))
            {
                if (friendsMsg.MSGTYPE == 2)
                {

                    // Picture rows are 100 px narrower than the list, for example 878 px in a 978
                    // px list, and the image is scaled to SysHandler.fileSize.
                    ReseaveChatPanel chatPanel = new ReseaveChatPanel(tableLayoutPanel1.Width - 100, WindowsApplication1.UCControl.MsgType.client, FileHandler.GetImg(friends.AVATARD, IMSys.VarType.jpg), friends.FRIENDNACKNAME, FileHandler.getContentImg(friendsMsg.CONTENT, SysHandler.fileSize.Width, SysHandler.fileSize.Height), "");
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                    chatPanel.Anchor = AnchorStyles.Left;
                    chatPanel.Margin = new Padding(0, 0, 0, 0);
                    tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);
                    this.controlheight += chatPanel.PreferredSize.Height;
                    // Hashtable.Add throws on a repeated OBJID, so the same picture row must not
                    // be added twice in one window.
                    this.ucpanelhashtable.Add(friendsMsg.OBJID, chatPanel);
                }
                else if (friendsMsg.MSGTYPE == 1)
                {
                    if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                    {
                        // The stored JSON's mb field wins over CONTENT, so rows that send() wrote
                        // back show the text that was actually posted.
                        friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                    }
                    string context = friendsMsg.CONTENT;
                    System.Drawing.Text.PrivateFontCollection MyPFC = new System.Drawing.Text.PrivateFontCollection();
                    System.Drawing.Font newfont = new Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                    try
                    {
                        LangeuageEnum languageenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                        LangeuageEnum uidlanguageenum = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                        // With translation on, the order depends on the detected language. When it
                        // equals the user's language, the translation follows the original after
                        // SysHandler.splitchar; otherwise the translation comes first. For
                        // example, for a user set to Uyghur, a message detected as Uyghur shows
                        // original, splitchar, translation, while anything else shows translation,
                        // splitchar, original.
                        if (isTransate)
                        {
                            if (uidlanguageenum == languageenum)
                            {
                                // A translation already stored on the row is reused;
                                // getLagTreation is called only when it is empty.
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string tran = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = tran;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    // Chinese is also the fallback of language detection, so a
                                    // Chinese result is checked again against the translation's
                                    // text when choosing the font.
                                    if (languageenum == LangeuageEnum.Chinese)
                                    {
                                        languageenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    context += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string tran = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = tran;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    if (languageenum == LangeuageEnum.Chinese)
                                    {
                                        languageenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    context = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + context;
                                }
                            }
                        }
                        // If the language is still Chinese at this point, the font follows the
                        // user's own language instead.
                        if (languageenum == LangeuageEnum.Chinese)
                        {
                            languageenum = uidlanguageenum;
                        }
                        // Only these scripts get a private font; every other language keeps the
                        // default 16-pixel font. AddFontFile gets a bare file name here, which is
                        // resolved against the current directory. A missing file throws, which
                        // leaves the default font while context already holds any translation.
                        switch (languageenum)
                        {
                            case LangeuageEnum.Tibetan:
                                MyPFC.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                FontFamily ff = MyPFC.Families[0];
                                newfont = new Font(ff, 12);
                                break;
                            case LangeuageEnum.Mongolian:
                                MyPFC.AddFontFile("FZMWBTOT_Uni.ttf");
                                FontFamily ug = MyPFC.Families[0];
                                newfont = new Font(ug, 17);
                                break;
                            case LangeuageEnum.Uyghur:
                            case LangeuageEnum.Kazakh:
                                MyPFC.AddFontFile("ALKATIP Basma.ttf");
                                FontFamily kyuz = MyPFC.Families[0];
                                newfont = new Font(kyuz, 12);
                                break;

                        }
                    }

                    catch (Exception e)
                    {
                        Log.Error("语言翻译异常", e);
                    }
                    ReseaveChatPanel chatPanel = new ReseaveChatPanel(tableLayoutPanel1.Width - 100, WindowsApplication1.UCControl.MsgType.client, FileHandler.GetImg(friends.AVATARD, IMSys.VarType.jpg), friends.FRIENDNACKNAME, null, context, newfont);
                    chatPanel.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.Anchor = AnchorStyles.Left;
                    chatPanel.Margin = new Padding(-10, 0, 0, 0);
                    tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);
                    this.controlheight += chatPanel.Height;
                }
                else if (friendsMsg.MSGTYPE == 4)
                {
                    // File rows from the friend are keyed by MID, not OBJID: both Uid and the
                    // fileDown key use MID. filepath holds the local path that dlg_ondownfile
                    // saves into TRANSLATIONCONTENT after a download, and an ISDOWN of 1 marks a
                    // file that is already downloaded.
                    FileReseaveChatPanel f = new FileReseaveChatPanel(friendsMsg.CONTENT, FileHandler.GetImg(friends.AVATARD, IMSys.VarType.jpg), friends.FRIENDNACKNAME, (friendsMsg.ISDOWN == 1) ? true: false );
                    f.Uid = friendsMsg.MID;
                    f.filepath = friendsMsg.TRANSLATIONCONTENT;
                    f.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                    fileDown.Add(friendsMsg.MID.ToString(), f);
                    f.Anchor = AnchorStyles.Left;
                    tableLayoutPanel1.Controls.Add(f, 0, postion);
                }
                else if (friendsMsg.MSGTYPE == 5)
                {
                    // Type-5 rows follow the same MID-keyed pattern with VIReseaveChatPanel, which
                    // receives the whole message object.
                    VIReseaveChatPanel v = new VIReseaveChatPanel(friendsMsg, FileHandler.GetImg(friends.AVATARD, IMSys.VarType.jpg), friends.FRIENDNACKNAME, friendsMsg.ISDOWN == 1);
                    v.Uid = friendsMsg.MID;
                    v.filepath = friendsMsg.TRANSLATIONCONTENT;
                    v.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                    fileDown.Add(friendsMsg.MID.ToString(), v);
                    v.Anchor = AnchorStyles.Left;
                    tableLayoutPanel1.Controls.Add(v, 0, postion);
                }
            }
            else
            {
                if (friendsMsg.MSGTYPE == 2)
                {
                    // The user's own picture is loaded through the one-argument getContentImg,
                    // without the fileSize bounds that incoming pictures pass.
                    System.Drawing.Image bi = FileHandler.getContentImg(friendsMsg.CONTENT);
                    SendChatPanel chatPanel = new SendChatPanel(tableLayoutPanel1.Width - 100, WindowsApplication1.UCControl.MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, IMSys.VarType.jpg), "", bi, "");
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                    chatPanel.Anchor = AnchorStyles.Right;
                    tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);
                    this.controlheight += chatPanel.Height;
                    this.ucpanelhashtable.Add(friendsMsg.OBJID, chatPanel);
                }
                else if (friendsMsg.MSGTYPE == 1)
                {
                    if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                    {
                        friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                    }
                    string context = friendsMsg.CONTENT;
                    System.Drawing.Text.PrivateFontCollection MyPFC = new System.Drawing.Text.PrivateFontCollection();
                    System.Drawing.Font newfont = new Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                    try
                    {
                        LangeuageEnum languageenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                        LangeuageEnum uidlanguageenum = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                        if (isTransate)
                        {
                            if (uidlanguageenum == languageenum)
                            {
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string tran = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = tran;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    if (languageenum == LangeuageEnum.Chinese)
                                    {
                                        languageenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    context += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string tran = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = tran;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    if (languageenum == LangeuageEnum.Chinese)
                                    {
                                        languageenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    context = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + context;
                                }
                            }
                        }
                        if (languageenum == LangeuageEnum.Chinese)
                        {
                            languageenum = uidlanguageenum;
                        }
                        switch (languageenum)
                        {
                            case LangeuageEnum.Tibetan:
                                MyPFC.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                FontFamily ff = MyPFC.Families[0];
                                newfont = new Font(ff, 12);
                                break;
                            case LangeuageEnum.Mongolian:
                                MyPFC.AddFontFile("FZMWBTOT_Uni.ttf");
                                FontFamily ug = MyPFC.Families[0];
                                newfont = new Font(ug, 17);
                                break;
                            case LangeuageEnum.Uyghur:
                            case LangeuageEnum.Kazakh:
                                MyPFC.AddFontFile("ALKATIP Basma.ttf");
                                FontFamily kyuz = MyPFC.Families[0];
                                newfont = new Font(kyuz, 12);
                                break;

                        }
                    }

                    catch (Exception err)
                    {
                        Log.Error("语言翻译异常", err);
                    }
                    SendChatPanel chatPanel = new SendChatPanel(tableLayoutPanel1.Width - 100, WindowsApplication1.UCControl.MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, IMSys.VarType.jpg), "", null, context, newfont);
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                    chatPanel.Anchor = AnchorStyles.Right;
                    tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);
                    this.controlheight += chatPanel.Height;
                }
                else if (friendsMsg.MSGTYPE == 4)
                {
                    // The user's own file rows keep OBJID as their Uid and are not put in
                    // fileDown, so no download handler is attached to them.
                    fileSendChatPanel f = new fileSendChatPanel(friendsMsg.CONTENT, WindowsApplication1.UCControl.MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, IMSys.VarType.jpg), "");
                    f.Uid = friendsMsg.OBJID.ToString();
                    f.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                    f.Anchor = AnchorStyles.Right;
                    tableLayoutPanel1.Controls.Add(f, 0, postion);
                    this.controlheight += f.Height;
                }
            }
            // Rows of types 4 and 5 from the friend add nothing to controlheight, so this target
            // is the summed height of the other rows.
            tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
            // Rows not yet at STAT "0", or without a translation, are written back with STAT "0"
            // and any translation computed above. This includes freshly sent rows inserted with
            // "2"; the send thread later sets them to "1" on success.
            if (!friendsMsg.STAT.Equals("0") || string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
            {
                try
                {
                    friendsMsg.STAT = "0";
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendsMsg);
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception err)
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
            }

            // Pictures not yet downloaded are queued with their OBJID and the mb url from
            // JSONCONTENT, and DownFileTask_OnDownEvent later refreshes the row. A row whose
            // JSONCONTENT is empty or has no mb throws during parsing and is skipped by the empty
            // catch.
            if (friendsMsg.MSGTYPE == 2 && friendsMsg.ISDOWN == 0)
            {
                try
                {
                    Hashtable hashtable = new Hashtable();

                    hashtable.Add("msgid", friendsMsg.OBJID);
                    hashtable.Add("fu", JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString());
                    hashtable.Add("futype", 1);
                    hashtable.Add("usertype", 12);

                    DownFileTask.downfileQueue.Enqueue(hashtable);
                }
                catch (Exception err)
                {

                }
            }
        }
        void fileReseaveChatPanel_onDownFileSucess(string objectid, string filepath)
        {
            
            // Called by a file row. It reads the message again by id and opens DlgSendProessing
            // modally with the stored CONTENT and that id. When the dialog reports a finished
            // download, dlg_ondownfile updates the row and the store.
            FriendMsg fm = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(objectid);
            DlgSendProessing p = new DlgSendProessing(fm.CONTENT, objectid);
            p.ondownfile += new OnDownFile(dlg_ondownfile);
            p.ShowDialog();
        }

        private void dlg_ondownfile(string msgid, string filepath)
        {
            // Runs on the UI thread. It switches the file row to its downloaded state and saves
            // the local path into TRANSLATIONCONTENT with ISDOWN 1, which AddFriendMsg reads back
            // when the history is shown again. msgid must be the MID key used in fileDown.
            SafeInvoke si = new SafeInvoke(() =>
            {
                FileReseaveChatPanel frcp = (FileReseaveChatPanel)fileDown[msgid];
                frcp.showui(true, filepath);
                FriendMsg fm = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(msgid);
                fm.TRANSLATIONCONTENT = filepath;
                fm.ISDOWN = 1;
                try
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(fm);
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception err)
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
            });
            this.BeginInvoke(si);
        }
        private void downFileSuccess(string objid)
        {
            FriendMsg fm = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(objid);
            DlgSendProessing p = new DlgSendProessing(fm.CONTENT, objid);
            p.ondownfile += new OnDownFile(dlg_ondownfile);
            p.ShowDialog();
        }

        private void chatBoxSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            try
            {
                this.beginspeak();
            }
            catch (Exception err)
            {
            }
        }

        private bool beginspeak()
        {
            // Toggles speech capture. Starting attaches five callbacks to the shared hciOperation
            // instance, initializes the recorder, begins in freeTalk mode, disables the call
            // button and swaps the icons; a non-zero InitRecorder result returns false without
            // starting. Stopping ends the recorder, detaches the callbacks and restores the
            // buttons. Both directions return true, while a deleted friend or any exception
            // returns false.
            try
            {
                if (!this.isDelFriend())
                {
                    MessageBox.Show("好友已经被删除，不能再发送消息！");
                    return false;
                }
                int result;
                if (!begin)
                {
                    toolStripButton1.ToolTipText = "录音";
                    IMTalk.HCIHandler.hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError += new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish += new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess += new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange += new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording += new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);
                    result = hciOperation.getHciOperation().InitRecorder();
                    if (result != 0)
                    {
                        return false;
                    }
                    result = hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
                    btnCall.Enabled = false;
                    btnCall.Image = global::IMTalk.Properties.Resources.hujiaojueju;
                    begin = true;
                    this.toolStripButton1.Image = global::IMTalk.Properties.Resources.control_pause_blue;
                    this.toolStripButton1.Invalidate();
                    return true;
                }
                this.toolStripButton1.ToolTipText = "停止";
                hciOperation.getHciOperation().endRecorder();
                this.endSpeakCallbacks();
                btnCall.Image = global::IMTalk.Properties.Resources.hujiao;
                btnCall.Enabled = true;
                begin = false;
                toolStripButton1.Image = global::IMTalk.Properties.Resources.语音;
                return true;
            }
            catch (Exception err)
            {
                return false;
            }
        }

        private void endSpeakCallbacks()
        {
            // Removing with new delegate instances works because C# delegate equality compares
            // target and method, so each line detaches the matching handler that beginspeak
            // attached.
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError -= new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish -= new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess -= new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange -= new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording -= new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderRecording(int nVolume, int pUsrParam)
        {
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange(int recorderEvent, int pUsrParam)
        {
            // Only writes console lines for a few event codes and ignores the rest; it changes no
            // state.
            if (recorderEvent == 5)
            {
                Console.WriteLine("开始识别");
                return;
            }
            if (recorderEvent == 0)
            {
                Console.WriteLine("开始录音...");
                return;
            }
            if (recorderEvent == 6)
            {
                Console.WriteLine("识别完成...");
                return;
            }
            if (recorderEvent == 7 || recorderEvent == 8)
            {
                Console.WriteLine("录音错误，停止录音！<<<<<<<<<<<<<<<<<");
                return;
            }
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess(int eRecorderEvent, string pszResult, int pUsrParam)
        {
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish(int eRecorderEvent, string pszResult, int pUsrParam)
        {
            try
            {
                // Runs on the UI thread through BeginInvoke. The recognizer's result string is
                // turned into bytes by SysHelp._10StrToBytes, decoded as UTF-8 and parsed by
                // hciHander.GetJosn, and the item values are joined. Empty text restarts the
                // recorder in freeTalk mode so listening continues; otherwise the text is sent
                // through SendMsg(String).
                SafeInvoke e = new SafeInvoke(() =>
                {
                    string s1 = System.Text.Encoding.UTF8.GetString(IMTalk.Handler.SysHelp._10StrToBytes(pszResult));
                    hciResult result = hciHander.GetJosn(s1);
                    String content = "";
                    for (int i = 0; i < result.items.Count; i++)
                    {
                        content += result.items[i].value;
                    }
                    if (string.IsNullOrEmpty(content))
                    {
                        hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
                        return;
                    }
                    this.SendMsg(content);
                });
                this.BeginInvoke(e);
            }
            catch (Exception err)
            {
            }
        }

        private void FriendsChat_OnCallback_Fenvovio_RecorderEventError(int eRecorderEvent, int eErrorCode, int pUsrParam)
        {
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError += new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish += new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess += new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange += new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
            hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording += new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);
            int result = hciOperation.getHciOperation().InitRecorder();
            if (result != 0)
            {
                return;
            }
            result = hciOperation.getHciOperation().beginRecorder(hciHander.uyghur);
        }

        private void panelChat_ControlAdded(object sender, ControlEventArgs e)
        {
        }

        private void FriendsChat_Load(object sender, EventArgs e)
        {
            // Scrolls to the rows added during construction, then builds the emoticon form, whose
            // Load handler reads this window's position.
            tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
            emotionFrmEvent();
        }

        private void FriendsChat_Activated(object sender, EventArgs e)
        {

            chatBoxSend.Focus();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void chatBoxSend_TextChanged(object sender, EventArgs e)
        {
            // Switches the input box's font to match the script detected in the typed text,
            // loading fonts from the application folder. Mongolian gets 16 here, while message
            // rows use 17. On any error, such as a missing font file, the default 16-pixel font is
            // restored and the error logged. An empty box keeps its current font.
            if (!string.IsNullOrEmpty(this.chatBoxSend.Text))
            {
                string context = chatBoxSend.Text;
                System.Drawing.Text.PrivateFontCollection MyPFC = new System.Drawing.Text.PrivateFontCollection();
                System.Drawing.Font newfont = new Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                try
                {
                  LangeuageEnum  languageenum = LanguageChange.getLanguageFromText(context, LangeuageEnum.Chinese);
                  switch (languageenum)
                  {
                      case LangeuageEnum.Tibetan:
                          MyPFC.AddFontFile(System.IO.Path.Combine(Application.StartupPath, "Jomolhari-alpha3c-0605331.ttf"));
                          newfont = new Font(MyPFC.Families[0], 12);
                          break;
                      case LangeuageEnum.Mongolian:
                          MyPFC.AddFontFile(System.IO.Path.Combine(Application.StartupPath, "FZMWBTOT_Uni.ttf"));
                          newfont = new Font(MyPFC.Families[0], 16);
                          break;

                      case LangeuageEnum.Uyghur:
                      case LangeuageEnum.Kazakh:
                          MyPFC.AddFontFile(System.IO.Path.Combine(Application.StartupPath, "ALKATIP Basma.ttf"));
                          newfont = new Font(MyPFC.Families[0], 12);
                          break;

                  }
                    chatBoxSend.Font = newfont;
                }

                catch (Exception err)
                {
                    this.chatBoxSend.Font = new Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                    Log.Error("语言翻译异常", err);
                }
            }
        }
#region  窗体按钮

        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            // Shared by the close and minimize boxes, hence the cast of sender. The hovered box
            // turns red, and the leave handler makes it transparent again.
            PictureBox p = (PictureBox)sender;
            p.BackColor = Color.Red;
        }
        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox p = (PictureBox)sender;
            p.BackColor = Color.Transparent;
        }
#endregion

        private void toolStripSplitButton2_ButtonClick(object sender, EventArgs e)
        {

        }

        private void btnFriendmsg_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 历史消息 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFriendmsg_MouseUp(object sender, MouseEventArgs e)
        {
             // Opens the history dialog next to the cursor, starting from pageObjid, the oldest
             // message loaded at startup.
             Point p = new Point(MousePosition.X + 5, System.Windows.Forms.Control.MousePosition.Y );
             msgRecord record = new IMTalk.Dlg.msgRecord(ChatType.FriendsChat, this.pageObjid, this.friendid, p);
             record.ShowDialog();
        }

        private void panelChat_Paint(object sender, PaintEventArgs e)
        {
           
        }

        private void chatBoxSend_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
            }
        }

        private void tableLayoutPanel1_MouseEnter(object sender, EventArgs e)
        {
        }

        private void tableLayoutPanel1_MouseEnter_1(object sender, EventArgs e)
        {
            // Focusing the list when the mouse enters it lets the mouse wheel scroll the list
            // rather than the focused input box.
            tableLayoutPanel1.Focus();
        }

        private void tableLayoutPanel1_ControlAdded(object sender, ControlEventArgs e)
        {
        }

        private void toolStripSplitButton2_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 好友
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton2_Click_1(object sender, EventArgs e)
        {
            // Opens the friend's profile dialog with the user row loaded in Init, after checking
            // that the friend still exists.
            if (!this.isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能操作！");
                return;
            }
            IMFriendInfo info = new IMFriendInfo(user);
            info.ShowDialog();
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (!this.isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能再进行操作！");
                return;
            }
            if (user == null)
            {
                return;
            }
            IMTalk.Dlg.DlgModifyRemark dlg = new IMTalk.Dlg.DlgModifyRemark(user.UID.ToString());
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // After the remark dialog returns OK, the title label shows the saved remark, or
                // the nickname when no remark is stored.
                String nm = user.NICK;
                UserRemarks ur = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                if (ur != null)
                {
                    nm = ur.NICK;
                }
                this.userInfo.Text = nm;
            }
        }

        private void toolStripSplitButton4_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = true;
            dlg.Title = "请选择文件";
            dlg.Filter = "所有文件(*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string file = dlg.FileName;
                SendFile(dlg.FileName);
            }
        }

        /// <summary>
        /// 语音聊天
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCall_Click(object sender, EventArgs e)
        {
            // The dialog is modal. A Cancel result forgets it; any other result keeps it so
            // closeCall or speakCall can close it later.
            dlgCall = new IMTalk.Dlg.DlgCall(friends);
            if (dlgCall.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                dlgCall = null;
            }
        }

        private void callRescult(int rescult)
        {
            // Posts rescult as sr for this friend's session, with the friend's nickname and avatar
            // from DaoUser, or empty strings when no user row exists. Transport failures throw
            // IOException to the caller, unlike send and filesend, which catch them.
            String messageID = LYUUID.randomUUID();

            JObject deviceInfo = new JObject();
            deviceInfo.Add("oi", messageID);
            deviceInfo.Add("cd", 193);

            JObject jsonObject = new JObject();
            jsonObject.Add("sr", rescult);
            jsonObject.Add("si", friends.SESSIONID);
            jsonObject.Add("ui", friends.FRIENDID);
            MIVATIX.DBComm.DBObject.User tempUser = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friends.FRIENDID));
            if (tempUser != null)
            {
                jsonObject.Add("pn", tempUser.NICK);
                jsonObject.Add("au", tempUser.AVATAR);
            }
            else
            {
                jsonObject.Add("pn", "");
                jsonObject.Add("au", "");
            }
            deviceInfo.Add("ct", jsonObject);

            DataPacketEncoder request = new DataPacketEncoder(MessageType.PUBLISH, false, deviceInfo, null);
            request.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            request.setMessageID(messageID);

            DataPacketDecoder response = MessageDispatcher.transMessage(request);
            if (response == null || response.getMessageType() != MessageType.PUBACK)
            {
                throw new System.IO.IOException("服务器连接哪去了！");
            }
            if (response.isEncrypt() == false)
            {
                throw new System.IO.IOException("必须加密，不加密关闭！");
            }

            JObject jobj = response.getJObject();
            if (jobj["ak"] != null && jobj["ak"].ToString().Equals("0"))
            {

            }
        }
    }
}
