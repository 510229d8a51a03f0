/*
 * Drives the group toolbar, the three list tabs and several form-level events of the main chat
 * window. Adding members, removing members and showing group info each end the same way: the group
 * and its members are re-read from the local database, and a fresh GroupContext replaces the
 * group's entry in grouplsb and recentlsb. Leaving a group sends an encrypted request through
 * MessageDispatcher and clears local state only after the server confirms. Group handlers return
 * early when the shared currentGroups field is null. Handlers that serve both chat kinds test
 * currentfrineds first and fall back to currentGroups. BtnTalk.Tag holds the tab button's icon
 * state across the three tab handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using JustLib;
using IMTalkDB;
using CCWin.SkinControl;
using IMSys;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CCWin;
using IMTalkDB.DBObject;
using IMTalk.Context;
using ESBasic.Helpers;
using IMTalk.Dlg;
using IMTalk.Handler;
using IMComm.client;
using IMLog;
using System.Drawing;
using MIVATIX.DBComm;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// Opens the info dialog for the current group. On OK, it re-reads the group, shows its
        /// stored name in lblTips and rebuilds the group's list entries from the database. Any
        /// exception in the refresh is ignored, so the lists keep whatever state they had reached.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            if (currentGroups == null)
            {
                return;
            }
            IMShowGroupInfo infgroup = new IMShowGroupInfo(currentGroups.GID.ToString());
            if (infgroup.ShowDialog() == DialogResult.OK)
            {         

                GroupContext group = null;
                try
                {
                    // Replaces the dialog's copy with the stored row, so lblTips shows the name as
                    // saved rather than the one the dialog opened with.
                    infgroup.CurrentGroups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(infgroup.CurrentGroups.GID);
                    lblTips.Text = infgroup.CurrentGroups.NAME;

                    // The row is read a second time by the same GID to build the list entry. If it
                    // is null, only lblTips has changed.
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(infgroup.CurrentGroups.GID));
                    if (gp != null)
                    {
                        string avapath = FileHandler.GetImgPath(gp.AVATARD, VarType.Group);
                        // Numeric columns become strings through concatenation. For example, GID
                        // 1001 and MEMBERVER 3 become "1001" and "3".
                        group = new GroupContext(gp.GID + "", gp.NAME, gp.MNGERID + "", gp.NOTICE, gp.MEMBERVER + "", avapath);
                        List<GroupMember> lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(infgroup.CurrentGroups.GID));
                        // The member list is emptied first, so it holds exactly the user ids now
                        // in the local member table, with no leftovers.
                        group.MemberList.Clear();
                        foreach (GroupMember gm in lst)
                        {
                            group.MemberList.Add(gm.USERID + "");
                        }
                        // The entry keyed by the GID string is dropped and the rebuilt context
                        // added. Other views then see the new name, avatar and member ids.
                        grouplsb.RemoveGroup(gp.GID + "");
                        grouplsb.AddGroup(group);
                        // The recent list is updated in its own try. A failure there leaves the
                        // group list change already made above in place.
                        try
                        {
                            recentlsb.RemoveUnit(group);
                            recentlsb.AddRecentUnit(group, 0);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Shows the group-code picture dialog for the current group modally. Its result is not
        /// used.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (currentGroups == null)
            {
                return;
            }
            new IMGroupCodePic(currentGroups.GID.ToString()).ShowDialog();
        }

        /// <summary>
        /// Adds members. After the dialog returns OK, each chosen user's member row is read, given
        /// a display name and avatar, and added as an online user item. The group's list entries
        /// are then rebuilt from the database.
        /// </summary>
        private void toolStripSplitButton5_ButtonClick(object sender, EventArgs e)
        {
            if (currentGroups == null)
            {
                return;
            }
            IMCommDeleterGroupMember addGroupMember = new IMCommDeleterGroupMember(GroupMemberModify.addMember, currentGroups);
            if (addGroupMember.ShowDialog() == DialogResult.OK)
            {
                GroupMember gmmember;
                string nick;
                UserRemarks userremark;
                string avapath;
                ContextUser user;
                for (int i = 0; i < addGroupMember.ContextUserLst.Count; i++)
                {
                    // The (group id, user id) overload returns one member row. The row must
                    // already exist locally. This loop is outside any try, so a null row throws
                    // out of the handler.
                    gmmember = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(addGroupMember.ContextUserLst[i].UserID));
                    nick = gmmember.NICK;
                    userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gmmember.USERID);
                    // Name precedence: a stored NICK is used unless it is empty, in which case
                    // REMARK is used. A UserRemarks row then overrides both. Example: NICK "",
                    // REMARK "Tom" and a remark NICK "Boss" give "Boss"; with no remark row they
                    // give "Tom".
                    if (string.IsNullOrEmpty(nick))
                    {
                        nick = gmmember.REMARK;
                    }
                    if (userremark != null)
                    {
                        nick = userremark.NICK;
                    }
                    avapath = FileHandler.GetImgPath(gmmember.AVATARD, VarType.User);
                    user = new ContextUser(gmmember.USERID + "", "", nick, gmmember.GROUPID + "", "", avapath, "");
                    // The status is set to ONLINE for every added member, without any presence
                    // check.
                    user.UserStatus = UserStatus.ONLINE;
                    this.AddUserItem(user);
                }

                // Refresh step shared with the other member handlers: it re-reads the group and
                // its member ids so the GroupContext in grouplsb and recentlsb matches the
                // database.
                try
                {
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                    if (gp != null)
                    {
                        avapath = FileHandler.GetImgPath(gp.AVATARD, VarType.Group);
                        GroupContext group = new GroupContext(gp.GID + "", gp.NAME, gp.MNGERID + "", gp.NOTICE, gp.MEMBERVER + "", avapath);
                        List<GroupMember> lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(currentGroups.GID));
                        group.MemberList.Clear();
                        foreach (GroupMember gm in lst)
                        {
                            group.MemberList.Add(gm.USERID + "");
                        }
                        grouplsb.RemoveGroup(gp.GID + "");
                        grouplsb.AddGroup(group);
                        try
                        {
                            recentlsb.RemoveUnit(group);
                            recentlsb.AddRecentUnit(group, 0);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                catch (Exception ex)
                {

                }
            }

        }
    
        /// <summary>
        /// Removes members, but only when the current group's MNGERID equals the logged-in user's
        /// UID. Anyone else gets a notice and nothing changes. After the dialog, shown rows are
        /// removed and then checked against the database count.
        /// </summary>
        private void tssbtnDelMember_ButtonClick(object sender, EventArgs e)
        {
            
            if (currentGroups == null)
            {
                return;
            }
            if (currentGroups.MNGERID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                MessageBox.Show("只有群主才能删除群成员","提示");
                return;               
            }
            IMCommDeleterGroupMember delGroupMember = new IMCommDeleterGroupMember(GroupMemberModify.deleteMember, currentGroups);
            if (delGroupMember.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < delGroupMember.ContextUserLst.Count; i++)
                {
                    // Rows are matched by the user id of each row's Tag (a ContextUser). Users with
                    // no matching row are skipped.
                    ChatListSubItem item = clsiLst.Find(p => ((ContextUser)p.Tag).UserID == delGroupMember.ContextUserLst[i].UserID);
                    if (item != null)
                    {
                        // Only the first item of groupMemberLstBox holds member rows, so that list
                        // box must contain at least one item here.
                        groupMemberLstBox.Items[0].SubItems.Remove(item);
                    }
                }
                // Only counts are compared. For example, with 10 rows shown and 2 removed, 8
                // remain; a database count of 8 skips the rebuild, while 9 clears the list and
                // re-adds all 9.
                List<GroupMember> lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
                if (groupMemberLstBox.Items[0].SubItems.Count != lst.Count)
                {
                    // The rebuild clears every row and re-adds the members in the order the
                    // database returns them, using the same name precedence as the add flow.
                    groupMemberLstBox.Items[0].SubItems.Clear();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        GroupMember gmmember = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(lst[i].USERID));
                        String nick = gmmember.NICK;
                        UserRemarks userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gmmember.USERID);
                        if (string.IsNullOrEmpty(nick))
                        {
                            nick = gmmember.REMARK;
                        }
                        if (userremark != null)
                        {
                            nick = userremark.NICK;
                        }                       
                        string avapath = FileHandler.GetImgPath(gmmember.AVATARD, VarType.User);
                        ContextUser user = new ContextUser(gmmember.USERID + "", "", nick, gmmember.GROUPID + "", "", avapath, "");
                        user.UserStatus = UserStatus.ONLINE;
                        this.AddUserItem(user);
                    }
                }
                
                try
                {
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                    if (gp != null)
                    {
                        string avapath = FileHandler.GetImgPath(gp.AVATARD, VarType.Group);
                        GroupContext group = new GroupContext(gp.GID + "", gp.NAME, gp.MNGERID + "", gp.NOTICE, gp.MEMBERVER + "", avapath);
                        // lst is read again, so the member ids in the context reflect the table
                        // after the rebuild above.
                        lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(currentGroups.GID));
                        group.MemberList.Clear();
                        foreach (GroupMember gm in lst)
                        {
                            group.MemberList.Add(gm.USERID + "");
                        }
                        grouplsb.RemoveGroup(gp.GID + "");
                        grouplsb.AddGroup(group);
                        try
                        {
                            recentlsb.RemoveUnit(group);
                            recentlsb.AddRecentUnit(group, 0);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Leaves the current group after the user confirms. The owner is refused while other
        /// members remain. The request goes to the server, and only a confirmed reply deletes the
        /// local group row and clears the lists and chat area. Every exception, including the
        /// IOExceptions thrown below, ends in the single timeout message at the bottom.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            try
            {
                if (currentGroups == null)
                {
                    return;
                }
                if (!WindowsHelper.ShowQuery(String.Format("您确定要退出群{0}({1})吗？", currentGroups.GID, currentGroups.NAME)))
                {
                    return;
                }
                // The row is fetched before the request and used afterwards to build the context
                // for recentlsb. A null row throws on the next line and lands in the outer catch.
                Groups group = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(currentGroups.GID);
                if (group.MNGERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)//如果要退的群是自己创建的，就不能退，只能删除   
                {
                    List<GroupMember> Group = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
                    // Example: an owner whose group has 3 member rows is refused. An owner who is
                    // the only member passes and leaves like anyone else.
                    if (Group.Count>1)
                    {
                        MessageBox.Show("群主不能退群！","失败成功");
                        return;
                    }                    
                }               
                // A fresh UUID goes into the header's "oi" field and is also set on the encoder
                // after encoding.
                String messageID = LYUUID.randomUUID();
                JObject jobjHeader = new JObject();
                // The header carries the command code, the message id and a "ct" object whose only
                // field is the group id.
                jobjHeader.Add("cd", 63);
                jobjHeader.Add("oi", messageID);
                JObject jobjContent = new JObject();
                jobjContent.Add("gid", currentGroups.GID);
                jobjHeader.Add("ct", jobjContent);
                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, (JObject)jobjHeader, null);
                // The session's AES key and IV come from MessageDispatcher.imSession. The IV is
                // passed for both of the last two arguments. Encoding happens before the id is set
                // and the packet is sent.
                encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(messageID);
                // transMessage sends the packet and returns the decoded reply, or null.
                DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                // A null reply or any type other than PUBACK is treated as a lost connection. The
                // thrown IOException's message is appended to the timeout text in the outer catch.
                if (decoder == null || decoder.getMessageType() != MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                // A reply that is not encrypted is rejected the same way, before its content is
                // read.
                if (!decoder.isEncrypt())
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }

                JObject jobjresContent = decoder.getJObject();
                // Local cleanup runs only when the reply carries "ak". Without it the local row
                // and the lists stay as they are, and the user is told the leave failed.
                if (null != jobjresContent["ak"])
                {
                    try
                    {
                        // The local group row is deleted inside a transaction. On error the
                        // transaction is rolled back, and it is released in every case. The error
                        // is not reported, and the UI cleanup below still runs.
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoGroups.delGroup(currentGroups.GID);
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
                    grouplsb.RemoveGroup(currentGroups.GID.ToString());
                 
                    String avapath = "";

                    avapath = FileHandler.GetImgPath(group.AVATARD, VarType.Group);
                    // The context is built from the row read before the request and is used only
                    // to identify the entry for RemoveUnit. Its member list is left empty.
                    GroupContext u = new GroupContext(group.GID + "", group.NAME, group.MNGERID + "", group.NOTICE, group.MEMBERVER + "", avapath);

                    recentlsb.RemoveUnit(u);
                    // Both the table layout and the chat panel are emptied. currentGroups is not
                    // reset, so the success message still reads its GID and NAME.
                    tableLayoutPanel1.Controls.Clear();
                    splitContainer2.Panel2.Controls.Clear();
                }
                else
                {
                    MessageBox.Show(String.Format("退出群{0}({1})失败！", currentGroups.GID, currentGroups.NAME), "失败");
                    return;
                }
               
                // Reached only on the confirmed path, because the failure branch returns.
                MessageBox.Show(String.Format("您已经退出群{0}({1})。", currentGroups.GID, currentGroups.NAME), "成功！");
                
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("请求超时！" + ex.Message, "数据请求超市");//提示用户重试
            }
        }

        /// <summary>
        /// Shows the contact list and hides the other two. BtnTalk.Tag encodes the tab button's
        /// icon: "1" and "2" are the normal forms of two icon sets, and "3" and "4" are their
        /// selected forms. Leaving the recent tab maps 3 to 1 and 4 to 2, so the icon set stays the
        /// same. Tag must be set, or Equals throws.
        /// </summary>
        private void BtnPerson_Click_1(object sender, EventArgs e)
        {
            userlsb.Visible = true;
            grouplsb.Visible = false;
            recentlsb.Visible = false;
            if (BtnTalk.Tag.Equals("3"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息;
                this.BtnTalk.Tag = "1";
            }
            else if (BtnTalk.Tag.Equals("4"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.qq1;
                this.BtnTalk.Tag = "2";
            }
            this.BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人_选中;
            this.BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组;
        }
        /// <summary>
        /// Shows the recent list. Tag "1" becomes "3" and "2" becomes "4", switching to the
        /// selected image of the same icon set. A Tag already at "3" or "4" is left as it is.
        /// </summary>
        private void BtnTalk_Click_1(object sender, EventArgs e)
        {
            recentlsb.Visible = true;
            userlsb.Visible = false;
            grouplsb.Visible = false;

            if (BtnTalk.Tag.Equals("1"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息_选中1;
                this.BtnTalk.Tag = "3";
            }
            else if (BtnTalk.Tag.Equals("2"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.QQ2;
                this.BtnTalk.Tag = "4";
            }

            this.BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人;
            this.BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组;
        }
        /// <summary>
        /// Same tab logic as BtnPerson_Click_1, but grouplsb is made visible and the group button
        /// gets the selected image.
        /// </summary>
        private void BtnGroup_Click(object sender, EventArgs e)
        {
            userlsb.Visible = false;
            grouplsb.Visible = true;
            recentlsb.Visible = false;
            if (BtnTalk.Tag.Equals("3"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息;
                this.BtnTalk.Tag = "1";
            }
            else if (BtnTalk.Tag.Equals("4"))
            {
                this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.qq1;
                this.BtnTalk.Tag = "2";
            }
            this.BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人;
            this.BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组_选中p;

        }
        #region
        private void IMMain_DragDrop(object sender, DragEventArgs e)
        {
        }
        private void IMMain_DragEnter(object sender, DragEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// FixedPanel.None makes both panels scale when the container resizes, so a splitter
        /// position chosen by the user keeps its proportion.
        /// </summary>
        private void splitContainer2_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            this.splitContainer2.FixedPanel = FixedPanel.None;
        }
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
        }
        private void chatBoxSend_MouseDown(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Ctrl+A selects all the text. Modifiers must equal Control exactly, so Ctrl+Shift+A does
        /// not match. The sender is cast to TextBox, so this handler must only be attached to
        /// TextBox controls.
        /// </summary>
        private void chatBoxSend_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Control&&e.KeyCode==Keys.A)
            {
                ((TextBox)sender).SelectAll();
            }
        }
        #region
        /// <summary>
        /// Same add-member flow as toolStripSplitButton5_ButtonClick. In addition, the member-count
        /// label is updated after the new rows are added.
        /// </summary>
        private void toolStripSplitButton5_Click(object sender, EventArgs e)
        {
            if (currentGroups == null)
            {
                return;
            }
            IMCommDeleterGroupMember addGroupMember = new IMCommDeleterGroupMember(GroupMemberModify.addMember, currentGroups);
            if (addGroupMember.ShowDialog() == DialogResult.OK)
            {
                GroupMember gmmember;
                string nick;
                UserRemarks userremark;
                string avapath;
                ContextUser user;
                for (int i = 0; i < addGroupMember.ContextUserLst.Count; i++)
                {
                    gmmember = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(addGroupMember.ContextUserLst[i].UserID));
                    nick = gmmember.NICK;
                    userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gmmember.USERID);
                    if (string.IsNullOrEmpty(nick))
                    {
                        nick = gmmember.REMARK;
                    }
                    if (userremark != null)
                    {
                        nick = userremark.NICK;
                    }                   
                    avapath = FileHandler.GetImgPath(gmmember.AVATARD, VarType.User);
                    user = new ContextUser(gmmember.USERID + "", "", nick, gmmember.GROUPID + "", "", avapath, "");
                    user.UserStatus = UserStatus.ONLINE;
                    this.AddUserItem(user);
                }
                // The label counts the rows under the first list item. For example, 5 rows give
                // "群成员（5）".
                lblgroupname.Text = "群成员（" + groupMemberLstBox.Items[0].SubItems.Count + "）";

                try
                {
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                    if (gp != null)
                    {
                        avapath = FileHandler.GetImgPath(gp.AVATARD, VarType.Group);
                        GroupContext group = new GroupContext(gp.GID + "", gp.NAME, gp.MNGERID + "", gp.NOTICE, gp.MEMBERVER + "", avapath);
                        List<GroupMember> lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(currentGroups.GID));
                        group.MemberList.Clear();
                        foreach (GroupMember gm in lst)
                        {
                            group.MemberList.Add(gm.USERID + "");
                        }
                        grouplsb.RemoveGroup(gp.GID + "");
                        grouplsb.AddGroup(group);
                        try
                        {
                            recentlsb.RemoveUnit(group);
                            recentlsb.AddRecentUnit(group, 0);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                catch (Exception ex)
                {

                }
            }

        }
        /// <summary>
        /// Same owner-only removal flow as tssbtnDelMember_ButtonClick, with the member-count label
        /// updated afterwards.
        /// </summary>
        private void tssbtnDelMember_Click(object sender, EventArgs e)
        {
            if (currentGroups == null)
            {
                return;
            }
            if (currentGroups.MNGERID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
            {
                MessageBox.Show("只有群主才能删除群成员","提示");
                return;
                
            }
            IMCommDeleterGroupMember delGroupMember = new IMCommDeleterGroupMember(GroupMemberModify.deleteMember, currentGroups);
            if (delGroupMember.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < delGroupMember.ContextUserLst.Count; i++)
                {
                    ChatListSubItem item = clsiLst.Find(p => ((ContextUser)p.Tag).UserID == delGroupMember.ContextUserLst[i].UserID);
                    if (item != null)
                    {
                        groupMemberLstBox.Items[0].SubItems.Remove(item);
                    }
                }
                List<GroupMember> lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
                if (groupMemberLstBox.Items[0].SubItems.Count != lst.Count)
                {
                    groupMemberLstBox.Items[0].SubItems.Clear();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        GroupMember gmmember = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, Convert.ToInt32(lst[i].USERID));
                        String nick = gmmember.NICK;
                        UserRemarks userremark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(gmmember.USERID);
                        if (string.IsNullOrEmpty(nick))
                        {
                            nick = gmmember.REMARK;
                        }
                        if (userremark != null)
                        {
                            nick = userremark.NICK;
                        }                     
                        string avapath = FileHandler.GetImgPath(gmmember.AVATARD, VarType.User);
                        ContextUser user = new ContextUser(gmmember.USERID + "", "", nick, gmmember.GROUPID + "", "", avapath, "");
                        user.UserStatus = UserStatus.ONLINE;
                        this.AddUserItem(user);
                    }
                }
                // The label is set after any rebuild, so when a rebuild ran it shows the database
                // member count.
                lblgroupname.Text = "群成员（" + groupMemberLstBox.Items[0].SubItems.Count + "）";
                
                try
                {
                    Groups gp = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                    if (gp != null)
                    {
                        string avapath = FileHandler.GetImgPath(gp.AVATARD, VarType.Group);
                        GroupContext group = new GroupContext(gp.GID + "", gp.NAME, gp.MNGERID + "", gp.NOTICE, gp.MEMBERVER + "", avapath);
                        lst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(currentGroups.GID));
                        group.MemberList.Clear();
                        foreach (GroupMember gm in lst)
                        {
                            group.MemberList.Add(gm.USERID + "");
                        }
                        grouplsb.RemoveGroup(gp.GID + "");
                        grouplsb.AddGroup(group);
                        try
                        {
                            recentlsb.RemoveUnit(group);
                            recentlsb.AddRecentUnit(group, 0);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        #endregion
        #region
        private void splitContainer2_Panel1_SizeChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Opens the message history for the open friend chat or, failing that, the open group
        /// chat. The dialog is placed 5 pixels to the right of the cursor's screen position. With
        /// neither chat open, nothing happens.
        /// </summary>
        private void toolStripButton13_Click(object sender, EventArgs e)
        {
            if (this.currentfrineds != null)
            {
                Point p = new Point(MousePosition.X + 5, Control.MousePosition.Y);
                msgRecord msgrecord = new msgRecord(ChatType.FriendsChat, 0, this.currentfrineds.FRIENDID + "", p);
                msgrecord.ShowDialog();
            }
            else if (this.currentGroups != null)
            {
                Point p = new Point(MousePosition.X + 5, Control.MousePosition.Y);
                msgRecord msgrecord = new msgRecord(ChatType.GroupChat, 0, this.currentGroups.GID + "", p);
                msgrecord.ShowDialog();
            }
        }
        /// <summary>
        /// Enter sends the message to whichever chat is open, friend first and group otherwise.
        /// Handled is set on every Enter, even when no chat is open.
        /// </summary>
        private void gbtnSend_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (this.currentfrineds != null)
                {
                    this.FriendsSendMsg();
                }
                else if (this.currentGroups != null)
                {
                    this.savemsg();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Form-level twin of gbtnSend_KeyDown. It acts only while chatBoxSend has focus, and it
        /// sees keys typed in child controls only when the form's KeyPreview is on.
        /// </summary>
        private void IMMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && this.chatBoxSend.Focused)
            {
                if (this.currentfrineds != null)
                {
                    this.FriendsSendMsg();
                }
                else if (this.currentGroups != null)
                {
                    this.savemsg();
                }
                e.Handled = true;
            }
        }
        #region
        private void IMMain_Paint(object sender, PaintEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// After a resize, the chat area is rebuilt for the open chat. The friend branch logs
        /// exceptions through Log.Debug. The group branch ignores them, and it returns without
        /// changes if the group row no longer exists.
        /// </summary>
        private void IMMain_ResizeEnd(object sender, EventArgs e)
        {
            if (this.currentfrineds != null)
            {
                try
                {
                    this.inittableLayoutPanel();
                    this.tableLayoutPanel1.RowCount = 1;
                    this.tableLayoutPanel1.ColumnCount = 1;
                    this.tableLayoutPanel1.Size = this.panel10.Size;
                    Friends persondbo = IMTalkDBDAO.BizDb.DaoFriends.findUid(Convert.ToInt32(this.currentfrineds.FRIENDID));
                    // Twinkling is turned off before the friend row is checked, so it stops even
                    // when the row is missing.
                    this.recentlsb.SetTwinkleState(this.currentfrineds.FRIENDID + "", false, false);
                    if (persondbo != null)
                    {
                        this.ucpanelhashtable.Clear();
                        this.panel5.Visible = true;
                        this.pimtalk.Visible = true;
                        this.panel9.Dock = DockStyle.None;
                        this.pimtalk.Dock = DockStyle.Fill;
                        this.panel10.Visible = true;
                        this.panel12.Dock = DockStyle.Fill;
                        this.panel12.BackColor = Color.Red;
                        this.friendsstrip.Visible = true;
                        this.groupstrips.Visible = false;
                        this.btnCall.Visible = true;
                        this.InitFriends(this.currentfrineds);
                        // Clearing currentGroups keeps the friend chat as the only open chat for
                        // handlers that test currentfrineds first.
                        this.currentGroups = null;
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug("", ex);
                }
            }
            else if (this.currentGroups != null)
            {
                try
                {
                    this.inittableLayoutPanel();
                    this.tableLayoutPanel1.Controls.Clear();
                    Groups group = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(currentGroups.GID));
                    try
                    {
                        if (group == null)
                        {
                            return;
                        }
                        this.ucpanelhashtable.Clear();
                        this.panel5.Visible = true;
                        this.panel9.Visible = true;
                        this.panel9.Dock = DockStyle.Right;
                        this.pimtalk.Visible = true;
                        this.pimtalk.Dock = DockStyle.Fill;
                        this.panel10.Visible = true;

                        this.currentfrineds = null;
                        // currentGroups is replaced with the freshly read row, so later handlers
                        // see the stored MNGERID and NAME.
                        this.currentGroups = group;
                        // isTransate is true when no translate record exists for this group under
                        // the key "2".
                        this.isTransate = IMTalkDBDAO.BizDb.DaoTranslate.getUID(group.GID, "2") == null;

                        this.btnCall.Visible = false;
                        this.friendsstrip.Visible = false;
                        this.groupstrips.Visible = true;
                        this.groupinit(group);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        private void IMMain_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// On close, the open search window is closed, the form is disposed, and the process ends
        /// with exit code 0. Environment.Exit does not return, and any exception on the way is
        /// ignored.
        /// </summary>
        private void IMMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (searchFriends != null)
                {
                    searchFriends.Close();
                }
                this.Dispose();
                Environment.Exit(0);
            }
            catch (Exception)
            {
            }
        }

        #region
        private void stxtFriendid_SkinTxt_MouseDown(object sender, MouseEventArgs e)
        {
        }
        #endregion

        private void stxtFriendid_SkinTxt_Leave(object sender, EventArgs e)
        {
         
        }
        private void IMMain_MouseClick(object sender, MouseEventArgs e)
        {
                       
        }

        /// <summary>
        /// Each click creates a new SearchFriends window, seeded with the search text and offset
        /// from the form. For example, a form at (200,100) places it at (210,170). The field keeps
        /// only the latest window, which is the one FormClosed closes.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            searchFriends = new SearchFriends(new Point(this.Location.X + 10, this.Location.Y + 70), stxtFriendid.SkinTxt.Text);            
            searchFriends.OndoubleClicked += new doubleClicked(searchFriends_OndoubleClicked);
            searchFriends.Show();
            
        }

    }
}
