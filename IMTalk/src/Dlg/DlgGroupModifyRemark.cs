/*
 * A name-editing dialog that changes a name on the server first and then mirrors the change in the
 * local database. Each constructor sets vartype and fills the text box. gBtnOK_Click then branches
 * on vartype, and in nickname mode also on whether the loaded user is the logged-in one. Each
 * branch builds a JSON body of "oi", "cd" and "ct", encodes it with the session AES key and IV,
 * sends it through MessageDispatcher.transMessage and, when the server accepts, writes the change
 * inside a BizDb transaction. The group constructor sets gid and userRemark, the userid
 * constructor sets userid and user, and both read IMSocketContext.GetCurrentUser. The result is
 * reported through DialogResult, and key presses are filtered by check.
 */
using IMComm.client;
using IMSys;
using IMTalk.HCIHandler;
using IMTalk.Handler;
using IMTalk.IMControls;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MIVATIX.DBComm;

namespace IMTalk.Dlg
{
    /// <summary>
    /// Edits one of three names: the user's group nickname (gid constructor) or, via the userid
    /// constructor, the current user's own nickname or a friend's remark.
    /// </summary>
    public class DlgGroupModifyRemark : UCPanel
    {
        /// <summary>
        /// Set only by the constructors, to GROUP_NICK_TYPE or NICK_TYPE, and read only by
        /// gBtnOK_Click to pick its branch.
        /// </summary>
        private VarType vartype;
        private string userRemark;
        /// <summary>
        /// Set only by the group constructor. In userid mode it keeps its default of 0 and no
        /// branch reads it.
        /// </summary>
        private long gid;
        /// <summary>
        /// Written back only after a successful group-nickname change. In userid mode nothing in
        /// this class assigns it.
        /// </summary>
        public string UserRemark
        {
            get { return userRemark; }
            set { userRemark = value; }
        }
        /// <summary>
        /// Group-nickname mode; the text box starts with the passed remark, and the window is
        /// centred on the primary screen and given a drop shadow.
        /// </summary>
        public DlgGroupModifyRemark(long _gid,string _userRemark)
        {
            InitializeComponent();
            // Integer division centres the panel from its designer size, because the Size
            // assignment below runs later. For example, a 1920×1080 screen and a 317×170 panel
            // give (801, 455).
            this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // The current class style is read and OR-ed with the shadow bit, so the other class
            // bits are kept. Reading Handle forces the window handle to be created before the
            // call.
            UCPanel.SetClassLong(this.Handle, UCPanel.GCL_STYLE, UCPanel.GetClassLong(this.Handle, UCPanel.GCL_STYLE) | UCPanel.CS_DropSHADOW); 
            this.userRemark = _userRemark;
            this.gid = _gid;
            this.txtModifyRemark.Text = this.userRemark;
            // Routes the OK click into the group-nickname branch, which posts code 81 with this
            // gid.
            this.vartype = VarType.GROUP_NICK_TYPE;
            this.label2.Text = "修改群昵称";
            this.Size = new Size(317, 170);

        }


        /// <summary>
        /// The userid must parse as an Int32. A stored remark for that user takes precedence over
        /// the user's own nick as the starting text.
        /// </summary>
        public DlgGroupModifyRemark(string _userid)
        {
            InitializeComponent();
            // The id is kept as text and converted with Convert.ToInt32 at each use, so a
            // non-numeric id throws here during construction.
            userid = _userid;
           user = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(userid));
           // Looks up a stored remark by the same Int32 id. A non-null result replaces the user's
           // nick as the starting text.
           IMTalkDB.DBObject.UserRemarks remark = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(userid));
           if (remark != null)
           {
               txtModifyRemark.Text = remark.NICK;
           }
           else
           {
               this.txtModifyRemark.Text = user.NICK;
           }
            // The title changes only when the target is the logged-in user; otherwise the designer
            // title stays.
            if (user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                label2.Text = "修改本人昵称";
            }
            // One mode covers both the user's own nickname and a friend's remark. gBtnOK_Click
            // tells them apart by comparing user.UID with the logged-in UID again.
            this.vartype = VarType.NICK_TYPE;

        }
        protected override void Dispose(bool disposing)
        {
            // Only a non-null components container is disposed, and then the base class releases
            // the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checked for null in Dispose before it is disposed.
        /// </summary>
        private IContainer components;
        private Label label2;
        private TextBox txtModifyRemark;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private Panel panel1;
        private Button gbtnOk;
        private Button gbtnCanel;
        private Panel panel2;

        /// <summary>
        /// Designer-generated layout; the text box's MaxLength of 10 is the same limit the OK
        /// handler checks for nickname mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.txtModifyRemark = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbtnCanel = new System.Windows.Forms.Button();
            this.gbtnOk = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(5, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(293, 24);
            this.label2.TabIndex = 9;
            this.label2.Text = "修改用户备注";
            // 
            // txtModifyRemark
            // 
            this.txtModifyRemark.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtModifyRemark.Location = new System.Drawing.Point(31, 24);
            this.txtModifyRemark.MaxLength = 10;
            this.txtModifyRemark.Name = "txtModifyRemark";
            this.txtModifyRemark.Size = new System.Drawing.Size(253, 26);
            this.txtModifyRemark.TabIndex = 10;
            this.txtModifyRemark.TextChanged += new System.EventHandler(this.txtModifyRemark_TextChanged);
            this.txtModifyRemark.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtModifyRemark_KeyDown);
            this.txtModifyRemark.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtModifyRemark_KeyPress);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(293, 8);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 15;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.pictureBox1.Location = new System.Drawing.Point(270, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.gbtnCanel);
            this.panel1.Controls.Add(this.gbtnOk);
            this.panel1.Controls.Add(this.txtModifyRemark);
            this.panel1.Location = new System.Drawing.Point(1, 38);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(315, 131);
            this.panel1.TabIndex = 16;
            // 
            // gbtnCanel
            // 
            this.gbtnCanel.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.gbtnCanel.FlatAppearance.BorderSize = 0;
            this.gbtnCanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnCanel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnCanel.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnCanel.Location = new System.Drawing.Point(184, 78);
            this.gbtnCanel.Name = "gbtnCanel";
            this.gbtnCanel.Size = new System.Drawing.Size(72, 28);
            this.gbtnCanel.TabIndex = 20;
            this.gbtnCanel.Text = "取  消";
            this.gbtnCanel.UseVisualStyleBackColor = false;
            this.gbtnCanel.Click += new System.EventHandler(this.gbtnCanel_Click);
            // 
            // gbtnOk
            // 
            this.gbtnOk.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.gbtnOk.FlatAppearance.BorderSize = 0;
            this.gbtnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnOk.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnOk.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnOk.Location = new System.Drawing.Point(59, 78);
            this.gbtnOk.Name = "gbtnOk";
            this.gbtnOk.Size = new System.Drawing.Size(72, 28);
            this.gbtnOk.TabIndex = 20;
            this.gbtnOk.Text = "确  定";
            this.gbtnOk.UseVisualStyleBackColor = false;
            this.gbtnOk.Click += new System.EventHandler(this.gBtnOK_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(317, 170);
            this.panel2.TabIndex = 17;
            // 
            // DlgGroupModifyRemark
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::IMTalk.Properties.Resources._328x569_03;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(317, 170);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel2);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "DlgGroupModifyRemark";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DlgModifyRemark";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Every branch sends an encrypted PUBLISH request and waits for the reply. Only a PUBACK
        /// that is itself encrypted counts as an answer, and only "ak" == 0 counts as success.
        /// </summary>
        private void gBtnOK_Click(object sender, EventArgs e)
        {
            if (vartype == VarType.GROUP_NICK_TYPE)
            {
                try
                {
                    // A new id is made on every click, so each retry is a distinct request.
                    string messageID = LYUUID.randomUUID();
                    JObject messageContentP = new JObject();

                    messageContentP.Add("oi", messageID);
                    // Code 81 selects the group-nickname change. Code 305 (own nickname) and code
                    // 10 (friend remark) are used below.
                    messageContentP.Add("cd", 81);
                    JObject ct = new JObject();

                    ct.Add("gid", gid);
                    ct.Add("nm", txtModifyRemark.Text);



                    messageContentP.Add("ct", ct);
                    // The messageID goes both in the body ("oi") and on the packet header, so both
                    // must use the same value.
                    DataPacketEncoder dpEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, messageContentP, null);

                    // The encoder already holds the body given to its constructor. encode is
                    // called with the session AES key and the session IV passed twice, and
                    // setMessageID follows it.
                    dpEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    dpEncoder.setMessageID(messageID);
                    // Returns the decoded reply, or null, which the next check treats like a wrong
                    // reply type.
                    DataPacketDecoder backMsg = MessageDispatcher.transMessage(dpEncoder);

                    // The throw is caught by the outer catch below, so a lost connection shows the
                    // generic exception message instead of this text.
                    if (backMsg == null || backMsg.getMessageType() != MessageType.PUBACK)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }


                    if (!backMsg.isEncrypt())
                        throw new IOException("必须加密，不加密关闭！");

                    JObject backMSGJorbj = backMsg.getJObject();
                    // A missing "ak" field makes this throw. The outer catch then reports it as a
                    // failure.
                    int backCode = Convert.ToInt32(backMSGJorbj["ak"].ToString());
                    // Any non-zero code falls through both blocks, so the dialog stays open with
                    // no message at all.
                    if (backCode == 0)
                    {
                        try
                        {
                            // The local row is changed only after the server accepts. A failure in
                            // the local update is rolled back, but the success message still
                            // shows.
                            IMTalkDB.DBObject.GroupMember gropMemberModel = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(gid),IMSocketContext.GetCurrentUser.CurrentUser.UID);
                            gropMemberModel.GROUPMEMBERNICK = txtModifyRemark.Text;
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroupsMember.updateForUUid(gropMemberModel);
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                        }
                        catch (Exception ecx)
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        MessageBox.Show("修改用户昵称成功");
                        // Callers read the new text back through UserRemark after an OK result.
                        this.userRemark = txtModifyRemark.Text;
                        // Set last, after userRemark, so a caller that checks for OK reads the new
                        // name.
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Catches transport errors, the encryption check, a missing or non-numeric
                    // "ak", and dialog-level errors alike.
                    MessageBox.Show("修改用户昵称异常");
                }
            }
            else if (vartype == VarType.NICK_TYPE)
            {
                // This repeats the text box's 10-character limit.
                if (txtModifyRemark.Text.Length >10)
                {
                    MessageBox.Show("备注长度不能超过10个字符");
                    return;
                }
                // This branch raises IOException without any surrounding catch, so the exception
                // leaves the click handler.
                if (user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    //提交服务器修改本人信息
                    string messageID = LYUUID.randomUUID();
                    JObject messageContentP2 = new JObject();

                    messageContentP2.Add("oi", messageID);
                    // Code 305 carries only the new name under "nm". The server identifies the
                    // user from the session, not from a UID in the body.
                    messageContentP2.Add("cd", 305);

                    JObject nameObject = new JObject();

                    nameObject.Add("nm", txtModifyRemark.Text);
                    messageContentP2.Add("ct", nameObject);

                    DataPacketEncoder dpEncoder2 = new DataPacketEncoder(MessageType.PUBLISH, false, messageContentP2, null);

                    dpEncoder2.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    dpEncoder2.setMessageID(messageID);

                    DataPacketDecoder backMsg2 = MessageDispatcher.transMessage(dpEncoder2);

                    // This branch shows a failure message and returns for a missing or wrong
                    // reply, where the other two branches throw.
                    if (backMsg2 == null || backMsg2.getMessageType() != MessageType.PUBACK)
                    {
                        MessageBox.Show("修改昵称失败", "提示");
                        return;
                    }

                    if (!backMsg2.isEncrypt())
                        throw new IOException("必须加密，不加密关闭！");

                    JObject backMsginfroJobj = backMsg2.getJObject();

                    // The "ak" field is checked for null first. A missing field is therefore
                    // treated as a failure rather than throwing.
                    if (backMsginfroJobj["ak"] != null && backMsginfroJobj["ak"].ToString().Equals("0"))
                    {
                        //修改本人昵称成功
                        IMSocketContext.GetCurrentUser.CurrentUser.NICK = txtModifyRemark.Text;

                        try
                        {
                            // In one transaction this updates the user row, this user's nick in
                            // every group-member row, and removes any remark stored for the user's
                            // own UID.
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                            // Writes the whole current-user object, now carrying the new NICK,
                            // back to its row.
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.updateForUUid(IMSocketContext.GetCurrentUser.CurrentUser);
                            // Single quotes are doubled so the nickname stays inside the SQL
                            // string literal.
                            string sql = "update T_GROUPMEMBER set NICK='" + txtModifyRemark.Text.Replace("'", "''") + "' where USERID = " + Convert.ToInt32(userid);
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.excSql(sql);

                            // With the self-remark gone, the userid constructor falls back to
                            // user.NICK the next time this dialog opens for the user's own id.
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                        }
                        catch (Exception ecx)
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        MessageBox.Show("好友备注成功","提示");
                        // Set only on acceptance. Failure paths leave DialogResult unchanged, so
                        // the dialog stays open.
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                    else
                    {
                        // If the reply has no "ad" field, this line throws.
                        MessageBox.Show("修改昵称失败" + backMsginfroJobj["ad"].ToString(), "提示");
                    }
                }
                else
                {
                    // Any failure in this branch is swallowed, so the dialog stays open with no
                    // message.
                    try
                    {
                        string messageID = LYUUID.randomUUID();
                        JObject messageContentP2 = new JObject();

                        messageContentP2.Add("oi", messageID);
                        // Code 10 sends the friend's UID ("ui") along with the new remark text.
                        messageContentP2.Add("cd", 10);

                        JObject nameObject = new JObject();
                        // The friend's UID goes into the body so the server knows whose remark to
                        // change. The own-nickname request does not send one.
                        nameObject.Add("ui",user.UID);
                        nameObject.Add("nm", txtModifyRemark.Text);
                        messageContentP2.Add("ct", nameObject);

                        DataPacketEncoder dpEncoder2 = new DataPacketEncoder(MessageType.PUBLISH, false, messageContentP2, null);

                        dpEncoder2.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                        dpEncoder2.setMessageID(messageID);

                        DataPacketDecoder backMsg2 = MessageDispatcher.transMessage(dpEncoder2);

                        // Both this throw and the encryption throw land in the empty catch at the
                        // end, so nothing is shown.
                        if (backMsg2 == null || backMsg2.getMessageType() != MessageType.PUBACK)
                        {
                            throw new IOException("服务器连接哪去了！");
                        }

                        if (!backMsg2.isEncrypt())
                            throw new IOException("必须加密，不加密关闭！");

                        JObject backMsginfroJobj = backMsg2.getJObject();

                        if (backMsginfroJobj["ak"] != null && backMsginfroJobj["ak"].ToString().Equals("0"))
                        {
                            //修改好友昵称成功
                            try
                            {
                                // A new remark object is built from the friend's UID and the typed
                                // text, and it replaces any earlier row in the transaction below.
                                IMTalkDB.DBObject.UserRemarks rem = new IMTalkDB.DBObject.UserRemarks();
                                rem.NICK = txtModifyRemark.Text;
                                rem.USERID = user.UID;
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                // Deleting before inserting leaves at most one remark row per
                                // user.
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(user.UID);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.Insert(rem);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ecx)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                            finally
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                            }
                            // The success message shows even if the local transaction rolled back,
                            // because the catch above does not return.
                            MessageBox.Show("好友备注成功", "提示");
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                        else
                        {
                            // A reply without "ad" throws here, and the empty catch swallows it,
                            // so no message appears.
                            MessageBox.Show("修改好友昵称失败" + backMsginfroJobj["ad"].ToString(), "提示");
                        }
                    }
                    catch (Exception ex)
                    {
             
                    }
                
                }
            }
        }

        /// <summary>
        /// Only sets the result. No server request or database write happens on cancel.
        /// </summary>
        private void gbtnCanel_Click(object sender, EventArgs e)
        {
             this.DialogResult = System.Windows.Forms.DialogResult.Cancel;

        }

        /// <summary>
        /// Minimizes the window. Its state and the text box contents are kept.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {

            // Closing disposes the panel outright instead of setting a DialogResult.
            this.Dispose();
        }

        /// <summary>
        /// Attached in InitializeComponent, but the handler does nothing.
        /// </summary>
        private void txtModifyRemark_TextChanged(object sender, EventArgs e)
        {
        }
        private string userid;
        /// <summary>
        /// Loaded only by the userid constructor. The nickname branches dereference it, and in
        /// group mode it stays null.
        /// </summary>
        private MIVATIX.DBComm.DBObject.User user;
        private string temp;

        /// <summary>
        /// Marks every key whose character appears in SysHelp.charstr as handled, so those
        /// characters never reach the text box. Pasted text is not filtered.
        /// </summary>
        public void check(KeyPressEventArgs e)
        {
            // The loop scans the whole string even after a match. If any position equals the typed
            // character, Handled becomes true and the key is blocked. For example, a character at
            // the second position of a three-character string is blocked on the second pass.
            for (int i = 0; i < SysHelp.charstr.Length; i++)
            {
                if (e.KeyChar == SysHelp.charstr[i])
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Attached in InitializeComponent, but the handler does nothing. Filtering happens only in
        /// KeyPress.
        /// </summary>
        private void txtModifyRemark_KeyDown(object sender, KeyEventArgs e)
        {
        }


        /// <summary>
        /// KeyPress is the only hook into check, so characters that arrive another way, such as by
        /// paste or by setting Text, skip the filter.
        /// </summary>
        private void txtModifyRemark_KeyPress(object sender, KeyPressEventArgs e)
        {
            check(e);
        }
    }
}
