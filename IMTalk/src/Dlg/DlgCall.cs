/*
 * Runs the outgoing side of a call. The constructor fills the avatar and name, and the Shown
 * handler sends the request with the session id and friend id. On success the dialog stays open.
 * On any failure it sets DialogResult to Cancel, so a call that was never placed leaves nothing
 * waiting. showFriends is internal static so that DlgReceiveCall can draw the other party the same
 * way.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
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
    /// 呼叫（打招呼）好友：显示后发送 191，等待对方回应；对方的回应（194）由调用者关闭本窗口。
    /// 挂断发送 193（sr 1），对方的来电窗口随之关闭。
    /// </summary>
    public class DlgCall : UCPanel
    {
        private Friends friends;

        private PictureBox picHead;
        private Label lblName;
        private Label lblState;
        private Button gbtnHangup;

        public DlgCall(Friends _friends)
        {
            InitializeComponent();
            // Centres the dialog on the primary screen by hand. This must come after
            // InitializeComponent, because Width and Height come from the ClientSize set there,
            // and StartPosition is Manual so this location is kept.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // Adds the drop-shadow bit to the window class style; reading Handle here creates the
            // window handle early.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("呼叫");
            friends = _friends;
            showFriends(friends, picHead, lblName);
        }

        /// <summary>
        /// 头像和名称（备注优先）
        /// </summary>
        internal static void showFriends(Friends f, PictureBox pic, Label lbl)
        {
            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
            UserRemarks remark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(f.FRIENDID);
            // The name falls back from the remark's NICK, to the stored user's NICK, to the friend
            // record's FRIENDNACKNAME. The avatar uses the user row's AVATARD when that row
            // exists, otherwise the friend record's.
            lbl.Text = remark != null ? remark.NICK : (user != null ? user.NICK : f.FRIENDNACKNAME);
            pic.Image = FileHandler.GetImg(user != null ? user.AVATARD : f.AVATARD, VarType.UserMiddeHeadIcon);
        }

        private void DlgCall_Shown(object sender, EventArgs e)
        {
            try
            {
                JObject ct = new JObject();
                ct.Add("si", friends.SESSIONID);
                ct.Add("ui", friends.FRIENDID);
                JObject ret = DlgUserInfo.send(191, ct);
                // Only an ak of "0" counts as success. A missing ak, any other value, or an
                // exception falls through to the Cancel below.
                if (ret["ak"] != null && ret["ak"].ToString().Equals("0"))
                {
                    return;
                }
                MessageBox.Show("呼叫失败：" + ret["ad"], "提示");
            }
            catch (Exception)
            {
                MessageBox.Show("呼叫失败", "提示");
            }
            this.DialogResult = DialogResult.Cancel;
        }

        private void gbtnHangup_Click(object sender, EventArgs e)
        {
            try
            {
                JObject ct = new JObject();
                ct.Add("sr", 1);
                ct.Add("si", friends.SESSIONID);
                ct.Add("ui", friends.FRIENDID);
                // The reply is ignored and errors are swallowed, so hanging up always ends the
                // dialog.
                DlgUserInfo.send(193, ct);
            }
            catch (Exception)
            {
            }
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.picHead = new System.Windows.Forms.PictureBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.gbtnHangup = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picHead)).BeginInit();
            this.SuspendLayout();
            // 
            // picHead
            // 
            this.picHead.Location = new System.Drawing.Point(30, 50);
            this.picHead.Name = "picHead";
            this.picHead.Size = new System.Drawing.Size(60, 60);
            this.picHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHead.TabStop = false;
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Location = new System.Drawing.Point(105, 52);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(190, 26);
            // 
            // lblState
            // 
            this.lblState.BackColor = System.Drawing.Color.Transparent;
            this.lblState.ForeColor = System.Drawing.Color.Gray;
            this.lblState.Location = new System.Drawing.Point(105, 85);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(190, 20);
            this.lblState.Text = "呼叫中…";
            // 
            // gbtnHangup
            // 
            this.gbtnHangup.BackColor = System.Drawing.Color.FromArgb(227, 75, 75);
            this.gbtnHangup.FlatAppearance.BorderSize = 0;
            this.gbtnHangup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnHangup.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnHangup.ForeColor = System.Drawing.Color.White;
            this.gbtnHangup.Location = new System.Drawing.Point(120, 130);
            this.gbtnHangup.Name = "gbtnHangup";
            this.gbtnHangup.Size = new System.Drawing.Size(80, 28);
            this.gbtnHangup.TabIndex = 0;
            this.gbtnHangup.Text = "挂  断";
            this.gbtnHangup.UseVisualStyleBackColor = false;
            this.gbtnHangup.Click += new System.EventHandler(this.gbtnHangup_Click);
            // 
            // DlgCall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(235, 242, 249);
            this.ClientSize = new System.Drawing.Size(320, 180);
            this.Controls.Add(this.picHead);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.gbtnHangup);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "DlgCall";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DlgCall";
            this.Shown += new System.EventHandler(this.DlgCall_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.picHead)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
