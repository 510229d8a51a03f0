/*
 * Shows one pending friend request and lets the user accept or decline it. The constructor loads
 * the stored request record and the requester's profile, falls back to a server FRIEND query and
 * then to an empty record, fills the labels, and hides the buttons for requests already answered.
 * Load then queues the avatar download, whose completion arrives through DownFileTask's event and
 * is posted to the UI thread. Each button reloads the request and sends an APPROVAL packet through
 * AddApproval, which on acceptance also fetches and saves the new contact via agreeFriends. Only
 * on success does a button write the request back in a local transaction and close with OK. All
 * three server calls build the same encrypted PUBLISH packet and accept only an encrypted PUBACK
 * reply whose ak is "0".
 */
using IMComm;
using IMComm.client;
using IMComm.database;
using IMComm.model;
using IMComm.remotecall;
using IMSys;
using IMTalk.Handler;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using Lanletec.EAP.DB.SQLite;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// Dialog for one pending friend request, keyed by the requester's account id; shows the
    /// requester's details and sends the accept or decline to the server.
    /// </summary>
    public class AddFriendsInfo : UCPanel
    {
        /// <summary>
        /// The requester's id exactly as passed in. Both buttons use it to reload the request
        /// record, and Load sends it as the "acc" entry of the download request.
        /// </summary>
        private string acc;
        /// <summary>
        /// The request record loaded once by the constructor, used only for button visibility and
        /// the lblVery text. The buttons reload their own copy before writing.
        /// </summary>
        private Verify verify;
        /// <summary>
        /// The record behind the labels. It comes from the local user table, else from
        /// queryFriends, else is a new empty User, so it is non-null once the constructor finishes.
        /// </summary>
        private MIVATIX.DBComm.DBObject.User user;
        private IContainer components = null;
        private PictureBox PBClose;
        private PictureBox PBMin;
        private PictureBox picAvr;
        private Panel panel1;
        private Label lblnick;
        private Label label2;
        private Label lblphone;
        private Label lblVery;
        private Label lblAddress;
        private Button gbtnagree;
        private Button gbtnRefuse;
        private Panel panel2;
        /// <summary>
        /// Steps run in a fixed order: controls are created first, then data is loaded, then the
        /// labels are filled. A verification record must exist for _acc, because verify.READED is
        /// read without a null check.
        /// </summary>
        public AddFriendsInfo(string _acc)
        {
            this.InitializeComponent();
            // Centres on the primary screen with integer division, e.g. 1920x1080 with a 375x342
            // client gives (772, 369).
            this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);

            // OR-ing in CS_DropSHADOW keeps the existing class
            // styles and adds the shadow.
            SetClassLong(Handle, GCL_STYLE, GetClassLong(Handle, GCL_STYLE) | CS_DropSHADOW);

            acc = _acc;
            // _acc must parse as an int for the local lookup and as a long for the server query,
            // or the constructor throws.
            verify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(_acc);
            // The same id is converted here to int and in queryFriends to long. A non-numeric _acc
            // therefore throws here, before any server call.
            user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(_acc));
            if (user == null)
            {
                // The requester is not stored locally yet, so their details are fetched from the
                // server before any label is filled.
                queryFriends(_acc);
                // A query the server refuses leaves no record. An empty one lets the dialog open,
                // so the request can still be answered.
                if (user == null)
                {
                    user = new MIVATIX.DBComm.DBObject.User();
                }
            }
            // A non-zero READED marks a request that was already accepted or declined, so it
            // cannot be answered twice.
            if (verify.READED != 0)
            {
                gbtnagree.Visible = false;
                gbtnRefuse.Visible = false;
            }
            else
            {
                gbtnagree.Visible = true;
                gbtnRefuse.Visible = true;
            }
            // Subscribed before Load queues the avatar download, so the reply cannot arrive
            // unhandled.
            DownFileTask.OnQueryFriendsPic += new QueryFriendsPic(this.DownFileTask_OnDownEvent);
            try
            {

                // A missing or unreadable avatar file keeps the designer's default image instead
                // of failing the dialog.
                picAvr.Image = FileHandler.GetImg(user.AVATARD, VarType.SCREEN);
            }
            catch (Exception)
            {

            }
            // Concatenating a null ADDRESS yields just the prefix. For example, ADDRESS "X" gives
            // "地址:X" and null gives "地址:".
            lblAddress.Text = "地址:" + user.ADDRESS;
            lblnick.Text = user.NICK;
            lblphone.Text = user.PHONE;
            // VFD holds the request's message text; accepting or declining appends a status line
            // to it.
            lblVery.Text = verify.VFD;
        }

        /// <summary>
        /// Only CLIENT_USER_INFO downloads, the type queued in Load, replace the avatar.
        /// BeginInvoke posts the image change to the UI thread, since the event may be raised
        /// elsewhere.
        /// </summary>
        private void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)
        {
            // The filter checks only the download type, not the account. Any CLIENT_USER_INFO
            // completion that raises the event updates this dialog's picture.
            SafeInvoke del;
            if (filetype == (int)DownType.CLIENT_USER_INFO)
            {
                del = delegate ()
                {
                    // "varpath" is read inside the posted delegate, so the lookup and the image
                    // load both run on the UI thread.
                    string path = hashtable["varpath"].ToString();
                    picAvr.Image = FileHandler.GetImg(path, VarType.SCREEN);
                };
                BeginInvoke(del);
            }
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Closes by disposing the form directly; no DialogResult is set on this path.
        /// </summary>
        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Hover feedback for the minimise icon: red while the pointer is over it, transparent when
        /// it leaves. Both handlers colour PBMin itself, whatever the sender is.
        /// </summary>
        private void PBMin_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pbox = (PictureBox)sender;
            PBMin.BackColor = Color.Red;
        }

        private void PBMin_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pbox = (PictureBox)sender;
            PBMin.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Same hover pattern for the close icon, colouring PBClose directly.
        /// </summary>
        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pbox = (PictureBox)sender;
            PBClose.BackColor = Color.Transparent;
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pbox = (PictureBox)sender;
            PBClose.BackColor = Color.Red;
        }

        /// <summary>
        /// Accepting: the server call comes first, and the request is marked handled locally only
        /// after the server acknowledges it.
        /// </summary>
        private void gbtnagree_Click(object sender, EventArgs e)
        {
            // The outer try also covers the reload and AddApproval. Any exception there leaves the
            // record unchanged and DialogResult unset.
            try
            {
                // Reloaded from the database rather than taken from the field, so the update
                // writes the latest stored record.
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(acc);
                // AddApproval returns only 1 or 0, so ack > 0 means the server answered ak "0"
                // and, for an accept, agreeFriends finished.
                long ack = AddApproval(sysnotify, 0);
                if (ack > 0)
                {
                    // The "\r\n" prefix puts the status on its own line. The next opening of this
                    // request shows the original message followed by the status in lblVery.
                    sysnotify.VFD += "\r\n已经同意";
                    try
                    {
                        // Setting READED to 1 hides the buttons the next time this request is
                        // opened.
                        sysnotify.READED = 1;
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
                        IMTalkDBDAO.BizDb.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        // A failed local update is rolled back and the dialog still closes with
                        // OK, since the server has already recorded the decision.
                        IMTalkDBDAO.BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        // Release runs after either Commit or Rollback, so the transaction is
                        // ended on both paths.
                        IMTalkDBDAO.BizDb.ReleaseTransaction();
                    }

                    // OK is set only after server success; on any failure the dialog stays open
                    // and can be retried.
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Declining: same sequence as accepting, with action code 1 instead of 0.
        /// </summary>
        private void gbtnRefuse_Click(object sender, EventArgs e)
        {
            try
            {
                // Reloaded for the same reason as in the accept handler: the write-back uses the
                // stored record, not the constructor's copy.
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(acc);
                // Action code 1 makes AddApproval skip agreeFriends and only show its decline
                // message, so no contact is created.
                long ack = AddApproval(sysnotify, 1);
                if (ack > 0)
                {
                    sysnotify.VFD += "\r\n已经拒绝";
                    sysnotify.READED = 1;
                    // Only the decline path sets STATUS, to 2. The accept path writes the record
                    // with its stored STATUS.
                    sysnotify.STATUS = 2;
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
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

                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Fetches the requester's profile from the server. IOException if there is no PUBACK or
        /// the reply is unencrypted; when ak is not "0", this.user is left unchanged.
        /// </summary>
        private void queryFriends(string friendid)
        {
            // long.Parse throws FormatException for a non-numeric id. The constructor's earlier
            // Convert.ToInt32 has already rejected such ids, though.
            long id = long.Parse(friendid);
            string objid;
            // The same random id goes into the body's "oi" and into the packet's message id.
            objid = LYUUID.randomUUID();
            JObject json = new JObject();
            json.Add("oi", objid);
            // Code FRIEND with ct {"uid": id} asks the server for one user's profile.
            json.Add("cd", (int)CD.FRIEND);
            JObject cti = new JObject();
            cti.Add("uid", id);
            json.Add("ct", cti);
            // A PUBLISH packet, encrypted with the session's AES key and IV before it is handed to
            // the dispatcher.
            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
            encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            encoder.setMessageID(objid);
            // transMessage returns the reply decoder directly, so this method waits for the server
            // before the dialog is built.
            DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);

            if (decoder == null || decoder.getMessageType() != MessageType.PUBACK)
            {
                throw new System.IO.IOException("服务器连接哪去了！");
            }
            if (!decoder.isEncrypt())
            {
                throw new System.IO.IOException("必须加密，不加密关闭！");
            }
            JObject back = decoder.getJObject();
            // Comparing the string form accepts both a numeric 0 and a string "0". For example, a
            // JSON integer 0 gives "0" from ToString.
            if (back["ak"] != null && back["ak"].ToString().Equals("0"))
            {
                String cin = back["oi"].ToString();
                // ct arrives as a nested object and is parsed from its string form into a JObject
                // for field lookups.
                JObject ct = JObject.Parse(back["ct"].ToString());
                if (ct == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性ct");
                }
                // A staging model for the reply. Only the fields copied at the end reach the
                // dialog.
                IMComm.model.User user = new IMComm.model.User();
                // Convert.ToInt32 throws OverflowException for ids beyond the int range, although
                // the request sends the id as a long.
                user.setUserID(Convert.ToInt32(id));
                // nm, acc and ph are read unconditionally. sex, em, au, ln, dp and sn are each
                // read only when present.
                user.setNick(ct["nm"].ToString());
                if (user.getNick() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性nm");
                }
                user.setAccount(ct["acc"].ToString());
                if (user.getAccount() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性acc");
                }
                if (ct["sex"] != null)
                {
                    user.setSex(ct["sex"].ToString());
                }
                user.setPhone(ct["ph"].ToString());
                if (user.getPhone() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性ph");
                }
               
                if (ct["em"] != null)
                {
                    user.setEmail(ct["em"].ToString());
                }
                if (ct["au"] != null)
                {
                    user.setAvatar(ct["au"].ToString());
                }
                if (ct["ln"] != null)
                {
                    user.setLanguage(ct["ln"].ToString());
                }
                else if (user.getLanguage() == null)
                {
                    // "hw" is applied only when the reply has no ln and the model has no language
                    // yet.
                    user.setLanguage("hw");
                }
                if (ct["dp"] != null)
                {
                    // dp is parsed as a long; a non-numeric value throws FormatException out of
                    // queryFriends.
                    user.setDeptID(long.Parse(ct["dp"].ToString()));
                }
                if (ct["sn"] != null)
                {
                    user.setSignInfo(ct["sn"].ToString());
                }
                Contacter ctr = new Contacter();

                ctr.setFriendID(user.getUserID());
              
                // Nickname, account, phone, address and avatar are copied into the record the
                // dialog displays.
                this.user = new MIVATIX.DBComm.DBObject.User();
                this.user.NICK = user.getNick();
                this.user.AVATARD = user.getAvatarDownload();
                this.user.ACC = user.getAccount();
                this.user.PHONE = user.getPhone();
                this.user.ADDRESS = user.getAddress();
                this.user.AVATAR = user.getAvatar();
            }
        }
        /// <summary>
        /// ac is 0 to accept and 1 to decline. Returns 1 only when the server answers ak "0" and
        /// the follow-up steps finish; any exception or refusal returns 0.
        /// </summary>
        private long AddApproval(Verify sysnotify, int ac)
        {
            // The single catch turns every failure here into 0. That includes network errors, a
            // missing field and exceptions from agreeFriends. A failure raised before the reply is
            // read shows no message.
            try
            {
                // req: {"oi":"28d54c89838d4e51b329efb831fcd3db","cd":15,"ct":{"ac":0,"rui":"13"}}    ret  {"oi":"28d54c89838d4e51b329efb831fcd3db","ak":0,"ad":null,"ct":{"si":1}}
                string objid;
                objid = LYUUID.randomUUID();
                JObject json = new JObject();
                json.Add("oi", objid);
                json.Add("cd", (int)CD.APPROVAL);
                JObject cti = new JObject();
                // ac is forwarded unchanged as the action code; the click handlers pass only 0 or
                // 1.
                cti.Add("ac", ac);
                // rui is the requester's uid taken from the stored request, not the constructor's
                // acc string.
                cti.Add("rui", sysnotify.FROMUID);
                json.Add("ct", cti);
                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
                encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(objid);
                DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);

                if (decoder == null || decoder.getMessageType() != MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (!decoder.isEncrypt())
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }
                JObject back = decoder.getJObject();
                if (back["ak"] != null && back["ak"].ToString().Equals("0"))
                {
                    // Only an acceptance creates a local contact. si is the session id, 0 when the
                    // reply omits it.
                    if (ac == 0)
                    {
                        JObject ct = JObject.Parse(back["ct"].ToString());
                        int session = 0;
                        if (ct["si"] != null)
                        {
                            // si is read through its string form. For example, the sample reply
                            // {"si":1} gives session 1.
                            session = Convert.ToInt32(ct["si"].ToString());
                        }
                        // If this throws, AddApproval returns 0 even though the server has already
                        // accepted, so the request is not marked handled locally.
                        agreeFriends(sysnotify.FROMUID, session);
                        // The message box blocks until dismissed. The click handler's local update
                        // and the OK result wait for it.
                        MessageBox.Show("用户添加成功", "提示");
            
                    }
                    else
                    {
                        MessageBox.Show("已拒绝", "提示");
                    }
                }
                else
                {
                    // With "ad":null, as in the sample reply, ToString gives "", so the box shows
                    // only the failure text. If "ad" is absent entirely, the call throws, the
                    // catch returns 0 and no box appears.
                    MessageBox.Show("用户添加失败" + back["ad"].ToString(), "提示");
                    return 0;
                }
            }
            catch (Exception)
            {
                // Any exception, whether thrown before or after the server accepted, reaches the
                // caller as 0.
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Fetches the new friend's profile and saves it as a local contact bound to the given
        /// session id; the throw conditions match queryFriends.
        /// </summary>
        private void agreeFriends(long uid,int session)
        {
            // Builds the same FRIEND profile request as queryFriends, with the uid sent as the
            // long taken from the request record.
            string objid;
            objid = LYUUID.randomUUID();
            JObject json = new JObject();
            json.Add("oi", objid);
            json.Add("cd", (int)CD.FRIEND);
            JObject cti = new JObject();
            cti.Add("uid", uid);
            json.Add("ct", cti);
            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
            encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            encoder.setMessageID(objid);
            DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);

            if (decoder == null || decoder.getMessageType() != MessageType.PUBACK)
            {
                throw new System.IO.IOException("服务器连接哪去了！");
            }
            if (!decoder.isEncrypt())
            {
                throw new System.IO.IOException("必须加密，不加密关闭！");
            }
            JObject back = decoder.getJObject();
            if (back["ak"] != null && back["ak"].ToString().Equals("0"))
            {
                String cin = back["oi"].ToString();
                JObject ct = JObject.Parse(back["ct"].ToString());
                if (ct == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性ct");
                }
                IMComm.model.User user = new IMComm.model.User();
                // The uid is stored as given, without the int conversion queryFriends applies.
                user.setUserID(uid);
                user.setNick(ct["nm"].ToString());
                if (user.getNick() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性nm");
                }
                user.setAccount(ct["acc"].ToString());
                if (user.getAccount() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性acc");
                }
                if (ct["sex"] != null)
                {
                    user.setSex(ct["sex"].ToString());
                }
                user.setPhone(ct["ph"].ToString());
                if (user.getPhone() == null)
                {
                    throw new System.IO.IOException("获取我的用户信息无属性ph");
                }
                if (ct["em"] != null)
                {
                    user.setEmail(ct["em"].ToString());
                }
                if (ct["au"] != null)
                {
                    user.setAvatar(ct["au"].ToString());

                    // Queued as USER_AVATAR, not the CLIENT_USER_INFO type that this dialog's
                    // handler reacts to.
                    Hashtable hashtab = new Hashtable();
                    // Same keys as the request Load builds: fu is the avatar reference, futype the
                    // file kind, usertype the download category and acc the owner's account.
                    hashtab.Add("fu", ct["au"].ToString());
                    hashtab.Add("futype", (int)SSType.PIC);
                    hashtab.Add("usertype", (int)DownType.USER_AVATAR);
                    hashtab.Add("acc", ct["acc"].ToString());
                    DownFileTask.downfileQueue.Enqueue(hashtab);
                    // Enqueue comes before Set so the signalled worker finds the item already
                    // queued.
                    DownFileTask.downfileEvent.Set();
                }
                if (ct["ln"] != null)
                {
                    user.setLanguage(ct["ln"].ToString());
                }
                else if (user.getLanguage() == null)
                {
                    user.setLanguage("hw");
                }
                if (ct["dp"] != null)
                {
                    user.setDeptID(long.Parse(ct["dp"].ToString()));
                }
                if (ct["sn"] != null)
                {
                    user.setSignInfo(ct["sn"].ToString());
                }
                Contacter ctr = new Contacter();

                // The contact links the friend id, the session id from the APPROVAL reply and the
                // full profile model.
                ctr.setFriendID(user.getUserID());
                // A reply without si stores session 0, as set in AddApproval.
                ctr.setSessionID(session);
              
                ctr.setUser(user);
               
                // Nothing is saved when ak is not "0".
                LocalData.saveContacter(ctr);
            }

        }

        /// <summary>
        /// Requests the requester's avatar; user must already be set by the constructor, because
        /// its AVATAR is read here.
        /// </summary>
        private void AddFriendsInfo_Load(object sender, EventArgs e)
        {

            Hashtable avatarfiletablenew = new Hashtable();
            // For an empty fallback record, AVATAR is null. Hashtable accepts null values, so the
            // request is still queued with a null fu.
            avatarfiletablenew.Add("fu", user.AVATAR);
            avatarfiletablenew.Add("futype", (int)SSType.PIC);
            // CLIENT_USER_INFO is the type DownFileTask_OnDownEvent filters on, so this download's
            // completion updates picAvr.
            avatarfiletablenew.Add("usertype", (int)DownType.CLIENT_USER_INFO);
            avatarfiletablenew.Add("acc", acc);
            DownFileTask.downfileQueue.Enqueue(avatarfiletablenew);
            // Enqueue before Set, as in agreeFriends, so the woken worker sees the new entry.
            DownFileTask.downfileEvent.Set();
        }
        #region 移动窗体元素
        private void AddFriendsInfo_MouseDown(object sender, MouseEventArgs e)
        {
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// Disposes the designer container when present, then the base form. PBClose_Click reaches
        /// this through Dispose().
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 窗体设计器生成的代码
        /// <summary>
        /// Lays out a 375x342 client: a title strip with the caption and the minimise and close
        /// icons, the avatar and request text side by side, three detail labels below, and the two
        /// buttons at the bottom. panel2 fills the form with a single border and is added last,
        /// which puts it at the back of the z-order. panel1 at (1,1) with width 373 leaves one
        /// pixel of that border visible on each side, since 375 - 373 = 2.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddFriendsInfo));
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.picAvr = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.lblnick = new System.Windows.Forms.Label();
            this.lblphone = new System.Windows.Forms.Label();
            this.lblVery = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.gbtnagree = new System.Windows.Forms.Button();
            this.gbtnRefuse = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAvr)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PBClose
            // 
            this.PBClose.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(339, 8);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 18);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 134;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
            this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(306, 8);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(20, 18);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 135;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBMin_MouseLeave);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBMin_MouseEnter);
            // 
            // picAvr
            // 
            this.picAvr.Image = ((Image)(resources.GetObject("picAvr.Image")));
            this.picAvr.Location = new System.Drawing.Point(23, 56);
            this.picAvr.Name = "picAvr";
            this.picAvr.Size = new System.Drawing.Size(98, 94);
            this.picAvr.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picAvr.TabIndex = 136;
            this.picAvr.TabStop = false;
            this.picAvr.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(183)))), ((int)(((byte)(230)))));
            this.panel1.BackgroundImage = global::IMTalk.Properties.Resources._328x569_03;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.PBMin);
            this.panel1.Controls.Add(this.PBClose);
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(373, 38);
            this.panel1.TabIndex = 137;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(19, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(222, 22);
            this.label2.TabIndex = 0;
            this.label2.Text = "添加好友-好友信息";
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // lblnick
            // 
            this.lblnick.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblnick.Location = new System.Drawing.Point(23, 167);
            this.lblnick.Name = "lblnick";
            this.lblnick.Size = new System.Drawing.Size(137, 23);
            this.lblnick.TabIndex = 138;
            this.lblnick.Text = "label1";
            this.lblnick.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // lblphone
            // 
            this.lblphone.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblphone.Location = new System.Drawing.Point(23, 199);
            this.lblphone.Name = "lblphone";
            this.lblphone.Size = new System.Drawing.Size(137, 23);
            this.lblphone.TabIndex = 138;
            this.lblphone.Text = "13800000000";
            this.lblphone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // lblVery
            // 
            this.lblVery.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblVery.Location = new System.Drawing.Point(147, 56);
            this.lblVery.Name = "lblVery";
            this.lblVery.Size = new System.Drawing.Size(222, 94);
            this.lblVery.TabIndex = 139;
            this.lblVery.Text = "我是示例用户";
            this.lblVery.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // lblAddress
            // 
            this.lblAddress.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAddress.Location = new System.Drawing.Point(23, 231);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(336, 23);
            this.lblAddress.TabIndex = 138;
            this.lblAddress.Text = "地址:";
            this.lblAddress.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            // 
            // gbtnagree
            // 
            this.gbtnagree.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gbtnagree.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(157)))), ((int)(((byte)(227)))));
            this.gbtnagree.FlatAppearance.BorderSize = 0;
            this.gbtnagree.FlatStyle = FlatStyle.Flat;
            this.gbtnagree.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnagree.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnagree.Location = new System.Drawing.Point(168, 289);
            this.gbtnagree.Name = "gbtnagree";
            this.gbtnagree.Size = new System.Drawing.Size(80, 29);
            this.gbtnagree.TabIndex = 142;
            this.gbtnagree.Text = "确  定";
            this.gbtnagree.UseVisualStyleBackColor = false;
            this.gbtnagree.Click += new System.EventHandler(this.gbtnagree_Click);
            // 
            // gbtnRefuse
            // 
            this.gbtnRefuse.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gbtnRefuse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(157)))), ((int)(((byte)(227)))));
            this.gbtnRefuse.FlatAppearance.BorderSize = 0;
            this.gbtnRefuse.FlatStyle = FlatStyle.Flat;
            this.gbtnRefuse.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnRefuse.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnRefuse.Location = new System.Drawing.Point(270, 289);
            this.gbtnRefuse.Name = "gbtnRefuse";
            this.gbtnRefuse.Size = new System.Drawing.Size(80, 29);
            this.gbtnRefuse.TabIndex = 142;
            this.gbtnRefuse.Text = "拒  绝";
            this.gbtnRefuse.UseVisualStyleBackColor = false;
            this.gbtnRefuse.Click += new System.EventHandler(this.gbtnRefuse_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(375, 342);
            this.panel2.TabIndex = 143;
            // 
            // AddFriendsInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(375, 342);
            this.Controls.Add(this.gbtnRefuse);
            this.Controls.Add(this.gbtnagree);
            this.Controls.Add(this.lblVery);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.lblphone);
            this.Controls.Add(this.lblnick);
            this.Controls.Add(this.picAvr);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "AddFriendsInfo";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "添加好友";
            this.Load += new System.EventHandler(this.AddFriendsInfo_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddFriendsInfo_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAvr)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion



    }
}
