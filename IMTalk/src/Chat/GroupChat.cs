/*
 * Runs one group's chat window. It loads the group, its active members and the latest page of
 * stored messages, and draws each message as a right-aligned bubble for the user's own or a
 * left-aligned one for others. Each send method stores the message with STAT "2" and a replacement
 * session summary in one transaction, renders it through updateid, raises OnSendMsg, then passes
 * the same GmGid to Send or filesend on a new thread, which encrypts the packet and sets STAT "1"
 * on acknowledgement. Incoming rows reach updateid through the updateUI overloads. Uploads and
 * downloads report back through DownFileTask's static events, matched by file name or message id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using ESBasic;
using ESBasic.Helpers;
using IMComm;
using IMComm.client;
using IMComm.LanguageAction;
using IMComm.remotecall;
using IMLog;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.Handler;
using IMTalk.HCIHandler;
using IMTalk.IMControls;
using IMTalk.IMPanel;
using IMTalk.Properties;
using IMTalkDB.DBObject;
using JustLib;
using JustLib.Controls;
using Newtonsoft.Json.Linq;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using User = MIVATIX.DBComm.DBObject.User;
using WindowsApplication1.UCControl;
using MsgType = WindowsApplication1.UCControl.MsgType;
using Lanletec.EAP.DB.SQLite;
using MessageBox = System.Windows.Forms.MessageBox;

namespace IMTalk.Chat
{
    /// <summary>
    /// Signature of OnSendMsg. Subscribers receive the group id as a string, currentGroups.GID
    /// converted with + "", once after each own message is stored and drawn.
    /// </summary>
    public delegate void SendMsg(string groupid);
    /// <summary>
    /// Signature of OnRetReceive. Subscribers receive the group id string when the window's
    /// FormClosing or Disposed handler runs.
    /// </summary>
    public delegate void RetReceive(string groupid);
    /// <summary>
    /// 群聊窗口
    /// </summary>
    public partial class GroupChat : UCPanel
    {

        
        //群聊发送事件
        public event SendMsg OnSendMsg;
        /// <summary>
        /// Raises OnSendMsg only when something is subscribed, so a window with no subscribers
        /// still sends normally. savepic, both savemsg overloads and SendFile call it right after
        /// updateid has drawn the new bubble.
        /// </summary>
        private void onSendMsg(string groupid)
        {
            if (this.OnSendMsg != null)
            {
                OnSendMsg(groupid);
            }
        }

        //群聊自动回复事件
        public event RetReceive OnRetReceive;
        /// <summary>
        /// Raises OnRetReceive when subscribed. Both GroupChat_FormClosing and GroupChat_Disposed
        /// call it, so subscribers must cope with more than one call for one window when both
        /// events fire. pictureBox2_Click and the quit button dispose without closing and reach
        /// only the Disposed path.
        /// </summary>
        private void retReceive(string  groupid)
        {
            if (OnRetReceive != null)
            {
                OnRetReceive(groupid);
            }
        }
        /// <summary>
        /// Emotion picker, created in GroupChat_Load by emotionFrmEvent. It is null until Load has
        /// run, and after that toolStripSplitButton2 only moves it and flips its Visible flag.
        /// </summary>
        private EmotionForm emotionForm;
        /// <summary>
        /// Group row supplying GID, manager id MNGERID, NAME, NOTICE and AVATARD. It is loaded in
        /// the constructor, loaded again in init, and read by the send threads and by the quit and
        /// member dialogs.
        /// </summary>
        private Groups currentGroups;
        /// <summary>
        /// Every membership row for the group as init read it. Only rows with STAT "0" become list
        /// entries.
        /// </summary>
        private List<GroupMember> currentGroupsMemberLst;


        /// <summary>
        /// File extensions for the next picture; savepic always takes index 0. The list is cleared
        /// after each send, so a picked extension lasts only until the next savepic, savemsg or
        /// SendFile.
        /// </summary>
        private List<String> fileTypeList = new List<string>();

        /// <summary>
        /// Every member sub item this window creates, kept so toolStripSplitButton5 can find
        /// entries by user id. Entries are only appended, never cleared, so one user may appear
        /// several times; List.Find returns the earliest of them.
        /// </summary>
        List<ChatListSubItem> clsiLst = new List<ChatListSubItem>();

        /// <summary>
        /// Group id as passed to the constructor. Each database call parses it with
        /// Convert.ToInt32, and uidStr returns it unchanged.
        /// </summary>
        string groupsid;
        /// <summary>
        /// OBJID of the message updateid drew last. updateUI() asks the database only for rows
        /// after it.
        /// </summary>
        private int objid = 0;
        /// <summary>
        /// Number of messages init loaded, plus one for each message sent from this window.
        /// </summary>
        private int gmdMsgCount=0;
        /// <summary>
        /// Received file panels keyed by the message MID string. updateid fills it for types 4 and
        /// 5, and dlg_ondownfile finds the panel here. Hashtable.Add throws on a repeated MID.
        /// </summary>
        private Hashtable fileDown = new Hashtable();
        /// <summary>
        /// Running sum of the heights of drawn bubbles. It is the vertical scroll target for both
        /// tableLayoutPanel1 and panelChat. Received type 4 and 5 panels are not added to it.
        /// </summary>
        private int controlheight = 0;
        /// <summary>
        /// Set in the constructor to true when DaoTranslate.getUID finds no row for this group with
        /// "2". While true, updateid builds bilingual text: the original and its translation joined
        /// by SysHandler.splitchar.
        /// </summary>
        private bool istranslation = false;
        /// <summary>
        /// OBJID of the first row of the reversed first page; btnMoreMsg_MouseUp passes it to
        /// msgRecord. It stays 0 when the group has no messages.
        /// </summary>
        private int pageObjid = 0;
        /// <summary>
        /// Stored message count for the group, read with GetGmGidMaxRecordCount.
        /// </summary>
        private int pagerecord = 0;
        /// <summary>
        /// Number of pages of pagecout rows, the ceiling of pagerecord / pagecout. For example, 23
        /// rows at 10 per page gives 2.3, rounded up to 3; 0 rows gives 0.
        /// </summary>
        private int pageAllCount = 0;
        /// <summary>
        /// Page size: init loads this many rows, and pageAllCount divides by it.
        /// </summary>
        private int pagecout = 10;
        /// <summary>
        /// Last outgoing message built on the UI thread. Each send method replaces it and passes
        /// the object to its thread as the argument, so the thread keeps its own reference even
        /// after another send replaces this field.
        /// </summary>
        private GmGid gmgidmsg;
        /// <summary>
        /// Counts DoubleClickSubItem calls. groupMemberLstBox_DoubleClickSubItem acts only on every
        /// second call and then resets it to 0.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// True while recording is on. tsbtnRecorder_Click starts recording when this is false and
        /// calls endRecorder when it is true.
        /// </summary>
        public bool begin = false;
        /// <summary>
        /// Picture bubbles keyed by integer OBJID, so DownFileTask_OnDownEvent can put a downloaded
        /// thumbnail into the right panel. Hashtable.Add throws on a repeated OBJID, which ends
        /// that updateid call in its outer catch after the bubble was already added.
        /// </summary>
        private Hashtable ucpanelhashtable = new Hashtable();
        /// <summary>
        /// Open picture viewers keyed by message uid. A second click on the same bubble brings the
        /// existing ShowPic to the front instead of opening another.
        /// </summary>
        private Hashtable showpiclst = new Hashtable();
        /// <summary>
        /// Thumbnail upload handshake. Send and filesend Reset it and wait up to 30 s, and
        /// DownFileTask_OnUpLoadEvent sets it. Send also locks on this object, so pictures sent
        /// through Send upload one at a time.
        /// </summary>
        private ManualResetEvent uploadresertevent = new ManualResetEvent(false);
        /// <summary>
        /// Full-size upload handshake. Send and filesend reset it and wait up to 3 s;
        /// DownFileTask_OnUpLoadAbEvent sets it.
        /// </summary>
        private ManualResetEvent uploadabtevent = new ManualResetEvent(false);
        /// <summary>
        /// Full-size picture name. savepic and Send put the local "&lt;uuid&gt;.&lt;ext&gt;" file
        /// name here, and DownFileTask_OnUpLoadAbEvent replaces it with the returned url once a
        /// matching upload reports.
        /// </summary>
        private string uploadurl = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public GroupChat(String _groupid)
        {
            // The designer controls must exist first, because the lines below set tssbtnDelMember
            // and tableLayoutPanel1, and init fills groupMemberLstBox and the history table.
            InitializeComponent();
            groupsid = _groupid;
            // Disposal raises OnRetReceive. This also covers pictureBox2_Click and
            // toolStripButton3_Click, which call Dispose directly.
            Disposed += GroupChat_Disposed;
            // Convert.ToInt32 throws FormatException for a non-numeric id, so the id must be the
            // decimal group number. init reloads this same row.
            currentGroups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(_groupid));
            // Only the group manager sees the delete-member button; toolStripSplitButton5 repeats
            // the check when it is clicked.
            if (currentGroups.MNGERID==IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                
                tssbtnDelMember.Enabled = true;
                tssbtnDelMember.Visible = true;
            }
            else
            {
                tssbtnDelMember.Enabled = false;
                tssbtnDelMember.Visible = false;
            
            }
            // A missing translate row for this group turns translation on; a stored row turns it
            // off.
            this.istranslation = IMTalkDBDAO.BizDb.DaoTranslate.getUID(Convert.ToInt32(groupsid), "2") == null;
            tableLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.Padding = new Padding(0, 0, 0, 0);
            // istranslation must already be set, because updateid reads it while init renders the
            // history.
            init();
            // These are static events on DownFileTask, so every open chat window receives every
            // upload and download report. The handlers ignore reports that do not match this
            // window's file names or one of its bubbles.
            DownFileTask.OnGroupChatPic += DownFileTask_OnDownEvent;
            DownFileTask.OnUpLoadEvent += new UpLoadEvent(DownFileTask_OnUpLoadEvent);
            DownFileTask.OnUpLoadAbEvent += DownFileTask_OnUpLoadAbEvent;

            // Centres the window on the primary screen using integer division. For example, a
            // 1920×1080 screen and a 1061×524 window give (429, 278).
            this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
        }

        /// <summary>
        /// Handles completion of a full-size picture upload. msg is compared by file name only, so
        /// "dir/ab12.png" matches uploadurl "ab12.png"; uploadurl then takes the returned url, and
        /// uploadabtevent releases Send's 3 s wait early. Reports for other files leave both
        /// untouched.
        /// </summary>
        void DownFileTask_OnUpLoadAbEvent(string msg, string url)
        {
            if (!string.IsNullOrEmpty(msg) && Path.GetFileName(msg).Equals(uploadurl))
            {
                uploadurl = url;
                uploadabtevent.Set();

            }
        }

        /// <summary>
        /// Handles a finished download for a picture queued by updateid. hashtable["msgid"] is the
        /// MID it enqueued; the row is found by MID and its bubble by OBJID in ucpanelhashtable.
        /// Any failure, including a message with no bubble in this window, ends in the catch, which
        /// only writes to the console.
        /// </summary>
        void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)
        {

            string itemobj = hashtable["msgid"].ToString();
            try
            {

                GmGid gg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(itemobj);
                if(gg == null ) return;
                ReseaveChatPanel rcp = (ReseaveChatPanel)ucpanelhashtable[gg.OBJID];
                // showsuolietu is called only on a panel whose window handle exists. A panel
                // without a handle keeps its old image.
                if (rcp.IsHandleCreated)
                {
                    rcp.showsuolietu(FileHandler.getContentImg(gg.CONTENT));
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }
        /// <summary>
        /// Disposal handler; see retReceive.
        /// </summary>
        private void GroupChat_Disposed(object sender, EventArgs e)
        {
            retReceive(currentGroups.GID.ToString());
        }

        /// <summary>
        /// Builds the emotion picker once per window. The Load handler places it, Initialize fills
        /// it from GlobalResourceManager.EmotionList, and clicks and focus loss feed back into this
        /// class. Show runs last, after both Visible assignments.
        /// </summary>
        private void emotionFrmEvent()
        {
            emotionForm = new EmotionForm();
            emotionForm.Load += new EventHandler(emotionForm_Load);
            emotionForm.Initialize(GlobalResourceManager.EmotionList);
            emotionForm.EmotionClicked += new CbGeneric<int, Image>(emotionForm_Clicked);
            emotionForm.Visible = false;
            emotionForm.LostFocus += new EventHandler(emotionForm_LostFocus);
            emotionForm.Visible = false;
            emotionForm.Show();
        }

        private void emotionForm_Load(object sender, EventArgs e)
        {
            // Centres the picker horizontally 30 px right of the window's left edge, with its
            // bottom at the tool strip's top. skToolMenu.Top is relative to panelChat and is -1
            // from the designer. For example, Left 429, Top 278 and a 300×200 picker give (309,
            // 77). toolStripSplitButton2 moves it to the cursor before each toggle.
            emotionForm.Location = new Point(this.Left + 30 - emotionForm.Width / 2, this.Top + skToolMenu.Top - emotionForm.Height);
        }

        /// <summary>
        /// Indices from the picker start at 0 while GetEmotion is called with index + 1, so the
        /// first emotion asks for 1. The image goes out through savepic as an ordinary picture
        /// message.
        /// </summary>
        private void emotionForm_Clicked(int index, Image img)
        {
            emotionForm.Visible = false;
            savepic(FileHandler.GetEmotion(index + 1));
        }

        private void emotionForm_LostFocus(object sender, EventArgs e)
        {
            // Hides the picker when it loses focus; the next emotion-button click shows it again.
            emotionForm.Visible = false;
        }

        /// <summary>
        /// Loads everything the window shows, in this order: group header, member list, history
        /// table, avatar and icon, then a write for the group. Only the constructor calls it.
        /// </summary>
        private void init()   //初始化
        {
            // The designer adds a single group item, and every member routine in this class works
            // on Items[0], so it is emptied first.
            groupMemberLstBox.Items[0].SubItems.Clear();
            // The designer already attaches this same handler, so each double click calls it
            // twice; groupMemberLstBox_DoubleClickSubItem counts the calls and acts on the second.
            groupMemberLstBox.DoubleClickSubItem += new ChatListBox.ChatListEventHandler(groupMemberLstBox_DoubleClickSubItem);
            currentGroups =IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(groupsid));
            // The notice text goes to slblSign, which the designer leaves hidden.
            slblSign.Text = "公告:" + currentGroups.NOTICE;


            groupInfo.Text = currentGroups.NAME;
            currentGroupsMemberLst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid));
            List<GroupMember> groupLst = new List<GroupMember>();
            for (int i = 0; i < currentGroupsMemberLst.Count; i++)
            {
                GroupMember gm = currentGroupsMemberLst[i];
                // Only rows with STAT "0" become list entries; other rows are skipped silently.
                if (gm.STAT.Equals("0"))
                {
                    string imgFilePath = "";
                    // A member's own AVATARD wins. Without one, the current user's avatar is
                    // copied onto the row and queued for saving, while for others a friend's
                    // avatar is copied onto the in-memory row only. In both fallback cases the
                    // displayed path is built from the User table's AVATARD, not from the copied
                    // value.
                    if (!String.IsNullOrEmpty(gm.AVATARD))
                    {
                        imgFilePath = FileHandler.GetImgPath(gm.AVATARD, VarType.UserHead);
                    }
                    else
                    {
                        if (gm.USERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                        {   if(!string.IsNullOrEmpty( IMSocketContext.GetCurrentUser.CurrentUser.AVATARD)){
                            gm.AVATARD = IMSocketContext.GetCurrentUser.CurrentUser.AVATARD;
                            groupLst.Add(gm);
                        }

                        }
                        else
                        {
                            Friends fd = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(gm.USERID);
                            if(fd!=null && !string.IsNullOrEmpty(fd.AVATARD)){
                                gm.AVATARD =fd.AVATARD;
                            }
                        }
                        User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
                        imgFilePath = FileHandler.GetImgPath(u.AVATARD, VarType.UserHead);
                    }
                    // Display name priority is remark, then group nickname, then NICK. For
                    // example, NICK "a", GROUPMEMBERNICK "b" and a remark "c" show "c".
                    string nicname = gm.NICK;
                    if (!string.IsNullOrEmpty(gm.GROUPMEMBERNICK))
                    {
                        nicname = gm.GROUPMEMBERNICK;
                    }
                    UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                    if (remarks != null)
                    {
                        nicname = remarks.NICK;
                    }

                    // The ContextUser becomes the sub item's Tag, which delUserItem and the
                    // double-click handler read back. The Online status set next is not passed on,
                    // because AddUserItem creates the entry as Away.
                    ContextUser friend = new ContextUser(gm.USERID + "", "", nicname, gm.GROUPID+"", "", imgFilePath, "");
                    friend.UserStatus = UserStatus.Online; //位置状态
                    AddUserItem(friend);//添加完好友信息之后执行添加logo事件，调用AddUserItem事件
                }
            }
            // Only the current user's row can be in groupLst, carrying the avatar copied above. It
            // is written back in one transaction, rolled back on any exception, and
            // ReleaseTransaction runs either way; every write in this class follows this begin,
            // commit or rollback, release pattern.
            if (groupLst.Count > 0)
            {
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoGroupsMember.UpdateList(groupLst);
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
            pagerecord = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMaxRecordCount(groupsid);
            // Example: 23 stored rows give 23 * 1.0 / 10 = 2.3, rounded up to 3 pages. Multiplying
            // by 1.0 avoids integer division, which would give 2.
            pageAllCount = (int)Math.Ceiling((pagerecord * 1.0) / pagecout);
            // Reads up to pagecout rows from offset 0 and reverses them before drawing. After
            // reversal, index 0 is the row whose OBJID becomes pageObjid, and the loop index is
            // passed as the table row.
            List<GmGid> groupMsgList = IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0, groupsid, pagecout, 0);
            groupMsgList.Reverse();
            for (int i = 0; i < groupMsgList.Count; i++)
            {
                updateid(groupMsgList[i], i);
                // Assigned on every pass with the same value. With no rows the loop never runs,
                // and pageObjid stays 0.
                pageObjid = groupMsgList[0].OBJID;
            }
            gmdMsgCount = groupMsgList.Count;
            // The group avatar fills the header picture and, through a Bitmap copy, the window
            // icon.
            spicBox.Image = FileHandler.GetImg(currentGroups.AVATARD, VarType.GroupHead);
            Icon = FileHandler.getICon(new Bitmap(FileHandler.GetImg(currentGroups.AVATARD, VarType.GroupHead)));
            Text = currentGroups.NAME;
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // Runs after the history is drawn, as its own transaction, writing 0 for this
                // group id through updateGroupid.
                IMTalkDBDAO.BizDb.DaoGmGid.updateGroupid(Convert.ToInt32(groupsid), 0);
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

 

        /// <summary>
        /// Renders one message as a row of tableLayoutPanel1, then saves its state. The user's own
        /// messages become right-anchored bubbles for types 2, 1 and 4; others' become
        /// left-anchored panels for types 2, 1, 4 and 5. Any other type adds no control. init
        /// passes its loop index as the row; every other caller passes Controls.Count.
        /// </summary>
        private void updateid(GmGid friendsMsg, int postion)
        {
            try
            {
                // RowCount grows by one per call, before the control is added, including for types
                // that add no control.
                this.tableLayoutPanel1.RowCount += 1;
                if (friendsMsg.FROMID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    // The user's own bubble shows a remark stored for the user's own id in place
                    // of NICK.
                    string name = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                    UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                    if (remarks != null)
                    {
                        name = remarks.NICK;
                    }
                    if (friendsMsg.MSGTYPE == 2)
                    {
                        // For own pictures, CONTENT holds the local picture name that
                        // getContentImg loads. The bubble width is the table width less 100, so
                        // 928 gives 828.
                        Image image = FileHandler.getContentImg(friendsMsg.CONTENT);
                        SendChatPanel chatPanel = new SendChatPanel(this.tableLayoutPanel1.Width-100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                            name, image, "");

                        chatPanel.Uid = friendsMsg.OBJID + "";
                        chatPanel.OnShowPic +=chatPanel_OnShowPic;
                        chatPanel.Anchor = AnchorStyles.Right;
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);
                        this.controlheight += chatPanel.Height;
                    }
                    else if (friendsMsg.MSGTYPE == 1)
                    {
                        // When JSONCONTENT exists, its "mb" text replaces CONTENT for display. A
                        // message sent just now has no JSONCONTENT yet, so its CONTENT is shown.
                        if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                        {
                            friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                        }
                        string content = friendsMsg.CONTENT;
                        PrivateFontCollection pfc = new PrivateFontCollection();
                        // Default font, kept when the detected script is none of the four below or
                        // when anything in the try block throws.
                        Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                        try
                        {

                            //读语言类型
                            LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                            // temLenum is the script detected in the text, with Chinese as the
                            // fallback; le comes from the user's language setting. A translation
                            // fetched below is stored on the message object only and reaches the
                            // database through the status write after rendering.
                            LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                            if (istranslation)
                            {//如果开启了翻译
                                // When the text is already in the user's language, the original
                                // comes first and the translation second; otherwise the
                                // translation leads. With original "A" and translation "B", equal
                                // languages give "A"+splitchar+"B" and different ones give
                                // "B"+splitchar+"A". An empty translation leaves the original
                                // alone.
                                if (le == temLenum)
                                {

                                    if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {//如果数据库保存的翻译为空
                                        string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = te;
                                    }
                                    if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        // For the user's own messages the font script is
                                        // re-detected from the translation only when the original
                                        // gave Chinese (the undetected default).
                                        if (temLenum == LangeuageEnum.Chinese)
                                        {//如果原文的语言类型为无则是翻译的语言类型
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                        }
                                        content = content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = te;
                                    }
                                    if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        if (temLenum == LangeuageEnum.Chinese)
                                        {//如果原文的语言类型为无则是翻译的语言类型
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                        }
                                        content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                    }

                                }
                            }
                            // A result still at Chinese, the detector's fallback, takes the user's
                            // language instead, so the font follows the reader. For example,
                            // detection Chinese with le Mongolian loads the Mongolian file at 17
                            // pt.
                            if (temLenum == LangeuageEnum.Chinese)
                            {
                                temLenum = le;
                            }
                            switch (temLenum)
                            {
                                case LangeuageEnum.Tibetan:
                                    // The font file names here are relative, so they resolve
                                    // against the process working directory;
                                    // chatBoxSend_TextChanged combines them with
                                    // Application.StartupPath. Families[0] is the family just
                                    // loaded into the fresh collection.
                                    pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                    FontFamily ffd = pfc.Families[0];
                                    ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LangeuageEnum.Mongolian:
                                    pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                    FontFamily fam = pfc.Families[0];
                                    ft = new Font(fam, 17, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LangeuageEnum.Uyghur:
                                case LangeuageEnum.Kazakh:
                                    pfc.AddFontFile("ALKATIP Basma.ttf");
                                    FontFamily famd = pfc.Families[0];
                                    ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in detection, translation or font loading is logged. The
                            // bubble still appears with whatever content and font were set before
                            // the failure.
                            Log.Error("语言翻译异常", ex);
                        }

                        // Text bubbles pass null for the image and pass the chosen font.
                        var sendTextPanel = new SendChatPanel(this.tableLayoutPanel1.Width - 100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                            name, null, content, ft);

                        sendTextPanel.Uid = friendsMsg.OBJID + "";
                        sendTextPanel.OnShowPic +=chatPanel_OnShowPic;
                        sendTextPanel.Anchor = AnchorStyles.Right;
                        this.tableLayoutPanel1.Controls.Add(sendTextPanel, 0, postion);
                        this.controlheight += sendTextPanel.Height;
                    }
                    else if (friendsMsg.MSGTYPE == 4)
                    {
                        // For own file messages, CONTENT is the local file path that SendFile
                        // stored.
                        fileSendChatPanel  fscp =new fileSendChatPanel(friendsMsg.CONTENT,MsgType.sendortext,FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD,VarType.GroupHead),name);
                        fscp.Uid = friendsMsg.OBJID + "";
                        fscp.OnShowPic += chatPanel_OnShowPic;
                        fscp.Anchor=AnchorStyles.Right;
                        this.tableLayoutPanel1.Controls.Add(fscp, 0, postion);
                        this.controlheight += fscp.Height;
                    }
                }
                else
                {
                    // The sender is looked up in this group's membership rows. A sender with no
                    // row returns here, before objid, the status write and any download request,
                    // so the stored STAT stays as it was.
                    GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), friendsMsg.FROMID, 0);
                    if (gm == null) return;
                    // A remark replaces the nickname on the in-memory member object only.
                    UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                    if (remarks != null)
                    {
                        gm.NICK = remarks.NICK;
                    }
                    User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
                    if (friendsMsg.MSGTYPE == 2)
                    {

                        // Received pictures are registered in ucpanelhashtable under OBJID, so the
                        // thumbnail download can update this bubble later.
                        var recpanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                            FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, FileHandler.getContentImg(friendsMsg.CONTENT), "");
                        recpanel.Uid = friendsMsg.OBJID + "";
                        recpanel.OnShowPic +=chatPanel_OnShowPic;
                        recpanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                        recpanel.Anchor = AnchorStyles.Left;
                        controlheight += recpanel.Height;
                        this.tableLayoutPanel1.Controls.Add(recpanel, 0, postion);
                        ucpanelhashtable.Add(friendsMsg.OBJID, recpanel);
                    }
                    else if (friendsMsg.MSGTYPE == 1)
                    {
                        if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT) & (null!=JObject.Parse(friendsMsg.JSONCONTENT)["mb"])){
                            friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                        }
                        string content = friendsMsg.CONTENT;
                        PrivateFontCollection pfc = new PrivateFontCollection();
                        Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                        try
                        {
                            //读语言类型
                            LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                            LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                            if (istranslation)
                            {//如果开启了翻译
                                // Unlike the user's own messages, received text always re-detects
                                // the script from a non-empty translation, whichever way round the
                                // two texts are joined.
                                if (le == temLenum)
                                {
                                    if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {//如果数据库保存的翻译为空
                                        string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = te;
                                    }
                                    if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                        content =  content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = te;
                                    }
                                    if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                        content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                    }
                                   
                                }
                            }
                            if (temLenum == LangeuageEnum.Chinese)
                            {
                                temLenum = le;
                            }
                            switch (temLenum)
                            {
                                case LangeuageEnum.Tibetan:
                                    pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                    FontFamily ffd = pfc.Families[0];
                                    ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LangeuageEnum.Mongolian:
                                    pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                    FontFamily fam = pfc.Families[0];
                                    ft = new Font(fam, 17, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LangeuageEnum.Uyghur:
                                case LangeuageEnum.Kazakh:
                                    pfc.AddFontFile("ALKATIP Basma.ttf");
                                    FontFamily famd = pfc.Families[0];
                                    ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("语言翻译异常", ex);
                        }

                        var receiveTextPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                            FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, null, content, ft);

                        receiveTextPanel.Uid = friendsMsg.OBJID + "";
                        receiveTextPanel.OnShowPic +=chatPanel_OnShowPic;
                        receiveTextPanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                                // Received text bubbles get 10 px extra height, and that extra
                                // goes into controlheight.
                                receiveTextPanel.Height += 10;
                        receiveTextPanel.Anchor = AnchorStyles.Left;
                        this.tableLayoutPanel1.Controls.Add(receiveTextPanel, 0, postion);
                        this.controlheight += receiveTextPanel.Height;
                    }
                    else if (friendsMsg.MSGTYPE == 4)
                    {

                        // For received files, ISDOWN 1 means the file is stored as downloaded, and
                        // TRANSLATIONCONTENT then holds the saved path; dlg_ondownfile writes
                        // both. Uid here is the MID, not the OBJID, and
                        // fileReseaveChatPanel_onDownFileSucess looks the row up by it.
                        FileReseaveChatPanel frcp = new FileReseaveChatPanel(friendsMsg.CONTENT, FileHandler.GetImg(u.AVATARD, VarType.GroupHead),
                            gm.NICK, friendsMsg.ISDOWN == 1);
                        frcp.Uid = friendsMsg.MID + "";
                        frcp.filepath = friendsMsg.TRANSLATIONCONTENT;
                        frcp.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                        this.fileDown.Add(friendsMsg.MID + "", frcp);
                        frcp.Anchor=AnchorStyles.Left;
                        this.tableLayoutPanel1.Controls.Add(frcp,0,postion);
                    }
                    else if (friendsMsg.MSGTYPE == 5)
                    {

                        // Type 5 rows use the same MID key, path field and download handler as
                        // type 4, but the panel receives the whole GmGid.
                        VIReseaveChatPanel vrcp = new VIReseaveChatPanel(friendsMsg, FileHandler.GetImg(u.AVATARD, VarType.GroupHead),
                            gm.NICK,friendsMsg.ISDOWN==1?true:false);

                        vrcp.Uid = friendsMsg.MID + "";
                        vrcp.filepath = friendsMsg.TRANSLATIONCONTENT;
                        vrcp.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                        this.fileDown.Add(friendsMsg.MID + "", vrcp);
                        vrcp.Anchor = AnchorStyles.Left;
                        this.tableLayoutPanel1.Controls.Add(vrcp, 0, postion);
                    }
                }
                // objid advances only after a bubble was drawn, so updateUI() next asks for rows
                // after this one.
                this.objid = friendsMsg.OBJID;
                // Scrolls to the accumulated height of the bubbles drawn so far.
                this.tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
                // The row is written back when its STAT is not yet "0" or it has no cached
                // translation. Any STAT of 0 or above becomes "0", for example a fresh own "2". A
                // negative STAT is kept but still written, which also saves a translation fetched
                // above. A non-numeric STAT throws in Convert.ToInt32 and skips the write.
                if (!friendsMsg.STAT.Equals("0")||string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                {
                    try
                    {
                        if (Convert.ToInt32(friendsMsg.STAT) >= 0)
                        {
                            friendsMsg.STAT = "0";
                        }
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(friendsMsg);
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
                try
                {
                    // Pictures not yet downloaded are queued with the thumbnail name from
                    // JSONCONTENT "mb" and this message's MID under "msgid", the key
                    // DownFileTask_OnDownEvent reads back. A picture just sent from this window
                    // has no JSONCONTENT yet, because savepic fills it after calling updateid; if
                    // it reaches Parse, Parse throws and the empty catch skips the request.
                    if (friendsMsg.MSGTYPE == 2 && friendsMsg.ISDOWN == 0)
                    {
                        Hashtable ht = new Hashtable();

                        ht.Add("fu", JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString());
                        ht.Add("futype", 1);
                        ht.Add("usertype", (int)userType.group);
                        ht.Add("msgid", friendsMsg.MID);

                        DownFileTask.downfileQueue.Enqueue(ht);

                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged. Controls already added stay on screen.
                Log.Error("加载数据异常", ex);
            }
        }
        /// <summary>
        /// Runs when a received file panel is clicked. objectid is the panel's Uid, the MID. The
        /// row's CONTENT and the MID go to DlgSendProessing, which runs modally and reports the
        /// saved path through ondownfile.
        /// </summary>
        void fileReseaveChatPanel_onDownFileSucess(string objectid,string filepath)
        {
            GmGid fm=IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(objectid);
            DlgSendProessing dlg = new DlgSendProessing(fm.CONTENT,objectid);
            dlg.ondownfile += new Dlg.OnDownFile(dlg_ondownfile);
            dlg.ShowDialog();
        }

        void dlg_ondownfile(string msgid, string filepath)
        {
            // BeginInvoke queues this onto the window's thread and returns at once. The block
            // updates the panel, then stores the path in TRANSLATIONCONTENT with ISDOWN 1, which
            // updateid reads to draw the file as downloaded when the history is loaded again.
            SafeInvoke sdk = delegate
        {
            FileReseaveChatPanel reseaveChatPanel=(FileReseaveChatPanel)fileDown[msgid];
            reseaveChatPanel.showui(true,filepath);
            GmGid fm=IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(msgid);
            fm.TRANSLATIONCONTENT=filepath;
            fm.ISDOWN=1;
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(fm);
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
        };
            this.BeginInvoke(sdk);
        }


        /// <summary>
        /// Places one message in panelChat with absolute coordinates instead of in the table. When
        /// Controls.Count is at most 1, which is only the designer's tool strip, the bubble goes at
        /// Y 0; otherwise it is stacked under the last added control. All types other than 2 are
        /// drawn as text here.
        /// </summary>
        private void updateid(GmGid friendsMsg)
        {
            try
            {

                if (panelChat.Controls.Count <= 1)
                {//只有一个默认的提示标签


                    if (friendsMsg.FROMID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                    {
                        string name = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                        UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                        if (remarks != null)
                        {
                            name = remarks.NICK;
                        }
                        if (friendsMsg.MSGTYPE == 2)
                        {
                            var image = FileHandler.getContentImg(friendsMsg.CONTENT);
                            SendChatPanel chatPanel = new SendChatPanel(this.tableLayoutPanel1.Width-100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                                name, image, "");
                            // Right-aligned: X is the panel width less the bubble width less 22,
                            // so 927 and 400 give 505. The first text bubble uses 32 instead of
                            // 22.
                            chatPanel.Location = new Point(panelChat.Width - chatPanel.Width - 22, 0);
                          
                            chatPanel.Uid = friendsMsg.OBJID + "";
                            chatPanel.OnShowPic += chatPanel_OnShowPic;
                            chatPanel.Anchor = AnchorStyles.Right;
                            panelChat.Controls.Add(chatPanel);
                            this.controlheight += chatPanel.Height;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                            {
                                friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                            }
                            string content = friendsMsg.CONTENT;
                            PrivateFontCollection pfc = new PrivateFontCollection();
                            Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                            try
                            {
                                //读语言类型
                                LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                                LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                if (istranslation)
                                {//如果开启了翻译
                                    if (le == temLenum)
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {//如果数据库保存的翻译为空
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                        }
                                    }

                                }
                                if (temLenum == LangeuageEnum.Chinese)
                                {
                                    temLenum = le;
                                }
                                switch (temLenum)
                                {
                                    case LangeuageEnum.Tibetan:
                                        pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                        FontFamily ffd = pfc.Families[0];
                                        ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Mongolian:
                                        pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                        FontFamily fam = pfc.Families[0];
                                        ft = new Font(fam, 17, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Uyghur:
                                    case LangeuageEnum.Kazakh:
                                        pfc.AddFontFile("ALKATIP Basma.ttf");
                                        FontFamily famd = pfc.Families[0];
                                        ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("语言翻译异常", ex);
                            }

                            var sendTextPanel = new SendChatPanel(this.tableLayoutPanel1.Width-100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                                name, null, content, ft);
                            sendTextPanel.Location = new Point(panelChat.Width - sendTextPanel.Width-32, 0);
                            sendTextPanel.Uid = friendsMsg.OBJID + "";
                            sendTextPanel.OnShowPic += chatPanel_OnShowPic;
                            sendTextPanel.Height += 10;
                            sendTextPanel.Anchor = AnchorStyles.Right;
                            panelChat.Controls.Add(sendTextPanel);
                            this.controlheight += sendTextPanel.Height;
                        }
                    }
                    else
                    {
                        GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), friendsMsg.FROMID, 0);
                        if (gm == null) return;
                        UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                        if (remarks != null)
                        {
                            gm.NICK = remarks.NICK;
                        }
                        User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
                        if (friendsMsg.MSGTYPE == 2)
                        {

                            var recvPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                                FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, FileHandler.getContentImg(friendsMsg.CONTENT), "");
                            // Received bubbles start 10 px from the left edge.
                            recvPanel.Location = new Point(10, 0);

                            recvPanel.Uid = friendsMsg.OBJID + "";
                            recvPanel.OnShowPic += chatPanel_OnShowPic;
                            recvPanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                            recvPanel.Anchor = AnchorStyles.Left;
                            panelChat.Controls.Add(recvPanel);
                            controlheight += recvPanel.Height;
                            ucpanelhashtable.Add(friendsMsg.OBJID, recvPanel);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT) & (null != JObject.Parse(friendsMsg.JSONCONTENT)["mb"]))
                            {
                                friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                            }
                            string content = friendsMsg.CONTENT;
                            PrivateFontCollection pfc = new PrivateFontCollection();
                            Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                            try
                            {
                                //读语言类型
                                LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                                LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                if (istranslation)
                                {//如果开启了翻译
                                    if (le == temLenum)
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {//如果数据库保存的翻译为空
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum =LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                        }

                                    }
                                }
                                if (temLenum == LangeuageEnum.Chinese)
                                {
                                    temLenum = le;
                                }
                                switch (temLenum)
                                {
                                    case LangeuageEnum.Tibetan:
                                        pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                        FontFamily ffd = pfc.Families[0];
                                        ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Mongolian:
                                        pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                        FontFamily fam = pfc.Families[0];
                                        ft = new Font(fam, 17, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Uyghur:
                                    case LangeuageEnum.Kazakh:
                                        pfc.AddFontFile("ALKATIP Basma.ttf");
                                        FontFamily famd = pfc.Families[0];
                                        ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("语言翻译异常", ex);
                            }

                            var reseivePanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                                FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, null, content, ft);
                            reseivePanel.Location = new Point(10, 0);

                            reseivePanel.Uid = friendsMsg.OBJID + "";
                            reseivePanel.OnShowPic += chatPanel_OnShowPic;
                            reseivePanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                            reseivePanel.Height += 10;
                            reseivePanel.Anchor = AnchorStyles.Left;
                            panelChat.Controls.Add(reseivePanel);
                            this.controlheight += reseivePanel.Height;
                        }
                    }


                    this.objid = friendsMsg.OBJID;
                }
                else
                {
                    if (friendsMsg.FROMID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                    {
                        string name = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                        UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                        if (remarks != null)
                        {
                            name = remarks.NICK;
                        }
                        if (friendsMsg.MSGTYPE == 2)
                        {
                            var image = FileHandler.getContentImg(friendsMsg.CONTENT);
                            SendChatPanel chatPanel = new SendChatPanel(this.tableLayoutPanel1.Width-100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                                name, image, "");
                            chatPanel.Uid = friendsMsg.OBJID + "";
                            // Stacked under the last control at its Y plus its height; a previous
                            // bubble at Y 60 that is 80 high puts this one at 140. Controls.Add
                            // appends, so the last index is the most recently added bubble.
                            chatPanel.Location = new Point(panelChat.Width - chatPanel.Width - 22, panelChat.Controls[panelChat.Controls.Count - 1].Location.Y + panelChat.Controls[panelChat.Controls.Count - 1].Height);
                            chatPanel.OnShowPic += chatPanel_OnShowPic;
                            chatPanel.Anchor = AnchorStyles.Right;
                            panelChat.Controls.Add(chatPanel);
                            // In this branch the user's own picture is also registered by OBJID;
                            // the other paths for sent pictures do not register it.
                            ucpanelhashtable.Add(friendsMsg.OBJID, chatPanel);
                            this.controlheight += chatPanel.Height;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT) && null != JObject.Parse(friendsMsg.JSONCONTENT)["mb"])
                            {
                                friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                            }
                            string content = friendsMsg.CONTENT;
                            PrivateFontCollection pfc = new PrivateFontCollection();
                            Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                            try
                            {
                                //读语言类型
                                LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                                LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                if (istranslation)
                                {//如果开启了翻译
                                    if (le == temLenum)
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {//如果数据库保存的翻译为空
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                        }
     
                                    }
                                }
                                if (temLenum == LangeuageEnum.Chinese)
                                {
                                    temLenum = le;
                                }
                                switch (temLenum)
                                {
                                    case LangeuageEnum.Tibetan:
                                        pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                        FontFamily ffd = pfc.Families[0];
                                        ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Mongolian:
                                        pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                        FontFamily fam = pfc.Families[0];
                                        // This path loads the Mongolian font at 16 pt, where the
                                        // other renderers use 17.
                                        ft = new Font(fam, 16, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Uyghur:
                                    case LangeuageEnum.Kazakh:
                                        pfc.AddFontFile("ALKATIP Basma.ttf");
                                        FontFamily famd = pfc.Families[0];
                                        ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("语言翻译异常", ex);
                            }

                            var sendTextPanel = new SendChatPanel(this.tableLayoutPanel1.Width-100, MsgType.sendortext, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.UserHead),
                                name, null, content, ft);
                            sendTextPanel.Location = new Point(panelChat.Width - sendTextPanel.Width - 22, panelChat.Controls[panelChat.Controls.Count - 1].Location.Y + panelChat.Controls[panelChat.Controls.Count - 1].Height);
                            sendTextPanel.Uid = friendsMsg.OBJID + "";
                            sendTextPanel.OnShowPic += chatPanel_OnShowPic;
                            sendTextPanel.Height += 10;
                            sendTextPanel.Anchor = AnchorStyles.Right;
                            panelChat.Controls.Add(sendTextPanel);
                            this.controlheight += sendTextPanel.Height;
                        }
                    }
                    else
                    {
                        GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), friendsMsg.FROMID, 0);
                        if (gm == null) return;
                        UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(friendsMsg.FROMID);
                        if (remarks != null)
                        {
                            gm.NICK = remarks.NICK;
                        }
                        User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
                        if (friendsMsg.MSGTYPE == 2)
                        {

                            var recvPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                                FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, FileHandler.getContentImg(friendsMsg.CONTENT), "");
                            recvPanel.Location = new Point(10, panelChat.Controls[panelChat.Controls.Count - 1].Location.Y + panelChat.Controls[panelChat.Controls.Count - 1].Height);

                            recvPanel.Uid = friendsMsg.OBJID + "";
                            recvPanel.OnShowPic += chatPanel_OnShowPic;
                            recvPanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                            recvPanel.Anchor = AnchorStyles.Left;
                            ucpanelhashtable.Add(friendsMsg.OBJID, recvPanel);
                            panelChat.Controls.Add(recvPanel);
                            controlheight += recvPanel.Height;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                            {
                                friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                            }
                            string content = friendsMsg.CONTENT;
                            PrivateFontCollection pfc = new PrivateFontCollection();
                            Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                            try
                            {
                                //读语言类型
                                LangeuageEnum temLenum = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
                                LangeuageEnum le = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                if (istranslation)
                                {//如果开启了翻译
                                    if (le == temLenum)
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {//如果数据库保存的翻译为空
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = content + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string te = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = te;
                                        }
                                        if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            temLenum = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                            content = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + content;
                                        }

                                    }
                                }
                                if (temLenum == LangeuageEnum.Chinese)
                                {
                                    temLenum = le;
                                }
                                switch (temLenum)
                                {
                                    case LangeuageEnum.Tibetan:
                                        pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                        FontFamily ffd = pfc.Families[0];
                                        ft = new Font(ffd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Mongolian:
                                        pfc.AddFontFile("FZMWBTOT_Uni.ttf");
                                        FontFamily fam = pfc.Families[0];
                                        ft = new Font(fam, 17, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LangeuageEnum.Uyghur:
                                    case LangeuageEnum.Kazakh:
                                        pfc.AddFontFile("ALKATIP Basma.ttf");
                                        FontFamily famd = pfc.Families[0];
                                        ft = new Font(famd, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("语言翻译异常", ex);
                            }

                            var recvTextPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width-100, MsgType.resavetext,
                                FileHandler.GetImg(u.AVATARD, VarType.UserHead), gm.NICK, null, content, ft);
                            recvTextPanel.Location = new Point(10, panelChat.Controls[panelChat.Controls.Count - 1].Location.Y + panelChat.Controls[panelChat.Controls.Count - 1].Height);

                            recvTextPanel.Uid = friendsMsg.OBJID + "";
                            recvTextPanel.OnShowPic += chatPanel_OnShowPic;
                            recvTextPanel.OnUCShowInfo += chatPanel_OnUCShowInfo;
                            recvTextPanel.Height += 10;
                            recvTextPanel.Anchor = AnchorStyles.Left;
                            panelChat.Controls.Add(recvTextPanel);
                            controlheight += recvTextPanel.Height;
                        }
                    }
                    this.objid = friendsMsg.OBJID;
                }
                try
                {
                    // Unlike the table overload, this always sets STAT "0" and writes it, whatever
                    // the stored value was.
                    friendsMsg.STAT = "0";
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(friendsMsg);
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
                try
                {
                    // Same picture download request as in the table overload.
                    if (friendsMsg.MSGTYPE == 2 && friendsMsg.ISDOWN == 0)
                    {
                        Hashtable ht = new Hashtable();

                        ht.Add("fu", JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString());
                        ht.Add("futype", 1);
                        ht.Add("usertype", (int)userType.group);
                        ht.Add("msgid", friendsMsg.MID);

                        DownFileTask.downfileQueue.Enqueue(ht);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                Log.Error("加载数据异常", ex);
            }
        }
        /// <summary>
        /// Opens the sender's profile when a received bubble reports it. uid is the bubble's Uid,
        /// an OBJID string, so the row is read with getMsgObj. After the modal dialog closes, a
        /// friend's list entry is rebuilt with the current remark: it is removed and inserted at
        /// the same index, or appended when no entry was found. For non-friends the list is left
        /// unchanged.
        /// </summary>
        void chatPanel_OnUCShowInfo(string uid)
        {
            GmGid gg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);
            uid = gg.FROMID + "";
            DlgUserInfo showInfo = new DlgUserInfo(uid);
            showInfo.ShowDialog();
            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            UserRemarks remar = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(uid));
            string name = user.NICK;
            if (remar != null)
                name = remar.NICK;
            GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), Convert.ToInt32(user.UID));
            User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
            string imgFilePath = FileHandler.GetImgPath(u.AVATARD, VarType.UserHead);
            ContextUser friend = new ContextUser(user.UID + "", "", name, gm.GROUPID + "", "", imgFilePath, "");
            friend.UserStatus = UserStatus.Online; //位置状态
            Friends f = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(gm.USERID);
            if (f != null)
            {
                int id = delUserItem(friend);
                if (id == -1)
                {
                    AddUserItem(friend);//添加完好友信息之后执行添加logo事件，调用AddUserItem事件
                }
                else
                {
                    insertUserItem(id, friend);
                }
            }
        }

        /// <summary>
        /// Opens a viewer for picture messages only; an empty uid, a missing row or any other type
        /// does nothing. There is one ShowPic per uid: an open one is restored from minimised and
        /// brought forward through SetForegroundWindow.
        /// </summary>
        void chatPanel_OnShowPic(string uid)
        {
            if (!string.IsNullOrEmpty(uid))
            {

                GmGid gg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);
                if (gg != null)
                {
                    if (gg.MSGTYPE == 2)
                    {
                        if (!showpiclst.Contains(uid.ToString()))
                        {
                            ShowPic sp=new ShowPic(DownFileType.yuan_picture, uid);
                            // OnClosePic removes the entry again, so the next click opens a fresh
                            // viewer.
                            sp.OnClosePic += sp_OnClosePic;
                            sp.Show();
                            showpiclst.Add(uid,sp);
                        }
                        else
                        {
                            ShowPic sp = (ShowPic)showpiclst[uid];
                            if(sp.WindowState==FormWindowState.Minimized){
                                sp.WindowState=FormWindowState.Normal;   
                            }
                            SysDelegate.SetForegroundWindow(sp.Handle);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Ignores uids that are not in the table.
        /// </summary>
        void sp_OnClosePic(string uid)
        {
            if(showpiclst.Contains(uid)){
                showpiclst.Remove(uid);
            }
        }

        private void wxchartbox_Click(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// Appends a member to Items[0] through AddAccordingToStatus, with status Away, ID
        /// friend.UserID and the ContextUser as Tag, and records it in clsiLst. The second
        /// constructor argument is "" here, while insertUserItem passes the account or phone.
        /// </summary>
        private void AddUserItem(ContextUser friend)
        {
            Image img = null;


            img = FileHandler.GetImg(friend.Imgpath, VarType.UserHead);
            User us = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
            String accountOrPhone = us.ACC;
            if (string.IsNullOrEmpty(us.ACC))
            {
                accountOrPhone = us.PHONE;
            }
            ChatListSubItem chatListSubItem = new ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, ChatListSubItem.UserStatus.Away, img);
            chatListSubItem.Tag = friend;

            clsiLst.Add(chatListSubItem);
            groupMemberLstBox.Items[0].SubItems.AddAccordingToStatus(chatListSubItem);
        }

        /// <summary>
        /// Builds the same entry as AddUserItem but inserts it at postion instead of appending it.
        /// The second argument is the user's ACC, or PHONE when ACC is empty.
        /// </summary>
        private void insertUserItem(int postion,ContextUser friend)
        {
            Image img = null;


            img = FileHandler.GetImg(friend.Imgpath, VarType.UserHead);
            string accountOrPhone = "";
            User us = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
            accountOrPhone = us.ACC;
            if (string.IsNullOrEmpty(us.ACC))
            {
                accountOrPhone = us.PHONE;
            }
            ChatListSubItem clsi = new ChatListSubItem(friend.UserID, accountOrPhone, friend.Name, friend.Signature, ChatListSubItem.UserStatus.Away, img);
            clsi.Tag = friend;

            clsiLst.Add(clsi);
            groupMemberLstBox.Items[0].SubItems.Insert(postion, clsi);
        }

        /// <summary>
        /// Removes the first Items[0] entry whose Tag UserID equals friend.UserID and returns its
        /// index, or -1 when none matches or anything throws. With entries A, B, C and friend B it
        /// returns 1, and insertUserItem(1, …) puts the refreshed B back between A and C. The sub
        /// item built at the top only goes into clsiLst.
        /// </summary>
        private int delUserItem(ContextUser friend)
        {
            try
            {
                Image img = null;


                img = FileHandler.GetImg(friend.Imgpath, VarType.UserHead);
                string accountOrPhone = "";
                User us = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
                accountOrPhone = us.ACC;
                if (string.IsNullOrEmpty(us.ACC))
                {
                    accountOrPhone = us.PHONE;
                }
                ChatListSubItem clsi = new ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, ChatListSubItem.UserStatus.Away, img);
                clsi.Tag = friend;

                clsiLst.Add(clsi);
                int f = -1;
                for (int i = 0; i < groupMemberLstBox.Items[0].SubItems.Count; i++)
                {
                    ChatListSubItem c = groupMemberLstBox.Items[0].SubItems[i];
                    // Every sub item's Tag must be a ContextUser; any other Tag makes the cast
                    // throw, and the method returns -1.
                    ContextUser user = (ContextUser)c.Tag;
                    if (user.UserID.Equals(friend.UserID))
                    {
                        groupMemberLstBox.Items[0].SubItems.RemoveAt(i);
                        f = i;
                        break;
                    }
                }
                return f;
            }
            catch (Exception ex)
            {
                Log.Error("好友删除失败", ex);
                return -1;
            }
        }



        //鼠标离开，处理窗体移动事件
        private void ulstBox_MouseMove(object sender, MouseEventArgs e)
        {

            // Forwards the child's mouse move to the window's own OnMouseMove, so the header,
            // avatar, notice label and bottom bar behave like the window surface. The coordinates
            // in e stay relative to the child control.
            base.OnMouseMove(e);
        }
        //鼠标按下，应用窗体移动事件

        private void ulstBox_MouseDown(object sender, MouseEventArgs e)
        {

            // Same forwarding for mouse presses.
            base.OnMouseDown(e);
        }

        //鼠标放开，屏蔽窗体移动事件
        private void ulstBox_MouseUp(object sender, MouseEventArgs e)
        {

            // Same forwarding for mouse releases.
            base.OnMouseUp(e);
        }

        private void gbtnClose_ChangeUICues(object sender, UICuesEventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void gbtnSend_Click(object sender, EventArgs e)
        {
            // Sends the text box contents; with an empty box, savemsg() returns without storing
            // anything.
            savemsg();
        }
   


        /// <summary>
        /// Stores and sends a picture. The image is saved under a new UUID with the extension at
        /// fileTypeList[0], and a thumbnail made with 800, 600 and 50 goes next to it under a
        /// second UUID; both names are kept for the upload. Then comes the shared sequence: fill
        /// the GmGid, replace the session summary and insert the message in one transaction,
        /// render, notify, clear the box and start Send.
        /// </summary>
        private void savepic(Image img)
        {
            // "png" is appended first, so index 0 is the extension a picker added before this
            // call, or "png" for emotions. Choosing "a.jpg" gives ["jpg", "png"], and the file is
            // saved as "<uuid>.jpg".
            fileTypeList.Add("png");
            gmgidmsg = new GmGid();
            if (img != null)
            {
                if (fileTypeList.Count <= 0)
                {
                    fileTypeList.Add("png");
                }
                // CONTENT keeps only "<uuid>.<ext>"; the file itself lives under
                // FileHandler.HeaderImagePath, which is where Send looks for it.
                string UUID = LYUUID.randomUUID();
                FileHandler.saveHeaderImg(img, UUID, fileTypeList[0]);

                gmgidmsg.CONTENT = UUID + "." + fileTypeList[0];
                string suoliuuid = LYUUID.randomUUID();
                SysHandler.GetPicThumbnail(Path.Combine(FileHandler.HeaderImagePath, UUID + "." + fileTypeList[0]), Path.Combine(FileHandler.HeaderImagePath, suoliuuid + "." + fileTypeList[0]), 800, 600, 50);
                uploadurl = UUID + "." + fileTypeList[0];
                suoliePic = suoliuuid + "." + fileTypeList[0];
                
            }
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = 2;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = Convert.ToInt32(groupsid);
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 2;
            // OBJID is one past the largest stored value, read before the transaction; a maximum
            // of 57 gives 58. updateid uses it as the bubble Uid and as the ucpanelhashtable key.
            gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
            gmdMsgCount++;
            // The group's session summary row is replaced: deleted and inserted again in the same
            // transaction as the message, so a failure leaves both unchanged. UNREADCN is 0 and
            // STYPE is 2.
            SessionStat sesstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sesstat == null)
            {
                sesstat = new SessionStat();
            }
            sesstat.CONTENT = gmgidmsg.CONTENT;
            sesstat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sesstat.FROMID = gmgidmsg.FROMID;
            sesstat.MID = gmgidmsg.MID;
            sesstat.MSGTYPE = gmgidmsg.MSGTYPE;
            sesstat.SESSIONID = Convert.ToInt32(groupsid);
            sesstat.STAT = gmgidmsg.STAT;
            sesstat.STYPE = 2;
            sesstat.TRADECODE = gmgidmsg.TRADECODE;
            sesstat.UNREADCN = 0;

            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sesstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sesstat);
                IMTalkDBDAO.BizDb.DaoGmGid.Insert(gmgidmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("数据插入错误", ex);
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            // Cleared so the next picture starts without this extension.
            fileTypeList.Clear();
            // Rendered after the insert; updateid turns STAT "2" into "0" and writes that back.
            updateid(gmgidmsg, this.tableLayoutPanel1.Controls.Count);
            onSendMsg(currentGroups.GID + "");
            // panelChat always holds the designer's tool strip, so this test passes.
            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            // Network and upload waits, up to 33 s for a picture, run off the UI thread. The
            // message object is the thread argument and carries its thumbnail name, so a later
            // send that overwrites gmgidmsg or suoliePic does not change what this thread sends.
            gmgidmsg.JSONCONTENT = new JObject(new JProperty("mb", suoliePic)).ToString();
            Thread sendThread = new Thread(new ParameterizedThreadStart(Send));
            sendThread.Start(gmgidmsg);
        }
        /// <summary>
        /// Sends recognised speech as text. It follows the same sequence as savemsg() but uses the
        /// given string with no empty check, and its thread runs Send, whose text packet carries
        /// only "mb".
        /// </summary>
        private void savemsg(string context)
        {
            gmgidmsg = new GmGid();


            //发送信息
            gmgidmsg.CONTENT = context;
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = 1;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = Convert.ToInt32(groupsid);
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 2;
            gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
            gmdMsgCount++;
            SessionStat sesstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sesstat == null)
            {
                sesstat = new SessionStat();
            }
            sesstat.CONTENT = gmgidmsg.CONTENT;
            sesstat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sesstat.FROMID = gmgidmsg.FROMID;
            sesstat.MID = gmgidmsg.MID;
            sesstat.MSGTYPE = gmgidmsg.MSGTYPE;
            sesstat.SESSIONID = Convert.ToInt32(groupsid);
            sesstat.STAT = gmgidmsg.STAT;
            sesstat.STYPE = 2;
            sesstat.TRADECODE = gmgidmsg.TRADECODE;
            sesstat.UNREADCN = 0;

            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sesstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sesstat);
                IMTalkDBDAO.BizDb.DaoGmGid.Insert(gmgidmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("数据插入错误", ex);
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            updateid(gmgidmsg, this.tableLayoutPanel1.Controls.Count);
            onSendMsg(currentGroups.GID + "");
            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            Thread sendThread = new Thread(new ParameterizedThreadStart(Send));
            sendThread.Start(gmgidmsg);
        }
        /// <summary>
        /// Sends the text box as a text message, and an empty box returns before anything is
        /// stored. The thread runs filesend, whose text branch adds the user's language as "ln"
        /// next to "mb".
        /// </summary>
        private void savemsg()
        {
            gmgidmsg = new GmGid();


            //发送信息
            gmgidmsg.CONTENT = chatBoxSend.Text;
            // Only null or empty text is refused; whitespace is sent as written.
            if (string.IsNullOrEmpty(gmgidmsg.CONTENT))//如果发送的信息为空就不发送
            {
                return;
            }
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = 1;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = Convert.ToInt32(groupsid);
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 2;
            gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
            gmdMsgCount++;
            SessionStat sesstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sesstat == null)
            {
                sesstat = new SessionStat();
            }
            sesstat.CONTENT = gmgidmsg.CONTENT;
            sesstat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sesstat.FROMID = gmgidmsg.FROMID;
            sesstat.MID = gmgidmsg.MID;
            sesstat.MSGTYPE = gmgidmsg.MSGTYPE;
            sesstat.SESSIONID = Convert.ToInt32(groupsid);
            sesstat.STAT = gmgidmsg.STAT;
            sesstat.STYPE = 2;
            sesstat.TRADECODE = gmgidmsg.TRADECODE;
            sesstat.UNREADCN = 0;

            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sesstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sesstat);
                IMTalkDBDAO.BizDb.DaoGmGid.Insert(gmgidmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("数据插入错误", ex);
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            updateid(gmgidmsg, this.tableLayoutPanel1.Controls.Count);
            onSendMsg(currentGroups.GID + "");
            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            // Typed text goes through filesend here; speech goes through Send.
            Thread sendThread = new Thread(new ParameterizedThreadStart(filesend));
            sendThread.Start(gmgidmsg);
        }
        /// <summary>
        /// Worker-thread sender for one stored message. It builds {"oi": tid, "cd": 51, "ct":
        /// {"si", "tu", "mt", "ms"}}, with "ms" depending on the type, encrypts it with the
        /// session's AES key and IV, and waits for the reply in transMessage. Only an encrypted
        /// PUBACK counts; anything else throws an IOException, which is logged at debug level and
        /// leaves the row at its stored STAT.
        /// </summary>
        private void Send(object obj)
        {
            try
            {
                GmGid gg = (GmGid)obj;
                // tid serves as both "oi" and the packet's message id.
                String tid = LYUUID.randomUUID();
                JObject sendDataJson = new JObject();
                sendDataJson.Add("oi", tid);
                sendDataJson.Add("cd", 51);//客户端发送

                JObject contentObj = new JObject();
                contentObj.Add("si", gg.SESSIONID);//sessionid
                contentObj.Add("tu", currentGroups.GID);//groupid
                if (gg.MSGTYPE == 2)//图片
                {
                    // One picture uploads at a time. The upload events report through the shared
                    // suoliePic and uploadurl, so they are first set to this message's own local
                    // names: the thumbnail savepic stored in JSONCONTENT, and CONTENT.
                    lock (uploadresertevent)
                    {
                        suoliePic = JObject.Parse(gg.JSONCONTENT)["mb"].ToString();
                        uploadurl = gg.CONTENT;
                        Hashtable uploadfileht = new Hashtable();
                        uploadfileht.Add("filetype", "");

                        // The thumbnail goes first. DownFileTask_OnUpLoadEvent replaces suoliePic
                        // with the returned name before signalling.
                        uploadfileht.Add("filepath", Path.Combine(FileHandler.HeaderImagePath, suoliePic));
                        uploadfileht.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                        uploadfileht.Add("mid", suoliePic);
                        DownFileTask.uploadfile.Enqueue(uploadfileht);
                        DownFileTask.uploadfileEvent.Set();
                        uploadresertevent.Reset();
                        // If 30 s pass without a report, the thread goes on and suoliePic is sent
                        // as the local thumbnail name.
                        uploadresertevent.WaitOne(30000);

                        Hashtable uploadabht = new Hashtable();
                        uploadabht.Add("filetype", "");
                        uploadabht.Add("pictype", "1");
                        uploadabht.Add("filepath", Path.Combine(FileHandler.HeaderImagePath, gg.CONTENT));
                        uploadabht.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                        DownFileTask.uploadfile.Enqueue(uploadabht);
                        DownFileTask.uploadfileEvent.Set();
                        uploadabtevent.Reset();
                        // The full-size image gets only 3 s. On timeout "ab" carries the local
                        // "<uuid>.<ext>" name, the message's CONTENT.
                        uploadabtevent.WaitOne(3000);

                        contentObj.Add("mt", 2);
                        JObject msgObj = new JObject();
                        msgObj.Add("ab", uploadurl);
                        msgObj.Add("mb",suoliePic);
                        msgObj.Add("ln", "hw");
                        contentObj.Add("ms", msgObj);
                        sendDataJson.Add("ct", contentObj);

                        // JSONCONTENT is set on the same object updateid already rendered. It reaches
                        // the database only through the status write below, so only when the reply
                        // carries "ak" "0".
                        gg.JSONCONTENT = msgObj.ToString();
                    }
                }
                else if (gg.MSGTYPE == 4)
                {
                    // For files, DlgSendProessing is shown modally with the file path and its
                    // Fileurl is read afterwards. "ab" is the last '/'-separated segment, so
                    // "x/y/report.pdf" gives "report.pdf", and "fs" is the size from
                    // SysHelp.convertFileSize; filesend sends the raw byte length instead.
                    DlgSendProessing dlgsend = new DlgSendProessing(gg.CONTENT);
                    dlgsend.ShowDialog();
                    FileInfo fileInfo = new FileInfo(gg.CONTENT);
                    contentObj.Add("mt", 4);
                    JObject msgObj = new JObject();
                    msgObj.Add("mb", dlgsend.Fileurl);
                    // A Fileurl with no '/' gives a one-element array, so "ab" is then the whole
                    // url.
                    string[] spilts=dlgsend.Fileurl.Split('/');
                    msgObj.Add("ab",spilts[spilts.Length-1]);
                    msgObj.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    msgObj.Add("fs", SysHelp.convertFileSize(fileInfo.Length));
                    contentObj.Add("ms", msgObj);
                    sendDataJson.Add("ct", contentObj);

                    gg.JSONCONTENT = msgObj.ToString();
                    

                }
                else if (gg.MSGTYPE == 1)
                {
                    // Text sends "mb" only, with no language field in this method.
                    contentObj.Add("mt", 1);
                    JObject msgObj = new JObject();
                    msgObj.Add("mb", gg.CONTENT);
                    contentObj.Add("ms", msgObj);
                    sendDataJson.Add("ct", contentObj);
                    // JSONCONTENT becomes {"mb": CONTENT}, which updateid reads back as the
                    // display text.
                    gg.JSONCONTENT = msgObj.ToString();
                }

                DataPacketEncoder dpEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, sendDataJson, null);
                // The session IV is passed for both of the last two parameters.
                dpEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());//加密

                dpEncoder.setMessageID(tid);//不加密方式下设置一个唯一的messageId

                // A null reply is treated like a lost connection.
                DataPacketDecoder msgACKDatap = MessageDispatcher.transMessage(dpEncoder);
                if (msgACKDatap == null || msgACKDatap.getMessageType() != MessageType.PUBACK)
                {

                    throw new IOException("服务器连接哪去了！");
                }
                if (!msgACKDatap.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject pjobj = msgACKDatap.getJObject();
                // "ak" must be present and equal "0". Any other reply still reaches the console
                // line below but leaves the row unacknowledged.
                if (pjobj["ak"] != null && pjobj["ak"].ToString().Equals("0"))
                {

                    // "1" marks the message as acknowledged. A sent row goes through three states:
                    // the send method stores "2", updateid turns it into "0" when it is rendered,
                    // and this sets "1" once "ak" arrives as "0".
                    gg.STAT = "1";
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();

                        IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gg);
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
                // The whole reply is written to the console whether or not it acknowledged the
                // message.
                Console.WriteLine(pjobj);
            }
            catch (Exception)
            {
                Log.Debug("数据发送失败");
            }
        }
        /// <summary>
        /// Thumbnail name. savepic sets it to the local "&lt;uuid&gt;.&lt;ext&gt;"; the upload
        /// report replaces it with the returned name, which then goes out as "mb".
        /// </summary>
        String suoliePic = "";
        private void DownFileTask_OnUpLoadEvent(string msg,string url)
        {
            // Only this window's own thumbnail, reported under its local file name, counts as the
            // thumbnail result. url replaces the local name in suoliePic and releases the 30 s
            // wait in Send or filesend.
            if (!string.IsNullOrEmpty(msg) && msg.Equals(suoliePic))
            {
                suoliePic = url;
                uploadresertevent.Set();
            }
        }

        /// <summary>
        /// Picture button. The picker offers .jpg, .bmp, .png and .gif and returns null on cancel.
        /// The extension without its dot goes into fileTypeList, so savepic saves the copy in the
        /// same format; exceptions from loading or sending are logged.
        /// </summary>
        private void toolStripSplitButton3_ButtonClick(object sender, EventArgs e)
        {
            try
            {

                string filename = FileHelper.GetFileToOpen2("请选择图片", null, new string[] { ".jpg", ".bmp", ".png", ".gif" });
                if (filename == null) return;
                // Image.FromFile keeps the source file open as long as the Image lives.
                Image img = Image.FromFile(filename);
                fileTypeList.Add(Path.GetExtension(filename).Replace(".", ""));
                savepic(img);
            }
            catch (Exception ex)
            {
                Log.Error("选择图片异常", ex);
            }
        }
        //发送文件
        private void toolStripSplitButton4_ButtonClick(object sender, EventArgs e)
        {
            // Opens DlgSendProessing modally for a chosen path; no message row is written or sent.
            string filepath=null;
            filepath= FileHelper.GetFileToOpen("请选择要发送的文件");
            if (!string.IsNullOrEmpty(filepath))
            {
                DlgSendProessing dlg = new DlgSendProessing(filepath);
                dlg.ShowDialog();
                
            }
        }

        /// <summary>
        /// Puts the picker 5 px right of the cursor with its bottom at the cursor, then flips its
        /// visibility. A cursor at (600, 500) and a picker 200 high give (605, 300).
        /// </summary>
        private void toolStripSplitButton2_ButtonClick(object sender, EventArgs e)
        {
            Point ptoint=Control.MousePosition;
            Point temp=new Point(ptoint.X + 5, Control.MousePosition.Y - emotionForm.Height);
            emotionForm.Location = temp;
            emotionForm.Visible = !emotionForm.Visible;
        }

        /// <summary>
        /// Add-member button. After OK, each selected user's membership row is read and appended to
        /// the list. Name priority is remark, then NICK, then REMARK when NICK is empty; the avatar
        /// path comes from the membership row.
        /// </summary>
        private void toolStripSplitButton6_ButtonClick(object sender, EventArgs e)
        {
            IMCommDeleterGroupMember dlg = new IMCommDeleterGroupMember(GroupMemberModify.addMember, currentGroups);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < dlg.ContextUserLst.Count; i++)
                {
                    GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), Convert.ToInt32(dlg.ContextUserLst[i].UserID));
                    string name = gm.NICK;
                    UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                    if (string.IsNullOrEmpty(name))
                    {
                        name = gm.REMARK;
                    }
                    if (remarks != null)
                    {
                        name = remarks.NICK;
                    }
                    string imgFilePath = FileHandler.GetImgPath(gm.AVATARD, VarType.UserHead);
                    ContextUser friend = new ContextUser(gm.USERID + "", "", name, gm.GROUPID+"", "", imgFilePath, "");
                    friend.UserStatus = UserStatus.Online; 
                    AddUserItem(friend);//添加完好友信息之后执行添加logo事件，调用AddUserItem事件
                }
            }
        }

        /// <summary>
        /// Delete-member button, manager only. Selected users are removed by matching their clsiLst
        /// IDs. If the list count then differs from the group's rows, for example 4 entries against
        /// 5 rows, the whole list is rebuilt from getListGroupId, which applies no STAT filter,
        /// unlike init.
        /// </summary>
        private void toolStripSplitButton5_ButtonClick(object sender, EventArgs e)
        {
            if (currentGroups.MNGERID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                MessageBox.Show("只有群主才能删除群成员", "提示");
                return;
            }
            IMCommDeleterGroupMember delGroupMember = new IMCommDeleterGroupMember(GroupMemberModify.deleteMember, currentGroups);
            if (delGroupMember.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < delGroupMember.ContextUserLst.Count; i++)
                {
                    // Find returns the first clsiLst entry with that user id.
                    ChatListSubItem clsi = this.clsiLst.Find(c => c.ID.Equals(delGroupMember.ContextUserLst[i].UserID));
                  
                    if (clsi != null)
                    {
                        groupMemberLstBox.Items[0].SubItems.Remove(clsi);
                    }
                }
                List<GroupMember> lstgps = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
                if (groupMemberLstBox.Items[0].SubItems.Count != lstgps.Count)
                {
                    this.groupMemberLstBox.Items[0].SubItems.Clear();
                    for (int i = 0; i < lstgps.Count; i++)
                    {
                        GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), Convert.ToInt32(lstgps[i].USERID));
                        string name = gm.NICK;
                        UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                        if (string.IsNullOrEmpty(name))
                        {
                            name = gm.REMARK;
                        }
                        if (remarks != null)
                        {
                            name = remarks.NICK;
                        }
                        string imgFilePath = FileHandler.GetImgPath(gm.AVATARD, VarType.UserHead);
                        ContextUser friend = new ContextUser(gm.USERID + "", "", name, gm.GROUPID+"", "", imgFilePath, "");
                        friend.UserStatus = UserStatus.Online; 
                        AddUserItem(friend);
                    }
                }
            }
        }

        /// <summary>
        /// Handles freshly received rows for this group. For text rows, when the user's language
        /// gives non-empty language content, the "mb" text is translated. A non-empty translation
        /// is cached in TRANSLATIONCONTENT so updateid does not fetch it again. When voice is on
        /// for the user, the translation is spoken, or the original when none came back. Failures
        /// are logged, and the row is still drawn.
        /// </summary>
        public override void updateUI(object obj)
        {

            // obj must be a List<GmGid>; any other type throws InvalidCastException.
            List<GmGid> lst = (List<GmGid>)obj;
            for (int i = 0; i < lst.Count; i++)
            {
                //当收到消息时读取消息
                if(lst[i].MSGTYPE==1){
                    try
                    {
                        if(JObject.Parse(lst[i].JSONCONTENT)!=null){
                            string temmsg=JObject.Parse(lst[i].JSONCONTENT)["mb"].ToString();
                            
                            string xzlan=LanguageChange.LanguageContent(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                            if(!string.IsNullOrEmpty(xzlan)){
                                string tamsg=LanguageChange.getLagTreation(temmsg,IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                if (string.IsNullOrEmpty(tamsg))
                                {
                                    tamsg = temmsg;
                                }
                                else
                                {
                                    lst[i].TRANSLATIONCONTENT = tamsg;
                                }
                                if (SysConfig.GetIsVoice(IMSocketContext.GetCurrentUser.UserID))
                                {
                                    hciOperation.getHciOperation().play(tamsg, xzlan);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("数据处理异常",ex);
                     
                    }
                }
                // Each row is appended as a new table row.
                this.updateid(lst[i],this.tableLayoutPanel1.Controls.Count);
            }


            // Scrolls panelChat; the table itself was already scrolled inside updateid.
            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
        }
        /// <summary>
        /// Reads the rows after objid from the database and appends each one. With no new rows,
        /// nothing changes except the scroll.
        /// </summary>
        public override void updateUI()
        {
            List<GmGid> lst = IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(objid, groupsid);
            for (int i = 0; i < lst.Count; i++)
            {

                updateid(lst[i], this.tableLayoutPanel1.Controls.Count);
            }


            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
        }

        /// <summary>
        /// Returns the group id string the window was built with.
        /// </summary>
        public override string uidStr()
        {
            return this.groupsid;
        }

        private void GroupChat_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing raises OnRetReceive.
            retReceive(currentGroups.GID + "");
        }

        private void chatBoxSend_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends whatever modifiers are held, since KeyCode ignores them. Handled stops
            // further handling of the key, and chatBoxSend_KeyPress drops the matching carriage
            // return so no line break is inserted.
            if (e.KeyCode == Keys.Enter)
            {
                savemsg();
                e.Handled = true;
            }


        }





        private void GroupChat_Load(object sender, EventArgs e)
        {
            // Load runs after init has drawn the history, so this scrolls to the end of it. The
            // emotion picker is also created here, once per window.
            tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
            emotionFrmEvent(); 
        }

        /// <summary>
        /// This handler is attached twice, in the designer and in init, so one double click calls
        /// it twice. The first call only counts; the second resets count and acts. After the modal
        /// profile dialog, the entry is refreshed as in chatPanel_OnUCShowInfo, and a user who was
        /// a friend before the dialog but not after is only removed.
        /// </summary>
        void groupMemberLstBox_DoubleClickSubItem(object sender, ChatListEventArgs e)
        {
            count++;
            if (count == 1)
            {
                return;
            }
            count = 0;
            ChatListSubItem cls = e.SelectSubItem;
            ContextUser friend = (ContextUser)cls.Tag;
            bool isfriend = false;
            // Friendship state before the dialog; it is compared with the state after the dialog
            // below.
            Friends fr = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(friend.ID));
            if (fr != null)
            {
                isfriend = true;
            }
            DlgUserInfo showInfo = new DlgUserInfo(friend.ID);
            showInfo.ShowDialog();
            UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(friend.ID));
            string name = friend.Name;
            if (remarks != null)
            {
                name = remarks.NICK;

            }

            
            GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupsid), Convert.ToInt32(friend.ID));
            User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(gm.USERID);
            string imgFilePath = FileHandler.GetImgPath(u.AVATARD, VarType.UserHead);
            ContextUser fr2 = new ContextUser(friend.UserID + "", "", name, gm.GROUPID+"", "", imgFilePath, "");
            fr2.UserStatus = UserStatus.Online; //位置状态
            Friends f = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(gm.USERID);
            if (f != null)
            {
                int id = delUserItem(fr2);
                if (id == -1)
                {
                    AddUserItem(fr2);//添加完好友信息之后执行添加logo事件，调用AddUserItem事件
                }
                else
                {
                    insertUserItem(id, fr2);
                }

            }
            else
            {
                if (isfriend)
                {
                    delUserItem(fr2);
                }
            }
        }

        private void gbtnClose_Click(object sender, EventArgs e)
        {
            // Close runs FormClosing, which raises OnRetReceive.
            this.Close();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Minimises the window.
            this.WindowState = FormWindowState.Minimized;
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Dispose skips FormClosing, so only the Disposed handler raises OnRetReceive.
            this.Dispose();
        }

        private void pictureBox2_MouseEnter(object sender, EventArgs e)
        {
            PictureBox P_Btn = (PictureBox)sender;
            // Red background while hovering; MouseLeave restores transparency.
            pictureBox2.BackColor = Color.Red;
            
        }

        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
            PictureBox P_Btn = (PictureBox)sender;
            pictureBox2.BackColor = Color.Transparent;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            PictureBox P_Btn = (PictureBox)sender;
            pictureBox1.BackColor = Color.Transparent;
        }

        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            PictureBox P_Btn = (PictureBox)sender;
           // Same hover highlight for the minimise button.
           pictureBox1.BackColor = Color.Red;
        }

        private void gbtnSend_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter with focus on the send button also sends the text box.
                savemsg();
            }
        }



        private void toolStripButton1_Click(object sender, EventArgs e)
        {
        }

        private void btnMoreMsg_MouseUp(object sender, MouseEventArgs e)
        {

            // Opens msgRecord modally 5 px right of the cursor for this group, starting from
            // pageObjid, the first row of the page init drew.
            Point temp = Control.MousePosition;
            Point ptemp = new Point(temp.X + 5, Control.MousePosition.Y);
            msgRecord msgRecord = new msgRecord(ChatType.GroupChat, pageObjid, groupsid, ptemp);

            msgRecord.ShowDialog();
        }



        private void tsbtnRecorder_Click(object sender, EventArgs e)
        {

            try
            {
                // Each handler is removed before it is added, so repeated starts leave one
                // subscription per event; removing a delegate that is not attached does nothing.
                if (begin == false)
                {
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError -= new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish -= new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess -= new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange -= new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording -= new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError += new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish += new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess += new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange += new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
                    hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording += new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);

                    int res = hciOperation.getHciOperation().InitRecorder();

                    // A non-zero result from InitRecorder leaves begin false and the icon
                    // unchanged, so the next click tries again.
                    if (res != 0)
                    {
                        lbltipsInfo.Text = "初始化失败请重新初始化";
                        return;
                    }

                    lbltipsInfo.Visible = true;
                    lbltipsInfo.Text = "请说话";
                    res = hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
                    if (res != 0)
                    {
                        lbltipsInfo.Text = "初始化失败请重新初始化";
                    }
                    // begin becomes true and the icon switches whatever beginRecorder returned;
                    // the next click stops recording.
                    begin = true;
                    tsbtnRecorder.Image = Resources.control_pause_blue;
                }
                else
                {
                    // Stops recording: calls endRecorder, clears begin and restores the original
                    // icon.
                    hciOperation.getHciOperation().endRecorder();
                    begin = false;
                    tsbtnRecorder.Image = Resources.hujiao;
                }

            }
            catch (Exception)
            {

            }
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderRecording(int nVolume, int pUsrParam)
        {
            
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange(int recorderEvent, int pUsrParam)
        {
            // Only the values 0, 5, 6, 7 and 8 print a console line; any other value returns
            // silently.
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

            // Runs on the window's thread through BeginInvoke. pszResult is turned into bytes by
            // SysHelp._10StrToBytes, read as UTF-8 and parsed by hciHander.GetJosn, and the item
            // values are joined without separators. An empty result restarts recording and shows a
            // prompt; otherwise the text is sent through savemsg(string). begin stays true either
            // way.
            SafeInvoke sdk = delegate()
            {
                string recinfo = Encoding.UTF8.GetString(SysHelp._10StrToBytes(pszResult));
                hciResult res = hciHander.GetJosn(recinfo);
                string krinfo = "";
                for (int i = 0; i < res.items.Count; i++)
                {
                    krinfo = krinfo + res.items[i].value;
                }
                if (string.IsNullOrEmpty(krinfo))
                {
                    lbltipsInfo.Text = "未检测到语音，请大声说话";
                    int temres = hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
                    if (temres == 0)
                    {
                        lbltipsInfo.Text = "请说话";
                    }
                    else
                    {
                        lbltipsInfo.Text = "语言识别错误";
                    }
                }
                else
                {
                    savemsg(krinfo);
                }
                return;
            };
            BeginInvoke(sdk);
        }

        void FriendsChat_OnCallback_Fenvovio_RecorderEventError(int eRecorderEvent, int eErrorCode, int pUsrParam)
        {
            // Shows a retry prompt. begin is not changed, so the next click calls endRecorder.
            lbltipsInfo.Text = "语音识别失败，请重新识别";
        }

        private void panelChat_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses on panelChat go to the window's own handler.
            base.OnMouseDown(e);
        }

        private void groupMemberLstBox_Paint(object sender, PaintEventArgs e)
        {
            // The rectangle uses the window's Width and Height, not the list box's, so only its
            // left and top edges land inside the list box.
            Pen p = new Pen(Color.FromArgb(210, 218, 226));

            e.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
        }

        private void skinToolStrip1_Paint(object sender, PaintEventArgs e)
        {
            Pen p = new Pen(Color.FromArgb(210, 218, 226));

            e.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
        }

        private void panelChat_Paint(object sender, PaintEventArgs e)
        {
           


        }

        private void chatBoxSend_TextChanged(object sender, EventArgs e)
        {

            // Picks the input font from the script detected in what has been typed. Tibetan,
            // Mongolian, Uyghur and Kazakh load their font files from the startup folder at 12 pt;
            // anything else gets the default font. An empty box keeps its last font, and a failure
            // leaves the font unchanged.
            if (!string.IsNullOrEmpty(chatBoxSend.Text))
            {
                string text = chatBoxSend.Text;
                PrivateFontCollection pfc = new PrivateFontCollection();
                Font ft = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                try
                {

                    //读语言类型
                    LangeuageEnum temLenum = LanguageChange.getLanguageFromText(text, LangeuageEnum.Chinese);
                    switch (temLenum)
                    {
                        case LangeuageEnum.Tibetan:
                            pfc.AddFontFile(Path.Combine(Application.StartupPath, "Jomolhari-alpha3c-0605331.ttf"));
                            ft = new Font(pfc.Families[0], 12, FontStyle.Regular, GraphicsUnit.Point);
                            break;
                        case LangeuageEnum.Mongolian:
                            pfc.AddFontFile(Path.Combine(Application.StartupPath, "FZMWBTOT_Uni.ttf"));
                            ft = new Font(pfc.Families[0], 12, FontStyle.Regular, GraphicsUnit.Point);
                            break;
                        case LangeuageEnum.Uyghur:
                        case LangeuageEnum.Kazakh:
                            pfc.AddFontFile(Path.Combine(Application.StartupPath, "ALKATIP Basma.ttf"));
                            ft = new Font(pfc.Families[0], 12, FontStyle.Regular, GraphicsUnit.Point);
                            break;
                        default:
                            break;
                    }
                    chatBoxSend.Font = ft;
                }
                catch (Exception)
                {

                }
            }
        }

        private void chatBoxSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Drops the carriage return that Enter would insert, so sending leaves no blank line
            // in the box.
            if (e.KeyChar == (char)13)
            {
                e.Handled = true;
            }
        }

        public override void updatename(string username)
        {
            // Renames the header and title on the window's thread; BeginInvoke lets callers on
            // other threads use this.
            SafeInvoke sdk = delegate()
            {
                this.groupInfo.Text = username;
                this.Text = username;
            };
            BeginInvoke(sdk);
        }

        private void btnMoreMsg_Click(object sender, EventArgs e)
        {

        }

        private void GroupChat_Activated(object sender, EventArgs e)
        {
            // Focus returns to the input box on every activation.
            chatBoxSend.Focus();
        }

        private void tableLayoutPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            // A click in the history moves focus there, away from the input box.
            tableLayoutPanel1.Focus();
        }

        private void toolStripButton1_Click_1(object sender, EventArgs e)
        {
            // Opens the group info dialog. After OK the group is read again and the avatar, name
            // and notice controls are refreshed. currentGroups keeps its earlier values, and
            // errors are ignored.
            IMShowGroupInfo isg = new IMShowGroupInfo(currentGroups.GID+"");
            if (isg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    isg.CurrentGroups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(isg.CurrentGroups.GID);
                    this.spicBox.Image = FileHandler.GetImg(isg.CurrentGroups.AVATARD, VarType.GroupHead);
                    this.groupInfo.Text = isg.CurrentGroups.NAME;
                    this.slblSign.Text = isg.CurrentGroups.NOTICE;
                }
                catch (Exception )
                {

                }
            }

        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Opens IMGroupCodePic modally for this group id.
            IMGroupCodePic imgcp = new IMGroupCodePic(this.currentGroups.GID+"");
            imgcp.ShowDialog();
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            try
            {


                // Quitting asks for confirmation first. A manager may leave only when the group
                // has at most one member row. A cd 63 packet carries the gid, and when the reply
                // holds any "ak" the local group rows are deleted. The window is disposed after
                // the success message even without "ak"; a transport failure shows a timeout
                // message and keeps the window open.
                if (!WindowsHelper.ShowQuery(string.Format("您确定要退出群{0}({1})吗？", this.currentGroups.GID, this.currentGroups.NAME)))
                {
                    return;
                }
                Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(this.currentGroups.GID);
                if (g.MNGERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    List<GroupMember> groupsmsg = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(this.currentGroups.GID);

                    // A manager whose group has three member rows is refused; with one row the
                    // quit goes ahead.
                    if (groupsmsg.Count > 1)
                    {
                        MessageBox.Show("群主不能退群！", "失败成功");
                        return;
                    }
                }
                //删除群并通知服务器

                String tid = LYUUID.randomUUID();
                JObject sendDataJson = new JObject();
                sendDataJson.Add("cd", 63);
                sendDataJson.Add("oi", tid);
                JObject contentObj = new JObject();
                contentObj.Add("gid", this.currentGroups.GID);//groupid
                sendDataJson.Add("ct", contentObj);

                DataPacketEncoder dpEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, sendDataJson, null);
                dpEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());//加密
                dpEncoder.setMessageID(tid);//不加密方式下设置一个唯一的messageId
                DataPacketDecoder msgACKDatap = MessageDispatcher.transMessage(dpEncoder);
                if (msgACKDatap == null || msgACKDatap.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!msgACKDatap.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject pjobj = msgACKDatap.getJObject();
                if (pjobj["ak"] != null)
                {
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoGroups.delGroup(currentGroups.GID);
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
                MessageBox.Show(string.Format("您已经退出群{0}({1})。", this.currentGroups.GID, this.currentGroups.NAME), "成功！");
                this.Dispose();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("请求超时！" + ex.Message, "数据请求超市");
            }
        }

        private void toolStripSplitButton4_Click(object sender, EventArgs e)
        {

            // Multiselect is on, but FileName gives only the first chosen file, and only that file
            // is sent.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = "请选择文件";
            dialog.Filter = "所有文件(*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string file = dialog.FileName;
                SendFile(dialog.FileName);
            }
        }
        /// <summary>
        /// Stores and sends one file as type 4 with TRADECODE 4. CONTENT is the full local path,
        /// which filesend hands to DlgSendProessing.
        /// </summary>
        private void SendFile(string filepath)
        {


            fileTypeList.Add("png");
            gmgidmsg = new GmGid();
            gmgidmsg.CONTENT = filepath;
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = 4;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = Convert.ToInt32(groupsid);
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 4;
            gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
            gmdMsgCount++;
            SessionStat sesstat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sesstat == null)
            {
                sesstat = new SessionStat();
            }
            sesstat.CONTENT = gmgidmsg.CONTENT;
            sesstat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sesstat.FROMID = gmgidmsg.FROMID;
            sesstat.MID = gmgidmsg.MID;
            sesstat.MSGTYPE = gmgidmsg.MSGTYPE;
            sesstat.SESSIONID = Convert.ToInt32(groupsid);
            sesstat.STAT = gmgidmsg.STAT;
            sesstat.STYPE = 2;
            sesstat.TRADECODE = gmgidmsg.TRADECODE;
            sesstat.UNREADCN = 0;

            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sesstat.SESSIONID);
                IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sesstat);
                IMTalkDBDAO.BizDb.DaoGmGid.Insert(gmgidmsg);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("数据插入错误", ex);
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            updateid(gmgidmsg, this.tableLayoutPanel1.Controls.Count);
            onSendMsg(currentGroups.GID + "");
            if (panelChat.Controls.Count > 0)
            {
                this.panelChat.AutoScrollPosition = new Point(0, this.controlheight);
            }
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();


            Thread sendThread = new Thread(new ParameterizedThreadStart(filesend));
            sendThread.Start(gmgidmsg);
        }

        /// <summary>
        /// 发送文件
        /// </summary>
        /// <param name="obj"></param>
        private void filesend(object obj)
        {
            // Uses the same packet layout and acknowledgement handling as Send, with three
            // differences. The picture branch takes no lock and uses suoliePic and uploadurl as
            // they stand. Text adds "ln" with the user's language. Files send "ln" "hw" and the
            // raw byte length as "fs".
            try
            {
                GmGid gg = (GmGid)obj;
                String tid = LYUUID.randomUUID();
                JObject sendDataJson = new JObject();
                sendDataJson.Add("oi", tid);
                sendDataJson.Add("cd", 51);//客户端发送

                JObject contentObj = new JObject();
                contentObj.Add("si", gg.SESSIONID);//sessionid
                contentObj.Add("tu", currentGroups.GID);//groupid
                if (gg.MSGTYPE == 2)//图片
                {
                    Hashtable uploadfileht = new Hashtable();
                    uploadfileht.Add("filetype", "");

                    uploadfileht.Add("filepath", Path.Combine(FileHandler.HeaderImagePath, suoliePic));
                    uploadfileht.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    uploadfileht.Add("mid", suoliePic);
                    DownFileTask.uploadfile.Enqueue(uploadfileht);
                    DownFileTask.uploadfileEvent.Set();
                    uploadresertevent.Reset();
                    // Same 30 s and 3 s waits as in Send; on timeout the local names go out.
                    uploadresertevent.WaitOne(30000);

                    Hashtable uploadabht = new Hashtable();
                    uploadabht.Add("filetype", "");
                    uploadabht.Add("pictype", "1");
                    uploadabht.Add("filepath", Path.Combine(FileHandler.HeaderImagePath, gg.CONTENT));
                    uploadabht.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    DownFileTask.uploadfile.Enqueue(uploadabht);
                    DownFileTask.uploadfileEvent.Set();
                    uploadabtevent.Reset();
                    uploadabtevent.WaitOne(3000);

                    contentObj.Add("mt", 2);
                    JObject msgObj = new JObject();
                    msgObj.Add("ab", uploadurl);
                    msgObj.Add("mb",suoliePic);
                    msgObj.Add("ln", "hw");
                    contentObj.Add("ms", msgObj);
                    sendDataJson.Add("ct", contentObj);

                    gg.JSONCONTENT = msgObj.ToString();
                }
                else if (gg.MSGTYPE == 1)
                {
                    contentObj.Add("mt", 1);
                    JObject msgObj = new JObject();
                    msgObj.Add("mb", gg.CONTENT);
                     msgObj.Add("ln",IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    contentObj.Add("ms", msgObj);
                    sendDataJson.Add("ct", contentObj);
                    gg.JSONCONTENT = msgObj.ToString();
                }
                else if (gg.MSGTYPE == 4)
                {
                    DlgSendProessing dlgSend = new DlgSendProessing(gg.CONTENT);
                    dlgSend.ShowDialog();
                    FileInfo fileInfo = new FileInfo(gg.CONTENT);
                    contentObj.Add("mt", 4);
                    JObject msgObj = new JObject();
                    msgObj.Add("mb", dlgSend.Fileurl);
                    string[] spilts = dlgSend.Fileurl.Split('/');
                    msgObj.Add("ab", spilts[spilts.Length - 1]);
                    msgObj.Add("ln","hw");
                    // Byte count from FileInfo.Length, so a 2 KB file sends 2048.
                    msgObj.Add("fs", fileInfo.Length);
                    contentObj.Add("ms", msgObj);
                    sendDataJson.Add("ct", contentObj);

                    gg.JSONCONTENT = msgObj.ToString();


                }
                DataPacketEncoder dpEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, sendDataJson, null);
                dpEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());//加密

                dpEncoder.setMessageID(tid);//不加密方式下设置一个唯一的messageId

                DataPacketDecoder msgACKDatap = MessageDispatcher.transMessage(dpEncoder);
                if (msgACKDatap == null || msgACKDatap.getMessageType() != MessageType.PUBACK)
                {

                    throw new IOException("服务器连接哪去了！");
                }
                if (!msgACKDatap.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject pjobj = msgACKDatap.getJObject();
                // Same rule as in Send: "ak" "0" sets STAT "1", and any other reply leaves the
                // stored STAT.
                if (pjobj["ak"] != null && pjobj["ak"].ToString().Equals("0"))
                {

                    gg.STAT = "1";
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();

                        IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gg);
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
                Console.WriteLine(pjobj);
            }
            catch (Exception)
            {
                Log.Debug("数据发送失败");
            }
        }
    }
}
