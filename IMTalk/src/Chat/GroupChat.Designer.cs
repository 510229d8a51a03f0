namespace IMTalk.Chat
{
    partial class GroupChat
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CCWin.SkinControl.ChatListItem chatListItem1 = new CCWin.SkinControl.ChatListItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupChat));
            this.groupMemberLstBox = new CCWin.SkinControl.ChatListBox();
            this.skinPanel1 = new CCWin.SkinControl.SkinPanel();
            this.gbtnClose = new System.Windows.Forms.Button();
            this.gbtnSend = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.panelChat = new System.Windows.Forms.Panel();
            this.skToolMenu = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSplitButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton3 = new System.Windows.Forms.ToolStripButton();
            this.tsbtnRecorder = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton4 = new System.Windows.Forms.ToolStripButton();
            this.btnMoreMsg = new System.Windows.Forms.ToolStripButton();
            this.lbltipsInfo = new System.Windows.Forms.Label();
            this.chatBoxSend = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupInfo = new CCWin.SkinControl.SkinLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.spicBox = new CCWin.SkinControl.SkinPictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.skinToolStrip2 = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton5 = new System.Windows.Forms.ToolStripSplitButton();
            this.tssbtnDelMember = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.slblSign = new CCWin.SkinControl.SkinLabel();
            this.skinPanel1.SuspendLayout();
            this.panelChat.SuspendLayout();
            this.skToolMenu.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.skinToolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupMemberLstBox
            // 
            this.groupMemberLstBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupMemberLstBox.BackColor = System.Drawing.Color.White;
            this.groupMemberLstBox.DrawContentType = CCWin.SkinControl.DrawContentType.All;
            this.groupMemberLstBox.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.groupMemberLstBox.ForeColor = System.Drawing.Color.Black;
            this.groupMemberLstBox.FriendsMobile = true;
            this.groupMemberLstBox.IconSizeMode = CCWin.SkinControl.ChatListItemIcon.Small;
            chatListItem1.Bounds = new System.Drawing.Rectangle(0, 1, 129, 25);
            chatListItem1.IsOpen = true;
            chatListItem1.IsTwinkleHide = false;
            chatListItem1.OwnerChatListBox = this.groupMemberLstBox;
            chatListItem1.Text = "群成员";
            chatListItem1.TwinkleSubItemNumber = 0;
            this.groupMemberLstBox.Items.AddRange(new CCWin.SkinControl.ChatListItem[] {
            chatListItem1});
            this.groupMemberLstBox.ListHadOpenGroup = null;
            this.groupMemberLstBox.ListSubItemMenu = null;
            this.groupMemberLstBox.Location = new System.Drawing.Point(931, 80);
            this.groupMemberLstBox.Name = "groupMemberLstBox";
            this.groupMemberLstBox.SelectSubItem = null;
            this.groupMemberLstBox.ShowNicName = false;
            this.groupMemberLstBox.Size = new System.Drawing.Size(129, 439);
            this.groupMemberLstBox.SubItemMenu = null;
            this.groupMemberLstBox.TabIndex = 16;
            this.groupMemberLstBox.Text = "chatListBox1";
            this.groupMemberLstBox.Paint += new System.Windows.Forms.PaintEventHandler(this.groupMemberLstBox_Paint);
            this.groupMemberLstBox.DoubleClickSubItem += new CCWin.SkinControl.ChatListBox.ChatListEventHandler(this.groupMemberLstBox_DoubleClickSubItem);
            // 
            // skinPanel1
            // 
            this.skinPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.skinPanel1.BackColor = System.Drawing.Color.White;
            this.skinPanel1.Controls.Add(this.gbtnClose);
            this.skinPanel1.Controls.Add(this.gbtnSend);
            this.skinPanel1.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinPanel1.DownBack = null;
            this.skinPanel1.Location = new System.Drawing.Point(1, 474);
            this.skinPanel1.MouseBack = null;
            this.skinPanel1.Name = "skinPanel1";
            this.skinPanel1.NormlBack = null;
            this.skinPanel1.Size = new System.Drawing.Size(927, 46);
            this.skinPanel1.TabIndex = 14;
            this.skinPanel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseMove);
            this.skinPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseDown);
            this.skinPanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseUp);
            // 
            // gbtnClose
            // 
            this.gbtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(180)))), ((int)(((byte)(255)))));
            this.gbtnClose.FlatAppearance.BorderSize = 0;
            this.gbtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnClose.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnClose.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnClose.Location = new System.Drawing.Point(800, 3);
            this.gbtnClose.Name = "gbtnClose";
            this.gbtnClose.Size = new System.Drawing.Size(100, 36);
            this.gbtnClose.TabIndex = 146;
            this.gbtnClose.Text = "关闭&C";
            this.gbtnClose.UseVisualStyleBackColor = false;
            this.gbtnClose.Click += new System.EventHandler(this.gbtnClose_Click);
            // 
            // gbtnSend
            // 
            this.gbtnSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnSend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(180)))), ((int)(((byte)(255)))));
            this.gbtnSend.FlatAppearance.BorderSize = 0;
            this.gbtnSend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnSend.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbtnSend.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnSend.Location = new System.Drawing.Point(668, 3);
            this.gbtnSend.Name = "gbtnSend";
            this.gbtnSend.Size = new System.Drawing.Size(100, 36);
            this.gbtnSend.TabIndex = 145;
            this.gbtnSend.Text = "发送&E";
            this.gbtnSend.UseVisualStyleBackColor = false;
            this.gbtnSend.Click += new System.EventHandler(this.gbtnSend_Click);
            this.gbtnSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gbtnSend_KeyDown);
            // 
            // fontDialog1
            // 
            this.fontDialog1.Color = System.Drawing.SystemColors.ControlText;
            this.fontDialog1.ShowColor = true;
            // 
            // panelChat
            // 
            this.panelChat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelChat.AutoScroll = true;
            this.panelChat.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelChat.Controls.Add(this.skToolMenu);
            this.panelChat.Location = new System.Drawing.Point(1, 336);
            this.panelChat.Name = "panelChat";
            this.panelChat.Size = new System.Drawing.Size(927, 32);
            this.panelChat.TabIndex = 19;
            this.panelChat.Paint += new System.Windows.Forms.PaintEventHandler(this.panelChat_Paint);
            this.panelChat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelChat_MouseDown);
            // 
            // skToolMenu
            // 
            this.skToolMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.skToolMenu.Arrow = System.Drawing.Color.Black;
            this.skToolMenu.AutoSize = false;
            this.skToolMenu.Back = System.Drawing.Color.Aquamarine;
            this.skToolMenu.BackColor = System.Drawing.Color.White;
            this.skToolMenu.BackRadius = 4;
            this.skToolMenu.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.skToolMenu.Base = System.Drawing.Color.White;
            this.skToolMenu.BaseFore = System.Drawing.Color.Black;
            this.skToolMenu.BaseForeAnamorphosis = false;
            this.skToolMenu.BaseForeAnamorphosisBorder = 4;
            this.skToolMenu.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.skToolMenu.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.skToolMenu.BaseHoverFore = System.Drawing.Color.White;
            this.skToolMenu.BaseItemAnamorphosis = true;
            this.skToolMenu.BaseItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.BaseItemBorderShow = true;
            this.skToolMenu.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("skToolMenu.BaseItemDown")));
            this.skToolMenu.BaseItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("skToolMenu.BaseItemMouse")));
            this.skToolMenu.BaseItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.BaseItemRadius = 4;
            this.skToolMenu.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skToolMenu.BaseItemSplitter = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.skToolMenu.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.skToolMenu.Fore = System.Drawing.Color.Black;
            this.skToolMenu.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.skToolMenu.HoverFore = System.Drawing.Color.NavajoWhite;
            this.skToolMenu.ItemAnamorphosis = true;
            this.skToolMenu.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemBorderShow = true;
            this.skToolMenu.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemRadius = 1;
            this.skToolMenu.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skToolMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButton1,
            this.toolStripSplitButton2,
            this.toolStripSplitButton3,
            this.tsbtnRecorder,
            this.toolStripSplitButton4,
            this.btnMoreMsg});
            this.skToolMenu.Location = new System.Drawing.Point(-7, -1);
            this.skToolMenu.Name = "skToolMenu";
            this.skToolMenu.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skToolMenu.Size = new System.Drawing.Size(935, 33);
            this.skToolMenu.SkinAllColor = true;
            this.skToolMenu.TabIndex = 21;
            this.skToolMenu.Text = "skinToolStrip1";
            this.skToolMenu.TitleAnamorphosis = true;
            this.skToolMenu.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.skToolMenu.TitleRadius = 1;
            this.skToolMenu.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton1.Image = global::IMTalk.Properties.Resources.aio_quickbar_font;
            this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new System.Drawing.Size(32, 30);
            this.toolStripSplitButton1.Text = "toolStripSplitButton1";
            this.toolStripSplitButton1.Visible = false;
            // 
            // toolStripSplitButton2
            // 
            this.toolStripSplitButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton2.Image")));
            this.toolStripSplitButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton2.Name = "toolStripSplitButton2";
            this.toolStripSplitButton2.Size = new System.Drawing.Size(24, 30);
            this.toolStripSplitButton2.Text = "表情";
            this.toolStripSplitButton2.Click += new System.EventHandler(this.toolStripSplitButton2_ButtonClick);
            // 
            // toolStripSplitButton3
            // 
            this.toolStripSplitButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton3.Image")));
            this.toolStripSplitButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton3.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            this.toolStripSplitButton3.Name = "toolStripSplitButton3";
            this.toolStripSplitButton3.Size = new System.Drawing.Size(26, 30);
            this.toolStripSplitButton3.Text = "图片";
            this.toolStripSplitButton3.Click += new System.EventHandler(this.toolStripSplitButton3_ButtonClick);
            // 
            // tsbtnRecorder
            // 
            this.tsbtnRecorder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnRecorder.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnRecorder.Image")));
            this.tsbtnRecorder.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnRecorder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnRecorder.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            this.tsbtnRecorder.Name = "tsbtnRecorder";
            this.tsbtnRecorder.Size = new System.Drawing.Size(24, 30);
            this.tsbtnRecorder.Text = "toolStripButton1";
            this.tsbtnRecorder.ToolTipText = "录音";
            this.tsbtnRecorder.Click += new System.EventHandler(this.tsbtnRecorder_Click);
            // 
            // toolStripSplitButton4
            // 
            this.toolStripSplitButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton4.Image")));
            this.toolStripSplitButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton4.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            this.toolStripSplitButton4.Name = "toolStripSplitButton4";
            this.toolStripSplitButton4.Size = new System.Drawing.Size(26, 30);
            this.toolStripSplitButton4.Text = "toolStripSplitButton4";
            this.toolStripSplitButton4.Click += new System.EventHandler(this.toolStripSplitButton4_Click);
            // 
            // btnMoreMsg
            // 
            this.btnMoreMsg.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnMoreMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMoreMsg.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnMoreMsg.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnMoreMsg.Image = global::IMTalk.Properties.Resources.历史消息;
            this.btnMoreMsg.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoreMsg.Name = "btnMoreMsg";
            this.btnMoreMsg.Size = new System.Drawing.Size(23, 30);
            this.btnMoreMsg.Text = "更多信息";
            this.btnMoreMsg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnMoreMsg_MouseUp);
            this.btnMoreMsg.Click += new System.EventHandler(this.btnMoreMsg_Click);
            // 
            // lbltipsInfo
            // 
            this.lbltipsInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbltipsInfo.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbltipsInfo.ForeColor = System.Drawing.Color.Red;
            this.lbltipsInfo.Location = new System.Drawing.Point(3, 240);
            this.lbltipsInfo.Name = "lbltipsInfo";
            this.lbltipsInfo.Size = new System.Drawing.Size(922, 15);
            this.lbltipsInfo.TabIndex = 1;
            this.lbltipsInfo.Text = "请说话";
            this.lbltipsInfo.Visible = false;
            // 
            // chatBoxSend
            // 
            this.chatBoxSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chatBoxSend.BackColor = System.Drawing.Color.White;
            this.chatBoxSend.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.chatBoxSend.Location = new System.Drawing.Point(1, 368);
            this.chatBoxSend.MaxLength = 512;
            this.chatBoxSend.Multiline = true;
            this.chatBoxSend.Name = "chatBoxSend";
            this.chatBoxSend.Size = new System.Drawing.Size(929, 106);
            this.chatBoxSend.TabIndex = 2;
            this.chatBoxSend.TextChanged += new System.EventHandler(this.chatBoxSend_TextChanged);
            this.chatBoxSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chatBoxSend_KeyDown);
            this.chatBoxSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chatBoxSend_KeyPress);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lbltipsInfo, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 80);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(928, 255);
            this.tableLayoutPanel1.TabIndex = 136;
            this.tableLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanel1_MouseDown);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.BackgroundImage = global::IMTalk.Properties.Resources.聊天窗口背景图;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.groupInfo);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.spicBox);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.skinToolStrip2);
            this.panel1.Controls.Add(this.slblSign);
            this.panel1.Location = new System.Drawing.Point(1, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1061, 83);
            this.panel1.TabIndex = 2;
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseMove);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseDown);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseUp);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Location = new System.Drawing.Point(71, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(10, 100);
            this.panel2.TabIndex = 137;
            // 
            // groupInfo
            // 
            this.groupInfo.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.groupInfo.BackColor = System.Drawing.Color.Transparent;
            this.groupInfo.BorderColor = System.Drawing.Color.White;
            this.groupInfo.Font = new System.Drawing.Font("微软雅黑", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.groupInfo.ForeColor = System.Drawing.Color.Black;
            this.groupInfo.Location = new System.Drawing.Point(82, 14);
            this.groupInfo.Name = "groupInfo";
            this.groupInfo.Size = new System.Drawing.Size(892, 23);
            this.groupInfo.TabIndex = 15;
            this.groupInfo.Text = "正在与小安聊天";
            this.groupInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseMove);
            this.groupInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseDown);
            this.groupInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseUp);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::IMTalk.Properties.Resources.guanbi;
            this.pictureBox2.Location = new System.Drawing.Point(1029, 9);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
            // 
            // spicBox
            // 
            this.spicBox.BackColor = System.Drawing.Color.Transparent;
            this.spicBox.Location = new System.Drawing.Point(6, 6);
            this.spicBox.Name = "spicBox";
            this.spicBox.Size = new System.Drawing.Size(68, 68);
            this.spicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.spicBox.TabIndex = 17;
            this.spicBox.TabStop = false;
            this.spicBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseMove);
            this.spicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseDown);
            this.spicBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.pictureBox1.Location = new System.Drawing.Point(1001, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 20;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
            // 
            // skinToolStrip2
            // 
            this.skinToolStrip2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.skinToolStrip2.Arrow = System.Drawing.Color.Black;
            this.skinToolStrip2.AutoSize = false;
            this.skinToolStrip2.Back = System.Drawing.Color.Transparent;
            this.skinToolStrip2.BackColor = System.Drawing.Color.Transparent;
            this.skinToolStrip2.BackRadius = 4;
            this.skinToolStrip2.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.skinToolStrip2.Base = System.Drawing.Color.Transparent;
            this.skinToolStrip2.BaseFore = System.Drawing.Color.Black;
            this.skinToolStrip2.BaseForeAnamorphosis = false;
            this.skinToolStrip2.BaseForeAnamorphosisBorder = 4;
            this.skinToolStrip2.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.skinToolStrip2.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.skinToolStrip2.BaseHoverFore = System.Drawing.Color.White;
            this.skinToolStrip2.BaseItemAnamorphosis = true;
            this.skinToolStrip2.BaseItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.BaseItemBorderShow = true;
            this.skinToolStrip2.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("skinToolStrip2.BaseItemDown")));
            this.skinToolStrip2.BaseItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("skinToolStrip2.BaseItemMouse")));
            this.skinToolStrip2.BaseItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.BaseItemRadius = 4;
            this.skinToolStrip2.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skinToolStrip2.BaseItemSplitter = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.Dock = System.Windows.Forms.DockStyle.None;
            this.skinToolStrip2.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.skinToolStrip2.Fore = System.Drawing.Color.Black;
            this.skinToolStrip2.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.skinToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.skinToolStrip2.HoverFore = System.Drawing.Color.Transparent;
            this.skinToolStrip2.ItemAnamorphosis = true;
            this.skinToolStrip2.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.ItemBorderShow = true;
            this.skinToolStrip2.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip2.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.skinToolStrip2.ItemRadius = 4;
            this.skinToolStrip2.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton6,
            this.toolStripButton7,
            this.toolStripSplitButton5,
            this.tssbtnDelMember,
            this.toolStripButton8});
            this.skinToolStrip2.Location = new System.Drawing.Point(100, 43);
            this.skinToolStrip2.Name = "skinToolStrip2";
            this.skinToolStrip2.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip2.Size = new System.Drawing.Size(1061, 30);
            this.skinToolStrip2.SkinAllColor = true;
            this.skinToolStrip2.TabIndex = 136;
            this.skinToolStrip2.Text = "菜单栏";
            this.skinToolStrip2.TitleAnamorphosis = true;
            this.skinToolStrip2.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.skinToolStrip2.TitleRadius = 4;
            this.skinToolStrip2.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton6.Image = global::IMTalk.Properties.Resources.群资料;
            this.toolStripButton6.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(26, 27);
            this.toolStripButton6.Text = "查看群信息";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton1_Click_1);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = global::IMTalk.Properties.Resources.二维码;
            this.toolStripButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(24, 27);
            this.toolStripButton7.Text = "二维码";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripSplitButton5
            // 
            this.toolStripSplitButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton5.Image = global::IMTalk.Properties.Resources.加好友;
            this.toolStripSplitButton5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton5.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripSplitButton5.Name = "toolStripSplitButton5";
            this.toolStripSplitButton5.Size = new System.Drawing.Size(38, 27);
            this.toolStripSplitButton5.Text = "添加用户";
            this.toolStripSplitButton5.ButtonClick += new System.EventHandler(this.toolStripSplitButton6_ButtonClick);
            // 
            // tssbtnDelMember
            // 
            this.tssbtnDelMember.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tssbtnDelMember.Image = global::IMTalk.Properties.Resources.shanchuhaoyou;
            this.tssbtnDelMember.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tssbtnDelMember.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tssbtnDelMember.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.tssbtnDelMember.Name = "tssbtnDelMember";
            this.tssbtnDelMember.Size = new System.Drawing.Size(38, 27);
            this.tssbtnDelMember.Text = "删除用户";
            this.tssbtnDelMember.ButtonClick += new System.EventHandler(this.toolStripSplitButton5_ButtonClick);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton8.Image = global::IMTalk.Properties.Resources.退_出;
            this.toolStripButton8.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(26, 27);
            this.toolStripButton8.Text = "退出群";
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // slblSign
            // 
            this.slblSign.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblSign.BackColor = System.Drawing.Color.Transparent;
            this.slblSign.BorderColor = System.Drawing.Color.White;
            this.slblSign.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.slblSign.ForeColor = System.Drawing.Color.Black;
            this.slblSign.Location = new System.Drawing.Point(58, 24);
            this.slblSign.Name = "slblSign";
            this.slblSign.Size = new System.Drawing.Size(957, 19);
            this.slblSign.TabIndex = 15;
            this.slblSign.Visible = false;
            this.slblSign.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseMove);
            this.slblSign.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseDown);
            this.slblSign.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulstBox_MouseUp);
            // 
            // GroupChat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(245)))));
            this.ClientSize = new System.Drawing.Size(1061, 524);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.chatBoxSend);
            this.Controls.Add(this.groupMemberLstBox);
            this.Controls.Add(this.skinPanel1);
            this.Controls.Add(this.panelChat);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(800, 286);
            this.Name = "GroupChat";
            this.Text = "GroupChat";
            this.Load += new System.EventHandler(this.GroupChat_Load);
            this.Activated += new System.EventHandler(this.GroupChat_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GroupChat_FormClosing);
            this.skinPanel1.ResumeLayout(false);
            this.panelChat.ResumeLayout(false);
            this.skToolMenu.ResumeLayout(false);
            this.skToolMenu.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.skinToolStrip2.ResumeLayout(false);
            this.skinToolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private CCWin.SkinControl.SkinPanel skinPanel1;
        private CCWin.SkinControl.SkinLabel groupInfo;
        private System.Windows.Forms.FontDialog fontDialog1;
        private CCWin.SkinControl.ChatListBox groupMemberLstBox;
        private CCWin.SkinControl.SkinLabel slblSign;
        private CCWin.SkinControl.SkinPictureBox spicBox;
        private System.Windows.Forms.Panel panelChat;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lbltipsInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox chatBoxSend;
        private CCWin.SkinControl.SkinToolStrip skToolMenu;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton2;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton3;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton4;
        private System.Windows.Forms.ToolStripButton btnMoreMsg;
        private System.Windows.Forms.ToolStripButton tsbtnRecorder;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CCWin.SkinControl.SkinToolStrip skinToolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton5;
        private System.Windows.Forms.ToolStripSplitButton tssbtnDelMember;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.Button gbtnClose;
        private System.Windows.Forms.Button gbtnSend;
        private System.Windows.Forms.Panel panel2;
    }
}
