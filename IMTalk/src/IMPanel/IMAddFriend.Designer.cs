namespace IMTalk.IMPanel
{
    partial class IMAddFriend
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Panel PanTitle;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMAddFriend));
            this.label1 = new System.Windows.Forms.Label();
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.spicself = new CCWin.SkinControl.SkinPictureBox();
            this.skinLabel2 = new CCWin.SkinControl.SkinLabel();
            this.stxtInfo = new CCWin.SkinControl.SkinTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.lbltips = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.gbtnCancel = new System.Windows.Forms.Button();
            this.gbtnOk = new System.Windows.Forms.Button();
            this.slblAccNick = new CCWin.SkinControl.SkinLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.stxtFriendid = new CCWin.SkinControl.SkinTextBox();
            this.gbtnSearch = new System.Windows.Forms.Button();
            PanTitle = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spicself)).BeginInit();
            this.stxtInfo.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.stxtFriendid.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanTitle
            // 
            PanTitle.BackColor = System.Drawing.Color.Transparent;
            PanTitle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PanTitle.BackgroundImage")));
            PanTitle.Dock = System.Windows.Forms.DockStyle.Top;
            PanTitle.Location = new System.Drawing.Point(0, 0);
            PanTitle.Name = "PanTitle";
            PanTitle.Size = new System.Drawing.Size(436, 8);
            PanTitle.TabIndex = 132;
            PanTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            PanTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 136, 253);
            this.label1.Location = new System.Drawing.Point(169, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 27);
            this.label1.TabIndex = 13;
            this.label1.Text = "找好友";
            // 
            // PBClose
            // 
            this.PBClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(413, 6);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 20);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 130;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
            this.PBMin.Image = IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(388, 6);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(20, 20);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 131;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // spicself
            // 
            this.spicself.BackColor = System.Drawing.Color.Transparent;
            this.spicself.Image = IMTalk.Properties.Resources.默认头像;
            this.spicself.Location = new System.Drawing.Point(24, 34);
            this.spicself.Name = "spicself";
            this.spicself.Size = new System.Drawing.Size(68, 68);
            this.spicself.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.spicself.TabIndex = 13;
            this.spicself.TabStop = false;
            // 
            // skinLabel2
            // 
            this.skinLabel2.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.skinLabel2.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel2.BorderColor = System.Drawing.Color.White;
            this.skinLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.skinLabel2.ForeColor = System.Drawing.Color.FromArgb(151, 151, 151);
            this.skinLabel2.Location = new System.Drawing.Point(111, 31);
            this.skinLabel2.Name = "skinLabel2";
            this.skinLabel2.Size = new System.Drawing.Size(287, 23);
            this.skinLabel2.TabIndex = 15;
            this.skinLabel2.Text = "请输入验证信息:";
            // 
            // stxtInfo
            // 
            this.stxtInfo.BackColor = System.Drawing.Color.FromArgb(215, 215, 215);
            this.stxtInfo.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.stxtInfo.Icon = null;
            this.stxtInfo.IconIsButton = false;
            this.stxtInfo.IconMouseState = CCWin.SkinClass.ControlState.Normal;
            this.stxtInfo.Location = new System.Drawing.Point(115, 54);
            this.stxtInfo.Margin = new System.Windows.Forms.Padding(0);
            this.stxtInfo.MinimumSize = new System.Drawing.Size(28, 28);
            this.stxtInfo.MouseBack = null;
            this.stxtInfo.MouseState = CCWin.SkinClass.ControlState.Normal;
            this.stxtInfo.Name = "stxtInfo";
            this.stxtInfo.NormlBack = null;
            this.stxtInfo.Padding = new System.Windows.Forms.Padding(2);
            this.stxtInfo.Size = new System.Drawing.Size(285, 78);
            // 
            // stxtInfo.BaseText
            // 
            this.stxtInfo.SkinTxt.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.stxtInfo.SkinTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.stxtInfo.SkinTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stxtInfo.SkinTxt.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.stxtInfo.SkinTxt.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.stxtInfo.SkinTxt.Location = new System.Drawing.Point(2, 2);
            this.stxtInfo.SkinTxt.Margin = new System.Windows.Forms.Padding(0);
            this.stxtInfo.SkinTxt.Multiline = true;
            this.stxtInfo.SkinTxt.Name = "BaseText";
            this.stxtInfo.SkinTxt.Size = new System.Drawing.Size(281, 74);
            this.stxtInfo.SkinTxt.TabIndex = 0;
            this.stxtInfo.SkinTxt.Text = "我是......";
            this.stxtInfo.SkinTxt.WaterColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.stxtInfo.SkinTxt.WaterText = "";
            this.stxtInfo.TabIndex = 12;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(PanTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(438, 350);
            this.panel1.TabIndex = 16;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.gbtnCancel);
            this.panel3.Controls.Add(this.gbtnOk);
            this.panel3.Controls.Add(this.slblAccNick);
            this.panel3.Controls.Add(this.stxtInfo);
            this.panel3.Controls.Add(this.skinLabel2);
            this.panel3.Controls.Add(this.spicself);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel3.Location = new System.Drawing.Point(0, 156);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(436, 192);
            this.panel3.TabIndex = 134;
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            this.panel3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            this.panel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.label3);
            this.panel5.Controls.Add(this.lbltips);
            this.panel5.Controls.Add(this.pictureBox2);
            this.panel5.Location = new System.Drawing.Point(29, 8);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(398, 21);
            this.panel5.TabIndex = 22;
            this.panel5.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.label3.Location = new System.Drawing.Point(64, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(156, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "已经是你好友不能重复添加!";
            // 
            // lbltips
            // 
            this.lbltips.AutoSize = true;
            this.lbltips.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbltips.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbltips.ForeColor = System.Drawing.Color.FromArgb(48, 131, 215);
            this.lbltips.Location = new System.Drawing.Point(21, 0);
            this.lbltips.Name = "lbltips";
            this.lbltips.Size = new System.Drawing.Size(43, 17);
            this.lbltips.TabIndex = 1;
            this.lbltips.Text = "label2";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(21, 21);
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // gbtnCancel
            // 
            this.gbtnCancel.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnCancel.FlatAppearance.BorderSize = 0;
            this.gbtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnCancel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnCancel.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnCancel.Location = new System.Drawing.Point(328, 150);
            this.gbtnCancel.Name = "gbtnCancel";
            this.gbtnCancel.Size = new System.Drawing.Size(80, 28);
            this.gbtnCancel.TabIndex = 21;
            this.gbtnCancel.Text = "取  消";
            this.gbtnCancel.UseVisualStyleBackColor = false;
            this.gbtnCancel.Click += new System.EventHandler(this.gbtnCancel_Click);
            // 
            // gbtnOk
            // 
            this.gbtnOk.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnOk.FlatAppearance.BorderSize = 0;
            this.gbtnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnOk.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnOk.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnOk.Location = new System.Drawing.Point(195, 150);
            this.gbtnOk.Margin = new System.Windows.Forms.Padding(0);
            this.gbtnOk.Name = "gbtnOk";
            this.gbtnOk.Size = new System.Drawing.Size(80, 28);
            this.gbtnOk.TabIndex = 21;
            this.gbtnOk.Text = "确  定";
            this.gbtnOk.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.gbtnOk.UseVisualStyleBackColor = false;
            this.gbtnOk.Click += new System.EventHandler(this.gbtnOk_Click);
            // 
            // slblAccNick
            // 
            this.slblAccNick.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblAccNick.BackColor = System.Drawing.Color.Transparent;
            this.slblAccNick.BorderColor = System.Drawing.Color.White;
            this.slblAccNick.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.slblAccNick.ForeColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.slblAccNick.Location = new System.Drawing.Point(25, 108);
            this.slblAccNick.Name = "slblAccNick";
            this.slblAccNick.Size = new System.Drawing.Size(67, 49);
            this.slblAccNick.TabIndex = 14;
            this.slblAccNick.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.PBClose);
            this.panel2.Controls.Add(this.PBMin);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.stxtFriendid);
            this.panel2.Controls.Add(this.gbtnSearch);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 8);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(2);
            this.panel2.Size = new System.Drawing.Size(436, 148);
            this.panel2.TabIndex = 133;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            this.panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseMove);
            this.panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel4.Location = new System.Drawing.Point(3, 149);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(433, 1);
            this.panel4.TabIndex = 22;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(278, 82);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 132;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // stxtFriendid
            // 
            this.stxtFriendid.BackColor = System.Drawing.Color.Transparent;
            this.stxtFriendid.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.stxtFriendid.Icon = null;
            this.stxtFriendid.IconIsButton = false;
            this.stxtFriendid.IconMouseState = CCWin.SkinClass.ControlState.Normal;
            this.stxtFriendid.Location = new System.Drawing.Point(40, 72);
            this.stxtFriendid.Margin = new System.Windows.Forms.Padding(0);
            this.stxtFriendid.MinimumSize = new System.Drawing.Size(28, 28);
            this.stxtFriendid.MouseBack = null;
            this.stxtFriendid.MouseState = CCWin.SkinClass.ControlState.Normal;
            this.stxtFriendid.Name = "stxtFriendid";
            this.stxtFriendid.NormlBack = null;
            this.stxtFriendid.Padding = new System.Windows.Forms.Padding(5, 8, 5, 5);
            this.stxtFriendid.Size = new System.Drawing.Size(260, 36);
            // 
            // stxtFriendid.BaseText
            // 
            this.stxtFriendid.SkinTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.stxtFriendid.SkinTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stxtFriendid.SkinTxt.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.stxtFriendid.SkinTxt.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.stxtFriendid.SkinTxt.Location = new System.Drawing.Point(5, 8);
            this.stxtFriendid.SkinTxt.MaxLength = 13;
            this.stxtFriendid.SkinTxt.Name = "BaseText";
            this.stxtFriendid.SkinTxt.Size = new System.Drawing.Size(250, 19);
            this.stxtFriendid.SkinTxt.TabIndex = 0;
            this.stxtFriendid.SkinTxt.WaterColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.stxtFriendid.SkinTxt.WaterText = "输入账号/手机号";
            this.stxtFriendid.SkinTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.stxtFriendid_SkinTxt_KeyDown);
            this.stxtFriendid.SkinTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.stxtFriendid_SkinTxt_KeyPress);
            this.stxtFriendid.TabIndex = 21;
            // 
            // gbtnSearch
            // 
            this.gbtnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnSearch.BackColor = System.Drawing.Color.Transparent;
            this.gbtnSearch.FlatAppearance.BorderSize = 0;
            this.gbtnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnSearch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnSearch.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnSearch.Image = ((System.Drawing.Image)(resources.GetObject("gbtnSearch.Image")));
            this.gbtnSearch.Location = new System.Drawing.Point(332, 73);
            this.gbtnSearch.Name = "gbtnSearch";
            this.gbtnSearch.Size = new System.Drawing.Size(62, 36);
            this.gbtnSearch.TabIndex = 20;
            this.gbtnSearch.Text = "搜索";
            this.gbtnSearch.UseVisualStyleBackColor = false;
            this.gbtnSearch.Click += new System.EventHandler(this.gbtnSearch_Click);
            // 
            // IMAddFriend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(438, 350);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "IMAddFriend";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IMAddFriend";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMAddFriend_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spicself)).EndInit();
            this.stxtInfo.ResumeLayout(false);
            this.stxtInfo.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.stxtFriendid.ResumeLayout(false);
            this.stxtFriendid.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CCWin.SkinControl.SkinPictureBox spicself;
        private CCWin.SkinControl.SkinLabel skinLabel2;
        private CCWin.SkinControl.SkinTextBox stxtInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox PBClose;
        private System.Windows.Forms.PictureBox PBMin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button gbtnSearch;
        private System.Windows.Forms.Button gbtnOk;
        private System.Windows.Forms.Button gbtnCancel;
        private CCWin.SkinControl.SkinTextBox stxtFriendid;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel4;
        private CCWin.SkinControl.SkinLabel slblAccNick;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lbltips;
        private System.Windows.Forms.Label label3;
    }
}
