/*
 * Shows a group's QR code in a small skinned window. If the cached PNG for the group id is
 * missing, the constructor sends an encrypted PUBLISH request with code 73 and the group id. It
 * requires an encrypted PUBACK whose ak is 0, encodes the returned bar string as a QR bitmap sized
 * to the picture box, and saves it. The image is then loaded as the picture box background, so
 * later openings skip the network. The title-bar buttons pass their mouse events on to the form's
 * own handlers. OK sets DialogResult, and close disposes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using IMComm.client;
using IMSys;
using IMTalk.IMControls;
using IMTalkDB;
using IMTalkDB.DBObject;
using Newtonsoft.Json.Linq;
using MIVATIX.DBComm;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace IMTalk.IMPanel
{
    public class IMGroupCodePic : UCPanel 
    {
        
        private string groupid;
        private Groups currentGroups;
        private string codePicPath;

        private IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Panel panel4;
        private Panel panel7;
        private SkinPictureBox skinPicBox;
        private Panel panel3;
        private Button gBtnOK;
        private PictureBox PBClose;
        private PictureBox PBMin;


        public IMGroupCodePic(string _groupid)
        {
            InitializeComponent();//当绘制对话框的时候应该调用这个函数
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);

            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW); //设置窗体阴影

            this.groupid = _groupid;
            // Convert.ToInt32 throws on a non-numeric id before any network call.
            currentGroups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(groupid));

            // For group 1001 the cache file is HeaderImagePath\1001.png, and the final load asks
            // FileHandler for the same name.
            codePicPath = Path.Combine( FileHandler.HeaderImagePath ,groupid+".png");
             if (!File.Exists(codePicPath))
             {
                 // A fresh id goes into the body as oi and is also set as the packet's message id.
                 String id = LYUUID.randomUUID();
                 JObject jsonContent = new JObject();
                 jsonContent.Add("oi", id);
                 jsonContent.Add("cd", 73);

                 JObject gpOp = new JObject();
                 // Parsed to Int64 so gid is sent as a JSON number, not a string.
                 gpOp.Add("gid", Int64.Parse(groupid));

                 jsonContent.Add("ct", gpOp);


                 DataPacketEncoder packetEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jsonContent, null);
                 // Encrypts the body with the session's AES key and IV before sending.
                 packetEncoder.encode(MessageDispatcher.imSession.getAesKey(),
                     MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
                 packetEncoder.setMessageID(id);
                 DataPacketDecoder response = MessageDispatcher.transMessage(packetEncoder);

                 // Both failures throw IOException out of the constructor, so no window is
                 // created.
                 if (response == null || response.getMessageType() != MessageType.PUBACK)
                 {
                     throw new IOException("服务器连接哪去了！");
                 }
                 if (!response.isEncrypt())
                 {
                     throw new IOException("必须加密，不加密关闭！");
                 }
                 JObject contedt1 = response.getJObject();

                 int result = Convert.ToInt32(contedt1["ak"].ToString());
                 if (result != 0)
                 {
                     MessageBox.Show("用户信息更新失败" + contedt1["ad"].ToString());
                     return;
                 }
                 // Without ct nothing is saved, but the code still goes on to load the image by
                 // name.
                 if (contedt1["ct"] != null)
                 {
                     JObject imgInfo = Newtonsoft.Json.Linq.JObject.Parse(contedt1["ct"].ToString());
                     String image = imgInfo["bar"].ToString();

                     EncodingOptions options = null; //初始化options
                     BarcodeWriter writer = null;

                     // The QR is sized to the picture box as it stands after InitializeComponent,
                     // 119×122 in the designer. The text is encoded as UTF-8 with no ECI header.
                     options = new QrCodeEncodingOptions
                     {
                           DisableECI = true, CharacterSet = "UTF-8",//设置字符编码
                         Width = this.skinPicBox.Width,
                         Height = this.skinPicBox.Height
                     };
                     writer = new BarcodeWriter();
                     writer.Format = BarcodeFormat.QR_CODE;
                     writer.Options = options;
                     Bitmap img = writer.Write(image);

                     // Saved under the group id as png, so the File.Exists check at the top
                     // succeeds next time.
                     FileHandler.saveImg(img, groupid, "png");
                 }

                 
             }
             this.skinPicBox.BackgroundImage = FileHandler.getContentImg(groupid + ".png");
        }

        private void IMGroupCodePic_Paint(object sender, PaintEventArgs e)
        {

        }


        private void gBtnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void skinPictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Lets a press on the title-bar buttons reach the form's own mouse handling.
            this.OnMouseDown(e);
        }

        private void skinPictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        private void skinPictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        private void skinPicBox_Click(object sender, EventArgs e)
        {
            
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            // Disposes the window directly, without setting a DialogResult.
            this.Dispose();
        }

        private void PBMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            pic.BackColor = Color.Red;
        }
        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            pic.BackColor = Color.Transparent;
        }

        private void PanTitle_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel7_Paint(object sender, PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Frees designer components when disposing explicitly.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PBClose = new PictureBox();
            this.PBMin = new PictureBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel4 = new Panel();
            this.panel7 = new Panel();
            this.skinPicBox = new SkinPictureBox();
            this.panel3 = new Panel();
            this.gBtnOK = new Button();
            Panel PanTitle = new Panel();
            PanTitle.SuspendLayout();
            ((ISupportInitialize)(this.PBClose)).BeginInit();
            ((ISupportInitialize)(this.PBMin)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel7.SuspendLayout();
            ((ISupportInitialize)(this.skinPicBox)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanTitle
            // 
            PanTitle.BackColor = Color.Transparent;
            PanTitle.Controls.Add(this.PBClose);
            PanTitle.Controls.Add(this.PBMin);
            PanTitle.Dock = DockStyle.Top;
            PanTitle.Location = new Point(0, 0);
            PanTitle.Name = "PanTitle";
            PanTitle.Size = new Size(345, 33);
            PanTitle.TabIndex = 137;
            // 
            // PBClose
            // 
            this.PBClose.Anchor = AnchorStyles.Right;
            this.PBClose.BackColor = Color.Transparent;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new Point(310, 9);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new Size(20, 20);
            this.PBClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 130;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new EventHandler(this.PBClose_MouseLeave);
            this.PBClose.MouseMove += new MouseEventHandler(this.skinPictureBox1_MouseMove);
            this.PBClose.Click += new EventHandler(this.PBClose_Click);
            this.PBClose.MouseDown += new MouseEventHandler(this.skinPictureBox1_MouseDown);
            this.PBClose.MouseUp += new MouseEventHandler(this.skinPictureBox1_MouseUp);
            this.PBClose.MouseEnter += new EventHandler(this.PBClose_MouseEnter);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = AnchorStyles.Right;
            this.PBMin.BackColor = Color.Transparent;
            this.PBMin.Image = IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new Point(277, 9);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new Size(20, 20);
            this.PBMin.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 131;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new EventHandler(this.PBClose_MouseLeave);
            this.PBMin.MouseMove += new MouseEventHandler(this.skinPictureBox1_MouseMove);
            this.PBMin.Click += new EventHandler(this.PBMin_Click);
            this.PBMin.MouseDown += new MouseEventHandler(this.skinPictureBox1_MouseDown);
            this.PBMin.MouseUp += new MouseEventHandler(this.skinPictureBox1_MouseUp);
            this.PBMin.MouseEnter += new EventHandler(this.PBClose_MouseEnter);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(347, 289);
            this.panel1.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(PanTitle);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(347, 289);
            this.panel2.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel7);
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new Point(0, 33);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(345, 209);
            this.panel4.TabIndex = 139;
            // 
            // panel7
            // 
            this.panel7.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel7.BackColor = Color.Transparent;
            this.panel7.BackgroundImage = IMTalk.Properties.Resources.code;
            this.panel7.BackgroundImageLayout = ImageLayout.Center;
            this.panel7.Controls.Add(this.skinPicBox);
            this.panel7.Location = new Point(75, 2);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(195, 201);
            this.panel7.TabIndex = 10;
            // 
            // skinPicBox
            // 
            this.skinPicBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.skinPicBox.BackColor = Color.Transparent;
            this.skinPicBox.Location = new Point(38, 35);
            this.skinPicBox.Name = "skinPicBox";
            this.skinPicBox.Size = new Size(119, 122);
            this.skinPicBox.TabIndex = 7;
            this.skinPicBox.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.gBtnOK);
            this.panel3.Dock = DockStyle.Bottom;
            this.panel3.Location = new Point(0, 242);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(345, 45);
            this.panel3.TabIndex = 138;
            // 
            // gBtnOK
            // 
            this.gBtnOK.BackColor = Color.FromArgb(75, 157, 227);
            this.gBtnOK.FlatAppearance.BorderSize = 0;
            this.gBtnOK.FlatStyle = FlatStyle.Flat;
            this.gBtnOK.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.gBtnOK.ForeColor = Color.Transparent;
            this.gBtnOK.Location = new Point(129, 6);
            this.gBtnOK.Name = "gBtnOK";
            this.gBtnOK.Size = new Size(80, 29);
            this.gBtnOK.TabIndex = 18;
            this.gBtnOK.Text = "确  定";
            this.gBtnOK.UseVisualStyleBackColor = false;
            this.gBtnOK.Click += new EventHandler(this.gBtnOK_Click);
            // 
            // IMGroupCodePic
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(347, 289);
            this.Controls.Add(this.panel1);
            this.Name = "IMGroupCodePic";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IMGroupCodePic";
            this.Paint += new PaintEventHandler(this.IMGroupCodePic_Paint);
            PanTitle.ResumeLayout(false);
            ((ISupportInitialize)(this.PBClose)).EndInit();
            ((ISupportInitialize)(this.PBMin)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            ((ISupportInitialize)(this.skinPicBox)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
