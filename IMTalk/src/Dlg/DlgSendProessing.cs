/*
 * Has two modes chosen by constructor. On Load the dialog subscribes to DownFileTask's three
 * static events. It then puts one hashtable on the upload or download queue and signals that
 * queue's event. The handlers pick out this dialog's item and post the close through BeginInvoke.
 * FormClosed removes all three subscriptions, which ties the lifetime of the subscriptions to the
 * dialog being open.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IMComm.remotecall;
using IMJson;
using IMSys;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 文件传输进度。With a path it uploads the file through DownFileTask's upload queue, shows the
    /// progress, and closes with OK once Fileurl holds the file's URL. With (content, msgid) it
    /// downloads a received file (content is its URL, the message's CONTENT) into
    /// FileHandler.HeaderImagePath and raises ondownfile(msgid, path) before closing with OK.
    /// DownFileTask's events are static: they are subscribed only while the dialog is open, and
    /// only this dialog's item (its mid, or the msgid of the download) is taken from them.
    /// </summary>
    public class DlgSendProessing : UCPanel
    {
        /// <summary>URL of the uploaded file; null until the upload is done.</summary>
        public string Fileurl;

        public event OnDownFile ondownfile;

        private string path;
        private string mid;
        private string content;
        private string msgid;

        private Label label2;
        private Label lblName;
        private ProgressBar proBar;
        private PictureBox pictureBox2;
        private Panel panel1;
        private Button gbtnCanel;

        public DlgSendProessing(string _path)
        {
            InitializeComponent();
            path = _path;
            // A fresh UUID tags this upload, so its progress and completion can be told apart from
            // other uploads on the shared static events.
            mid = LYUUID.randomUUID();
            label2.Text = "发送文件";
            lblName.Text = Path.GetFileName(path);
        }

        public DlgSendProessing(string _content, string _msgid)
        {
            InitializeComponent();
            content = _content;
            msgid = _msgid;
            label2.Text = "接收文件";
            lblName.Text = "正在下载...";
            // A download reports no progress, only its end.
            proBar.Style = ProgressBarStyle.Marquee;
        }

        private void DlgSendProessing_Load(object sender, EventArgs e)
        {
            // The handlers are attached before anything is queued, so an item that finishes
            // quickly cannot report before the dialog is listening.
            DownFileTask.OnUpLoadFilePro += DownFileTask_OnUpLoadFilePro;
            DownFileTask.OnUpLoadEvent += DownFileTask_OnUpLoadEvent;
            DownFileTask.OnDownEvent += DownFileTask_OnDownEvent;
            Hashtable ht = new Hashtable();
            if (path != null)
            {
                ht.Add("filetype", "");
                ht.Add("filepath", path);
                ht.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                ht.Add("mid", mid);
                // The item is queued before the event is signalled, so it is already in the queue
                // when the signal is given.
                DownFileTask.uploadfile.Enqueue(ht);
                DownFileTask.uploadfileEvent.Set();
            }
            else
            {
                // usertype 12 with filetype DownFRIFile only reports the file name (no database
                // change), through OnDownEvent(12).
                ht.Add("msgid", msgid);
                ht.Add("fu", content);
                ht.Add("futype", 2);
                ht.Add("usertype", 12);
                ht.Add("filetype", (int)CONST.emun_filedir.DownFRIFile);
                DownFileTask.downfileQueue.Enqueue(ht);
                DownFileTask.downfileEvent.Set();
            }
        }

        private void DlgSendProessing_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The events are static and would otherwise keep this closed dialog referenced and
            // keep calling its handlers.
            DownFileTask.OnUpLoadFilePro -= DownFileTask_OnUpLoadFilePro;
            DownFileTask.OnUpLoadEvent -= DownFileTask_OnUpLoadEvent;
            DownFileTask.OnDownEvent -= DownFileTask_OnDownEvent;
        }

        private void DownFileTask_OnUpLoadFilePro(string _mid, int provalue)
        {
            if (_mid == mid)
            {
                // BeginInvoke posts the update to the dialog's thread without waiting. proBar
                // keeps its default 0–100 range, so a provalue outside it makes the Value setter
                // throw.
                BeginInvoke(new SafeInvoke(() => proBar.Value = provalue));
            }
        }

        private void DownFileTask_OnUpLoadEvent(string msg, string url)
        {
            // A finished upload reports its mid; a failed one reports the error text.
            if (msg == mid)
            {
                // Fileurl is set before the close is posted, so it is already filled when the
                // caller reads it after an OK result.
                Fileurl = url;
                BeginInvoke(new SafeInvoke(() => DialogResult = DialogResult.OK));
            }
        }

        private void DownFileTask_OnDownEvent(int filetype, Hashtable ht)
        {
            // The msgid comparison is done on strings; appending "" turns a missing msgid into "",
            // which only matches an empty msgid. A filetype other than 12, or a missing filepath,
            // is ignored.
            if (filetype == 12 && ht["filepath"] != null && ht["msgid"] + "" == msgid)
            {
                if (ondownfile != null)
                {
                    // ondownfile is raised directly on the thread that raised OnDownEvent, not
                    // through BeginInvoke, and before the close is posted. The full path joins
                    // HeaderImagePath with the reported file name.
                    ondownfile(msgid, Path.Combine(FileHandler.HeaderImagePath, ht["filepath"].ToString()));
                }
                BeginInvoke(new SafeInvoke(() => DialogResult = DialogResult.OK));
            }
        }

        private void gbtnCanel_Click(object sender, EventArgs e)
        {
            // Cancelling does not take the item off the queue; once the dialog closes, that item's
            // later events are simply no longer received here.
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.proBar = new System.Windows.Forms.ProgressBar();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbtnCanel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(19, 8);
            this.label2.Size = new System.Drawing.Size(250, 24);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(315, 8);
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.Click += new System.EventHandler(this.gbtnCanel_Click);
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Location = new System.Drawing.Point(20, 12);
            this.lblName.Size = new System.Drawing.Size(310, 22);
            // 
            // proBar
            // 
            this.proBar.Location = new System.Drawing.Point(20, 40);
            this.proBar.Size = new System.Drawing.Size(310, 18);
            // 
            // gbtnCanel
            // 
            this.gbtnCanel.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnCanel.FlatAppearance.BorderSize = 0;
            this.gbtnCanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnCanel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnCanel.ForeColor = System.Drawing.Color.White;
            this.gbtnCanel.Location = new System.Drawing.Point(135, 70);
            this.gbtnCanel.Name = "gbtnCanel";
            this.gbtnCanel.Size = new System.Drawing.Size(80, 28);
            this.gbtnCanel.Text = "取  消";
            this.gbtnCanel.UseVisualStyleBackColor = false;
            this.gbtnCanel.Click += new System.EventHandler(this.gbtnCanel_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Controls.Add(this.proBar);
            this.panel1.Controls.Add(this.gbtnCanel);
            this.panel1.Location = new System.Drawing.Point(1, 40);
            this.panel1.Size = new System.Drawing.Size(348, 109);
            // 
            // DlgSendProessing
            // 
            this.BackColor = System.Drawing.Color.FromArgb(206, 233, 254);
            this.ClientSize = new System.Drawing.Size(350, 150);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label2);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DlgSendProessing";
            this.Load += new System.EventHandler(this.DlgSendProessing_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgSendProessing_FormClosed);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
