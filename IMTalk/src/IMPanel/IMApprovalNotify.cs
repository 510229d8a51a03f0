/*
 * Shows the stored friend-verification requests as a vertical list of UCApproval rows and lets the
 * user accept or refuse each one. Init loads the records once, stacks one row per record in the
 * scrolling panel, and keeps the rows whose record was unread at load in ucpprovalHashTable. An
 * accept or refuse sends the decision to the server through AddApproval. Only when the server
 * acknowledges it are the row disabled, its text extended and the record saved as read in a
 * transaction. Accepting also calls agreeFriends, which fetches the requester's profile and saves
 * them locally as a contact.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using IMComm;
using Lanletec.EAP.DB.SQLite;
using IMTalk.IMPanel;
using Newtonsoft.Json.Linq;
using IMComm.client;
using IMComm.model;
using System.IO;
using IMSys;
using MIVATIX.DBComm;
using IMComm.database;
using IMComm.remotecall;


namespace IMTalk.IMPanel
{
    public partial class IMApprovalNotify : UCPanel
    {
        /// <summary>
        /// Keyed by the record's UID as a string and holding only rows whose record was unread at
        /// load. Entries are added only in Init; the double-click handler reads it with the string
        /// its event passes.
        /// </summary>
        public Hashtable ucpprovalHashTable= new Hashtable();
        /// <summary>
        /// The steps run in a fixed order: create the controls, add the rows and widen the form,
        /// centre it on the primary screen, then set the window class style and the title.
        /// </summary>
        public IMApprovalNotify()
        {
            // Must run before Init, which reads panelControl.Width and adds rows to
            // panelControl.Controls.
            InitializeComponent();
            // The rows come first, since the window widens to their width.
            Init();
            // Uses Width and Height once InitializeComponent and the rows have set the size.
            this.Location = new System.Drawing.Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
                   (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // ORs the drop-shadow bit into the class style read back through GetClassLong, so the
            // class's other style bits are kept. Reading Handle creates the window handle if it
            // does not exist yet.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("好友审批");
        }

        /// <summary>
        /// Lays out one row per record in the order the DAO returns them. An empty list adds no
        /// rows and leaves the form's width unchanged.
        /// </summary>
        private void Init()
        {
            verifylst = IMTalkDBDAO.BizDb.DaoVerify.getVerifylst();
            for (int i = 0; i < verifylst.Count; i++)
            {
                // The row shows the requester, the request's time and its message; handled rows are
                // disabled below by READED.
                UCApproval approval = new UCApproval(verifylst[i]);
                // The window widens to the width the row is drawn for. Rows are 20 pixels narrower
                // than the auto-scrolling panel, which keeps them clear of its vertical scroll bar.
                if (i == 0)
                {
                    // Runs only for the first row. For example, a 300-pixel row and a 279-pixel
                    // panel add 300 + 20 - 279 = 41 to the form. The panel is anchored left and
                    // right, so it grows to 320, and each row is then set to 300.
                    this.Width += approval.Width + 20 - panelControl.Width;
                }
                approval.setwidth(panelControl.Width - 20);
                // Rows are placed by index times the row's own height. With 70-pixel rows, the row
                // at index 2 sits at y = 140.
                approval.Location = new System.Drawing.Point(0, approval.Height * i);
                approval.onAgree += new OnAgree(ucApproval_onAgree);
                approval.onRefuse += new OnRefuse(ucApproval_onRefuse);
                approval.OnDoubleClick += new DoubleClick(ucApproval_OnDoubleClick);
                // Records already handled get a disabled row and stay out of the table, so a
                // double-click never updates them.
                if (verifylst[i].READED !=0)
                {
                    approval.setbtnStatus(false);
                }
                else
                {
                    // Hashtable.Add throws on an existing key, so a second unread record with the
                    // same UID would end Init at that point.
                    ucpprovalHashTable.Add(verifylst[i].UID.ToString(), approval);
                }
                this.panelControl.Controls.Add(approval);
            }
        }

        /// <summary>
        /// Set only by Init and read only there.
        /// </summary>
        List<Verify> verifylst;
        /// <summary>
        /// Opens the sender's details modally, then reloads the request. The row is disabled and its
        /// text changes only if the record is now marked read and the row is still in the table. Any
        /// failure is dropped silently.
        /// </summary>
        void ucApproval_OnDoubleClick(string acc)
        {
            try
            {
                AddFriendsInfo addInfo = new AddFriendsInfo(acc);
                addInfo.ShowDialog();

                // The record is reloaded after the modal dialog closes, so its READED value
                // reflects anything recorded while the dialog was open.
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(acc);
                if (sysnotify.READED != 0)
                {
                    // The Hashtable indexer returns null for an absent key, which the null check
                    // below handles.
                    UCApproval approval = (UCApproval)ucpprovalHashTable[acc];
                    if (approval!=null)
                    {
                        approval.setbtnStatus(false);
                        approval.SetText(sysnotify.VFD);
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
        }

        /// <summary>
        /// obj is the row that raised the event and acc is passed straight to loadSysNotify. The
        /// server is asked first; the row and the database change only when AddApproval returns a
        /// positive count.
        /// </summary>
        void ucApproval_onRefuse(object obj, string acc)
        {
            try
            {
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(acc);
                // ac 1 sends a refusal and ac 0 an acceptance.
                long num = AddApproval(sysnotify, 1);
                if (num > 0)
                {
                    sysnotify.VFD += "\r\n已经拒绝";
                    UCApproval ucAppro = (UCApproval)obj;
                    ucAppro.setbtnStatus(false);
                    ucAppro.SetText(sysnotify.VFD);
                    // Marking the record read makes the next Init show this row with its buttons
                    // disabled; STATUS 2 marks it refused.
                    sysnotify.READED = 1;
                    sysnotify.STATUS = 2;
                    // Begin, update and commit run as one unit. A failure is rolled back and
                    // ignored, while the row keeps its disabled state and new text.
                    // ReleaseTransaction runs in every case.
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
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
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Follows the same steps as ucApproval_onRefuse, but sends ac 0 and marks the record read
        /// without changing STATUS.
        /// </summary>
        void ucApproval_onAgree(object obj, string acc)
        {
            try
            {
                Verify sysnotify = IMTalkDBDAO.BizDb.DaoVerify.loadSysNotify(acc);
                long num = AddApproval(sysnotify, 0);
                if (num > 0)
                {
                    sysnotify.VFD += "\r\n已经同意";
                    UCApproval ucAppro = (UCApproval)obj;
                    ucAppro.setbtnStatus(false);
                    ucAppro.SetText(sysnotify.VFD);
                    sysnotify.READED = 1;
                    try
                    {
                        IMTalkDBDAO.BizDb.BeginTransaction();
                        IMTalkDBDAO.BizDb.DaoVerify.updateForUUid(sysnotify);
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
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 添加好友审批
        /// </summary>
        /// <param name="sysnotify"></param>
        /// <param name="ac"></param>
        /// <returns></returns>
        private long AddApproval(Verify sysnotify, int ac)
        {
            // Returns 1 only for ak "0", after showing a message box; another ak, no PUBACK or an
            // unencrypted reply returns 0.
            try
            {

                // The same random ID goes into the "oi" field and into setMessageID.
                String messageID = LYUUID.randomUUID();
                JObject sendJson = new JObject();
                sendJson.Add("oi", messageID);
                // The request has the form {"oi": id, "cd": 15, "ct": {"ac": ac, "rui": FROMUID}}.
                sendJson.Add("cd", 15);

                JObject tempJson = new JObject();
                tempJson.Add("ac", ac);
                tempJson.Add("rui", sysnotify.FROMUID);
                sendJson.Add("ct", tempJson);

                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, sendJson, null);
                // The JSON is encrypted with the current session's AES key and IV before it is
                // sent.
                encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(messageID);
                // Returns the decoded reply, or null. A null reply, a reply that is not PUBACK, or
                // a reply that is not encrypted is thrown below and turned into 0 by the catch.
                DataPacketDecoder rdp = MessageDispatcher.transMessage(encoder);

                if (rdp == null || rdp.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!rdp.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject recvJson = rdp.getJObject();
                if (recvJson["ak"] != null && recvJson["ak"].ToString().Equals("0"))
                {
                    JObject msg = JObject.Parse(recvJson["ct"].ToString());
                    // Stays 0 when the reply has no "si". A non-numeric "si" throws before
                    // agreeFriends runs, so no contact is saved and 0 is returned.
                    int session = 0;
                    if (msg["si"] != null)
                    {
                        session = Convert.ToInt32(msg["si"].ToString());
                    }
                    // Only an acceptance saves the contact.
                    if (ac == 0)
                    {
                        // The session ID from this reply is stored with the new contact.
                        agreeFriends(sysnotify.FROMUID, session);
                        MessageBox.Show("用户添加成功", "提示");
                    }
                    else
                    {
                        MessageBox.Show("已拒绝", "提示");
                    }

                }
                else
                {
                    // A reply without "ad" throws here instead, so 0 is returned without a message
                    // box.
                    MessageBox.Show("用户添加失败" + recvJson["ad"].ToString(), "提示");
                    return 0;
                }
            }
            catch (Exception e)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Requests the user's profile with cd 207 and builds a User and a Contacter from the
        /// reply's "ct". Any failure ends the method silently, and in that case nothing is saved.
        /// </summary>
        private void agreeFriends(long uid,int session)
        {
            try
            {
                String messageID = LYUUID.randomUUID();
                /**
                 * 好友资料获取
                 */
                JObject sendJson = new JObject();
                sendJson.Add("oi", messageID);
                sendJson.Add("cd", 207);

                JObject tempJson = new JObject();
                tempJson.Add("uid", uid);
                sendJson.Add("ct", tempJson);

                DataPacketEncoder encoder = new DataPacketEncoder(MessageType.PUBLISH, false, sendJson, null);
                encoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                encoder.setMessageID(messageID);
                DataPacketDecoder rdp = MessageDispatcher.transMessage(encoder);

                if (rdp == null || rdp.getMessageType() != MessageType.PUBACK)
                {
                    throw new IOException("服务器连接哪去了！");
                }
                if (!rdp.isEncrypt())
                {
                    throw new IOException("必须加密，不加密关闭！");
                }
                JObject recvJson = rdp.getJObject();
                if (recvJson["ak"] != null && recvJson["ak"].ToString().Equals("0"))
                {
                    //传进来的json
                    String msgID = recvJson["oi"].ToString();
                    // A reply without "ct" throws here and saves nothing.
                    JObject msgJson = JObject.Parse(recvJson["ct"].ToString());
                    if (msgJson == null)
                    {
                        throw new IOException("获取我的用户信息无属性ct");
                    }
                    User user = new User();
                    user.setUserID(uid);
                    // Calling ToString on a missing "nm", "acc" or "ph" throws, which ends the
                    // method through the catch. So these three fields are required, while the
                    // fields checked for null are optional.
                    user.setNick(msgJson["nm"].ToString());
                    if (user.getNick() == null)
                    {
                        throw new IOException("获取我的用户信息无属性nm");
                    }
                    user.setAccount(msgJson["acc"].ToString());
                    if (user.getAccount() == null)
                    {
                        throw new IOException("获取我的用户信息无属性acc");
                    }
                    if (msgJson["sex"] != null)
                    {
                        user.setSex(msgJson["sex"].ToString());
                    }
                    user.setPhone(msgJson["ph"].ToString());
                    if (user.getPhone() == null)
                    {
                        throw new IOException("获取我的用户信息无属性ph");
                    }
                    if (msgJson["em"] != null)
                    {
                        user.setEmail(msgJson["em"].ToString());
                    }
                    if (msgJson["au"] != null)
                    {
                        user.setAvatar(msgJson["au"].ToString());

                        // The download item carries the avatar reference, its size type, a user
                        // type and the account. It is queued before the event is set, so whatever
                        // the event wakes finds it already in the queue.
                        Hashtable hash = new Hashtable();
                        hash.Add("fu", msgJson["au"].ToString());
                        hash.Add("futype", 1);//type 2大 1小
                        hash.Add("usertype", 7);
                        hash.Add("acc", msgJson["acc"].ToString());
                        DownFileTask.downfileQueue.Enqueue(hash);
                        DownFileTask.downfileEvent.Set();
                    }
                    // Falls back to "hw" only when the reply has no "ln" and the new User has no
                    // language yet.
                    if (msgJson["ln"] != null)
                    {
                        user.setLanguage(msgJson["ln"].ToString());
                    }
                    else if (user.getLanguage() == null)
                    {
                        user.setLanguage("hw");
                    }
                    if (msgJson["dp"] != null)
                    {
                        // A non-numeric "dp" throws here, so no contact is saved.
                        user.setDeptID(long.Parse(msgJson["dp"].ToString()));
                    }
                    if (msgJson["sn"] != null)
                    {
                        user.setSignInfo(msgJson["sn"].ToString());
                    }
                    // The session comes from AddApproval and is 0 when that reply had no "si".
                    Contacter contacter = new Contacter();
                    contacter.setFriendID(user.getUserID());
                    contacter.setSessionID(session);
                    contacter.setUser(user);
                    LocalData.saveContacter(contacter);
                }
            }
            catch (Exception e)
            {
                return;
            }
        }

        private void IMApprovalNotify_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Re-raises the panel's mouse events as the form's own, so the form reacts to presses and
        /// moves over the list too. e is passed unchanged, so its coordinates stay relative to the
        /// panel, not the form.
        /// </summary>
        private void panel2_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void panel2_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        private void panel2_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }
        #region 最小化按钮颜色
        private void PBMin_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Red while the pointer is over the minimize box; the matching MouseLeave handler restores
        /// transparency.
        /// </summary>
        private void PBMin_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pB = (PictureBox)sender;

            PBMin.BackColor = Color.Red;
        }

        private void PBMin_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pB = (PictureBox)sender;

            PBMin.BackColor = Color.Transparent;

        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pB = (PictureBox)sender;

            PBClose.BackColor = Color.Transparent;
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pB = (PictureBox)sender;

            PBClose.BackColor = Color.Red;
        }

        /// <summary>
        /// Disposing the form destroys its window instead of hiding it.
        /// </summary>
        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }
        #endregion
        #region 清空数据列表
        /// <summary>
        /// Removes every row from the panel, then deletes every verification record in one
        /// transaction. A failed delete is rolled back and swallowed. The success message follows
        /// the inner try, so it appears whether the delete committed or was rolled back.
        /// </summary>
        private void gbtnclear_Click(object sender, EventArgs e)
        {
            try
            {
                panelControl.Controls.Clear();
                try
                {
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    IMTalkDBDAO.BizDb.DaoVerify.DeleteAll();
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
                MessageBox.Show("数据删除成功", "数据删除");
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
