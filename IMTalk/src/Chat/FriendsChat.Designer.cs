namespace IMTalk.Chat
{
    partial class FriendsChat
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.Windows.Forms.Panel PanTitle;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FriendsChat));
            this.panel4 = new System.Windows.Forms.Panel();
            this.userInfo = new CCWin.SkinControl.SkinLabel();
            this.picFriendAv = new System.Windows.Forms.PictureBox();
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.skinToolStrip1 = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.slblSiginfo = new CCWin.SkinControl.SkinLabel();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gbtnClose = new System.Windows.Forms.Button();
            this.gbtnSend = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chatBoxSend = new System.Windows.Forms.TextBox();
            this.skToolMenu = new CCWin.SkinControl.SkinToolStrip();
            this.toolStripSplitButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSplitButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.btnCall = new System.Windows.Forms.ToolStripButton();
            this.btnFriendmsg = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            PanTitle = new System.Windows.Forms.Panel();
            PanTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFriendAv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            this.skinToolStrip1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.skToolMenu.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanTitle
            // 
            PanTitle.BackColor = System.Drawing.Color.WhiteSmoke;
            PanTitle.BackgroundImage = global::IMTalk.Properties.Resources.聊天窗口背景图;
            PanTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            PanTitle.Controls.Add(this.panel4);
            PanTitle.Controls.Add(this.userInfo);
            PanTitle.Controls.Add(this.picFriendAv);
            PanTitle.Controls.Add(this.PBClose);
            PanTitle.Controls.Add(this.PBMin);
            PanTitle.Controls.Add(this.skinToolStrip1);
            PanTitle.Controls.Add(this.slblSiginfo);
            PanTitle.Dock = System.Windows.Forms.DockStyle.Top;
            PanTitle.Location = new System.Drawing.Point(0, 0);
            PanTitle.Name = "PanTitle";
            PanTitle.Size = new System.Drawing.Size(978, 84);
            PanTitle.TabIndex = 133;
            PanTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseMove);
            PanTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseDown);
            PanTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseUp);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Location = new System.Drawing.Point(67, -31);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(10, 115);
            this.panel4.TabIndex = 136;
            // 
            // userInfo
            // 
            this.userInfo.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.userInfo.BackColor = System.Drawing.Color.Transparent;
            this.userInfo.BorderColor = System.Drawing.Color.White;
            this.userInfo.Font = new System.Drawing.Font("微软雅黑", 22F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.userInfo.ForeColor = System.Drawing.Color.Black;
            this.userInfo.Location = new System.Drawing.Point(76, 11);
            this.userInfo.Name = "userInfo";
            this.userInfo.Size = new System.Drawing.Size(257, 26);
            this.userInfo.TabIndex = 10;
            this.userInfo.Text = "正在与小明聊天";
            this.userInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseMove);
            this.userInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseDown);
            this.userInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseUp);
            // 
            // picFriendAv
            // 
            this.picFriendAv.BackColor = System.Drawing.Color.Transparent;
            this.picFriendAv.Image = ((System.Drawing.Image)(resources.GetObject("picFriendAv.Image")));
            this.picFriendAv.Location = new System.Drawing.Point(7, 12);
            this.picFriendAv.Name = "picFriendAv";
            this.picFriendAv.Size = new System.Drawing.Size(58, 58);
            this.picFriendAv.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picFriendAv.TabIndex = 14;
            this.picFriendAv.TabStop = false;
            // 
            // PBClose
            // 
            this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(944, 7);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(27, 23);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 130;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // PBMin
            // 
            this.PBMin.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBMin.BackColor = System.Drawing.Color.Transparent;
            this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(910, 7);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(27, 23);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 131;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // skinToolStrip1
            // 
            this.skinToolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.skinToolStrip1.Arrow = System.Drawing.Color.Black;
            this.skinToolStrip1.AutoSize = false;
            this.skinToolStrip1.Back = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BackRadius = 4;
            this.skinToolStrip1.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.skinToolStrip1.Base = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BaseFore = System.Drawing.Color.Black;
            this.skinToolStrip1.BaseForeAnamorphosis = false;
            this.skinToolStrip1.BaseForeAnamorphosisBorder = 4;
            this.skinToolStrip1.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.skinToolStrip1.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.skinToolStrip1.BaseHoverFore = System.Drawing.Color.White;
            this.skinToolStrip1.BaseItemAnamorphosis = true;
            this.skinToolStrip1.BaseItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.BaseItemBorderShow = true;
            this.skinToolStrip1.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemDown")));
            this.skinToolStrip1.BaseItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemMouse")));
            this.skinToolStrip1.BaseItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.BaseItemRadius = 4;
            this.skinToolStrip1.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skinToolStrip1.BaseItemSplitter = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.skinToolStrip1.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.skinToolStrip1.Fore = System.Drawing.Color.Black;
            this.skinToolStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.skinToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.skinToolStrip1.HoverFore = System.Drawing.Color.Transparent;
            this.skinToolStrip1.ItemAnamorphosis = true;
            this.skinToolStrip1.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.ItemBorderShow = true;
            this.skinToolStrip1.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skinToolStrip1.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.skinToolStrip1.ItemRadius = 4;
            this.skinToolStrip1.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton2,
            this.toolStripButton3});
            this.skinToolStrip1.Location = new System.Drawing.Point(378, 51);
            this.skinToolStrip1.Name = "skinToolStrip1";
            this.skinToolStrip1.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Size = new System.Drawing.Size(117, 30);
            this.skinToolStrip1.SkinAllColor = true;
            this.skinToolStrip1.TabIndex = 135;
            this.skinToolStrip1.Text = "菜单栏";
            this.skinToolStrip1.TitleAnamorphosis = true;
            this.skinToolStrip1.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.skinToolStrip1.TitleRadius = 4;
            this.skinToolStrip1.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = global::IMTalk.Properties.Resources.yonghuziliao;
            this.toolStripButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(30, 27);
            this.toolStripButton2.Text = "好友资料";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click_1);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = global::IMTalk.Properties.Resources.xiugaibeizhu;
            this.toolStripButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(24, 27);
            this.toolStripButton3.Text = "修改备注";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // slblSiginfo
            // 
            this.slblSiginfo.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.slblSiginfo.BackColor = System.Drawing.Color.Transparent;
            this.slblSiginfo.BorderColor = System.Drawing.Color.White;
            this.slblSiginfo.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.slblSiginfo.ForeColor = System.Drawing.Color.Black;
            this.slblSiginfo.Location = new System.Drawing.Point(72, 36);
            this.slblSiginfo.Name = "slblSiginfo";
            this.slblSiginfo.Size = new System.Drawing.Size(153, 31);
            this.slblSiginfo.TabIndex = 10;
            this.slblSiginfo.Visible = false;
            this.slblSiginfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseMove);
            this.slblSiginfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseDown);
            this.slblSiginfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.skinPanel1_MouseUp);
            // 
            // fontDialog1
            // 
            this.fontDialog1.Color = System.Drawing.SystemColors.ControlText;
            this.fontDialog1.ShowColor = true;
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
            this.tableLayoutPanel1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 86);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(978, 225);
            this.tableLayoutPanel1.TabIndex = 135;
            this.tableLayoutPanel1.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.tableLayoutPanel1_ControlAdded);
            this.tableLayoutPanel1.MouseEnter += new System.EventHandler(this.tableLayoutPanel1_MouseEnter_1);
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.gbtnClose);
            this.panel3.Controls.Add(this.gbtnSend);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 443);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(978, 45);
            this.panel3.TabIndex = 0;
            // 
            // gbtnClose
            // 
            this.gbtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(180)))), ((int)(((byte)(255)))));
            this.gbtnClose.FlatAppearance.BorderSize = 0;
            this.gbtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnClose.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnClose.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnClose.Location = new System.Drawing.Point(855, 2);
            this.gbtnClose.Name = "gbtnClose";
            this.gbtnClose.Size = new System.Drawing.Size(100, 36);
            this.gbtnClose.TabIndex = 144;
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
            this.gbtnSend.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnSend.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnSend.Location = new System.Drawing.Point(727, 2);
            this.gbtnSend.Name = "gbtnSend";
            this.gbtnSend.Size = new System.Drawing.Size(100, 36);
            this.gbtnSend.TabIndex = 144;
            this.gbtnSend.Text = "发送&E";
            this.gbtnSend.UseVisualStyleBackColor = false;
            this.gbtnSend.Click += new System.EventHandler(this.gbtnSend_Click);
            this.gbtnSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chatBoxSend_KeyDown);
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 84);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(978, 0);
            this.panel2.TabIndex = 134;
            // 
            // chatBoxSend
            // 
            this.chatBoxSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chatBoxSend.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.chatBoxSend.Location = new System.Drawing.Point(-1, 352);
            this.chatBoxSend.MaxLength = 512;
            this.chatBoxSend.Multiline = true;
            this.chatBoxSend.Name = "chatBoxSend";
            this.chatBoxSend.Size = new System.Drawing.Size(980, 91);
            this.chatBoxSend.TabIndex = 3;
            this.chatBoxSend.TextChanged += new System.EventHandler(this.chatBoxSend_TextChanged);
            this.chatBoxSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chatBoxSend_KeyDown);
            this.chatBoxSend.KeyUp += new System.Windows.Forms.KeyEventHandler(this.chatBoxSend_KeyUp);
            this.chatBoxSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chatBoxSend_KeyPress);
            // 
            // skToolMenu
            // 
            this.skToolMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.skToolMenu.Arrow = System.Drawing.Color.Black;
            this.skToolMenu.AutoSize = false;
            this.skToolMenu.Back = System.Drawing.Color.Transparent;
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
            this.skToolMenu.HoverFore = System.Drawing.Color.Transparent;
            this.skToolMenu.ItemAnamorphosis = true;
            this.skToolMenu.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemBorderShow = true;
            this.skToolMenu.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.skToolMenu.ItemRadius = 4;
            this.skToolMenu.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skToolMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButton2,
            this.toolStripSplitButton1,
            this.toolStripSplitButton3,
            this.toolStripSplitButton4,
            this.toolStripButton1,
            this.btnCall,
            this.btnFriendmsg});
            this.skToolMenu.Location = new System.Drawing.Point(-7, 314);
            this.skToolMenu.Name = "skToolMenu";
            this.skToolMenu.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skToolMenu.Size = new System.Drawing.Size(983, 33);
            this.skToolMenu.SkinAllColor = true;
            this.skToolMenu.TabIndex = 7;
            this.skToolMenu.Text = "skinToolStrip1";
            this.skToolMenu.TitleAnamorphosis = true;
            this.skToolMenu.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.skToolMenu.TitleRadius = 4;
            this.skToolMenu.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // toolStripSplitButton2
            // 
            this.toolStripSplitButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton2.Image")));
            this.toolStripSplitButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton2.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.toolStripSplitButton2.Name = "toolStripSplitButton2";
            this.toolStripSplitButton2.Size = new System.Drawing.Size(24, 33);
            this.toolStripSplitButton2.Text = "toolStripSplitButton2";
            this.toolStripSplitButton2.ToolTipText = "表情";
            this.toolStripSplitButton2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.toolStripSplitButton2_MouseUp);
            this.toolStripSplitButton2.Click += new System.EventHandler(this.toolStripSplitButton2_Click);
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton1.Image = global::IMTalk.Properties.Resources.aio_quickbar_font;
            this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton1.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new System.Drawing.Size(32, 33);
            this.toolStripSplitButton1.Text = "toolStripSplitButton1";
            this.toolStripSplitButton1.Visible = false;
            this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // toolStripSplitButton3
            // 
            this.toolStripSplitButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton3.Image")));
            this.toolStripSplitButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton3.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.toolStripSplitButton3.Name = "toolStripSplitButton3";
            this.toolStripSplitButton3.Size = new System.Drawing.Size(26, 33);
            this.toolStripSplitButton3.Text = "toolStripSplitButton3";
            this.toolStripSplitButton3.ToolTipText = "选择图片";
            this.toolStripSplitButton3.Click += new System.EventHandler(this.toolStripSplitButton3_ButtonClick);
            // 
            // toolStripSplitButton4
            // 
            this.toolStripSplitButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton4.Image")));
            this.toolStripSplitButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSplitButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton4.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.toolStripSplitButton4.Name = "toolStripSplitButton4";
            this.toolStripSplitButton4.Size = new System.Drawing.Size(26, 33);
            this.toolStripSplitButton4.Text = "toolStripSplitButton4";
            this.toolStripSplitButton4.ToolTipText = "文件";
            this.toolStripSplitButton4.Click += new System.EventHandler(this.toolStripSplitButton4_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 33);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.ToolTipText = "识别";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // btnCall
            // 
            this.btnCall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCall.Image = global::IMTalk.Properties.Resources.hujiao;
            this.btnCall.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCall.Name = "btnCall";
            this.btnCall.Size = new System.Drawing.Size(32, 30);
            this.btnCall.Text = "呼叫";
            this.btnCall.Click += new System.EventHandler(this.btnCall_Click);
            // 
            // btnFriendmsg
            // 
            this.btnFriendmsg.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnFriendmsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFriendmsg.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnFriendmsg.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.btnFriendmsg.Image = global::IMTalk.Properties.Resources.历史消息;
            this.btnFriendmsg.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnFriendmsg.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFriendmsg.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
            this.btnFriendmsg.Name = "btnFriendmsg";
            this.btnFriendmsg.Size = new System.Drawing.Size(26, 30);
            this.btnFriendmsg.Text = "更多消息";
            this.btnFriendmsg.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnFriendmsg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnFriendmsg_MouseUp);
            this.btnFriendmsg.Click += new System.EventHandler(this.btnFriendmsg_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.skToolMenu);
            this.panel1.Controls.Add(this.chatBoxSend);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(PanTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(980, 490);
            this.panel1.TabIndex = 2;
            // 
            // FriendsChat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(980, 490);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(725, 488);
            this.Name = "FriendsChat";
            this.Text = "FriendsChat";
            this.Load += new System.EventHandler(this.FriendsChat_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FriendsChat_Paint);
            this.Activated += new System.EventHandler(this.FriendsChat_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FriendsChat_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FriendsChat_FormClosing);
            PanTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picFriendAv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            this.skinToolStrip1.ResumeLayout(false);
            this.skinToolStrip1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.skToolMenu.ResumeLayout(false);
            this.skToolMenu.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CCWin.SkinControl.SkinToolStrip skinToolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private CCWin.SkinControl.SkinLabel slblSiginfo;
        private CCWin.SkinControl.SkinLabel userInfo;
        private System.Windows.Forms.PictureBox picFriendAv;
        private System.Windows.Forms.PictureBox PBClose;
        private System.Windows.Forms.PictureBox PBMin;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button gbtnClose;
        private System.Windows.Forms.Button gbtnSend;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox chatBoxSend;
        private CCWin.SkinControl.SkinToolStrip skToolMenu;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton2;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton3;
        private System.Windows.Forms.ToolStripButton toolStripSplitButton4;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton btnCall;
        private System.Windows.Forms.ToolStripButton btnFriendmsg;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel4;
    }
}
