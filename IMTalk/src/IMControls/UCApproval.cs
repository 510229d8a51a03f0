/*
 * Shows one friend-verification request: the requester's nick, the time, an avatar, the
 * verification text, and accept and refuse buttons. The Verify constructor picks a view from
 * STATUS and READED. When only a remote avatar address is known, it downloads the avatar through
 * downrun and saves the result to the user row. A click raises onAgree or onRefuse with acc,
 * reloads the request by acc and sends the choice through AddApproval. On success it marks the
 * request handled and switches the view; accepting also runs agreeFriends to store the new
 * contact. Each server exchange sends an AES-encrypted JObject through
 * MessageDispatcher.transMessage and rejects replies of the wrong type or unencrypted ones.
 */
using IMComm;
using IMComm.client;
using IMComm.database;
using IMComm.model;
using IMComm.remotecall;
using IMLog;
using IMTalkDB.DBObject;
using IMSys;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MIVATIX.DBComm;

namespace IMTalk.IMControls
{
    /// <summary>
    /// acc is the key shared by the callbacks, the double-click event and the database reloads in
    /// both click handlers; the Verify constructor sets it to the requester's UID as text.
    /// </summary>
    public class UCApproval : UserControl
    {
        /// <summary>
        /// 同意按钮回调事件
        /// </summary>
        public event OnAgree onAgree;
        /// <summary>
        /// 拒绝按钮回调事件
        /// </summary>
        public event OnRefuse onRefuse;

        /// <summary>
        /// 同意回调
        /// </summary>
        /// <param name="ucapproval"></param>
        /// <param name="acc"></param>
        private void Agree(UCApproval ucapproval, string acc)
        {
            // A null check guards the raise, so with no listener the click handler still goes on
            // to contact the server.
            if (onAgree != null)
            {
                onAgree(ucapproval, acc);
            }
        }

        /// <summary>
        /// 拒绝回调
        /// </summary>
        /// <param name="ucapproval"></param>
        /// <param name="acc"></param>
        private void Refuse(UCApproval ucapproval, string acc)
        {
            if (onRefuse != null)
            {
                onRefuse(ucapproval, acc);
            }
        }

        /// <summary>
        /// 双击回调事件
        /// </summary>
        public event DoubleClick OnDoubleClick;

        /// <summary>
        /// 回调事件
        /// </summary>
        /// <param name="acc"></param>
        void onDoubleClick(string acc)
        {
            // Raised from the name label's double-click with acc; nothing happens without a
            // subscriber.
            if (OnDoubleClick != null)
            {
                OnDoubleClick(acc);
            }
        }

        /// <summary>
        /// 同意或者拒绝按钮是否锁住
        /// </summary>
        private IMComm.NotifyRet selectRet = NotifyRet.NONE;
        /// <summary>
        /// The click handlers set this to YES or NO before the server is contacted, so it records
        /// the click even when the server call fails or is skipped. Setting it from outside changes
        /// no button.
        /// </summary>
        public IMComm.NotifyRet SelectRet
        {
            get { return selectRet; }
            set { selectRet = value; }
        }

        /// <summary>
        /// 验证Acc
        /// </summary>
        private string acc;

        private System.ComponentModel.IContainer components = null;
        private Label lblApproval;
        private Button gbtnagree;
        private Button gbtnRefuse;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Label label1;
        private Panel panel2;
        private Panel panel3;
        private Label label2;
        private Label lblverinfo;
        private Label tipsinfo;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="approvalinfo"></param>
        /// <param name="_selectRet"></param>
        /// <param name="_acc"></param>
        public UCApproval(String approvalinfo, IMComm.NotifyRet _selectRet, string _acc)
        {
            // InitializeComponent creates every child control, so it must run before any label or
            // button below is touched.
            InitializeComponent();

            this.lblApproval.Text = approvalinfo;

            // Any value other than NONE locks both buttons; the argument is used only here, so
            // SelectRet keeps its default NONE after this constructor.
            if (_selectRet != NotifyRet.NONE)
            {
                this.gbtnagree.Enabled = false;
                this.gbtnRefuse.Enabled = false;
            }
            this.acc = _acc;
        }

        /// <summary>
        /// This constructor skips InitializeComponent, so all child controls stay null;
        /// setbtnStatus, SetText and the click handlers would then throw NullReferenceException.
        /// </summary>
        public UCApproval()
        {

        }

        public UCApproval(Verify tmpVerify)
        {
            InitializeComponent();
            // The user row may be missing; the name label then shows an empty string and the
            // avatar code below takes its early exit.
            MIVATIX.DBComm.DBObject.User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(tmpVerify.UID);
            if (user == null)
            {

                this.lblApproval.Text = "";
            }
            else
            {
                this.lblApproval.Text = user.NICK;
            }

            // DateTime.Parse uses the current culture and sits outside any try, so an unparsable
            // ST makes the constructor throw. The label shows month-day and 24-hour time.
            this.label1.Text = DateTime.Parse(tmpVerify.ST).ToString("MM-dd HH:mm");
            // There are four views. A handled request (READED NO) shows accepted, or refused when
            // STATUS is NONE. VERIFYSEND shows sent. Every other combination leaves both buttons
            // live.
            if (IMTalkHelper.GetNotifyRet(tmpVerify.STATUS) != NotifyRet.NONE && IMTalkHelper.GetNotifyRet(tmpVerify.READED) == NotifyRet.NO)
            {
                // tipsinfo.Text keeps the value InitializeComponent gave it here, while the
                // refused and sent views overwrite it.
                label2.Text = "已添加你为好友";
                gbtnagree.Enabled = false;
                gbtnRefuse.Enabled = false;
                gbtnRefuse.Visible = false;
                gbtnagree.Visible = false;
                gbtnRefuse.Visible = false;
                tipsinfo.Visible = true;
                lblverinfo.Visible = false;
                panel1.BackColor = Color.FromArgb(244, 244, 244);
            }
            else if (IMTalkHelper.GetNotifyRet(tmpVerify.STATUS) == NotifyRet.NONE && IMTalkHelper.GetNotifyRet(tmpVerify.READED) == NotifyRet.NO)
            {
                label2.Text = "已拒绝添加你为好友";
                gbtnagree.Enabled = false;
                gbtnRefuse.Enabled = false;
                gbtnRefuse.Visible = false;
                gbtnRefuse.Visible = false;
                gbtnagree.Visible = false;
                tipsinfo.Visible = true;
                tipsinfo.Text = "已拒绝";
                lblverinfo.Visible = false;
                panel1.BackColor = Color.FromArgb(244, 244, 244);
            }
            else if (IMTalkHelper.GetNotifyRet(tmpVerify.STATUS) == NotifyRet.VERIFYSEND)//已经发送申请
            {
                // Reached only when READED does not map to NO: a VERIFYSEND status with READED NO
                // is not NONE and so takes the first branch.
                label2.Text = "已发送添加好友信息";
                gbtnagree.Enabled = false;
                gbtnRefuse.Enabled = false;
                gbtnRefuse.Visible = false;
                gbtnRefuse.Visible = false;
                gbtnagree.Visible = false;
                tipsinfo.Visible = true;
                tipsinfo.Text = "已发送";
                lblverinfo.Visible = false;
                panel1.BackColor = Color.FromArgb(244, 244, 244);
            }
            else //等待验证
            {
                // Pending view: both buttons are live and the verification text VFD is shown with
                // the same prefix SetText uses.
                label2.Text = "请求添加你为好友";
                gbtnagree.Enabled = true;
                gbtnRefuse.Enabled = true;
                gbtnagree.Visible = true;
                gbtnRefuse.Visible = true;
                tipsinfo.Visible = false;
                lblverinfo.Visible = true;
                lblverinfo.Text = "验证消息: " + tmpVerify.VFD;

            }

            // Set before the avatar code so the early return below cannot skip it; the click
            // handlers reload the request with this value.
            this.acc = tmpVerify.UID.ToString();

            // Any failure in avatar loading or in the write-back is swallowed, leaving the picture
            // box as it is.
            try
            {
                if (user == null)
                {
                    pictureBox1.Image = FileHandler.GetImg("", VarType.USER);
                    return;
                }
                // A stored local avatar in AVATARD wins; the remote address in AVATAR is
                // downloaded only when no local one is recorded.
                if (!String.IsNullOrEmpty(user.AVATARD))
                {
                    pictureBox1.Image = FileHandler.GetImg(user.AVATARD, VarType.USER);
                }
                else if (!String.IsNullOrEmpty(user.AVATAR))
                {
                    // downrun runs on the calling thread and may make several blocking server
                    // round trips before the constructor returns.
                    Hashtable headImage = new Hashtable();
                    headImage.Add("fu", user.AVATAR);
                    headImage.Add("futype", 1);
                    headImage.Add("usertype", 11);
                    headImage.Add("acc", user.ACC);
                    // downrun returns an empty string on failure, a bare file name when a named
                    // file is already cached, or a full path after downloading. Whatever it
                    // returns is written back, so an empty result leaves AVATARD empty and the
                    // next load tries the download again. The picture box is not set on this path.
                    user.AVATARD = downrun(headImage);
                    try
                    {
                        // Each write uses Begin, then Commit or Rollback, then Release in finally,
                        // so the transaction is released on both success and failure.
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception dd)
                    {
                        IMTalkDBDAO.BizDb.RollbackTransaction();

                    }
                    finally
                    {
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// false disables both buttons and greys them; true only re-enables them and keeps whatever
        /// colours they have, including the grey from an earlier false.
        /// </summary>
        public void setbtnStatus(bool flag)
        {
            gbtnagree.Enabled = flag;
            gbtnRefuse.Enabled = flag;
            if (!flag)
            {
                gbtnagree.BackColor = Color.FromArgb(237, 238, 238);
                gbtnagree.ForeColor = Color.Black;
                gbtnRefuse.BackColor = Color.FromArgb(237, 238, 238);
                gbtnRefuse.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Replaces the verification text with the same prefix the pending view uses; it does not
        /// make lblverinfo visible.
        /// </summary>
        public void SetText(string lblinfo)
        {
            lblverinfo.Text = "验证消息: " + lblinfo;
        }

        public void setwidth(int width)
        {
            this.Width = width;
        }

        /// <summary>
        /// 同意
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gbtnagree_Click(object sender, EventArgs e)
        {
            // The listener is told before the server is contacted, so it sees the click even when
            // the request was already handled or AddApproval fails.
            this.selectRet = IMComm.NotifyRet.YES;
            this.Agree(this, acc);
            //向服务器提交数据
            try
            {

                // The request is reloaded by acc instead of reusing the Verify given to the
                // constructor, so READED reflects the database at click time. A null result makes
                // the READED read throw, which the outer catch absorbs, leaving the buttons live.
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(this.acc);//获取请求
                // AddApproval returns 1 only for ak 0. A request a listener has already handled
                // (READED not 0) is not sent again.
                long result = sysnotify.READED != 0 ? 0 : AddApproval(sysnotify, 0);
                if (result > 0)
                {
                    // The appended note stays in VFD and is saved together with READED below; it
                    // is written only when the server accepted.
                    sysnotify.VFD += "\r\n已经同意";
                    try
                    {
                        // The constructor reads STATUS and READED to pick the view on the next
                        // load. Both choices write READED 1 (handled); refuse also writes STATUS 2.
                        sysnotify.READED = 1;
                        // A failed update is rolled back, but the view still switches below
                        // because the server has already taken the choice.
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception dd)
                    {
                        IMTalkDBDAO.BizDb.RollbackTransaction();

                    }
                    finally
                    {
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }

                    // This is the same handled view the Verify constructor builds for an accepted
                    // request.
                    label2.Text = "已添加你为好友";
                    gbtnagree.Enabled = false;
                    gbtnRefuse.Enabled = false;
                    gbtnRefuse.Visible = false;
                    gbtnagree.Visible = false;
                    gbtnRefuse.Visible = false;
                    tipsinfo.Visible = true;
                    lblverinfo.Visible = false;
                    panel1.BackColor = Color.FromArgb(244, 244, 244);

                    // This runs in the click handler, so it blocks the UI thread for 2000 ms after
                    // the view change.
                    try
                    {
                        //sleep 2秒
                        System.Threading.Thread.Sleep(2000);//等待刷新
                    }
                    catch (Exception dd)
                    {
                    }

                }
            }
            catch (Exception ex)
            {
                
            }

        }

        /// <summary>
        /// 同意或拒绝添加好友操作
        /// </summary>
        private long AddApproval(Verify sysnotify, int ac)
        {
            // Any exception, including the IOException thrown for a bad reply, ends in a return of
            // 0, so the caller leaves the request untouched.
            try
            {
                //发送一个pub报文
                String messageID;
                try
                {
                    // The same id is placed in the body as oi and on the packet through
                    // setMessageID.
                    messageID = LYUUID.randomUUID();
                }
                catch (Exception e)
                {
                    return 0;
                }

                JObject jsonPack = new JObject();
                jsonPack.Add("oi", messageID);
                jsonPack.Add("cd", 15);

                JObject jsonParam = new JObject();
                // Callers pass 0 to accept and 1 to refuse; rui carries the requester's FROMUID,
                // not acc.
                jsonParam.Add("ac", ac);
                jsonParam.Add("rui", sysnotify.FROMUID);

                jsonPack.Add("ct", jsonParam);

                DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jsonPack, null);
                dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());

                dataPacketEncoder.setMessageID(messageID);

                // transMessage returns the reply packet; null or any type other than PUBACK is
                // treated as a lost connection.
                DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
                if (dataPacketDecoder == null || (dataPacketDecoder.getMessageType() != MessageType.PUBACK))
                {
                    throw new IOException("服务器连接哪去了！");
                }

                // An unencrypted reply is refused even when its content is valid.
                if (!dataPacketDecoder.isEncrypt())
                {//必须回复加密
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject tmpJobject = dataPacketDecoder.getJObject();
                // ak "0" means success. The message shown depends on ac, 0 for accept and 1 for
                // refuse. On failure, the reason in ad is shown and 0 is returned.
                if (tmpJobject["ak"] != null && tmpJobject["ak"].ToString().Equals("0"))
                {
                    if (ac == 0)
                    {
                        // ct arrives as JSON text and is parsed again. si is optional, and the
                        // session id stays 0 without it. A non-numeric si throws, which returns 0
                        // even though the server accepted.
                        JObject tmpJobject2 = JObject.Parse(tmpJobject["ct"].ToString());

                        int sessionID = 0;
                        if (tmpJobject2["si"] != null)
                        {
                            sessionID = Convert.ToInt32(tmpJobject2["si"].ToString());
                        }
                        // agreeFriends swallows its own failures, so the success message and the
                        // return of 1 follow whether or not the contact was saved.
                        agreeFriends(sysnotify.FROMUID, sessionID);

                        MessageBox.Show("用户添加成功", "提示"); 
                    }
                    else
                    {
                        MessageBox.Show("已拒绝", "提示"); 
                    }
                }
                else
                {
                    // If ak is missing or not "0" and ad is also missing, ToString on null throws
                    // and the outer catch returns 0 without showing the message.
                    MessageBox.Show("用户添加失败" + tmpJobject["ad"].ToString(), "提示");
                    return 0;
                }
            }
            catch (Exception e)
            {
                return 0;
            }
            return 1;
        }


        /// <summary>
        /// 同意添加好友
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="session"></param>
        private void agreeFriends(long uid, int session)
        {
            // Every failure, from id creation to parsing, ends silently in the catch, and the
            // contact is saved only when every required field parses.
            try
            {
                //发送一个pub报文
                String messageID;
                try
                {
                    messageID = LYUUID.randomUUID();
                }
                catch (Exception e)
                {
                    return;
                }

                JObject jsonPack = new JObject();
                jsonPack.Add("oi", messageID);
                // Asks for the profile of uid; the reply's ct carries its fields under short keys.
                jsonPack.Add("cd", 207);

                JObject jsonParam = new JObject();
                jsonParam.Add("uid", uid);

                jsonPack.Add("ct", jsonParam);

                DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jsonPack, null);
                dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());

                dataPacketEncoder.setMessageID(messageID);

                DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
                if (dataPacketDecoder == null || (dataPacketDecoder.getMessageType() != MessageType.PUBACK))
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!dataPacketDecoder.isEncrypt())
                {//必须回复加密
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject tmpJobject = dataPacketDecoder.getJObject();
                if (tmpJobject["ak"] != null && tmpJobject["ak"].ToString().Equals("0"))
                {
                    String oi = tmpJobject["oi"].ToString();

                    JObject ctObject = JObject.Parse(tmpJobject["ct"].ToString());
                    if (ctObject == null)
                    {
                        throw new IOException("获取我的用户信息无属性ct");
                    }
                    IMComm.model.User user = new IMComm.model.User();
                    user.setUserID(uid);

                    // nm, acc and ph are required in practice: a missing key makes ToString throw,
                    // the outer catch absorbs it and no contact is saved. sex, em, au, ln, dp and
                    // sn are optional.
                    user.setNick(ctObject["nm"].ToString());
                    if (user.getNick() == null)
                    {
                        throw new IOException("获取我的用户信息无属性nm");
                    }

                    user.setAccount(ctObject["acc"].ToString());
                    if (user.getAccount() == null)
                    {
                        throw new IOException("获取我的用户信息无属性acc");
                    }
                    if (ctObject["sex"] != null)
                    {
                        user.setSex(ctObject["sex"].ToString());
                    }

                    user.setPhone(ctObject["ph"].ToString());
                    if (user.getPhone() == null)
                    {
                        throw new IOException("获取我的用户信息无属性ph");
                    }
                    if (ctObject["em"] != null)
                    {
                        user.setEmail(ctObject["em"].ToString());
                    }
                    if (ctObject["au"] != null)
                    {
                        user.setAvatar(ctObject["au"].ToString());

                        // Unlike the constructor, this queues the avatar for DownFileTask and sets
                        // the event to wake it, so this method does not wait for the download.
                        Hashtable headImage = new Hashtable();
                        headImage.Add("fu", ctObject["au"].ToString());
                        headImage.Add("futype", 1);
                        headImage.Add("usertype", 7);
                        headImage.Add("acc", ctObject["acc"].ToString());
                        DownFileTask.downfileQueue.Enqueue(headImage);
                        DownFileTask.downfileEvent.Set();

                    }

                   
                    // ln wins when present; otherwise a language is filled in only when the user
                    // has none.
                    if (ctObject["ln"] != null)
                    {
                        user.setLanguage(ctObject["ln"].ToString());
                    }
                    else if (user.getLanguage() == null)
                    {
                        user.setLanguage("hw");
                    }

                    if (ctObject["dp"] != null)
                    {
                        // long.Parse throws on a non-numeric dp, which drops the whole contact.
                        user.setDeptID(long.Parse(ctObject["dp"].ToString()));
                    }
                    if (ctObject["sn"] != null)
                    {
                        user.setSignInfo(ctObject["sn"].ToString());
                    }

                    // The session id comes from si in AddApproval's reply and is 0 when the server
                    // sent none.
                    Contacter contacter = new Contacter();
                    contacter.setFriendID(user.getUserID());
                    contacter.setSessionID(session);
                    contacter.setUser(user);
                    LocalData.saveContacter(contacter);
                }
            }
            catch (Exception v)
            {

            }
        }

        /// <summary>
        /// 拒绝
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gbtnRefuse_Click(object sender, EventArgs e)
        {
            // Mirrors the accept handler with ac 1, but without the agreeFriends call or the
            // pause.
            this.selectRet = IMComm.NotifyRet.NO;
            this.Refuse(this, acc);//回调

            //通知服务器拒绝同意
            try
            {

                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(this.acc);//获取请求
                long result = sysnotify.READED != 0 ? 0 : AddApproval(sysnotify, 1);
                if (result > 0)
                {

                    sysnotify.VFD += "\r\n已经拒绝";
                    sysnotify.READED = 1;
                    sysnotify.STATUS = 2;

                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception dd)
                    {
                        IMTalkDBDAO.BizDb.RollbackTransaction();

                    }
                    finally
                    {
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }

                    // This is the same refused view the Verify constructor builds, including the
                    // tipsinfo text.
                    label2.Text = "已拒绝添加你为好友";
                    gbtnagree.Enabled = false;
                    gbtnRefuse.Enabled = false;
                    gbtnRefuse.Visible = false;
                    gbtnRefuse.Visible = false;
                    gbtnagree.Visible = false;
                    tipsinfo.Visible = true;
                    tipsinfo.Text = "已拒绝";
                    lblverinfo.Visible = false;
                    panel1.BackColor = Color.FromArgb(244, 244, 244);

                }
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// 双击对方回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblApproval_DoubleClick(object sender, EventArgs e)
        {
            // Passes acc as set by whichever constructor built this control.
            this.onDoubleClick(this.acc);
        }

        /// <summary>
        /// Size in bytes of the first chunk request; later chunks use FileHandler.filesize. A
        /// 50000-byte file asks for ss 50000 at once, a 300000-byte one for 102400.
        /// </summary>
        private static int fileSize = 102400;//100KB
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="hashtable"></param>
        private string downrun(Object hashtable)
        {
            try
            {
                // Only fu is read from the table; a non-Hashtable argument or a missing fu throws
                // and ends in the outer catch with an empty result.
                Hashtable messagehashtable = (Hashtable)hashtable;
                string fu = messagehashtable["fu"].ToString();

                //文件下载
                String[] fuarray = fu.Split(new char[] { '/' });
                // The name is the last segment after '/', so "head/face" gives "face".
                string filename = fuarray[fuarray.Length - 1];
                string reFilename = filename;//返回文件名
                // Without an extension, any cached file whose name starts with this one is
                // accepted. The first match must open for read-write and load as an image, and
                // then its full path is returned; otherwise it is deleted and the download
                // proceeds.
                if (string.IsNullOrEmpty(Path.GetExtension(filename)))
                {
                    string[] filelist = Directory.GetFiles(FileHandler.HeaderImagePath, filename + "*.*");
                    if (filelist != null && filelist.Length > 0)
                    {
                        try
                        {
                            IntPtr vHandle = CommFileHelper._lopen(filelist[0], CommFileHelper.OF_READWRITE | CommFileHelper.OF_SHARE_DENY_NONE);
                            CommFileHelper.CloseHandle(vHandle);
                            Image.FromFile(filelist[0]).Dispose();
                            return filelist[0];
                        }
                        catch (Exception ex)
                        {
                            File.Delete(filelist[0]);
                        }
                    }
                }
                else
                {
                    // With an extension, only an exact name matches, and only the file name is
                    // returned, not the full path the other success paths give. A file that fails
                    // to load as an image is still returned because that failure is caught inside.
                    string[] filelist = Directory.GetFiles(FileHandler.HeaderImagePath, filename);
                    if (filelist != null && filelist.Length > 0)
                    {
                        try
                        {
                            try
                            {
                                File.Exists(filelist[0]);
                                Image.FromFile(filelist[0]).Dispose();
                            }
                            catch (Exception)
                            {
                            }
                            return Path.GetFileName(filelist[0]);
                        }
                        catch (Exception ex)
                        {
                            File.Delete(filelist[0]);
                            Log.Error("文件异常", ex);
                        }
                    }
                }

                //再发下载文件
                String messageID = LYUUID.randomUUID();
                JObject jsonPack = new JObject();

                jsonPack.Add("oi", messageID);
                jsonPack.Add("cd", 1911);

                JObject jsonParam = new JObject();
                jsonParam.Add("fu", fu);

                jsonPack.Add("ct", jsonParam);

                DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.FILEOPERREQ, false, jsonPack, null);
                dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());

                dataPacketEncoder.setMessageID(messageID);
                DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);

                // File replies must be FILEOPERRESP; anything else, or no reply, counts as a lost
                // connection.
                if (dataPacketDecoder == null || (dataPacketDecoder.getMessageType() != MessageType.FILEOPERRESP))
                {
                    throw new IOException("服务器连接哪去了！");
                }

                if (!dataPacketDecoder.isEncrypt())
                {//必须回复加密
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject tmpJobject = dataPacketDecoder.getJObject();
                // A missing or non-numeric ak throws and ends in the outer catch with an empty
                // result.
                int ak = Convert.ToInt32(tmpJobject["ak"].ToString());
                switch (ak)
                {
                    case 0:
                        {
                            // A success reply without ct is logged with the address and treated as
                            // a failure.
                            if (tmpJobject["ct"] == null)
                            {
                                Log.Debug("jobject :" + tmpJobject.ToString() + " 下载文件地址" + fu);
                                return "";
                            }
                            JObject ctObject = JObject.Parse(tmpJobject["ct"].ToString());
                            string ft = ctObject["ft"].ToString();
                            int fs = Convert.ToInt32(ctObject["fs"].ToString());
                            long fd = 0;
                            if (ctObject["fd"] != null)
                            {
                                fd = long.Parse(ctObject["fd"].ToString());//大文件ID
                            }

                            String md5 = ctObject["m5"].ToString();
                            long downLength = 0;

                            // A name without an extension takes the server's type, so "face" and
                            // "png" give "face.png".
                            if (string.IsNullOrEmpty(Path.GetExtension(filename)))
                            {
                                reFilename = reFilename + "." + ft;//加上后缀
                            }
                            // A file already on disk under the final name is reused, with only its
                            // name returned and no chunk requests sent.
                            if (File.Exists(Path.Combine(FileHandler.HeaderImagePath, reFilename)))
                            {
                                return reFilename;
                            }
                            //如果是因为中断文件下载可能会有残余文件需要删除
                            try
                            {
                                File.Delete(Path.Combine(FileHandler.HeaderImagePath, reFilename));
                            }
                            catch (Exception ex)
                            {
                            }
                            // The existence check above returns early, so CreateNew normally finds
                            // no file; if it does find one, it throws and the outer catch returns
                            // an empty result.
                            FileStream fileStream = new FileStream(Path.Combine(FileHandler.HeaderImagePath, reFilename), FileMode.CreateNew);

                            // totallength sums the ss values the server reports; hadsend counts
                            // the chunks written.
                            int totallength = 0;
                            int hadsend = 0;
                            JObject json = new JObject();

                            json.Add("cd", 1912);
                            String oi = LYUUID.randomUUID();
                            json.Add("oi", oi);
                            JObject json1 = new JObject();
                            json1.Add("fu", fu);
                            // The offset fo starts at 0, and the first size ss is the smaller of
                            // fs and fileSize.
                            json1.Add("fo", 0);
                            if (fileSize > fs)
                            {
                                json1.Add("ss", fs);
                            }
                            else
                            {
                                json1.Add("ss", fileSize);
                            }
                            json.Add("ct", json1);

                            // Sends one request per chunk. The loop ends only when totallength
                            // reaches fs, on a non-zero ak, or on an exception.
                            while (true)
                            {
                                dataPacketEncoder = new DataPacketEncoder(MessageType.FILEOPERREQ, false, json, null);
                                dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());

                                dataPacketEncoder.setMessageID(oi);
                                dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);

                                if (dataPacketDecoder == null || (dataPacketDecoder.getMessageType() != MessageType.FILEOPERRESP))
                                {
                                    throw new IOException("服务器连接哪去了！");
                                }

                                if (!dataPacketDecoder.isEncrypt())
                                {//必须回复加密
                                    throw new IOException("必须加密，不加密关闭！");
                                }

                                JObject tmpJobject1 = dataPacketDecoder.getJObject();

                                // The next ss is set before this reply's chunk is counted: if
                                // filesize times hadsend+1 exceeds fs, it is fs minus totallength,
                                // otherwise filesize. With filesize 102400 and fs 250000, after
                                // the third reply it is 250000 - 204800 = 45200.
                                json1.Remove("ss");

                                if (FileHandler.filesize * (hadsend + 1) > fs)
                                {
                                    json1.Add("ss", fs - totallength);
                                }
                                else
                                {
                                    json1.Add("ss", FileHandler.filesize);
                                }
                                json1.Remove("oi");
                                json1.Add("oi", LYUUID.randomUUID());
                                Log.Debug("文件下载" + json1.ToString());

                                int localrt1 = Convert.ToInt32(tmpJobject1["ak"].ToString());
                                JObject localjson1 = JObject.Parse(tmpJobject1["ct"].ToString());
                                // Only a reply with ak 0 is written and counted. Any other ak
                                // ends the download: the partial file is removed and "" is
                                // returned, as for a refused file info.
                                if (localrt1 == 0)
                                {

                                    fileStream.Write(dataPacketDecoder.getAttachment(), 0, dataPacketDecoder.getAttachment().Length);
                                    // The next offset is the latest reply's ss times the chunks
                                    // written, so two 102400-byte chunks give fo 204800.
                                    downLength = Convert.ToInt32(localjson1.GetValue("ss").ToString());
                                    json1.Remove("fo");
                                    hadsend++;
                                    json1.Add("fo", downLength * hadsend);
                                    totallength += Convert.ToInt32(localjson1.GetValue("ss").ToString());
                                    // Reaching or passing fs ends the loop, after which the file
                                    // is flushed and closed.
                                    if (fs <= totallength)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    fileStream.Close();
                                    File.Delete(Path.Combine(FileHandler.HeaderImagePath, reFilename));
                                    Log.Debug("数据下载失败" + tmpJobject1.ToString());
                                    return "";
                                }
                            }
                            fileStream.Flush();
                            fileStream.Close();

                            // This path returns the full path, unlike the reuse path above, which
                            // returns only the name.
                            return Path.Combine(FileHandler.HeaderImagePath, reFilename);
                        }
                    // This ak ends the download with an empty result and, unlike the default case,
                    // writes no log entry.
                    case 6100:
                        {
                            return "";
                        }
                    default:
                        {
                            Log.Debug("数据下载失败" + tmpJobject.ToString());
                            return "";
                        }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into an empty result, which the constructor
                // then writes to AVATARD.
                Log.Error("下载头像失败", e);
                return "";
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: panel1 holds the avatar, the text panels and both buttons. tipsinfo
        /// sits over the accept button's spot, so it shows in place of the buttons once they are
        /// hidden. This method also wires both click handlers and the name label's double-click.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblApproval = new System.Windows.Forms.Label();
            this.gbtnagree = new System.Windows.Forms.Button();
            this.gbtnRefuse = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tipsinfo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblverinfo = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblApproval
            // 
            this.lblApproval.AutoSize = true;
            this.lblApproval.BackColor = System.Drawing.Color.Transparent;
            this.lblApproval.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblApproval.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblApproval.ForeColor = System.Drawing.Color.FromArgb(106, 171, 228);
            this.lblApproval.Location = new System.Drawing.Point(0, 0);
            this.lblApproval.Name = "lblApproval";
            this.lblApproval.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lblApproval.Size = new System.Drawing.Size(37, 22);
            this.lblApproval.TabIndex = 0;
            this.lblApproval.Text = "ceshi";
            this.lblApproval.DoubleClick += new System.EventHandler(this.lblApproval_DoubleClick);
            // 
            // gbtnagree
            // 
            this.gbtnagree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnagree.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnagree.FlatAppearance.BorderSize = 0;
            this.gbtnagree.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnagree.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnagree.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.gbtnagree.Location = new System.Drawing.Point(477, 65);
            this.gbtnagree.Name = "gbtnagree";
            this.gbtnagree.Size = new System.Drawing.Size(80, 22);
            this.gbtnagree.TabIndex = 135;
            this.gbtnagree.Text = "加为好友";
            this.gbtnagree.UseVisualStyleBackColor = false;
            this.gbtnagree.Click += new System.EventHandler(this.gbtnagree_Click);
            // 
            // gbtnRefuse
            // 
            this.gbtnRefuse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnRefuse.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gbtnRefuse.FlatAppearance.BorderSize = 0;
            this.gbtnRefuse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnRefuse.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnRefuse.ForeColor = System.Drawing.Color.FromArgb(136, 136, 136);
            this.gbtnRefuse.Location = new System.Drawing.Point(389, 65);
            this.gbtnRefuse.Margin = new System.Windows.Forms.Padding(0);
            this.gbtnRefuse.Name = "gbtnRefuse";
            this.gbtnRefuse.Size = new System.Drawing.Size(80, 22);
            this.gbtnRefuse.TabIndex = 135;
            this.gbtnRefuse.Text = "拒绝";
            this.gbtnRefuse.UseVisualStyleBackColor = false;
            this.gbtnRefuse.Click += new System.EventHandler(this.gbtnRefuse_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(234, 251, 254);
            this.panel1.Controls.Add(this.gbtnRefuse);
            this.panel1.Controls.Add(this.tipsinfo);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.gbtnagree);
            this.panel1.Location = new System.Drawing.Point(10, 35);
            this.panel1.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.panel1.Size = new System.Drawing.Size(573, 100);
            this.panel1.TabIndex = 136;
            // 
            // tipsinfo
            // 
            this.tipsinfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tipsinfo.AutoSize = true;
            this.tipsinfo.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tipsinfo.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.tipsinfo.Location = new System.Drawing.Point(511, 67);
            this.tipsinfo.Name = "tipsinfo";
            this.tipsinfo.Size = new System.Drawing.Size(44, 17);
            this.tipsinfo.TabIndex = 138;
            this.tipsinfo.Text = "已添加";
            this.tipsinfo.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.lblverinfo);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Location = new System.Drawing.Point(58, 24);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(344, 71);
            this.panel2.TabIndex = 137;
            // 
            // lblverinfo
            // 
            this.lblverinfo.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblverinfo.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.lblverinfo.Location = new System.Drawing.Point(3, 28);
            this.lblverinfo.Name = "lblverinfo";
            this.lblverinfo.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lblverinfo.Size = new System.Drawing.Size(350, 43);
            this.lblverinfo.TabIndex = 2;
            this.lblverinfo.Text = "label3";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.lblApproval);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(344, 26);
            this.panel3.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(37, 0);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.label2.Size = new System.Drawing.Size(133, 22);
            this.label2.TabIndex = 1;
            this.label2.Text = "请求添加好友验证信息";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(10, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(36, 36);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 136;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.label1.Location = new System.Drawing.Point(112, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 23);
            this.label1.TabIndex = 137;
            this.label1.Text = "09-01 10:10";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UCApproval
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "UCApproval";
            this.Size = new System.Drawing.Size(593, 149);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
