/*
 * Sends chat messages from the main window to the current friend or the current group: text typed
 * in the send box, text recognised from speech, and files. Each send builds a message record,
 * replaces the session's summary row and inserts the message in one local transaction, shows it in
 * the chat panel, clears the input box, then hands the record to a background thread. For group
 * messages, that thread (filesend) uploads any image or file through DownFileTask's queue and
 * waits on events that the uploader signals. It then publishes an encrypted JSON packet through
 * MessageDispatcher and updates STAT from the outcome. The speech button toggles a recorder, and
 * its finish callback runs on the UI thread to send the recognised text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Glass;
using System.Collections;
using IMComm.client;
using IMTalkDB.DBObject;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMSys;
using IMComm.remotecall;
using System.IO;
using JustLib;
using System.Threading;
using IMLog;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using IMTalk.Dlg;
using AxWMPLib;
using WindowsApplication1.UCControl;
using ZXing;
using System.Drawing.Imaging;
using ZXing.Common;
using System.Diagnostics;
using System.Media;
using IMTalk.Handler;
using IMTalk.HCIHandler;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        //发送群文件
        private void groupSendFile(String filepath)
        {
            //发送文件
            fileTypeList.Add("png");//加载 聊天框中待会要  返回

            // The record is kept in the shared gmgidmsg field, but the thread started at the end
            // receives the reference as its argument, so a later send that reassigns the field
            // does not change the object that thread works on.
            gmgidmsg = new GmGid();
            // For a file message, CONTENT holds the local path; filesend later uses it both as the
            // upload path and for FileInfo, which reads the size.
            gmgidmsg.CONTENT = filepath;
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = IMSys.LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.file;
            // One formatted timestamp is used for both OCCTIME and CRTTIME, so the two always
            // match for a new message.
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = currentGroups.GID;
            // "2" is the value every new outgoing message starts with. filesend sets it to "-1"
            // when an upload returns nothing and to "1" when the server reply carries an "ak" key.
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 4;
            // The new row id is the current maximum plus one, read outside the transaction below;
            // if the largest OBJID is 41, this message gets 42.
            gmgidmsg.OBJID = BizDb.DaoGmGid.GetGmGidMax() + 1;
            // The session summary row is loaded or created, then every field is overwritten with
            // this message's values, so the row always reflects the latest message. UNREADCN is 0
            // because the sender has read their own message.
            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sessionStat == null)
            {
                sessionStat = new SessionStat();
            }
            sessionStat.CONTENT = gmgidmsg.CONTENT;
            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionStat.FROMID = gmgidmsg.FROMID;
            sessionStat.MID = gmgidmsg.MID;
            sessionStat.MSGTYPE = gmgidmsg.MSGTYPE;
            sessionStat.SESSIONID = currentGroups.GID;
            sessionStat.STAT = gmgidmsg.STAT;
            // STYPE is 2 on the group paths and 1 on the friend paths.
            sessionStat.STYPE = 2;
            sessionStat.TRADECODE = gmgidmsg.TRADECODE;
            sessionStat.UNREADCN = 0;
            //先保存数据
            try
            {
                // The delete-then-insert replaces the summary row by session id. Because it runs
                // in the same transaction as the message insert, a failure rolls both back and
                // leaves the old summary in place. The exception is only logged, so the message is
                // still shown and sent.
                BizDb.BeginTransaction();
                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                BizDb.DaoSessionStat.Insert(sessionStat);
                BizDb.DaoGmGid.Insert(gmgidmsg);
                BizDb.CommitTransaction();
            }
            catch (Exception e)
            {
                IMLog.Log.Error("数据插入错误", e);
                BizDb.RollbackTransaction();
            }
            finally
            {
                // This runs after both commit and rollback, so the transaction is always released
                // before the UI is touched.
                BizDb.ReleaseTransaction();
            }

            // This removes the "png" entry added at the start of the method.
            fileTypeList.Clear();
            // The current row count of tableLayoutPanel1 is passed as the position for the new
            // bubble.
            groupupdateid(gmgidmsg, tableLayoutPanel1.RowCount, currentGroups);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();

            // The upload and the network round trip run on their own thread so the window stays
            // responsive during waits of up to 30 seconds each.
            new Thread(new ParameterizedThreadStart(filesend)).Start(gmgidmsg);
        }

        //群消息的发送
        private void filesend(object obj)
        {
            // Every failure in the body reaches the catch at the end, which switches the message's
            // panel to its error picture. This includes the explicit throws after an empty upload
            // result, a missing PUBACK and an unencrypted reply.
            try
            {
                GmGid msg = (GmGid)obj;
                //上送webserver,返回的id值
                String FILEUPID = IMSys.LYUUID.randomUUID();
                // FILEUPID goes into "oi" and is also set as the packet's message id below. "ct"
                // receives the per-type content object that is built in the branches.
                JObject filetojson = new JObject();
                filetojson.Add("oi", FILEUPID);
                filetojson.Add("cd", 51);
                JObject filects = new JObject();
                // "si" comes from the message, while "tu" is read from currentGroups when the
                // thread runs.
                filects.Add("si", msg.SESSIONID);
                filects.Add("tu", currentGroups.GID);//当前组
                //判断图片
                if (msg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)
                {
                    //1.上送webServer缩略图
                    updatefile.Add(msg.MID, "");
                    // The thumbnail upload request points at the file named by the suoliePic field
                    // under HeaderImagePath. The uploader's result is expected in updatefile under
                    // this MID, where an empty placeholder was just put.
                    Hashtable h = new Hashtable();
                    h.Add("filetype", "");
                    h.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, suoliePic));
                    h.Add("userid", IMSocketContext.GetCurrentUser.UserID);

                    // Enqueuing and then setting uploadfileEvent wakes the upload worker. This
                    // thread then blocks on uploadresertevent for at most 30 seconds.
                    DownFileTask.uploadfile.Enqueue(h);
                    DownFileTask.uploadfileEvent.Set();
                    uploadresertevent.Reset();
                    uploadresertevent.WaitOne(30000);
                    // The result is read whether the wait was signalled or timed out, so an empty
                    // value covers both a failed upload and no answer within 30 seconds.
                    if (string.IsNullOrEmpty(updatefile[msg.MID].ToString()))
                    {
                        // On failure, the -1 status is written back by MID before throwing, so the
                        // stored record shows the failure even though nothing was published.
                        msg.STAT = "-1";
                        //先保存数据
                        try
                        {
                            BizDb.BeginTransaction();
                            BizDb.DaoGmGid.updateForUUid(msg);
                            BizDb.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            BizDb.ReleaseTransaction();
                        }
                        throw new Exception("上送图片异常");
                    }
                    // suoliePic now holds the name returned for the uploaded thumbnail. The entry
                    // is then removed so the same MID key can be added again for the next upload.
                    this.suoliePic = updatefile[msg.MID].ToString();

                    if (updatefile.ContainsKey(msg.MID))
                    {
                        updatefile.Remove(msg.MID);
                    }
                    //2.把原图传送到webserver更新content
                    updatefile.Add(msg.MID, "");
                    Hashtable yuanhashtable = new Hashtable();
                    yuanhashtable.Add("filetype", "");
                    // The original image differs from the thumbnail request by "pictype" = "1",
                    // and its path is msg.CONTENT under HeaderImagePath. For images, CONTENT is
                    // therefore a file name, while for files it is a full path.
                    yuanhashtable.Add("pictype", "1");
                    yuanhashtable.Add("filepath", System.IO.Path.Combine(FileHandler.HeaderImagePath, msg.CONTENT));
                    yuanhashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);

                    DownFileTask.uploadfile.Enqueue(yuanhashtable);
                    DownFileTask.uploadfileEvent.Set();
                    uploadabtevent.Reset();
                    // This wait, for the original image, is capped at 30000 ms (30 seconds).
                    uploadabtevent.WaitOne(30000);
                    // Same check as for the thumbnail: an empty value after the wait marks the
                    // message -1 and aborts the send.
                    if (string.IsNullOrEmpty(updatefile[msg.MID].ToString()))
                    {
                        msg.STAT = "-1";
                        //先保存数据
                        try
                        {
                            BizDb.BeginTransaction();
                            BizDb.DaoGmGid.updateForUUid(msg);
                            BizDb.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            BizDb.ReleaseTransaction();
                        }
                        throw new Exception("上送图片异常");
                    }
                    // suoliePic is overwritten again, so the "mb" value sent below is the name
                    // returned for the original image, not the thumbnail's.
                    this.suoliePic = updatefile[msg.MID].ToString();//webserver保持到服务器前的名字
                    if (updatefile.ContainsKey(msg.MID))
                    {
                        updatefile.Remove(msg.MID);
                    }

                    // A fresh placeholder for this MID is added here and stays in updatefile after
                    // the branch finishes.
                    updatefile.Add(msg.MID, "");

                    // "mt" tells the server the content kind: 2 for image here, 1 for text and 4
                    // for file in the other branches.
                    filects.Add("mt", 2);
                    JObject phtotObj = new JObject();

                    // "ab" carries the uploadurl field as it stands when this thread runs.
                    phtotObj.Add("ab", uploadurl);
                    phtotObj.Add("mb", suoliePic);

                    phtotObj.Add("ln", "hw");
                    filects.Add("ms", phtotObj);
                    filetojson.Add("ct", filects);
                    //把图片的地址给服务器数据库
                    msg.JSONCONTENT = phtotObj.ToString();

                }//判断文字
                else if (msg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)
                {
                    // Text needs no upload: the body goes into "mb" and the sender's LANGUAGE into
                    // "ln".
                    filects.Add("mt", 1);
                    JObject phtotObj = new JObject();
                    phtotObj.Add("mb", msg.CONTENT);
                    phtotObj.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    filects.Add("ms", phtotObj);
                    filetojson.Add("ct", filects);
                    msg.JSONCONTENT = phtotObj.ToString();
                }
                else if (msg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)
                {
                    //1。上送文件把文件传送给webserver
                    Hashtable fileopenintable = new Hashtable();
                    // File uploads report back through the fileurl and fileupevent fields, with
                    // fileupmid naming the message being waited for, rather than through
                    // updatefile.
                    fileopenintable.Add("filetype", "");
                    fileopenintable.Add("filepath", msg.CONTENT);
                    fileopenintable.Add("mid", msg.MID);
                    fileopenintable.Add("userid", IMSocketContext.GetCurrentUser.CurrentUser.UID);
                    fileupmid = msg.MID;
                    // fileurl is cleared before enqueuing so a URL left over from an earlier send
                    // cannot pass as this upload's result.
                    fileurl = "";
                    // The event is reset before the request is queued, so a completion signal that
                    // arrives right after enqueuing is not lost.
                    fileupevent.Reset();
                    DownFileTask.uploadfile.Enqueue(fileopenintable);
                    DownFileTask.uploadfileEvent.Set();
                    fileupevent.WaitOne(30000);

                    // An empty fileurl after the wait means a failure or no answer within 30
                    // seconds; the message is then stored as -1 and the send is aborted.
                    if (string.IsNullOrEmpty(fileurl))
                    {
                        msg.STAT = "-1";
                        //先保存数据
                        try
                        {
                            BizDb.BeginTransaction();
                            BizDb.DaoGmGid.updateForUUid(msg);
                            BizDb.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            BizDb.RollbackTransaction();
                        }
                        finally
                        {
                            BizDb.ReleaseTransaction();
                        }
                        throw new Exception("发送文件异常!");
                    }
                    ((fileSendChatPanel)sendmsg[msg.MID.ToString()]).setsendpic(false);
                    //2.取webserver返回的url发送服务器
                    FileInfo info = new FileInfo(msg.CONTENT);
                    // "ms" for files carries the URL ("mb"), the last URL segment ("ab"), the
                    // local file name ("fn") and the size in bytes ("fs").
                    filects.Add("mt", 4);
                    JObject fileObj = new JObject();

                    fileObj.Add("mb", fileurl);
                    fileObj.Add("ab", fileurl.Substring(fileurl.LastIndexOf('/') + 1));
                    fileObj.Add("ln", "hw");
                    // A failing file name lookup is ignored and "fn" is simply left out of the
                    // object.
                    try
                    {
                        fileObj.Add("fn", Path.GetFileName(msg.CONTENT));
                    }
                    catch (Exception)
                    {
                    }
                    // info.Length throws if the file no longer exists, which sends control to the
                    // outer catch.
                    fileObj.Add("fs", info.Length);

                    filects.Add("ms", fileObj);
                    filetojson.Add("ct", filects);
                    //把文件的地址给服务器数据库
                    msg.JSONCONTENT = fileObj.ToString();

                }
                // A PUBLISH packet is built around the JSON and encoded with the session's AES key
                // and IV before it is sent.
                DataPacketEncoder data = new DataPacketEncoder(MessageType.PUBLISH, false, filetojson, null);
                data.encode(MessageDispatcher.imSession.getAesKey(),
                    MessageDispatcher.imSession.getAesIV(), IMComm.client.MessageDispatcher.imSession.getAesIV());
                // The packet's message id matches the "oi" value in the JSON body.
                data.setMessageID(FILEUPID);
                // transMessage returns the server's reply. Anything other than a PUBACK, including
                // null, is treated as a failed send.
                DataPacketDecoder packetDecoder = MessageDispatcher.transMessage(data);
                if (packetDecoder == null || packetDecoder.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                // A reply that is not encrypted is rejected as well, even if it is a PUBACK.
                if (!packetDecoder.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject reqDatajObject = packetDecoder.getJObject();
                // Only a reply containing "ak" marks the message "1" and stores it along with
                // JSONCONTENT. Without "ak", the row keeps STAT "2" and no error picture is set.
                if (reqDatajObject["ak"] != null)
                {
                    msg.STAT = "1";

                    //先保存数据
                    try
                    {
                        BizDb.BeginTransaction();
                        BizDb.DaoGmGid.updateForUUid(msg);
                        BizDb.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        BizDb.RollbackTransaction();
                    }
                    finally
                    {
                        BizDb.ReleaseTransaction();
                    }
                }
                Console.WriteLine(reqDatajObject);
            }
            catch (Exception)
            {
                // Failures are only logged at debug level. The panel registered in sendmsg under
                // the MID is then switched to its error picture, whether it is a text panel or a
                // file panel.
                IMLog.Log.Debug("数据发送失败");
                //没有发出消息的设置错误的gif
                if (sendmsg[((GmGid)obj).MID.ToString()] is SendChatPanel)
                {
                    ((SendChatPanel)sendmsg[((GmGid)obj).MID.ToString()]).setsendpic(true);
                }
                else if (sendmsg[((GmGid)obj).MID.ToString()] is fileSendChatPanel)
                {
                    ((fileSendChatPanel)sendmsg[((GmGid)obj).MID.ToString()]).setsendpic(true);
                }
            }
        }


        //发送朋友文件
        private void friendsSendFile(String filepath)
        {

            // Friend file sending follows the same steps as groupSendFile, using FriendMsg, the
            // friend session id, TRADECODE 2 and STYPE 1. A save failure here is rolled back
            // without being logged.
            FriendMsg friendsMsg = new FriendMsg();
            friendsMsg.CONTENT = filepath;///目标地址文件
            friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;//发送时从当前的对象发
            friendsMsg.MID = IMSys.LYUUID.randomUUID();
            friendsMsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.file;
            friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            friendsMsg.CRTTIME = friendsMsg.OCCTIME;
            friendsMsg.SESSIONID = currentfrineds.SESSIONID;
            friendsMsg.STAT = "2";
            friendsMsg.TRADECODE = 2;
            // The next id comes from the friend message table's maximum plus one, read outside the
            // transaction.
            friendsMsg.OBJID = BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
            //编辑好友同聊表
            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(currentfrineds.SESSIONID);
            if (sessionStat == null)
            {
                sessionStat = new SessionStat();
            }
            sessionStat.CONTENT = friendsMsg.CONTENT;
            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionStat.FROMID = friendsMsg.FROMID;
            sessionStat.MID = friendsMsg.MID;
            sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
            sessionStat.SESSIONID = friendsMsg.SESSIONID;
            sessionStat.STAT = friendsMsg.STAT;
            sessionStat.STYPE = 1;
            sessionStat.TRADECODE = friendsMsg.TRADECODE;
            sessionStat.UNREADCN = 0;
            //先保存数据
            try
            {
                BizDb.BeginTransaction();
                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                BizDb.DaoSessionStat.Insert(sessionStat);
                BizDb.DaoFriendsMsg.Insert(friendsMsg);
                BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }

            fileTypeList.Clear();
            // The bubble is added for currentfrineds.FRIENDID at the current last row of
            // tableLayoutPanel1.
            AddFriendMsg(friendsMsg, tableLayoutPanel1.RowCount, currentfrineds.FRIENDID);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();

            //实现数据的分发
            this.isSend = true;
            new Thread(new ParameterizedThreadStart(friendsfilesend)).Start(friendsMsg);
        }


        #region 发送消息
        /// <summary>
        /// An empty send box does nothing. When both a friend and a group are set, the friend chat
        /// wins.
        /// </summary>
        private void gbtnSend_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(chatBoxSend.Text))
            {
                return;
            }
            if (currentfrineds != null)
            {
                //如果是朋友聊天
                FriendsSendMsg();
            }
            else if (this.currentGroups != null)
            {
                savemsg();
            }

        }

        private void savemsg()
        {
            // The field is replaced before the empty-text check, so gmgidmsg is overwritten even
            // when the method returns early.
            gmgidmsg = new GmGid();
            gmgidmsg.CONTENT = chatBoxSend.Text;
            if (string.IsNullOrEmpty(gmgidmsg.CONTENT))
            {
                return;
            }
            gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            gmgidmsg.MID = IMSys.LYUUID.randomUUID();
            gmgidmsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.text;
            gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            gmgidmsg.CRTTIME = gmgidmsg.OCCTIME;
            gmgidmsg.SESSIONID = currentGroups.GID;
            gmgidmsg.STAT = "2";
            gmgidmsg.TRADECODE = 2;
            gmgidmsg.OBJID = BizDb.DaoGmGid.GetGmGidMax() + 1;
            // gmdMsgCount counts only the group text messages that got past the empty check.
            gmdMsgCount++;

            //保存退回来的值
            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(gmgidmsg.SESSIONID);
            if (sessionStat == null)
            {
                sessionStat = new SessionStat();
            }
            sessionStat.CONTENT = gmgidmsg.CONTENT;
            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionStat.FROMID = gmgidmsg.FROMID;
            sessionStat.MID = gmgidmsg.MID;
            sessionStat.MSGTYPE = gmgidmsg.MSGTYPE;
            sessionStat.SESSIONID = currentGroups.GID;
            sessionStat.STAT = gmgidmsg.STAT;
            sessionStat.STYPE = 2;
            sessionStat.TRADECODE = gmgidmsg.TRADECODE;
            sessionStat.UNREADCN = 0;
            //先保存数据
            try
            {
                BizDb.BeginTransaction();
                // Same replace-and-insert transaction as for group files; on failure the error is
                // logged and the message is still displayed and sent.
                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                BizDb.DaoSessionStat.Insert(sessionStat);
                BizDb.DaoGmGid.Insert(gmgidmsg);
                BizDb.CommitTransaction();
            }
            catch (Exception e)
            {
                IMLog.Log.Error("数据插入错误", e);
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }
            fileTypeList.Clear();
            groupupdateid(gmgidmsg, tableLayoutPanel1.RowCount, currentGroups);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            //数据的发送
            new Thread(new ParameterizedThreadStart(filesend)).Start(gmgidmsg);
        }

        //发送朋友消息
        private void FriendsSendMsg()
        {
            // When isDelFriend() returns false, a message box is shown and nothing is saved or
            // sent.
            if (!isDelFriend())
            {
                MessageBox.Show("好友已经被删除，不能再发送消息！");
                return;
            }
            FriendMsg friendsMsg = new FriendMsg();
            friendsMsg.CONTENT = chatBoxSend.Text;
            if (string.IsNullOrEmpty(friendsMsg.CONTENT))
            {
                return;
            }
            friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
            friendsMsg.MID = IMSys.LYUUID.randomUUID();
            friendsMsg.MSGTYPE = (int)IMTalk.Context.ChatContent.ChatType.text;
            friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            friendsMsg.CRTTIME = friendsMsg.OCCTIME;
            friendsMsg.SESSIONID = currentfrineds.SESSIONID;
            friendsMsg.STAT = "2";
            friendsMsg.TRADECODE = 2;
            // The friend text path builds the same kind of record as friendsSendFile, except for
            // the text type and the body, which is taken from the send box.
            friendsMsg.OBJID = BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;

            //同聊表
            SessionStat sessionStat = BizDb.DaoSessionStat.getSessionID(currentfrineds.SESSIONID);
            if (sessionStat == null)
            {
                sessionStat = new SessionStat();
            }
            sessionStat.CONTENT = friendsMsg.CONTENT;
            sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sessionStat.FROMID = friendsMsg.FROMID;
            sessionStat.MID = friendsMsg.MID;
            sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
            sessionStat.SESSIONID = friendsMsg.SESSIONID;
            sessionStat.STAT = friendsMsg.STAT;
            sessionStat.STYPE = 1;
            sessionStat.TRADECODE = friendsMsg.TRADECODE;
            sessionStat.UNREADCN = 0;

            //先保存数据
            try
            {
                // A failed save is rolled back silently, and the message is still displayed and
                // sent.
                BizDb.BeginTransaction();
                BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
                BizDb.DaoSessionStat.Insert(sessionStat);
                BizDb.DaoFriendsMsg.Insert(friendsMsg);
                BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                BizDb.RollbackTransaction();
            }
            finally
            {
                BizDb.ReleaseTransaction();
            }

            // Unlike the file paths, this path does not clear fileTypeList.
            AddFriendMsg(friendsMsg, tableLayoutPanel1.RowCount, currentfrineds.FRIENDID);
            chatBoxSend.Text = string.Empty;
            chatBoxSend.Focus();
            //实现数据的分发
            this.isSend = true;
            // isSend is set before friendssend is started on its own thread with this record.
            new Thread(new ParameterizedThreadStart(friendssend)).Start(friendsMsg);
        }


        #endregion
        #region 呼叫
        /// <summary>
        /// The call dialog is modal. The dlgCall field is reset to null only when it closes with
        /// Cancel; any other result leaves the closed dialog referenced.
        /// </summary>
        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            if (currentfrineds != null)
            {
                dlgCall = new DlgCall(currentfrineds);
                if (dlgCall.ShowDialog() == DialogResult.Cancel)
                {
                    dlgCall = null;
                }
            }
        }


        #region 语音识别


        //开始识别
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            beginspeak();
        }

        /// <summary>
        /// Set at the first start so the recorder handlers are attached only once. Attaching a
        /// handler again with += would make every callback run once per attachment.
        /// </summary>
        private bool hciEvents;

        //开始或停止语音识别
        private bool beginspeak()
        {
            // Toggles on the begin field. It returns true after a start or a stop, and false for a
            // deleted friend, a non-zero InitRecorder result or any exception.
            try
            {
                // The deleted-friend check applies to both starting and stopping in a friend
                // chat; a group chat has no friend to check.
                if (currentfrineds != null && !isDelFriend())
                {
                    MessageBox.Show("好友已经被删除，不能再发送消息！");
                    return false;
                }
                if (!begin)
                {
                    // The recorder handlers are attached at the first start only.
                    if (!hciEvents)
                    {
                        hciEvents = true;
                        hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError += new Callback_Fenvovio_RecorderEventError(FriendsChat_OnCallback_Fenvovio_RecorderEventError);
                        hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish += new Callback_Fenvovio_RecorderEventRecogFinish(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish);
                        hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess += new Callback_Fenvovio_RecorderEventRecogProcess(FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess);
                        hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange += new Callback_Fenvovio_RecorderEventStateChange(FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange);
                        hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording += new Callback_Fenvovio_RecorderRecording(FriendsChat_OnCallback_Fenvovio_RecorderRecording);
                    }
                    // A non-zero result from InitRecorder leaves begin and the buttons unchanged.
                    int re = hciOperation.getHciOperation().InitRecorder();
                    if (re != 0)
                    {
                        return false;
                    }

                    // The UI switches to the recording state once this call returns: the call
                    // button is disabled, and the speech button shows stop.
                    re = hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);

                    btnCall.Enabled = false;
                    btnCall.Image = global::IMTalk.Properties.Resources.挂断_16x16;
                    begin = true;
                    this.toolStripButton1.ToolTipText = "停止";
                    toolStripButton1.Image = global::IMTalk.Properties.Resources.停止_16x16;
                    this.toolStripButton1.Invalidate();
                    return true;
                }
                else
                {
                    // Stopping ends the recorder and restores the call button, the speech button
                    // image and its tooltip.
                    this.toolStripButton1.ToolTipText = "识别";
                    hciOperation.getHciOperation().endRecorder();
                    btnCall.Image = global::IMTalk.Properties.Resources.呼叫;
                    btnCall.Enabled = true;
                    begin = false;
                    toolStripButton1.Image = Properties.Resources.识别;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion
        #region 语音编辑聊天


        /// <summary>
        /// These three handlers are attached at the first start but have empty bodies, so recorder
        /// errors, partial results and volume updates are ignored.
        /// </summary>
        private void FriendsChat_OnCallback_Fenvovio_RecorderEventError(int eRecorderEvent, int eErrorCode, int pUsrParam)
        {
        }

        private void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess(int eRecorderEvent, string pszResult, int pUsrParam)
        {
        }

        private void FriendsChat_OnCallback_Fenvovio_RecorderRecording(int nVolume, int pUsrParam)
        {
        }

        /// <summary>
        /// State changes are only written to the console; none of them change begin or the buttons.
        /// </summary>
        private void FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange(int recorderEvent, int pUsrParam)
        {
            if ((int)hciHander.STATE_CHANGE.HCI_RECORDER_EVENT_RECOGNIZING == recorderEvent)
            {
                Console.WriteLine("开始识别");
            }
            else if ((int)hciHander.STATE_CHANGE.HCI_RECORDER_EVENT_RECORDER_BEGIN == recorderEvent)
            {
                Console.WriteLine("开始录音...");
            }

            else if ((int)hciHander.STATE_CHANGE.HCI_RECORDER_EVENT_RECOGNIZE_END == recorderEvent)
            {
                Console.WriteLine("识别完成...");
            }

            else if ((int)hciHander.STATE_CHANGE.HCI_RECORDER_ERROR_NO_VALID_SOUND == recorderEvent || (int)hciHander.STATE_CHANGE.HCI_RECORDER_EVENT_RECORDER_END == recorderEvent)
            {
                Console.WriteLine("录音错误，停止录音！<<<<<<<<<<<<<<<<<");
            }
        }

        /// <summary>
        /// This handler builds a delegate and queues it with BeginInvoke, so the recognition result
        /// is handled on the UI thread. mi is always null at the check, so the delegate is built on
        /// every call.
        /// </summary>
        private void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish(int eRecorderEvent, string pszResult, int pUsrParam)
        {
            SafeInvoke mi = null;
            try
            {
                if (mi == null)
                {
                    mi = new SafeInvoke(() =>
                    {
                        // The result string is converted to bytes by SysHelp._10StrToBytes,
                        // decoded as UTF-8 and parsed by GetJosn. Then the value of each item is
                        // concatenated in order.
                        byte[] data = SysHelp._10StrToBytes(pszResult);
                        string s = System.Text.UTF8Encoding.UTF8.GetString(data);
                        hciResult result = hciHander.GetJosn(s);
                        String str = "";
                        for (int i = 0; i < result.items.Count; i++)
                        {
                            str += result.items[i].value;
                        }
                        // An empty recognition restarts the recorder and sends nothing, so
                        // listening continues after silence.
                        if (string.IsNullOrEmpty(str))
                        {
                            hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
                            return;
                        }
                        // Non-empty text goes to the friend or group send overloads that take a
                        // string, with the friend chat checked first.
                        if (currentfrineds != null)
                        {
                            //朋友发送消息
                            FriendsSendMsg(str);
                        }
                        else if (currentGroups != null)
                        {
                            savemsg(str);
                        }
                        return;
                    });
                }
                SafeInvoke excuteDelegate = mi;
                // BeginInvoke returns without waiting, so exceptions thrown inside the delegate
                // happen later on the UI thread and are not caught by this try.
                BeginInvoke(excuteDelegate);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion


    }

}
