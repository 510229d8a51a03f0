/*
 * Shows the picture of one friend or group chat message, found by the message id passed in. If the
 * file is already on disk, it is opened at once. Otherwise a worker thread queues a download
 * request under a fresh request id, and the panel waits for a download event that carries that id.
 * Every path ends in showpic; when it succeeds, the panel raises OnClosePic with the message id,
 * then closes and disposes itself. The worker writes msgid, and the event handlers read it on
 * other threads.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using IMComm.remotecall;
using IMComm;
using IMSys;
using System.Collections;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using IMJson;
using IMTalk.Handler;
using IMTalk.Chat;
using IMTalk.IMControls;


namespace IMTalk.Chat
{
    public partial class ShowPic : UCPanel
    {

        /// <summary>
        /// Subscribers get the message id when the panel closes itself after showing the picture,
        /// or when the close button is clicked. Adding and removing happen under a lock on the
        /// panel, so two concurrent subscriptions cannot overwrite each other's combined delegate.
        /// </summary>
        public event ClosePic OnClosePic
        {
            add
            {
                lock (this)
                {
                    closePicHandlers += value;
                }
            }
            remove
            {
                lock (this)
                {
                    closePicHandlers -= value;
                }
            }
        }

        private ClosePic closePicHandlers;
        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        private void onClosePic(string uid)
        {
            if (closePicHandlers != null)
            {
                this.closePicHandlers(uid);
            }
        }

        /// <summary>
        /// Message id from the constructor. It is used to reload the message record on every path
        /// and is passed to OnClosePic.
        /// </summary>
        private string objid = "";
        /// <summary>
        /// Chooses between the friend and group message tables in the constructor, in run and on
        /// reload.
        /// </summary>
        private DownFileType filetype;
        /// <summary>
        /// Holds the most recently started worker. A reload overwrites it, and closing aborts it.
        /// </summary>
        private Thread downloadThread;
        /// <summary>
        /// Request id created in run. It stays null until a download is queued, so events that
        /// arrive before then never match.
        /// </summary>
        private string msgid;
        /// <summary>
        /// Default name in the save dialog. It is assigned only on the group local-file path and is
        /// null everywhere else.
        /// </summary>
        private string picname;

        /// <summary>
        /// If the picture is already on disk it opens in the system viewer and this panel closes as
        /// soon as it is shown. Otherwise a worker requests the download and the panel waits for the
        /// matching event.
        /// </summary>
        public ShowPic(DownFileType _filetype, string uid)
        {
            InitializeComponent();
            // Centres the panel on the primary screen. For example, a panel 597 wide on a
            // 1920-wide screen gets x = (1920 − 597) / 2 = 661.
            this.Location = new System.Drawing.Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // Reading Handle creates the window, which is required before its class style can be
            // read and the drop-shadow bit ORed in.
            UCPanel.SetClassLong(this.Handle, UCPanel.GCL_STYLE, UCPanel.GetClassLong(this.Handle, UCPanel.GCL_STYLE) | UCPanel.CS_DropSHADOW);
            filetype = _filetype;
            this.objid = uid;
            // Only friend and group pictures are handled. Any other type leaves the loading image
            // on show and starts no worker.
            if (_filetype == DownFileType.FriendsPic)
            {
                IMTalkDB.DBObject.FriendMsg friemdmsg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(objid);

                // A picture sent from here is the local file CONTENT; a received one's CONTENT is
                // its downloaded thumbnail (ISDOWN 1), so its original is downloaded below.
                string local = Path.Combine(FileHandler.HeaderImagePath, friemdmsg.CONTENT);
                // Unless both conditions hold, the original is downloaded.
                if (friemdmsg.ISDOWN == 0 && File.Exists(local))
                {
                    // Opened once the caller has shown this panel.
                    this.Shown += delegate
                    {
                        if (!showpic(local)) return;
                        this.onClosePic(objid);
                        this.Close();
                        this.Dispose();
                    };
                    // Returning here skips starting the worker and subscribing to download events.
                    return;
                }

                // run does the database read and JSON parsing off the UI thread.
                this.downloadThread = new System.Threading.Thread(run);
                downloadThread.Start();
                // Both events go to one handler, which ignores every event whose request id is not
                // this panel's.
                DownFileTask.OnDownEvent += DownFileTask_OnDownEvent;
                DownFileTask.OnQueryFriendsPic += DownFileTask_OnDownEvent;
            }
            else if (_filetype == DownFileType.GroupPic)
            {
                IMTalkDB.DBObject.GmGid gmgid = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(objid);

                // A group picture with no JSON content has no download information, so its CONTENT
                // path is shown whether or not the file exists.
                if (string.IsNullOrEmpty(gmgid.JSONCONTENT) || (gmgid.ISDOWN == 0 && File.Exists(Path.Combine(FileHandler.HeaderImagePath, gmgid.CONTENT))))
                {
                    picname = gmgid.CONTENT;
                    this.Shown += delegate
                    {
                        if (!showpic(Path.Combine(FileHandler.HeaderImagePath, gmgid.CONTENT))) return;
                        this.onClosePic(objid);
                        this.Close();
                        this.Dispose();
                    };
                    return;
                }

                this.downloadThread = new System.Threading.Thread(run);
                downloadThread.Start();
                DownFileTask.OnGroupChatPic += DownFileTask_OnDownEvent;
                DownFileTask.OnDownEvent += DownFileTask_OnDownEvent;
            }
        }

        /// <summary>
        /// Shows the picture in this panel (so 另存为 saves it) and opens it in the system viewer;
        /// false when no viewer could be started, and the panel then stays open with the picture.
        /// </summary>
        private bool showpic(string filePathName)
        {
            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // a stored name could point outside the image folder. Such paths return false before
            // anything is loaded or started.
            if (!IsInsideFolder(FileHandler.HeaderImagePath, filePathName))
            {
                return false;
            }
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            // If getContentImg returns null, the image already shown is kept.
            pictureBox1.Image = FileHandler.getContentImg(filePathName) ?? pictureBox1.Image;
            Process showp = new Process();
            showp.StartInfo.FileName = filePathName;
            showp.StartInfo.Arguments = "rundl132.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
            showp.StartInfo.UseShellExecute = true;
            showp.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                showp.Start();
            }
            catch (Exception)
            {
                // Returning false keeps the panel open, showing the image loaded above.
                return false;
            }
            // Releases only the Process object; the program that opened the picture keeps running.
            showp.Close();
            return true;
        }

        /// <summary>
        /// Tells whether a path is the base folder or lies inside it, comparing full paths without
        /// regard to case. With root C:\img, C:\img\a.jpg passes and C:\img2\a.jpg fails, because
        /// the separator is appended before the prefix test. An empty baseDir means the current
        /// directory, and paths GetFullPath rejects give false.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
                string full = Path.GetFullPath(path);
                string trimmedRoot = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (string.Equals(full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), trimmedRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return full.StartsWith(trimmedRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Every open panel receives every download event, so matching the request id routes each
        /// result to the panel that asked for it.
        /// </summary>
        private void DownFileTask_OnDownEvent(int filetype, Hashtable hashtable)
        {
            string msgId = hashtable["msgid"].ToString();
            try
            {
                if (msgId.Equals(this.msgid))
                {
                    // The handler may run off the UI thread, so the display and close are
                    // marshalled to the panel's thread.
                    this.BeginInvoke(new SafeInvoke(delegate
                    {
                        if (!showpic(Path.Combine(FileHandler.HeaderImagePath, hashtable["filepath"].ToString()))) return;
                        this.onClosePic(objid);
                        this.Close();
                        this.Dispose();
                        return;
                    }));
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Reloads the record and parses its JSON content. When it has an "ab" entry, a download
        /// request is queued and the result returns through DownFileTask_OnDownEvent. Without one,
        /// the stored CONTENT file is shown directly. Failures in parsing or the database show a
        /// message box.
        /// </summary>
        private void run()
        {
            try
            {
                if (this.filetype == DownFileType.FriendsPic)
                {
                    IMTalkDB.DBObject.FriendMsg friemdmsg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(objid);
                    JObject jcontent = JObject.Parse(friemdmsg.JSONCONTENT);
                    if (jcontent["ab"] != null)
                    {
                        Hashtable hashtable = new Hashtable();
                        // The id is stored before the request is queued, so a reply cannot arrive
                        // before the handler can match it.
                        this.msgid = LYUUID.randomUUID();
                        hashtable.Add("fu", jcontent["ab"].ToString());
                        hashtable.Add("futype", 1);
                        hashtable.Add("filetype", 14);
                        hashtable.Add("usertype", 12);
                        hashtable.Add("msgid", this.msgid);
                        DownFileTask.downfileQueue.Enqueue(hashtable);
                        // The event is signalled only after the item is queued, so the consumer it
                        // wakes finds the request.
                        DownFileTask.downfileEvent.Set();
                        return;
                    }
                    else
                    {
                        // Runs on the UI thread because run executes on the worker.
                        this.BeginInvoke(new SafeInvoke(delegate
                        {
                            if (!showpic(Path.Combine(FileHandler.HeaderImagePath, friemdmsg.CONTENT))) return;
                            this.onClosePic(objid);
                            this.Close();
                            this.Dispose();
                            return;
                        }));
                    }
                }
                else if (this.filetype == DownFileType.GroupPic)
                {
                    IMTalkDB.DBObject.GmGid gg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(objid);
                    JObject jcontent = JObject.Parse(gg.JSONCONTENT);

                    if (jcontent["ab"] != null)
                    {

                        Hashtable hashtable = new Hashtable();
                        this.msgid = LYUUID.randomUUID();
                        hashtable.Add("fu", jcontent["ab"].ToString());
                        hashtable.Add("futype", 1);
                        hashtable.Add("filetype", 14);
                        hashtable.Add("usertype", (int)IMTalk.Context.userType.group);
                        hashtable.Add("msgid", this.msgid);
                        DownFileTask.downfileQueue.Enqueue(hashtable);
                        DownFileTask.downfileEvent.Set();
                        return;
                    }
                    else
                    {
                        this.BeginInvoke(new SafeInvoke(delegate
                        {
                            if (!showpic(Path.Combine(FileHandler.HeaderImagePath, gg.CONTENT))) return;
                            this.onClosePic(objid);
                            this.Close();
                            this.Dispose();
                            return;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("下载异常");
            }
        }

        /// <summary>
        /// The picture box's mouse events are passed to the panel's own handlers, so pressing on
        /// the picture acts like pressing on the panel.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Stops a worker that is still running when the panel closes, and ignores any failure in
        /// doing so.
        /// </summary>
        private void ShowPic_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.downloadThread != null)
                {
                    this.downloadThread.Abort();
                }
            }
            catch (Exception)
            {
            }
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Unlike the automatic paths, the close button closes the panel without calling Dispose.
        /// </summary>
        private void PBClose_Click(object sender, EventArgs e)
        {
            this.onClosePic(objid);
            this.Close();
        }

        /// <summary>
        /// The red highlight is cleared on MouseUp rather than when the pointer leaves.
        /// </summary>
        private void PBMin_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            this.PBMin.BackColor = System.Drawing.Color.Red;
        }

        private void PBMin_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void PBMin_MouseUp(object sender, MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
        }

        private void PBClose_MouseUp(object sender, MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            this.PBClose.BackColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Saves whatever pictureBox1 shows, which is the loading image until showpic has run.
        /// FilterIndex is 1-based, so 2 preselects Bmp. Image.Save without a format writes the
        /// image's own format, or PNG if it has no encoder, so the filter only sets the extension.
        /// </summary>
        private void 另存为ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = picname;
            saveFileDialog1.Filter = "Jpg 图片|*.jpg|Bmp 图片|*.bmp|Gif 图片|*.gif|Png 图片|*.png|Wmf  图片|*.wmf";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    pictureBox1.Image.Save(saveFileDialog1.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("保存失败");
                }
            }
        }

        /// <summary>
        /// Replaces the picture with the loading image and deletes the cached file named by the
        /// last '/' segment of "ab"; for example, x/y/p.jpg gives p.jpg. It then reruns run to
        /// request a new download. If any step in the try fails, the worker is still started.
        /// </summary>
        private void 重新加载ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (filetype == DownFileType.FriendsPic)
            {
                IMTalkDB.DBObject.FriendMsg friemdmsg = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(objid);
                try
                {
                    pictureBox1.Image.Dispose();
                    pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
                    pictureBox1.Image = IMTalk.Properties.Resources.loding;

                    JObject jcontent = JObject.Parse(friemdmsg.JSONCONTENT);
                    string str = jcontent["ab"].ToString();
                    string[] strs = str.Split('/');
                    string imgName = strs[strs.Length - 1];
                    FileHandler.deleterContentImg(imgName);
                }
                catch (Exception ex)
                {
                }

                this.downloadThread = new System.Threading.Thread(run);
                downloadThread.Start();
            }
            else if (filetype == DownFileType.GroupPic)
            {
                IMTalkDB.DBObject.GmGid gmgid = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(objid);
                try
                {
                    pictureBox1.Image.Dispose();
                    pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
                    pictureBox1.Image = IMTalk.Properties.Resources.loding;

                    JObject jcontent = JObject.Parse(gmgid.JSONCONTENT);
                    string str = jcontent["ab"].ToString();
                    string[] strs = str.Split('/');
                    string imgName = strs[strs.Length - 1];
                    FileHandler.deleterContentImg(imgName);
                }
                catch (Exception ex)
                {
                }

                this.downloadThread = new System.Threading.Thread(run);
                downloadThread.Start();

            }
        }
    }
}
