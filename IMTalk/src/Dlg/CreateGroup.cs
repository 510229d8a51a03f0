/*
 * A modal panel: the constructor lists local friends other than the current user, and the OK
 * handler asks the server to create the group, stores the reply and the chosen members locally,
 * then notifies listeners. The Groups row takes its id, name, manager and member version only from
 * the server reply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IMTalk.Context;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 创建群：群名称和要邀请的好友。确定发 cd 53 {nm, ls}，回复 ct {rid, nm, mv, mr}；
    /// 成功后新群和成员（本人和邀请的好友）存入本地库，CurrentGroups 是新群。
    /// </summary>
    public class CreateGroup : UCPanel
    {
        /// <summary>
        /// Null until a creation succeeds; it is set before the event is raised, so handlers and
        /// the caller after OK can read it.
        /// </summary>
        public Groups CurrentGroups;
        public event CreateGroupSuccess createGroupSucess;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private TextBox txtGroupName;
        private CheckedListBox clbFriends;
        private PictureBox PBClose;
        private Button gBtnOK;
        private Button gBtnCancel;

        public CreateGroup()
        {
            InitializeComponent();
            // Centres the panel on the primary screen by halving the spare width and height.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("创建群");

            foreach (Friends f in IMTalkDBDAO.BizDb.DaoFriends.getFriendsList())
            {
                // Leaves out the current user's own row, so the creator cannot be ticked as an
                // invitee.
                if (f.FRIENDID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    // Items are ContextUser objects, shown by Name; the OK handler casts them
                    // back.
                    clbFriends.Items.Add(IMCommDeleterGroupMember.friend(f));
                }
            }
        }

        private void gBtnOK_Click(object sender, EventArgs e)
        {
            // Rejects a blank or whitespace-only name before any server call; the trimmed text is
            // what gets sent.
            if (string.IsNullOrEmpty(txtGroupName.Text.Trim()))
            {
                MessageBox.Show("群名称不能为空", "提示");
                return;
            }
            try
            {
                JArray ls = new JArray();
                foreach (ContextUser user in clbFriends.CheckedItems)
                {
                    // Ids go out as numbers; a non-numeric UserID throws here and ends in the
                    // generic error message.
                    ls.Add(Convert.ToInt64(user.UserID));
                }
                JObject ct = new JObject();
                ct.Add("nm", txtGroupName.Text.Trim());
                ct.Add("ls", ls);
                JObject reply = DlgUserInfo.send(53, ct);
                // ak 0 means success; any other value shows the reply's ad text and leaves the
                // dialog open.
                if (Convert.ToInt32(reply["ak"].ToString()) != 0)
                {
                    MessageBox.Show("创建群失败：" + reply["ad"], "提示");
                    return;
                }
                JObject gp = (JObject)reply["ct"];
                CurrentGroups = new Groups();
                // A missing rid, mr or mv makes these casts throw, which also reaches the outer
                // catch.
                CurrentGroups.GID = (int)gp["rid"];
                CurrentGroups.NAME = (string)gp["nm"];
                CurrentGroups.MNGERID = (int)gp["mr"];
                CurrentGroups.MEMBERVER = (int)gp["mv"];
                CurrentGroups.STAT = "0";
                List<GroupMember> members = new List<GroupMember>();
                // The creator is listed first, from the cached current user row; each ticked
                // friend's row comes from the local user table.
                members.Add(IMCommDeleterGroupMember.newMember(CurrentGroups.GID, IMSocketContext.GetCurrentUser.CurrentUser));
                foreach (ContextUser user in clbFriends.CheckedItems)
                {
                    members.Add(IMCommDeleterGroupMember.newMember(CurrentGroups.GID, IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(user.UserID))));
                }
                try
                {
                    // If an insert throws, the rollback undoes both inserts and execution goes on:
                    // the event is still raised and the dialog still returns OK.
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoGroups.Insert(CurrentGroups);
                    IMTalkDBDAO.BizDb.DaoGroupsMember.InsertList(members);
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
                if (createGroupSucess != null)
                {
                    createGroupSucess(CurrentGroups);
                }
                // Setting DialogResult closes the modal panel and returns OK to the caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                MessageBox.Show("创建群异常", "提示");
            }
        }

        private void gBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            // Closes without a DialogResult, so a modal caller sees Cancel.
            this.Close();
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PBClose.BackColor = Color.Red;
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PBClose.BackColor = Color.Transparent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtGroupName = new TextBox();
            this.clbFriends = new CheckedListBox();
            this.PBClose = new PictureBox();
            this.gBtnOK = new Button();
            this.gBtnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(20, 45);
            this.label1.Name = "label1";
            this.label1.Text = "群名称";
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new Point(20, 63);
            this.txtGroupName.MaxLength = 20;
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new Size(240, 21);
            this.txtGroupName.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(20, 95);
            this.label2.Name = "label2";
            this.label2.Text = "邀请好友";
            // 
            // clbFriends
            // 
            this.clbFriends.BorderStyle = BorderStyle.FixedSingle;
            this.clbFriends.CheckOnClick = true;
            this.clbFriends.DisplayMember = "Name";
            this.clbFriends.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.clbFriends.Location = new Point(20, 113);
            this.clbFriends.Name = "clbFriends";
            this.clbFriends.Size = new Size(240, 212);
            this.clbFriends.TabIndex = 1;
            // 
            // PBClose
            // 
            this.PBClose.BackColor = Color.Transparent;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new Point(250, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new Size(20, 18);
            this.PBClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new EventHandler(this.PBClose_MouseEnter);
            this.PBClose.MouseLeave += new EventHandler(this.PBClose_MouseLeave);
            // 
            // gBtnOK
            // 
            this.gBtnOK.BackColor = Color.FromArgb(75, 157, 227);
            this.gBtnOK.FlatAppearance.BorderSize = 0;
            this.gBtnOK.FlatStyle = FlatStyle.Flat;
            this.gBtnOK.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.gBtnOK.ForeColor = Color.White;
            this.gBtnOK.Location = new Point(90, 338);
            this.gBtnOK.Name = "gBtnOK";
            this.gBtnOK.Size = new Size(80, 29);
            this.gBtnOK.TabIndex = 2;
            this.gBtnOK.Text = "确  定";
            this.gBtnOK.UseVisualStyleBackColor = false;
            this.gBtnOK.Click += new EventHandler(this.gBtnOK_Click);
            // 
            // gBtnCancel
            // 
            this.gBtnCancel.BackColor = Color.FromArgb(75, 157, 227);
            this.gBtnCancel.FlatAppearance.BorderSize = 0;
            this.gBtnCancel.FlatStyle = FlatStyle.Flat;
            this.gBtnCancel.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.gBtnCancel.ForeColor = Color.White;
            this.gBtnCancel.Location = new Point(180, 338);
            this.gBtnCancel.Name = "gBtnCancel";
            this.gBtnCancel.Size = new Size(80, 29);
            this.gBtnCancel.TabIndex = 3;
            this.gBtnCancel.Text = "取  消";
            this.gBtnCancel.UseVisualStyleBackColor = false;
            this.gBtnCancel.Click += new EventHandler(this.gBtnCancel_Click);
            // 
            // CreateGroup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(221, 231, 245);
            this.ClientSize = new Size(280, 380);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtGroupName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.clbFriends);
            this.Controls.Add(this.PBClose);
            this.Controls.Add(this.gBtnOK);
            this.Controls.Add(this.gBtnCancel);
            this.Name = "CreateGroup";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "CreateGroup";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
