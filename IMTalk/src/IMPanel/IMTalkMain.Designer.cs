namespace IMTalk.IMPanel
{
    partial class IMTalkMain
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
            System.Windows.Forms.Panel PanTitle;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMTalkMain));
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.skinToolStrip1 = new CCWin.SkinControl.SkinToolStrip();
            this.toolstripButton_mainMenu = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.tsbtnNotify = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.tsbtnApproval = new System.Windows.Forms.ToolStripButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.userlsb = new JustLib.UnitViews.UserListBox();
            this.grouplsb = new JustLib.UnitViews.GroupListBox();
            this.recentlsb = new JustLib.UnitViews.RecentListBox();
            this.panbom = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.BtnGroup = new System.Windows.Forms.Button();
            this.BtnTalk = new System.Windows.Forms.Button();
            this.BtnPerson = new System.Windows.Forms.Button();
            this.pantop = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.PanName = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.lblSignature = new CCWin.SkinControl.SkinLabel();
            this.lblAcc = new CCWin.SkinControl.SkinLabel();
            this.skinButton1 = new CCWin.SkinControl.SkinButton();
            this.PanImage = new System.Windows.Forms.Panel();
            this.picSelf = new System.Windows.Forms.PictureBox();
            this.skinContextMenuStrip_main = new CCWin.SkinControl.SkinContextMenuStrip();
            this.创建群ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.加入群ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.添加好友toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.查找好友ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.头像显示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.大头像ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.小头像ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.修改密码ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.个人资料ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tspmenuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            PanTitle = new System.Windows.Forms.Panel();
            PanTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            this.panel2.SuspendLayout();
            this.skinToolStrip1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel9.SuspendLayout();
            this.PanName.SuspendLayout();
            this.PanImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSelf)).BeginInit();
            this.skinContextMenuStrip_main.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanTitle
            // 
            PanTitle.BackColor = System.Drawing.Color.Transparent;
            PanTitle.Controls.Add(this.PBClose);
            PanTitle.Controls.Add(this.PBMin);
            PanTitle.Dock = System.Windows.Forms.DockStyle.Top;
            PanTitle.Location = new System.Drawing.Point(0, 0);
            PanTitle.Name = "PanTitle";
            PanTitle.Size = new System.Drawing.Size(314, 21);
            PanTitle.TabIndex = 131;
            PanTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseMove);
            PanTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // PBClose
            // 
            this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(284, 3);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(24, 24);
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
            this.PBMin.Image = IMTalk.Properties.Resources.suoxiao;
            this.PBMin.Location = new System.Drawing.Point(253, 3);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(24, 24);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 131;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.BackgroundImage = IMTalk.Properties.Resources._316x109;
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.skinToolStrip1);
            this.panel2.Controls.Add(this.panel5);
            this.panel2.Controls.Add(PanTitle);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(316, 574);
            this.panel2.TabIndex = 134;
            // 
            // skinToolStrip1
            // 
            this.skinToolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.skinToolStrip1.Arrow = System.Drawing.Color.FromArgb(64, 64, 64);
            this.skinToolStrip1.AutoSize = false;
            this.skinToolStrip1.Back = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BackColor = System.Drawing.Color.White;
            this.skinToolStrip1.BackRadius = 4;
            this.skinToolStrip1.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.skinToolStrip1.Base = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BaseFore = System.Drawing.Color.Black;
            this.skinToolStrip1.BaseForeAnamorphosis = true;
            this.skinToolStrip1.BaseForeAnamorphosisBorder = 4;
            this.skinToolStrip1.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.skinToolStrip1.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.skinToolStrip1.BaseHoverFore = System.Drawing.Color.Black;
            this.skinToolStrip1.BaseItemAnamorphosis = true;
            this.skinToolStrip1.BaseItemBorder = System.Drawing.Color.FromArgb(123, 123, 123);
            this.skinToolStrip1.BaseItemBorderShow = true;
            this.skinToolStrip1.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemDown")));
            this.skinToolStrip1.BaseItemHover = System.Drawing.Color.FromArgb(30, 255, 255, 255);
            this.skinToolStrip1.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemMouse")));
            this.skinToolStrip1.BaseItemPressed = System.Drawing.Color.Transparent;
            this.skinToolStrip1.BaseItemRadius = 9;
            this.skinToolStrip1.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.BaseItemSplitter = System.Drawing.Color.Transparent;
            this.skinToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.skinToolStrip1.DropDownImageSeparator = System.Drawing.Color.FromArgb(197, 197, 197);
            this.skinToolStrip1.Fore = System.Drawing.Color.Black;
            this.skinToolStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.skinToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.skinToolStrip1.HoverFore = System.Drawing.Color.White;
            this.skinToolStrip1.ItemAnamorphosis = false;
            this.skinToolStrip1.ItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemBorderShow = false;
            this.skinToolStrip1.ItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemRadius = 3;
            this.skinToolStrip1.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skinToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolstripButton_mainMenu,
            this.toolStripButton1,
            this.tsbtnNotify,
            this.toolStripButton4,
            this.tsbtnApproval});
            this.skinToolStrip1.Location = new System.Drawing.Point(1, 541);
            this.skinToolStrip1.Margin = new System.Windows.Forms.Padding(2, 0, 0, 10);
            this.skinToolStrip1.Name = "skinToolStrip1";
            this.skinToolStrip1.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Size = new System.Drawing.Size(314, 32);
            this.skinToolStrip1.SkinAllColor = true;
            this.skinToolStrip1.TabIndex = 132;
            this.skinToolStrip1.Text = "skinToolStrip2";
            this.skinToolStrip1.TitleAnamorphosis = false;
            this.skinToolStrip1.TitleColor = System.Drawing.Color.FromArgb(209, 228, 236);
            this.skinToolStrip1.TitleRadius = 9;
            this.skinToolStrip1.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.Bottom;
            this.skinToolStrip1.Paint += new System.Windows.Forms.PaintEventHandler(this.skinToolStrip1_Paint_1);
            // 
            // toolstripButton_mainMenu
            // 
            this.toolstripButton_mainMenu.AutoSize = false;
            this.toolstripButton_mainMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolstripButton_mainMenu.Image = IMTalk.Properties.Resources.caidan_03;
            this.toolstripButton_mainMenu.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolstripButton_mainMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolstripButton_mainMenu.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.toolstripButton_mainMenu.Name = "toolstripButton_mainMenu";
            this.toolstripButton_mainMenu.Size = new System.Drawing.Size(24, 24);
            this.toolstripButton_mainMenu.Text = "toolStripButton4";
            this.toolstripButton_mainMenu.ToolTipText = "主菜单";
            this.toolstripButton_mainMenu.Click += new System.EventHandler(this.toolstripButton_mainMenu_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.AutoSize = false;
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = IMTalk.Properties.Resources.设置;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(24, 24);
            this.toolStripButton1.Text = "toolStripButton2";
            this.toolStripButton1.ToolTipText = "打开系统设置";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // tsbtnNotify
            // 
            this.tsbtnNotify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnNotify.Image = IMTalk.Properties.Resources.消息通知;
            this.tsbtnNotify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnNotify.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.tsbtnNotify.Name = "tsbtnNotify";
            this.tsbtnNotify.Size = new System.Drawing.Size(23, 32);
            this.tsbtnNotify.Text = "toolStripButton2";
            this.tsbtnNotify.Visible = false;
            this.tsbtnNotify.Click += new System.EventHandler(this.tsbtnNotify_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(52, 29);
            this.toolStripButton4.Text = "查找";
            this.toolStripButton4.Visible = false;
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // tsbtnApproval
            // 
            this.tsbtnApproval.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnApproval.Image = IMTalk.Properties.Resources.审批;
            this.tsbtnApproval.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnApproval.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.tsbtnApproval.Name = "tsbtnApproval";
            this.tsbtnApproval.Size = new System.Drawing.Size(23, 29);
            this.tsbtnApproval.Text = "审批";
            this.tsbtnApproval.Click += new System.EventHandler(this.tsbtnApproval_Click);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Transparent;
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Controls.Add(this.panbom);
            this.panel5.Controls.Add(this.panel7);
            this.panel5.Controls.Add(this.pantop);
            this.panel5.Controls.Add(this.panel9);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 21);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(314, 551);
            this.panel5.TabIndex = 134;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Transparent;
            this.panel6.Controls.Add(this.panel1);
            this.panel6.Controls.Add(this.userlsb);
            this.panel6.Controls.Add(this.grouplsb);
            this.panel6.Controls.Add(this.recentlsb);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(0, 121);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(314, 430);
            this.panel6.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, -6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(314, 7);
            this.panel1.TabIndex = 3;
            // 
            // userlsb
            // 
            this.userlsb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.userlsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.userlsb.CurrentUser = null;
            this.userlsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.userlsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.userlsb.Location = new System.Drawing.Point(53, 122);
            this.userlsb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.userlsb.Name = "userlsb";
            this.userlsb.Size = new System.Drawing.Size(260, 306);
            this.userlsb.TabIndex = 2;
            // 
            // grouplsb
            // 
            this.grouplsb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grouplsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.grouplsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.grouplsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.grouplsb.Location = new System.Drawing.Point(48, 100);
            this.grouplsb.Margin = new System.Windows.Forms.Padding(2);
            this.grouplsb.Name = "grouplsb";
            this.grouplsb.Size = new System.Drawing.Size(266, 328);
            this.grouplsb.TabIndex = 1;
            this.grouplsb.Load += new System.EventHandler(this.grouplsb_Load);
            // 
            // recentlsb
            // 
            this.recentlsb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.recentlsb.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.recentlsb.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.recentlsb.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.recentlsb.Location = new System.Drawing.Point(38, 100);
            this.recentlsb.Name = "recentlsb";
            this.recentlsb.Size = new System.Drawing.Size(275, 328);
            this.recentlsb.TabIndex = 0;
            this.recentlsb.Load += new System.EventHandler(this.recentlsb_Load);
            // 
            // panbom
            // 
            this.panbom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panbom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panbom.Location = new System.Drawing.Point(0, 121);
            this.panbom.Name = "panbom";
            this.panbom.Size = new System.Drawing.Size(314, 430);
            this.panbom.TabIndex = 5;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Transparent;
            this.panel7.Controls.Add(this.tableLayoutPanel2);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(0, 81);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(314, 40);
            this.panel7.TabIndex = 4;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel2.Controls.Add(this.BtnGroup, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnTalk, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnPerson, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(314, 40);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // BtnGroup
            // 
            this.BtnGroup.BackColor = System.Drawing.Color.White;
            this.BtnGroup.BackgroundImage = IMTalk.Properties.Resources.qunzu;
            this.BtnGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnGroup.FlatAppearance.BorderSize = 0;
            this.BtnGroup.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnGroup.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnGroup.Location = new System.Drawing.Point(206, 0);
            this.BtnGroup.Margin = new System.Windows.Forms.Padding(0);
            this.BtnGroup.Name = "BtnGroup";
            this.BtnGroup.Size = new System.Drawing.Size(108, 40);
            this.BtnGroup.TabIndex = 9;
            this.BtnGroup.UseVisualStyleBackColor = false;
            this.BtnGroup.Click += new System.EventHandler(this.BtnGroup_Click);
            // 
            // BtnTalk
            // 
            this.BtnTalk.BackColor = System.Drawing.Color.White;
            this.BtnTalk.BackgroundImage = IMTalk.Properties.Resources.xiaoxi;
            this.BtnTalk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnTalk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnTalk.FlatAppearance.BorderSize = 0;
            this.BtnTalk.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnTalk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnTalk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnTalk.Location = new System.Drawing.Point(103, 0);
            this.BtnTalk.Margin = new System.Windows.Forms.Padding(0);
            this.BtnTalk.Name = "BtnTalk";
            this.BtnTalk.Size = new System.Drawing.Size(103, 40);
            this.BtnTalk.TabIndex = 7;
            this.BtnTalk.UseVisualStyleBackColor = false;
            this.BtnTalk.MouseLeave += new System.EventHandler(this.BtnTalk_MouseLeave);
            this.BtnTalk.Click += new System.EventHandler(this.BtnTalk_Click);
            this.BtnTalk.MouseEnter += new System.EventHandler(this.BtnTalk_MouseEnter);
            // 
            // BtnPerson
            // 
            this.BtnPerson.BackgroundImage = IMTalk.Properties.Resources.lianxiren;
            this.BtnPerson.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtnPerson.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnPerson.FlatAppearance.BorderSize = 0;
            this.BtnPerson.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnPerson.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(238, 247, 255);
            this.BtnPerson.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnPerson.Location = new System.Drawing.Point(0, 0);
            this.BtnPerson.Margin = new System.Windows.Forms.Padding(0);
            this.BtnPerson.Name = "BtnPerson";
            this.BtnPerson.Size = new System.Drawing.Size(103, 40);
            this.BtnPerson.TabIndex = 8;
            this.BtnPerson.UseVisualStyleBackColor = true;
            this.BtnPerson.Click += new System.EventHandler(this.BtnPerson_Click);
            // 
            // pantop
            // 
            this.pantop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pantop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pantop.Location = new System.Drawing.Point(0, 81);
            this.pantop.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pantop.Name = "pantop";
            this.pantop.Size = new System.Drawing.Size(314, 0);
            this.pantop.TabIndex = 3;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.PanName);
            this.panel9.Controls.Add(this.PanImage);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(314, 81);
            this.panel9.TabIndex = 0;
            // 
            // PanName
            // 
            this.PanName.Controls.Add(this.button1);
            this.PanName.Controls.Add(this.lblSignature);
            this.PanName.Controls.Add(this.lblAcc);
            this.PanName.Controls.Add(this.skinButton1);
            this.PanName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanName.Location = new System.Drawing.Point(100, 0);
            this.PanName.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.PanName.Name = "PanName";
            this.PanName.Size = new System.Drawing.Size(214, 81);
            this.PanName.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(139, 58);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 12;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblSignature
            // 
            this.lblSignature.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.lblSignature.BackColor = System.Drawing.Color.Transparent;
            this.lblSignature.BorderColor = System.Drawing.Color.White;
            this.lblSignature.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSignature.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblSignature.Location = new System.Drawing.Point(1, 40);
            this.lblSignature.Name = "lblSignature";
            this.lblSignature.Size = new System.Drawing.Size(212, 32);
            this.lblSignature.TabIndex = 11;
            this.lblSignature.Text = "海阔天空海阔天空海阔天空";
            this.lblSignature.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseMove);
            this.lblSignature.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // lblAcc
            // 
            this.lblAcc.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
            this.lblAcc.BackColor = System.Drawing.Color.Transparent;
            this.lblAcc.BorderColor = System.Drawing.Color.White;
            this.lblAcc.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAcc.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblAcc.Location = new System.Drawing.Point(1, 13);
            this.lblAcc.Name = "lblAcc";
            this.lblAcc.Size = new System.Drawing.Size(120, 21);
            this.lblAcc.TabIndex = 10;
            this.lblAcc.Text = "Madness";
            this.lblAcc.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseMove);
            this.lblAcc.Click += new System.EventHandler(this.lblAcc_Click);
            this.lblAcc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanTitle_MouseDown);
            // 
            // skinButton1
            // 
            this.skinButton1.BackColor = System.Drawing.Color.Transparent;
            this.skinButton1.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinButton1.DownBack = null;
            this.skinButton1.Image = IMTalk.Properties.Resources.imonline__2_;
            this.skinButton1.Location = new System.Drawing.Point(12, 13);
            this.skinButton1.MouseBack = null;
            this.skinButton1.Name = "skinButton1";
            this.skinButton1.NormlBack = null;
            this.skinButton1.Size = new System.Drawing.Size(15, 16);
            this.skinButton1.TabIndex = 9;
            this.skinButton1.UseVisualStyleBackColor = true;
            this.skinButton1.Visible = false;
            // 
            // PanImage
            // 
            this.PanImage.Controls.Add(this.picSelf);
            this.PanImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.PanImage.Location = new System.Drawing.Point(0, 0);
            this.PanImage.Name = "PanImage";
            this.PanImage.Size = new System.Drawing.Size(100, 81);
            this.PanImage.TabIndex = 0;
            // 
            // picSelf
            // 
            this.picSelf.Image = ((System.Drawing.Image)(resources.GetObject("picSelf.Image")));
            this.picSelf.Location = new System.Drawing.Point(20, 0);
            this.picSelf.Name = "picSelf";
            this.picSelf.Size = new System.Drawing.Size(65, 65);
            this.picSelf.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picSelf.TabIndex = 7;
            this.picSelf.TabStop = false;
            this.picSelf.Click += new System.EventHandler(this.picSelf_Click);
            // 
            // skinContextMenuStrip_main
            // 
            this.skinContextMenuStrip_main.Arrow = System.Drawing.Color.Black;
            this.skinContextMenuStrip_main.Back = System.Drawing.Color.White;
            this.skinContextMenuStrip_main.BackRadius = 4;
            this.skinContextMenuStrip_main.Base = System.Drawing.Color.FromArgb(105, 200, 254);
            this.skinContextMenuStrip_main.DropDownImageSeparator = System.Drawing.Color.FromArgb(197, 197, 197);
            this.skinContextMenuStrip_main.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinContextMenuStrip_main.Fore = System.Drawing.Color.Black;
            this.skinContextMenuStrip_main.HoverFore = System.Drawing.Color.White;
            this.skinContextMenuStrip_main.ItemAnamorphosis = false;
            this.skinContextMenuStrip_main.ItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinContextMenuStrip_main.ItemBorderShow = false;
            this.skinContextMenuStrip_main.ItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinContextMenuStrip_main.ItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinContextMenuStrip_main.ItemRadius = 4;
            this.skinContextMenuStrip_main.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.None;
            this.skinContextMenuStrip_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.创建群ToolStripMenuItem1,
            this.加入群ToolStripMenuItem1,
            this.添加好友toolStripMenuItem,
            this.查找好友ToolStripMenuItem,
            this.toolStripSeparator5,
            this.头像显示ToolStripMenuItem,
            this.修改密码ToolStripMenuItem,
            this.个人资料ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripMenuItem9,
            this.toolStripSeparator1,
            this.tspmenuInfo,
            this.退出ToolStripMenuItem});
            this.skinContextMenuStrip_main.ItemSplitter = System.Drawing.Color.FromArgb(197, 197, 197);
            this.skinContextMenuStrip_main.Name = "MenuState";
            this.skinContextMenuStrip_main.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinContextMenuStrip_main.Size = new System.Drawing.Size(149, 280);
            this.skinContextMenuStrip_main.SkinAllColor = true;
            this.skinContextMenuStrip_main.TitleAnamorphosis = false;
            this.skinContextMenuStrip_main.TitleColor = System.Drawing.Color.FromArgb(209, 228, 236);
            this.skinContextMenuStrip_main.TitleRadius = 4;
            this.skinContextMenuStrip_main.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // 创建群ToolStripMenuItem1
            // 
            this.创建群ToolStripMenuItem1.Name = "创建群ToolStripMenuItem1";
            this.创建群ToolStripMenuItem1.Size = new System.Drawing.Size(148, 24);
            this.创建群ToolStripMenuItem1.Text = "创建群";
            this.创建群ToolStripMenuItem1.Click += new System.EventHandler(this.创建群ToolStripMenuItem1_Click);
            // 
            // 加入群ToolStripMenuItem1
            // 
            this.加入群ToolStripMenuItem1.Name = "加入群ToolStripMenuItem1";
            this.加入群ToolStripMenuItem1.Size = new System.Drawing.Size(148, 24);
            this.加入群ToolStripMenuItem1.Text = "加入群";
            this.加入群ToolStripMenuItem1.Visible = false;
            // 
            // 添加好友toolStripMenuItem
            // 
            this.添加好友toolStripMenuItem.Name = "添加好友toolStripMenuItem";
            this.添加好友toolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.添加好友toolStripMenuItem.Text = "添加好友";
            this.添加好友toolStripMenuItem.Click += new System.EventHandler(this.添加好友toolStripMenuItem_Click);
            // 
            // 查找好友ToolStripMenuItem
            // 
            this.查找好友ToolStripMenuItem.Name = "查找好友ToolStripMenuItem";
            this.查找好友ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.查找好友ToolStripMenuItem.Text = "查找好友";
            this.查找好友ToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(145, 6);
            // 
            // 头像显示ToolStripMenuItem
            // 
            this.头像显示ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.大头像ToolStripMenuItem,
            this.小头像ToolStripMenuItem});
            this.头像显示ToolStripMenuItem.Name = "头像显示ToolStripMenuItem";
            this.头像显示ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.头像显示ToolStripMenuItem.Text = "头像显示";
            this.头像显示ToolStripMenuItem.Visible = false;
            // 
            // 大头像ToolStripMenuItem
            // 
            this.大头像ToolStripMenuItem.Checked = true;
            this.大头像ToolStripMenuItem.CheckOnClick = true;
            this.大头像ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.大头像ToolStripMenuItem.Name = "大头像ToolStripMenuItem";
            this.大头像ToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.大头像ToolStripMenuItem.Text = "大头像";
            // 
            // 小头像ToolStripMenuItem
            // 
            this.小头像ToolStripMenuItem.CheckOnClick = true;
            this.小头像ToolStripMenuItem.Name = "小头像ToolStripMenuItem";
            this.小头像ToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.小头像ToolStripMenuItem.Text = "小头像";
            // 
            // 修改密码ToolStripMenuItem
            // 
            this.修改密码ToolStripMenuItem.Name = "修改密码ToolStripMenuItem";
            this.修改密码ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.修改密码ToolStripMenuItem.Text = "修改密码";
            this.修改密码ToolStripMenuItem.Visible = false;
            this.修改密码ToolStripMenuItem.Click += new System.EventHandler(this.修改密码ToolStripMenuItem_Click);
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
            this.toolStripMenuItem1.Click += new System.EventHandler(this.tsmiCode_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem9.Image")));
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(148, 24);
            this.toolStripMenuItem9.Text = "系统设置";
            this.toolStripMenuItem9.Visible = false;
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
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // IMTalkMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(316, 574);
            this.Controls.Add(this.panel2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "IMTalkMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.IMTalkMain_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMTalkMain_Paint);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.IMTalkMain_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IMTalkMain_FormClosing);
            PanTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            this.panel2.ResumeLayout(false);
            this.skinToolStrip1.ResumeLayout(false);
            this.skinToolStrip1.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.PanName.ResumeLayout(false);
            this.PanImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSelf)).EndInit();
            this.skinContextMenuStrip_main.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel PanName;
        private CCWin.SkinControl.SkinLabel lblSignature;
        private CCWin.SkinControl.SkinLabel lblAcc;
        private CCWin.SkinControl.SkinButton skinButton1;
        private System.Windows.Forms.Panel PanImage;
        private System.Windows.Forms.PictureBox picSelf;
        private CCWin.SkinControl.SkinToolStrip skinToolStrip1;
        private System.Windows.Forms.ToolStripButton toolstripButton_mainMenu;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton tsbtnNotify;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripButton tsbtnApproval;
        private System.Windows.Forms.PictureBox PBClose;
        private System.Windows.Forms.PictureBox PBMin;
        private System.Windows.Forms.Panel panbom;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button BtnGroup;
        private System.Windows.Forms.Button BtnPerson;
        private System.Windows.Forms.Button BtnTalk;
        private System.Windows.Forms.Panel pantop;
        private System.Windows.Forms.Button button1;
        private CCWin.SkinControl.SkinContextMenuStrip skinContextMenuStrip_main;
        private System.Windows.Forms.ToolStripMenuItem 创建群ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 加入群ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 添加好友toolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 查找好友ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem 头像显示ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 大头像ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 小头像ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 修改密码ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 个人资料ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem 退出ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tspmenuInfo;
        private System.Windows.Forms.Panel panel6;
        private JustLib.UnitViews.UserListBox userlsb;
        private JustLib.UnitViews.GroupListBox grouplsb;
        private JustLib.UnitViews.RecentListBox recentlsb;
        private System.Windows.Forms.Panel panel1;
    }
}
