/*
 * Runs the main window's contact search. Pressing Enter opens a SearchFriends popup next to the
 * window. Double-clicking a result switches the chat area to that friend or group: it moves the
 * contact to the top of the recent list, makes it current, clears the other kind and hands it to
 * InitFriends or groupinit. Whatever the outcome, the finally block shows the recent list and
 * picks the chat button's icon from the unread state. The popup closes on its close button or on a
 * new search, and it follows the window when the window moves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using IMComm;
using IMLog;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalkDB.DBObject;
using JustLib;
using JustLib.UnitViews;
using Newtonsoft.Json;
using MIVATIX.DBComm;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMTalk.Handler;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Data.SQLite;
using System.Media;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// obj is a Friends when isgroup is false and a Groups otherwise. A cast mismatch in the
        /// friend branch is logged by the outer catch, while in the group branch the inner catch
        /// discards it.
        /// </summary>
        private void searchFriends_OndoubleClicked(object obj,bool isgroup)
        {
            try
            {
                if (!isgroup)
                {
                    Friends f = (Friends)obj;
                    // Re-opening the friend already shown returns early, but the finally block
                    // still resets the lists and buttons.
                    if (f == null || currentfrineds != null && currentfrineds.FRIENDID == f.FRIENDID)
                    {
                        return;
                    }
                    if (this.currentfrineds == null || this.currentfrineds.FRIENDID != f.FRIENDID)
                    {
                        // Empties the message grid and puts the chat panel back as the only
                        // content of the right-hand pane.
                        this.inittableLayoutPanel();
                        this.tableLayoutPanel1.Controls.Clear();
                        this.splitContainer2.Panel2.Controls.Clear();
                        this.splitContainer2.Panel2.Controls.Add(this.pimtalk);
                    }
                    // Opening the conversation drops the friend's unread entry, keyed by the
                    // friend id as text.
                    newmsgHashFriends.Remove(f.FRIENDID.ToString());
                    if (f != null)
                    {
                        string name = f.FRIENDNACKNAME;
                        // isTransate is true when DaoTranslate holds no record for this id under
                        // kind "1", the kind used for friends.
                        this.isTransate = BizDb.DaoTranslate.getUID(f.FRIENDID, "1") == null;
                        MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(f.FRIENDID);
                        // The shown name is the remark nick when a remark exists, otherwise the
                        // user's nick, so FRIENDNACKNAME is replaced at once. A null user from
                        // getUserforUid throws here and is logged by the outer catch.
                        name = user.NICK;
                        UserRemarks userRemarks = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                        if (userRemarks != null)
                        {
                            name = userRemarks.NICK;
                        }
                        string path = "";
                        this.lblTips.Text = name;

                        //头像
                        path = FileHandler.GetImgPath(user.AVATARD, VarType.FRIEND);

                        ContextUser cu = new ContextUser(f.FRIENDID.ToString(), "", name, f.SESSIONID.ToString(), "", path, "");
                        // The recent-list entry is always marked Online, whatever the friend's
                        // real status.
                        cu.UserStatus = JustLib.UserStatus.Online;
                        // Either way the friend ends up at index 0, and an existing entry is
                        // removed first so it is not listed twice.
                        bool iscontain = this.recentlsb.GetConstructRecent(cu);
                        if (iscontain)
                        {
                            this.recentlsb.RemoveUser(f.FRIENDID.ToString());
                            this.recentlsb.AddRecentUnit(cu,0);
                        }
                        else
                        {
                            this.recentlsb.AddRecentUnit(cu,0);
                        }
                        // Set before InitFriends reads it. currentGroups is cleared afterwards, so
                        // after a successful switch only the friend is current.
                        currentfrineds = f;
                        ucpanelhashtable.Clear();
                        panel5.Visible = true;
                        pimtalk.Visible = true;
                        // The friend view undocks panel9, whereas the group branch docks it to the
                        // right beside the chat panel.
                        panel9.Dock = DockStyle.None;
                        pimtalk.Dock = DockStyle.Fill;
                        panel10.Visible = true;
                        this.panel12.Dock = DockStyle.Fill;
                        this.panel12.BackColor = Color.Red;
                        this.friendsstrip.Visible = true;
                        this.groupstrips.Visible = false;
                        btnCall.Visible = true;
                        InitFriends(currentfrineds);
                        
                        currentGroups = null;
                    }
                }
                else
                {
                    try
                    {
                        Groups f = (Groups)obj;
                        if (f == null)
                            return;
                        if (currentGroups != null)
                        {
                            // GIDs are compared as text, so re-opening the shown group returns
                            // early.
                            if (currentGroups.GID.ToString().Equals(f.GID.ToString()))
                            {
                                return;
                            }
                        }
                        this.splitContainer2.Panel2.Controls.Clear();
                        this.splitContainer2.Panel2.Controls.Add(this.pimtalk);
                        this.recentlsb.SetTwinkleState(f.GID.ToString()!= null ? f.GID.ToString() : "", true, false);
                        this.inittableLayoutPanel();
                        this.tableLayoutPanel1.Controls.Clear();
                        try
                        {

                            // Opening the group drops its unread entry, keyed by the GID as text.
                            newmsgHashGroup.Remove(f.GID.ToString().ToString());
                            if (f == null)
                                return;
                            {
                                string path = "";
                                path = FileHandler.GetImgPath(f.AVATARD, VarType.GROUP);
                                GroupContext gc = new GroupContext(f.GID.ToString(), f.NAME, f.MNGERID.ToString(), f.NOTICE, f.MEMBERVER.ToString(), path);
                                // Remove followed by add puts the group's entry at index 0 of the
                                // recent list.
                                this.recentlsb.RemoveUnit(gc);
                                this.recentlsb.AddRecentUnit(gc, 0);
                                ucpanelhashtable.Clear();
                                this.lblTips.Text = f.NAME;
                                panel5.Visible = true;
                                panel9.Visible = true;
                                panel9.Dock = DockStyle.Right;
                                pimtalk.Visible = true;
                                pimtalk.Dock = DockStyle.Fill;
                                panel10.Visible = true;
                                currentfrineds = null;
                                currentGroups = f;
                                // Same check as for friends, but under kind "2" for groups.
                                this.isTransate = BizDb.DaoTranslate.getUID(f.GID, "2") == null;
                                this.btnCall.Visible = false;
                                this.friendsstrip.Visible = false;
                                this.groupstrips.Visible = true;
                                groupinit(f);
                                currentfrineds = null;
                            }

                        }
                        catch(Exception e1)
                        {

                        }
 
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // Only failures in the friend branch reach this log, because the group branch's
                // inner catches absorb its own.
                IMLog.Log.Debug("exception"+e.Message) ;
            }
            finally
            {
                // Runs on every path, including the early returns: the recent list is shown, the
                // contact and group lists are hidden, and their buttons get their default images.
                this.recentlsb.Visible = true;
                this.userlsb.Visible = false;
                this.grouplsb.Visible = false;

                this.BtnPerson.BackgroundImage = IMTalk.Properties.Resources.联系人;
                this.BtnGroup.BackgroundImage = IMTalk.Properties.Resources.群组;
                // BtnTalk gets the first icon and Tag "3" only when no friend or group entries are
                // unread and the system notice has read == 1. Otherwise it gets the QQ2 icon and
                // Tag "4".
                if (newmsgHashFriends.Count<=0 && newmsgHashGroup.Count<=0 && newmsgSysnotify.read==1)
                {
                    this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.消息_选中1;
                    this.BtnTalk.Tag = "3";
                }
                else
                {
                    this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.QQ2;
                    this.BtnTalk.Tag = "4";
                }
            }
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // The popup reference is kept after closing, so later calls find it non-null and call
            // Close again.
            if (searchFriends!=null)
            {
                searchFriends.Close();
            }
        }

        private void stxtFriendid_SkinTxt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Each Enter starts a fresh search. Any open popup is closed first so only one
                // exists, and the new one is placed 18 px right of and 76 px below the window's
                // top-left, the offset IMMain_Move also uses.
                if (e.KeyCode == Keys.Return)
                {
                    if (searchFriends!=null)
                    {
                        searchFriends.Close();
                    }
                    searchFriends = new SearchFriends(new Point(this.Location.X + 18, this.Location.Y + 76), this.stxtFriendid.SkinTxt.Text);
                    // Attached to every new popup so its double-clicks reach
                    // searchFriends_OndoubleClicked.
                    searchFriends.OndoubleClicked += new Dlg.doubleClicked(searchFriends_OndoubleClicked);
                    searchFriends.Show();
                }
            }
            catch (Exception)
            {	
            }
        }

        private void chatBoxSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Marking Enter as handled keeps a carriage return out of the send box's text.
                e.Handled = true;
            }
        }

        private void IMMain_Move(object sender, EventArgs e)
        {
            if (searchFriends!=null)
            {
                // Keeps the popup at the same offset from the window while the window is dragged.
                searchFriends.frommove(new Point(this.Location.X + 18, this.Location.Y + 76));
            }
        }
    }
}
