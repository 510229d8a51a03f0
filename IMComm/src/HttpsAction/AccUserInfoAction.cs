/*
 * Fetches the user id, name and avatar of the users tied to an account over the encrypted IM
 * session, and keeps each avatar as a file in FileHandler.HeaderImagePath. exc sends one query,
 * and for every returned entry with an avatar URL it calls downrun on the same thread. downrun
 * first looks for a cached file named after the URL's last path segment; otherwise it asks the
 * server for the file's metadata and then pulls the file in chunks into a new file. Results
 * collect in AccUserInfoList and IsSucess, and both persist across calls on one instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IMComm.client;
using IMComm.remotecall;
using IMLog;
using IMSys;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMComm.HttpsAction
{ /// <summary>
    /// 读取uid头像操作
    /// </summary>
    public class AccUserInfoAction
    {
       /// <summary>
       /// Set to true only by exc, after a successful query has been fully parsed; nothing in this
       /// class sets it back to false.
       /// </summary>
       private bool _isSucess;

       /// <summary>
       /// 是否操作成功
       /// </summary>
       public bool IsSucess
       {
           get { return _isSucess; }
           set { _isSucess = value; }
       }
         private string _errorMsg;

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }
        /// <summary>
        /// exc appends entries and never removes any, so calling exc twice on one instance leaves
        /// both result sets in the list.
        /// </summary>
        private List<AccuserInfo> accUserInfoList = new List<AccuserInfo>();

        /// <summary>
        /// 获取到的头像信息
        /// </summary>
        public List<AccuserInfo> AccUserInfoList
        {
            get { return accUserInfoList; }
            set { accUserInfoList = value; }
        }
        ManualResetEvent uploadresertevent = new ManualResetEvent(false);

        string avrUrl = "";
        public AccUserInfoAction()
        {
            // Subscribes to the static DownFileTask.OnDownEvent, so each instance's handler runs
            // on every download event raised there, whatever file that event concerns.
            DownFileTask.OnDownEvent += new IMComm.remotecall.DownEvent(DownFileTask_OnDownEvent);
        }
        void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)
        {
           
                // Expects the raised table to hold a "varpath" key; if the key is missing, the
                // indexer gives null and ToString throws inside the handler.
                avrUrl = hashtable["varpath"].ToString();

          
        
            uploadresertevent.Set();
        }
        /// <summary>
        /// Takes a Hashtable whose "fu" entry is the remote file URL and returns where the avatar
        /// can be found, or "" on any failure. The cache name is the URL's last '/' segment, so
        /// "a/b/1234" gives "1234". A full path is returned from the extensionless cache hit and
        /// after a download. Only the file name is returned from the cache hit with an extension
        /// and from the existence check after the metadata request. Every exception, including the
        /// IOExceptions thrown below, ends in the outer catch, which logs it and returns "".
        /// </summary>
        private string downrun(object hashtable) {
            try
            {
                Hashtable ht = (Hashtable)hashtable;
                string outfileurl = ht["fu"].ToString();
                string[] strsplit = outfileurl.Split('/');
                string filen = strsplit[strsplit.Length - 1];
                string fileout = filen;
                string[] files;
                // When the URL name has no extension, any cached file that begins with the name
                // matches (for example "1234" finds "1234.png"), and only the first match is
                // checked.
                if (string.IsNullOrEmpty(Path.GetExtension(filen)))
                {
                    files = Directory.GetFiles(FileHandler.HeaderImagePath, filen + "*.*");
                    if (files != null)
                    {
                        if (files.Length > 0)
                        {
                            try
                            {
                                // Opening and closing a read-write handle, then decoding the file
                                // as an image, tests the cached file; if either step throws, the
                                // file is deleted and control falls through to a fresh download.
                                // If that delete itself throws, the outer catch returns "".
                                IntPtr h = CommFileHelper._lopen(files[0], CommFileHelper.OF_READWRITE | CommFileHelper.OF_SHARE_DENY_NONE);

                                CommFileHelper.CloseHandle(h);
                                System.Drawing.Image.FromFile(files[0]).Dispose();
                              
                                return files[0];
                            }
                            catch (Exception ex)
                            {
                                File.Delete(files[0]);
                            }
                        }
                       
                       
                    }
                }
                else
                {
                    // With an extension the name must match exactly. A decode failure is swallowed
                    // by the inner catch, so an existing match is returned by name whether or not
                    // it loads as an image.
                    files = Directory.GetFiles(FileHandler.HeaderImagePath, filen);
                    if (files != null)
                    {
                        if (files.Length > 0)
                        {
                            try
                            {
                                try
                                {
                                    if (File.Exists(files[0]))
                                    {

                                        System.Drawing.Image.FromFile(files[0]).Dispose();
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                                return Path.GetFileName(files[0]);
                            }
                            catch (Exception ex)
                            {
                                File.Delete(files[0]);
                                Log.Error("文件异常", ex);
                            }
                        }
                    }
                }
               
                // Step one of the download: request code 1911 with the URL asks for the file's
                // metadata. The message ID is set to the same UUID as the "oi" in the body.
                String oi_1 = LYUUID.randomUUID();
                JObject ctobj = new JObject();
                ctobj.Add("oi", oi_1);
                ctobj.Add("cd", 1911);
                JObject ct1 = new JObject();
                ct1.Add("fu", outfileurl);
                ctobj.Add("ct", ct1);
                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.FILEOPERREQ,
                        false, ctobj, null);
                // Encoded with the session's AES key, with its IV passed as both the second and
                // the third argument.
                encoder.encode(MessageDispatcher.imSession.getAesKey(),
                        MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession
                                .getAesIV());
                encoder.setMessageID(oi_1);
                
                DataPacketDecoder d_local = MessageDispatcher
                        .transMessage(encoder);
                // A missing reply, a reply of another type or an unencrypted reply raises an
                // IOException, which the outer catch turns into "".
                if (d_local == null || d_local.getMessageType() != MessageType.FILEOPERRESP)
                {
                   
                    throw new IOException("服务器连接哪去了！");
                }
                if (!d_local.isEncrypt())
                {
                 
                    throw new IOException("必须加密，不加密关闭！");
                }
                //下载文件,这里要在分开传输一次，获得文件长度
                JObject d_local1 = d_local.getJObject();
                // ak 0 proceeds and ak 6100 returns "" without logging; any other code is logged
                // and returns "". A reply without "ak" makes ToString throw, which also ends in
                // "".
                int ak = Convert.ToInt32(d_local1["ak"].ToString());
                if (ak == 0||ak==6100)
                {
                    if (ak == 6100) {
                       return "";
                    }
                    if (d_local1["ct"] == null)
                    {
               
                        Log.Debug("jobject :"+d_local1.ToString()+" 下载文件地址"+ outfileurl);
                        return "";
                    }
                    JObject ctt = (JObject.Parse(d_local1["ct"].ToString()));
                    // ct gives the file type "ft", which becomes the extension when the URL name
                    // has none, and the total size "fs", which bounds the chunk loop below.
                    String filetype = ctt["ft"].ToString();
                    int filesizetotal = Convert.ToInt32(ctt["fs"].ToString());
                    if (ctt["fd"] != null)
                    {
                         long.Parse(ctt["fd"].ToString());
                    }
                    String md5 = ctt["m5"].ToString();
                    long filepos = 0;
                    if (string.IsNullOrEmpty(Path.GetExtension(filen)))
                    {
                        fileout = fileout + "." + filetype;
                    }
                    // Rejects names that resolve outside HeaderImagePath. For example, a last
                    // segment of "..\x" with type png resolves to the parent folder, so the method
                    // returns "".
                    if (!IsInHeaderImageFolder(fileout))
                    {
                        Log.Debug("下载文件名无效 " + outfileurl);
                        return "";
                    }
                    // The extension may only be known after the metadata reply, so the existence
                    // check is repeated with the full name; a file already there is reused without
                    // downloading it again.
                    if (File.Exists(Path.Combine(FileHandler.HeaderImagePath, fileout))) {
                        return fileout;
                    }
                    try
                    {
                        File.Delete(Path.Combine(FileHandler.HeaderImagePath, fileout));
                    }
                    catch (Exception ex) { 
                   
                    }
                    // CreateNew throws if the file exists at this point, and the outer catch turns
                    // that into "".
                    FileStream fs = new FileStream(Path.Combine(FileHandler.HeaderImagePath, fileout), System.IO.FileMode.CreateNew);
                    // filepostotal sums the chunk sizes the server reports; bocknul counts chunks
                    // received and is used to compute the next offset.
                    int filepostotal = 0;
                    int bocknul = 0;
                    // Step two: request code 1912 asks for ss bytes of fu starting at offset fo.
                    // The same child object and outer message ID oi are sent again on every pass,
                    // with fo and ss edited in place.
                    JObject child = new JObject();
                    child.Add("cd", 1912);
                    string oi = LYUUID.randomUUID();
                    child.Add("oi", oi);
                    JObject child1 = new JObject();
                    child1.Add("fu", outfileurl);
                    child1.Add("fo", 0);
                    // The first chunk asks for the static fileSize of 102400 bytes, or for the
                    // whole file when it is smaller; a 40000-byte file asks for 40000.
                    if (fileSize > filesizetotal)
                    {
                        child1.Add("ss", filesizetotal);
                    }
                    else
                    {
                        child1.Add("ss", fileSize);
                    }
                    child.Add("ct", child1);
                    while (true)
                    {
                        encoder = new DataPacketEncoder(MessageType.FILEOPERREQ,
                                false, child, null);
                        encoder.encode(MessageDispatcher.imSession.getAesKey(),
                                MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession
                                        .getAesIV());
                        encoder.setMessageID(oi);
                        d_local = MessageDispatcher
                                .transMessage(encoder);
                        if (d_local == null
                               || d_local.getMessageType() != MessageType.FILEOPERRESP)
                        {
           
                            throw new IOException("服务器连接哪去了！");
                        }
                        if (!d_local.isEncrypt())
                        {
                            throw new IOException("必须加密，不加密关闭！");
                        }
                        JObject d_local_object = d_local.getJObject();
                        // Each pass replaces an "oi" inside ct with a fresh UUID, which goes out
                        // with the next request; the outer "oi" and the message ID stay as set
                        // before the loop.
                        child1.Remove("oi");
                        child1.Add("oi", LYUUID
                                .randomUUID());
                        Log.Debug("文件下载"+child1.ToString());
                        int ak1 = Convert.ToInt32(d_local_object["ak"].ToString());
                        // ct is parsed before ak1 is checked, so a reply without ct throws and
                        // ends in the outer catch.
                        JObject ct2 = (JObject.Parse(d_local_object["ct"].ToString()));
                        // A non-zero ak1 skips the write and leaves child1 unchanged, so the next
                        // pass sends the same request again.
                        if (ak1 == 0)
                        {
                            // The attachment holds this chunk's bytes, and the reply's "ss" is
                            // taken as the chunk's length.
                            fs.Write(d_local.getAttachment(), 0, d_local.getAttachment().Length);
                            filepos = Convert.ToInt32(ct2["ss"].ToString());

                            child1.Remove("fo");
                            bocknul++;
                            // The next offset is the last reported ss times the number of chunks
                            // received. For a 250000-byte file in 102400-byte chunks, fo goes 0,
                            // 102400, 204800.
                            child1.Add("fo", (filepos * bocknul));

                            filepostotal += Convert.ToInt32(ct2["ss"].ToString());

                            // The loop stops once the reported sizes add up to at least fs. In the
                            // example above, a third chunk of 45600 bytes brings the total to
                            // 250000.
                            if (filesizetotal <= filepostotal)
                            {
                                break;
                            }
                            // After each chunk, ss is the block size (FileHandler.filesize), cut to
                            // the bytes still missing when fewer are left.
                            child1.Remove("ss");
                            child1.Add("ss", Math.Min(FileHandler.filesize, filesizetotal - filepostotal));
                        }
                    }
                    // The stream is flushed and closed before the full path is returned, so the
                    // caller can open the finished file.
                    fs.Flush();

                    fs.Close();
                       
                    return Path.Combine(FileHandler.HeaderImagePath, fileout);
                   
                }
                else {
                    Log.Debug("数据下载失败"+d_local1.ToString());
                    return "";
                }

               
                     

            }
            catch (Exception ex)
            {
                Log.Error("下载头像失败",ex);
                return "";
            }
        }
       
        /// <summary>
        /// 查询uid头像信息
        /// </summary>
        /// <param name="acc"></param>
        public void exc(string acc)
        {
            try
            {

                // Request code 209 with the account in ct.ac is sent as a PUBLISH and must come
                // back as an encrypted PUBACK. Otherwise an IOException is thrown and swallowed by
                // the catch at the end, which leaves IsSucess unchanged.
                String oi = LYUUID.randomUUID();
                JObject ctobj = new JObject();
                ctobj.Add("oi", oi);
                ctobj.Add("cd", 209);
                JObject ct = new JObject();

                ct.Add("ac", acc);
               
              
                ctobj.Add("ct", ct);
                IMComm.client.DataPacketEncoder request = new IMComm.client.DataPacketEncoder(IMComm.client.MessageType.PUBLISH,
                              false, ctobj, null);
                request.encode(IMComm.client.MessageDispatcher.imSession.getAesKey(),
                    IMComm.client.MessageDispatcher.imSession.getAesIV(), IMComm.client.MessageDispatcher.imSession.getAesIV());
                request.setMessageID(oi);
                IMComm.client.DataPacketDecoder respPacket = IMComm.client.MessageDispatcher.transMessage(request);
                if (respPacket == null || respPacket.getMessageType() != IMComm.client.MessageType.PUBACK)
                {
                    throw new System.IO.IOException("服务器连接哪去了！");
                }
                if (!respPacket.isEncrypt())
                {
                    throw new System.IO.IOException("必须加密，不加密关闭！");
                }
                JObject se = respPacket.getJObject();
                // Only ak "0" is handled, and its ct is a JSON array with one object per user; any
                // other ak returns quietly without adding entries.
                if (se["ak"] != null && se["ak"].ToString().Equals("0"))
                {
                    
                    JArray jarray = (JArray)JsonConvert.DeserializeObject(se["ct"].ToString());
                    for (int i = 0; i < jarray.Count; i++)
                    {
                        AccuserInfo accs = new AccuserInfo();
                        JObject ghjson = (JObject)jarray[i];
                        if (ghjson["au"] != null)
                        {
                            accs.AuUrl = ghjson["au"].ToString();
                            // downrun reads only "fu" from this table. The download runs on this
                            // thread, so exc blocks until each avatar is cached or has failed; au
                            // receives downrun's return value, which is "" on failure.
                            Hashtable hastable = new Hashtable();
                            hastable.Add("fu", ghjson["au"]);
                            hastable.Add("futype", 1);
                            hastable.Add("usertype", 11);
                            hastable.Add("acc", acc);
                            try
                            {
                                accs.au = downrun(hastable);
                            }
                            catch (Exception ex) { 
                            }
                        }
                        // uid and nm are required: a missing key or a non-numeric uid throws,
                        // which stops the loop, keeps the entries already added and leaves
                        // IsSucess unchanged.
                        accs.uid = long.Parse(ghjson["uid"].ToString());
                        accs.nm = ghjson["nm"].ToString();
                        accUserInfoList.Add(accs);

                    }
                     _isSucess = true;
                  

                    
                }
               

            }
            catch (Exception ex)
            {
               
            }
        }
        //默认100K下载一次
        private static int fileSize = 102400;

        /// <summary>
        /// Returns true only when fileName, combined with HeaderImagePath and normalized, lies
        /// strictly inside that folder; null, empty and rooted names give false. baseDir gets a
        /// trailing separator so that a sibling folder whose name starts with the same text cannot
        /// pass the prefix test. The length check rejects names such as "." that resolve to the
        /// folder itself, and the comparison ignores case.
        /// </summary>
        private static bool IsInHeaderImageFolder(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
            {
                return false;
            }
            string baseDir = Path.GetFullPath(Path.Combine(FileHandler.HeaderImagePath, "."));
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(FileHandler.HeaderImagePath, fileName));
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
                && target.Length > baseDir.Length;
        }
    }
/// <summary>
    /// 头像信息
    /// </summary>
    public class AccuserInfo
    {
        /// <summary>
        /// uid and nm come from the server reply. au holds what downrun returned (a full path, a
        /// file name, or "" on failure), and AuUrl holds the remote avatar URL.
        /// </summary>
        private long _uid;

        public long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        private string _nm;

        public string nm
        {
            get { return _nm; }
            set { _nm = value; }
        }
        private string _au;

        public string au
        {
            get { return _au; }
            set { _au = value; }
        }
        private string _auUrl;

        public string AuUrl
        {
            get { return _auUrl; }
            set { _auUrl = value; }
        }
    }
}
