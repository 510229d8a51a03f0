namespace IMTalk.IMPanel
{
    partial class IMMain
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            CCWin.SkinControl.ChatListItem chatListItem1 = new CCWin.SkinControl.ChatListItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picself = new System.Windows.Forms.PictureBox();
            this.stxtFriendid = new CCWin.SkinControl.SkinTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.BtnTalk = new System.Windows.Forms.Button();
            this.BtnPerson = new System.Windows.Forms.Button();
            this.BtnGroup = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.BtnTalk1 = new System.Windows.Forms.Button();
            this.BtnPerson1 = new System.Windows.Forms.Button();
            this.panel14 = new System.Windows.Forms.Panel();
            this.pContactPerson = new System.Windows.Forms.Panel();
            this.recentlsb = new JustLib.UnitViews.ChatRecentListBox();
            this.userlsb = new JustLib.UnitViews.UserListBox();
            this.grouplsb = new JustLib.UnitViews.GroupListBox();
            this.pimtalk = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblTips = new System.Windows.Forms.Label();
            this.friendsstrip = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.groupstrips = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton5 = new System.Windows.Forms.ToolStripButton();
            this.tssbtnDelMember = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.lblgroupname = new System.Windows.Forms.Label();
            this.groupMemberLstBox = new CCWin.SkinControl.ChatListBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.skToolMenu = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton6 = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.btnCall = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton13 = new System.Windows.Forms.ToolStripButton();
            this.chatBoxSend = new System.Windows.Forms.TextBox();
            this.panel13 = new System.Windows.Forms.Panel();
            this.gbtnSend = new System.Windows.Forms.Button();
            this.skinContextMenuStrip_main = new CCWin.SkinControl.SkinContextMenuStrip();
            this.创建群ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.添加好友toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.个人资料ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tspmenuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.审批ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.消息ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picself)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pContactPerson.SuspendLayout();
            this.pimtalk.SuspendLayout();
            this.panel5.SuspendLayout();
            this.friendsstrip.SuspendLayout();
            this.groupstrips.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel11.SuspendLayout();
            this.skToolMenu.SuspendLayout();
            this.panel13.SuspendLayout();
            this.skinContextMenuStrip_main.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.panel1.Controls.Add(this.picself);
            this.panel1.Controls.Add(this.stxtFriendid);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.PBMin);
            this.panel1.Controls.Add(this.PBClose);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(900, 60);
            this.panel1.TabIndex = 0;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // picself
            // 
            this.picself.BackColor = System.Drawing.Color.Transparent;
            this.picself.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picself.Location = new System.Drawing.Point(12, 10);
            this.picself.Name = "picself";
            this.picself.Size = new System.Drawing.Size(40, 40);
            this.picself.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picself.TabIndex = 0;
            this.picself.TabStop = false;
            this.picself.Click += new System.EventHandler(this.picself_Click);
            // 
            // stxtFriendid
            // 
            this.stxtFriendid.BackColor = System.Drawing.Color.White;
            this.stxtFriendid.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.stxtFriendid.Location = new System.Drawing.Point(64, 16);
            this.stxtFriendid.Name = "stxtFriendid";
            this.stxtFriendid.Padding = new System.Windows.Forms.Padding(5, 5, 5, 3);
            this.stxtFriendid.Size = new System.Drawing.Size(200, 28);
            // 
            // stxtFriendid.BaseText
            // 
            this.stxtFriendid.SkinTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.stxtFriendid.SkinTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stxtFriendid.SkinTxt.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.stxtFriendid.SkinTxt.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.stxtFriendid.SkinTxt.Name = "BaseText";
            this.stxtFriendid.SkinTxt.WaterColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.stxtFriendid.SkinTxt.WaterText = "搜索";
            this.stxtFriendid.SkinTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.stxtFriendid_SkinTxt_KeyDown);
            this.stxtFriendid.SkinTxt.MouseDown += new System.Windows.Forms.MouseEventHandler(this.stxtFriendid_SkinTxt_MouseDown);
            this.stxtFriendid.SkinTxt.Leave += new System.EventHandler(this.stxtFriendid_SkinTxt_Leave);
            this.stxtFriendid.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(268, 16);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(50, 28);
            this.button1.TabIndex = 2;
            this.button1.Text = "搜索";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(322, 18);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 3;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::IMTalk.Properties.Resources.zhucaidan;
            this.pictureBox1.Location = new System.Drawing.Point(808, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
            this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(838, 18);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(24, 24);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 5;
            this.PBMin.TabStop = false;
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBMin_MouseDown);
            this.PBMin.MouseLeave += new System.EventHandler(this.PBMin_MouseLeave);
            this.PBMin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PBMin_MouseMove);
            // 
            // PBClose
            // 
            this.PBClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(868, 18);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(24, 24);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 6;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            this.PBClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBClose_MouseDown);
            this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gainsboro;
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 59);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(900, 1);
            this.panel4.TabIndex = 7;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 60);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.splitContainer2.Panel1.Controls.Add(this.pContactPerson);
            this.splitContainer2.Panel1.Controls.Add(this.panel2);
            this.splitContainer2.Panel1.Controls.Add(this.panel3);
            this.splitContainer2.Panel1.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer2.Panel1.Controls.Add(this.panel14);
            this.splitContainer2.Panel1.SizeChanged += new System.EventHandler(this.splitContainer2_Panel1_SizeChanged);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer2.Panel2.Controls.Add(this.pimtalk);
            this.splitContainer2.Size = new System.Drawing.Size(900, 540);
            this.splitContainer2.SplitterDistance = 260;
            this.splitContainer2.TabIndex = 1;
            this.splitContainer2.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer2_SplitterMoving);
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel2.Controls.Add(this.BtnTalk, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnPerson, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnGroup, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(259, 40);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // BtnTalk
            // 
            this.BtnTalk.BackColor = System.Drawing.Color.White;
            this.BtnTalk.BackgroundImage = global::IMTalk.Properties.Resources.消息;
            this.BtnTalk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnTalk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnTalk.FlatAppearance.BorderSize = 0;
            this.BtnTalk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnTalk.Location = new System.Drawing.Point(0, 0);
            this.BtnTalk.Margin = new System.Windows.Forms.Padding(0);
            this.BtnTalk.Name = "BtnTalk";
            this.BtnTalk.Size = new System.Drawing.Size(85, 40);
            this.BtnTalk.TabIndex = 0;
            this.BtnTalk.Tag = "1";
            this.BtnTalk.UseVisualStyleBackColor = false;
            this.BtnTalk.Click += new System.EventHandler(this.BtnTalk_Click_1);
            // 
            // BtnPerson
            // 
            this.BtnPerson.BackColor = System.Drawing.Color.White;
            this.BtnPerson.BackgroundImage = global::IMTalk.Properties.Resources.联系人;
            this.BtnPerson.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnPerson.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnPerson.FlatAppearance.BorderSize = 0;
            this.BtnPerson.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnPerson.Location = new System.Drawing.Point(85, 0);
            this.BtnPerson.Margin = new System.Windows.Forms.Padding(0);
            this.BtnPerson.Name = "BtnPerson";
            this.BtnPerson.Size = new System.Drawing.Size(85, 40);
            this.BtnPerson.TabIndex = 1;
            this.BtnPerson.UseVisualStyleBackColor = false;
            this.BtnPerson.Click += new System.EventHandler(this.BtnPerson_Click_1);
            // 
            // BtnGroup
            // 
            this.BtnGroup.BackColor = System.Drawing.Color.White;
            this.BtnGroup.BackgroundImage = global::IMTalk.Properties.Resources.群组;
            this.BtnGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnGroup.FlatAppearance.BorderSize = 0;
            this.BtnGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnGroup.Location = new System.Drawing.Point(170, 0);
            this.BtnGroup.Margin = new System.Windows.Forms.Padding(0);
            this.BtnGroup.Name = "BtnGroup";
            this.BtnGroup.Size = new System.Drawing.Size(89, 40);
            this.BtnGroup.TabIndex = 2;
            this.BtnGroup.UseVisualStyleBackColor = false;
            this.BtnGroup.Click += new System.EventHandler(this.BtnGroup_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gainsboro;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 40);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(259, 1);
            this.panel3.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.BtnTalk1);
            this.panel2.Controls.Add(this.BtnPerson1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 510);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(259, 30);
            this.panel2.TabIndex = 2;
            this.panel2.Visible = false;
            // 
            // BtnTalk1
            // 
            this.BtnTalk1.Location = new System.Drawing.Point(3, 3);
            this.BtnTalk1.Name = "BtnTalk1";
            this.BtnTalk1.Size = new System.Drawing.Size(75, 24);
            this.BtnTalk1.TabIndex = 0;
            this.BtnTalk1.Text = "会话";
            this.BtnTalk1.UseVisualStyleBackColor = true;
            this.BtnTalk1.Click += new System.EventHandler(this.BtnTalk_Click);
            // 
            // BtnPerson1
            // 
            this.BtnPerson1.Location = new System.Drawing.Point(84, 3);
            this.BtnPerson1.Name = "BtnPerson1";
            this.BtnPerson1.Size = new System.Drawing.Size(75, 24);
            this.BtnPerson1.TabIndex = 1;
            this.BtnPerson1.Text = "联系人";
            this.BtnPerson1.UseVisualStyleBackColor = true;
            this.BtnPerson1.Click += new System.EventHandler(this.BtnPerson_Click);
            // 
            // panel14
            // 
            this.panel14.BackColor = System.Drawing.Color.Gainsboro;
            this.panel14.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel14.Location = new System.Drawing.Point(259, 0);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(1, 540);
            this.panel14.TabIndex = 4;
            // 
            // pContactPerson
            // 
            this.pContactPerson.Controls.Add(this.recentlsb);
            this.pContactPerson.Controls.Add(this.userlsb);
            this.pContactPerson.Controls.Add(this.grouplsb);
            this.pContactPerson.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pContactPerson.Location = new System.Drawing.Point(0, 41);
            this.pContactPerson.Name = "pContactPerson";
            this.pContactPerson.Size = new System.Drawing.Size(259, 499);
            this.pContactPerson.TabIndex = 3;
            this.pContactPerson.Paint += new System.Windows.Forms.PaintEventHandler(this.pContactPerson_Paint);
            // 
            // recentlsb
            // 
            this.recentlsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.recentlsb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recentlsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.recentlsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.recentlsb.Location = new System.Drawing.Point(0, 0);
            this.recentlsb.Name = "recentlsb";
            this.recentlsb.Size = new System.Drawing.Size(259, 499);
            this.recentlsb.TabIndex = 0;
            // 
            // userlsb
            // 
            this.userlsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.userlsb.CurrentUser = null;
            this.userlsb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userlsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.userlsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.userlsb.Location = new System.Drawing.Point(0, 0);
            this.userlsb.Name = "userlsb";
            this.userlsb.Size = new System.Drawing.Size(259, 499);
            this.userlsb.TabIndex = 1;
            this.userlsb.Visible = false;
            // 
            // grouplsb
            // 
            this.grouplsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.grouplsb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grouplsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.grouplsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.grouplsb.Location = new System.Drawing.Point(0, 0);
            this.grouplsb.Name = "grouplsb";
            this.grouplsb.Size = new System.Drawing.Size(259, 499);
            this.grouplsb.TabIndex = 2;
            this.grouplsb.Visible = false;
            this.grouplsb.Load += new System.EventHandler(this.groupListBox1_Load);
            // 
            // pimtalk
            // 
            this.pimtalk.BackColor = System.Drawing.Color.White;
            this.pimtalk.Controls.Add(this.panel12);
            this.pimtalk.Controls.Add(this.panel9);
            this.pimtalk.Controls.Add(this.panel5);
            this.pimtalk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pimtalk.Location = new System.Drawing.Point(0, 0);
            this.pimtalk.Name = "pimtalk";
            this.pimtalk.Size = new System.Drawing.Size(636, 540);
            this.pimtalk.TabIndex = 0;
            this.pimtalk.Paint += new System.Windows.Forms.PaintEventHandler(this.pimtalk_Paint);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            this.panel5.Controls.Add(this.lblTips);
            this.panel5.Controls.Add(this.friendsstrip);
            this.panel5.Controls.Add(this.groupstrips);
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(636, 70);
            this.panel5.TabIndex = 2;
            // 
            // lblTips
            // 
            this.lblTips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTips.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTips.Location = new System.Drawing.Point(0, 0);
            this.lblTips.Name = "lblTips";
            this.lblTips.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblTips.Size = new System.Drawing.Size(636, 44);
            this.lblTips.TabIndex = 0;
            this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // friendsstrip
            // 
            this.friendsstrip.BackColor = System.Drawing.Color.White;
            this.friendsstrip.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.friendsstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.friendsstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton2,
            this.toolStripButton3});
            this.friendsstrip.Location = new System.Drawing.Point(0, 44);
            this.friendsstrip.Name = "friendsstrip";
            this.friendsstrip.Size = new System.Drawing.Size(636, 25);
            this.friendsstrip.TabIndex = 1;
            this.friendsstrip.Text = "friendsstrip";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(60, 22);
            this.toolStripButton2.Text = "好友资料";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(60, 22);
            this.toolStripButton3.Text = "修改备注";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // groupstrips
            // 
            this.groupstrips.BackColor = System.Drawing.Color.White;
            this.groupstrips.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupstrips.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.groupstrips.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton6,
            this.toolStripButton7,
            this.toolStripSplitButton5,
            this.tssbtnDelMember,
            this.toolStripButton4});
            this.groupstrips.Location = new System.Drawing.Point(0, 44);
            this.groupstrips.Name = "groupstrips";
            this.groupstrips.Size = new System.Drawing.Size(636, 25);
            this.groupstrips.TabIndex = 2;
            this.groupstrips.Text = "groupstrips";
            this.groupstrips.Visible = false;
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(48, 22);
            this.toolStripButton6.Text = "群资料";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(60, 22);
            this.toolStripButton7.Text = "群二维码";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripSplitButton5
            // 
            this.toolStripSplitButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButton5.Name = "toolStripSplitButton5";
            this.toolStripSplitButton5.Size = new System.Drawing.Size(60, 22);
            this.toolStripSplitButton5.Text = "添加成员";
            this.toolStripSplitButton5.Click += new System.EventHandler(this.toolStripSplitButton5_Click);
            // 
            // tssbtnDelMember
            // 
            this.tssbtnDelMember.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tssbtnDelMember.Name = "tssbtnDelMember";
            this.tssbtnDelMember.Size = new System.Drawing.Size(60, 22);
            this.tssbtnDelMember.Text = "删除成员";
            this.tssbtnDelMember.Click += new System.EventHandler(this.tssbtnDelMember_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(36, 22);
            this.toolStripButton4.Text = "退群";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Gainsboro;
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 69);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(636, 1);
            this.panel6.TabIndex = 3;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.White;
            this.panel9.Controls.Add(this.groupMemberLstBox);
            this.panel9.Controls.Add(this.lblgroupname);
            this.panel9.Controls.Add(this.panel8);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel9.Location = new System.Drawing.Point(456, 70);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(180, 470);
            this.panel9.TabIndex = 1;
            // 
            // lblgroupname
            // 
            this.lblgroupname.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblgroupname.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblgroupname.Location = new System.Drawing.Point(1, 0);
            this.lblgroupname.Name = "lblgroupname";
            this.lblgroupname.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.lblgroupname.Size = new System.Drawing.Size(179, 30);
            this.lblgroupname.TabIndex = 0;
            this.lblgroupname.Text = "群成员（0）";
            this.lblgroupname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupMemberLstBox
            // 
            this.groupMemberLstBox.BackColor = System.Drawing.Color.White;
            this.groupMemberLstBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupMemberLstBox.DrawContentType = CCWin.SkinControl.DrawContentType.All;
            this.groupMemberLstBox.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.groupMemberLstBox.ForeColor = System.Drawing.Color.Black;
            this.groupMemberLstBox.FriendsMobile = true;
            this.groupMemberLstBox.IconSizeMode = CCWin.SkinControl.ChatListItemIcon.Small;
            chatListItem1.IsOpen = true;
            chatListItem1.OwnerChatListBox = this.groupMemberLstBox;
            chatListItem1.Text = "群成员";
            this.groupMemberLstBox.Items.AddRange(new CCWin.SkinControl.ChatListItem[] {
            chatListItem1});
            this.groupMemberLstBox.Location = new System.Drawing.Point(1, 30);
            this.groupMemberLstBox.Name = "groupMemberLstBox";
            this.groupMemberLstBox.Size = new System.Drawing.Size(179, 440);
            this.groupMemberLstBox.TabIndex = 1;
            this.groupMemberLstBox.Click += new System.EventHandler(this.groupMemberLstBox_Click);
            this.groupMemberLstBox.DoubleClickSubItem += new CCWin.SkinControl.ChatListBox.ChatListEventHandler(this.groupMemberLstBox_DoubleClickSubItem);
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Gainsboro;
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(1, 470);
            this.panel8.TabIndex = 2;
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.White;
            this.panel12.Controls.Add(this.panel10);
            this.panel12.Controls.Add(this.panel11);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel12.Location = new System.Drawing.Point(0, 70);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(456, 470);
            this.panel12.TabIndex = 0;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.White;
            this.panel10.Controls.Add(this.tableLayoutPanel1);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(456, 300);
            this.panel10.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(8, 0, 5, 0);
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(456, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.White;
            this.panel11.Controls.Add(this.chatBoxSend);
            this.panel11.Controls.Add(this.panel13);
            this.panel11.Controls.Add(this.skToolMenu);
            this.panel11.Controls.Add(this.panel7);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel11.Location = new System.Drawing.Point(0, 300);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(456, 170);
            this.panel11.TabIndex = 1;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Gainsboro;
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(0, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(456, 1);
            this.panel7.TabIndex = 3;
            // 
            // skToolMenu
            // 
            this.skToolMenu.BackColor = System.Drawing.Color.White;
            this.skToolMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.skToolMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton8,
            this.toolStripButton9,
            this.toolStripSplitButton6,
            this.toolStripButton10,
            this.toolStripButton1,
            this.btnCall,
            this.toolStripButton13});
            this.skToolMenu.Location = new System.Drawing.Point(0, 1);
            this.skToolMenu.Name = "skToolMenu";
            this.skToolMenu.Size = new System.Drawing.Size(456, 25);
            this.skToolMenu.TabIndex = 2;
            this.skToolMenu.Text = "skToolMenu";
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(36, 22);
            this.toolStripButton8.Text = "表情";
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(36, 22);
            this.toolStripButton9.Text = "图片";
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripSplitButton6
            // 
            this.toolStripSplitButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButton6.Name = "toolStripSplitButton6";
            this.toolStripSplitButton6.Size = new System.Drawing.Size(32, 22);
            this.toolStripSplitButton6.Text = "toolStripSplitButton6";
            this.toolStripSplitButton6.Visible = false;
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(36, 22);
            this.toolStripButton10.Text = "文件";
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::IMTalk.Properties.Resources.识别;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "识别";
            this.toolStripButton1.ToolTipText = "识别";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // btnCall
            // 
            this.btnCall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCall.Image = global::IMTalk.Properties.Resources.呼叫;
            this.btnCall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCall.Name = "btnCall";
            this.btnCall.Size = new System.Drawing.Size(23, 22);
            this.btnCall.Text = "呼叫";
            this.btnCall.ToolTipText = "呼叫";
            this.btnCall.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // toolStripButton13
            // 
            this.toolStripButton13.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton13.Name = "toolStripButton13";
            this.toolStripButton13.Size = new System.Drawing.Size(60, 22);
            this.toolStripButton13.Text = "聊天记录";
            this.toolStripButton13.Click += new System.EventHandler(this.toolStripButton13_Click);
            // 
            // chatBoxSend
            // 
            this.chatBoxSend.BackColor = System.Drawing.Color.White;
            this.chatBoxSend.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.chatBoxSend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chatBoxSend.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chatBoxSend.Location = new System.Drawing.Point(0, 26);
            this.chatBoxSend.Multiline = true;
            this.chatBoxSend.Name = "chatBoxSend";
            this.chatBoxSend.Size = new System.Drawing.Size(456, 104);
            this.chatBoxSend.TabIndex = 0;
            this.chatBoxSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chatBoxSend_KeyDown);
            this.chatBoxSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chatBoxSend_KeyPress);
            this.chatBoxSend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chatBoxSend_MouseDown);
            // 
            // panel13
            // 
            this.panel13.BackColor = System.Drawing.Color.White;
            this.panel13.Controls.Add(this.gbtnSend);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel13.Location = new System.Drawing.Point(0, 130);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(456, 40);
            this.panel13.TabIndex = 1;
            // 
            // gbtnSend
            // 
            this.gbtnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnSend.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.gbtnSend.FlatAppearance.BorderSize = 0;
            this.gbtnSend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnSend.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnSend.ForeColor = System.Drawing.Color.White;
            this.gbtnSend.Location = new System.Drawing.Point(356, 5);
            this.gbtnSend.Name = "gbtnSend";
            this.gbtnSend.Size = new System.Drawing.Size(90, 30);
            this.gbtnSend.TabIndex = 0;
            this.gbtnSend.Text = "发送";
            this.gbtnSend.UseVisualStyleBackColor = false;
            this.gbtnSend.Click += new System.EventHandler(this.gbtnSend_Click);
            this.gbtnSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gbtnSend_KeyDown);
            // 
            // skinContextMenuStrip_main
            // 
            this.skinContextMenuStrip_main.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinContextMenuStrip_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.创建群ToolStripMenuItem1,
            this.添加好友toolStripMenuItem,
            this.toolStripSeparator5,
            this.个人资料ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripSeparator1,
            this.tspmenuInfo,
            this.设置ToolStripMenuItem,
            this.审批ToolStripMenuItem,
            this.toolStripSeparator2,
            this.消息ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.skinContextMenuStrip_main.Name = "skinContextMenuStrip_main";
            this.skinContextMenuStrip_main.Size = new System.Drawing.Size(149, 238);
            // 
            // 创建群ToolStripMenuItem1
            // 
            this.创建群ToolStripMenuItem1.Name = "创建群ToolStripMenuItem1";
            this.创建群ToolStripMenuItem1.Size = new System.Drawing.Size(148, 24);
            this.创建群ToolStripMenuItem1.Text = "创建群";
            this.创建群ToolStripMenuItem1.Click += new System.EventHandler(this.创建群ToolStripMenuItem1_Click);
            // 
            // 添加好友toolStripMenuItem
            // 
            this.添加好友toolStripMenuItem.Name = "添加好友toolStripMenuItem";
            this.添加好友toolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.添加好友toolStripMenuItem.Text = "添加好友";
            this.添加好友toolStripMenuItem.Click += new System.EventHandler(this.添加好友toolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(145, 6);
            // 
            // 个人资料ToolStripMenuItem
            // 
            this.个人资料ToolStripMenuItem.Name = "个人资料ToolStripMenuItem";
            this.个人资料ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.个人资料ToolStripMenuItem.Text = "个人资料";
            this.个人资料ToolStripMenuItem.Click += new System.EventHandler(this.个人资料ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(148, 24);
            this.toolStripMenuItem1.Text = "本人二维码";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(145, 6);
            // 
            // tspmenuInfo
            // 
            this.tspmenuInfo.Name = "tspmenuInfo";
            this.tspmenuInfo.Size = new System.Drawing.Size(148, 24);
            this.tspmenuInfo.Text = "关于";
            this.tspmenuInfo.Click += new System.EventHandler(this.tspmenuInfo_Click);
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.设置ToolStripMenuItem.Text = "设置";
            this.设置ToolStripMenuItem.Click += new System.EventHandler(this.设置ToolStripMenuItem_Click);
            // 
            // 审批ToolStripMenuItem
            // 
            this.审批ToolStripMenuItem.Name = "审批ToolStripMenuItem";
            this.审批ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.审批ToolStripMenuItem.Text = "审批";
            this.审批ToolStripMenuItem.Click += new System.EventHandler(this.审批ToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(145, 6);
            // 
            // 消息ToolStripMenuItem
            // 
            this.消息ToolStripMenuItem.Name = "消息ToolStripMenuItem";
            this.消息ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.消息ToolStripMenuItem.Text = "消息";
            this.消息ToolStripMenuItem.Click += new System.EventHandler(this.消息ToolStripMenuItem_Click);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // IMMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "IMMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IMMain";
            this.Load += new System.EventHandler(this.IMMain_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMMain_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.IMMain_MouseClick);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.IMMain_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.IMMain_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IMMain_KeyDown);
            this.ResizeEnd += new System.EventHandler(this.IMMain_ResizeEnd);
            this.Move += new System.EventHandler(this.IMMain_Move);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.IMMain_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picself)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pContactPerson.ResumeLayout(false);
            this.pimtalk.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.friendsstrip.ResumeLayout(false);
            this.friendsstrip.PerformLayout();
            this.groupstrips.ResumeLayout(false);
            this.groupstrips.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.skToolMenu.ResumeLayout(false);
            this.skToolMenu.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.skinContextMenuStrip_main.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
