/*
 * Shows one user's profile and, for a friend, runs the delete, remark and blacklist actions
 * against the server and the local database. The constructor calls queryUser to refresh the stored
 * user row first, then reads that row back into user, and initData builds the display from it.
 * Every action goes through the static send, which the group member dialog also uses. An action
 * changes local rows inside one transaction only when the reply's ak reads "0", and then raises
 * its event for the window that opened the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IMComm;
using IMComm.client;
using IMSys;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using Newtonsoft.Json.Linq;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 用户资料: a user's profile from the local database, refreshed from the server (cd 207) when
    /// it opens. For a friend it also deletes the friend (cd 17, then OnDelFriends), edits the
    /// remark (DlgModifyRemark, then OnchangeUserInfo) and puts the friend on or off the blacklist
    /// (cd 19 / 21, then onblackUserLst(uid, true when blacklisted)). The own user and group members
    /// who are no friends only see the profile.
    /// </summary>
    public class DlgUserInfo : UCPanel
    {
        /// <summary>
        /// Each event passes the uid string given to the constructor, not user.UID, and is raised
        /// only after the server accepted the change.
        /// </summary>
        public event delfriends OnDelFriends;
        public event changeUserInfo OnchangeUserInfo;
        public event blackUserLst onblackUserLst;

        /// <summary>
        /// Kept as the caller's string. It is converted with Convert.ToInt32 for database lookups
        /// and Convert.ToInt64 for requests, so it must hold a number.
        /// </summary>
        private string uid;
        /// <summary>
        /// Loaded once in the constructor and read by every handler. A row for the uid must exist
        /// by then, either stored earlier or inserted by queryUser.
        /// </summary>
        private User user;

        private Label label2;
        private Label lblInfo;
        private PictureBox picHead;
        private PictureBox pictureBox2;
        private Panel panel1;
        private Button gbtnDel;
        private Button gbtnRemark;
        private Button gbtnBlack;

        public DlgUserInfo(string _uid)
        {
            InitializeComponent();
            // Centres the window on the primary screen from its size: a 1920-pixel-wide screen and
            // a Width of 320 give x = (1920 - 320) / 2 = 800.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            uid = _uid;
            try
            {
                // Runs before the row is read at the next step, so the display shows the refreshed
                // values when the request succeeds.
                queryUser();
            }
            catch (Exception ex)
            {
                // Without the server the stored profile is shown.
                IMLog.Log.Error("获取用户信息异常", ex);
            }
            user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            // The own user has a friend row too (session 0), so it is told apart by its uid.
            bool isfriend = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(user.UID) != null && user.UID != IMSocketContext.GetCurrentUser.CurrentUser.UID;
            // The three buttons show or hide together, so the own user and non-friends get a
            // view-only dialog.
            gbtnDel.Visible = gbtnRemark.Visible = gbtnBlack.Visible = isfriend;
            label2.Text = isfriend ? "好友资料" : "用户资料";
            initData();
        }

        private void initData()
        {
            // Read again on each call, so a remark changed through gbtnRemark_Click appears here.
            // No remark row shows an empty remark line.
            UserRemarks remark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
            // LANGUAGE is replaced by an empty string before GetLn when it is null.
            lblInfo.Text = "昵称：" + user.NICK + "\n备注：" + (remark == null ? "" : remark.NICK) + "\n账号：" + user.ACC
                + "\n性别：" + IMTalkHelper.GetSex(user.SEX) + "\n手机：" + user.PHONE + "\n语言：" + IMTalkHelper.GetLn(user.LANGUAGE ?? "")
                + "\n邮箱：" + user.EMAIL + "\n签名：" + user.SIGNINFO;
            picHead.Image = FileHandler.GetImg(user.AVATARD, VarType.User);
            // gbtnBlack_Click uses the same blacklist lookup to choose its direction, so this
            // caption and that choice agree on open.
            gbtnBlack.Text = IMTalkDBDAO.BizDb.DaoBlackList.getUID(user.UID) == null ? "加入黑名单" : "移出黑名单";
        }

        /// <summary>
        /// Sends {oi, cd, ct} and returns the reply; throws when there is no encrypted PUBACK.
        /// </summary>
        internal static JObject send(int cd, JObject ct)
        {
            // The same random id goes into the body as oi and onto the packet as its message id.
            string mid = LYUUID.randomUUID();
            JObject json = new JObject();
            json.Add("oi", mid);
            json.Add("cd", cd);
            json.Add("ct", ct);
            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
            encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            encoder.setMessageID(mid);
            DataPacketDecoder puback = MessageDispatcher.transMessage(encoder);
            // A missing reply or one of another type throws, as does an unencrypted reply below.
            // Every caller catches these and shows a message.
            if (puback == null || puback.getMessageType() != MessageType.PUBACK)
            {
                throw new IOException("服务器连接哪去了！");
            }
            if (!puback.isEncrypt())
            {
                throw new IOException("必须加密，不加密关闭！");
            }
            // Returns the whole reply. Callers read ak for the result, ad for the error text and
            // ct for the data.
            return puback.getJObject();
        }

        /// <summary>
        /// 请求用户信息 (cd 207) and stores it in the user's row, which is added when missing. No
        /// friend row is written: the user may be a group member who is no friend.
        /// </summary>
        private void queryUser()
        {
            JObject ct = new JObject();
            ct.Add("uid", Convert.ToInt64(uid));
            JObject back = send(207, ct);
            // The token is turned into text with + "", so a numeric 0 gives "0". A missing ak
            // gives "" and the stored row stays untouched.
            if (!"0".Equals(back["ak"] + ""))
            {
                return;
            }
            JObject info = (JObject)back["ct"];
            User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
            bool isnew = u == null;
            if (isnew)
            {
                u = new User();
                u.UID = Convert.ToInt32(uid);
            }
            // The explicit string casts give null for keys missing from the reply, and that null
            // is stored.
            u.NICK = (string)info["nm"];
            u.ACC = (string)info["acc"];
            u.PHONE = (string)info["ph"];
            u.SEX = (string)info["sex"];
            u.EMAIL = (string)info["em"];
            u.AVATAR = (string)info["au"];
            u.LANGUAGE = (string)info["ln"] ?? "hw";
            u.SIGNINFO = (string)info["sn"];
            // A missing or null dp is stored as 0.
            u.DEPTID = (int?)info["dp"] ?? 0;
            try
            {
                // Insert or update runs in one transaction. A database error is rolled back and
                // not passed on, so the constructor goes on with the old row.
                IMTalkDBDAO.BizDb.BeginTransaction();
                if (isnew)
                {
                    IMTalkDBDAO.BizDb.DaoUser.Insert(u);
                }
                else
                {
                    IMTalkDBDAO.BizDb.DaoUser.updateForUUid(u);
                }
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                // Runs after both commit and rollback, so the transaction is always released.
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }

        private void gbtnDel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定要删除好友【" + user.NICK + "】", "删除好友", MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            try
            {
                JObject ct = new JObject();
                // The request names the friend by the numeric user.UID.
                ct.Add("rui", user.UID);
                JObject back = send(17, ct);
                if (!"0".Equals(back["ak"] + ""))
                {
                    // The server's ad text is appended so the user sees its reason.
                    MessageBox.Show("好友删除异常" + back["ad"], "提示");
                    return;
                }
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // Remark and friend row go together. If either fails, both stay, yet the event
                    // below is still raised.
                    IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteRecord(user.UID);
                    IMTalkDBDAO.BizDb.DaoFriends.delUID(user.UID);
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
                if (OnDelFriends != null)
                {
                    OnDelFriends(uid);
                }
                // Ends the dialog with OK after the caller has been told.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("好友删除失败" + ex.Message, "提示");
            }
        }

        private void gbtnRemark_Click(object sender, EventArgs e)
        {
            // Only an OK result rebuilds the label and raises the event; a cancelled remark dialog
            // changes nothing here.
            if (new DlgModifyRemark(uid).ShowDialog() == DialogResult.OK)
            {
                initData();
                if (OnchangeUserInfo != null)
                {
                    OnchangeUserInfo(uid);
                }
            }
        }

        private void gbtnBlack_Click(object sender, EventArgs e)
        {
            // true: the friend goes onto the blacklist (cd 19), false: off it (cd 21).
            bool isblack = IMTalkDBDAO.BizDb.DaoBlackList.getUID(user.UID) == null;
            try
            {
                JObject ct = new JObject();
                ct.Add("rui", user.UID);
                // Both directions send the same body { rui }. Only cd differs.
                JObject back = send(isblack ? 19 : 21, ct);
                if (!"0".Equals(back["ak"] + ""))
                {
                    MessageBox.Show("设置黑名单失败" + back["ad"], "提示");
                    return;
                }
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    if (isblack)
                    {
                        Blacklist b = new Blacklist();
                        b.BLACKUID = user.UID;
                        b.REMARK = "";
                        // Creation and update time are the same local time, written as 24-hour
                        // text.
                        b.CRTTIME = b.UPTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        IMTalkDBDAO.BizDb.DaoBlackList.Insert(b);
                    }
                    else
                    {
                        IMTalkDBDAO.BizDb.DaoBlackList.delBlackLst(user.UID);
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
                // The caption flips from isblack rather than from a new lookup, so it follows the
                // server's answer even if the local write rolled back.
                gbtnBlack.Text = isblack ? "移出黑名单" : "加入黑名单";
                if (onblackUserLst != null)
                {
                    onblackUserLst(uid, isblack);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置黑名单失败" + ex.Message, "提示");
            }
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // The close icon ends the dialog with Cancel, so callers see no change.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Child controls pass their mouse events on, so the window drags by them.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            // The event arguments keep the child control's coordinates.
            base.OnMouseDown(e);
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The three buttons share one style and sit 100 pixels apart at x = 12, 112 and 212.
        /// gbtnBlack gets its caption in initData, and label2 gets its text in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.picHead = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbtnDel = new System.Windows.Forms.Button();
            this.gbtnRemark = new System.Windows.Forms.Button();
            this.gbtnBlack = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(19, 8);
            this.label2.Size = new System.Drawing.Size(200, 24);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(285, 8);
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // picHead
            // 
            this.picHead.Location = new System.Drawing.Point(126, 10);
            this.picHead.Size = new System.Drawing.Size(68, 68);
            this.picHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.lblInfo.Location = new System.Drawing.Point(30, 90);
            this.lblInfo.Size = new System.Drawing.Size(260, 200);
            this.lblInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.lblInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.lblInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // gbtnDel, gbtnRemark, gbtnBlack
            // 
            System.Windows.Forms.Button[] buttons = { this.gbtnDel, this.gbtnRemark, this.gbtnBlack };
            string[] names = { "gbtnDel", "gbtnRemark", "gbtnBlack" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
                buttons[i].FlatAppearance.BorderSize = 0;
                buttons[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                buttons[i].Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                buttons[i].ForeColor = System.Drawing.Color.White;
                buttons[i].Location = new System.Drawing.Point(12 + i * 100, 300);
                buttons[i].Name = names[i];
                buttons[i].Size = new System.Drawing.Size(94, 28);
                buttons[i].UseVisualStyleBackColor = false;
            }
            this.gbtnDel.Text = "删除好友";
            this.gbtnDel.Click += new System.EventHandler(this.gbtnDel_Click);
            this.gbtnRemark.Text = "修改备注";
            this.gbtnRemark.Click += new System.EventHandler(this.gbtnRemark_Click);
            this.gbtnBlack.Click += new System.EventHandler(this.gbtnBlack_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.picHead);
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Controls.Add(this.gbtnDel);
            this.panel1.Controls.Add(this.gbtnRemark);
            this.panel1.Controls.Add(this.gbtnBlack);
            this.panel1.Location = new System.Drawing.Point(1, 40);
            this.panel1.Size = new System.Drawing.Size(318, 349);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // DlgUserInfo
            // 
            this.BackColor = System.Drawing.Color.FromArgb(206, 233, 254);
            this.ClientSize = new System.Drawing.Size(320, 390);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label2);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DlgUserInfo";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
