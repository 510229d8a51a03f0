/*
 * Shows the current user's QR code, using a per-user PNG file as a cache. The constructor first
 * checks for the file. If it is missing, the constructor requests code 202, encodes the returned
 * bar text as a QR bitmap sized to skinPicBox, and saves it. It then loads the file into the
 * picture box. On a non-zero ak or any exception it shows a message and returns before the load,
 * so the box stays empty and nothing is cached; the next opening asks the server again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CCWin.SkinControl;
using IMSys;
using IMTalk.IMControls;
using Newtonsoft.Json.Linq;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 本人二维码：cd 202 取 ct.bar，画成二维码存为 code_&lt;uid&gt;.png；显示的是这个文件，再打开时不再请求。
    /// </summary>
    public class DlgCodeShow : UCPanel
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel7;
        private SkinPictureBox skinPicBox;
        private PictureBox PBClose;
        private Button gBtnOK;

        public DlgCodeShow()
        {
            InitializeComponent();
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("本人二维码");

            string name = "code_" + IMSocketContext.GetCurrentUser.UserID;
            // The cache is keyed only by user id, so while the file exists a new bar value from
            // the server is never fetched.
            if (!File.Exists(FileHandler.GetImgPath(name + ".png", VarType.Img)))
            {
                try
                {
                    JObject reply = DlgUserInfo.send(202, new JObject());
                    // A missing ak makes ToString throw here, which is reported by the catch below
                    // as an exception rather than as a failed reply.
                    if (Convert.ToInt32(reply["ak"].ToString()) != 0)
                    {
                        MessageBox.Show("获取二维码失败" + reply["ad"], "提示");
                        return;
                    }
                    // The bitmap is rendered at skinPicBox's 119×122 so it fills the box. UTF-8
                    // lets non-ASCII bar text be encoded.
                    EncodingOptions options = new QrCodeEncodingOptions
                    {
                        DisableECI = true, CharacterSet = "UTF-8",//设置字符编码
                        Width = this.skinPicBox.Width,
                        Height = this.skinPicBox.Height
                    };
                    BarcodeWriter writer = new BarcodeWriter();
                    writer.Format = BarcodeFormat.QR_CODE;
                    writer.Options = options;
                    // saveImg receives the name and the extension separately, while the existence
                    // check above and the load below both append ".png" themselves; the three must
                    // stay in agreement.
                    FileHandler.saveImg(writer.Write(reply["ct"]["bar"].ToString()), name, "png");
                }
                catch (Exception)
                {
                    MessageBox.Show("获取二维码异常", "提示");
                    return;
                }
            }
            // Reached both on a cache hit and right after a fresh save; either way the image comes
            // from the file, not from the writer's bitmap.
            this.skinPicBox.BackgroundImage = FileHandler.getContentImg(name + ".png");
        }

        private void gBtnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            // Red hover highlight on the close box, undone in MouseLeave.
            PBClose.BackColor = Color.Red;
        }

        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PBClose.BackColor = Color.Transparent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel7 = new Panel();
            this.skinPicBox = new SkinPictureBox();
            this.PBClose = new PictureBox();
            this.gBtnOK = new Button();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skinPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // panel7
            // 
            this.panel7.BackColor = Color.Transparent;
            this.panel7.BackgroundImage = IMTalk.Properties.Resources.code;
            this.panel7.BackgroundImageLayout = ImageLayout.Center;
            this.panel7.Controls.Add(this.skinPicBox);
            this.panel7.Location = new Point(76, 35);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(195, 201);
            // 
            // skinPicBox
            // 
            this.skinPicBox.BackColor = Color.Transparent;
            this.skinPicBox.Location = new Point(38, 35);
            this.skinPicBox.Name = "skinPicBox";
            this.skinPicBox.Size = new Size(119, 122);
            this.skinPicBox.TabStop = false;
            // 
            // PBClose
            // 
            this.PBClose.BackColor = Color.Transparent;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new Point(317, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new Size(20, 18);
            this.PBClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new EventHandler(this.PBClose_MouseEnter);
            this.PBClose.MouseLeave += new EventHandler(this.PBClose_MouseLeave);
            // 
            // gBtnOK
            // 
            this.gBtnOK.BackColor = Color.FromArgb(75, 157, 227);
            this.gBtnOK.FlatAppearance.BorderSize = 0;
            this.gBtnOK.FlatStyle = FlatStyle.Flat;
            this.gBtnOK.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.gBtnOK.ForeColor = Color.White;
            this.gBtnOK.Location = new Point(133, 248);
            this.gBtnOK.Name = "gBtnOK";
            this.gBtnOK.Size = new Size(80, 29);
            this.gBtnOK.TabIndex = 0;
            this.gBtnOK.Text = "确  定";
            this.gBtnOK.UseVisualStyleBackColor = false;
            this.gBtnOK.Click += new EventHandler(this.gBtnOK_Click);
            // 
            // DlgCodeShow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(347, 289);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.PBClose);
            this.Controls.Add(this.gBtnOK);
            this.Name = "DlgCodeShow";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DlgCodeShow";
            this.panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.skinPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
