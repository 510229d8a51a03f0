/*
 * Lets the user tick users to add to a group or remove from it, in one request. The constructor
 * fills the checked list according to the mode: friends who are not yet members, or members other
 * than the current user. OK sends the ticked uids through DlgUserInfo.send. On success it writes
 * the matching member rows and raises the group's MEMBERVER in one transaction, then ends with OK.
 * The static friend and newMember helpers build a list item from a friend and a member row from a
 * user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IMComm.client;
using IMSys;
using IMTalk.Context;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using Newtonsoft.Json.Linq;

namespace IMTalk.Dlg
{
    /// <summary>
    /// The mode picks the title, the listed users, the request code and whether rows are inserted
    /// or deleted.
    /// </summary>
    public enum GroupMemberModify { addMember, deleteMember }

    /// <summary>
    /// 添加/删除群成员：添加时列出不在群里的好友（cd 59），删除时列出群成员（cd 61，群主才行）。
    /// 服务器同意后本地库跟着改（T_GROUPMEMBER 增删，群的 MEMBERVER 加一），ContextUserLst 是改动的用户。
    /// </summary>
    public class IMCommDeleterGroupMember : UCPanel
    {
        /// <summary>
        /// Refilled on each OK click from the ticked items, before the request is sent. The caller
        /// reads it after an OK result.
        /// </summary>
        public List<ContextUser> ContextUserLst = new List<ContextUser>();

        private GroupMemberModify modify;
        private Groups groups;

        private System.ComponentModel.IContainer components = null;
        private CheckedListBox clbUsers;
        private PictureBox PBClose;
        private Button gBtnOK;
        private Button gBtnCancel;

        public IMCommDeleterGroupMember(GroupMemberModify _modify, Groups _groups)
        {
            InitializeComponent();
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            // ORs the drop-shadow bit into the window class style read back from GetClassLong,
            // keeping the other bits.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);

            modify = _modify;
            groups = _groups;
            // Every member uid, the current user included, is collected in both modes; add mode
            // uses it to skip existing members.
            List<string> members = new List<string>();
            foreach (GroupMember gm in IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(groups.GID))
            {
                members.Add(gm.USERID + "");
                // 删除：列出除本人外的成员，名字同群成员列表（用户备注 > 昵称 > 备注）
                if (modify == GroupMemberModify.deleteMember && gm.USERID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    UserRemarks userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                    string nick = userremark != null ? userremark.NICK : string.IsNullOrEmpty(gm.NICK) ? gm.REMARK : gm.NICK;
                    clbUsers.Items.Add(new ContextUser(gm.USERID + "", "", nick, gm.GROUPID + "", "", FileHandler.GetImgPath(gm.AVATARD, VarType.User), ""));
                }
            }
            if (modify == GroupMemberModify.addMember)
            {
                settitle("添加群成员");
                // Friends are compared by uid text: a friend 1005 is left out when "1005" is among
                // the members.
                foreach (Friends f in IMTalkDBDAO.BizDb.DaoFriends.getFriendsList())
                {
                    if (!members.Contains(f.FRIENDID + ""))
                    {
                        clbUsers.Items.Add(friend(f));
                    }
                }
            }
            else
            {
                settitle("删除群成员");
            }
        }

        /// <summary>
        /// 好友的列表项：名字是用户备注，没有时是昵称。
        /// </summary>
        internal static ContextUser friend(Friends f)
        {
            // Needs a user row for the friend's id, since user.UID is read without a null check.
            // The friend's session id goes into the list item.
            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
            UserRemarks userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
            return new ContextUser(user.UID + "", "", userremark != null ? userremark.NICK : user.NICK, f.SESSIONID + "", "", FileHandler.GetImgPath(user.AVATARD, VarType.User), "");
        }

        /// <summary>
        /// 群成员行（STAT "0"），昵称和头像取用户的。
        /// </summary>
        internal static GroupMember newMember(int gid, User user)
        {
            GroupMember gm = new GroupMember();
            gm.GROUPID = gid;
            gm.USERID = user.UID;
            gm.NICK = user.NICK;
            gm.AVATARD = user.AVATARD;
            gm.STAT = "0";
            return gm;
        }

        private void gBtnOK_Click(object sender, EventArgs e)
        {
            // Cleared first so a repeated click after a failed request does not keep earlier
            // picks.
            ContextUserLst.Clear();
            JArray ls = new JArray();
            foreach (ContextUser user in clbUsers.CheckedItems)
            {
                ContextUserLst.Add(user);
                ls.Add(Convert.ToInt64(user.UserID));
            }
            // Nothing is sent when no box is ticked.
            if (ls.Count == 0)
            {
                MessageBox.Show("请选择用户", "提示");
                return;
            }
            try
            {
                JObject ct = new JObject();
                ct.Add("gid", groups.GID);
                ct.Add("ls", ls);
                JObject reply = DlgUserInfo.send(modify == GroupMemberModify.addMember ? 59 : 61, ct);
                // Unlike DlgUserInfo, ak is parsed as a number; a missing or non-numeric ak throws
                // and reaches the outer message.
                if (Convert.ToInt32(reply["ak"].ToString()) != 0)
                {
                    MessageBox.Show("操作失败：" + reply["ad"], "提示");
                    return;
                }
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    foreach (ContextUser user in ContextUserLst)
                    {
                        if (modify == GroupMemberModify.addMember)
                        {
                            // Each new member row is built from the local user row, so that row
                            // must exist for every ticked uid.
                            IMTalkDBDAO.BizDb.DaoGroupsMember.Insert(newMember(groups.GID, IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(user.UserID))));
                        }
                        else
                        {
                            IMTalkDBDAO.BizDb.DaoGroupsMember.delGroupMember(groups.GID, Convert.ToInt32(user.UserID));
                        }
                    }
                    // MEMBERVER goes up once per confirmed change, however many users: adding
                    // three users raises it by 1.
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(groups.GID);
                    gp.MEMBERVER++;
                    IMTalkDBDAO.BizDb.DaoGroups.updateForUUid(gp);
                    IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception)
                {
                    // A database error is rolled back and not shown; the dialog still ends with
                    // OK.
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                MessageBox.Show("修改群成员异常", "提示");
            }
        }

        private void gBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            // Closing a modal form leaves its DialogResult at Cancel, as the cancel button does.
            this.Close();
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            // The close icon turns red while the pointer is over it.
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

        /// <summary>
        /// CheckOnClick lets one click tick an item, and DisplayMember "Name" picks the text each
        /// ContextUser shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbUsers = new CheckedListBox();
            this.PBClose = new PictureBox();
            this.gBtnOK = new Button();
            this.gBtnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // clbUsers
            // 
            this.clbUsers.BorderStyle = BorderStyle.FixedSingle;
            this.clbUsers.CheckOnClick = true;
            this.clbUsers.DisplayMember = "Name";
            this.clbUsers.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.clbUsers.Location = new Point(20, 45);
            this.clbUsers.Name = "clbUsers";
            this.clbUsers.Size = new Size(240, 280);
            this.clbUsers.TabIndex = 0;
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
            this.gBtnOK.TabIndex = 1;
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
            this.gBtnCancel.TabIndex = 2;
            this.gBtnCancel.Text = "取  消";
            this.gBtnCancel.UseVisualStyleBackColor = false;
            this.gBtnCancel.Click += new EventHandler(this.gBtnCancel_Click);
            // 
            // IMCommDeleterGroupMember
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(221, 231, 245);
            this.ClientSize = new Size(280, 380);
            this.Controls.Add(this.clbUsers);
            this.Controls.Add(this.PBClose);
            this.Controls.Add(this.gBtnOK);
            this.Controls.Add(this.gBtnCancel);
            this.Name = "IMCommDeleterGroupMember";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IMCommDeleterGroupMember";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
