/*
 * Downloads and uploads files over the session's encrypted file-operation channel, using two
 * static request queues of Hashtables. startdownfile and updateLoadFile each start a dispatcher
 * loop. The loop dequeues requests and runs each one on its own thread, with at most 10 workers of
 * each kind counted at a time. A download worker first looks in IMSys.FileHandler.HeaderImagePath,
 * then asks for file info (cd 1911) and pulls chunks (cd 1912). Downfiletask then stores the local
 * name in the database by "usertype" and raises an event. An upload worker announces the file (cd
 * 1901) to get its server URL, sends chunks (cd 1902), and reports progress and the result through
 * static events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using Newtonsoft.Json.Linq;
using IMSys;
using IMComm.client;
using IMTalkDB.DBObject;
using System.Xml.Linq;
using System.Drawing;
using IMLog;
using IMJson;
using MIVATIX.DBComm;
using User = MIVATIX.DBComm.DBObject.User;

namespace IMComm.remotecall
{
    /// <summary>
    /// All members are static, so the queues, counters, in-flight names and events are shared by
    /// every caller in the process.
    /// </summary>
    public class DownFileTask
    {

        /// <summary>
        /// Last URL segments of the downloads in progress. downrun adds a name, and Downfiletask
        /// or a failed request removes it, so a second request for the same file is dropped while
        /// the first is still running. Every access locks the list.
        /// </summary>
        public static List<string> filenameLst = new List<string>();

        /// <summary>
        /// Used only for the "ss" of the first download chunk request. A file with "fs" 50000 asks
        /// for 50000, and one of 300000 asks for 102400. Later chunk sizes come from
        /// FileHandler.filesize.
        /// </summary>
        private static int fileSize = 102400;
        /// <summary>
        /// Download requests. Each Hashtable needs "fu" (file URL) and "usertype". Some usertypes
        /// also read "acc", "msgid" or "filetype". A request the server refuses in its info step is
        /// put back here.
        /// </summary>
        public static Queue downfileQueue = Queue.Synchronized(new Queue());
        /// <summary>
        /// Both loops call Reset and then WaitOne with a timeout on this event. Setting it wakes
        /// the download loop early; otherwise the loop checks again after 15 or 30 seconds.
        /// </summary>
        public static ManualResetEvent downfileEvent = new ManualResetEvent(false);
        public static List<Thread> downThread = new List<Thread>();
        /// <summary>
        /// Number of running download workers. run increments it after starting a thread, and
        /// downrun's finally decrements it. Both changes happen under downObj.
        /// </summary>
        public static int downcount = 0;
        public static object downObj = new object();
        /// <summary>
        /// Upload requests. Each Hashtable needs "filetype", "filepath" and "userid", and may carry
        /// "mid" and "pictype".
        /// </summary>
        public static Queue uploadfile = Queue.Synchronized(new Queue());
        public static ManualResetEvent uploadfileEvent = new ManualResetEvent(false);
        /// <summary>
        /// Guards uploadfilecount, the number of running upload workers, which is capped at 10 the
        /// same way as downcount.
        /// </summary>
        private static object uploadLock = new object();
        private static int uploadfilecount = 0;
        
        /// <summary>
        /// Upload progress as a percentage, keyed by the request's "mid" (empty when there is
        /// none).
        /// </summary>
        public static event UpLoadFilePro OnUpLoadFilePro;
        /// <summary>
        /// An exception thrown by a handler is not caught here. It reaches uploadrun's catch, and
        /// the upload is then reported as failed.
        /// </summary>
        private static void onUpLoadFilePro(string mid, int provalue)
        {
            if (OnUpLoadFilePro != null)
            {
                OnUpLoadFilePro(mid, provalue);
            }
        }
        /// <summary>
        /// Raised once per upload, only when the request has "pictype". It fires after the server
        /// has given the URL and before any chunk is sent, with the local path and that URL.
        /// </summary>
        public static event UpLoadAbEvent OnUpLoadAbEvent;
        private static void onUpLoadAbEvent(string msg, string url)
        {
            if (OnUpLoadAbEvent != null)
            {
                OnUpLoadAbEvent(msg, url);
            }
        }
        public static event DownEvent OnDownEvent;
        /// <summary>
        /// Each handler is called on its own, so one that throws is logged and the rest still run.
        /// With no subscriber, GetInvocationList throws a NullReferenceException, which the outer
        /// catch swallows.
        /// </summary>
        public static void onDownEvent(int filetype, Hashtable hashtable)
        {
            try
            {
                Delegate[] handlers = OnDownEvent.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    try
                    {
                        ((DownEvent)handlers[i])(filetype, hashtable);
                    }
                    catch (Exception e)
                    {
                        Log.Debug("", e);
                    }
                }
                
            }
            catch (Exception)
            {
              
            }
        }

        public static event QueryFriendsPic OnQueryFriendsPic;
        /// <summary>
        /// Raised for usertype 11. Handler exceptions are swallowed.
        /// </summary>
        private static void onQueryFriendsPic(int filetype, Hashtable hashtable)
        {
            try
            {
                if (OnQueryFriendsPic != null)
                {
                    OnQueryFriendsPic(filetype, hashtable);
                }
            }
            catch (Exception)
            {
            }
        }
        public static event GroupChatPic OnGroupChatPic;
        /// <summary>
        /// Nothing is caught here. A handler's exception goes back to the caller; in Downfiletask,
        /// the outer catch logs it.
        /// </summary>
        public static void onGroupChatPic(int filetype, Hashtable hashtable)
        {
            if (OnGroupChatPic != null)
            {
                OnGroupChatPic(filetype, hashtable);
            }
        }
        public static event UpLoadEvent OnUpLoadEvent;
        /// <summary>
        /// Handlers run in one loop, so an exception from one skips those after it and is
        /// swallowed. An empty event also ends in the swallowed NullReferenceException.
        /// </summary>
        private static void onuploadevent(string msg, string url)
        {
            try
            {
                Delegate[] handlers = OnUpLoadEvent.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    ((UpLoadEvent)handlers[i])(msg, url);
                }
            }
            catch (Exception)
            {
              
            }
        }
        
        /// <summary>
        /// Each call starts one more dispatcher loop over the same shared queue.
        /// </summary>
        public static void startdownfile()
        {
            Thread runThread = new Thread(new ThreadStart(run));
            runThread.Start();
        }
        /// <summary>
        /// Dispatcher loop that does not end. It starts at most one worker per pass and swallows
        /// any exception, then goes on to the next pass.
        /// </summary>
        private static void run()
        {
            while (true)
            {
                try
                {
                    if (downfileQueue.Count > 0)
                    {
                        // Below the cap of 10 workers, the next request gets its own thread.
                        if (downcount < 10)
                        {
                            Thread thread = new Thread(new ParameterizedThreadStart(downrun));
                            Hashtable hashtable = (Hashtable)downfileQueue.Dequeue();
                            thread.Start(hashtable);
                            lock (downObj)
                            {
                                downcount++;
                            }
                        }
                        else
                        {
                            // At the cap, the loop waits up to 15 seconds before checking again,
                            // unless the event is set earlier.
                            downfileEvent.Reset();
                            downfileEvent.WaitOne(15000, true);
                        }
                    }
                    else
                    {
                        // With an empty queue, the loop waits up to 30 seconds.
                        downfileEvent.Reset();
                        downfileEvent.WaitOne(30000, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Worker for one download request. It first tries the local cache, then asks the server
        /// for file info (cd 1911), then pulls the bytes in chunks (cd 1912). A finished download
        /// goes through Downfiletask, which records the file name and fires the events. Every
        /// way out frees the worker's slot once, in the finally below.
        /// </summary>
        private static void downrun(object hashtable)
        {

            try
            {
                Hashtable ht = (Hashtable)hashtable;
                // The last URL segment becomes the local name and the in-flight key; for example,
                // "a/b/c1" gives "c1".
                string fileurl = ht["fu"].ToString();
                string[] filenameArr = fileurl.Split('/');
                string filename = filenameArr[filenameArr.Length - 1];

                // Duplicate guard keyed on the last URL segment. A second request for a name
                // already in flight returns here without any events. The check and the add run
                // under one lock, so two workers cannot both pass it.
                lock (filenameLst)
                {
                    // Array.Find searches a copy of the list and returns null when no entry
                    // matches.
                    string name = Array.Find(filenameLst.ToArray(), delegate(string tmpfilename)
                    {
                        return tmpfilename.Equals(filename);
                    });
                    if (string.IsNullOrEmpty(name))
                    {
                        filenameLst.Add(filename);
                    }
                    else
                    {
                        return;

                    }
                }

                // A name without an extension is looked up by prefix with the pattern name +
                // "*.*". So "c1" matches "c1.png", but also any other file whose name starts with
                // "c1".
                if (string.IsNullOrEmpty(Path.GetExtension(filename)))
                {


                    string[] imageArr = Directory.GetFiles(IMSys.FileHandler.HeaderImagePath, filename + "*.*");



                    if (imageArr != null && imageArr.Length > 0)
                    {
                        try
                        {
                            // The cached file is opened and closed, and Image.FromFile must then
                            // decode it. If it cannot be loaded as an image, an exception is
                            // thrown, the file is deleted, and the download falls through to the
                            // server.
                            IntPtr handle = CommFileHelper._lopen(imageArr[0], CommFileHelper.OF_READWRITE | CommFileHelper.OF_SHARE_DENY_NONE);
                            CommFileHelper.CloseHandle(handle);

                            Image.FromFile(imageArr[0]).Dispose();
                            // A cache hit completes with the bare file name, not the full path.
                            Downfiletask(Path.GetFileName(imageArr[0]), ht);
                            return;
                        }
                        catch (Exception)
                        {
                            File.Delete(imageArr[0]);
                        }
                    }
                }
                else
                {
                    // A name that has an extension must match a file exactly.
                    string[] imageArr = Directory.GetFiles(IMSys.FileHandler.HeaderImagePath, filename);



                    if (imageArr != null && imageArr.Length > 0)
                    {
                        try
                        {
                            // Decode errors are swallowed here, so a matching file that is not an
                            // image still counts as a cache hit.
                            try
                            {
                                if (File.Exists(imageArr[0]))
                                {
                                    Image.FromFile(imageArr[0]).Dispose();
                                }
                            }
                            catch (Exception)
                            {
                            }


                            Downfiletask(Path.GetFileName(imageArr[0]), ht);
                            return;
                        }
                        catch (Exception e)
                        {
                            File.Delete(imageArr[0]);
                            IMLog.Log.Error("文件异常", e);
                        }
                    }
                }
                // Info request (cd 1911): "oi" is a fresh id that also serves as the packet's
                // message ID, and "ct" carries the URL.
                string messid = LYUUID.randomUUID();
                JObject json = new JObject();
                json.Add("oi", messid);
                json.Add("cd", 1911);
                JObject xml = new JObject();
                xml.Add("fu", fileurl);
                json.Add("ct", xml);
                DataPacketEncoder dataPacket = new DataPacketEncoder(MessageType.FILEOPERREQ, false, json, null);
                // The packet is encrypted with the session's AES key, and the session IV is passed
                // for both IV arguments.
                dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                dataPacket.setMessageID(messid);
                DataPacketDecoder outDataPacket = MessageDispatcher.transMessage(dataPacket);
                // A missing response or one of the wrong type throws an IOException. The catch
                // below then frees the name, and nothing is requeued.
                if (outDataPacket == null || outDataPacket.getMessageType() != MessageType.FILEOPERRESP)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                // A response that is not encrypted is rejected the same way.
                if (!outDataPacket.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject responseObj = outDataPacket.getJObject();
                int ack = Convert.ToInt32(responseObj["ak"].ToString());
                // Ack 0 and 6100 go ahead. Any other ack logs, notifies listeners with type -1,
                // frees the name so that the requeued copy is not dropped as a duplicate, requeues
                // the request and stops. The dispatcher picks the copy up at its next wake-up.
                switch (ack)
                {
                    case 0:
                    case 6100: //可是忽略的错误码
                        break;
                    default:
                       
                        IMLog.Log.Debug("数据下载失败"+responseObj.ToString());
                        onDownEvent(-1, ht);
                        lock (filenameLst)
                        {
                            filenameLst.Remove(filename);
                        }
                        downfileQueue.Enqueue(hashtable);
                        return;
                }
                // With ack 6100 the request is completed at once with an empty file name, and
                // nothing is downloaded.
                if (ack == 6100)
                {
                    Downfiletask("", ht);
                    return;
                }
                // A response without "ct" is only logged, and the file is not downloaded.
                if (responseObj["ct"] != null)
                {
                    JObject contentObj = JObject.Parse(responseObj["ct"].ToString());
                    // "ft" is the server's file type and "fn" its file name.
                    string fileType = contentObj["ft"].ToString();
                    string serverFilename = contentObj["fn"].ToString();
                    // Usertypes 7, 8, 9 and 10 keep the name taken from the URL; every other type
                    // uses the server name. For usertype 12 with "fn" "photo", filename becomes
                    // "photo".
                    if (Convert.ToInt32(ht["usertype"].ToString()) != 10 && 7 != Convert.ToInt32(ht["usertype"].ToString()) && Convert.ToInt32(ht["usertype"].ToString()) != 9 && Convert.ToInt32(ht["usertype"].ToString()) != 8)
                    {
                        filename = serverFilename;
                    }

                    // "fs" is the total byte count. The chunk loop compares the bytes it has
                    // received against this number.
                    int fileCount = Convert.ToInt32(contentObj["fs"].ToString());
                    long fileDate = 0;
                    if (contentObj["fd"] != null)
                    {
                        fileDate = long.Parse(contentObj["fd"].ToString());
                    }

                    String md5 = contentObj["m5"].ToString();
                    // Offset of the first chunk request.
                    long exist = 0;



                    // When the server name has no extension, "." plus "ft" is appended. "photo"
                    // with ft "png" gives "photo.png". If "photo.png" already exists, the file is
                    // saved as "photo(2).png" instead.
                    if (string.IsNullOrEmpty(Path.GetExtension(serverFilename)))
                    {
                        filename += "." + fileType;


                        string[] imageArr = Directory.GetFiles(IMSys.FileHandler.HeaderImagePath, serverFilename + "." + fileType);

                        if (imageArr != null && imageArr.Length > 0)
                        {
                            filename = serverFilename + "(" + (imageArr.Length + 1) + ")." + fileType;
                        }
                    }

                    // The final name must resolve inside the header image folder. A name such as
                    // "..\x.png" throws, and the catch logs it and frees the name.
                    if (!IsInsideFolder(IMSys.FileHandler.HeaderImagePath, filename))
                    {
                        throw new IOException("文件名无效：" + filename);
                    }

                    // A file already on disk under the final name completes the request without a
                    // download.
                    if (File.Exists(Path.Combine(IMSys.FileHandler.HeaderImagePath, filename)))
                    {
                        Downfiletask(filename, ht);
                        return;
                    }
                    else
                    {
                        try
                        {
                            File.Delete(Path.Combine(IMSys.FileHandler.HeaderImagePath, filename));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // FileMode.CreateNew throws an IOException if the file exists by the time it
                    // is created.
                    FileStream fis = new FileStream(Path.Combine(IMSys.FileHandler.HeaderImagePath, filename), FileMode.CreateNew);
                    // downCount totals the bytes received, and downindex counts the chunks
                    // received.
                    int downCount = 0;
                    int downindex = 0;
                    JObject newjson = new JObject();
                    // Chunk request (cd 1912) with the URL, offset "fo" and size "ss". The same
                    // newxml object is changed in place before each later request.
                    newjson.Add("cd", 1912);
                    string uuid = LYUUID.randomUUID();
                    newjson.Add("oi", uuid);
                    JObject newxml = new JObject();
                    newxml.Add("fu", fileurl);
                    newxml.Add("fo", exist);
                    if (fileSize > fileCount)
                    {
                        newxml.Add("ss", fileCount);
                    }
                    else
                    {
                        newxml.Add("ss", fileSize);
                    }
                    newjson.Add("ct", newxml);
                    // Loops until the byte total reaches "fs". A non-zero chunk ack ends the
                    // download, and the partial file is removed.
                    while (true)
                    {
                        // Every chunk request reuses uuid as its top-level "oi" and message ID.
                        dataPacket = new DataPacketEncoder(MessageType.FILEOPERREQ, false, newjson, null);
                        dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                        dataPacket.setMessageID(uuid);
                        outDataPacket = MessageDispatcher.transMessage(dataPacket);
                        if (outDataPacket == null || outDataPacket.getMessageType() != MessageType.FILEOPERRESP)
                        {
                            throw new IOException("服务器连接哪去了！");
                        }
                        if (!outDataPacket.isEncrypt())
                        {
                            throw new IOException("必须加密，不加密关闭！");
                        }
                        JObject resO = outDataPacket.getJObject();
                        // A fresh "oi" goes into the ct object after each response.
                        newxml.Remove("oi");
                        newxml.Add("oi", LYUUID.randomUUID());

                        IMLog.Log.Debug("文件下载" + newxml.ToString());
                        int asc = Convert.ToInt32(resO["ak"].ToString());
                        JObject ctxml = JObject.Parse(resO["ct"].ToString());

                        if (asc == 0)
                        {
                            // Each chunk's attachment is appended in the order it arrives.
                            fis.Write(outDataPacket.getAttachment(), 0, outDataPacket.getAttachment().Length);

                            // The next offset is the last chunk's "ss" times the number of chunks
                            // received. After two chunks of 102400 bytes, "fo" becomes 204800.
                            exist = Convert.ToInt32(ctxml["ss"].ToString());
                            newxml.Remove("fo");
                            downindex++;
                            newxml.Add("fo", exist * downindex);
                            downCount += Convert.ToInt32(ctxml["ss"].ToString());
                            // With "fs" 250000 and chunks of 102400, 102400 and 45200, downCount
                            // reaches 250000 and the loop stops.
                            if (fileCount <= downCount)
                            {
                                break;
                            }
                            // Size of the next request: a full chunk, or only the bytes still
                            // missing when fewer are left.
                            newxml.Remove("ss");
                            newxml.Add("ss", Math.Min(FileHandler.filesize, fileCount - downCount));
                        }
                        else
                        {
                            fis.Close();
                            File.Delete(Path.Combine(IMSys.FileHandler.HeaderImagePath, filename));
                            throw new IOException("数据下载失败" + resO.ToString());
                        }
                    }
                    // The finished file is handed on by its name relative to the header image
                    // folder.
                    fis.Flush();
                    fis.Close();

                    Downfiletask(filename, ht);
                }
                else
                {
                    IMLog.Log.Debug("jobject :" + responseObj.ToString() + " 下载文件地址" + fileurl);
                }

            }
            catch (Exception e)
            {

                IMLog.Log.Error("下载头像失败", e);
                // The name is freed, so a later request for the same file is not dropped.
                string[] urlArr = Convert.ToString(((Hashtable)hashtable)["fu"]).Split('/');
                lock (filenameLst)
                {
                    filenameLst.Remove(urlArr[urlArr.Length - 1]);
                }
            }
            finally
            {
                lock (downObj)
                {
                    downcount--;
                }
            }

        }
        /// <summary>
        /// Checks whether a file name, joined to a base folder, stays inside that folder.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fileName)
        {
            // An empty base means the current directory. Both paths are made absolute, so ".."
            // segments are resolved.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string fullPath = Path.GetFullPath(Path.Combine(baseFolder ?? "", fileName));
            // The trailing separator stops a sibling folder from passing. With base "C:\img",
            // "C:\img2\x" fails the check, and "..\a.png" resolves to "C:\a.png" and fails too.
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            // The comparison ignores case. A rooted fileName replaces the base in Path.Combine and
            // is judged by its own full path.
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Completion step for a download. It removes the name from the in-flight list, and by
        /// "usertype" stores uidfilename in the local database and raises the matching event.
        /// </summary>
        private static void Downfiletask(string uidfilename, Hashtable ht)
        {
            try
            {
                // The name is removed in its own try, so a bad "fu" does not stop the database
                // update or the event.
                try
                {
                    string fileurl = ht["fu"].ToString();
                    string[] filenameArr = fileurl.Split('/');
                    string filename = filenameArr[filenameArr.Length - 1];
                    lock (filenameLst)
                    {
                        filenameLst.Remove(filename);
                    }
                }
                catch (Exception)
                {
                }

                // Any usertype without a case below only has its name freed.
                int usertype = Convert.ToInt32(ht["usertype"].ToString());
                switch (usertype)
                {
                    // Avatar by account: the User found by "acc" gets AVATARD set to the file
                    // name, and the change is saved in a transaction. The event fires whenever the
                    // user was found, even if the save was rolled back. It carries a new Hashtable
                    // with the key "user".
                    case 7:
                        {

                            string acc = ht["acc"].ToString();
                            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforAccAndPhone(acc);
                            if (user != null)
                            {
                                user.AVATARD = uidfilename;
                                try
                                {

                                    IMTalkDBDAO.BizDb.BeginTransaction();
                                    IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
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

                                Hashtable htchat = new Hashtable();
                                htchat.Add("user", user);
                                onDownEvent(7, htchat);
                            }

                        }
                        break;
                    // Like case 7, but "acc" is read as a numeric uid. A value that is not numeric
                    // throws, and the outer catch logs it with no event.
                    case 9:
                        {

                            string acc = ht["acc"].ToString();
                            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(acc));
                            if (user != null)
                            {
                                user.AVATARD = uidfilename;
                                try
                                {

                                    IMTalkDBDAO.BizDb.BeginTransaction();
                                    IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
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

                                Hashtable htchat = new Hashtable();
                                htchat.Add("user", user);
                                onDownEvent(9, htchat);

                            }

                        }
                        break;
                    // Group avatar: the Groups row with id "acc" is updated the same way. The
                    // event table still uses the key "user", which holds the Groups object.
                    case 8:
                        {

                            string acc = ht["acc"].ToString();
                            Groups user = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(acc));
                            if (user != null)
                            {
                                user.AVATARD = uidfilename;
                                try
                                {
                                    IMTalkDBDAO.BizDb.BeginTransaction();
                                    IMTalkDBDAO.BizDb.DaoGroups.updateForUUid(user);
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
                                Hashtable htchat = new Hashtable();
                                htchat.Add("user", user);
                                onDownEvent(8, htchat);
                            }

                        }
                        break;
                    // Same steps as case 9, but the event is raised with type 10.
                    case 10:
                        {

                            string acc = ht["acc"].ToString();
                            User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(acc));
                            if (user != null)
                            {
                                user.AVATARD = uidfilename;
                                try
                                {

                                    IMTalkDBDAO.BizDb.BeginTransaction();
                                    IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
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
                                Hashtable htchat = new Hashtable();
                                htchat.Add("user", user);
                                onDownEvent(10, htchat);
                            }

                        }
                        break;
                    case 11:
                        //查询附近的人列表
                        ht.Add("varpath", uidfilename);
                        onQueryFriendsPic(11, ht);
                        break;
                    // Private chat file: when "filetype" equals DownFRIFile, only "filepath" is
                    // added to the request table. Otherwise the FriendMsg for "msgid" gets the
                    // file name as CONTENT, with MSGTYPE 2 and ISDOWN 1. Either way, the request
                    // table itself goes to the listeners.
                    case 12://单聊图片下载
                        string msgid = ht["msgid"].ToString();
                        if (ht["filetype"] != null && ht["filetype"].ToString() == ((int)CONST.emun_filedir.DownFRIFile).ToString())
                        {
                            ht.Add("filepath", uidfilename);
                        }
                        else
                        {


                            try
                            {


                                FriendMsg msg = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(msgid);
                                if (msg != null)
                                {
                                    msg.CONTENT = uidfilename;
                                    msg.MSGTYPE = 2;
                                    msg.ISDOWN = 1;
                                }
                                IMTalkDBDAO.BizDb.BeginTransaction();
                                IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(msg);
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

                        }
                        onDownEvent(12, ht);

                        break;
                    // Group chat file: the same steps as case 12, but for GmGid rows found by
                    // "msgid", and announced through OnGroupChatPic.
                    case 13://群聊图片下载
                        string gmgid = ht["msgid"].ToString();
                        if (ht["filetype"] != null && ht["filetype"].ToString() == ((int)CONST.emun_filedir.DownFRIFile).ToString())
                        {
                            ht.Add("filepath", uidfilename);
                        }
                        else
                        {
                            try
                            {


                                GmGid msg = IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(gmgid);
                                if (msg != null)
                                {
                                    msg.CONTENT = uidfilename;
                                    msg.MSGTYPE = 2;
                                    msg.ISDOWN = 1;
                                }
                                IMTalkDBDAO.BizDb.BeginTransaction();
                                IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(msg);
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
                        }
                        onGroupChatPic(13, ht);

                        break;
                    case 2://群头像下载
                        // Unlike the other cases, "varpath" here is the full path inside the
                        // header image folder.
                        ht.Add("varpath", Path.Combine(IMSys.FileHandler.HeaderImagePath, uidfilename));
                        onDownEvent(2, ht);
                        break;
                }
            }
            catch (Exception e)
            {
                IMLog.Log.Debug("downfile", e);
            }

        }



        /// <summary>
        /// Starts one more upload dispatcher loop over the shared upload queue.
        /// </summary>
        public static void updateLoadFile()
        {
            Thread runThread = new Thread(new ThreadStart(uploadfiledata));
            runThread.Start();
        }
        /// <summary>
        /// Same scheduling as run: at most 10 upload workers, with waits of 15 seconds at the cap
        /// and 30 seconds when the queue is empty. Exceptions are swallowed.
        /// </summary>
        private static void uploadfiledata()
        {
            while (true)
            {
                try
                {
                    if (uploadfile.Count > 0)
                    {
                        if (uploadfilecount < 10)
                        {
                            Thread thread = new Thread(new ParameterizedThreadStart(uploadrun));
                            Hashtable hashtable = (Hashtable)uploadfile.Dequeue();
                            thread.Start(hashtable);
                            lock (uploadLock)
                            {
                                uploadfilecount++;
                            }
                        }
                        else
                        {
                            uploadfileEvent.Reset();
                            uploadfileEvent.WaitOne(15000, true);
                        }
                    }
                    else
                    {
                        uploadfileEvent.Reset();
                        uploadfileEvent.WaitOne(30000, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Uploads one file. It reports failure through OnUpLoadEvent with the exception message
        /// and an empty URL.
        /// </summary>
        private static void uploadrun(object obj)
        {
            try
            {
                Hashtable ht = (Hashtable)obj;
                // A missing required key makes ToString throw, which ends in the failure event.
                string filetype = ht["filetype"].ToString();
                string path = ht["filepath"].ToString();
                string userid = ht["userid"].ToString();
                string mid = "";
                if (ht["mid"] != null)
                {
                    mid = ht["mid"].ToString();
                }
                string randUid = LYUUID.randomUUID();

                JObject json = new JObject();
                json.Add("cd", 1901);
                json.Add("oi", randUid);

                JObject xml = new JObject();
                // The whole file is read into memory, and the chunks are later copied from this
                // buffer.
                FileInfo file = new FileInfo(path);
                FileStream fis = file.OpenRead();
                long n = fis.Length;

                byte[] source = new byte[n];
                fis.Read(source, 0, (int)n);
                fis.Close();
                // "fn" is the name without its extension, and "av" 1 is sent whenever "filetype"
                // is not empty.
                xml.Add("fn", Path.GetFileNameWithoutExtension(path));
                if (!string.IsNullOrEmpty(filetype))
                {
                    xml.Add("av", 1);
                }
                // "a.png" gives "png". For a path with no extension, Substring(1) on the empty
                // result throws, and the upload fails.
                xml.Add("ft", Path.GetExtension(path).Substring(1));


                // Total size and an MD5 value of the bytes, which the server gets before any
                // chunk.
                xml.Add("fs", n);
                xml.Add("m5", SysHandler.getMD5Fileinfo(source));
                json.Add("ct", xml);
                Thread.Sleep(50);
                DataPacketEncoder dataPacket = new DataPacketEncoder(MessageType.FILEOPERREQ, false, json, null);
                dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                dataPacket.setMessageID(randUid);
                DataPacketDecoder outDataPacket = MessageDispatcher.transMessage(dataPacket);
                if (outDataPacket == null || outDataPacket.getMessageType() != MessageType.FILEOPERRESP)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!outDataPacket.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject responseObj = outDataPacket.getJObject();
                int ack = Convert.ToInt32(responseObj["ak"].ToString());
                // A non-zero ack requeues the request and ends this pass.
                if (ack != 0)
                {
                    uploadfile.Enqueue(ht);
                    return;
                }
                JObject contentObj = JObject.Parse(responseObj["ct"].ToString());
                // Server URL for the file. It addresses every chunk and is passed to the upload
                // events.
                string fileurl = contentObj["fu"].ToString();


                if (ht["pictype"] != null)
                {
                    onUpLoadAbEvent(path, fileurl);
                }

                JObject newjson = new JObject();
                string uuid = LYUUID.randomUUID();
                newjson.Add("oi", uuid);
                newjson.Add("cd", 1902);
                JObject newxml = new JObject();
                newxml.Add("fu", fileurl);

                double length = Math.Ceiling((n * 1.0) / FileHandler.filesize);
                int blockNumber = 0;
                bool isfinish;
                do
                {
                    isfinish = false;
                    string fid = LYUUID.randomUUID();
                    // Offset of block k is k × FileHandler.filesize.
                    if (newxml["fo"] != null)
                    {
                        newxml.Remove("fo");
                    }
                    newxml.Add("fo", blockNumber * FileHandler.filesize);

                    long n1 = (blockNumber + 1) * FileHandler.filesize;
                    if (newxml["ss"] != null)
                    {
                        newxml.Remove("ss");
                    }
                    // The block that reaches past the end carries the remainder and "ed" 1, and it
                    // ends the loop. With n = 250000 and a chunk size of 100000, blocks at 0 and
                    // 100000 send 100000 bytes each. The block at 200000 sends 50000. When n is an
                    // exact multiple, the last block sends 0 bytes with "ed" 1.
                    if (n < n1)
                    {
                        newxml.Add("ss", (Convert.ToInt32(n - blockNumber * FileHandler.filesize)));

                        newxml.Add("ed", 1);
                        isfinish = true;
                    }
                    else
                    {
                        newxml.Add("ss", FileHandler.filesize);
                    }

                    byte[] attachment = new byte[Convert.ToInt32(newxml["ss"].ToString())];
                    Array.Copy(source, Convert.ToInt32(newxml["fo"].ToString()), attachment, 0, attachment.Length);
                    blockNumber++;

                    // newxml is attached on the first pass, so later edits to it change the "ct"
                    // that is sent.
                    if (newjson["ct"] == null)
                    {
                        newjson.Add("ct", newxml);
                    }

                    IMLog.Log.Debug("图片上传" + newxml.ToString());
                    dataPacket = new DataPacketEncoder(MessageType.FILEOPERREQ, false, newjson, attachment);
                    dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                    dataPacket.setMessageID(uuid);
                    outDataPacket = MessageDispatcher.transMessage(dataPacket);
                    if (outDataPacket == null || outDataPacket.getMessageType() != MessageType.FILEOPERRESP)
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!outDataPacket.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    // A refused chunk fails the upload.
                    if (Convert.ToInt32(outDataPacket.getJObject()["ak"].ToString()) != 0)
                    {
                        throw new IOException("数据上传失败" + outDataPacket.getJObject().ToString());
                    }

                    // Progress is the bytes sent so far × 100 / n, capped at 100. For the example
                    // above, it reports 40, 80 and then 100. An empty file divides by zero here,
                    // and the upload ends in the failure event.
                    onUpLoadFilePro(mid, Convert.ToInt32(Math.Min(100L, (long)blockNumber * FileHandler.filesize * 100 / n)));
                }
                while (!isfinish);
                // A final 100 is raised after the last block is accepted.
                onUpLoadFilePro(mid, 100);
                // Success passes "mid" (or an empty string) together with the URL. Listeners can
                // tell it from a failure, which has an empty URL.
                if (ht["mid"] != null)
                {
                    onuploadevent(ht["mid"].ToString(), fileurl);
                }
                else
                {
                    onuploadevent("", fileurl);
                }
            }
            catch (Exception e)
            {
                onuploadevent(e.Message, "");
                IMLog.Log.Error("上传文件异常", e);
            }
            finally
            {
                lock (uploadLock)
                {
                    uploadfilecount--;
                }
            }
        }

        /// <summary>
        /// Publishes an avatar URL as "avu" in a cd 301 PUBLISH packet and expects a PUBACK. Errors
        /// are only logged, and the ack is read but not acted on.
        /// </summary>
        private static void upfileinfo(Hashtable ht, string url)
        {
            try
            {
                JObject json = new JObject();
                string uuid = LYUUID.randomUUID();
                json.Add("oi", uuid);
                json.Add("cd", 301);
                JObject xml = new JObject();


                xml.Add("avu", url);

                json.Add("ct", xml);
                DataPacketEncoder dataPacket = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
                dataPacket.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                dataPacket.setMessageID(uuid);
                DataPacketDecoder outDataPacket = MessageDispatcher.transMessage(dataPacket);
                if (outDataPacket == null || outDataPacket.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!outDataPacket.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }

                JObject responseObj = outDataPacket.getJObject();
                int ack = Convert.ToInt32(responseObj["ak"].ToString());
            }
            catch (Exception e)
            {

                IMLog.Log.Error("上传用户头像异常", e);
            }
        }
    }
}
