/*
 * Reacts to server push notifications by message type. Each recognised type queues a delegate onto
 * the form's UI thread with BeginInvoke, and that delegate reads or writes the local database
 * through BizDb and refreshes the recent, contact and group lists. Messages for the friend or
 * group open in the chat panel (currentfrineds, currentGroups) are drawn there, and some are
 * translated and spoken. Other messages are recorded in newmsgHashFriends or newmsgHashGroup, make
 * their list entry twinkle and move BtnTalk's Tag from an odd to an even state. Database writes
 * follow Begin, then Commit or Rollback, then Release in finally.
 */
using CCWin;
using CCWin.SkinControl;
using Glass;
using IMComm;
using IMComm.client;
using IMComm.database;
using IMComm.LanguageAction;
using IMComm.model;
using IMComm.receiver;
using IMComm.remotecall;
using static IMTalk.IMSocketContext;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.HCIHandler;
using IMTalkDB.DBObject;
using SessionStat = IMTalkDB.DBObject.SessionStat;
using GroupMember = IMTalkDB.DBObject.GroupMember;
using JustLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMLog;
namespace IMTalk.IMPanel
{
	public partial class IMMain: Form, IHeadImageGetter
	{
        /// <summary>
        /// Takes the message type and its payload hashtable and returns at once, because each
        /// branch only queues its work with BeginInvoke. The hashtable is therefore read when the
        /// delegate runs, not when this method is called. An exception thrown inside a delegate
        /// never reaches this method's outer try, so each delegate carries its own try blocks. The
        /// branches form one if/else chain, so at most one of them acts on a call.
        /// </summary>
        private void DispatchPushMessage_OnUpdateNotify(string msgType, Hashtable hashtable)
        {
            // Every delegate slot starts null on each call, so the null checks below always build
            // a fresh delegate that captures this call's msgType and hashtable. safeInvoke6 serves
            // the member-nickname branch, and safeInvoke7 to safeInvoke9 serve the verification
            // and call branches.
            SafeInvoke method = null;
            SafeInvoke safeInvoke = null;
            SafeInvoke safeInvoke2 = null;
            SafeInvoke safeInvoke3 = null;
            SafeInvoke safeInvoke4 = null;
            SafeInvoke safeInvoke5 = null;
            SafeInvoke safeInvoke6 = null;
            SafeInvoke safeInvoke7 = null;
            SafeInvoke safeInvoke8 = null;
            SafeInvoke safeInvoke9 = null;
           
            try
            {
                // A friend chat push carries a SessionMessage under "ms". The message row is
                // looked up by that message's ID, and the friend, user and display details are all
                // read back from local tables through that row's FROMID.
                if (msgType.Equals(ActionMessage.ACTION_FRIENDCHAT_MESSAGE))
                {
                    if (method == null)
                    {
                        method =delegate
                        {
                            SessionMessage sessionMessage = (SessionMessage)hashtable["ms"];

                            JObject jobject = JObject.Parse(sessionMessage.getContent());

                            FriendMsg friendMsg = BizDb.DaoFriendsMsg.getMsgId(sessionMessage.getMessageID());
                            Friends friends = BizDb.DaoFriends.getFriendForID((int)friendMsg.FROMID);
                            // The name shown is the remark NICK when a UserRemarks row exists for
                            // the user, otherwise the user's own NICK. The FRIENDNACKNAME value
                            // read here is replaced on the next lines in every case.
                            string text = friends.FRIENDNACKNAME;
                            MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(friends.FRIENDID);
                            text = user.NICK;
                            UserRemarks userRemarkid = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                            if (userRemarkid != null)
                            {
                                text = userRemarkid.NICK;
                            }
                            string headImgPath = "";
                            headImgPath = FileHandler.GetImgPath(user.AVATARD, VarType.User);
                            // The unit is marked Online whatever the friend's presence. Its ID is
                            // the FRIENDID string, the same key RemoveUser uses below.
                            ContextUser user2 = new ContextUser(friends.FRIENDID.ToString(), "", text, friends.SESSIONID.ToString(), "", headImgPath, "");
                            user2.UserStatus = UserStatus.Online;
                            // In both cases the unit is added at position 0, which brings the
                            // conversation to the top. When GetConstructRecent reports true,
                            // RemoveUser first takes out the existing entry for this FRIENDID so
                            // that the friend is not listed twice.
                            bool constructRecent = recentlsb.GetConstructRecent(user2);
                            if (constructRecent)
                            {
                                recentlsb.RemoveUser(friends.FRIENDID.ToString());
                                recentlsb.AddRecentUnit(user2, 0);
                            }
                            else
                            {
                                recentlsb.AddRecentUnit(user2, 0);
                            }
                            // The session summary row is rebuilt from the message. An existing row
                            // for the SESSIONID is reused as the object, or a new one is made, and
                            // every field is overwritten. STYPE is 1 in this friend branch and 2
                            // in the group branch, and UNREADCN is reset to 0.
                            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(friendMsg.SESSIONID);
                            if (sessionStat == null)
                            {
                                sessionStat = new SessionStat();
                            }
                            sessionStat.CONTENT = friendMsg.CONTENT;
                            // Timestamps use a zero-padded four-digit year and a 24-hour clock, so
                            // the strings sort in time order when they are compared as text.
                            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            sessionStat.FROMID = friendMsg.FROMID;
                            sessionStat.MID = friendMsg.MID;
                            sessionStat.MSGTYPE = friendMsg.MSGTYPE;
                            sessionStat.SESSIONID = friendMsg.SESSIONID;
                            sessionStat.STAT = friendMsg.STAT;
                            sessionStat.STYPE = 1;
                            sessionStat.TRADECODE = friendMsg.TRADECODE;
                            sessionStat.UNREADCN = 0;
                            try
                            {
                                // The row is replaced rather than updated. Deleting by SESSIONID
                                // and then inserting, both inside one transaction, leaves only the
                                // new row for the session, and a failure rolls both steps back.
                                // ReleaseTransaction in finally runs on success and failure alike.
                                BizDb.BeginTransaction();
                                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                                BizDb.DaoSessionStat.Insert(sessionStat);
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
                            // The message is drawn only when the chat panel is open on the sender.
                            // AddFriendMsg is passed tableLayoutPanel1's current RowCount as the
                            // row position.
                            if (currentfrineds != null && currentfrineds.FRIENDID == friendMsg.FROMID)
                            {
                                AddFriendMsg(friendMsg, tableLayoutPanel1.RowCount, friendMsg.FROMID);
                                // A text is read aloud as in a group, in its translation when
                                // AddFriendMsg made one.
                                string voice = LanguageChange.LanguageContent(GetCurrentUser.CurrentUser.LANGUAGE);
                                // Speech needs three things: the message must be a text message,
                                // the current user's LANGUAGE must map to a non-empty voice name,
                                // and the voice setting must be on for that user.
                                if (friendMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text && !string.IsNullOrEmpty(voice) && SysConfig.GetIsVoice(GetCurrentUser.UserID))
                                {
                                    hciOperation.getHciOperation().play(string.IsNullOrEmpty(friendMsg.TRANSLATIONCONTENT) ? friendMsg.CONTENT : friendMsg.TRANSLATIONCONTENT, voice);
                                }
                            }
                            else
                            {
                                // BtnTalk's Tag works as a small state. "1" moves to "2" with the
                                // qq1 image, and "3" moves to "4" with QQ2. "2" and "4" are left
                                // alone, so repeated messages keep the button as it is. The same
                                // step appears in the group, failed-request and verification
                                // branches.
                                if (BtnTalk.Tag.Equals("1"))
                                {
                                    BtnTalk.BackgroundImage = Properties.Resources.qq1;
                                    BtnTalk.Tag = "2";
                                }
                                else
                                {
                                    if (BtnTalk.Tag.Equals("3"))
                                    {
                                        BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                                        BtnTalk.Tag = "4";
                                    }
                                }
                                // Removing the key first lets Add run for a sender who already has
                                // unread messages without meeting an existing key. The stored
                                // value is empty because only the key is checked.
                                if (newmsgHashFriends.ContainsKey(friendMsg.FROMID + ""))
                                {
                                    newmsgHashFriends.Remove(friendMsg.FROMID + "");
                                }
                                newmsgHashFriends.Add(friendMsg.FROMID + "", "");
                                // The second argument is false here for a friend and true in the
                                // group branch. The third argument turns twinkling on, while the
                                // add-contact branch passes false to stop it.
                                recentlsb.SetTwinkleState(friendMsg.FROMID + "", false, true);
                            }
                        };
                    }
                    // BeginInvoke posts the delegate to the thread that owns the form and returns
                    // without waiting, so controls are touched only on that thread.
                    base.BeginInvoke(method);
                }
                else
                {
                    // A group chat push also carries a SessionMessage under "ms". Every message
                    // first tries to write a tips row built from an "ls" list. Trade code 52 then
                    // stores and shows the group's messages, and code 62 removes the group when
                    // the current user is listed.
                    if (msgType.Equals(ActionMessage.ACTION_GROUPCHAT_MESSAGE))
                    {
                        if (safeInvoke == null)
                        {
                            safeInvoke = delegate
                            {
                                // list collects the tips row built below. Only the trade code 62
                                // path reads it later, to draw that row when the group is open.
                                List<GmGid> list = new List<GmGid>();
                                SessionMessage sessionMessage = (SessionMessage)hashtable["ms"];
                                try
                                {
                                    // The cast gives null when the content has no "ls" array, and
                                    // jarray.Count then throws. The empty catch further down
                                    // absorbs this, so such messages write no tips row and go
                                    // straight on to the trade-code checks.
                                    JArray jarray = (JArray)JObject.Parse(sessionMessage.getContent())["ls"];
                                    string text = "";
                                    string text2 = "";
                                    // Each "nm" is appended with a trailing comma, and the entry
                                    // whose "uid" equals the payload's "pi" becomes text. For ls =
                                    // [{nm:A, uid:5}, {nm:B, uid:7}] and pi 5, text2 ends as
                                    // "A,B," and text is "A"; the Substring below trims the final
                                    // comma. An empty ls leaves text2 empty, Substring(0, -1)
                                    // throws, and no tips row is written.
                                    for (int i = 0; i < jarray.Count; i++)
                                    {
                                        text2 = text2 + jarray[i]["nm"] + ",";
                                        if (Convert.ToInt32(hashtable["pi"]) == Convert.ToInt32(jarray[i]["uid"] + ""))
                                        {
                                            text = jarray[i]["nm"] + "";
                                        }
                                    }
                                    GmGid gmGid = new GmGid();
                                    // Trade code 62 uses the removal wording with the listed
                                    // names. Every other code uses the wording in which text, the
                                    // member matched by "pi", invited them. If no entry matched
                                    // "pi", text stays empty and the sentence starts directly with
                                    // the invite word.
                                    if (sessionMessage.getTradeCode() == 62)
                                    {
                                        gmGid.CONTENT = "管理员将" + text2.Substring(0, text2.Length - 1) + "移除群";
                                    }
                                    else
                                    {
                                        gmGid.CONTENT = text + "邀请" + text2.Substring(0, text2.Length - 1) + "进群";
                                    }
                                    // The tips row is attributed to FROMID 1, typed ChatType.tips
                                    // and given a fresh random MID. STAT "1" and TRADECODE 2 are
                                    // the same values the member-left notice further down uses.
                                    gmGid.FROMID = 1;
                                    gmGid.MID = LYUUID.randomUUID();
                                    gmGid.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.tips;
                                    gmGid.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    gmGid.CRTTIME = gmGid.OCCTIME;
                                    gmGid.SESSIONID = Convert.ToInt32(sessionMessage.getSessionID() + "");
                                    gmGid.STAT = "1";
                                    gmGid.TRADECODE = 2;

                                    // OBJID is one above the largest stored value, which is read
                                    // before the transaction begins.
                                    gmGid.OBJID = BizDb.DaoGmGid.GetGmGidMax() + 1;
                                    try
                                    {
                                        // The row joins list before the insert, so the trade code
                                        // 62 path still draws it even when the insert is rolled
                                        // back.
                                        list.Add(gmGid);
                                        BizDb.BeginTransaction();
                                        BizDb.DaoGmGid.Insert(gmGid);
                                        BizDb.CommitTransaction();
                                    }
                                    catch (Exception ex)
                                    {
                                        IMLog.Log.Error("数据插入错误", ex);
                                        BizDb.RollbackTransaction();
                                    }
                                    finally
                                    {
                                        BizDb.ReleaseTransaction();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // Trade code 52 loads the stored rows matching this message ID and
                                // the session ID string, then handles each row in turn. The
                                // group's recent entry is moved to the top first; a group that is
                                // not stored only skips that move, because its exception is caught
                                // on its own.
                                if (sessionMessage.getTradeCode() == 52)
                                {
                                    List<GmGid> gmGidforidAndGroupIdList = BizDb.DaoGmGid.getGmGidforidAndGroupIdList(sessionMessage.getMessageID(), sessionMessage.getSessionID() + "");
                                    try
                                    {
                                        // The message's session ID is the group's GID. The
                                        // GroupContext is built from the stored row, so the recent
                                        // entry shows the stored name and avatar.
                                        Groups groupId = BizDb.DaoGroups.getGroupId((int)sessionMessage.getSessionID());
                                        string headImgPath = "";
                                        headImgPath = FileHandler.GetImgPath(groupId.AVATARD, VarType.Group);
                                        int gID = groupId.GID;
                                        GroupContext unit = new GroupContext(gID.ToString(), groupId.NAME, groupId.MNGERID.ToString(), groupId.NOTICE, groupId.MEMBERVER.ToString(), headImgPath);
                                        // Removing the unit before adding it at 0 moves the group
                                        // to the top instead of listing it twice.
                                        recentlsb.RemoveUnit(unit);
                                        recentlsb.AddRecentUnit(unit, 0);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    foreach (GmGid current in gmGidforidAndGroupIdList)
                                    {
                                        try
                                        {
                                            // The session summary is replaced once for each row,
                                            // so after the loop it holds the last row in the
                                            // list's order. SESSIONID comes from the message
                                            // rather than from the row, and STYPE 2 sets it apart
                                            // from friend summaries.
                                            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(current.SESSIONID);
                                            if (sessionStat == null)
                                            {
                                                sessionStat = new SessionStat();
                                            }
                                            sessionStat.CONTENT = current.CONTENT;
                                            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                            sessionStat.FROMID = current.FROMID;
                                            sessionStat.MID = current.MID;
                                            sessionStat.MSGTYPE = current.MSGTYPE;
                                            sessionStat.SESSIONID = Convert.ToInt32(sessionMessage.getSessionID());
                                            sessionStat.STAT = current.STAT;
                                            sessionStat.STYPE = 2;
                                            sessionStat.TRADECODE = current.TRADECODE;
                                            sessionStat.UNREADCN = 0;
                                            try
                                            {
                                                BizDb.BeginTransaction();
                                                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                                                BizDb.DaoSessionStat.Insert(sessionStat);
                                                BizDb.CommitTransaction();
                                            }
                                            catch (Exception ex)
                                            {
                                                IMLog.Log.Error("数据插入错误", ex);
                                                BizDb.RollbackTransaction();
                                            }
                                            finally
                                            {
                                                BizDb.ReleaseTransaction();
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        // Rows for the group open in the panel are drawn through
                                        // groupupdateid at the current RowCount. Otherwise the
                                        // group is flagged unread and its entry twinkles.
                                        if (currentGroups != null && current.SESSIONID.Equals(currentGroups.GID))
                                        {
                                            // Only rows with MSGTYPE 1 are translated and spoken,
                                            // using the "mb" field of JSONCONTENT. Translation is
                                            // tried only when the user's LANGUAGE maps to a
                                            // non-empty voice name, so without one the row is
                                            // drawn untranslated.
                                            if (current.MSGTYPE.Equals(1))
                                            {
                                                try
                                                {
                                                    if (JObject.Parse(current.JSONCONTENT) != null)
                                                    {
                                                        string text3 = JObject.Parse(current.JSONCONTENT)["mb"] + "";
                                                        string text4 = LanguageChange.LanguageContent(GetCurrentUser.CurrentUser.LANGUAGE);
                                                        if (!string.IsNullOrEmpty(text4))
                                                        {
                                                            // An empty translation falls back to speaking the
                                                            // original and leaves TRANSLATIONCONTENT as it was.
                                                            // A non-empty translation is stored on the row
                                                            // before groupupdateid draws it. Speaking also needs
                                                            // the per-user voice setting to be on.
                                                            string text5 = LanguageChange.getLagTreation(text3, GetCurrentUser.CurrentUser.LANGUAGE);
                                                            if (string.IsNullOrEmpty(text5))
                                                            {
                                                                text5 = text3;
                                                            }
                                                            else
                                                            {
                                                                current.TRANSLATIONCONTENT = text5;
                                                            }
                                                            if (SysConfig.GetIsVoice(GetCurrentUser.UserID))
                                                            {
                                                                hciOperation.getHciOperation().play(text5, text4);
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log.Error("数据处理异常", ex);
                                                }
                                            }
                                            // groupupdateid runs for every row of the open group,
                                            // whether or not it was translated, after any
                                            // TRANSLATIONCONTENT has been set.
                                            groupupdateid(current, tableLayoutPanel1.RowCount, currentGroups);
                                        }
                                        else
                                        {
                                            if (BtnTalk.Tag.Equals("1"))
                                            {
                                                BtnTalk.BackgroundImage = Properties.Resources.qq1;
                                                BtnTalk.Tag = "2";
                                            }
                                            else
                                            {
                                                if (BtnTalk.Tag.Equals("3"))
                                                {
                                                    BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                                                    BtnTalk.Tag = "4";
                                                }
                                            }
                                            // This uses the same remove-then-add step on the group
                                            // unread table, keyed by the SESSIONID string.
                                            // SetTwinkleState gets true here where the friend
                                            // branch passes false.
                                            if (newmsgHashGroup.ContainsKey(current.SESSIONID + ""))
                                            {
                                                newmsgHashGroup.Remove(current.SESSIONID + "");
                                            }
                                            newmsgHashGroup.Add(current.SESSIONID + "", "");
                                            recentlsb.SetTwinkleState(current.SESSIONID + "", true, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only codes other than 52 reach here. Code 64, and any code
                                    // besides 62, does nothing beyond the tips row attempt above.
                                    if (sessionMessage.getTradeCode() != 64)
                                    {
                                        if (sessionMessage.getTradeCode() == 62)
                                        {
                                            try
                                            {
                                                // The "ls" list is read again, this time through
                                                // JsonConvert, and each entry's "uid" is compared
                                                // with the logged-in user's UID. Only a match
                                                // removes the group locally.
                                                JObject jObject = JObject.Parse(sessionMessage.getContent());
                                                JArray jArray = (JArray)JsonConvert.DeserializeObject(jObject["ls"] + "");
                                                if (jArray != null)
                                                {
                                                    for (int j = 0; j < jArray.Count; j++)
                                                    {
                                                        JObject jObject2 = JObject.Parse(jArray[j] + "");
                                                        if (Convert.ToInt32(jObject2["uid"] + "") == GetCurrentUser.CurrentUser.UID)
                                                        {
                                                            Groups groups = BizDb.DaoGroups.getGroupId((int)sessionMessage.getSessionID());
                                                            string headImgPath = FileHandler.GetImgPath(groups.AVATARD, VarType.Group);
                                                            int gID = groups.GID;
                                                            // The GroupContext built from the stored row is what
                                                            // RemoveUnit is given to find the recent entry. The
                                                            // group list entry is removed by the session ID
                                                            // string, the same key the kick-out branch uses.
                                                            GroupContext contextGroup = new GroupContext(gID.ToString(), groups.NAME, groups.MNGERID.ToString(), groups.NOTICE, groups.MEMBERVER.ToString(), headImgPath);
                                                            BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groups.GID + ""));
                                                            contextGroup.MemberList.Clear();
                                                            recentlsb.RemoveUnit(contextGroup);
                                                            grouplsb.RemoveGroup(sessionMessage.getSessionID() + "");
                                                            // The chat area is emptied, and the group forgotten, only
                                                            // when it is the group the user is viewing.
                                                            if (currentGroups != null && currentGroups.GID == gID)
                                                            {
                                                                splitContainer2.Panel2.Controls.Clear();
                                                                currentGroups = null;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            // currentGroups is null here when the user was just
                                            // removed from the group, so only members who stay in
                                            // the open group see the tips row drawn. list holds at
                                            // most that one row, because the tips step adds a
                                            // single entry.
                                            if (currentGroups != null && currentGroups.GID == Convert.ToInt32(sessionMessage.getSessionID() + ""))
                                            {
                                                foreach (GmGid current2 in list)
                                                {
                                                    if (current2.SESSIONID.Equals(currentGroups.GID))
                                                    {
                                                        // These are the same translation and speech steps as
                                                        // in the trade code 52 loop, followed by drawing the
                                                        // row at the current RowCount.
                                                        if (current2.MSGTYPE.Equals(1))
                                                        {
                                                            try
                                                            {
                                                                if (JObject.Parse(current2.JSONCONTENT) != null)
                                                                {
                                                                    string text6 = JObject.Parse(current2.JSONCONTENT)["mb"] + "";
                                                                    string text7 = LanguageChange.LanguageContent(GetCurrentUser.CurrentUser.LANGUAGE);
                                                                    if (!string.IsNullOrEmpty(text7))
                                                                    {
                                                                        string text8 = LanguageChange.getLagTreation(text6, GetCurrentUser.CurrentUser.LANGUAGE);
                                                                        if (string.IsNullOrEmpty(text8))
                                                                        {
                                                                            text8 = text6;
                                                                        }
                                                                        else
                                                                        {
                                                                            current2.TRANSLATIONCONTENT = text8;
                                                                        }
                                                                        if (SysConfig.GetIsVoice(GetCurrentUser.UserID))
                                                                        {
                                                                            hciOperation.getHciOperation().play(text8, text7);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Log.Error("数据处理异常", ex);
                                                            }
                                                        }
                                                        groupupdateid(current2, tableLayoutPanel1.RowCount, currentGroups);
                                                    }
                                                    else
                                                    {
                                                        // A row for another session only makes its entry
                                                        // twinkle. Unlike the 52 path, it is not added to
                                                        // the unread table.
                                                        recentlsb.SetTwinkleState(current2.SESSIONID + "", true, true);
                                                    }
                                                }
                                                return;
                                            }
                                        }
                                    }
                                }
                            };
                        }
                        base.BeginInvoke(safeInvoke);
                        return;
                    }
                    // After a contact is added, the contacts list is brought up to date from the
                    // local Friends table. When the payload names a "userid", the chat panel also
                    // switches to that friend and a greeting row is saved.
                    if (msgType.Equals(ActionMessage.ACTION_ADD_CONTACTER_OK))
                    {
                        if (safeInvoke2 == null)
                        {
                            safeInvoke2 = delegate
                            {
                                try
                                {
                                    List<Friends> friendsList = BizDb.DaoFriends.getFriendsList();
                                    for (int i = 0; i < friendsList.Count; i++)
                                    {
                                        Friends friends = friendsList[i];
                                        // Only friends missing from userlsb are added, so existing
                                        // entries keep their state. If no User row exists,
                                        // agreeFriends is called with the friend's ID and session
                                        // and the lookup is repeated. If the row is still missing,
                                        // the entry is added with an empty name and an empty
                                        // avatar path.
                                        if (!userlsb.ContainsUser(friends.FRIENDID + ""))
                                        {
                                            string text = "";
                                            string text2 = "";
                                            MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(friends.FRIENDID);
                                            if (user == null)
                                            {
                                                agreeFriends(friends.FRIENDID, friends.SESSIONID);
                                                user = BizDb.DaoUser.getUserforUid(friends.FRIENDID);
                                            }
                                            if (user != null)
                                            {
                                                text = user.NICK;
                                                text2 = FileHandler.GetImgPath(user.AVATARD, VarType.User);
                                                UserRemarks userRemarkid = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                                                if (userRemarkid != null)
                                                {
                                                    text = userRemarkid.NICK;
                                                }
                                            }
                                            ContextUser user2 = new ContextUser(friends.FRIENDID.ToString(), "", text, friends.SESSIONID.ToString(), "", text2, "");
                                            user2.UserStatus = UserStatus.Online;
                                            userlsb.AddUser(user2);
                                        }
                                    }
                                    // A payload without a "userid" value only refreshes the
                                    // contacts list.
                                    if (hashtable.Count > 0 && hashtable["userid"] != null)
                                    {
                                        try
                                        {
                                            // The panel is reset before the friend is looked up:
                                            // currentfrineds is cleared, the table is emptied and
                                            // pimtalk is put back as the only control in Panel2. A
                                            // friend that cannot be found therefore leaves an
                                            // empty chat view rather than the previous
                                            // conversation.
                                            currentfrineds = null;
                                            inittableLayoutPanel();
                                            tableLayoutPanel1.Controls.Clear();
                                            splitContainer2.Panel2.Controls.Clear();
                                            splitContainer2.Panel2.Controls.Add(pimtalk);
                                            tableLayoutPanel1.RowCount = 1;
                                            tableLayoutPanel1.ColumnCount = 1;
                                            tableLayoutPanel1.Size = panel10.Size;
                                            Friends friends = BizDb.DaoFriends.findUid(Convert.ToInt32(hashtable["userid"]));
                                            // The friend's unread flag and twinkling are cleared
                                            // through the "userid" string, because the
                                            // conversation is being opened.
                                            newmsgHashFriends.Remove(hashtable["userid"] + "");
                                            recentlsb.SetTwinkleState(hashtable["userid"] + "", false, false);
                                            if (friends != null)
                                            {
                                                string text = friends.FRIENDNACKNAME;
                                                // isTransate is true when no DaoTranslate row exists
                                                // for this friend with type "1". The group branch
                                                // passes "2" with the GID instead.
                                                isTransate = (BizDb.DaoTranslate.getUID(friends.FRIENDID, "1") == null);
                                                MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(friends.FRIENDID);
                                                text = user.NICK;
                                                UserRemarks userRemarkid = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                                                if (userRemarkid != null)
                                                {
                                                    text = userRemarkid.NICK;
                                                }
                                                string text2 = "";
                                                lblTips.Text = text;
                                                text2 = FileHandler.GetImgPath(user.AVATARD, VarType.User);
                                                ContextUser user2 = new ContextUser(friends.FRIENDID.ToString(), "", text, friends.SESSIONID.ToString(), "", text2, "");
                                                user2.UserStatus = UserStatus.Online;
                                                bool constructRecent = recentlsb.GetConstructRecent(user2);
                                                if (constructRecent)
                                                {
                                                    recentlsb.RemoveUser(friends.FRIENDID.ToString());
                                                    recentlsb.AddRecentUnit(user2, 0);
                                                }
                                                else
                                                {
                                                    recentlsb.AddRecentUnit(user2, 0);
                                                }
                                                // currentfrineds must be set before the greeting row
                                                // is built, because the row's SESSIONID is read from
                                                // it. ucpanelhashtable is emptied because the
                                                // panel's content is rebuilt.
                                                currentfrineds = friends;
                                                ucpanelhashtable.Clear();
                                                panel5.Visible = true;
                                                pimtalk.Visible = true;
                                                panel9.Dock = DockStyle.None;
                                                pimtalk.Dock = DockStyle.Fill;
                                                panel10.Visible = true;
                                                panel12.Dock = DockStyle.Fill;
                                                panel12.BackColor = Color.Red;
                                                friendsstrip.Visible = true;
                                                groupstrips.Visible = false;
                                                btnCall.Visible = true;
                                                // The greeting row holds the addfriends text as a
                                                // text message from the friend, with STAT "0" and an
                                                // OBJID one above the stored maximum. It is saved
                                                // before InitFriends is called with the friend and
                                                // before currentGroups is cleared.
                                                FriendMsg friendMsg = new FriendMsg();

                                                friendMsg.CONTENT = addfriends;
                                                friendMsg.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                                friendMsg.FROMID = friends.FRIENDID;
                                                friendMsg.MID = LYUUID.randomUUID();
                                                friendMsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.text;
                                                friendMsg.SESSIONID = currentfrineds.SESSIONID;
                                                friendMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                                friendMsg.STAT = "0";
                                                friendMsg.TRADECODE = 2;
                                                friendMsg.OBJID = BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
                                                try
                                                {
                                                    BizDb.BeginTransaction();
                                                    BizDb.DaoFriendsMsg.Insert(friendMsg);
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
                                                InitFriends(currentfrineds);
                                                currentGroups = null;
                                            }
                                            // The recent list is shown instead of contacts or
                                            // groups, and the person and group buttons get their
                                            // plain images.
                                            recentlsb.Visible = true;
                                            userlsb.Visible = false;
                                            grouplsb.Visible = false;
                                            BtnPerson.BackgroundImage = Properties.Resources.联系人;
                                            BtnGroup.BackgroundImage = Properties.Resources.群组;
                                            // BtnTalk takes Tag "3" only when no friend or group
                                            // is unread and the system notice has read == 1.
                                            // Otherwise it takes Tag "4" with QQ2, the same state
                                            // the new-message branches move to. The verification
                                            // branches set read to 0, so after a verification
                                            // notice this check picks "4".
                                            if (newmsgHashFriends.Count <= 0 && newmsgHashGroup.Count <= 0 && newmsgSysnotify.read == 1)
                                            {
                                                BtnTalk.BackgroundImage = Properties.Resources.消息_选中1;
                                                BtnTalk.Tag = "3";
                                            }
                                            else
                                            {
                                                BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                                                BtnTalk.Tag = "4";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Debug("", ex);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.Debug("2", ex);
                                }
                            };
                        }
                        base.BeginInvoke(safeInvoke2);
                        return;
                    }
                    if (msgType.Equals(ActionMessage.ACTION_GROUPNAME_CHANGED))
                    {
                        if (safeInvoke3 == null)
                        {
                            safeInvoke3 = delegate
                            {
                                try
                                {
                                    // The payload gives only "gid". The name comes from the stored
                                    // Groups row, so that row must already hold the new name. The
                                    // rebuilt entry is passed to insertGroup with the index
                                    // GroupPostion reports for that GID, and a group with no
                                    // stored row is ignored.
                                    string groupIdText = hashtable["gid"].ToString();

                                    Groups groupId = BizDb.DaoGroups.getGroupId(Convert.ToInt32(groupIdText));
                                    // The entry is rebuilt with the new name.
                                    if (groupId != null)
                                    {
                                        string text = FileHandler.GetImgPath(groupId.AVATARD, VarType.Group);
                                        {
                                            int gID = groupId.GID;
                                            GroupContext @group = new GroupContext(gID.ToString(), groupId.NAME, groupId.MNGERID.ToString(), groupId.NOTICE, groupId.MEMBERVER.ToString(), text);
                                            grouplsb.insertGroup(@group, grouplsb.GroupPostion(groupId.GID.ToString()));
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            };
                        }
                        base.BeginInvoke(safeInvoke3);
                        return;
                    }
                    // A failed contact request marks the stored Verify row for "userid" with
                    // STATUS 2 and READED 1. It then shows a single verification notice at the top
                    // of the recent list.
                    if (msgType.Equals(ActionMessage.ACTION_ADD_CONTACTER_ERR))
                    {
                        if (safeInvoke4 == null)
                        {
                            safeInvoke4 = delegate
                            {
                                try
                                {

                                    // long.Parse throws when "userid" is missing, because the
                                    // value then concatenates to an empty string, and a missing
                                    // Verify row throws on the next line. Either failure skips
                                    // everything up to the BtnTalk update, which still runs.
                                    Verify verify = BizDb.DaoVerify.getVerify(long.Parse(hashtable["userid"] + ""));
                                    verify.STATUS = 2;
                                    verify.READED = 1;
                                    try
                                    {
                                        BizDb.BeginTransaction();
                                        BizDb.DaoVerify.updateForUUid(verify);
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
                                    // newmsgSysnotify tracks one notice at a time. With no uid
                                    // yet, a unit is simply added; otherwise the previous unit,
                                    // whose ID is "-" plus the old uid, is removed before the new
                                    // one is added. The "-" prefix keeps these IDs apart from
                                    // friend units, which use the bare FRIENDID. Setting read to 0
                                    // marks the notice unread for the BtnTalk check in the
                                    // add-contact branch.
                                    if (newmsgSysnotify.uid.Length <= 0)
                                    {
                                        SysConfig.SetParameterValue("SysNotifyShow", "true");
                                        Verify verify2 = BizDb.DaoVerify.getVerify(long.Parse(hashtable["userid"] + ""));
                                        ContextUser unit = new ContextUser("-" + verify2.UID, "", "好友验证", verify2.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.User), "");
                                        unit.UserStatus = UserStatus.Online;
                                        recentlsb.AddRecentUnit(unit, 0);
                                        newmsgSysnotify.uid = verify2.UID + "";
                                        newmsgSysnotify.read = 0;
                                    }
                                    else
                                    {
                                        SysConfig.SetParameterValue("SysNotifyShow", "true");
                                        Verify verify3 = BizDb.DaoVerify.getVerify(long.Parse(hashtable["userid"] + ""));
                                        ContextUser unit2 = new ContextUser("-" + verify3.UID, "", "好友验证", verify3.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.User), "");
                                        unit2.UserStatus = UserStatus.Online;
                                        recentlsb.RemoverMsg("-" + newmsgSysnotify.uid);
                                        newmsgSysnotify.uid = verify3.UID + "";
                                        newmsgSysnotify.read = 0;
                                        recentlsb.AddRecentUnit(unit2, 0);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // This is the same BtnTalk state step as in the chat branches,
                                // written with an early return.
                                if (BtnTalk.Tag.Equals("1"))
                                {
                                    BtnTalk.BackgroundImage = Properties.Resources.qq1;
                                    BtnTalk.Tag = "2";
                                    return;
                                }
                                if (BtnTalk.Tag.Equals("3"))
                                {
                                    BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                                    BtnTalk.Tag = "4";
                                }
                            };
                        }
                        base.BeginInvoke(safeInvoke4);
                        return;
                    }
                    // A new group's members are downloaded first. When the stored group still
                    // carries the placeholder name, the group's details are fetched from the
                    // server page by page, and then the group and recent lists are rebuilt.
                    if (msgType.Equals(ActionMessage.ACTION_NEWGROUP_DOWNLOAD))
                    {
                        if (safeInvoke5 == null)
                        {
                            safeInvoke5 = delegate
                            {
                                try
                                {
                                    string groupid = hashtable["gid"] + "";
                                    downloadGroupMenmber(long.Parse(groupid));
                                    Groups groups = BizDb.DaoGroups.getGroupId(Convert.ToInt32(groupid));
                                    if (groups != null)
                                    {
                                        // Only the literal stored name "新群" starts the server
                                        // lookup. Any other stored name is used as it is.
                                        if (groups.NAME.Equals("新群"))
                                        {
                                            try
                                            {
                                                // num is the page cursor: it is sent as "pg" and
                                                // replaced by the reply's "pg". num2 is the reply's
                                                // "nxt" flag, and the loop goes on only while it
                                                // equals 1 and no match has been found. For example,
                                                // a first request with pg 0 that gets back pg 5, nxt
                                                // 1 and no matching group sends pg 5 next; a reply
                                                // with nxt 0 ends the loop.
                                                long num = 0L;
                                                int num2 = 1;
                                                int num3 = 0;
                                                List<Group> list = new List<Group>(50);
                                                while (true)
                                                {
                                                    // Each request is a PUBLISH packet with a random
                                                    // "oi" that is also used as the message ID, code 230
                                                    // under "cd" and the cursor inside "ct". It is
                                                    // encrypted with the current session's AES key and
                                                    // IV. transMessage returns the reply, or null, which
                                                    // is treated as a timeout.
                                                    JObject jObject = new JObject();
                                                    string text = LYUUID.randomUUID();
                                                    jObject.Add("oi", text);
                                                    jObject.Add("cd", 230);
                                                    JObject jObject2 = new JObject();
                                                    jObject.Add("ct", jObject2);
                                                    jObject2.Add("pg", num);
                                                    DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, true, jObject, null);
                                                    dataPacketEncoder.setMessageID(text);
                                                    dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                                                    dataPacketEncoder.setMessageID(text);
                                                    DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
                                                    if (dataPacketDecoder == null)
                                                    {
                                                        throw new IOException("timeout!");
                                                    }
                                                    // The reply must be a PUBACK, must be encrypted and
                                                    // must carry "ak" 0. Any other outcome throws an
                                                    // IOException, whose message for a non-zero "ak" is
                                                    // the reply's "ad" text. The catch below then ends
                                                    // the lookup and leaves the group as stored.
                                                    if (dataPacketDecoder == null || dataPacketDecoder.getMessageType() != MessageType.PUBACK)
                                                    {
                                                        throw new IOException("服务器连接哪去了！");
                                                    }
                                                    if (!dataPacketDecoder.isEncrypt())
                                                    {
                                                        throw new IOException("必须加密，不加密关闭！");
                                                    }
                                                    jObject = dataPacketDecoder.getJObject();
                                                    int num4 = Convert.ToInt32(jObject["ak"] + "");
                                                    string text2 = string.Concat(new object[]
												    {
													    "",
													    jObject["ad"]
												    });
                                                    if (text2 == null)
                                                    {
                                                        text2 = "服务器啥也没返回！";
                                                    }
                                                    if (num4 != 0)
                                                    {
                                                        throw new IOException(text2);
                                                    }
                                                    jObject = JObject.Parse(jObject["ct"] + "");
                                                    if (jObject == null)
                                                    {
                                                        throw new IOException("获取群列表无属性ct");
                                                    }
                                                    num = long.Parse(jObject["pg"] + "");
                                                    num2 = Convert.ToInt32(jObject["nxt"] + "");
                                                    JArray jArray = (JArray)JsonConvert.DeserializeObject(jObject["ls"] + "");
                                                    if (jArray == null)
                                                    {
                                                        throw new IOException("获取群列表无属性ls");
                                                    }
                                                    // Every entry needs a non-zero "rid". Only the entry
                                                    // equal to this group's GID is applied, and only
                                                    // when LocalData already holds a Group for it.
                                                    for (int i = 0; i < jArray.Count; i++)
                                                    {
                                                        long num5 = 0L;
                                                        JObject jObject3 = (JObject)jArray[i];
                                                        long num6 = long.Parse(jObject3["rid"] + "");
                                                        if (num6 == 0L)
                                                        {
                                                            throw new IOException("获取联系人群列表无属性rid");
                                                        }
                                                        if (num6 == groups.GID)
                                                        {
                                                            Group group = LocalData.queryGroupWithGroupID(num6);
                                                            if (group != null)
                                                            {
                                                                // The old member version is kept in num5, so members
                                                                // are downloaded again only when the reply's "mv"
                                                                // differs from it.
                                                                num5 = group.getMemberVersion();
                                                                group.setGroupID(num6);
                                                                group.setGroupName(jObject3["nm"] + "");
                                                                if (group.getGroupName() == null)
                                                                {
                                                                    group.setGroupName(" ");
                                                                }
                                                                // When "au" is present, the avatar is stored and a
                                                                // download is queued, with the file under "fu" and
                                                                // the group ID under "acc". Set is called after
                                                                // Enqueue, so the item is already queued when
                                                                // downfileEvent is signalled.
                                                                if (jObject3["au"] != null)
                                                                {
                                                                    group.setAvatar(jObject3["au"] + "");
                                                                    Hashtable downloadInfo = new Hashtable
												                    {
													                    {
														                    "fu",
														                    jObject3["au"] + ""
													                    },
													                    {
														                    "futype",
														                    1
													                    },
													                    {
														                    "usertype",
														                    8
													                    }
												                    };
                                                                    downloadInfo.Add("acc", group.getGroupID() + "");
                                                                    DownFileTask.downfileQueue.Enqueue(downloadInfo);
                                                                    DownFileTask.downfileEvent.Set();
                                                                }
                                                                group.setMemberVersion(long.Parse(jObject3["mv"] + ""));
                                                                group.setManagerID(long.Parse(jObject3["mr"] + ""));
                                                                if (group.getMemberVersion() != num5)
                                                                {
                                                                    downloadGroupMenmber(num6);
                                                                }
                                                                list.Add(group);
                                                            }
                                                        }
                                                    }
                                                    // The loop stops at the first page that holds a
                                                    // match, even when the reply says more pages follow.
                                                    if (list.Count > 0)
                                                    {
                                                        break;
                                                    }
                                                    num3 += jArray.Count;
                                                    if (num2 != 1)
                                                    {
                                                        break;
                                                    }
                                                }
                                                // The group row is read again after saving so the
                                                // list entries below use the updated name and
                                                // avatar.
                                                // Only the groups found are saved: the others stay.
                                                foreach (Group g in list) LocalData.saveGroup(g);
                                                groups = BizDb.DaoGroups.getGroupId(Convert.ToInt32(groupid));
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // From here the group is shown whether the lookup ran, was
                                        // skipped or failed. The group list entry is replaced with
                                        // one carrying member IDs, and the recent entry is moved
                                        // to the top.
                                        string headImgPath;
                                        headImgPath = FileHandler.GetImgPath(groups.AVATARD, VarType.Group);
                                        int gID = groups.GID;
                                        GroupContext @group2 = new GroupContext(gID.ToString(), groups.NAME, groups.MNGERID.ToString(), groups.NOTICE, groups.MEMBERVER.ToString(), headImgPath);
                                        // Members are read from the local table after
                                        // downloadGroupMenmber has run, and their USERID values
                                        // are stored as strings in MemberList.
                                        List<GroupMember> listGroupId = BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(groupid));
                                        @group2.MemberList.Clear();
                                        foreach (GroupMember current in listGroupId)
                                        {
                                            @group2.MemberList.Add(current.USERID + "");
                                        }
                                        grouplsb.RemoveGroup(groups.GID.ToString());
                                        grouplsb.AddGroup(@group2);
                                        try
                                        {
                                            recentlsb.RemoveUnit(@group2);
                                            recentlsb.AddRecentUnit(@group2, 0);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            };
                        }
                        base.BeginInvoke(safeInvoke5);
                        return;
                    }
                    if (msgType.Equals(ActionMessage.ACTION_GROUPNUMBER_CHANGED))
                    {
                        // The notice and the open chat are handled on the UI thread.
                        base.BeginInvoke(new SafeInvoke(delegate
                        {
                        // Only type 1 is acted on. It writes a tips row saying the member named
                        // "nm" left, and rebuilds the chat panel when that group is open. Other
                        // types do nothing.
                        if (Convert.ToInt32(hashtable["type"]) == 1)
                        {
                            GmGid gmGid = new GmGid();
                            gmGid.CONTENT = hashtable["nm"] + "已退群";
                            if (string.IsNullOrEmpty(gmGid.CONTENT))
                            {
                                return;
                            }
                            gmGid.FROMID = 1;
                            gmGid.MID = LYUUID.randomUUID();
                            gmGid.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.tips;
                            gmGid.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            gmGid.CRTTIME = gmGid.OCCTIME;
                            gmGid.SESSIONID = Convert.ToInt32(hashtable["gid"]);
                            gmGid.STAT = "1";
                            gmGid.TRADECODE = 2;

                            // OBJID follows the same one-above-the-maximum rule as the other tips
                            // rows.
                            gmGid.OBJID = BizDb.DaoGmGid.GetGmGidMax() + 1;
                            try
                            {
                                BizDb.BeginTransaction();
                                BizDb.DaoGmGid.Insert(gmGid);
                                BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                Log.Error("数据插入错误", ex);
                                BizDb.RollbackTransaction();
                            }
                            finally
                            {
                                BizDb.ReleaseTransaction();
                            }
                            // The open group is compared with the tips row's SESSIONID, which came
                            // from "gid". The panel is emptied and rebuilt as when a group is
                            // opened, and groupinit is then called with the stored row.
                            if (currentGroups != null && currentGroups.GID == gmGid.SESSIONID)
                            {
                                try
                                {
                                    inittableLayoutPanel();
                                    tableLayoutPanel1.Controls.Clear();
                                    Groups groupId = BizDb.DaoGroups.getGroupId(Convert.ToInt32(hashtable["gid"]));
                                    try
                                    {
                                        // A group that is no longer stored leaves the panel
                                        // emptied, with nothing else changed.
                                        if (groupId == null)
                                        {
                                            return;
                                        }
                                        string headImgPath = "";
                                        headImgPath = FileHandler.GetImgPath(groupId.AVATARD, VarType.Group);
                                        int gID = groupId.GID;
                                        GroupContext unit = new GroupContext(gID.ToString(), groupId.NAME, groupId.MNGERID.ToString(), groupId.NOTICE, groupId.MEMBERVER.ToString(), headImgPath);
                                        recentlsb.RemoveUnit(unit);
                                        recentlsb.AddRecentUnit(unit, 0);
                                        ucpanelhashtable.Clear();
                                        lblTips.Text = groupId.NAME;
                                        panel5.Visible = true;
                                        panel9.Visible = true;
                                        panel9.Dock = DockStyle.Right;
                                        pimtalk.Visible = true;
                                        pimtalk.Dock = DockStyle.Fill;
                                        panel10.Visible = true;
                                        currentfrineds = null;
                                        currentGroups = groupId;
                                        // isTransate uses type "2" with the GID, where the friend
                                        // branches use type "1" with the FRIENDID.
                                        isTransate = (BizDb.DaoTranslate.getUID(groupId.GID, "2") == null);
                                        btnCall.Visible = false;
                                        friendsstrip.Visible = false;
                                        groupstrips.Visible = true;
                                        groupinit(groupId);
                                        return;
                                    }
                                    catch (Exception)
                                    {
                                        return;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                return;
                            }
                            return;
                        }
                        return;
                        }));
                        return;
                    }
                    else
                    {
                        if (msgType.Equals(ActionMessage.ACTION_GROUPLIST_CHANGED))
                        {
                            // A group this user was put in (push 54) is listed; one the user was
                            // removed from (STAT 1) stays out.
                            base.BeginInvoke(new SafeInvoke(delegate
                            {
                                foreach (Groups g in BizDb.DaoGroups.getAllList())
                                {
                                    // A GroupPostion below zero means the group is not in grouplsb
                                    // yet, so a repeated push does not add a group twice.
                                    if (g.STAT != "1" && grouplsb.GroupPostion(g.GID + "") < 0)
                                    {
                                        addGroup(g);
                                    }
                                }
                            }));
                            return;
                        }
                        if (msgType.Equals(ActionMessage.ACTION_GROUPNUMBER_KICKOUT))
                        {
                            // The gid is read on the calling thread and captured as a string. Only
                            // the group list entry is removed; the recent entry and any open chat
                            // stay as they are.
                            string gId = hashtable["gid"] + "";
                            base.BeginInvoke(new SafeInvoke(delegate { grouplsb.RemoveGroup(gId); }));
                            return;
                        }
                        // An incoming verification request shows the notice the same way the
                        // failed-request branch does. This branch reads the payload key "user_id"
                        // and leaves the Verify row unchanged.
                        if (msgType.Equals(ActionMessage.ACTION_CONTACTER_VERIFY))
                        {
                            if (safeInvoke7 == null)
                            {
                                safeInvoke7 = delegate
                                {
                                    try
                                    {
                                        if (newmsgSysnotify.uid.Length <= 0)
                                        {
                                            SysConfig.SetParameterValue("SysNotifyShow", "true");
                                            Verify verify = BizDb.DaoVerify.getVerify(long.Parse(hashtable["user_id"] + ""));
                                            ContextUser user = new ContextUser("-" + verify.UID, "", "好友验证", verify.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.User), "");
                                            user.UserStatus = UserStatus.Online;
                                            recentlsb.AddRecentUnit(user, 0);
                                            newmsgSysnotify.uid = verify.UID + "";
                                            newmsgSysnotify.read = 0;
                                        }
                                        else
                                        {
                                            SysConfig.SetParameterValue("SysNotifyShow", "true");
                                            Verify verify2 = BizDb.DaoVerify.getVerify(long.Parse(hashtable["user_id"] + ""));
                                            ContextUser unit = new ContextUser("-" + verify2.UID, "", "好友验证", verify2.UID + "", "", FileHandler.GetImgPath("xiaoxi03.png", VarType.User), "");
                                            unit.UserStatus = UserStatus.Online;
                                            recentlsb.RemoverMsg("-" + newmsgSysnotify.uid);
                                            newmsgSysnotify.uid = verify2.UID + "";
                                            newmsgSysnotify.read = 0;
                                            recentlsb.AddRecentUnit(unit, 0);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    if (BtnTalk.Tag.Equals("1"))
                                    {
                                        BtnTalk.BackgroundImage = Properties.Resources.qq1;
                                        BtnTalk.Tag = "2";
                                        return;
                                    }
                                    if (BtnTalk.Tag.Equals("3"))
                                    {
                                        BtnTalk.BackgroundImage = Properties.Resources.QQ2;
                                        BtnTalk.Tag = "4";
                                    }
                                };
                            }
                            base.BeginInvoke(safeInvoke7);
                            return;
                        }
                        if (msgType.Equals(ActionMessage.ACTION_CALL_FRIENDCHAT_MESSAGE))
                        {
                            if (safeInvoke8 == null)
                            {
                                safeInvoke8 = delegate
                                {
                                    // An incoming call shows DlgReceiveCall as a modal dialog. It
                                    // is kept in dlg so that the call-response branch can close
                                    // it, and any result other than DialogResult.OK ends the
                                    // delegate here.
                                    this.dlg = new DlgReceiveCall(hashtable);
                                    if (this.dlg.ShowDialog() != DialogResult.OK)
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        // When the caller's chat is already open, speech starts at
                                        // once. If beginspeak throws, an error box is shown and
                                        // the panels are not switched.
                                        if (currentfrineds != null && this.dlg.Friends.FRIENDID == currentfrineds.FRIENDID)
                                        {
                                            try
                                            {
                                                this.beginspeak();
                                                return;
                                            }
                                            catch (Exception)
                                            {
                                                MessageBox.Show("语音初始化失败！");
                                                return;
                                            }
                                        }
                                        try
                                        {
                                            // Otherwise the panel switches to the caller as in the
                                            // add-contact branch, with no greeting row, and
                                            // beginspeak runs last. currentfrineds is set to the
                                            // dialog's friend before the lookup, so if findUid
                                            // finds nothing it stays set and no speech starts.
                                            currentfrineds = this.dlg.Friends;
                                            inittableLayoutPanel();
                                            tableLayoutPanel1.RowCount = 1;
                                            tableLayoutPanel1.ColumnCount = 1;
                                            tableLayoutPanel1.Size = panel10.Size;
                                            Friends friends = BizDb.DaoFriends.findUid(currentfrineds.FRIENDID);
                                            if (friends != null)
                                            {
                                                string text = friends.FRIENDNACKNAME;

                                                isTransate = (BizDb.DaoTranslate.getUID(friends.FRIENDID, "1") == null);
                                                MIVATIX.DBComm.DBObject.User user = BizDb.DaoUser.getUserforUid(friends.FRIENDID);
                                                text = user.NICK;
                                                UserRemarks userRemarkid = BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
                                                if (userRemarkid != null)
                                                {
                                                    text = userRemarkid.NICK;
                                                }
                                                string text2 = "";
                                                lblTips.Text = text;
                                                text2 = FileHandler.GetImgPath(user.AVATARD, VarType.User);
                                                ContextUser user2 = new ContextUser(friends.FRIENDID.ToString(), "", text, friends.SESSIONID.ToString(), "", text2, "");
                                                user2.UserStatus = UserStatus.Online;
                                                bool constructRecent = recentlsb.GetConstructRecent(user2);
                                                if (constructRecent)
                                                {
                                                    recentlsb.RemoveUser(friends.FRIENDID.ToString());
                                                    recentlsb.AddRecentUnit(user2, 0);
                                                }
                                                else
                                                {
                                                    recentlsb.AddRecentUnit(user2, 0);
                                                }
                                                currentfrineds = friends;
                                                ucpanelhashtable.Clear();
                                                panel5.Visible = true;
                                                pimtalk.Visible = true;
                                                panel9.Dock = DockStyle.None;
                                                pimtalk.Dock = DockStyle.Fill;
                                                panel10.Visible = true;
                                                panel12.Dock = DockStyle.Fill;
                                                panel12.BackColor = Color.Red;
                                                friendsstrip.Visible = true;
                                                groupstrips.Visible = false;
                                                btnCall.Visible = true;
                                                InitFriends(currentfrineds);
                                                currentGroups = null;
                                                this.beginspeak();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Debug("", ex);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                };
                            }
                            base.BeginInvoke(safeInvoke8);
                            return;
                        }
                        // This branch handles the reply to a call. An "sr" of "0" closes dlgCall
                        // and starts speech, showing an error box if beginspeak returns false. Any
                        // other value closes dlgCall with a message, closes dlg and enables
                        // btnCall again.
                        if (msgType.Equals(ActionMessage.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE))
                        {
                            if (safeInvoke9 == null)
                            {
                                safeInvoke9 = delegate
                                {
                                    hashtable["pi"].ToString();
                                    string text = hashtable["sr"].ToString();
                                    try
                                    {
                                        if (text.Equals("0"))
                                        {
                                            if (this.dlgCall != null)
                                            {
                                                this.dlgCall.Close();
                                            }
                                            if (!this.beginspeak())
                                            {
                                                MessageBox.Show("初始化失败");
                                            }
                                        }
                                        else
                                        {
                                            if (this.dlgCall != null)
                                            {
                                                this.dlgCall.Close();
                                                MessageBox.Show("已经拒绝打招呼");
                                            }
                                            if (this.dlg != null)
                                            {
                                                this.dlg.Close();
                                            }
                                            this.btnCall.Enabled = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                };
                            }
                            base.BeginInvoke(safeInvoke9);
                            return;
                        }
                        // A member's nickname change is applied only when that member's group is
                        // the one open in currentGroups, matched by its GID string.
                        if (msgType.Equals(ActionMessage.ACTION_GROUPMEMBERNICK))
                        {
                            if (safeInvoke6 == null)
                            {
                                safeInvoke6 = delegate
                                {
                                    try
                                    {
                                        string gid = hashtable["gid"].ToString();
                                        if (currentGroups != null)
                                        {
                                            if (currentGroups.GID.ToString().Equals(gid))
                                            {
                                                string text = hashtable["gmemberid"].ToString();
                                                // Members are the subitems of the first item in
                                                // groupMemberLstBox. The matching subitem is removed
                                                // and inserted back at the same index i with the new
                                                // name, so the list order stays the same; a remark
                                                // NICK takes precedence over the group member NICK.
                                                // The loop stops after the first match.
                                                for (int i = 0; i < this.groupMemberLstBox.Items[0].SubItems.Count; i++)
                                                {
                                                    ChatListSubItem chatListSubItem = this.groupMemberLstBox.Items[0].SubItems[i];
                                                    if (chatListSubItem.ID.Equals(text))
                                                    {
                                                        this.groupMemberLstBox.Items[0].SubItems.Remove(chatListSubItem);
                                                        UserRemarks userRemarkid = BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(text));
                                                        if (userRemarkid != null)
                                                        {
                                                            chatListSubItem.NicName = userRemarkid.NICK;
                                                            chatListSubItem.DisplayName = userRemarkid.NICK;
                                                            this.groupMemberLstBox.Items[0].SubItems.Insert(i, chatListSubItem);
                                                        }
                                                        else
                                                        {
                                                            GroupMember listGroupId = BizDb.DaoGroupsMember.getListGroupId(Convert.ToInt32(gid), Convert.ToInt32(text));
                                                            chatListSubItem.NicName = listGroupId.NICK;
                                                            chatListSubItem.DisplayName = listGroupId.NICK;
                                                            this.groupMemberLstBox.Items[0].SubItems.Insert(i, chatListSubItem);
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                };
                            }
                            base.BeginInvoke(safeInvoke6);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only errors in the dispatch itself reach here, such as a null msgType, because
                // the delegates run later on the UI thread.
                Log.Debug("1", ex);
            }
        }
	}
}
