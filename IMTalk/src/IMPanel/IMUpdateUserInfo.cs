/*
 * Edits the signed-in user's profile and sends the changes to the server in up to three calls,
 * then stores the same User object in the local database. The constructor fills the controls from
 * IMSocketContext's current user. The OK handler compares each control with that object and sends
 * only the differences. It copies the accepted values back into the object and gathers every
 * failure into one message. A new avatar is saved as a PNG and queued on DownFileTask. The handler
 * then waits on a ManualResetEvent, which the static upload event signals for the matching mid.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IMComm;
using IMComm.remotecall;
using IMSys;
using IMTalk.Dlg;
using IMTalk.IMControls;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using Newtonsoft.Json.Linq;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// 个人资料: edits the own profile. OK sends what changed: the nickname (cd 305), sex, phone,
    /// e-mail, language and signature (cd 303), and a new avatar (uploaded through DownFileTask,
    /// then cd 301, and IMSocketContext.isimg set). The current user's row follows in the database
    /// and in IMSocketContext.GetCurrentUser.CurrentUser.
    /// </summary>
    public class IMUpdateUserInfo : UCPanel
    {
        /// <summary>Language codes, in the order of cbbLn.</summary>
        private static readonly string[] lns = { "hw", "mgw", "zw", "www", "hsw", "cxw", "lw", "zhw" };

        /// <summary>
        /// Holds the values the server last accepted. OK compares each control against these values
        /// to decide what to send.
        /// </summary>
        private User user;
        /// <summary>
        /// Set when HeadImageForm returns OK. It is cleared only after the server accepts the
        /// avatar, so a failed upload is tried again on the next OK.
        /// </summary>
        private bool avaFlag;
        /// <summary>
        /// Identifies the current upload. The event handler accepts a URL only when the event
        /// carries this value.
        /// </summary>
        private string uploadmid;
        private string uploadurl;
        /// <summary>
        /// Signalled by DownFileTask_OnUpLoadEvent once the URL for uploadmid arrives. The OK
        /// handler blocks on it.
        /// </summary>
        private ManualResetEvent uploadresertevent = new ManualResetEvent(false);

        private Label label2;
        private PictureBox pictureBox2;
        private PictureBox picHead;
        private Button gbtnHead;
        private TextBox txtNick;
        private ComboBox cbbSex;
        private TextBox txtPhone;
        private TextBox txtEmail;
        private ComboBox cbbLn;
        private TextBox txtSign;
        private Panel panel1;
        private Button gBtnOK;
        private Button gbtnCancel;

        public IMUpdateUserInfo()
        {
            InitializeComponent();
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            user = IMSocketContext.GetCurrentUser.CurrentUser;
            foreach (string ln in lns)
            {
                cbbLn.Items.Add(IMTalkHelper.GetLn(ln));
            }
            txtNick.Text = user.NICK;
            // SEX "2" selects the second item (女). Any other value, null included, selects the
            // first (男).
            cbbSex.SelectedIndex = "2".Equals(user.SEX) ? 1 : 0;
            txtPhone.Text = user.PHONE;
            txtEmail.Text = user.EMAIL;
            // IndexOf returns -1 for a null or unknown code, and Max turns that into 0, the first
            // language.
            cbbLn.SelectedIndex = Math.Max(0, Array.IndexOf(lns, user.LANGUAGE));
            txtSign.Text = user.SIGNINFO;
            picHead.Image = FileHandler.GetImg(user.AVATARD, VarType.User);
        }

        private void gbtnHead_Click(object sender, EventArgs e)
        {
            GG2014.HeadImageForm headImageForm = new GG2014.HeadImageForm(picHead.Image, VarType.User);
            if (headImageForm.ShowDialog() == DialogResult.OK)
            {
                picHead.Image = headImageForm.CurrentImage;
                avaFlag = true;
            }
        }

        private void DownFileTask_OnUpLoadEvent(string msg, string url)
        {
            // The event is static and shared by every upload, so events whose mid differs from the
            // current one are ignored.
            if (msg == uploadmid)
            {
                uploadurl = url;
                uploadresertevent.Set();
            }
        }

        private void gBtnOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtNick.Text.Trim()))
            {
                MessageBox.Show("昵称不能为空");
                return;
            }
            string errMsg = "";
            // The nickname is compared untrimmed. The trim above is used only to reject a nickname
            // that is empty or only spaces.
            if (!txtNick.Text.Equals(user.NICK))
            {
                try
                {
                    JObject ct = new JObject();
                    ct.Add("nm", txtNick.Text);
                    JObject back = DlgUserInfo.send(305, ct);
                    // Appending "" turns a missing or null token into "" and a numeric 0 into "0".
                    // Only a reply whose ak is 0 counts as success.
                    if ("0".Equals(back["ak"] + ""))
                        user.NICK = txtNick.Text;
                    else
                        errMsg += " 昵称：" + back["ad"];
                }
                catch (Exception)
                {
                    errMsg += " 昵称：异常";
                }
            }
            // Only the fields that changed are sent.
            JObject info = new JObject();
            // The combo text is compared with the display text GetSex gives for the stored code.
            // For phone, e-mail and signature below, a null stored value counts as "".
            if (cbbSex.Text != IMTalkHelper.GetSex(user.SEX))
                info.Add("sex", cbbSex.SelectedIndex == 1 ? "2" : "1");
            if (txtPhone.Text != (user.PHONE ?? ""))
                info.Add("ph", txtPhone.Text);
            if (txtEmail.Text != (user.EMAIL ?? ""))
                info.Add("em", txtEmail.Text);
            if (lns[cbbLn.SelectedIndex] != user.LANGUAGE)
                info.Add("ln", lns[cbbLn.SelectedIndex]);
            if (txtSign.Text != (user.SIGNINFO ?? ""))
                info.Add("sn", txtSign.Text);
            if (info.Count > 0)
            {
                try
                {
                    JObject back = DlgUserInfo.send(303, info);
                    if ("0".Equals(back["ak"] + ""))
                    {
                        // On success all five fields are copied from the controls, not only the
                        // ones that were sent.
                        user.SEX = cbbSex.SelectedIndex == 1 ? "2" : "1";
                        user.PHONE = txtPhone.Text;
                        user.EMAIL = txtEmail.Text;
                        user.LANGUAGE = lns[cbbLn.SelectedIndex];
                        user.SIGNINFO = txtSign.Text;
                    }
                    else
                        errMsg += " 资料：" + back["ad"];
                }
                catch (Exception)
                {
                    errMsg += " 资料：异常";
                }
            }
            if (avaFlag)
            {
                try
                {
                    // A new mid on every attempt keeps a late event from an earlier attempt from
                    // being taken as this upload's result.
                    uploadmid = LYUUID.randomUUID();
                    uploadurl = null;
                    // Reset before queuing, so a signal left over from before cannot end the wait
                    // early.
                    uploadresertevent.Reset();
                    Hashtable upinfo = new Hashtable();
                    // A non-empty filetype marks the upload as an avatar ("av").
                    upinfo.Add("filetype", "1");
                    upinfo.Add("filepath", FileHandler.saveImg(picHead.Image, uploadmid, "png"));
                    upinfo.Add("userid", IMSocketContext.GetCurrentUser.UserID);
                    upinfo.Add("mid", uploadmid);
                    // The handler is attached before the job is queued, so the completion event
                    // cannot fire while nothing is listening.
                    DownFileTask.OnUpLoadEvent += DownFileTask_OnUpLoadEvent;
                    DownFileTask.uploadfile.Enqueue(upinfo);
                    DownFileTask.uploadfileEvent.Set();
                    // Waits at most 15 000 ms. On a timeout uploadurl is still null, the
                    // IOException below is thrown, and the catch adds " 头像：异常".
                    uploadresertevent.WaitOne(15000);
                    if (string.IsNullOrEmpty(uploadurl))
                    {
                        throw new IOException("上传头像失败");
                    }
                    JObject ct = new JObject();
                    ct.Add("avu", uploadurl);
                    JObject back = DlgUserInfo.send(301, ct);
                    if ("0".Equals(back["ak"] + ""))
                    {
                        // AVATARD is the local file saveImg wrote; AVATAR the uploaded URL.
                        user.AVATARD = uploadmid + ".png";
                        user.AVATAR = uploadurl;
                        // This flag is set only when the server accepts the new avatar URL.
                        IMSocketContext.isimg = true;
                        avaFlag = false;
                    }
                    else
                        errMsg += " 头像：" + back["ad"];
                }
                catch (Exception)
                {
                    errMsg += " 头像：异常";
                }
                finally
                {
                    // Detaches the handler on every path, so repeated OK clicks do not stack
                    // handlers on the static event.
                    DownFileTask.OnUpLoadEvent -= DownFileTask_OnUpLoadEvent;
                }
            }
            // user is the current user's own object, so the context follows with the database.
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // Runs even when some server calls failed. The row then holds only the fields that
                // were accepted, because the others were not copied into user.
                IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMLog.Log.Error("更新个人资料失败", ex);
                errMsg += " 保存失败";
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            // The context's Signature is taken from user.SIGNINFO whether or not the save
            // succeeded.
            IMSocketContext.GetCurrentUser.Signature = user.SIGNINFO;
            if (String.IsNullOrEmpty(errMsg))
            {
                MessageBox.Show("修改成功");
                // Setting DialogResult closes the modal form, and that happens only when errMsg is
                // empty. On any failure the form stays open.
                this.DialogResult = DialogResult.OK;
            }
            else
                MessageBox.Show("修改失败：" + errMsg);
        }

        private void gbtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Passes the panel's mouse events to the form's own OnMouseDown/Move/Up, so whatever the
        /// base form does with them also works over the panel.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.picHead = new System.Windows.Forms.PictureBox();
            this.gbtnHead = new System.Windows.Forms.Button();
            this.txtNick = new System.Windows.Forms.TextBox();
            this.cbbSex = new System.Windows.Forms.ComboBox();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.cbbLn = new System.Windows.Forms.ComboBox();
            this.txtSign = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gBtnOK = new System.Windows.Forms.Button();
            this.gbtnCancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            System.Drawing.Font font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label2.Location = new System.Drawing.Point(19, 8);
            this.label2.Size = new System.Drawing.Size(200, 24);
            this.label2.Text = "个人资料";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(335, 8);
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.Click += new System.EventHandler(this.gbtnCancel_Click);
            // 
            // picHead
            // 
            this.picHead.Location = new System.Drawing.Point(86, 10);
            this.picHead.Size = new System.Drawing.Size(68, 68);
            this.picHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // gbtnHead
            // 
            this.gbtnHead.Font = font;
            this.gbtnHead.Location = new System.Drawing.Point(180, 30);
            this.gbtnHead.Name = "gbtnHead";
            this.gbtnHead.Size = new System.Drawing.Size(104, 29);
            this.gbtnHead.Text = "上传头像";
            this.gbtnHead.Click += new System.EventHandler(this.gbtnHead_Click);
            // 
            // 昵称 … 签名: a label and a box on each row
            // 
            this.cbbSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbSex.Items.AddRange(new object[] { "男", "女" });
            this.cbbLn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtNick.MaxLength = 10;
            this.txtNick.Name = "txtNick";
            this.txtEmail.Name = "txtEmail";
            string[] names = { "昵称", "性别", "手机", "邮箱", "语言", "签名" };
            System.Windows.Forms.Control[] boxes = { this.txtNick, this.cbbSex, this.txtPhone, this.txtEmail, this.cbbLn, this.txtSign };
            for (int i = 0; i < names.Length; i++)
            {
                System.Windows.Forms.Label label = new System.Windows.Forms.Label();
                label.Font = font;
                label.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
                label.Location = new System.Drawing.Point(20, 96 + i * 36);
                label.Size = new System.Drawing.Size(60, 24);
                label.Text = names[i];
                boxes[i].Font = font;
                boxes[i].Location = new System.Drawing.Point(86, 92 + i * 36);
                boxes[i].Size = new System.Drawing.Size(250, 26);
                this.panel1.Controls.Add(label);
                this.panel1.Controls.Add(boxes[i]);
            }
            // 
            // gBtnOK, gbtnCancel
            // 
            System.Windows.Forms.Button[] buttons = { this.gBtnOK, this.gbtnCancel };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
                buttons[i].FlatAppearance.BorderSize = 0;
                buttons[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                buttons[i].Font = font;
                buttons[i].ForeColor = System.Drawing.Color.White;
                buttons[i].Location = new System.Drawing.Point(70 + i * 150, 315);
                buttons[i].Size = new System.Drawing.Size(80, 29);
                buttons[i].UseVisualStyleBackColor = false;
            }
            this.gBtnOK.Name = "gBtnOK";
            this.gBtnOK.Text = "确  定";
            this.gBtnOK.Click += new System.EventHandler(this.gBtnOK_Click);
            this.gbtnCancel.Text = "取  消";
            this.gbtnCancel.Click += new System.EventHandler(this.gbtnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.picHead);
            this.panel1.Controls.Add(this.gbtnHead);
            this.panel1.Controls.Add(this.gBtnOK);
            this.panel1.Controls.Add(this.gbtnCancel);
            this.panel1.Location = new System.Drawing.Point(1, 40);
            this.panel1.Size = new System.Drawing.Size(368, 359);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // IMUpdateUserInfo
            // 
            this.BackColor = System.Drawing.Color.FromArgb(206, 233, 254);
            this.ClientSize = new System.Drawing.Size(370, 400);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label2);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IMUpdateUserInfo";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
