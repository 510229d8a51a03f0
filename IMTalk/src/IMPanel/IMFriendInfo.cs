/*
 * Shows one friend's profile in a fixed-size skinned dialog and lets the user switch message
 * translation on or off for that friend. The constructor reads the local friend row and sends a
 * request with code 207 to the server. A successful reply is saved as a local contact, and the
 * profile is then reread from the local database before initData fills the labels, avatar and
 * checkbox. The confirm button stores the checkbox state as a Translate row inside a database
 * transaction and then closes the dialog with OK. The title-bar picture boxes close or minimise
 * the form, and several child controls pass their mouse events on to the form.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using System.Windows.Forms;
using IMTalk.IMControls;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using IMSys;
using IMComm.client;
using IMComm;
using IMTalk.UserControls;
using System.Media;
using IMComm.model;
namespace IMTalk.IMPanel
{
    /// <summary>
    /// Only the UID of the user passed to the constructor is used directly; all displayed values
    /// come from the local database after the server refresh.
    /// </summary>
    public class IMFriendInfo : UCPanel
    {
        #region 变量定义
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox picSelf;
        private System.Windows.Forms.CheckBox cbbIsTranslate;
        private CCWin.SkinControl.SkinLabel slblAddress;
        private CCWin.SkinControl.SkinLabel slblBr;
        private CCWin.SkinControl.SkinLabel skinLabel2;
        private CCWin.SkinControl.SkinLabel slblEmail;
        private CCWin.SkinControl.SkinLabel slblLn;
        private CCWin.SkinControl.SkinLabel skinLabel11;
        private CCWin.SkinControl.SkinLabel skinLabel9;
        private CCWin.SkinControl.SkinLabel slblPhone;
        private CCWin.SkinControl.SkinLabel slblacc;
        private CCWin.SkinControl.SkinLabel skinLabel1;
        private CCWin.SkinControl.SkinLabel skinLabel8;
        private CCWin.SkinControl.SkinLabel lblRemark;
        private CCWin.SkinControl.SkinLabel slblSex;
        private CCWin.SkinControl.SkinLabel skinLabel7;
        private CCWin.SkinControl.SkinLabel slblNick;
        private CCWin.SkinControl.SkinLabel skinLabel5;
        private CCWin.SkinControl.SkinLabel slblSigninfo;
        private CCWin.SkinControl.SkinLabel skinLabel4;
        private CCWin.SkinControl.SkinLabel skinLabel3;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button gbtnNickUpdata;
        private GlassButton gbtnCancel;
        private PictureBox PBClose;
        private PictureBox PBMin;
        #endregion
        /// <summary>
        /// 释放所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        /// 
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here, and only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.picSelf = new System.Windows.Forms.PictureBox();
            this.cbbIsTranslate = new System.Windows.Forms.CheckBox();
            this.slblAddress = new CCWin.SkinControl.SkinLabel();
            this.slblBr = new CCWin.SkinControl.SkinLabel();
            this.skinLabel2 = new CCWin.SkinControl.SkinLabel();
            this.slblEmail = new CCWin.SkinControl.SkinLabel();
            this.slblLn = new CCWin.SkinControl.SkinLabel();
            this.skinLabel11 = new CCWin.SkinControl.SkinLabel();
            this.skinLabel9 = new CCWin.SkinControl.SkinLabel();
            this.slblPhone = new CCWin.SkinControl.SkinLabel();
            this.slblacc = new CCWin.SkinControl.SkinLabel();
            this.skinLabel1 = new CCWin.SkinControl.SkinLabel();
            this.skinLabel8 = new CCWin.SkinControl.SkinLabel();
            this.lblRemark = new CCWin.SkinControl.SkinLabel();
            this.slblSex = new CCWin.SkinControl.SkinLabel();
            this.skinLabel7 = new CCWin.SkinControl.SkinLabel();
            this.slblNick = new CCWin.SkinControl.SkinLabel();
            this.skinLabel5 = new CCWin.SkinControl.SkinLabel();
            this.slblSigninfo = new CCWin.SkinControl.SkinLabel();
            this.skinLabel4 = new CCWin.SkinControl.SkinLabel();
            this.skinLabel3 = new CCWin.SkinControl.SkinLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gbtnNickUpdata = new System.Windows.Forms.Button();
            this.gbtnCancel = new IMTalk.UserControls.GlassButton();
            System.Windows.Forms.Panel panTitle;
            panTitle = new System.Windows.Forms.Panel();
            panTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSelf)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panTitle
            // 
            panTitle.BackColor = System.Drawing.Color.Transparent;

            panTitle.Controls.Add(this.PBClose);
            panTitle.Controls.Add(this.PBMin);
            panTitle.Dock = System.Windows.Forms.DockStyle.Top;
            panTitle.Location = new System.Drawing.Point(0, 0);
            panTitle.Name = "PanTitle";
            panTitle.Size = new System.Drawing.Size(316, 41);
            panTitle.TabIndex = 137;
            // 
            // PBClose
            // 
            this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(281, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 20);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 130;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBClose.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            this.PBClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.slblacc_MouseDown);
            this.PBClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.slblSigninfo_MouseUp);
            this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
            this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(249, 10);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(20, 20);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 131;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBMin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.slblacc_MouseDown);
            this.PBMin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.slblSigninfo_MouseUp);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::IMTalk.Properties.Resources._328x569_03;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(318, 500);
            this.panel1.TabIndex = 13;
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.slblacc_MouseDown);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.slblSigninfo_MouseUp);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(panTitle);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(318, 500);
            this.panel2.TabIndex = 0;

            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Controls.Add(this.picSelf);
            this.panel4.Controls.Add(this.cbbIsTranslate);
            this.panel4.Controls.Add(this.slblAddress);
            this.panel4.Controls.Add(this.slblBr);
            this.panel4.Controls.Add(this.skinLabel2);
            this.panel4.Controls.Add(this.slblEmail);
            this.panel4.Controls.Add(this.slblLn);
            this.panel4.Controls.Add(this.skinLabel11);
            this.panel4.Controls.Add(this.skinLabel9);
            this.panel4.Controls.Add(this.slblPhone);
            this.panel4.Controls.Add(this.slblacc);
            this.panel4.Controls.Add(this.skinLabel1);
            this.panel4.Controls.Add(this.skinLabel8);
            this.panel4.Controls.Add(this.lblRemark);
            this.panel4.Controls.Add(this.slblSex);
            this.panel4.Controls.Add(this.skinLabel7);
            this.panel4.Controls.Add(this.slblNick);
            this.panel4.Controls.Add(this.skinLabel5);
            this.panel4.Controls.Add(this.slblSigninfo);
            this.panel4.Controls.Add(this.skinLabel4);
            this.panel4.Controls.Add(this.skinLabel3);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 41);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(316, 399);
            this.panel4.TabIndex = 139;
            // 
            // picSelf
            // 
            this.picSelf.Image = global::IMTalk.Properties.Resources._0;
            this.picSelf.Location = new System.Drawing.Point(124, 0);
            this.picSelf.Name = "picSelf";
            this.picSelf.Size = new System.Drawing.Size(68, 68);
            this.picSelf.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picSelf.TabIndex = 7;
            this.picSelf.TabStop = false;
            // 
            // cbbIsTranslate
            // 
            this.cbbIsTranslate.AutoSize = true;
            this.cbbIsTranslate.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbbIsTranslate.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbbIsTranslate.Location = new System.Drawing.Point(93, 362);
            this.cbbIsTranslate.Name = "cbbIsTranslate";
            this.cbbIsTranslate.Size = new System.Drawing.Size(15, 14);
            this.cbbIsTranslate.TabIndex = 9;
            this.cbbIsTranslate.UseVisualStyleBackColor = true;
            this.cbbIsTranslate.CheckedChanged += new System.EventHandler(this.cbbIsTranslate_CheckedChanged);
            // 
            // slblAddress
            // 
            this.slblAddress.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblAddress.BackColor = System.Drawing.Color.Transparent;
            this.slblAddress.BorderColor = System.Drawing.Color.White;
            this.slblAddress.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblAddress.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblAddress.Location = new System.Drawing.Point(90, 336);
            this.slblAddress.Name = "slblAddress";
            this.slblAddress.Size = new System.Drawing.Size(222, 23);
            this.slblAddress.TabIndex = 8;
            this.slblAddress.Text = "账号";
            // 
            // slblBr
            // 
            this.slblBr.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblBr.BackColor = System.Drawing.Color.Transparent;
            this.slblBr.BorderColor = System.Drawing.Color.White;
            this.slblBr.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblBr.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblBr.Location = new System.Drawing.Point(90, 307);
            this.slblBr.Name = "slblBr";
            this.slblBr.Size = new System.Drawing.Size(222, 23);
            this.slblBr.TabIndex = 8;
            this.slblBr.Text = "账号";
            // 
            // skinLabel2
            // 
            this.skinLabel2.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel2.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel2.BorderColor = System.Drawing.Color.White;
            this.skinLabel2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel2.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel2.Location = new System.Drawing.Point(22, 170);
            this.skinLabel2.Name = "skinLabel2";
            this.skinLabel2.Size = new System.Drawing.Size(52, 23);
            this.skinLabel2.TabIndex = 8;
            this.skinLabel2.Text = "昵称:";
            // 
            // slblEmail
            // 
            this.slblEmail.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblEmail.BackColor = System.Drawing.Color.Transparent;
            this.slblEmail.BorderColor = System.Drawing.Color.White;
            this.slblEmail.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblEmail.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblEmail.Location = new System.Drawing.Point(90, 278);
            this.slblEmail.Name = "slblEmail";
            this.slblEmail.Size = new System.Drawing.Size(222, 23);
            this.slblEmail.TabIndex = 8;
            this.slblEmail.Text = "账号";
            // 
            // slblLn
            // 
            this.slblLn.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblLn.BackColor = System.Drawing.Color.Transparent;
            this.slblLn.BorderColor = System.Drawing.Color.White;
            this.slblLn.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblLn.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblLn.Location = new System.Drawing.Point(90, 249);
            this.slblLn.Name = "slblLn";
            this.slblLn.Size = new System.Drawing.Size(222, 23);
            this.slblLn.TabIndex = 8;
            this.slblLn.Text = "账号";
            // 
            // skinLabel11
            // 
            this.skinLabel11.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel11.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel11.BorderColor = System.Drawing.Color.White;
            this.skinLabel11.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel11.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel11.Location = new System.Drawing.Point(22, 196);
            this.skinLabel11.Name = "skinLabel11";
            this.skinLabel11.Size = new System.Drawing.Size(52, 23);
            this.skinLabel11.TabIndex = 8;
            this.skinLabel11.Text = "备注:";
            // 
            // skinLabel9
            // 
            this.skinLabel9.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel9.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel9.BorderColor = System.Drawing.Color.White;
            this.skinLabel9.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel9.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel9.Location = new System.Drawing.Point(22, 221);
            this.skinLabel9.Name = "skinLabel9";
            this.skinLabel9.Size = new System.Drawing.Size(52, 23);
            this.skinLabel9.TabIndex = 8;
            this.skinLabel9.Text = "性别:";
            this.skinLabel9.Visible = false;
            // 
            // slblPhone
            // 
            this.slblPhone.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblPhone.BackColor = System.Drawing.Color.Transparent;
            this.slblPhone.BorderColor = System.Drawing.Color.White;
            this.slblPhone.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblPhone.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblPhone.Location = new System.Drawing.Point(90, 220);
            this.slblPhone.Name = "slblPhone";
            this.slblPhone.Size = new System.Drawing.Size(222, 23);
            this.slblPhone.TabIndex = 8;
            this.slblPhone.Text = "账号";
            // 
            // slblacc
            // 
            this.slblacc.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblacc.BackColor = System.Drawing.Color.Transparent;
            this.slblacc.BorderColor = System.Drawing.Color.White;
            this.slblacc.Font = new System.Drawing.Font("微软雅黑", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.slblacc.Location = new System.Drawing.Point(5, 83);
            this.slblacc.Name = "slblacc";
            this.slblacc.Size = new System.Drawing.Size(310, 32);
            this.slblacc.TabIndex = 8;
            this.slblacc.Text = "账号";
            this.slblacc.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // skinLabel1
            // 
            this.skinLabel1.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel1.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel1.BorderColor = System.Drawing.Color.White;
            this.skinLabel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel1.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel1.Location = new System.Drawing.Point(21, 362);
            this.skinLabel1.Name = "skinLabel1";
            this.skinLabel1.Size = new System.Drawing.Size(125, 23);
            this.skinLabel1.TabIndex = 8;
            this.skinLabel1.Text = "开启翻译:";
            // 
            // skinLabel8
            // 
            this.skinLabel8.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel8.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel8.BorderColor = System.Drawing.Color.White;
            this.skinLabel8.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel8.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel8.Location = new System.Drawing.Point(22, 336);
            this.skinLabel8.Name = "skinLabel8";
            this.skinLabel8.Size = new System.Drawing.Size(125, 23);
            this.skinLabel8.TabIndex = 8;
            this.skinLabel8.Text = "地址:";
            // 
            // lblRemark
            // 
            this.lblRemark.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.lblRemark.BackColor = System.Drawing.Color.Transparent;
            this.lblRemark.BorderColor = System.Drawing.Color.White;
            this.lblRemark.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRemark.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lblRemark.Location = new System.Drawing.Point(90, 196);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(222, 23);
            this.lblRemark.TabIndex = 8;
            // 
            // slblSex
            // 
            this.slblSex.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblSex.BackColor = System.Drawing.Color.Transparent;
            this.slblSex.BorderColor = System.Drawing.Color.White;
            this.slblSex.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblSex.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblSex.Location = new System.Drawing.Point(90, 221);
            this.slblSex.Name = "slblSex";
            this.slblSex.Size = new System.Drawing.Size(222, 23);
            this.slblSex.TabIndex = 8;
            this.slblSex.Text = "账号";
            this.slblSex.Visible = false;
            // 
            // skinLabel7
            // 
            this.skinLabel7.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel7.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel7.BorderColor = System.Drawing.Color.White;
            this.skinLabel7.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel7.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel7.Location = new System.Drawing.Point(22, 307);
            this.skinLabel7.Name = "skinLabel7";
            this.skinLabel7.Size = new System.Drawing.Size(125, 23);
            this.skinLabel7.TabIndex = 8;
            this.skinLabel7.Text = "出生年月:";
            // 
            // slblNick
            // 
            this.slblNick.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblNick.BackColor = System.Drawing.Color.Transparent;
            this.slblNick.BorderColor = System.Drawing.Color.White;
            this.slblNick.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblNick.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.slblNick.Location = new System.Drawing.Point(90, 170);
            this.slblNick.Name = "slblNick";
            this.slblNick.Size = new System.Drawing.Size(222, 23);
            this.slblNick.TabIndex = 8;
            // 
            // skinLabel5
            // 
            this.skinLabel5.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel5.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel5.BorderColor = System.Drawing.Color.White;
            this.skinLabel5.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel5.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel5.Location = new System.Drawing.Point(22, 278);
            this.skinLabel5.Name = "skinLabel5";
            this.skinLabel5.Size = new System.Drawing.Size(125, 23);
            this.skinLabel5.TabIndex = 8;
            this.skinLabel5.Text = "Email:";
            // 
            // slblSigninfo
            // 
            this.slblSigninfo.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblSigninfo.BackColor = System.Drawing.Color.Transparent;
            this.slblSigninfo.BorderColor = System.Drawing.Color.White;
            this.slblSigninfo.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblSigninfo.Location = new System.Drawing.Point(2, 117);
            this.slblSigninfo.Name = "slblSigninfo";
            this.slblSigninfo.Size = new System.Drawing.Size(313, 35);
            this.slblSigninfo.TabIndex = 8;
            this.slblSigninfo.Text = "";
            this.slblSigninfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // skinLabel4
            // 
            this.skinLabel4.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel4.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel4.BorderColor = System.Drawing.Color.White;
            this.skinLabel4.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel4.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel4.Location = new System.Drawing.Point(22, 249);
            this.skinLabel4.Name = "skinLabel4";
            this.skinLabel4.Size = new System.Drawing.Size(125, 23);
            this.skinLabel4.TabIndex = 8;
            this.skinLabel4.Text = "语种:";
            // 
            // skinLabel3
            // 
            this.skinLabel3.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel3.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel3.BorderColor = System.Drawing.Color.White;
            this.skinLabel3.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel3.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.skinLabel3.Location = new System.Drawing.Point(22, 220);
            this.skinLabel3.Name = "skinLabel3";
            this.skinLabel3.Size = new System.Drawing.Size(125, 23);
            this.skinLabel3.TabIndex = 8;
            this.skinLabel3.Text = "手机号:";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.gbtnNickUpdata);
            this.panel3.Controls.Add(this.gbtnCancel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 440);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(316, 58);
            this.panel3.TabIndex = 138;
            // 
            // gbtnNickUpdata
            // 
            this.gbtnNickUpdata.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnNickUpdata.FlatAppearance.BorderSize = 0;
            this.gbtnNickUpdata.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnNickUpdata.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnNickUpdata.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnNickUpdata.Location = new System.Drawing.Point(114, 4);
            this.gbtnNickUpdata.Name = "gbtnNickUpdata";
            this.gbtnNickUpdata.Size = new System.Drawing.Size(80, 30);
            this.gbtnNickUpdata.TabIndex = 23;
            this.gbtnNickUpdata.Text = "确  定";
            this.gbtnNickUpdata.UseVisualStyleBackColor = false;
            this.gbtnNickUpdata.Click += new System.EventHandler(this.gbtnNickUpdata_Click);
            // 
            // gbtnCancel
            // 
            this.gbtnCancel.BackColor = System.Drawing.SystemColors.HotTrack;
            this.gbtnCancel.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnCancel.GlowColor = System.Drawing.Color.Silver;
            this.gbtnCancel.Location = new System.Drawing.Point(167, 13);
            this.gbtnCancel.Name = "gbtnCancel";
            this.gbtnCancel.Size = new System.Drawing.Size(114, 28);
            this.gbtnCancel.TabIndex = 13;
            this.gbtnCancel.Text = "取消";
            this.gbtnCancel.Visible = false;
            // 
            // IMFriendInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(318, 500);
            this.Controls.Add(this.panel1);
            this.Name = "IMFriendInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IMFriendInfo";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMFriendInfo_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IMFriendInfo_MouseMove);
            panTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSelf)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// WinForms reads this when it creates the window handle, so the drop-shadow class style is
        /// present from the first show.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CS_DropSHADOW;     // 添加投影效果
                return cp;
            }
        }
        #endregion
        /// <summary>
        /// Replaced in the constructor by the freshly saved local copy, and read by initData and by
        /// the translate handler through its UID.
        /// </summary>
        MIVATIX.DBComm.DBObject.User user = null;
        /// <summary>
        /// Supplies FRIENDID for the remark lookup in initData and SESSIONID for the contact saved
        /// by agreeFriends, so it must be set before either runs.
        /// </summary>
        IMTalkDB.DBObject.Friends friends = null;
        public IMFriendInfo(MIVATIX.DBComm.DBObject.User _user)
        {
            // Must run first, because the centring below uses Width and Height set here, and
            // reading Handle creates the window.
            InitializeComponent();
            // Centers on the primary screen, regardless of which monitor the owner is on.
            this.Location = new System.Drawing.Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
            // Adds the drop-shadow bit to the window class style as well as through CreateParams.
            // A class style change applies to every window of that class.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            // agreeFriends is given this UID; the object itself is overwritten after the refresh.
            user = _user;
            // The friend row is read before agreeFriends runs because that call saves
            // friends.SESSIONID with the refreshed contact. If no row exists, both agreeFriends
            // and initData throw.
            friends = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(_user.UID);
            // Throws IOException when the server does not answer with an encrypted PUBACK, so the
            // dialog is never built. The profile is then reread from the local database so that
            // initData shows what agreeFriends just saved.
            agreeFriends(user.UID);//请求好友信息
            user = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUser.getUserforUid(user.UID);
            initData();
        }

        /// <summary>
        /// Needs both user and friends to be set, so it is called only at the end of the
        /// constructor.
        /// </summary>
        private void initData()
        {
            slblacc.Text = user.ACC;
            slblNick.Text = user.NICK;
            // The remark row is looked up by the friend id converted to int; when none exists,
            // lblRemark keeps its empty designer text.
            IMTalkDB.DBObject.UserRemarks userremarks = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(friends.FRIENDID));
            if (userremarks != null)
            {
                lblRemark.Text = userremarks.NICK;
            }
            // The sex text is still filled in, though the designer hides this label and its
            // caption.
            slblSex.Text = IMComm.IMTalkHelper.GetSex(user.SEX);
            // A null or empty signature leaves the label with its empty designer text.
            if (!string.IsNullOrEmpty(user.SIGNINFO))
            {
                // Signatures shorter than 20 characters are shown in full. A signature of 20
                // characters or more shows its first 20 characters plus "...", so 25 characters
                // become 23.
                if (user.SIGNINFO.ToString().Length < 20)
                {
                    slblSigninfo.Text = user.SIGNINFO;
                }
                else
                {
                    slblSigninfo.Text = user.SIGNINFO.Substring(0, 20) + "...";
                }
            }
            slblPhone.Text = user.PHONE;
            // The stored language code is turned into display text by GetLn; phone, email,
            // birthday and address are shown as stored.
            slblLn.Text = IMComm.IMTalkHelper.GetLn(user.LANGUAGE);
            slblEmail.Text = user.EMAIL;
            slblBr.Text = user.BIRTHDAY;
            slblAddress.Text = user.ADDRESS;
            try
            {
                // If the avatar cannot be loaded, the error is ignored and the designer's default
                // image stays.
                picSelf.Image = IMSys.FileHandler.GetImg(user.AVATARD, VarType.User);
            }
            catch (Exception)
            {

            }

            // Translation is on by default. The box is checked unless a Translate row with RSV "1"
            // exists for this user. Such a row records that translation is switched off, so this
            // test must stay the inverse of the insert and delete in gbtnNickUpdata_Click.
            cbbIsTranslate.Checked = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(user.UID, "1") == null;
        }
        /// <summary>
        /// 请求好友信息
        /// </summary>
        /// <param name="uid"></param>
        private void agreeFriends(long uid)
        {
            // One random id serves as both the header "oi" and the packet's message id, so the
            // reply can be matched to this request.
            string messageID = LYUUID.randomUUID();

            // Builds the header {"oi": id, "cd": 207, "ct": {"uid": uid}}, with the uid nested
            // under "ct".
            Newtonsoft.Json.Linq.JObject jobjHeader = new Newtonsoft.Json.Linq.JObject();
            jobjHeader.Add("oi", messageID);
            jobjHeader.Add("cd", 207);
            Newtonsoft.Json.Linq.JObject jobjContent = new Newtonsoft.Json.Linq.JObject();
            jobjContent.Add("uid", uid);
            jobjHeader.Add("ct", jobjContent);

            // The JSON header is sent as a PUBLISH packet; the last argument is null.
            DataPacketEncoder message = new DataPacketEncoder(MessageType.PUBLISH, false, jobjHeader, null);
            //消息加密
            message.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
            // The packet id is the same value sent as "oi" in the header.
            message.setMessageID(messageID);

            //发送给服务器发送消息
            DataPacketDecoder message_r = MessageDispatcher.transMessage(message);
            // A missing reply or any type other than PUBACK is reported as a lost server
            // connection.
            if (message_r == null || message_r.getMessageType() != MessageType.PUBACK)
            {
                throw new IOException("服务器连接哪去了！");
            }

            // An unencrypted reply is rejected even when it is a PUBACK.
            if (!message_r.isEncrypt())
            {
                throw new IOException("必须加密，不加密关闭！");
            }
            Newtonsoft.Json.Linq.JObject jobjMessage_r = message_r.getJObject();
            // Local data is updated only when "ak" equals "0". Any other reply returns without
            // changes and without an error.
            if (jobjMessage_r["ak"] != null && jobjMessage_r["ak"].ToString().Equals("0"))
            {
                String oi = jobjMessage_r["oi"].ToString();
                // The "ct" value is reparsed from its text into an object that holds the profile
                // fields.
                Newtonsoft.Json.Linq.JObject ctObj = Newtonsoft.Json.Linq.JObject.Parse(jobjMessage_r["ct"].ToString());
                if (ctObj == null)
                {
                    throw new IOException("获取我的用户信息无属性ct");
                }
                // The model user takes its id from the requested uid, not from the reply.
                IMComm.model.User friend = new IMComm.model.User();
                // Convert.ToInt32 throws OverflowException for a uid above int.MaxValue.
                friend.setUserID(Convert.ToInt32(uid));
                // "nm", "acc" and "ph" are required. The other fields are copied only when
                // present.
                friend.setNick(ctObj["nm"].ToString());
                if (friend.getNick() == null)
                {
                    throw new IOException("获取我的用户信息无属性nm");
                }
                friend.setAccount(ctObj["acc"].ToString());
                if (friend.getAccount() == null)
                {
                    throw new IOException("获取我的用户信息无属性acc");
                }
                if (ctObj["sex"] != null)
                {
                    friend.setSex(ctObj["sex"].ToString());
                }
                friend.setPhone(ctObj["ph"].ToString());
                if (friend.getPhone() == null)
                {
                    throw new IOException("获取我的用户信息无属性ph");
                }
                if (ctObj["em"] != null)
                {
                    friend.setEmail(ctObj["em"].ToString());
                }
                if (ctObj["au"] != null)
                {
                    friend.setAvatar(ctObj["au"].ToString());
                }
                // When "ln" is missing and the new model has no language yet, "hw" is stored
                // instead.
                if (ctObj["ln"] != null)
                {
                    friend.setLanguage(ctObj["ln"].ToString());
                }
                else if (friend.getLanguage() == null)
                {
                    friend.setLanguage("hw");
                }
                if (ctObj["dp"] != null)
                {
                    // long.Parse throws FormatException when "dp" is not a whole number.
                    friend.setDeptID(long.Parse(ctObj["dp"].ToString()));
                }
                if (ctObj["sn"] != null)
                {
                    friend.setSignInfo(ctObj["sn"].ToString());
                }

                // The contact links the refreshed profile to the session id of the existing friend
                // row before it is saved locally.
                Contacter c = new Contacter();
                c.setFriendID(friend.getUserID());
                c.setSessionID(friends.SESSIONID);
                c.setUser(friend);
                IMComm.database.LocalData.saveContacter(c);
            }
        }

        /// <summary>
        /// No custom drawing is done, so painting is left to the controls.
        /// </summary>
        private void IMFriendInfo_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// This confirm handler is the only place the translation choice is written; the checkbox
        /// handler stores nothing.
        /// </summary>
        private void gbtnNickUpdata_Click(object sender, EventArgs e)
        {
            try
            {

                // The checkbox is read once, before the transaction starts, so the stored value is
                // the state at the time of the click.
                bool isSelect = cbbIsTranslate.Checked;

                // ReleaseTransaction runs in finally, so the transaction is released after both a
                // commit and a rollback.
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();

                // An unchecked box stores the "off" row (replacing any earlier one) and a checked
                // box removes it, matching the test in initData.
                if (isSelect == false)
                {
                    // Deleting first leaves at most one "off" row for this user after the insert.
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.delforUID(user.UID, "1");
                    IMTalkDB.DBObject.Translate t = new IMTalkDB.DBObject.Translate();
                    t.UID = user.UID;
                    t.RSV = "1";
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.Insert(t);

                }
                else
                {
                    MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.delforUID(user.UID, "1");
                }
                // Both branches reach this commit only if every DAO call before it succeeded.
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();

            }
            catch (Exception)
            {

                // The exception is not rethrown, so the success message and the OK result below
                // still follow a rollback.
                MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {

                MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();

            }

            MessageBox.Show("设置成功", "设置");
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
        #region 窗体配置 关闭 最小化


        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBClose_Click(object sender, EventArgs e)
        {
            // Disposing the form closes it without setting DialogResult.
            this.Dispose();
        }

        /// <summary>
        /// 最小化_窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBMin_Click(object sender, EventArgs e)
        {
            // Only the window state changes; the form stays open and its data is kept.
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// 按钮悬停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBClose_MouseEnter(object sender, EventArgs e)
        {
            // This handler is attached only to PBClose and PBMin, which are both PictureBox
            // controls, so the cast holds; either one turns red while the pointer is over it.
            PictureBox pb = (PictureBox)sender;
            pb.BackColor = Color.Red;
        }
        /// <summary>
        /// 按钮离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBClose_MouseLeave(object sender, EventArgs e)
        {
            // Restores the transparent background so the title bar shows through again.
            PictureBox pb = (PictureBox)sender;
            pb.BackColor = Color.Transparent;
        }

        #endregion

        #region Method

        /// <summary>
        /// Child controls forward their mouse events to the form's own handlers. The coordinates in
        /// e stay relative to the child control, not the form.
        /// </summary>
        private void panel3_MouseMove(object sender, MouseEventArgs e)
        {
            // Wired to PBClose, PBMin and panel1, so a mouse move over them also raises the form's
            // own MouseMove.
            base.OnMouseMove(e);
        }

        private void slblSigninfo_MouseUp(object sender, MouseEventArgs e)
        {
            // Wired to PBClose, PBMin and panel1, so releasing a button over them also raises the
            // form's MouseUp.
            base.OnMouseUp(e);
        }

        private void slblacc_MouseDown(object sender, MouseEventArgs e)
        {
            // Wired to PBClose, PBMin and panel1, so pressing a button over them also raises the
            // form's MouseDown.
            base.OnMouseDown(e);
        }
        #endregion

        /// <summary>
        /// Receives both direct moves and those passed on by child controls, and does nothing with
        /// them.
        /// </summary>
        private void IMFriendInfo_MouseMove(object sender, MouseEventArgs e)
        {

        }


        /// <summary>
        /// Left empty, so toggling the box changes nothing stored until the confirm button is
        /// clicked.
        /// </summary>
        private void cbbIsTranslate_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
