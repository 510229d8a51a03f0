/*
 * Loads one group chat into the main window. It fills the member list from the locally stored
 * group members, then lays out the newest page of that group's messages in tableLayoutPanel1.
 * groupinit drives the sequence: it resolves each active member's avatar and display name, hands
 * them to AddUserItem, writes back avatars it filled in, computes paging counts, and calls
 * groupupdateid once per message row. groupupdateid picks a sent-style or received-style panel by
 * comparing FROMID with the current user. It registers the panel in the sendmsg, showPicHashtable
 * or fileDown lookup and saves status, translation and content changes back to the database.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using CCWin;
using Glass;
using IMComm;
using IMComm.remotecall;
using IMSys;
using IMTalk.Context; 
using JustLib;
using IMLog;
using Newtonsoft.Json.Linq;
using MIVATIX.DBComm.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using WindowsApplication1.UCControl;
using MsgType = WindowsApplication1.UCControl.MsgType;
using IMTalkDB.DBObject;
using LanguageAction = IMComm.LanguageAction;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// Rebuilds the member list and the message area for one group. Members come first so the
        /// count label is final before any messages are drawn, and the closing updateGroupid call
        /// runs only after every row has been rendered.
        /// </summary>
        private void groupinit(Groups currentGroups)
        {
            // Clears the existing subitems so that a second call for the same or another group
            // replaces the list instead of appending duplicates; Items[0] must already exist.
            this.groupMemberLstBox.Items[0].SubItems.Clear();
            // Kept in a field, so other code in the form sees the members of the group loaded
            // last.
            currentGroupsMemberLst = BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
            // Collects only members whose AVATARD was copied from the current user's profile, and
            // only these are written back in the batch update below. An avatar taken from a friend
            // record changes the in-memory member but is not added here.
            List<GroupMember> ByeImgpathName = new List<GroupMember>();
            for (int i = 0; i < currentGroupsMemberLst.Count; i++)
            {
                var gmember = currentGroupsMemberLst[i];
                // Only members whose STAT is exactly the string "0" are shown and counted. Any
                // other value, including null-free variants such as "1", skips the member
                // entirely.
                if (gmember.STAT.Equals(0+""))//正式                 
                {
                    string img = "";
                    // A member's own stored avatar wins; the fallbacks below run only when it is
                    // empty.
                    if (!String.IsNullOrEmpty(gmember.AVATARD))//头像
                    {
                        img = FileHandler.GetImgPath(gmember.AVATARD, VarType.session);
                    }
                    else
                    {
                        // For the signed-in user the avatar comes from the current session
                        // profile; for anyone else it comes from the friends table.
                        if (gmember.USERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                        {
                            if (!string.IsNullOrEmpty(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD))
                            {
                                gmember.AVATARD = IMSocketContext.GetCurrentUser.CurrentUser.AVATARD;
                                ByeImgpathName.Add(gmember);
                            }
                        }
                        else
                        {
                            Friends friend = BizDb.DaoFriends.getFriendForID(gmember.USERID);
                            if (friend != null && !string.IsNullOrEmpty(friend.AVATARD))
                            {
                                gmember.AVATARD = friend.AVATARD;
                            }
                        }
                        // In this fallback branch the displayed image always comes from the user
                        // table record, not from the AVATARD value just filled in on the member.
                        var userInfo = BizDb.DaoUser.getUserforUid(gmember.USERID);
                        img = FileHandler.GetImgPath(userInfo.AVATARD, VarType.session);
                    }
                    // Display name precedence is remark, then group nickname, then plain nickname.
                    // Example: NICK "A", GROUPMEMBERNICK "B" and a remark "C" give "C"; with no
                    // remark it is "B".
                    string nick = gmember.NICK;
                    if(!string.IsNullOrEmpty(gmember.GROUPMEMBERNICK))
                    {
                        nick = gmember.GROUPMEMBERNICK;
                    }
                    UserRemarks ur = BizDb.DaoUserRemarks.getUserRemarkid(gmember.USERID);
                    if (ur != null)
                        nick = ur.NICK;
                    // User and group ids are passed as strings. AddUserItem later converts UserID
                    // back to an int and reads UserID, Name, Signature and Imgpath from this
                    // object.
                    ContextUser Friend = new ContextUser(gmember.USERID + "", "", nick, gmember.GROUPID + "", "", img, "");
                    // Every member starts as offline here; no presence lookup happens during
                    // loading.
                    Friend.UserStatus = JustLib.UserStatus.IMUserStatus_Offline;
                    AddUserItem(Friend);
                }
            }

            // The count reflects only the members added above, so those whose STAT is not "0" are
            // excluded from the number in the label.
            this.lblgroupname.Text = "群成员（" + this.groupMemberLstBox.Items[0].SubItems.Count + "）";
            // Writes back the avatars copied from the current user. A failure rolls back and is
            // swallowed, so the list already on screen stays as built.
            if (ByeImgpathName.Count > 0)
            {
                try
                {
                    // The transaction calls must stay in this order: begin, update, commit,
                    // rollback on any exception, and release in finally so the connection is freed
                    // on both paths.
                    BizDb.BeginTransaction();
                    BizDb.DaoGroupsMember.UpdateList(ByeImgpathName);
                    BizDb.CommitTransaction();
                }
                catch (Exception ex)
                {
                    BizDb.RollbackTransaction();
                }
                finally
                {
                    BizDb.ReleaseTransaction();
                }
            }
            // Paging is derived from the total stored row count for the group. Multiplying by 1.0
            // forces floating division before rounding up. Example: 45 rows with pagecout 20 gives
            // 2.25, so 3 pages; integer division would give 2.
            pagerecord = BizDb.DaoGmGid.GetGmGidMaxRecordCount(currentGroups.GID + "");
            pageAllCount = (int)Math.Ceiling((pagerecord * 1.0) / pagecout);
            List<GmGid> gmGidLst = new List<GmGid>();
            // Fetches one page of pagecout rows starting at offset 0 for this group.
            gmGidLst = BizDb.DaoGmGid.getGmGidList(0, currentGroups.GID + "", pagecout, 0);
            // Reverses the rows into the opposite of the query's order before layout; the index i
            // then becomes the table row the message is placed in.
            gmGidLst.Reverse();
            for (int i = 0; i < gmGidLst.Count; i++)
            {
                groupupdateid(gmGidLst[i], i, currentGroups);
                // After the loop pageObjid holds the OBJID of the first row in the reversed list,
                // which is the top row shown. It keeps its previous value when the page is empty.
                pageObjid = gmGidLst[0].OBJID;
            }
            // Calls updateGroupid with the group id and 0 once every row is rendered. Errors are
            // rolled back and swallowed like the avatar update.
            try
            {
                BizDb.BeginTransaction();
                BizDb.DaoGmGid.updateGroupid(currentGroups.GID, 0);
                BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }
        }
         
        /// <summary>
        /// Turns one ContextUser into a chat-list subitem. The item is tagged with the ContextUser
        /// so handlers can recover it, and it is also kept in clsiLst.
        /// </summary>
        private void AddUserItem(ContextUser friend)
        {
            Image img = null;
            img = IMSys.FileHandler.GetImg(friend.Imgpath, VarType.session);
            // UserID was built from an int in groupinit, so Convert.ToInt32 round-trips it; a
            // non-numeric id would throw here.
            MIVATIX.DBComm.DBObject.User tUser = BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
            string head = tUser.ACC;
            if (string.IsNullOrEmpty(tUser.ACC))
                head = tUser.PHONE;
            // The status argument is fixed at Online for the subitem, independent of the
            // UserStatus set on the ContextUser.
            var item = new CCWin.SkinControl.ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, CCWin.SkinControl.ChatListSubItem.UserStatus.Online, img);
            item.Tag = friend;
            clsiLst.Add(item);
            // The signed-in user is inserted at index 0 so they head the list; everyone else is
            // appended in query order.
            if (Convert.ToInt32(friend.UserID) == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                this.groupMemberLstBox.Items[0].SubItems.Insert(0, item);
            else
                this.groupMemberLstBox.Items[0].SubItems.Add(item);
        }
        /// <summary>
        /// 分组消息加载
        /// </summary>
        private void groupupdateid(GmGid friendsMsg, int postion, Groups currentGroups)
        {
         
            // Renders one stored message as a row at position postion. The whole body sits in one
            // try, so an error in a record is logged and groupinit moves on to the next row, but
            // RowCount has already been raised for it.
            try
            {
                // The row count is raised before adding, so the checks for RowCount == 1 below are
                // true only for the first row added to a table that started empty.
                tableLayoutPanel1.RowCount++;
                string Name = "";
                // Messages whose sender is the current user get right-anchored sent-style panels;
                // all others take the received branch below.
                if (friendsMsg.FROMID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
                {
                    Name = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
                    // Own messages are rendered with an empty sender name.
                    Name = "";
                    if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)
                    {
                        Image img = IMSys.FileHandler.getContentImg(friendsMsg.CONTENT);
                        // The panel width is the table width minus a 130-pixel margin, and the
                        // avatar is the current user's own.
                        var sendch = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.all, IMSys.FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.session), Name, img, "");
                        // STAT is parsed as an int; a negative value marks the picture as sent. A
                        // non-numeric STAT throws and is caught by the outer handler.
                        if (Convert.ToInt32(friendsMsg.STAT) < 0)
                        {                        
                            sendch.setsendpicok(true);
                        }
                        sendch.Uid = friendsMsg.OBJID.ToString();
                        sendch.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                        sendch.Anchor = System.Windows.Forms.AnchorStyles.Right;
                        // sendmsg is keyed by the message id as a string. Removing before adding
                        // lets a re-rendered message replace its earlier panel instead of failing
                        // on a duplicate key.
                        if (sendmsg.ContainsKey(friendsMsg.MID + ""))
                            sendmsg.Remove(friendsMsg.MID + "");
                        sendmsg.Add(friendsMsg.MID + "", sendch);
                        // The very first row is wrapped in a top-docked Panel 30 pixels taller
                        // than the chat panel, with the chat panel docked right inside it; later
                        // rows go straight into the table cell.
                        if (this.tableLayoutPanel1.RowCount == 1)
                        {
                            Panel p = new Panel();
                            p.Dock = DockStyle.Top;
                            p.Height = sendch.Height + 30;
                            this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                            sendch.Dock = DockStyle.Right;
                            p.Controls.Add(sendch);
                        }
                        else
                            this.tableLayoutPanel1.Controls.Add(sendch, 0, postion);
                    }
                    else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)
                    {
                        // When JSON content exists, its "mb" value replaces CONTENT. The key is
                        // not checked on this path, so a missing "mb" throws and the outer catch
                        // abandons the row.
                        if(!String.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                        {                          
                            JObject chatItems = JObject.Parse(friendsMsg.JSONCONTENT);
                            friendsMsg.CONTENT = chatItems["mb"].ToString();
                        }
                        // The displayed text starts as the original; translation, when enabled, is
                        // joined to it with SysHandler.splitchar.
                        string languagContent = friendsMsg.CONTENT;
                        PrivateFontCollection fontCollection = new PrivateFontCollection();
                        // Default font is 16 pixels. Only the scripts handled in the switch below
                        // replace it.
                        Font f = new System.Drawing.Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                        try
                        {
                            // plt is the detected language of the message, with the cast enum
                            // value as the fallback, and douLt is the current user's language
                            // setting.
                            LanguageAction.LangeuageEnum plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.CONTENT, (LanguageAction.LangeuageEnum)4);
                            LanguageAction.LangeuageEnum douLt = LanguageAction.LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                            // With translation off, the original text is shown alone and only the
                            // font choice below depends on plt.
                            if (isTransate)
                            {
                                // Both branches fetch and cache a translation when none is stored;
                                // they differ only in order. Same language as the user gives
                                // "original, split, translation"; a different language gives
                                // "translation, split, original".
                                if (douLt == plt)
                                {
                                    // A stored translation is reused, so the translation service
                                    // is called at most once per message until it returns
                                    // non-empty text. The cached value is saved by the update near
                                    // the end of this method.
                                    if (String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        string st = LanguageAction.LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = st;
                                    }
                                    if (!String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        // Chinese (the undetected default) for the original:
                                        // the translation is then used for detection instead.
                                        if (plt == LanguageAction.LangeuageEnum.Chinese)
                                        {
                                            plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, (LanguageAction.LangeuageEnum)4);
                                        }
                                        // The original stays first because it is already in the
                                        // user's language.
                                        languagContent = languagContent + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                    }
                                }
                                else
                                {
                                    if (String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        // Same caching rule as the same-language branch: translate
                                        // only when nothing is stored yet.
                                        string st = LanguageAction.LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                        friendsMsg.TRANSLATIONCONTENT = st;
                                    }
                                    if (!String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                    {
                                        if (plt == LanguageAction.LangeuageEnum.Chinese)
                                        {
                                            plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, (LanguageAction.LangeuageEnum)4);
                                        }
                                        // The translation goes first here because the original is
                                        // in a language other than the user's.
                                        languagContent = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + languagContent;
                                    }
                                }
                            }
                            // A message still detected as Chinese falls back to the user's own
                            // language, so the font follows the user's script. Example: a user set
                            // to Mongolian receives the Mongolian font for such text.
                            if (plt == LanguageAction.LangeuageEnum.Chinese)
                                plt = douLt;
                            // Tibetan, Mongolian, Uyghur and Kazakh use bundled font files added to a fresh
                            // private collection, so Families[0] is the file just added. Point
                            // sizes differ by script.
                            switch (plt)
                            {
                                case LanguageAction.LangeuageEnum.Tibetan:
                                    fontCollection.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                    FontFamily ff = fontCollection.Families[0];
                                    f = new System.Drawing.Font(ff, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LanguageAction.LangeuageEnum.Mongolian:
                                    fontCollection.AddFontFile("FZMWBTOT_Uni.ttf");
                                    FontFamily ff1 = fontCollection.Families[0];
                                    f = new System.Drawing.Font(ff1, 17, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                                case LanguageAction.LangeuageEnum.Uyghur:
                                case LanguageAction.LangeuageEnum.Kazakh:
                                    fontCollection.AddFontFile("ALKATIP Basma.ttf");
                                    FontFamily ff2 = fontCollection.Families[0];
                                    f = new System.Drawing.Font(ff2, 12, FontStyle.Regular, GraphicsUnit.Point);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            IMLog.Log.Error("语言翻译异常", ex);
                        }
                        // The text panel receives no image, and the chosen font is passed through
                        // as its last argument.
                        var sendch = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.all, IMSys.FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.session), Name, null, languagContent, f);
                        sendch.Uid = friendsMsg.OBJID.ToString();
                        if (sendmsg.ContainsKey(friendsMsg.MID + ""))
                            sendmsg.Remove(friendsMsg.MID + "");
                        sendmsg.Add(friendsMsg.MID + "", sendch);
                        sendch.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                        sendch.Anchor = System.Windows.Forms.AnchorStyles.Right;
                        if (this.tableLayoutPanel1.RowCount == 1)
                        {
                            Panel p = new Panel();
                            p.Dock = DockStyle.Top;
                            p.Height = sendch.Height + 30;
                            this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                            sendch.Dock = DockStyle.Right;
                            p.Controls.Add(sendch);
                        }
                        else
                            this.tableLayoutPanel1.Controls.Add(sendch, 0, postion);
                    }
                    else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)
                    {
                        // File rows pass CONTENT to the panel and load the avatar with
                        // VarType.file rather than VarType.session.
                        fileSendChatPanel ch = new fileSendChatPanel(friendsMsg.CONTENT, MsgType.all, IMSys.FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.file), Name);
                        // Unlike the image branch, the sent flag is set explicitly in both cases:
                        // true for negative STAT, false otherwise.
                        if (Convert.ToInt32(friendsMsg.STAT) < 0)
                        {                       
                            ch.setsendpicok(true);
                        }
                        else
                        {
                            ch.setsendpicok(false);
                        }
                        ch.Uid = friendsMsg.OBJID.ToString();
                        ch.OnShowPic += new UCShowPic(chatPanel_OnShowPic);

                        ch.Anchor = System.Windows.Forms.AnchorStyles.Right;
                        if (sendmsg.ContainsKey(friendsMsg.MID + ""))
                            sendmsg.Remove(friendsMsg.MID + "");
                        sendmsg.Add(friendsMsg.MID + "", ch);
                        if (this.tableLayoutPanel1.RowCount == 1)
                        {
                            Panel p = new Panel();
                            p.Dock = DockStyle.Top;
                            p.Height = ch.Height + 30;
                            this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                            ch.Dock = DockStyle.Right;
                            p.Controls.Add(ch);
                        }
                        else
                            this.tableLayoutPanel1.Controls.Add(ch, 0, postion);
                    }
                }
                else
                {
                        // A tips row with content is drawn as a top-anchored notice half the table
                        // width. Processing then continues with the sender lookup, but no later
                        // type check matches tips.
                        if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.tips && !string.IsNullOrEmpty(friendsMsg.CONTENT))
                        {
                            groupinfo groupinfo = new groupinfo(friendsMsg.CONTENT, this.tableLayoutPanel1.Width / 2);
                            groupinfo.Anchor = System.Windows.Forms.AnchorStyles.Top;
                            this.tableLayoutPanel1.Controls.Add(groupinfo, 0, postion);
                        }
                        // Looks up the sender within this group. When no member matches, the
                        // method returns at once, which skips the scroll and the status and
                        // translation save below for this row.
                        GroupMember gm = BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, friendsMsg.FROMID, 0);//查询指定成员
                        if (gm == null) return;
                        // A personal remark overrides the sender's nickname on the in-memory
                        // member only.
                        UserRemarks ur = BizDb.DaoUserRemarks.getUserRemarkid(gm.USERID);
                        if (ur != null)
                            gm.NICK = ur.NICK;
                        var userInfo = BizDb.DaoUser.getUserforUid(gm.USERID);
                        if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)
                        {
                            // Received panels use the sender's avatar from the user table and
                            // MsgType.everting, with the same 130-pixel width margin as sent
                            // images.
                            ReseaveChatPanel chatPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.everting, IMSys.FileHandler.GetImg(userInfo.AVATARD, VarType.session), gm.NICK, IMSys.FileHandler.getContentImg(friendsMsg.CONTENT), "");
                            chatPanel.Uid = friendsMsg.OBJID.ToString();
                            chatPanel.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                            chatPanel.OnUCShowInfo += new UCShowInfo(chatPanel_OnUCShowInfo);
                            chatPanel.Anchor = AnchorStyles.Left; if (this.tableLayoutPanel1.RowCount == 1)
                            {
                                Panel p = new Panel();
                                p.Dock = DockStyle.Top;
                                p.Height = chatPanel.Height + 30;
                                this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                                chatPanel.Dock = DockStyle.Right;
                                p.Controls.Add(chatPanel);
                            }
                            else
                                this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion);

                            // showPicHashtable is keyed by the numeric MID, not its string form as
                            // sendmsg and fileDown are. Remove-then-add keeps one panel per
                            // message.
                            if (showPicHashtable.ContainsKey(friendsMsg.MID))
                                showPicHashtable.Remove(friendsMsg.MID);
                            showPicHashtable.Add(friendsMsg.MID, chatPanel);
                        }
                        else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)
                        {
                            // Here the "mb" key is checked before use, so JSON without it leaves
                            // CONTENT unchanged instead of failing the row.
                            if (!String.IsNullOrEmpty(friendsMsg.JSONCONTENT) && JObject.Parse(friendsMsg.JSONCONTENT)["mb"] != null)
                            {
                                
                                JObject chatItems = JObject.Parse(friendsMsg.JSONCONTENT);
                                friendsMsg.CONTENT = chatItems["mb"].ToString();
                            }
                            string languagContent = friendsMsg.CONTENT;
                            PrivateFontCollection fontCollection = new PrivateFontCollection();
                            Font f = new System.Drawing.Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                            try
                            {
                                LanguageAction.LangeuageEnum plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.CONTENT, (LanguageAction.LangeuageEnum)4);
                                LanguageAction.LangeuageEnum douLt = LanguageAction.LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);

                                // Same translation caching and ordering as the sent-text branch.
                                if (isTransate)
                                {
                                    if (douLt == plt)
                                    {
                                        if (String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string st = LanguageAction.LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = st;
                                        }
                                        if (!String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            // Unlike the sent-text branch, detection always
                                            // switches to the translation whenever one exists, not
                                            // only when the original was detected as Chinese.
                                            plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, (LanguageAction.LangeuageEnum)4);
                                            languagContent = languagContent + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                        }
                                    }
                                    else
                                    {
                                        if (String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            string st = LanguageAction.LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                            friendsMsg.TRANSLATIONCONTENT = st;
                                        }
                                        if (!String.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                        {
                                            // Font detection again follows the translation, which
                                            // is placed first because the original differs from
                                            // the user's language.
                                            plt = LanguageAction.LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, (LanguageAction.LangeuageEnum)4);
                                            languagContent = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + languagContent;
                                        }
                                    }
                                }
                                // Same fallback and font selection as for sent text, so the two
                                // switches must be kept in step.
                                if (plt == LanguageAction.LangeuageEnum.Chinese)
                                    plt = douLt;
                                switch (plt)
                                {
                                    case LanguageAction.LangeuageEnum.Tibetan:
                                        fontCollection.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                        FontFamily ff = fontCollection.Families[0];
                                        f = new System.Drawing.Font(ff, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LanguageAction.LangeuageEnum.Mongolian:   
                                        fontCollection.AddFontFile("FZMWBTOT_Uni.ttf");
                                        FontFamily ff1 = fontCollection.Families[0];
                                        f = new System.Drawing.Font(ff1, 17, FontStyle.Regular, GraphicsUnit.Point);
                                        break;
                                    case LanguageAction.LangeuageEnum.Uyghur:
                                    case LanguageAction.LangeuageEnum.Kazakh:
                                        fontCollection.AddFontFile("ALKATIP Basma.ttf");
                                        FontFamily ff2 = fontCollection.Families[0];
                                        f = new System.Drawing.Font(ff2, 12, FontStyle.Regular, GraphicsUnit.Point);
                                        break;

                                }
                            }
                            catch (Exception ex)
                            {
                                IMLog.Log.Error("语言翻译异常", ex);
                            }
                            // Received text uses a 170-pixel width margin, wider than the 130 used
                            // for sent panels and received images.
                            ReseaveChatPanel ch = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 170, MsgType.everting, IMSys.FileHandler.GetImg(userInfo.AVATARD, VarType.session), gm.NICK, null, languagContent, f);
                            ch.Uid = friendsMsg.OBJID.ToString();
                            ch.OnShowPic += new UCShowPic(chatPanel_OnShowPic);
                            ch.OnUCShowInfo += new UCShowInfo(chatPanel_OnUCShowInfo);
                            ch.Anchor = AnchorStyles.Left;
                            if (this.tableLayoutPanel1.RowCount == 1)
                            {
                                Panel p = new Panel();
                                p.Dock = DockStyle.Top;
                                p.Height = ch.Height + 30;
                                this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                                p.Controls.Add(ch);
                            }
                            else
                                this.tableLayoutPanel1.Controls.Add(ch, 0, postion);
                        }
                        else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)
                        {
                            // The downloaded flag is ISDOWN == 1. Uid is set to MID rather than
                            // OBJID, and TRANSLATIONCONTENT is used as the local file path for
                            // file rows.
                            FileReseaveChatPanel ch = new FileReseaveChatPanel(friendsMsg.CONTENT, IMSys.FileHandler.GetImg(userInfo.AVATARD, VarType.file), gm.NICK, friendsMsg.ISDOWN == 1);
                            ch.Uid = friendsMsg.MID.ToString();
                            ch.filepath = friendsMsg.TRANSLATIONCONTENT;
                            if (friendsMsg.ISDOWN == 1)
                            {
                                ch.setdownSuccess();
                            }
                            // fileDown maps the message id string to its panel so the
                            // download-complete handler and other code can find it;
                            // remove-then-add keeps one entry per message.
                            ch.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                            if (fileDown.ContainsKey(friendsMsg.MID.ToString()))
                                fileDown.Remove(friendsMsg.MID.ToString());
                            fileDown.Add(friendsMsg.MID.ToString(), ch);
                            ch.Anchor = System.Windows.Forms.AnchorStyles.Left;
                            if (this.tableLayoutPanel1.RowCount == 1)
                            {
                                Panel p = new Panel();
                                p.Dock = DockStyle.Top;
                                p.Height = ch.Height + 30;
                                this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                                p.Controls.Add(ch);
                            }
                            else
                                this.tableLayoutPanel1.Controls.Add(ch, 0, postion);
                        }
                        else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.video)
                        {
                            // Video panels receive the whole record. No success state is set here
                            // even when ISDOWN is 1; only the flag passed to the constructor
                            // reflects it.
                            VIReseaveChatPanel ch = new VIReseaveChatPanel(friendsMsg, IMSys.FileHandler.GetImg(userInfo.AVATARD, VarType.file), gm.NICK, friendsMsg.ISDOWN == 1);
                            ch.Uid = friendsMsg.MID.ToString();
                            ch.filepath = friendsMsg.TRANSLATIONCONTENT;
                            ch.onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                            if (fileDown.ContainsKey(friendsMsg.MID.ToString()))
                                fileDown.Remove(friendsMsg.MID.ToString());
                            fileDown.Add(friendsMsg.MID.ToString(), ch);
                            ch.Anchor = System.Windows.Forms.AnchorStyles.Left;
                            if (this.tableLayoutPanel1.RowCount == 1)
                            {
                                Panel p = new Panel();
                                p.Dock = DockStyle.Top;
                                p.Height = ch.Height + 30;
                                this.tableLayoutPanel1.Controls.Add(p, 0, postion);
                                p.Controls.Add(ch);
                            }
                            else
                                this.tableLayoutPanel1.Controls.Add(ch, 0, postion);
                        }
                }

            // Scrolls to the bottom by estimating content height as rowheight times the row count.
            // The same scroll runs again after the database write below.
            tableLayoutPanel1.AutoScrollPosition = new Point(0, rowheight * tableLayoutPanel1.RowCount);
            // Saves the record when STAT is not "0" or no translation is stored. The write also
            // carries any cached translation and any CONTENT replaced from "mb".
            if (!friendsMsg.STAT.Equals("0") || string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
            {
                try
                {
                    // A non-negative STAT is normalised to "0"; a negative STAT is kept. Example:
                    // "2" is saved as "0" and is skipped on later loads once a translation exists,
                    // while "-1" stays and the row is written again on every load.
                    if (Convert.ToInt32(friendsMsg.STAT) >= 0)
                        friendsMsg.STAT = "0";
                    BizDb.BeginTransaction();
                    BizDb.DaoGmGid.updateForUUid(friendsMsg);
                    BizDb.CommitTransaction();
                }
                catch (Exception ex)
                {
                    BizDb.RollbackTransaction();
                }
                finally
                {
                    BizDb.ReleaseTransaction();
                }
            }      
            this.tableLayoutPanel1.AutoScrollPosition = new Point(0, this.tableLayoutPanel1.RowCount * rowheight);
            try
            {
                // Queues a download for image rows not yet downloaded, both sent and received. The
                // worker reads the "mb" value as the file reference, type 1, the group user type
                // and the message id, and Set wakes it.
                if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image && friendsMsg.ISDOWN == 0)
                {
                    Hashtable content = new Hashtable();
                    content.Add("fu", JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString());
                    content.Add("futype", 1);
                    content.Add("usertype", (int)userType.group);
                    content.Add("msgid", friendsMsg.MID);
                    DownFileTask.downfileQueue.Enqueue(content);
                    DownFileTask.downfileEvent.Set();
                }
            }
            catch (Exception ex)
            { }
            }
        catch (Exception ex) {
                // Logs and drops only this row; the caller keeps rendering the rest of the page.
                IMLog.Log.Error("分组消息加载异常", ex);

            }
    }
       }
}
