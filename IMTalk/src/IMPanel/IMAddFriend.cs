/*
 * Lets the user look up another account by account or phone number, show its nickname and avatar,
 * and send it a friend request with a verification message. The form opens shrunk to the search
 * area and only grows to show the result panel after a search finds someone. A successful search
 * stores the found uid and avatar URL in fields that the OK handler reads to build the request.
 * The OK handler sends the request packet, checks the encrypted PUBACK reply and, if it is
 * accepted, writes a Verify record to the local database before closing with DialogResult.OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MIVATIX;
using MIVATIX.DBComm;
using IMComm.client;
using IMComm.database;
using IMComm.HttpsAction;
using IMComm.model;
using IMLog;
using IMSys;
using IMTalkDB;
using IMTalkDB.DBObject;
using IMTalk.Handler;
using Newtonsoft.Json.Linq;
using IMComm.remotecall;

namespace IMTalk.IMPanel
{
    public partial class IMAddFriend : IMTalk.IMControls.UCPanel
    {
        /// <summary>
        /// Avatar URL of the most recent search hit, exposed through auUrl and copied into the
        /// Friends record built on acceptance.
        /// </summary>
        private string auurl;

        /// <summary>
        /// Set only after the server accepts a request (ak equals "0"), so a caller reading it
        /// after DialogResult.OK gets null if the reply carried any other ak.
        /// </summary>
        public Verify verify;

        public string auUrl
        {
            get { return auurl; }
            set { auurl = value; }
        }

        /// <summary>
        /// 好友的uid
        /// </summary>
        private long frienduid = -1;
        /// <summary>
        /// The order of steps matters: centering uses the full designer height, and the height is
        /// reduced afterwards.
        /// </summary>
        public IMAddFriend()
        {
            InitializeComponent();

            //居中显示
            this.Location = new System.Drawing.Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);

            //窗体阴影
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            // Replaces the designer's placeholder text with a greeting built from the signed-in
            // user's nickname, and the empty-result branch of a search restores the same text.
            this.stxtInfo.SkinTxt.Text = "我是" + IMSocketContext.GetCurrentUser.CurrentUser.NICK;

            //查找好友 - 回调方法
            DownFileTask.OnQueryFriendsPic += DownFileTask_OnDownEvent;
            // Removes the handler when the form is disposed, so the static event no longer holds
            // this form or calls BeginInvoke on a destroyed window.
            this.Disposed += (s, e) => DownFileTask.OnQueryFriendsPic -= DownFileTask_OnDownEvent;

            // Hides the result panel at first: with the designer's 350-pixel height, 350 − 194 =
            // 156, which is the 8-pixel title strip plus the 148-pixel search panel. A search
            // restores it with +194.
            this.Height -= 194;
        }

        /// <summary>
        /// Reacts only to notifications with file type 11, taking the downloaded file path from the
        /// "varpath" key and loading it into the avatar box.
        /// </summary>
        private void DownFileTask_OnDownEvent(int filetype, System.Collections.Hashtable hashtable)
        {
            if (filetype == 11)
            {
                SafeInvoke sp = delegate
                {
                    string varPath = hashtable["varpath"].ToString();
                    this.spicself.Image = FileHandler.GetImg(varPath, VarType.s_Download);
                };
                // BeginInvoke runs the image update on the form's UI thread without blocking the
                // thread that raised the event.
                this.BeginInvoke(sp);
            }
        }

        /// <summary>
        /// Draws a one-pixel black outline around the form.
        /// </summary>
        private void IMAddFriend_Paint(object sender, PaintEventArgs e)
        {
            Pen p1 = new Pen(Color.FromArgb(0, 0, 0));
            e.Graphics.DrawRectangle(p1, 0, 0, this.Width - 2, this.Height - 2);
        }

        /// <summary>
        /// Sends an add-friend PUBLISH request for the account found by the last search. Any
        /// failure shows its message and keeps the dialog open, while every other path closes it
        /// with OK.
        /// </summary>
        private void gbtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (frienduid <= 0)
                {
                    MessageBox.Show("请确定好友账号信息", "提示", MessageBoxButtons.OK);
                    return;
                }
                //验证该用户是否已经好友了
                Friends fr = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID((int)frienduid);
                // This re-checks the local friend table because a search that found an existing
                // friend still leaves frienduid set.
                if (fr != null)
                {
                    MessageBox.Show("对方已经是您的好友", "提示", MessageBoxButtons.OK);
                    return;
                }

                // The same random id goes into the body as "oi" and becomes the packet's message
                // id, so the reply can be paired with this request.
                string msgid = LYUUID.randomUUID();

                String nickname = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                JObject body = new JObject();
                body.Add("oi", msgid);
                body.Add("cd", 13);

                JObject ct = new JObject();
                
                // The content carries the target uid, the sender's account, avatar and nickname,
                // and the verification text typed by the user.
                ct.Add("ui", frienduid);
                ct.Add("acc", IMSocketContext.GetCurrentUser.CurrentUser.ACC);
                ct.Add("au", IMSocketContext.GetCurrentUser.CurrentUser.AVATAR);
                ct.Add("nm", IMSocketContext.GetCurrentUser.CurrentUser.NICK);
                ct.Add("vfd", this.stxtInfo.SkinTxt.Text);

                body.Add("ct", ct);

                DataPacketEncoder dataPacket = new DataPacketEncoder(MessageType.PUBLISH, false, body, null);
                // The packet is encrypted with the current session's AES key and IV before it is
                // sent.
                dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                dataPacket.setMessageID(msgid);
                //传输数据并解码服务器的响应
                DataPacketDecoder rspPubAckPacket = MessageDispatcher.transMessage(dataPacket);
                // Any exception thrown in this try lands in the outer catch, which shows it and keeps
                // the dialog open.
                if (rspPubAckPacket == null || rspPubAckPacket.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (rspPubAckPacket.isEncrypt() != true)
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                //分解返回的消息
                JObject all = rspPubAckPacket.getJObject();
                //验证a标志
                if (all["ak"] != null && all["ak"].ToString().Equals("0"))
                {
                    // The record takes its nickname from the result label and its avatar from the
                    // URL of the last search, with status "3" and the update time equal to the
                    // creation time.
                    Friends friend = new Friends();
                    friend.CRTTIME = new DateTime().ToString("yyyyMMddHHmmss");
                    friend.AVATARD = auurl;
                    friend.FRIENDID = Convert.ToInt32(frienduid);
                    friend.FRIENDNACKNAME = this.slblAccNick.Text;
                    friend.REMARK = "";
                    friend.STAT = "3";
                    friend.UPTIME = friend.CRTTIME;


                    // FROMUID and UID both hold the target uid, and the record is marked unread
                    // with status 3.
                    verify = new Verify();
                    verify.FROMUID = Convert.ToInt32(frienduid);
                    verify.MI = LYUUID.randomUUID();
                    verify.READED = 0;
                    verify.ST = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    verify.VFD = "添加好友";
                    verify.UID = Convert.ToInt32(frienduid);
                    verify.STATUS = 3;

                    //存储到本地数据库
                    try
                    {
                        // Upserts by uid: an existing Verify row for this user is updated,
                        // otherwise a new one is inserted.
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        if (IMTalkDBDAO.BizDb.DaoVerify.getVerify(verify.UID) != null)
                        {
                            IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(verify);
                        }
                        else
                        {
                            IMTalkDBDAO.BizDb.DaoVerify.Insert(verify);
                        }
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // A database failure is rolled back and swallowed here, so the dialog
                        // still closes with OK after a request the server has accepted.
                        IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        // The transaction is released whether the commit succeeded or failed.
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK);
                return;
            }

            // Reached when frienduid was valid, the target was not already a friend and no
            // exception escaped, including replies whose ak is not "0".
            this.DialogResult = DialogResult.OK;
        }

        private void gbtnCancel_Click(object sender, EventArgs e)
        {
            
            // The form closes as Cancel without sending anything.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Looks up the entered account and fills the result area. It repeats search() step for
        /// step, except that it also clears the OK button's text colour and guards the tip label
        /// against a null nickname.
        /// </summary>
        private void gbtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                this.panel5.Visible = false;
                // Each search first clears the earlier "already a friend" state: the tip is hidden
                // and OK is enabled again.
                this.gbtnOk.Enabled = true;
                if (string.IsNullOrEmpty(this.stxtFriendid.SkinTxt.Text))
                {
                    MessageBox.Show("请输入账号信息", "提示", MessageBoxButtons.OK);
                    return;
                }
                AccUserInfoAction search = new AccUserInfoAction();
                search.exc(this.stxtFriendid.SkinTxt.Text);
                // A failed lookup only shows a message, so the previous frienduid and display stay
                // as they were.
                if (search.IsSucess)
                {
                    if (search.AccUserInfoList.Count <= 0)
                    {
                        MessageBox.Show("没有查到账号的信息", "提示", MessageBoxButtons.OK);
                        this.spicself.Image = IMTalk.Properties.Resources.默认头像;
                        this.slblAccNick.Text = "昵称";
                        this.stxtInfo.SkinTxt.Text = "我是" + IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                        frienduid = -1;
                    }
                    else
                    {
                        // Grows the form back by 194 pixels just once. For example, 156 becomes
                        // 350, and later hits at 350 are above 340, so the height is not added
                        // twice.
                        if (this.Height <= 340)
                        {
                            this.Height += 194;
                        }
                        // Only the first entry of the result list is used.
                        this.slblAccNick.Text = search.AccUserInfoList[0].nm;
                        try
                        {
                            // An avatar that is empty or fails to load leaves the default image or
                            // the image already shown, because load errors are swallowed.
                            if (!string.IsNullOrEmpty(search.AccUserInfoList[0].au))
                            {
                                this.spicself.Image = FileHandler.GetImg(search.AccUserInfoList[0].au, VarType.s_Download);
                            }
                            else
                            {
                                this.spicself.Image = IMTalk.Properties.Resources.默认头像;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // frienduid is stored before the friend check, so the OK handler still
                        // sees this uid even when the target is already a friend.
                        frienduid = search.AccUserInfoList[0].uid;
                        auurl = search.AccUserInfoList[0].AuUrl;
                        //验证该用户是否已经好友了
                        Friends fr = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID((int)frienduid);
                        // For an existing friend, the warning strip shows the nickname next to the
                        // fixed warning text and OK is disabled.
                        if (fr != null)
                        {
                            this.panel5.Visible = true;
                            this.lbltips.Text = this.slblAccNick.Text ?? "";
                            this.gbtnOk.Enabled = false;
                            this.gbtnOk.ForeColor = Color.Transparent;
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("请输入账号信息有误，请重新输入", "提示", MessageBoxButtons.OK);
                    return;
                }
                
            }
            catch(Exception ex)
            {
                // Unexpected errors during the search are only logged, so the user sees no
                // message.
                Log.Error("输入的账号信息有错",ex);
            }



        }
        //对好友请求加瑛
        private void agreeFriends(long uid, int session)
        {

            //处理，请求消息 ,向服务器发送加联系人请求(PUBLISH)
            //组织请求包体
            String msgIden = LYUUID.randomUUID();
            JObject body = new JObject();
            body.Add("oi", msgIden);
            body.Add("cd", 207);

            JObject ctBody = new JObject();
            ctBody.Add("uid", uid);
            body.Add("ct", ctBody);

            //发送数据
            DataPacketEncoder dataPacket = new DataPacketEncoder(MessageType.PUBLISH, false, body, null);
            dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            dataPacket.setMessageID(msgIden);
            //传输数据并解码服务器的响应
            DataPacketDecoder rspPubAckPacket = MessageDispatcher.transMessage(dataPacket);
            if (rspPubAckPacket == null || rspPubAckPacket.getMessageType() != MessageType.PUBACK)
            {
                throw new IOException("服务器连接哪去了！");
            }
            if (rspPubAckPacket.isEncrypt() != true)
            {
                throw new IOException("必须加密，不加密关闭！");
            }
            //分解返回的消息
            JObject all = rspPubAckPacket.getJObject();
            //验证a标志
            if (all["ak"] != null && all["ak"].ToString().Equals("0"))
            {
                String omsgIden = all["oi"].ToString();
                // "nm", "acc" and "ph" are read without a presence check, while "sex", "em", "au",
                // "ln", "dp" and "sn" are applied only when they are present.
                JObject jobj = JObject.Parse(all["ct"].ToString());
                if (jobj == null)
                {
                    throw new IOException("获取我的用户信息无属性ct");
                }

                User user = new User();
                user.setUserID(uid);
                user.setNick(jobj["nm"].ToString());
                if (user.getNick() == null)
                {
                    throw new IOException("获取我的用户信息无属性nm");
                }
                user.setAccount(jobj["acc"].ToString());
                if (user.getAccount() == null)
                {
                    throw new IOException("获取我的用户信息无属性acc");
                }
                if (jobj["sex"] != null)
                    user.setSex(jobj["sex"].ToString());

                user.setPhone(jobj["ph"].ToString());
                if (user.getPhone() == null)
                {
                    throw new IOException("获取我的用户信息无属性ph");
                }
                if (jobj["em"] != null)
                    user.setEmail(jobj["em"].ToString());
                if (jobj["au"] != null)
                {
                    user.setAvatar(jobj["au"].ToString());
                    // Queues the avatar for the background downloader (URL, type flags and
                    // account) and signals its wait handle so the download starts.
                    Hashtable _hashtable = new Hashtable();
                    _hashtable.Add("fu", jobj["au"].ToString());
                    _hashtable.Add("futype", 1);
                    _hashtable.Add("usertype", 7);
                    _hashtable.Add("acc", jobj["acc"].ToString());
                    DownFileTask.downfileQueue.Enqueue(_hashtable);
                    DownFileTask.downfileEvent.Set();
                }
                if (jobj["ln"] != null)
                    user.setLanguage(jobj["ln"].ToString());
                else if (user.getLanguage() == null)
                {
                    // Falls back to the language code "hw" when the reply has no "ln" and the user
                    // has no language yet.
                    user.setLanguage("hw");
                }
                if (jobj["dp"] != null)
                    user.setDeptID(long.Parse(jobj["dp"].ToString()));
                if (jobj["sn"] != null)
                    user.setSignInfo(jobj["sn"].ToString());
              
                Contacter lmb = new Contacter();
                lmb.setFriendID(user.getUserID());
                lmb.setSessionID(session);
                lmb.setUser(user);
                //保存到数据库
                LocalData.saveContacter(lmb);
            }
        }

        /// <summary>
        /// Both the close and minimize boxes use these two handlers, so the cast is on sender: red
        /// while the pointer is over the box, transparent once it leaves.
        /// </summary>
        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            pb.BackColor = Color.Red;
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            pb.BackColor = Color.Transparent;
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            // Disposing closes the form directly without setting a DialogResult, and this also
            // triggers the unsubscribe registered in the constructor.
            this.Dispose();
        }

        /// <summary>
        /// The designer attaches this to the title strip and both panels, so mouse-down over them
        /// runs the UCPanel base handling. The coordinates in e are relative to the panel that
        /// raised the event.
        /// </summary>
        private void PanTitle_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private void panel3_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        private void stxtFriendid_KeyPress(object sender, KeyPressEventArgs e)
        {
            check(e);
        }
        /// <summary>
        /// Marks any typed character found in SysHelp.charstr as handled, which keeps it out of the
        /// text box.
        /// </summary>
        public void check(KeyPressEventArgs e)
        {
            foreach (char ia in SysHelp.charstr)
            {
                if (e.KeyChar == ia)
                {
                    e.Handled = true;
                }
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The small icon inside the search box clears the entered account.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.stxtFriendid.SkinTxt.Text = "";
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void stxtFriendid_SkinTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Pressing Enter in the account box runs the same lookup as the search button.
        /// </summary>
        private void stxtFriendid_SkinTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                search();
            }
        }
        /// <summary>
        /// Same flow as gbtnSearch_Click: validates the input, queries the server, fills in or
        /// resets the result fields and frienduid, and flags targets who are already friends.
        /// </summary>
        private void search()
        {
            try
            {
                this.panel5.Visible = false;
                this.gbtnOk.Enabled = true;
                if (string.IsNullOrEmpty(this.stxtFriendid.SkinTxt.Text))
                {
                    MessageBox.Show("请输入账号信息", "提示", MessageBoxButtons.OK);
                    return;
                }
                AccUserInfoAction search = new AccUserInfoAction();
                search.exc(this.stxtFriendid.SkinTxt.Text);
                if (search.IsSucess)
                {
                    if (search.AccUserInfoList.Count <= 0)
                    {
                        MessageBox.Show("没有查到账号的信息", "提示", MessageBoxButtons.OK);
                        this.spicself.Image = IMTalk.Properties.Resources.默认头像;
                        this.slblAccNick.Text = "昵称";
                        this.stxtInfo.SkinTxt.Text = "我是" + IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                        frienduid = -1;
                    }
                    else
                    {
                        if (this.Height <= 340)
                        {
                            this.Height += 194;
                        }
                        this.slblAccNick.Text = search.AccUserInfoList[0].nm;
                        try
                        {
                            if (!string.IsNullOrEmpty(search.AccUserInfoList[0].au))
                            {
                                this.spicself.Image = FileHandler.GetImg(search.AccUserInfoList[0].au, VarType.s_Download);
                            }
                            else
                            {
                                this.spicself.Image = IMTalk.Properties.Resources.默认头像;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        frienduid = search.AccUserInfoList[0].uid;

                        auurl = search.AccUserInfoList[0].AuUrl;
                        //验证该用户是否已经好友了
                        Friends fr = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID((int)frienduid);
                        if (fr != null)
                        {
                            this.panel5.Visible = true;
                            this.lbltips.Text = this.slblAccNick.Text;
                            this.gbtnOk.Enabled = false;
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("请输入账号信息有误，请重新输入", "提示", MessageBoxButtons.OK);
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Error("输入的账号信息有错", ex);
            }
        }
    }
}
