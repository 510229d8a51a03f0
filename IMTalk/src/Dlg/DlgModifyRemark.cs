/*
 * A dialog that edits one name: a group nickname, the signed-in user's own nickname, or a remark
 * on another user. A constructor sets the mode, the title and the starting text. The OK handler
 * checks the text, builds a JSON request tagged with a fresh UUID, encodes it with the session's
 * AES key and IV, and hands it to MessageDispatcher.transMessage. The decoded reply must be an
 * encrypted PUBACK. Only an "ak" of 0 leads to a local database write and DialogResult.OK. Cancel
 * and the close image set DialogResult.Cancel, and key presses pass through check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IMTalk;
using IMTalk.Handler;
using MIVATIX.DBComm;
using IMTalkDB.DBObject;
using MIVATIX.DBComm.DBObject;
using IMComm;
using IMComm.client;
using Newtonsoft.Json.Linq;
using IMSys;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    /// <summary>
    /// Dialog with three modes: the group nickname of the current user (group constructor), the
    /// current user's own nickname, or a remark on another user (user-id constructor). OK sends one
    /// request, waits for its reply and, on success, updates the local database.
    /// </summary>
    public class DlgModifyRemark : UCPanel //System.Windows.Forms.Form
    {
        /// <summary>
        /// 备注类型 0修改用户备注 1修改群昵称
        /// </summary>
        private VarType vartype = VarType.UserRemark;

        /// <summary>
        /// Group mode fills this from the constructor argument and overwrites it with the accepted
        /// text on success. The user-id constructor never sets it, so there it holds only what a
        /// caller assigns through UserRemark.
        /// </summary>
        private String userRemark;//原备注
        public string UserRemark
        {
            set { this.userRemark = value; }
            get { return this.userRemark; }
        }

        /// <summary>
        /// Set only by the group constructor, so it stays 0 in the user modes, where it is never
        /// read.
        /// </summary>
        private long gid;//群ID
        private int groupmemberid;//群成员ID
        private String userid; //用户id
        /// <summary>
        /// Stays null in group mode. The OK handler relies on that null to tell group mode apart
        /// from the two user modes.
        /// </summary>
        private User user;

        private String temp;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtModifyRemark;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button gbtnOk;
        private System.Windows.Forms.Button gbtnCanel;
        private System.Windows.Forms.Panel panel2;

        public DlgModifyRemark(long _gid, string _userRemark)
        {
            InitializeComponent();
            //Set the Form showing in the center of the screen
            Location = new Point(
                     (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
                     (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // OR-ing keeps the window class's existing styles
            // and adds the drop shadow.
            UCPanel.SetClassLong(this.Handle, GCL_STYLE, UCPanel.GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);

            // The starting text both prefills the box and serves as UserRemark until a successful
            // OK replaces it.
            userRemark = _userRemark;
            gid = _gid;
            this.txtModifyRemark.Text = this.userRemark;
            this.vartype = VarType.GroupRemark;
            this.label2.Text = "修改群昵称";
            // Matches the 321 x 182 ClientSize set in InitializeComponent.
            this.Size = new Size(321, 182);
        }

        public DlgModifyRemark(String _userid)
        {
            InitializeComponent();
            userid = _userid;
            // Convert.ToInt32 throws FormatException if the id is not numeric, before any UI text
            // is set.
            user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(userid));
            // Looked up by the same numeric id as the user; its NICK, if any, becomes the starting
            // text.
            UserRemarks userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(userid)); ;

            // With no stored remark the text box stays empty.
            if (userremark != null)
            {
                txtModifyRemark.Text = userremark.NICK;
            }

            // The own-nickname and friend-remark cases share one VarType, and this UID comparison
            // is what separates them. The OK handler repeats the same comparison to pick the
            // request.
            if (user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                label2.Text = "修改本人昵称";
            }
            else
            {

                label2.Text = "修改好友备注";


            }


            // Both user cases get VarType.UserRemark; only the UID check in the OK handler decides
            // which request is sent.
            this.vartype = VarType.UserRemark;
            this.Size = new Size(321, 182);
        }

        /// <summary>
        /// The flow is: empty-text handling first, then one of three requests chosen by vartype and
        /// UID, and a local write only after the server acknowledges. Every failure path leaves
        /// DialogResult unset, so the dialog stays open for another try.
        /// </summary>
        private void gBtnOK_Click(object sender, EventArgs e)
        {
            // Only the own nickname may not be empty. For a friend remark or a group nickname,
            // empty text is replaced by a single space, so the server receives " " rather than "".
            // In group mode user is null, so the else branch below applies.
            if (user != null && user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                if (string.IsNullOrEmpty(this.txtModifyRemark.Text))
                {
                    MessageBox.Show("昵称不能为空");
                    return;
                }
                label2.Text = "修改本人昵称";
            }

            if (user != null && user.UID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                if (string.IsNullOrEmpty(this.txtModifyRemark.Text))
                {
                    // The user is reloaded by the same id, so its UID, the only field used later,
                    // does not change.
                    user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(userid));
                    this.txtModifyRemark.Text = " ";
                }
            }
            else
            {
                // This branch also runs in own-nickname mode, but there the text has already been
                // checked as non-empty, so in practice only group mode gets the single space.
                if (string.IsNullOrEmpty(this.txtModifyRemark.Text))
                {

                    txtModifyRemark.Text = " ";
                }
            }

            // Group mode skips the 10-character length check below, so only the text box's
            // MaxLength limits the length, and only for typed input.
            if (this.vartype == VarType.GroupRemark)//群昵称
            {
                try
                {
                    string mid = LYUUID.randomUUID();
                    JObject json = new JObject();
                    int packettype = 81;
                    // The resulting request is {"oi": mid, "cd": 81, "ct": {"gid": gid, "nm":
                    // text}}. For example, group 42 and text "Tom" give "ct": {"gid": 42, "nm":
                    // "Tom"}.
                    json.Add("oi", mid);
                    json.Add("cd", packettype);
                    JObject jsonCt = new JObject();
                    jsonCt.Add("gid", gid);
                    jsonCt.Add("nm", this.txtModifyRemark.Text);
                    json.Add("ct", jsonCt);
                    // The request is a PUBLISH packet carrying the JSON. The session's AES IV is
                    // passed in both IV positions of encode.
                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
                    encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    // The packet's message ID is the same UUID as the "oi" field.
                    encoder.setMessageID(mid);
                    // Returns the decoded reply to this packet, which the checks below then
                    // validate.
                    DataPacketDecoder puback = MessageDispatcher.transMessage(encoder);//放入要发送的队列里
                    // A missing reply, a reply other than PUBACK or an unencrypted reply throws
                    // here, and the catch below turns it into a failure message.
                    if (puback == null || puback.getMessageType() != MessageType.PUBACK)
                    {
                        throw new System.IO.IOException("服务器连接哪去了！");
                    }
                    if (!puback.isEncrypt())
                    {
                        throw new System.IO.IOException("必须加密，不加密关闭！");
                    }
                    JObject jsonSession = puback.getJObject();
                    // A missing "ak" throws and lands in the outer catch. Any non-zero code closes
                    // nothing and shows nothing, so the dialog stays open.
                    int code = Convert.ToInt32(jsonSession["ak"].ToString());
                    if (code == 0)
                    {
                        //更新本地存储
                        try
                        {
                            // Convert.ToInt32 throws OverflowException for a group id outside the
                            // int range.
                            GroupMember group = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(gid), IMSocketContext.GetCurrentUser.CurrentUser.UID);
                            // Only the row for this group and the current user's UID gets the new
                            // nickname.
                            group.GROUPMEMBERNICK = this.txtModifyRemark.Text;
                            // A failed local write is rolled back and swallowed. The success
                            // message still shows, since the server has already accepted the
                            // change.
                            IMTalkDBDAO.BizDb.BeginTransaction();
                            IMTalkDBDAO.BizDb.DaoGroupsMember.updateForUUid(group);
                            IMTalkDBDAO.BizDb.CommitTransaction();
                        }
                        catch (Exception ex)
                        {
                            IMTalkDBDAO.BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        MessageBox.Show("修改用户昵称成功");
                        // Callers read the new value through UserRemark after an OK result.
                        this.userRemark = this.txtModifyRemark.Text;
                        // Setting DialogResult closes the dialog when it is shown with ShowDialog.
                        this.DialogResult = DialogResult.OK;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from sending, from checking the reply or from reading "ak"
                    // ends here. DialogResult is not set, so the dialog stays open.
                    MessageBox.Show("修改用户昵称异常");
                }
            }
            else if (this.vartype == VarType.UserRemark)//用户备注
            {
                // This check applies only to the two user modes. MaxLength limits typing, not text
                // set in code.
                if (this.txtModifyRemark.Text.Length > 10)
                {
                    MessageBox.Show("备注长度不能超过10个字符");
                    return;
                }


                // Same UID comparison as in the constructor: a match sends the own-nickname
                // request, anything else sends a remark on another user.
                if (user.UID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    try
                    {
                        string mid = LYUUID.randomUUID();
                        JObject json1 = new JObject();
                        int packettype = 305;
                        json1.Add("oi", mid);
                        // The request is {"oi": mid, "cd": 305, "ct": {"nm": text}}. Unlike the
                        // other two requests, it names no group or user id.
                        json1.Add("cd", packettype);
                        JObject jsonCt1 = new JObject();
                        jsonCt1.Add("nm", this.txtModifyRemark.Text);
                        json1.Add("ct", jsonCt1);
                        DataPacketEncoder encoder1 = new DataPacketEncoder(MessageType.PUBLISH, false, json1, null);
                        encoder1.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                        encoder1.setMessageID(mid);
                        DataPacketDecoder puback = MessageDispatcher.transMessage(encoder1);//放入要发送的队列里
                        if (puback == null || puback.getMessageType() != MessageType.PUBACK)
                        {
                            throw new System.IO.IOException("服务器连接哪去了！");
                        }
                        if (!puback.isEncrypt())
                        {
                            throw new System.IO.IOException("必须加密，不加密关闭！");
                        }
                        JObject jsonSession = puback.getJObject();
                        // Unlike the group branch, a missing "ak" counts as failure here rather
                        // than throwing. The code is compared as the string "0".
                        if (jsonSession["ak"]!=null &&  jsonSession["ak"].ToString().Equals("0"))
                        {
                            //更新本地存储
                            IMSocketContext.GetCurrentUser.CurrentUser.NICK = this.txtModifyRemark.Text;

                            try
                            {
                                IMTalkDBDAO.BizDb.BeginTransaction();
                                IMTalkDBDAO.BizDb.DaoUser.updateForUUid(IMSocketContext.GetCurrentUser.CurrentUser);
                                // Doubling single quotes keeps the nickname inside the SQL literal.
                                // The USERID part is an int, so only digits reach the statement. Every
                                // group-member row for this user gets the new nickname.
                                string sql = "update T_GROUPMEMBER set NICK='" + this.txtModifyRemark.Text.Replace("'", "''") + "' where USERID = " + Convert.ToInt32(userid);
                                IMTalkDBDAO.BizDb.DaoGroups.excSql(sql);
                                // Any remark row keyed by the current user's UID is dropped in the
                                // same transaction.
                                IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(IMSocketContext.GetCurrentUser.CurrentUser.UID);
                                IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                // A failed local write is rolled back and swallowed, and the
                                // success message below still shows.
                                IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                            finally
                            {
                                IMTalkDBDAO.BizDb.ReleaseTransaction();
                            }

                            MessageBox.Show("好友备注成功", "提示");
                            this.DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            // A missing "ad" makes ToString throw here, and the catch below shows
                            // the failure without it.
                            MessageBox.Show("修改昵称失败" + jsonSession["ad"].ToString(), "提示");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Covers send failures, a bad reply, and the missing-"ad" case from the
                        // else branch above. All of them leave the dialog open.
                        MessageBox.Show("修改昵称失败", "提示");
                    }

                }
                else
                {
                    try
                    {
                        string mid = LYUUID.randomUUID();
                        JObject json1 = new JObject();
                        // The request is {"oi": mid, "cd": 10, "ct": {"ui": user.UID, "nm":
                        // text}}, so it names the friend whose remark changes.
                        int packettype = 10;
                        json1.Add("oi", mid);
                        json1.Add("cd", packettype);
                        JObject jsonCt1 = new JObject();
                        jsonCt1.Add("ui", user.UID);
                        jsonCt1.Add("nm", this.txtModifyRemark.Text);
                        json1.Add("ct", jsonCt1);
                        DataPacketEncoder encoder1 = new DataPacketEncoder(MessageType.PUBLISH, false, json1, null);
                        encoder1.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                        encoder1.setMessageID(mid);
                        DataPacketDecoder puback = MessageDispatcher.transMessage(encoder1);//放入要发送的队列里
                        if (puback == null || puback.getMessageType() != MessageType.PUBACK)
                        {
                            throw new System.IO.IOException("服务器连接哪去了！");
                        }
                        if (!puback.isEncrypt())
                        {
                            throw new System.IO.IOException("必须加密，不加密关闭！");
                        }
                        JObject jsonSession = puback.getJObject();
                        // As in the own-nickname branch, a missing "ak" or any value other than
                        // "0" takes the failure path.
                        if (jsonSession["ak"]!=null && jsonSession["ak"].ToString().Equals("0"))
                        {
                            try
                            {
                                IMTalkDBDAO.BizDb.BeginTransaction();
                                // The new remark row pairs the typed text with the friend's UID.
                                UserRemarks userremarks = new UserRemarks();
                                userremarks.NICK = this.txtModifyRemark.Text;
                                userremarks.USERID = user.UID;
                                // Delete and then insert inside one transaction replaces any
                                // earlier remark. On rollback the old remark stays.
                                IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(user.UID);
                                IMTalkDBDAO.BizDb.DaoUserRemarks.Insert(userremarks);
                                IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                            finally
                            {
                                IMTalkDBDAO.BizDb.ReleaseTransaction();
                            }

                            MessageBox.Show("好友备注成功", "提示");
                            // The success message shows before DialogResult is set, so the dialog
                            // closes only after the user dismisses the message box.
                            this.DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            // As in the own-nickname branch, a missing "ad" throws, and the catch
                            // below shows the message without the server's detail.
                            MessageBox.Show("修改好友昵称失败" + jsonSession["ad"].ToString(), "提示");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("修改好友昵称失败", "提示");
                    }
                }
            }
        }

        private void gbtnCanel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a dialog shown with ShowDialog and returns Cancel to the
            // caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Minimizes instead of closing. The dialog result is left unchanged.
            this.WindowState = FormWindowState.Minimized;
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // The close image behaves exactly like the Cancel button.
            this.DialogResult = DialogResult.Cancel;
        }

        private void txtModifyRemark_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtModifyRemark_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtModifyRemark_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every typed character is screened before it reaches the text box.
            check(e);
        }

        /// <summary>
        /// Marking the key press handled stops any character listed in SysHelp.charstr from being
        /// typed. Text set in code is not filtered.
        /// </summary>
        public void check(KeyPressEventArgs e)
        {
            // Each entry of SysHelp.charstr is compared with the typed character. A match anywhere
            // sets Handled; the loop keeps going, which does not change the result.
            for (int i = 0; i < SysHelp.charstr.Length; i++)
            {
                if (e.KeyChar == SysHelp.charstr[i])
                {
                    e.Handled = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization, and then the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a title label, a 10-character multiline text box, and OK and Cancel
        /// buttons on a white panel. Minimize and close images sit at the top right, with a
        /// bordered panel docked to fill behind everything. The handlers above are connected to
        /// their controls here, so both constructors call this first.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgModifyRemark));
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
            this.label2.Location = new System.Drawing.Point(19, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(293, 24);
            this.label2.TabIndex = 9;
            this.label2.Text = "修改用户备注";
            // 
            // txtModifyRemark
            // 
            this.txtModifyRemark.Font = new System.Drawing.Font("微软雅黑", 13.5F);
            this.txtModifyRemark.Location = new System.Drawing.Point(22, 33);
            this.txtModifyRemark.MaxLength = 10;
            this.txtModifyRemark.Multiline = true;
            this.txtModifyRemark.Name = "txtModifyRemark";
            this.txtModifyRemark.Size = new System.Drawing.Size(271, 33);
            this.txtModifyRemark.TabIndex = 10;
            this.txtModifyRemark.TextChanged += new System.EventHandler(this.txtModifyRemark_TextChanged);
            this.txtModifyRemark.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtModifyRemark_KeyDown);
            this.txtModifyRemark.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtModifyRemark_KeyPress);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(285, 8);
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
            this.pictureBox1.Location = new System.Drawing.Point(251, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.gbtnCanel);
            this.panel1.Controls.Add(this.gbtnOk);
            this.panel1.Controls.Add(this.txtModifyRemark);
            this.panel1.Location = new System.Drawing.Point(1, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(319, 142);
            this.panel1.TabIndex = 16;
            // 
            // gbtnCanel
            // 
            this.gbtnCanel.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnCanel.FlatAppearance.BorderSize = 0;
            this.gbtnCanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnCanel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnCanel.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnCanel.Location = new System.Drawing.Point(192, 91);
            this.gbtnCanel.Name = "gbtnCanel";
            this.gbtnCanel.Size = new System.Drawing.Size(80, 28);
            this.gbtnCanel.TabIndex = 20;
            this.gbtnCanel.Text = "取  消";
            this.gbtnCanel.UseVisualStyleBackColor = false;
            this.gbtnCanel.Click += new System.EventHandler(this.gbtnCanel_Click);
            // 
            // gbtnOk
            // 
            this.gbtnOk.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnOk.FlatAppearance.BorderSize = 0;
            this.gbtnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnOk.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnOk.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnOk.Location = new System.Drawing.Point(47, 91);
            this.gbtnOk.Name = "gbtnOk";
            this.gbtnOk.Size = new System.Drawing.Size(80, 28);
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
            this.panel2.Size = new System.Drawing.Size(321, 182);
            this.panel2.TabIndex = 17;
            // 
            // DlgModifyRemark
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(321, 182);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel2);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "DlgModifyRemark";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DlgModifyRemark";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

    }
}
