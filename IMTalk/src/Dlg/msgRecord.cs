/*
 * Shows one friend's or one group's stored chat history as plain text lines, one page at a time.
 * The constructor resolves the friend (in friend chat) and counts the matching records once;
 * showpage then queries one page at row offset page and redraws the text box, the page label and
 * both buttons. Prev and Next only move page by pagecout and call showpage again, so page,
 * pagecout and pagerecord are the state every redraw depends on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 聊天记录：好友（id 为好友 uid）或群（id 为群号）在本地库里的消息，每页 pagecout 条，
    /// 先显示最新一页；每行“名称 时间: 内容”，图片、文件、短视频显示为短标记。
    /// </summary>
    public class msgRecord : UCPanel
    {
        private ChatType chatType;
        private string id;
        /// <summary>
        /// Set only in friend chat; getname treats a non-null value as its test for a friend
        /// conversation.
        /// </summary>
        private Friends friends;
        /// <summary>
        /// 当前页的起始行（DAO 分页参数是行偏移），0 为最新一页。
        /// </summary>
        private int page = 0;
        /// <summary>
        /// Rows per page: it is both the DAO page size and the step that Prev and Next add to or
        /// subtract from page.
        /// </summary>
        private int pagecout = 10;
        /// <summary>
        /// Total record count, read once in the constructor; it drives the page count and whether
        /// Prev is enabled, so records added while the dialog is open are not counted.
        /// </summary>
        private int pagerecord = 0;

        private System.ComponentModel.IContainer components = null;
        private TextBox txtRecord;
        private Button btnPrev;
        private Button btnNext;
        private Label lblPage;
        private PictureBox PBClose;

        public msgRecord(ChatType chatType, int objid, string id, Point location)
        {
            InitializeComponent();
            // 调用方给的是鼠标位置，窗体放不下时移回屏幕内。
            Location = new Point(Math.Min(location.X, Screen.PrimaryScreen.WorkingArea.Right - Width), Math.Min(location.Y, Screen.PrimaryScreen.WorkingArea.Bottom - Height));
            // Adds the drop-shadow bit to the window class style through the base class's user32
            // imports.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("聊天记录");
            this.chatType = chatType;
            this.id = id;
            if (chatType == ChatType.FriendsChat)
            {
                // In friend chat id holds the friend's uid as text, so it must parse as an
                // integer; the friend's session id is what both the count and the page queries
                // use.
                friends = IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(id));
                pagerecord = IMTalkDBDAO.BizDb.DaoFriendsMsg.getFiendsMsgRecord(friends.SESSIONID.ToString());
            }
            else
            {
                // 分页查询不含 MSGTYPE 0 的通知，总数也按同样的条件数。
                pagerecord = IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0, id).Count;
            }
            showpage();
        }

        private void showpage()
        {
            List<string> lines = new List<string>();
            if (chatType == ChatType.FriendsChat)
            {
                List<FriendMsg> lst = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(friends.SESSIONID.ToString(), page, pagecout);
                lst.Reverse();
                foreach (FriendMsg msg in lst)
                {
                    lines.Add(getname(msg.FROMID) + " " + msg.OCCTIME + ": " + gettext(msg.MSGTYPE, msg.CONTENT, msg.JSONCONTENT));
                }
            }
            else
            {
                List<GmGid> lst = IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0, id, pagecout, page);
                lst.Reverse();
                foreach (GmGid msg in lst)
                {
                    lines.Add(getname(msg.FROMID) + " " + msg.OCCTIME + ": " + gettext(msg.MSGTYPE, msg.CONTENT, msg.JSONCONTENT));
                }
            }
            txtRecord.Lines = lines.ToArray();
            // Example: 25 records, 10 per page and page = 10 give 10/10+1 = 2 and ceiling(2.5) =
            // 3, so "2/3"; with no records Math.Max keeps it at "1/1".
            lblPage.Text = (page / pagecout + 1) + "/" + Math.Max(1, (int)Math.Ceiling(pagerecord * 1.0 / pagecout));
            // Prev (older) stays enabled while rows exist past this page: with 25 records, page 10
            // gives 20 < 25 (enabled) and page 20 gives 30 < 25 (disabled). Next (newer) is
            // enabled only when page is above 0, the newest page.
            btnPrev.Enabled = page + pagecout < pagerecord;
            btnNext.Enabled = page > 0;
        }

        /// <summary>
        /// 备注优先，其次本人昵称、好友昵称或群成员昵称。
        /// </summary>
        private string getname(int uid)
        {
            // A remark always wins, even for the current user.
            UserRemarks remarks = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(uid);
            if (remarks != null)
            {
                return remarks.NICK;
            }
            if (uid == IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                return IMSocketContext.GetCurrentUser.CurrentUser.NICK;
            }
            // In friend chat any other uid is looked up as a user; in group chat the member record
            // of group id is used, falling back to the bare uid when none is found.
            if (friends != null)
            {
                return IMTalkDBDAO.BizDb.DaoUser.getUserforUid(uid).NICK;
            }
            GroupMember gm = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(id), uid);
            return gm != null ? gm.NICK : uid.ToString();
        }

        private string gettext(int msgtype, string content, string jsoncontent)
        {
            // Type 1 with JSON shows the "mb" field; type 1 without JSON falls through to the raw
            // content, as does every type other than 2, 4 and 5.
            if (msgtype == 1 && !string.IsNullOrEmpty(jsoncontent))
            {
                return JObject.Parse(jsoncontent)["mb"].ToString();
            }
            if (msgtype == 2)
            {
                return "[图片]";
            }
            if (msgtype == 4)
            {
                return "[文件]";
            }
            if (msgtype == 5)
            {
                return "[短视频]";
            }
            return content;
        }

        /// <summary>
        /// 上一页：更早的消息。
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            page += pagecout;
            showpage();
        }

        /// <summary>
        /// 下一页：更新的消息。
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            page -= pagecout;
            showpage();
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtRecord = new System.Windows.Forms.TextBox();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.lblPage = new System.Windows.Forms.Label();
            this.PBClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // txtRecord
            // 
            this.txtRecord.BackColor = System.Drawing.Color.White;
            this.txtRecord.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRecord.Font = new System.Drawing.Font("微软雅黑", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRecord.Location = new System.Drawing.Point(1, 38);
            this.txtRecord.Multiline = true;
            this.txtRecord.Name = "txtRecord";
            this.txtRecord.ReadOnly = true;
            this.txtRecord.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtRecord.Size = new System.Drawing.Size(398, 320);
            this.txtRecord.TabIndex = 1;
            this.txtRecord.TabStop = false;
            // 
            // btnPrev
            // 
            this.btnPrev.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.btnPrev.FlatAppearance.BorderSize = 0;
            this.btnPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrev.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnPrev.ForeColor = System.Drawing.Color.White;
            this.btnPrev.Location = new System.Drawing.Point(190, 364);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(80, 28);
            this.btnPrev.TabIndex = 2;
            this.btnPrev.Text = "上一页";
            this.btnPrev.UseVisualStyleBackColor = false;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.btnNext.FlatAppearance.BorderSize = 0;
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnNext.ForeColor = System.Drawing.Color.White;
            this.btnNext.Location = new System.Drawing.Point(280, 364);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(80, 28);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "下一页";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // lblPage
            // 
            this.lblPage.BackColor = System.Drawing.Color.Transparent;
            this.lblPage.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPage.Location = new System.Drawing.Point(20, 368);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(120, 22);
            this.lblPage.TabIndex = 4;
            // 
            // PBClose
            // 
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(370, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 18);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 5;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            // 
            // msgRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(221, 231, 245);
            this.ClientSize = new System.Drawing.Size(400, 400);
            this.Controls.Add(this.txtRecord);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.PBClose);
            this.Name = "msgRecord";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "聊天记录";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
