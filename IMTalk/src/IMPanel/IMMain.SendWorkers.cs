/*
 * Sends chat messages to a friend or a group and records each outcome on the stored message row.
 * Each sender builds a JSON envelope, uploads any picture or file first, then encrypts the packet
 * with the session's AES key and sends it as PUBLISH. The reply must be an encrypted PUBACK whose
 * "ak" is "0", and only then is STAT set to "1". Uploads go through DownFileTask's shared queue,
 * and the sender blocks up to 30 seconds on a reset event until a URL lands in updatefile or
 * fileurl. These slots, suoliePic and uploadurl are single form fields shared by every send.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Glass;
using IMComm.client;
using IMLog;
using IMSys;
using IMTalk.Handler;
using Newtonsoft.Json.Linq;
using WindowsApplication1.UCControl;
using BitmapData = System.Drawing.Imaging.BitmapData;
using Color = System.Drawing.Color;
using DownFileTask = IMComm.remotecall.DownFileTask;
using Graphics = System.Drawing.Graphics;
using Message = System.Windows.Forms.Message;
using Thread = System.Threading.Thread;
using MIVATIX.DBComm;

#endregion

namespace  IMTalk.IMPanel
{
    public partial class IMMain : Form, JustLib.IHeadImageGetter
    {
        /// <summary>
        /// Takes a GmGid row as a plain object. allcontent holds "oi" and "cd" and nests content
        /// ("si" session, "tu" target) under "ct". Each failure that throws, including the upload
        /// timeouts below, ends in the catch at the bottom, which flags the message's panel.
        /// </summary>
        private void groupSend(object obj)
        {
            try
            {
                IMTalkDB.DBObject.GmGid gmgid = (IMTalkDB.DBObject.GmGid)obj;
                // One id serves twice: as "oi" in the JSON and, through setMessageID, as the
                // packet's message id before sending.
                String msgid = IMSys.LYUUID.randomUUID();
                JObject allcontent = new JObject();
                allcontent.Add("oi", msgid);
                // The envelope code is 51 for group sends and 1 in both friend senders below.
                allcontent.Add("cd", 51);
                JObject content = new JObject();
                content.Add("si", gmgid.SESSIONID);
                // The target comes from currentGroups when this runs, not from the GmGid row, so
                // it is whichever group is current at that moment.
                content.Add("tu", currentGroups.GID);

                // Two uploads run in order through one updatefile slot keyed by the MID. For MID
                // "m1", the slot is set to "" and "suo_m1" is queued; after the wait the slot must
                // hold the thumbnail URL. The slot is then reset to "", "gao_m1" is queued, and
                // the slot must hold the original's URL.
                if (gmgid.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)//图片消息
                {
                    //先上送大图缩略图并获取url
                    if (updatefile.ContainsKey(gmgid.MID))
                    {
                        // The old entry is removed first so the Add below never meets a key left
                        // by an earlier send of the same MID.
                        updatefile.Remove(gmgid.MID);
                    }
                    // An empty string means "no URL yet". The check after the wait tests only for
                    // it.
                    updatefile.Add(gmgid.MID, "");
                    System.Collections.Hashtable sendfile = new System.Collections.Hashtable();
                    sendfile.Add("filetype", "");
                    // Before this line suoliePic must hold the thumbnail's file name under
                    // HeaderImagePath. It is overwritten with the thumbnail's URL further down.
                    sendfile.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, suoliePic));
                    sendfile.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    // The "suo_" prefix tells this queue item apart from the "gao_" item for the
                    // original, which has the same MID.
                    sendfile.Add("mid", "suo_" + gmgid.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile);
                    // Setting uploadfileEvent after the Enqueue signals that the queue now has an
                    // item.
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();

                    uploadresertevent.Reset();
                    // The return value of WaitOne is ignored. Success is judged only by whether
                    // the slot got a non-empty URL, so a timeout and a signal without a URL both
                    // count as failure.
                    uploadresertevent.WaitOne(30000);

                    if (String.IsNullOrEmpty(updatefile[gmgid.MID].ToString()))
                    {
                        // "-1" marks a failed send, and "1" below marks a delivered one.
                        gmgid.STAT = "-1";
                        try
                        {
                            try
                            {
                                // Begin, update by UUID, then commit. A database error rolls back
                                // and is swallowed, so the upload failure thrown below still
                                // reaches the outer catch. ReleaseTransaction runs in the finally
                                // either way.
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gmgid);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        // No packet is sent; the outer catch logs and flags the panel.
                        throw new Exception("上送图片异常");
                    }
                    // From here suoliePic holds the thumbnail URL instead of a file name.
                    suoliePic = updatefile[gmgid.MID].ToString();
                    // Clearing the slot lets the original picture's upload start from a fresh
                    // empty marker.
                    if (updatefile.ContainsKey(gmgid.MID))
                    {
                        updatefile.Remove(gmgid.MID);
                    }
                    //上送原始图片并获取url
                    updatefile.Add(gmgid.MID, "");

                    System.Collections.Hashtable sendfile1 = new System.Collections.Hashtable();
                    sendfile1.Add("filetype", "");
                    sendfile1.Add("pictype", "1");//代表原始文件
                    // For picture messages, CONTENT is the original picture's file name under
                    // HeaderImagePath.
                    sendfile1.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, gmgid.CONTENT));
                    sendfile1.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    sendfile1.Add("mid", "gao_" + gmgid.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile1);
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();

                    uploadabtevent.Reset();
                    // The original picture gets at most 30 seconds, as the thumbnail does.
                    // If no URL has arrived by then, the send is marked "-1" and fails.
                    uploadabtevent.WaitOne(30000);
                    if (String.IsNullOrEmpty(updatefile[gmgid.MID].ToString()))
                    {
                        gmgid.STAT = "-1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gmgid);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        throw new Exception("上送图片异常");
                    }
                    // uploadurl now holds the URL of the original picture.
                    uploadurl = updatefile[gmgid.MID].ToString();

                    // The slot is dropped so updatefile keeps no entry for a finished send.
                    if (updatefile.ContainsKey(gmgid.MID))
                    {
                        updatefile.Remove(gmgid.MID);
                    }


                    // "mt" 2 is a picture. "ab" carries the original's URL, "mb" the thumbnail's
                    // URL, and "ln" the fixed string "hw".
                    content.Add("mt", 2);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("ab", uploadurl);
                    jsoncontent.Add("mb", suoliePic);
                    jsoncontent.Add("ln", "hw");
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    // Only the inner "ms" object is kept on the row; it is saved with the STAT
                    // update after acknowledgement.
                    gmgid.JSONCONTENT = jsoncontent.ToString();
                }
                else if (gmgid.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)
                {
                    //文件
                    Dlg.DlgSendProessing slg=new IMTalk.Dlg.DlgSendProessing(gmgid.CONTENT);
                    // ShowDialog blocks until the progress dialog closes, and only then is
                    // slg.Fileurl read. If Fileurl is null, the Split below throws and the send
                    // ends in the catch.
                    slg.ShowDialog();
                    // FileInfo of the local path supplies the size. Length throws if the file no
                    // longer exists.
                    FileInfo sendinfo= new FileInfo(gmgid.CONTENT);
                    content.Add("mt", 4);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("mb",slg.Fileurl);
                    // "ab" is the text after the last '/': "a/b/report.doc" gives "report.doc". A
                    // URL without '/' is used whole.
                    String[] nn=slg.Fileurl.Split('/');
                    jsoncontent.Add("ab",nn[nn.Length-1]);
                    // The group file message carries the user's own language, while picture
                    // messages use "hw".
                    jsoncontent.Add("ln",IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    // The byte count is turned into display text by SysHelp.convertFileSize.
                    jsoncontent.Add("fs", SysHelp.convertFileSize(sendinfo.Length));
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    gmgid.JSONCONTENT = jsoncontent.ToString();
                    
                }
                else if (gmgid.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)
                {
                    // "mt" 1 is text. In a group text message "ms" has only "mb", the typed
                    // content.
                    content.Add("mt", 1);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("mb", gmgid.CONTENT);
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    gmgid.JSONCONTENT = jsoncontent.ToString();
                }
                //发送数据
                DataPacketEncoder aa = new DataPacketEncoder((MessageType.PUBLISH), false,
                       allcontent);
                // Encrypts with the session's AES key, passing the session IV as both the second
                // and third arguments. If MSGTYPE matches none of the three branches, allcontent
                // carries only "oi" and "cd" and is still sent.
                aa.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                aa.setMessageID(msgid);
                // transMessage gives the reply as a decoder. A null reply is treated the same as a
                // wrong message type.
                DataPacketDecoder bb = MessageDispatcher.transMessage(aa);
                if (bb == null || bb.getMessageType() != MessageType.PUBACK)
                {
                    // A missing reply or one that is not PUBACK becomes an IOException and goes to
                    // the catch.
                    throw new IOException("服务器连接哪去了！");
                }
                else if (!bb.isEncrypt())
                {
                    // An unencrypted PUBACK is rejected the same way.
                    throw new IOException("必须加密，不加密关闭！");
                }
                else
                {
                    JObject rtnobj2 = bb.getJObject();
                    // Delivery needs "ak" equal to "0", as for the friend sends below. Any other
                    // reply shows the server's "ad" text.
                    if (null != rtnobj2["ak"] && rtnobj2["ak"].ToString().Equals("0"))
                    {
                        // STAT becomes "1" only after "ak" is "0", and JSONCONTENT is saved along
                        // with it.
                        gmgid.STAT = "1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gmgid);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                    }
                    else
                    {
                        // On a refusal STAT is left as stored and the panel is not flagged; only
                        // the server's "ad" text is shown. If "ad" is missing, ToString on null
                        // throws and the catch runs.
                        MessageBox.Show(rtnobj2["ad"].ToString(), "提示");
                    }
                    // Writes the whole reply JSON to the console.
                    Console.WriteLine(rtnobj2);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("数据发送失败");
                // The panel is looked up in sendmsg by the MID as a string. Only a SendChatPanel
                // or fileSendChatPanel gets setsendpic(true); any other entry type or a missing
                // entry is left alone.
                if (sendmsg[((IMTalkDB.DBObject.GmGid)obj).MID.ToString()] is WindowsApplication1.UCControl.SendChatPanel)
                    ((WindowsApplication1.UCControl.SendChatPanel)sendmsg[((IMTalkDB.DBObject.GmGid)obj).MID.ToString()]).setsendpic(true);
                else if (sendmsg[((IMTalkDB.DBObject.GmGid)obj).MID.ToString()] is WindowsApplication1.UCControl.fileSendChatPanel)
                    ((WindowsApplication1.UCControl.fileSendChatPanel)sendmsg[((IMTalkDB.DBObject.GmGid)obj).MID.ToString()]).setsendpic(true);

            }
        }
        /// <summary>
        /// Friend sender for picture, text and file messages, with "cd" 1 and "tu" set to the
        /// current friend. A file is uploaded directly through the queue, and the send waits on
        /// fileupevent, which upLoadEvent signals for a matching MID.
        /// </summary>
        private void friendsfilesend(Object objfriendmsg)
        {
            try
            {
                IMTalkDB.DBObject.FriendMsg friendmsg = (IMTalkDB.DBObject.FriendMsg)objfriendmsg;
                String msgid = IMSys.LYUUID.randomUUID();
                JObject allcontent = new JObject();
                allcontent.Add("oi", msgid);
                allcontent.Add("cd", 1);
                JObject content = new JObject();
                content.Add("si", friendmsg.SESSIONID);
                // The target is read from currentfrineds when this runs, not from the FriendMsg
                // row.
                content.Add("tu", currentfrineds.FRIENDID);
                // The picture path follows groupSend's two-step upload through the MID-keyed
                // updatefile slot.
                if (friendmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)//图片消息
                {
                    //先上送大图缩略图并获取url
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    updatefile.Add(friendmsg.MID, "");
                    System.Collections.Hashtable sendfile = new System.Collections.Hashtable();
                    sendfile.Add("filetype", "");
                    // As in groupSend, suoliePic must hold the thumbnail's file name here and
                    // becomes its URL further down.
                    sendfile.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, suoliePic));
                    sendfile.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    sendfile.Add("mid", "suo_" + friendmsg.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile);
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();
                    uploadresertevent.Reset();
                    uploadresertevent.WaitOne(30000);
                    // Here no "-1" is stored before throwing, so the row keeps the STAT it already
                    // had.
                    if (String.IsNullOrEmpty(updatefile[friendmsg.MID].ToString()))
                    {
                        throw new Exception("上送图片异常");
                    }
                    suoliePic = updatefile[friendmsg.MID].ToString();
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    //上送原始图片并获取url
                    updatefile.Add(friendmsg.MID, "");

                    System.Collections.Hashtable sendfile1 = new System.Collections.Hashtable();
                    sendfile1.Add("filetype", "");
                    sendfile1.Add("pictype", "1");//代表原始文件
                    sendfile1.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, friendmsg.CONTENT));
                    sendfile1.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    sendfile1.Add("mid", "gao_" + friendmsg.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile1);
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();
                    uploadabtevent.Reset();
                    uploadabtevent.WaitOne(30000);
                    if (String.IsNullOrEmpty(updatefile[friendmsg.MID].ToString()))
                    {
                        throw new Exception("上送图片异常");
                    }
                    // uploadurl holds the original picture's URL for "ab" below.
                    uploadurl = updatefile[friendmsg.MID].ToString();
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    // The picture JSON has the same layout as in groupSend: "ab" original, "mb"
                    // thumbnail, "ln" "hw".
                    content.Add("mt", 2);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("ab", uploadurl);
                    jsoncontent.Add("mb", suoliePic);
                    jsoncontent.Add("ln", "hw");
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    friendmsg.JSONCONTENT = jsoncontent.ToString();
                }
                else if (friendmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)
                {
                    content.Add("mt", 1);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("mb", friendmsg.CONTENT);
                    // Friend text messages also carry the user's language in "ln".
                    jsoncontent.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    friendmsg.JSONCONTENT = jsoncontent.ToString();
                }
                else if (friendmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)
                {
                    //文件
                    System.Collections.Hashtable sendfile = new System.Collections.Hashtable();
                    sendfile.Add("filetype", "");
                    // A file upload takes CONTENT as the full local path, not combined with
                    // HeaderImagePath. The MID is queued without a prefix, which is what
                    // upLoadEvent compares with fileupmid.
                    sendfile.Add("filepath", friendmsg.CONTENT);
                    sendfile.Add("mid", friendmsg.MID);
                    // The user id comes from CurrentUser.UID, while picture uploads use
                    // GetCurrentUser.UserID.
                    sendfile.Add("userid", IMSocketContext.GetCurrentUser.CurrentUser.UID);
                    // fileupmid is set before the upload is queued so its completion can be
                    // matched. fileurl is cleared so an earlier send's URL is not taken as this
                    // one's.
                    fileupmid = friendmsg.MID;
                    fileurl = "";
                    // The event is reset before the Enqueue so a signal left by an earlier upload
                    // cannot end this wait early, and a completion that comes right after the
                    // Enqueue is not lost.
                    fileupevent.Reset();
                    DownFileTask.uploadfile.Enqueue(sendfile);
                    DownFileTask.uploadfileEvent.Set();
                    // upLoadEvent sets fileurl when this upload is done; no URL within 30
                    // seconds counts as failed.
                    fileupevent.WaitOne(30000);
                    // No URL within the wait marks the row "-1" in a transaction and throws into
                    // the catch.
                    if (String.IsNullOrEmpty(fileurl))
                    {
                        friendmsg.STAT = "-1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendmsg);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        throw new Exception("发送文件异常!");
                    }
                    ((fileSendChatPanel)sendmsg[friendmsg.MID.ToString()]).setsendpic(false);
                    FileInfo sendinfo= new FileInfo(friendmsg.CONTENT);
                    content.Add("mt", 4);
                    JObject jsoncontent = new JObject();
                    // The file's URL split on '/' gives its last segment for "ab", as in
                    // groupSend's file branch.
                    String[] nn=fileurl.Split('/');
                    jsoncontent.Add("mb", fileurl);
                    jsoncontent.Add("ab", nn[nn.Length-1]);
                    jsoncontent.Add("ln", "hw");
                    try
                    {
                        // Path.GetFileName can throw for paths with invalid characters. The empty
                        // catch only drops "fn" from the JSON and does not stop the send.
                        jsoncontent.Add("fn", System.IO.Path.GetFileName(friendmsg.CONTENT));
                    }
                    catch (Exception) {
                        
                    }
                    // "fs" is the local file's size as display text.
                    jsoncontent.Add("fs", SysHelp.convertFileSize(sendinfo.Length));
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);

                }
                //发送数据
                DataPacketEncoder aa = new DataPacketEncoder((MessageType.PUBLISH), false,
                                                      allcontent);
                // From here the send and acknowledgement match groupSend. The differences are that
                // friend rows are written through DaoFriendsMsg and that, in the file branch,
                // friendmsg.JSONCONTENT is not set before the row is updated.
                aa.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                aa.setMessageID(msgid);
                DataPacketDecoder bb = MessageDispatcher.transMessage(aa);
                if (bb == null || bb.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                else if (!bb.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                else
                {
                    JObject rtnobj2 = bb.getJObject();
                    // Only "ak" equal to "0" marks the row "1". Any other reply shows "ad" and
                    // leaves STAT unchanged.
                    if (null != rtnobj2["ak"] && rtnobj2["ak"].ToString().Equals("0"))
                    {
                        friendmsg.STAT = "1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendmsg);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                    }
                    else {
                        MessageBox.Show(rtnobj2["ad"].ToString(),"提示");
                    }
                    Console.WriteLine(rtnobj2);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("数据发送失败");
                // As in groupSend, the failed message's panel is found by its MID and flagged with
                // setsendpic(true).
                if (sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()] is WindowsApplication1.UCControl.SendChatPanel)
                    ((WindowsApplication1.UCControl.SendChatPanel)sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()]).setsendpic(true);
                else if (sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()] is WindowsApplication1.UCControl.fileSendChatPanel)
                    ((WindowsApplication1.UCControl.fileSendChatPanel)sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()]).setsendpic(true);

            }
        }
        /// <summary>
        /// 上传文件进度
        /// </summary>
        private void DownFileTask_OnUpLoadFilePro(string mid,int provalue) {
            // The delegate fetches the panel for mid; provalue is not used in it. The cast throws
            // on the UI thread if the entry is not a fileSendChatPanel.
            SafeInvoke si = delegate
            {
                fileSendChatPanel dmsg = (fileSendChatPanel)sendmsg[mid];
            };
            // BeginInvoke queues the delegate on the form's UI thread and returns at once, so the
            // thread reporting progress is not blocked.
            BeginInvoke(si);
        }
        /// <summary>
        /// MID of the one friend file upload being waited for. As a single field, a second file
        /// send started before the first ends replaces it.
        /// </summary>
        private string fileupmid = "";
        /// <summary>
        /// A manual-reset event stays signalled until Reset, which is why friendsfilesend resets it
        /// before each upload.
        /// </summary>
        private ManualResetEvent fileupevent = new ManualResetEvent(false);
        /// <summary>
        /// Receives an upload's id in obj and its URL in avurl. Any other id leaves fileurl and the
        /// event untouched.
        /// </summary>
        private void upLoadEvent(Object obj, string avurl)
        {
            try
            {
                // Only the upload of the file being sent (by its MID) ends the send's wait.
                if (obj.Equals(fileupmid))
                {
                    // fileurl is written before Set so the woken sender reads this URL and not an
                    // empty one.
                    fileurl = avurl;
                    fileupevent.Set();
                }
            }
            catch (Exception ex)
            {
                // Errors such as a null obj are logged and not rethrown, so the caller of this
                // callback goes on.
                Log.Debug("发送数据",ex);
            }
        }
        /// <summary>
        /// Friend sender for pictures and text only. Every MSGTYPE other than image goes to the
        /// text branch, and there CONTENT is sent as "mb". Unlike friendsfilesend, a failed picture
        /// upload stores "-1" before throwing.
        /// </summary>
        private void friendssend(Object objfriendmsg)
        {
            try
            {
                IMTalkDB.DBObject.FriendMsg friendmsg = (IMTalkDB.DBObject.FriendMsg)objfriendmsg;
                String msgid = IMSys.LYUUID.randomUUID();
                JObject allcontent = new JObject();
                allcontent.Add("oi", msgid);
                allcontent.Add("cd", 1);
                JObject content = new JObject();
                content.Add("si", friendmsg.SESSIONID);
                // As in friendsfilesend, the target is read from currentfrineds when this runs.
                content.Add("tu", currentfrineds.FRIENDID);
                if (friendmsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)//图片消息
                {
                    //先上送大图缩略图并获取url
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    // The empty marker is keyed by the plain MID, while the queue item carries
                    // "suo_" or "gao_" plus the MID.
                    updatefile.Add(friendmsg.MID, "");
                    System.Collections.Hashtable sendfile = new System.Collections.Hashtable();
                    sendfile.Add("filetype", "");
                    // suoliePic must hold the thumbnail's file name here and becomes its URL
                    // further down.
                    sendfile.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, suoliePic));
                    sendfile.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    sendfile.Add("mid", "suo_" + friendmsg.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile);
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();

                    uploadresertevent.Reset();
                    // Waits at most 30 seconds. The slot's content, not WaitOne's result, decides
                    // the outcome.
                    uploadresertevent.WaitOne(30000);
                    
                    if (String.IsNullOrEmpty(updatefile[friendmsg.MID].ToString()))
                    {
                        // A thumbnail that never got a URL is saved as "-1" before the throw sends
                        // control to the catch.
                        friendmsg.STAT = "-1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendmsg);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        throw new Exception("上送图片异常");
                    }
                    // suoliePic now holds the thumbnail's URL.
                    suoliePic = updatefile[friendmsg.MID].ToString();
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    //上送原始图片并获取url
                    updatefile.Add(friendmsg.MID, "");

                    System.Collections.Hashtable sendfile1 = new System.Collections.Hashtable();
                    sendfile1.Add("filetype", "");
                    sendfile1.Add("pictype", "1");//代表原始文件
                    // For picture messages, CONTENT is the original picture's file name under
                    // HeaderImagePath.
                    sendfile1.Add("filepath", System.IO.Path.Combine(IMSys.FileHandler.HeaderImagePath, friendmsg.CONTENT));
                    sendfile1.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    sendfile1.Add("mid", "gao_" + friendmsg.MID);
                    IMComm.remotecall.DownFileTask.uploadfile.Enqueue(sendfile1);
                    IMComm.remotecall.DownFileTask.uploadfileEvent.Set();

                    uploadabtevent.Reset();
                    uploadabtevent.WaitOne(30000);
                    // Same rule and wait as for the thumbnail, for the original picture.
                    if (String.IsNullOrEmpty(updatefile[friendmsg.MID].ToString()))
                    {
                        friendmsg.STAT = "-1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendmsg);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                        throw new Exception("上送图片异常");
                    }
                    // uploadurl is the original picture's URL.
                    uploadurl = updatefile[friendmsg.MID].ToString();
                    if (updatefile.ContainsKey(friendmsg.MID))
                    {
                        updatefile.Remove(friendmsg.MID);
                    }
                    // The picture JSON uses the same fields as the other senders: "ab" original,
                    // "mb" thumbnail, "ln" "hw".
                    content.Add("mt", 2);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("ab", uploadurl);
                    jsoncontent.Add("mb", suoliePic);
                    jsoncontent.Add("ln", "hw");
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    friendmsg.JSONCONTENT = jsoncontent.ToString();
                }
                else
                {
                    content.Add("mt", 1);
                    JObject jsoncontent = new JObject();
                    jsoncontent.Add("mb", friendmsg.CONTENT);
                    // Text messages carry the current user's language in "ln".
                    jsoncontent.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                    content.Add("ms", jsoncontent);
                    allcontent.Add("ct", content);
                    friendmsg.JSONCONTENT = jsoncontent.ToString();
                }
                //发送数据
                DataPacketEncoder aa = new DataPacketEncoder((MessageType.PUBLISH), false,
                                                      allcontent);
                // Encrypted with the session's AES key and IV, as in the other senders.
                aa.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                aa.setMessageID(msgid);
                DataPacketDecoder bb = MessageDispatcher.transMessage(aa);
                // A null reply or one that is not PUBACK throws into the catch.
                if (bb == null || bb.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                else if (!bb.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                else
                {
                    JObject rtnobj2 = bb.getJObject();
                    if (null != rtnobj2["ak"] && rtnobj2["ak"].ToString().Equals("0"))
                    {
                        // Only an "ak" of "0" marks the row delivered.
                        friendmsg.STAT = "1";
                        try
                        {
                            try
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendmsg);
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
                            }
                        }
                        finally
                        {
                            MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
                        }
                    }
                    else
                    {
                        // A refused send only shows the server's "ad" text and leaves STAT as
                        // stored.
                        MessageBox.Show(rtnobj2["ad"].ToString(), "提示");
                    }
                    Console.WriteLine(rtnobj2);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("数据发送失败");
                // Flags the failed message's panel, found by its MID, with setsendpic(true).
                if (sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()] is WindowsApplication1.UCControl.SendChatPanel)
                    ((WindowsApplication1.UCControl.SendChatPanel)sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()]).setsendpic(true);
                else if (sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()] is WindowsApplication1.UCControl.fileSendChatPanel)
                    ((WindowsApplication1.UCControl.fileSendChatPanel)sendmsg[((IMTalkDB.DBObject.FriendMsg)objfriendmsg).MID.ToString()]).setsendpic(true);

            }
        }
        /// <summary>
        /// A current friend takes precedence over a current group. With neither set, the click does
        /// nothing.
        /// </summary>
        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            if(currentfrineds!=null)
            {
                OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

                // With Multiselect on, FileName holds only the first selected file, so one file is
                // passed on per click.
                ofd.Multiselect = true;
                ofd.Title = "请选择文件";
                ofd.Filter = "所有文件(*.*)|*.*";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // The chosen path goes to friendsSendFile for the friend chat.
                    String aa = ofd.FileName;
                    //发送加载聊天界面
                    friendsSendFile(aa);
                }
            }
            else if (currentGroups != null)
            {
                OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

                ofd.Multiselect = true;
                ofd.Title = "请选择文件";
                ofd.Filter = "所有文件(*.*)|*.*";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // The chosen path goes to groupSendFile for the group chat.
                    String aa = ofd.FileName;
                    //发送加载聊天界面

                    groupSendFile(aa);
                }
            }
        }
    }
}
