/*
 * Runs the client side of a framed, encrypted message connection: one thread reads packets off the
 * socket into recvmq, one drains sendmq onto the socket, and one dispatches received packets by
 * type. Start-up runs on its own thread. It sends the CONNECT packet and reads the CONACK straight
 * from recvmq before the dispatcher exists, and only then launches the send and dispatcher
 * threads. Request/response calls go through transMessage, which parks the caller on a per-message
 * event in waitAckPackets until the dispatcher matches a reply by its "oi" ID. All state is static
 * and shared by these threads, and both directions track tick-count heartbeat times, so a silent
 * link is detected and an idle one is kept alive.
 */
using IMComm;
using IMComm.database;
using IMComm.model;
using IMComm.receiver;
using IMComm.remotecall;
using IMSys;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace IMComm.client
{
    // client dispatch message
    public class MessageDispatcher
    {
        private static ManualResetEvent isStarted = new ManualResetEvent(false);
        /// <summary>
        /// Scratch buffer used by receiveOnePacket for the first header byte plus up to three
        /// length bytes; in this class only the receive thread calls that method.
        /// </summary>
        private static byte[] header = new byte[4];
        /// <summary>
        /// Milliseconds of outgoing silence after which sendPacket writes a ping; any successful
        /// write restarts this interval.
        /// </summary>
        protected static long SendHeartbeatInterval = 30000L;
        /// <summary>
        /// Milliseconds without any incoming packet after which receiveOnePacket throws and the
        /// receive thread closes the socket. It is longer than the send interval, so a ping sent at
        /// 30000 ms has 15000 ms for its reply.
        /// </summary>
        protected static long RecvHeartbeatInterval = 45000L;
        /// <summary>
        /// Packets read by the receive thread, in arrival order. processConnect takes the first one
        /// itself; after that the dispatcher is the consumer.
        /// </summary>
        public static Queue recvmq = Queue.Synchronized(new Queue());
        /// <summary>
        /// Outgoing encoders waiting for SendTask. transMessage and the dispatcher's push replies
        /// fill it, and init() empties it.
        /// </summary>
        public static Queue sendmq = Queue.Synchronized(new Queue());
        /// <summary>
        /// Maps a message ID string to the TransMessage whose caller is blocked waiting for the
        /// reply with that ID.
        /// </summary>
        public static Hashtable waitAckPackets = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// A single-byte ping with the type in the high four bits. The low two bits are zero, so
        /// the frame announces no length bytes, which is the same shape receiveOnePacket accepts
        /// for a PINGRESP.
        /// </summary>
        public static byte[] RequestHeartbeatBytes = new byte[] { (byte) (MessageType.PINGREQ.getType() << 4)};

        public static SocketChannel socketChannel;
        public static IMSession imSession;
        /// <summary>
        /// Set when a dispatcher is constructed and cleared when the session task finishes, whether
        /// it succeeded or failed.
        /// </summary>
        private static volatile bool isInitChannel;
        /// <summary>
        /// Handlers of the static onMsgNotify event; they are invoked on whichever worker thread
        /// raises the notice.
        /// </summary>
        private static msgNotify msgNotifyHandlers;
        private ChannelStatus channelStatus;

        /// <summary>
        /// Tick counts of the last outgoing and incoming traffic, compared against the two
        /// intervals above.
        /// </summary>
        private static long sendHeartbeatTime = 0;
        private static long recvHeartbeatTime = 0;

        /// <summary>
        /// Signalled by receiveOnePacket after each enqueue; processConnect and the dispatcher loop
        /// both wait on it.
        /// </summary>
        public static ManualResetEvent recvManualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Signalled by transMessage after it queues a request, to cut SendTask's one-second wait
        /// short.
        /// </summary>
        public static ManualResetEvent sendManualResetEvent = new ManualResetEvent(false);

        // create session task
        private class CreateChannelSessionTask
        {
            /// <summary>
            /// Sync versions. run seeds them from the session and processQueryUserInfo may replace
            /// them with the server's. Each one that then differs from the session's drives one
            /// download and is written back to the session at the end.
            /// </summary>
            long friendVer = 0;
            long groupVer = 0;
            long blacklistVer = 0;
            long remarkVer=0;
            /// <summary>
            /// Own contact record built by processQueryUserInfo. It stays null when that step is
            /// skipped, and the contact list is then saved without it.
            /// </summary>
            Contacter myselfct;

            /// <summary>
            /// Performs the CONNECT/CONACK handshake synchronously. It has to run before
            /// startDuplexCommunicationsTask, because it dequeues the reply from recvmq itself and
            /// a running dispatcher would take it first.
            /// </summary>
            private void processConnect()
            {
                /*** connect操作  ***/
                byte[] barr = generateConnectPacket();
                // Reset before the write, so a CONACK that comes back at once still wakes the
                // wait below.
                recvManualResetEvent.Reset();
                socketChannel.write(barr);
                setCurrentSendHeartbeatTime();

                //接收CONACK
                DataPacketDecoder ackDecoder = null;
                // When the socket is down no wait happens and ackDecoder stays null, which ends in
                // the IOException below.
                if (socketChannel.getIsConnected())
                {
                    // Waits up to 15000 ms and ignores the result. If the queue is still empty,
                    // Dequeue throws InvalidOperationException, and the empty catch turns that
                    // into a null decoder.
                    recvManualResetEvent.WaitOne(15000, true);
                    try
                    {
                        ackDecoder = (DataPacketDecoder)recvmq.Dequeue();
                    }
                    catch (Exception)
                    {

                    }
                }
                // Whatever packet arrived first is taken, so any type other than CONACK ends the
                // handshake with an IOException.
                if (ackDecoder == null
                || !ackDecoder.getMessageType().Equals(MessageType.CONACK))
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!ackDecoder.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                // The verify serial is not known yet, so the reply is decoded with the session IV
                // in both of the last two positions, matching how generateConnectPacket encoded
                // the request.
                ackDecoder.decode(imSession.getAesKey(), imSession.getAesIV(), imSession.getAesIV());

                JObject jsonObject = ackDecoder.getJObject();
                // A non-zero "ak" aborts start-up with "ad" as the exception message; the value 21
                // also raises the kick-out notice first.
                int ackResult = Convert.ToInt32(jsonObject["ak"].ToString());
                string ackDetail = jsonObject["ad"].ToString();
                if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                if (ackResult != 0)
                {
                    if (ackResult == 21)
                        OnMsgNotify(ActionMessage.ACTION_KICKOUT_USER);
                    throw new IOException(ackDetail);
                }

                // "dt" is parsed as its own JSON object. A missing key ends in an exception from
                // ToString, which run's catch handles like any other failure.
                JObject data = JObject.Parse(jsonObject["dt"].ToString());
                if (data == null) throw new IOException("返回数据没有应答实体数据！");
                // "ai" holds the verify serial as Base64. Once stored, it is the third argument of
                // every later encode and decode in this class, so nothing after the handshake can
                // be read or written without it.
                string verifySerial = data["ai"].ToString();

                if (verifySerial == null) throw new IOException("返回数据没有验证序列号！");
                imSession.setVerifySerial(Convert.FromBase64String(verifySerial));

                // "did" is kept on the session as the prior machine code; generateConnectPacket
                // sends the current one under the same key.
                string priorMachineCode = data["did"].ToString();
                imSession.setPriorMachineCode(priorMachineCode);
            }

            /// <summary>
            /// Writes the online request directly to the socket rather than through sendmq, so no
            /// caller waits for its reply. The ONLINERESP reaches the dispatcher, whose
            /// processOnlineResp closes the socket on a non-zero "ak".
            /// </summary>
            private void processOnline()
            {
                byte[] barr = generateOnlineRequest();
                socketChannel.write(barr);
                setCurrentSendHeartbeatTime();

            }

            /// <summary>
            /// Fetches the own profile with request code 201 through transMessage and stores it as
            /// a Contacter with session ID 0. It also overwrites the four version fields with the
            /// server's "fv", "gv", "bv" and "rv", which is what lets run detect lists that changed
            /// since the last sync.
            /// </summary>
            private void processQueryUserInfo()
            {
                //查询用户属性
                JObject jsonObject = new JObject();
                // The random ID goes into the body as "oi" and onto the encoder. transMessage keys
                // the wait on the encoder's copy, and the reply must echo the body's copy.
                String messageID = LYUUID.randomUUID();
                jsonObject.Add("oi", messageID);
                jsonObject.Add("cd", 201);

                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                encoder.setMessageID(messageID);

                DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                // transMessage returns null after its 20000 ms wait or when init() releases the
                // waiter; both cases are reported here as a lost connection.
                if (decoder == null
                    || !decoder.getMessageType().Equals(MessageType.PUBACK))
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!decoder.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject jsonAck = decoder.getJObject();

                int ackResult = (int)jsonAck["ak"];
                string ackDetail = jsonAck["ad"].ToString();
                if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                if (ackResult != 0)
                {
                    if (ackResult == 21)
                        OnMsgNotify(ActionMessage.ACTION_KICKOUT_USER);
                    throw new IOException(ackDetail);
                }
                string ackMessageID = jsonAck["oi"].ToString();
                // Checks that the reply's "oi" equals the request's, since the dispatcher routes
                // replies by that ID alone.
                if (ackMessageID == null || !messageID.Equals(ackMessageID))
                {
                    throw new IOException("获取我的用户信息无属性oi或应答包与请求包不一致！");
                }
                jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                if (jsonAck == null) throw new IOException("获取我的用户信息无属性ct");
                User user = new User();
                user.setUserID(imSession.getUserID());
                user.setNick(jsonAck["nm"].ToString());
                if (user.getNick() == null) throw new IOException("获取我的用户信息无属性nm");
                user.setAccount(jsonAck["acc"].ToString());
                if (user.getAccount() == null) throw new IOException("获取我的用户信息无属性acc");
                if (jsonAck["sex"] != null)
                    user.setSex(jsonAck["sex"].ToString());
                user.setPhone(jsonAck["ph"].ToString());
                if (user.getPhone() == null) throw new IOException("获取我的用户信息无属性ph");
                if (jsonAck["em"] != null)
                    user.setEmail(jsonAck["em"].ToString());
                // An avatar URL also queues a download job for DownFileTask and signals its event.
                // The job carries "fu", "futype" 1, "usertype" 7 and the account string as "acc".
                if (jsonAck["au"] != null)
                {
                    user.setAvatar(jsonAck["au"].ToString());

                    Hashtable ht = new Hashtable();
                    ht.Add("fu", jsonAck["au"].ToString());
                    ht.Add("futype", 1);
                    ht.Add("usertype", 7);
                    ht.Add("acc", jsonAck["acc"].ToString());
                    
                    DownFileTask.downfileQueue.Enqueue(ht);
                    DownFileTask.downfileEvent.Set();
                }
                // The language falls back to "hw" only when the reply has no "ln" and the new user
                // has none set.
                if (jsonAck["ln"] != null)
                    user.setLanguage(jsonAck["ln"].ToString());
                else if (user.getLanguage() == null)
                    user.setLanguage("hw");  /*此处赋缺省值hw*/

                if (jsonAck["dp"] != null)
                    user.setDeptID(Int64.Parse(jsonAck["dp"].ToString()));
                if (jsonAck["sn"] != null)
                    user.setSignInfo(jsonAck["sn"].ToString());
                // Writes back the user ID that was read from the session a few lines up, so this
                // call leaves the session value unchanged.
                imSession.setUserID(user.getUserID());

                Contacter ct = new Contacter();
                ct.setFriendID(user.getUserID());
                ct.setSessionID(0);
                ct.setUser(user);
                myselfct = ct;

                // Saved here before the contact list download, which saves it again as the first
                // entry of the full list.
                LocalData.saveContacter(ct);

                // These four keys are read unconditionally, so a reply without any of them throws
                // and aborts start-up.
                friendVer = long.Parse(jsonAck["fv"].ToString());
                groupVer = long.Parse(jsonAck["gv"].ToString());
                blacklistVer = long.Parse(jsonAck["bv"].ToString());
                remarkVer = long.Parse(jsonAck["rv"].ToString());

                // Raised after the profile is stored and before any list download starts.
                OnMsgNotify(ActionMessage.ACTION_USERINFO_FINISHED);
            }

            /// <summary>
            /// Pages through the contact list with code 203. Each request sends the "pg" cursor
            /// from the previous reply, starting at 0, and the loop continues while the reply's
            /// "nxt" is 1. For example, replies of pg 30/nxt 1 and then pg 45/nxt 0 make two
            /// requests and stop. All pages are collected and saved in one call at the end, so a
            /// failure on any page saves nothing.
            /// </summary>
            private void downloadContacterList()
            {
                long pageInfo = 0;
                int next = 1;
                int count = 0;

                // Starts with the own contact, when present, so the saved list includes self.
                List<Contacter> ctList = new List<Contacter>(30);
                if (myselfct != null) ctList.Add(myselfct);

                do
                {

                    JObject jsonObject = new JObject();
                    string messageID = LYUUID.randomUUID();
                    jsonObject.Add("oi", messageID);
                    jsonObject.Add("cd", 203);

                    JObject jData = new JObject();
                    jsonObject.Add("ct", jData);
                    jData.Add("pg", pageInfo);

                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                    encoder.setMessageID(messageID);

                    DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                    // A null decoder means transMessage timed out or was released by init().
                    if (decoder == null)
                    {
                        throw new IOException("timeout!");
                    }
                    if (decoder == null
                          || !decoder.getMessageType().Equals(MessageType.PUBACK))
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!decoder.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject jsonAck = decoder.getJObject();

                    int ackResult =(int)jsonAck["ak"];
                    string ackDetail = jsonAck["ad"].ToString();
                    if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                    if (ackResult != 0)
                    {
                        throw new IOException(ackDetail);
                    }

                    jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                    if (jsonAck == null)
                    {
                        throw new IOException("获取联系人列表无属性ct");
                    }
                    pageInfo = long.Parse(jsonAck["pg"].ToString());
                    
                    next = Convert.ToInt32(jsonAck["nxt"].ToString());

                    // The "ls" value is turned back into text and parsed as a JArray; each element
                    // must be a JSON object or the cast throws.
                    JArray items = (JArray)JsonConvert.DeserializeObject(jsonAck["ls"].ToString());
                    if (items == null)
                    {
                        throw new IOException("获取联系人列表无属性ls");
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        JObject jsonItem = (JObject)items[i];
                        Contacter ct = new Contacter();
                        ct.setSessionID(long.Parse(jsonItem["sid"].ToString()));
                        // A session ID or user ID of 0 is treated as missing and aborts the whole
                        // download.
                        if (ct.getSessionID() == 0)
                        {
                            throw new IOException("获取联系人列表无属性sid");
                        }
                        ct.setFriendID(long.Parse(jsonItem["uid"].ToString()));
                        if (ct.getFriendID() == 0)
                        {
                            throw new IOException("获取联系人列表无属性uid");
                        }

                        if (jsonItem["rm"] != null)
                            ct.setRemark(jsonItem["rm"].ToString());

                        User friend = new User();
                        ct.setUser(friend);
                        friend.setUserID(ct.getFriendID());
                        friend.setNick(jsonItem["nm"].ToString());
                        if (friend.getNick() == null)
                        {
                            throw new IOException("获取联系人列表无属性nm");
                        }
                        if (jsonItem["au"] != null)
                        {
                            friend.setAvatar(jsonItem["au"].ToString());

                            // Friends' avatar jobs use "usertype" 9 and put the numeric user ID in
                            // "acc", where the own profile used the account string.
                            Hashtable ht = new Hashtable();
                            ht.Add("fu", jsonItem["au"].ToString());
                            ht.Add("futype", 1);
                            ht.Add("usertype", 9);
                            ht.Add("acc", friend.getUserID());

                            DownFileTask.downfileQueue.Enqueue(ht);
                            DownFileTask.downfileEvent.Set();
                        }
                        if (jsonItem["dp"] != null)
                            friend.setDeptID(long.Parse(jsonItem["dp"].ToString()));

                        // "ln" is read for every contact; without it the indexer yields null and
                        // ToString throws, which ends the sync.
                        friend.setLanguage(jsonItem["ln"].ToString());
                        if (friend.getLanguage() == null)
                        {
                            throw new IOException("获取联系人列表无属性ln");
                        }
                        ctList.Add(ct);
                    }
                    count += items.Count;
                } while (next == 1);
                LocalData.saveMyContacterList(ctList);
                // The change notice is raised only if at least one item came back across all
                // pages; an empty list is still saved.
                if (count > 0)
                    OnMsgNotify(ActionMessage.ACTION_CONTACTER_CHANGED);
            }

            /// <summary>
            /// Pages through remarks with code 211, using the same "pg"/"nxt" loop as the contact
            /// list and collecting user ID to remark text. All pages are saved together by
            /// LocalData.saveUserRemarks at the end.
            /// </summary>
            private void downloadUserRemarks()
            {
                long pageInfo = 0;
                int next = 1;
                Hashtable userrm = new Hashtable();

                do
                {

                    JObject jsonObject = new JObject();
                    string messageID = LYUUID.randomUUID();
                    jsonObject.Add("oi", messageID);
                    jsonObject.Add("cd", 211);

                    JObject jData = new JObject();
                    jData.Add("pg", pageInfo);
                    jsonObject.Add("ct", jData);

                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                    encoder.setMessageID(messageID);

                    DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                    if (decoder == null)
                    {
                        throw new IOException("timeout!");
                    }
                    if (decoder == null
                          || !decoder.getMessageType().Equals(MessageType.PUBACK))
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!decoder.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject jsonAck = decoder.getJObject();

                    int ackResult = Convert.ToInt32(jsonAck["ak"].ToString());
                    string ackDetail = jsonAck["ad"].ToString();
                    if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                    if (ackResult != 0)
                    {
                        throw new IOException(ackDetail);
                    }

                    jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                    if (jsonAck == null)
                    {
                        throw new IOException("获取联系人列表无属性ct");
                    }
                    pageInfo = long.Parse(jsonAck["pg"].ToString());
                    next = Convert.ToInt32(jsonAck["nxt"].ToString());

                    JArray items = (JArray)JsonConvert.DeserializeObject(jsonAck["ls"].ToString());
                    if (items == null)
                    {
                        throw new IOException("获取联系人列表无属性ls");
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        JObject jsonItem = (JObject)items[i];
                        long uid = long.Parse(jsonItem["uid"].ToString());
                        string remark = jsonItem["nm"].ToString();
                        // The own user ID is skipped. Hashtable.Add throws ArgumentException if
                        // the same uid arrives twice, and that ends the whole sync through run's
                        // catch.
                        if (remark != null && imSession.getUserID() != uid)
                            userrm.Add(uid, remark);
                    }
                } while (next == 1);
                LocalData.saveUserRemarks(userrm);
            }

            /// <summary>
            /// Pages through the group list with code 230. Each group is merged into its locally
            /// stored record when one exists. Its members are fetched synchronously inside the loop
            /// whenever the server's member version "mv" differs from the stored one.
            /// </summary>
            private void downloadGroupList()
            {
                long pageInfo = 0;
                int next = 1;
                int count = 0;

                List<Group> gtList = new List<Group>(50);
                do
                {

                    JObject jsonObject = new JObject();
                    string messageID = LYUUID.randomUUID();
                    jsonObject.Add("oi", messageID);
                    jsonObject.Add("cd", 230);

                    JObject jData = new JObject();
                    jsonObject.Add("ct", jData);
                    jData.Add("pg", pageInfo);

                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                    encoder.setMessageID(messageID);

                    DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                    if (decoder == null)
                    {
                        throw new IOException("timeout!");
                    }
                    if (decoder == null
                     || !decoder.getMessageType().Equals(MessageType.PUBACK))
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!decoder.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject jsonAck = decoder.getJObject();

                    int ackResult = Convert.ToInt32(jsonAck["ak"].ToString());
                    string ackDetail = jsonAck["ad"].ToString();
                    if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                    if (ackResult != 0)
                    {
                        throw new IOException(ackDetail);
                    }

                    jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                    if (jsonAck == null)
                    {
                        throw new IOException("获取群列表无属性ct");
                    }
                    pageInfo = long.Parse(jsonAck["pg"].ToString());

                    next = Convert.ToInt32(jsonAck["nxt"].ToString());

                    JArray items = (JArray)JsonConvert.DeserializeObject(jsonAck["ls"].ToString());
                    if (items == null)
                    {
                        throw new IOException("获取群列表无属性ls");
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Stays 0 for a group that is not yet stored. A new group whose "mv" is 0
                        // therefore gets no member download, while one with mv 5 does.
                        long oldver = 0;
                        JObject jsonItem = (JObject)items[i];
                        long gid = long.Parse(jsonItem["rid"].ToString());
                        if (gid == 0)
                        {
                            throw new IOException("获取联系人群列表无属性rid");
                        }
                        Group group = LocalData.queryGroupWithGroupID(gid);
                        if (group == null)
                            group = new Group();
                        else
                            oldver = group.getMemberVersion();

                        group.setGroupID(gid);
                        group.setGroupName(jsonItem["nm"].ToString());
                        // A name that comes back null is replaced by a single space.
                        if (group.getGroupName() == null)
                        {
                            group.setGroupName(" ");
                        }
                        if (jsonItem["au"] != null)
                        {
                            group.setAvatar(jsonItem["au"].ToString());

                            Hashtable ht = new Hashtable();
                            ht.Add("fu", jsonItem["au"].ToString());
                            ht.Add("futype", 1);
                            ht.Add("usertype", 8);
                            // Group avatar jobs use "usertype" 8 and put the group ID as a string
                            // in "acc".
                            ht.Add("acc", group.getGroupID().ToString());

                            DownFileTask.downfileQueue.Enqueue(ht);
                            DownFileTask.downfileEvent.Set();
                        }
                        group.setMemberVersion(long.Parse(jsonItem["mv"].ToString()));
                        group.setManagerID(long.Parse(jsonItem["mr"].ToString()));
                        // Example: a stored version of 4 and a server "mv" of 6 trigger
                        // downloadGroupMenmber, while equal versions keep the members already
                        // saved. The members are saved at once by that call, but the new version
                        // is saved with the group list only after all pages finish. A failure in
                        // between leaves the old version stored, and the members are fetched again
                        // next time.
                        if (group.getMemberVersion() != oldver)
                            downloadGroupMenmber(gid);
                        gtList.Add(group);
                    }
                    count += items.Count;
                } while (next == 1);
                LocalData.saveMyGroupList(gtList);
                // As with contacts, the notice depends only on how many items were received.
                if (count > 0)
                    OnMsgNotify(ActionMessage.ACTION_GROUPLIST_CHANGED);
            }

            /// <summary>
            /// Pages through the blacklist with code 208. Each entry reuses the locally stored user
            /// when there is one, so fields not sent here are kept, while the nick and avatar are
            /// overwritten from the reply.
            /// </summary>
            private void downloadBlacklist()
            {
                long pageInfo = 0;
                int next = 1;
                List<Blacklist> blklist = new List<Blacklist>(20);
                do
                {

                    JObject jsonObject = new JObject();
                    string messageID = LYUUID.randomUUID();
                    jsonObject.Add("oi", messageID);
                    jsonObject.Add("cd", 208);

                    JObject jData = new JObject();
                    jsonObject.Add("ct", jData);
                    jData.Add("pg", pageInfo);

                    DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                    encoder.setMessageID(messageID);

                    DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                    if (decoder == null)
                    {
                        throw new IOException("timeout!");
                    }
                    if (decoder == null
                      || !decoder.getMessageType().Equals(MessageType.PUBACK))
                    {
                        throw new IOException("服务器连接哪去了！");
                    }
                    if (!decoder.isEncrypt())
                    {
                        throw new IOException("必须加密，不加密关闭！");
                    }
                    JObject jsonAck = decoder.getJObject();

                    int ackResult = Convert.ToInt32(jsonAck["ak"].ToString());
                    string ackDetail = jsonAck["ad"].ToString();
                    if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                    if (ackResult != 0)
                    {
                        throw new IOException(ackDetail);
                    }

                    jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                    if (jsonAck == null)
                    {
                        throw new IOException("获取黑名单无属性ct");
                    }
                    pageInfo = long.Parse(jsonAck["pg"].ToString());
                    next = Convert.ToInt32(jsonAck["nxt"].ToString());

                    JArray items = (JArray)JsonConvert.DeserializeObject(jsonAck["ls"].ToString());
                    if (items == null)
                    {
                        throw new IOException("获取黑名单无属性ls");
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        JObject jsonItem = (JObject)items[i];

                        Blacklist bk = new Blacklist();

                        User friend = null;

                        bk.setBlackUserID(long.Parse(jsonItem["uid"].ToString()));
                        if (bk.getBlackUserID() == 0)
                        {
                            throw new IOException("获取黑名单无属性uid");
                        }
                        friend = LocalData.queryUserFromUserID(bk.getBlackUserID());
                        if (friend == null)
                        {
                            friend = new User();
                            friend.setUserID(bk.getBlackUserID());
                        }
                        bk.setUser(friend);
                        friend.setNick(jsonItem["nm"].ToString());
                        if (friend.getNick() == null)
                        {
                            throw new IOException("获取黑名单无属性nm");
                        }
                        if (jsonItem["au"] != null)
                            friend.setAvatar(jsonItem["au"].ToString());
                        if (jsonItem["rm"] != null)
                            bk.setRemark(jsonItem["rm"].ToString());
                        blklist.Add(bk);
                    }

                } while (next == 1);
                // Saved once after all pages; this list raises no change notice.
                LocalData.saveMyBlacklist(blklist);
            }

            /// <summary>
            /// Thread body for start-up, where order matters. The handshake comes first, then the
            /// send and dispatch threads, because every later step goes through transMessage and
            /// needs both of them running. Any exception from any step is logged and closes the
            /// socket, leaving later steps undone and the session's versions and timestamp
            /// unchanged.
            /// </summary>
            public void run()
            {
                try
                {
                    processConnect();

                    // From here on recvmq is drained by the dispatcher, and requests travel
                    // through sendmq.
                    MessageDispatcher.startDuplexCommunicationsTask();

                    // Seeding from the session means the comparisons below differ only if
                    // processQueryUserInfo runs and brings other values.
                    friendVer = imSession.getFriendVer();
                    groupVer = imSession.getGroupVer();
                    blacklistVer = imSession.getBlacklistVer();
                    remarkVer = imSession.getRemarkVer();

                    // Both values are Environment.TickCount milliseconds. Example: a stored
                    // 1,000,000 and a current 90,000,000 give 89,000,000. That exceeds 86,400,000,
                    // so the profile is re-queried, but mustDownload, which needs more than
                    // 259,200,000, stays false.
                    long diff = Math.Abs((long)Environment.TickCount - imSession.getLastOnLineTimestamp());
                    bool mustDownload = diff > 3L * 86400000L || imSession.isMustDownloadAllData();
                    // Evaluated before processQueryUserInfo, so the version fields still equal the
                    // session's here, and the notice follows the timestamp and the must-download
                    // flag.
                    if (imSession.getLastOnLineTimestamp() <= 0 || diff > 1L * 86400000L || imSession.isMustDownloadAllData()
                         || mustDownload
                         || friendVer != imSession.getFriendVer()
                        || mustDownload
                        || groupVer != imSession.getGroupVer()
                        || mustDownload
                        || blacklistVer != imSession.getBlacklistVer()
                        || remarkVer != imSession.getRemarkVer())
                        OnMsgNotify(ActionMessage.ACTION_DOWNLOADING_DATA);
                    // The profile is re-queried when no timestamp is stored, when more than
                    // 86,400,000 ms have passed, or when the session demands a full download.
                    // Within run, only this step can change the version fields.
                    if (imSession.getLastOnLineTimestamp() <= 0 || diff > 1L * 86400000L || imSession.isMustDownloadAllData())
                        processQueryUserInfo();
                    if (mustDownload
                         || friendVer != imSession.getFriendVer())
                        downloadContacterList();

                    // Sent after the contact list and before the remaining lists.
                    processOnline();

                    if (mustDownload
                          || remarkVer != imSession.getRemarkVer())
                        downloadUserRemarks();

                    if (mustDownload
                         || groupVer != imSession.getGroupVer())
                        downloadGroupList();

                    if (mustDownload
                          || blacklistVer != imSession.getBlacklistVer())
                        downloadBlacklist();

                    // Reached only when every step succeeded; the new timestamp and versions let
                    // the next start-up skip lists that have not changed.
                    imSession.setLastOnLineTimestamp((long)Environment.TickCount);
                    if (friendVer != imSession.getFriendVer())
                        imSession.setFriendVer(friendVer);
                    if (groupVer != imSession.getGroupVer())
                        imSession.setGroupVer(groupVer);
                    if (blacklistVer != imSession.getBlacklistVer())
                        imSession.setBlacklistVer(blacklistVer);
                    if (remarkVer != imSession.getRemarkVer())
                        imSession.setRemarkVer(remarkVer);

                    OnMsgNotify(ActionMessage.ACTION_DOWNLOAD_FINISHED);

                    isInitChannel = false;
                }
                catch (Exception ex)
                {
                    IMLog.Log.Debug("数据异常" + ex.Message );
                    socketChannel.closeSocket();
                    isInitChannel = false;
                }
            }
        }

        // receive task 
        private class ReceiveTask
        {
            /// <summary>
            /// Reads packets as long as the socket reports connected. A failure in
            /// receiveOnePacket, including a stale receive heartbeat, is logged and closes the
            /// socket, and the loop then re-checks the connection.
            /// </summary>
            public void run()
            {
                Thread currentThread = Thread.CurrentThread;
                while (socketChannel.getIsConnected())
                {
                    try
                    {
                        MessageDispatcher.receiveOnePacket();
                    }
                    catch (Exception e)
                    {
                        IMLog.Log.Error("接收数据包", e);
                        socketChannel.closeSocket();
                    }
                }
            }
        }

        // send task 
        private class SendTask
        {
            /// <summary>
            /// Sends queued packets while connected. When the queue is empty it waits up to 1000 ms
            /// for transMessage's signal and then calls sendPacket anyway, so the send heartbeat is
            /// checked about once a second even with nothing to send. Any exception ends the loop
            /// and closes the socket.
            /// </summary>
            public void run()
            {
                Thread currentThread = Thread.CurrentThread;
                while (socketChannel.getIsConnected())
                {
                    try
                    {
                        if (sendmq.Count<=0)
                        {
                            // Reset before waiting so that a signal left over from an
                            // already-served enqueue does not skip the wait.
                            sendManualResetEvent.Reset();
                            sendManualResetEvent.WaitOne(1000, true);
                        }
                        MessageDispatcher.sendPacket();
                    }
                    catch(Exception )
                    {
                        break;
                    }

                }
                socketChannel.closeSocket();
            }
        }

        // dispatcher task 
        private class DispatcherTask
        {
            /// <summary>
            /// Instance-level notice handlers, kept apart from the static onMsgNotify of the outer
            /// class.
            /// </summary>
            private msgNotify taskMsgNotifyHandlers;
            public event msgNotify onMsgNotify
            {
                add { taskMsgNotifyHandlers += value; }
                remove { taskMsgNotifyHandlers -= value; }
            }
            private void OnMsgNotify(string str)
            {
                if (taskMsgNotifyHandlers != null)
                {
                    taskMsgNotifyHandlers(str);
                }
            }

            // process push request
            private void processPushRequest(DataPacketDecoder decoder)
            {
                // Hands a server push to DispatchPushMessage and queues any reply it builds, and
                // an IOException closes the socket. The reply is queued without signalling
                // sendManualResetEvent, so it leaves once SendTask's current wait of up to 1000 ms
                // ends.
                try
                {
                    DataPacketEncoder resppacket = DispatchPushMessage.dispatchMessage(imSession, decoder);

                    if (resppacket != null) sendmq.Enqueue(resppacket);
                }
                catch (IOException)
                {
                    MessageDispatcher.socketChannel.closeSocket();
                }
                catch (ThreadInterruptedException e)
                {
                    Console.WriteLine(e.Message);
                }
            }


            // process message
            private void processMessage()
            {
                // Drains recvmq until it stays empty for one wait of up to 1000 ms, then returns
                // to run, which re-checks the connection. Each packet is decoded with the session
                // key, IV and verify serial and routed by type. Replies to PUBLISH and file
                // operations wake their waiting caller, and any type without a case closes the
                // socket and drops everything still queued.
                while (true)
                {
                    if (recvmq.Count <= 0)
                    {
                        recvManualResetEvent.Reset();
                        recvManualResetEvent.WaitOne(1000);
                    }
                    DataPacketDecoder decoder = null;
                    try
                    {
                        // Re-checked after the wait: an empty queue means the wait timed out, and
                        // breaking out lets run notice a closed socket.
                        if (recvmq.Count <= 0) break;
                        decoder = (DataPacketDecoder)recvmq.Dequeue();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    if (decoder == null) return;
                    decoder.decode(imSession.getAesKey(), imSession.getAesIV(), imSession.getVerifySerial());
                    switch (decoder.getMessageType().getType())
                    {
                        case MessageType.PUBACKValue:
                            {
                                // process publish response
                                processPublishResponse(decoder);
                                break;
                            }
                        case MessageType.PUSHSUBSValue:
                            {
                                // process push request
                                processPushRequest(decoder);
                                break;
                            }
                        case MessageType.ONLINERESPValue:
                            {
                                processOnlineResp(decoder);
                                break;
                            }
                        case MessageType.KICKOUTValue:
                            {
                                // process kickout, as a kick-out without a body does in
                                // receiveOnePacket
                                MessageDispatcher.socketChannel.closeSocket();
                                MessageDispatcher.OnMsgNotify(ActionMessage.ACTION_KICKOUT_USER);
                                imSession.invalid();
                                return;
                            }
                        case MessageType.FILEOPERRESPValue:
                            {
                                // process file response
                                processFileResp(decoder);
                                break;
                            }
                        default:
                            {
                                MessageDispatcher.socketChannel.closeSocket();
                                MessageDispatcher.recvmq.Clear();
                                return;
                            }
                    }
                    // Reached for every handled type except KICKOUT and types without a case,
                    // which return earlier. An "ak" of 21 in any such reply raises the kick-out
                    // notice, closes the socket and invalidates the session.
                    JObject jsonObject = decoder.getJObject();
                    if (jsonObject != null)
                    {
                        if (jsonObject["ak"] != null)
                        {
                            int ackResult = Convert.ToInt32(jsonObject["ak"].ToString());
                            if (ackResult == 21)
                            {
                                MessageDispatcher.OnMsgNotify(ActionMessage.ACTION_KICKOUT_USER);
                                socketChannel.closeSocket();
                                imSession.invalid();
                            }
                        }
                    }
                }
            }

            // process publish response
            private void processPublishResponse(DataPacketDecoder decoder)
            {
                // Routes a PUBLISH reply to its waiter by "oi". Missing JSON throws an
                // IOException, which run catches and turns into a socket close.
                JObject jsonObject = decoder.getJObject();
                if (jsonObject == null)
                {
                    throw new IOException("no json data!");
                }
                string messageID = jsonObject["oi"].ToString();
                if (messageID == null)
                {
                    throw new IOException("no 'oi' property!");
                }
                setResponse(messageID, decoder);
            }

            /// <summary>
            /// Only a non-zero "ak" has an effect here, and it closes the socket; a zero result
            /// changes nothing.
            /// </summary>
            private void processOnlineResp(DataPacketDecoder decoder)
            {
                JObject jsonObject = decoder.getJObject();
                if (jsonObject == null)
                {
                    throw new IOException("no json data!");
                }
                int iAckResult = Convert.ToInt32(jsonObject["ak"].ToString());
                if (iAckResult != 0)
                {
                    MessageDispatcher.socketChannel.closeSocket();
                }
            }

            // process file response
            private void processFileResp(DataPacketDecoder decoder)
            {
                // Same routing as processPublishResponse, for replies to file operations.
                JObject jsonObject = decoder.getJObject();
                if (jsonObject == null)
                {
                    throw new IOException("no json data!");
                }
                string messageID = jsonObject["oi"].ToString();
                if (messageID == null)
                {
                    throw new IOException("no 'oi' property!");
                }
                setResponse(messageID, decoder);
            }

            // set response
            private void setResponse(string messageID, DataPacketDecoder decoder)
            {
                // When no waiter is registered for the ID, for example because transMessage
                // already timed out and removed it, the reply is dropped. Otherwise the decoder is
                // stored under the TransMessage's lock, the same lock transMessage takes to read
                // it, and the event is set.
                MessageDispatcher.TransMessage wp = (MessageDispatcher.TransMessage)MessageDispatcher.waitAckPackets[(object)messageID];
                if (wp == null)
                {
                    return;
                }
                lock (wp)
                {
                    wp.decoder = decoder;
                    wp.manualEvent.Set();
                }
            }

            /// <summary>
            /// Repeats processMessage while connected. A ThreadInterruptedException ends the
            /// thread; any other exception closes the socket, and the loop then re-checks the
            /// connection.
            /// </summary>
            public void run()
            {
                Thread currentThread = Thread.CurrentThread;
                while (socketChannel.getIsConnected())
                {
                    try
                    {
                        processMessage();
                    }
                    catch (ThreadInterruptedException)
                    {
                        break;
                    }
                    catch (Exception)
                    {
                        socketChannel.closeSocket();
                    }
                }
            }

        }

        // wait response
        private class TransMessage
        {
            /// <summary>
            /// One pending request: the encoder being sent, the reply filled in by setResponse, and
            /// the event transMessage waits on. decoder stays null unless a reply arrives.
            /// </summary>
            public DataPacketDecoder decoder;
            public DataPacketEncoder encoder;
            public ManualResetEvent manualEvent = new ManualResetEvent(false);

            public TransMessage(DataPacketEncoder encoder)
            {
                this.encoder = encoder;
            }
        }



        /// <summary>
        /// Stores the channel and session in static fields, so a second instance replaces them for
        /// every thread that is already running.
        /// </summary>
        public MessageDispatcher(SocketChannel socketChannel, IMSession imSession)
        {
            MessageDispatcher.socketChannel = socketChannel;
            MessageDispatcher.imSession = imSession;

            isInitChannel = true;
        }

        /// <summary>
        /// Called from CreateChannelSessionTask.run only after the handshake, so the dispatcher
        /// never competes with processConnect for the CONACK.
        /// </summary>
        private static void startDuplexCommunicationsTask()
        {
            new Thread(new SendTask().run).Start();
            new Thread(new DispatcherTask().run).Start();
        }

        /// <summary>
        /// Clears packets left over from an earlier connection and restarts the receive heartbeat
        /// clock, so the 45000 ms window starts now. The receive thread is started first, and the
        /// session thread's handshake waits on the packets it enqueues.
        /// </summary>
        public void start()
        {
            recvmq.Clear();
            setCurrentRecvHeartbeatTime();

            // start mutiplex channel
            new Thread(new ReceiveTask().run).Start();
            new Thread(new CreateChannelSessionTask().run).Start();
        }

        // onMsgNotify
        public static event msgNotify onMsgNotify
        {
            // Static subscription point for notices such as kick-out, profile loaded and list
            // changes; handlers run on the worker thread that raised them.
            add { msgNotifyHandlers += value; }
            remove { msgNotifyHandlers -= value; }
        }

        // onMsgNotify
        private static void OnMsgNotify(string str)
        {
            if (msgNotifyHandlers != null)
            {
                msgNotifyHandlers(str);
            }
        }

        // receive one packet
        private static void receiveOnePacket()
        {
            // Reads one frame: a header byte, 0 to 3 length bytes, then the body. The header's
            // high four bits give the type, bit 8 the dup flag, bit 4 the retain flag, and the low
            // two bits the number of length bytes. The check here throws once more than 45000 ms
            // have passed since any packet arrived.
            if (isArriveRecvHeartbeatTime())
            {
                throw new IOException("it's arrived receive heart beat time！");
            }
            // A false result for the first byte returns without touching the heartbeat time, so
            // repeated empty reads eventually trip the check above.
            if (!socketChannel.recvData(MessageDispatcher.header, 0, 1))
            {
                return;
            }
            byte headbyte = MessageDispatcher.header[0];
            // Example: header byte 0x3A gives type 3, dup true (0x08), retain false and 2 length
            // bytes.
            MessageType type = MessageType.toMessageType((int)((headbyte & 240) >> 4));
            bool dup = (headbyte & 8) != 0;
            bool retain = (headbyte & 4) != 0;
            byte[] allbuf;
            int remainLenBytes = headbyte & 3;
            int remainlen = 0;
            switch (remainLenBytes)
            {
                // Only a body-less PINGRESP or KICKOUT is accepted without length bytes. A
                // PINGRESP just refreshes the receive heartbeat, and any other type is rejected.
                case 0:
                    {
                        if (type.Equals(MessageType.PINGRESP))
                        {
                            recvHeartbeatTime = (long)Environment.TickCount;
                            return;
                        }
                        if (type.Equals(MessageType.KICKOUT))
                        {
                            socketChannel.closeSocket();
                            OnMsgNotify(ActionMessage.ACTION_KICKOUT_USER);
                            imSession.invalid();
                            return;
                        }
                        throw new IOException("it's an invalid packet data ！");
                    }
                case 1:
                    {
                        if (!socketChannel.recvData(MessageDispatcher.header, 1, 1))
                        {
                            throw new IOException("it's timeout on receive length bytes count ！");
                        }
                        // One length byte allows 0 to 255, and the value is still checked against
                        // DataPacket.SERVERMAXLEN.
                        remainlen = (int)MessageDispatcher.header[1];
                        if (remainlen > DataPacket.SERVERMAXLEN)
                        {
                            throw new IOException("数据包超过最大包数据长度！");
                        }
                        allbuf = new byte[2 + remainlen];
                        Array.Copy(MessageDispatcher.header, 0, allbuf, 0, 2);
                        if (!socketChannel.recvData(allbuf, 2, remainlen))
                        {
                            throw new IOException("it's timeout on receive body data ！");
                        }
                        break;
                    }
                case 2:
                    {
                        if (!socketChannel.recvData(MessageDispatcher.header, 1, 2))
                        {
                            throw new IOException("it's timeout on receive length bytes count ！");
                        }
                        // Big-endian: bytes 0x01 and 0x2C give 256 + 44 = 300, so the buffer is 3
                        // + 300 bytes.
                        remainlen = ((int)MessageDispatcher.header[1] << 8) + (int)MessageDispatcher.header[2];
                        if (remainlen > DataPacket.SERVERMAXLEN)
                        {
                            throw new IOException("数据包超过最大包数据长度！");
                        }
                        allbuf = new byte[3 + remainlen];

                        Array.Copy(MessageDispatcher.header, 0, allbuf, 0, 3);
                        if (!socketChannel.recvData(allbuf, 3, remainlen))
                        {
                            throw new IOException("it's timeout on receive body data ！");
                        }
                        break;
                    }
                case 3:
                    {
                        if (!socketChannel.recvData(MessageDispatcher.header, 1, 3))
                        {
                            throw new IOException("it's timeout on receive length bytes count ！");
                        }
                        // Addition binds tighter than shift, so this is ((b1 << 8) + b2) << 8,
                        // plus b3. Bytes 0x01, 0x00, 0x10 give 65536 + 16 = 65552.
                        remainlen = ((((int)MessageDispatcher.header[1] << 8) + (int)MessageDispatcher.header[2] << 8) + (int)MessageDispatcher.header[3]);
                        if (remainlen > DataPacket.SERVERMAXLEN)
                        {
                            throw new IOException("数据包超过最大包数据长度！");
                        }
                        allbuf = new byte[4 + remainlen];
                        Array.Copy(MessageDispatcher.header, 0, allbuf, 0, 4);
                        if (!socketChannel.recvData(allbuf, 4, remainlen))
                        {
                            throw new IOException("it's timeout on receive body data ！");
                        }
                        break;
                    }
                default:
                    {
                        throw new IOException("it's an invalid packet data ！");
                    }
            }
            // Every complete frame with a body counts as a sign of life, not only ping replies.
            recvHeartbeatTime = (long)Environment.TickCount;

            {
                // The decoder gets the whole buffer, header included, along with the length-byte
                // count and body length, so it can find the body after the header.
                DataPacketDecoder decoder = new DataPacketDecoder(type, dup, allbuf, remainLenBytes, remainlen, retain);
                try
                {
                    recvmq.Enqueue(decoder);
                    recvManualResetEvent.Set();
                }
                catch (Exception )
                {
                    throw new IOException("Process is finished ！");
                }
            }
        }

        // send packet
        private static void sendPacket()
        {
            // Sends one queued packet, or a ping if none is queued and the send heartbeat is due.
            // Dequeue on an empty queue throws InvalidOperationException, which the empty catch
            // turns into a null encoder.
            DataPacketEncoder encoder = null;
            try
            {
                encoder = (DataPacketEncoder)sendmq.Dequeue();
            }
            catch (Exception )
            {
            }

            if (encoder == null)
            {
                if (isArriveSendHeartbeatTime())
                {
                    socketChannel.write(MessageDispatcher.RequestHeartbeatBytes);
                    sendHeartbeatTime = (long)Environment.TickCount;
                }
                return;
            }

            // A packet for which generateTime() reports more than 12000 is dropped without being
            // sent or requeued. A caller waiting on it in transMessage gets no reply and returns
            // null after its 20000 ms wait.
            if (encoder.generateTime() > 12000L) //作废的包
            {
                if (isArriveSendHeartbeatTime())
                {
                    socketChannel.write(MessageDispatcher.RequestHeartbeatBytes);
                    sendHeartbeatTime = (long)Environment.TickCount;
                }
                return;
            }

            // Encoding happens here on the send thread, using the verify serial from the
            // handshake.
            encoder.encode(imSession.getAesKey(), imSession.getAesIV(), imSession.getVerifySerial());

            try
            {
                IMLog.Log.Debug(encoder.getJsonObject().ToString());
                socketChannel.write(encoder.getPacket());
            }
            catch (Exception exc)
            {
                // The failed packet goes back to the tail of sendmq, and the rethrown IOException
                // makes SendTask close the socket.
                sendmq.Enqueue(encoder);
                throw new IOException(exc.Message);
            }

            // Any successful write postpones the next ping by the full interval.
            sendHeartbeatTime = (long)Environment.TickCount;
        }

        // is arrive send heartbeat time
        public static bool isArriveSendHeartbeatTime()
        {
            // Example: a last send at tick 100,000 and a current tick of 130,001 give 30,001 >
            // 30000, so a ping is due; at exactly 30000 it is not.
            if ((long)Environment.TickCount - sendHeartbeatTime > (long)SendHeartbeatInterval)
            {
                return true;
            }
            return false;
        }

        // is arrive receive heartbeat time
        public static bool isArriveRecvHeartbeatTime()
        {
            // Same test against the last incoming packet, using the 45000 ms window.
            if ((long)Environment.TickCount - recvHeartbeatTime > (long)RecvHeartbeatInterval)
            {
                return true;
            }
            return false;
        }

        // generate connect packet
        public static byte[] generateConnectPacket()
        {
            // Builds the CONNECT frame with the access token and device and client details, where
            // "did" carries the current machine code. It is encoded at once with the session IV in
            // both IV positions, and processConnect decodes the reply the same way.
            JObject data = new JObject();
            data.Add("pv", 1);
            data.Add("at", imSession.getAccessToken());
            data.Add("ct", 8);
            data.Add("nt", 9);
            data.Add("pd", MachineEnvironment.getMachineName());
            data.Add("av", "1.0.1");
            data.Add("md", "pc");
            data.Add("sv", MachineEnvironment.getSystemVersion()); 
            data.Add("did", MachineEnvironment.getMachineCode());

            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.CONNECT, false, data, null);
            encoder.encode(imSession.getAesKey(), imSession.getAesIV(), imSession.getAesIV());

            return encoder.getPacket();
        }

        // generate online request
        private static byte[] generateOnlineRequest()
        {
            // Built and encoded on the calling thread with the verify serial, so it can only be
            // made after processConnect has stored that serial.
            JObject data = new JObject();
            data.Add("tk", imSession.getAccessToken());

            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.ONLINEREQ, true, data, null);
            encoder.encode(imSession.getAesKey(), imSession.getAesIV(), imSession.getVerifySerial());

            return encoder.getPacket();
        }

        // generate offline request
        private byte[] generateOfflineRequest()
        {
            // Same shape as the online request, with type OFFLINEREQ.
            JObject data = new JObject();
            data.Add("tk", imSession.getAccessToken());

            DataPacketEncoder encoder = new DataPacketEncoder(MessageType.OFFLINEREQ, true, data, null);
            encoder.encode(imSession.getAesKey(), imSession.getAesIV(), imSession.getVerifySerial());

            return encoder.getPacket();
        }

        // set current send heartbeat time
        private static void setCurrentSendHeartbeatTime()
        {
            // Called after the handshake and online writes, which go straight to the socket and so
            // skip sendPacket's own update of this time.
            sendHeartbeatTime = (long)Environment.TickCount;
        }

        // set current recv heartbeat time
        private void setCurrentRecvHeartbeatTime()
        {
            recvHeartbeatTime = (long)Environment.TickCount;
        }

        // get Channel Status
        public ChannelStatus getChannelStatus()
        {
            return channelStatus;
        }

        //初始化
        public static void init()
        {
            // Empties sendmq, then wakes every caller blocked in transMessage by setting its event
            // under the same lock that setResponse and transMessage use. Those callers return
            // whatever reply they hold, normally null. The wait table is cleared afterwards.
            sendmq.Clear();
            foreach (DictionaryEntry kvp in waitAckPackets)
            {
                MessageDispatcher.TransMessage wp =(MessageDispatcher.TransMessage) kvp.Value;
               
                System.Threading.Monitor.Enter(wp);
                try
                {
                    wp.manualEvent.Set();
                }
                finally
                {
                    System.Threading.Monitor.Exit(wp);
                }

            }
            waitAckPackets.Clear();
        }
        // download group members
        private static void downloadGroupMenmber(long groupID)
        {
            // Pages through one group's members with code 231, sending the group ID as "gu"
            // alongside the "pg" cursor. It is called from downloadGroupList on the session thread
            // and saves that group's full member list in one call at the end.
            long pageInfo = 0;
            int next = 1;

            List<GroupMember> memberlist = new List<GroupMember>(200);
            do
            {
                JObject jsonObject = new JObject();

                string messageID = LYUUID.randomUUID();

                jsonObject.Add("oi", messageID);
                jsonObject.Add("cd", 231);

                JObject jData = new JObject();
                jsonObject.Add("ct", jData);
                jData.Add("pg", pageInfo);

                jData.Add("gu", groupID);

                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, true, jsonObject, null);
                encoder.setMessageID(messageID);

                DataPacketDecoder decoder = MessageDispatcher.transMessage(encoder);
                if (decoder == null)
                {
                    throw new IOException("timeout!");
                }
                if (decoder == null
                    || !decoder.getMessageType().Equals(MessageType.PUBACK))
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!decoder.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject jsonAck = decoder.getJObject();

                int ackResult = Convert.ToInt32(jsonAck["ak"].ToString());
                string ackDetail = jsonAck["ad"].ToString();
                if (ackDetail == null) ackDetail = "服务器啥也没返回！";
                if (ackResult != 0)
                {
                    throw new IOException(ackDetail);
                }

                jsonAck = JObject.Parse(jsonAck["ct"].ToString());
                if (jsonAck == null)
                {
                    throw new IOException("获取群列表无属性ct");
                }
                pageInfo = long.Parse(jsonAck["pg"].ToString());
                next = Convert.ToInt32(jsonAck["nxt"].ToString());

                JArray items = (JArray)JsonConvert.DeserializeObject(jsonAck["ls"].ToString());
                if (items == null)
                {
                    throw new IOException("获取群列表无属性ls");
                }
                for (int i = 0; i < items.Count; i++)
                {
                    JObject jsonItem = (JObject)items[i];
                    GroupMember gm = new GroupMember();
                    User friend = null;
                    gm.setGroupID(groupID);
                    gm.setUserID(long.Parse(jsonItem["uid"].ToString()));
                    if (gm.getUserID() == 0)
                    {
                        throw new IOException("获取群成员无属性uid");
                    }
                    if (jsonItem["nm"] != null)
                    {
                        gm.setNick(jsonItem["nm"].ToString());
                    }
                    // Reuses the stored user when one exists, so only the nick and avatar are
                    // refreshed here.
                    friend = LocalData.queryUserFromUserID(gm.getUserID());
                    if (friend == null)
                    {
                        friend = new User();
                        friend.setUserID(gm.getUserID());
                    }
                    friend.setNick(jsonItem["nm"].ToString());
                    if (friend.getNick() == null)
                    {
                        throw new IOException("获取群成员无属性nm");
                    }
                    gm.setUser(friend);
                    if (jsonItem["au"] != null)
                    {
                        friend.setAvatar(jsonItem["au"].ToString());
                        Hashtable ht = new Hashtable();
                        ht.Add("fu", jsonItem["au"].ToString());
                        ht.Add("futype", 1);
                        // Member avatar jobs use "usertype" 10 and also carry the group ID as
                        // "groupsid".
                        ht.Add("usertype", 10);
                        ht.Add("acc", gm.getUserID().ToString());
                        ht.Add("groupsid", gm.getGroupID().ToString());

                        DownFileTask.downfileQueue.Enqueue(ht);
                        DownFileTask.downfileEvent.Set();
                    }
                    // Every fetched member is stored with status 0.
                    gm.setStatus(0);
                    memberlist.Add(gm);
                }
            } while (next == 1);
            LocalData.saveGroupMemberList(groupID, memberlist);
        }

        // trans message
        public static DataPacketDecoder transMessage(DataPacketEncoder encoder)
        {
            // Sends a request and blocks the caller until the matching reply arrives or 20000 ms
            // pass. It returns null on timeout, on release by init(), or when the encoder has no
            // message ID. Calling it on the dispatcher thread would block the thread that delivers
            // replies, so it is used from the session thread.
            string messageID;
            messageID = encoder.messageID;
            if (messageID == null)
            {
                return null;
            }

            TransMessage tm = new TransMessage(encoder);
            // The entry is registered and its event reset before the packet is queued. A response
            // that arrives quickly can then be matched by setResponse and is not lost. Hashtable.Add
            // throws if the same message ID is already waiting.
            tm.manualEvent.Reset();
            waitAckPackets.Add(messageID, tm);

            try
            {
                MessageDispatcher.sendmq.Enqueue(encoder);
                sendManualResetEvent.Set();
                
            }
            catch (ThreadInterruptedException e)
            {
                Console.WriteLine(e.Message);
            }
            try
            {
                // The wait result is not checked; the decoder read below under the lock is null if
                // no reply came.
                tm.manualEvent.WaitOne(20000, true);
            }
            catch (ThreadInterruptedException e)
            {
                Console.WriteLine(e.Message);
            }
            DataPacketDecoder ret = null;
            lock (tm)
            {
                ret = tm.decoder;
            }
            // Removed in every case, so a reply arriving later finds no waiter and setResponse
            // drops it.
            waitAckPackets.Remove(messageID);
            return ret;
        }

        // is busy
        public bool isBusy()
        {
            // Reports true on every call.
            return true;
        }
    }
}
