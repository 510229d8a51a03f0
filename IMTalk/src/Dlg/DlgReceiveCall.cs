/*
 * Answers an incoming call. The constructor resolves the caller's ui to a local friend record and
 * draws it with DlgCall.showFriends. Both buttons go through answer, which sends the reply and
 * turns its outcome into the DialogResult the caller reads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 好友来电（推送 192，ui 为呼叫者）：接受或拒绝都以 193 回应（sr 0 接受，1 拒绝），接受时 DialogResult 为 OK。
    /// Friends 为呼叫者的好友记录。
    /// </summary>
    public class DlgReceiveCall : UCPanel
    {
        public Friends Friends;

        private PictureBox picHead;
        private Label lblName;
        private Label lblState;
        private Button gbtnOk;
        private Button gbtnRefuse;

        public DlgReceiveCall(Hashtable hashtable)
        {
            InitializeComponent();
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("来电");
            // The caller must be in the local friends table: showFriends and answer both read this
            // record's fields.
            Friends = IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(hashtable["ui"]));
            DlgCall.showFriends(Friends, picHead, lblName);
        }

        private void answer(int sr)
        {
            try
            {
                JObject ct = new JObject();
                ct.Add("sr", sr);
                ct.Add("si", Friends.SESSIONID);
                ct.Add("ui", Friends.FRIENDID);
                JObject ret = DlgUserInfo.send(193, ct);
                // A failed reply or an exception turns an accept into a refusal. For example, sr 0
                // with ak "3" shows the message, sets sr to 1 and ends with Cancel, so the caller
                // never proceeds on an unacknowledged accept. A refusal ends with Cancel either
                // way.
                if (ret["ak"] == null || !ret["ak"].ToString().Equals("0"))
                {
                    MessageBox.Show("回应失败：" + ret["ad"], "提示");
                    sr = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("回应失败", "提示");
                sr = 1;
            }
            this.DialogResult = sr == 0 ? DialogResult.OK : DialogResult.Cancel;
        }

        private void gbtnOk_Click(object sender, EventArgs e)
        {
            answer(0);
        }

        private void gbtnRefuse_Click(object sender, EventArgs e)
        {
            answer(1);
        }

        private void InitializeComponent()
        {
            this.picHead = new System.Windows.Forms.PictureBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.gbtnOk = new System.Windows.Forms.Button();
            this.gbtnRefuse = new System.Windows.Forms.Button();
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
            this.lblState.Text = "向您打招呼…";
            // 
            // gbtnOk
            // 
            this.gbtnOk.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnOk.FlatAppearance.BorderSize = 0;
            this.gbtnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnOk.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnOk.ForeColor = System.Drawing.Color.White;
            this.gbtnOk.Location = new System.Drawing.Point(55, 130);
            this.gbtnOk.Name = "gbtnOk";
            this.gbtnOk.Size = new System.Drawing.Size(80, 28);
            this.gbtnOk.TabIndex = 0;
            this.gbtnOk.Text = "接  受";
            this.gbtnOk.UseVisualStyleBackColor = false;
            this.gbtnOk.Click += new System.EventHandler(this.gbtnOk_Click);
            // 
            // gbtnRefuse
            // 
            this.gbtnRefuse.BackColor = System.Drawing.Color.FromArgb(227, 75, 75);
            this.gbtnRefuse.FlatAppearance.BorderSize = 0;
            this.gbtnRefuse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnRefuse.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnRefuse.ForeColor = System.Drawing.Color.White;
            this.gbtnRefuse.Location = new System.Drawing.Point(185, 130);
            this.gbtnRefuse.Name = "gbtnRefuse";
            this.gbtnRefuse.Size = new System.Drawing.Size(80, 28);
            this.gbtnRefuse.TabIndex = 1;
            this.gbtnRefuse.Text = "拒  绝";
            this.gbtnRefuse.UseVisualStyleBackColor = false;
            this.gbtnRefuse.Click += new System.EventHandler(this.gbtnRefuse_Click);
            // 
            // DlgReceiveCall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(235, 242, 249);
            this.ClientSize = new System.Drawing.Size(320, 180);
            this.Controls.Add(this.picHead);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.gbtnOk);
            this.Controls.Add(this.gbtnRefuse);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "DlgReceiveCall";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DlgReceiveCall";
            ((System.ComponentModel.ISupportInitialize)(this.picHead)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
