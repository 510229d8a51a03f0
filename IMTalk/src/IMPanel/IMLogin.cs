/*
 * Login window that authenticates, then prepares local state and starts the session. signin checks
 * the account and password or the saved refresh token and shows any error; start, which needs a
 * successful signin, saves login settings, builds and opens the local database and sets the
 * current user; login chains them and runs the returned LoginHandler, whose finish and failure
 * events open the main window or restore this form. Auto login starts from the Shown event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IMComm;
using IMComm.HttpsAction;
using IMSys;
using IMTalk.Context;
using IMTalk.Handler;
using IMTalk.IMControls;
using IMTalkDB;
using MIVATIX.DBComm;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// 登录窗口：账号密码（需要时加验证码）或自动登录，成功后建库、开始会话，下载完成后打开主窗口。
    /// </summary>
    public class IMLogin : UCPanel
    {
        private Panel panel1;
        private Label label1;
        private Label label2;
        private TextBox txtAccount;
        private TextBox txtPassword;
        private TextBox txtCode;
        private PictureBox picCode;
        private CheckBox chkAutoLogin;
        private Label lblMsg;
        private Button gbtnLogin;
        private PictureBox PBClose;
        private PictureBox PBMin;

        public IMLogin()
        {
            InitializeComponent();
            // Centred on the whole primary screen, not the working area.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("用户登录");
            txtAccount.Text = SessionConfig.getLastUserAccount();
            // Only the exact text "true" turns auto login on.
            chkAutoLogin.Checked = "true".Equals(SysConfig.GetParameterValue("AutoLogin"));
        }

        /// <summary>
        /// 登录认证：自动登录用保存的刷新令牌，否则账号密码（和验证码）。失败时显示原因。
        /// </summary>
        public bool signin(bool auto)
        {
            if (auto)
            {
                RefreshTokenAction refresh = new RefreshTokenAction();
                refresh.exc(SysConfig.GetParameterValue(SessionConfig.REFRESH_TOKEN));
                // The message is shown whatever the outcome, so after a successful refresh the
                // label shows whatever errorMsg holds.
                lblMsg.Text = refresh.errorMsg;
                return refresh.isSuccess;
            }
            if (string.IsNullOrEmpty(txtAccount.Text) || string.IsNullOrEmpty(txtPassword.Text))
            {
                lblMsg.Text = "账号和密码不能为空";
                return false;
            }
            AccountOAuthAction oauth = new AccountOAuthAction();
            // The code box is sent even while hidden; it stays empty until a code has been asked
            // for.
            oauth.exc(txtAccount.Text, txtPassword.Text, txtCode.Text);
            if (oauth.returnCode == 2)//需要输入验证码
            {
                picCode.Image = oauth.Img;
                // Return code 2 reveals the code image and input for the next attempt; this
                // attempt still reports its own result and message.
                picCode.Visible = txtCode.Visible = true;
            }
            lblMsg.Text = oauth.isSuccess ? "" : oauth.errorMsg;
            return oauth.isSuccess;
        }

        /// <summary>
        /// 认证成功后：记住用户，建库，设置当前用户；返回尚未执行的会话。
        /// </summary>
        public LoginHandler start()
        {
            SysConfig.SetParameterValue("AutoLogin", chkAutoLogin.Checked ? "true" : "false");
            // Reads USER_ID from SysConfig, which is why login calls start only after signin
            // returns true.
            SessionConfig.setLastUser(SysConfig.GetInt(SessionConfig.USER_ID), txtAccount.Text);
            // The database is built and the DAO and helper initialized before the current user is
            // set and the session runs.
            new DBBuilder(DBBuilder.dbconfigxml).Build(Path.Combine(Directory.GetCurrentDirectory(), "imtalkdb.db"));
            IMTalkDBDAO.init();
            DBhelper.init();
            IMSocketContext.GetCurrentUser = new ContextUser(SysConfig.GetParameterValue(SessionConfig.USER_ID), txtAccount.Text, txtAccount.Text, "", "", "", "");
            return new LoginHandler();
        }

        private void login(bool auto)
        {
            if (!signin(auto))
            {
                return;
            }
            gbtnLogin.Enabled = false;
            lblMsg.Text = "正在登录...";
            LoginHandler lh = start();
            // Handlers are attached before exc so no event is missed, and BeginInvoke runs them on
            // this form's UI thread. On finish the login form is hidden, not closed, and the main
            // window is shown.
            lh.onDownFinish += () => BeginInvoke(new SafeInvoke(() => { new IMMain().Show(); Hide(); }));
            // On failure the error is shown and the button enabled again so the user can retry.
            lh.onDownException += ex => BeginInvoke(new SafeInvoke(() => { lblMsg.Text = "登录失败：" + ex.Message; gbtnLogin.Enabled = true; }));
            lh.exc();
        }

        private void IMLogin_Shown(object sender, EventArgs e)
        {
            // Runs once the form is visible, so lblMsg can show progress; it needs both the
            // checkbox and a saved refresh token.
            if (chkAutoLogin.Checked && !string.IsNullOrEmpty(SysConfig.GetParameterValue(SessionConfig.REFRESH_TOKEN)))
            {
                login(true);
            }
        }

        private void gbtnLogin_Click(object sender, EventArgs e)
        {
            login(false);
        }

        //换一张验证码
        private void picCode_Click(object sender, EventArgs e)
        {
            RefreshCodeLoginAction code = new RefreshCodeLoginAction();
            code.exc(txtAccount.Text);
            // If the refresh fails the current image stays.
            if (code.isSuccess && code.Img != null)
            {
                picCode.Image = code.Img;
            }
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtAccount = new TextBox();
            this.txtPassword = new TextBox();
            this.txtCode = new TextBox();
            this.picCode = new PictureBox();
            this.chkAutoLogin = new CheckBox();
            this.lblMsg = new Label();
            this.gbtnLogin = new Button();
            this.PBClose = new PictureBox();
            this.PBMin = new PictureBox();
            ((ISupportInitialize)(this.picCode)).BeginInit();
            ((ISupportInitialize)(this.PBClose)).BeginInit();
            ((ISupportInitialize)(this.PBMin)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("微软雅黑", 10.5F);
            this.label1.Location = new Point(40, 30);
            this.label1.Size = new Size(50, 24);
            this.label1.Text = "账号";
            // 
            // txtAccount
            // 
            this.txtAccount.Font = new Font("微软雅黑", 10.5F);
            this.txtAccount.Location = new Point(95, 27);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new Size(220, 26);
            this.txtAccount.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Font = new Font("微软雅黑", 10.5F);
            this.label2.Location = new Point(40, 72);
            this.label2.Size = new Size(50, 24);
            this.label2.Text = "密码";
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new Font("微软雅黑", 10.5F);
            this.txtPassword.Location = new Point(95, 69);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(220, 26);
            this.txtPassword.TabIndex = 2;
            // 
            // txtCode
            // 
            this.txtCode.Font = new Font("微软雅黑", 10.5F);
            this.txtCode.Location = new Point(95, 111);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new Size(100, 26);
            this.txtCode.TabIndex = 3;
            this.txtCode.Visible = false;
            // 
            // picCode
            // 
            this.picCode.Cursor = Cursors.Hand;
            this.picCode.Location = new Point(205, 107);
            this.picCode.Name = "picCode";
            this.picCode.Size = new Size(110, 34);
            this.picCode.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picCode.TabStop = false;
            this.picCode.Visible = false;
            this.picCode.Click += new EventHandler(this.picCode_Click);
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.Font = new Font("微软雅黑", 9F);
            this.chkAutoLogin.Location = new Point(95, 148);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new Size(100, 24);
            this.chkAutoLogin.TabIndex = 4;
            this.chkAutoLogin.Text = "自动登录";
            // 
            // lblMsg
            // 
            this.lblMsg.Font = new Font("微软雅黑", 9F);
            this.lblMsg.ForeColor = Color.Red;
            this.lblMsg.Location = new Point(20, 178);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(340, 20);
            this.lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gbtnLogin
            // 
            this.gbtnLogin.BackColor = Color.FromArgb(75, 157, 227);
            this.gbtnLogin.FlatAppearance.BorderSize = 0;
            this.gbtnLogin.FlatStyle = FlatStyle.Flat;
            this.gbtnLogin.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.gbtnLogin.ForeColor = Color.White;
            this.gbtnLogin.Location = new Point(95, 204);
            this.gbtnLogin.Name = "gbtnLogin";
            this.gbtnLogin.Size = new Size(220, 32);
            this.gbtnLogin.TabIndex = 5;
            this.gbtnLogin.Text = "登  录";
            this.gbtnLogin.UseVisualStyleBackColor = false;
            this.gbtnLogin.Click += new EventHandler(this.gbtnLogin_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.ForeColor = Color.FromArgb(51, 51, 51);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtAccount);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Controls.Add(this.txtCode);
            this.panel1.Controls.Add(this.picCode);
            this.panel1.Controls.Add(this.chkAutoLogin);
            this.panel1.Controls.Add(this.lblMsg);
            this.panel1.Controls.Add(this.gbtnLogin);
            this.panel1.Location = new Point(1, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(378, 259);
            // 
            // PBClose
            // 
            this.PBClose.BackColor = Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new Point(350, 8);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new Size(20, 20);
            this.PBClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new EventHandler(this.PBClose_Click);
            // 
            // PBMin
            // 
            this.PBMin.BackColor = Color.Transparent;
            this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new Point(320, 8);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new Size(20, 20);
            this.PBMin.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBMin.TabStop = false;
            this.PBMin.Click += new EventHandler(this.PBMin_Click);
            // 
            // IMLogin
            // 
            this.AcceptButton = this.gbtnLogin;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(75, 157, 227);
            this.ClientSize = new Size(380, 300);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.PBMin);
            this.Controls.Add(this.PBClose);
            this.Font = new Font("微软雅黑", 9F);
            this.ForeColor = Color.White;
            this.Name = "IMLogin";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "用户登录";
            this.Shown += new EventHandler(this.IMLogin_Shown);
            ((ISupportInitialize)(this.picCode)).EndInit();
            ((ISupportInitialize)(this.PBClose)).EndInit();
            ((ISupportInitialize)(this.PBMin)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
