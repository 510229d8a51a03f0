/*
 * Runs a chat window. The recent friends and groups are listed on the left, and the stored
 * messages of the chosen chat are shown on the right, above an input box and a toolbar for text,
 * emoticons, pictures, files, dictation and calls. Selecting a chat sets the friends or groups
 * field. InitFriends or groupinit then reads a page from the local database, and AddFriendMsg or
 * groupupdateid turns each message into a row of tableLayoutPanel1. Every send follows the same
 * path: build a message with STAT "2", replace the session row and insert the message in one
 * transaction, show the row, then start a thread that builds the JSON packet, sends it encrypted
 * and writes STAT "1" when the reply's "ak" is "0". Picture sends share the fileTypeList,
 * suoliePic and uploadurl fields and the two upload events between the UI thread and the send
 * threads. Later messages arrive through updateUI, and dictation results come back through
 * recorder callbacks that are moved onto the window's thread with BeginInvoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CCWin.SkinClass;
using CCWin.SkinControl;
using ESBasic.Helpers;
using IMComm;
using IMComm.client;
using IMComm.LanguageAction;
using IMComm.remotecall;
using IMLog;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.Handler;
using IMTalk.HCIHandler;
using IMTalk.IMControls;
using IMTalk.Properties;
using Newtonsoft.Json.Linq;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;
using Lanletec.EAP.DB.SQLite;
using WindowsApplication1.UCControl;
using MsgType = WindowsApplication1.UCControl.MsgType;
using IMTalkDB;
using IMTalkDB.DBObject;
using JustLib;
using JustLib.Controls;
using JustLib.UnitViews;

namespace IMTalk.Chat
{
	/// <summary>
	/// Chat window that lists recent friends and groups, shows the stored messages of the selected
	/// one, and sends text, emoticons, pictures, files and dictated speech.
	/// </summary>
	public class ChatRecord : UCPanel
	{
		/// <summary>
		/// Designer component container. Dispose releases it only on an explicit dispose, not when
		/// finalizing.
		/// </summary>
		private IContainer components;

		private Panel panel1;

		private PictureBox PBClose;

		private PictureBox PBMin;

		private SplitContainer splitContainer1;

		/// <summary>
		/// Recent contacts and groups. init subscribes to its click events, initRecentChat and the
		/// constructors fill it, and updateUI moves the senders of messages not shown here to its
		/// top.
		/// </summary>
		private ChatRecentListBox RecentChat;

		/// <summary>
		/// Toolbar built in InitializeComponent with no click handlers of its own. beginspeak,
		/// speakCall and closeCall change its toolStripButton1 and btnCall, and emotionForm_Load
		/// reads its Top to place the emoticon panel.
		/// </summary>
		private SkinToolStrip skToolMenu;

		private ToolStripButton toolStripSplitButton2;

		private ToolStripSplitButton toolStripSplitButton1;

		private ToolStripButton toolStripSplitButton3;

		private ToolStripButton toolStripSplitButton4;

		private ToolStripButton toolStripButton1;

		private ToolStripButton btnCall;

		private ToolStripButton btnFriendmsg;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panel2;

		private ToolStripButton toolStripButton2;

		private ToolStripSplitButton toolStripSplitButton5;

		private ToolStripButton toolStripButton3;

		private ToolStripButton toolStripButton4;

		private ToolStripButton toolStripButton5;

		private ToolStripButton toolStripButton6;

		private ToolStripButton toolStripButton7;

		/// <summary>
		/// Toolbar shown above the input box. Buttons 8, 9, 10, 11, 12 and 13 are wired to the
		/// emoticon, picture, file, dictation, call and more-messages handlers, and
		/// toolStripSplitButton6 on it is hidden.
		/// </summary>
		private SkinToolStrip skinToolStrip1;

		private ToolStripButton toolStripButton8;

		private ToolStripSplitButton toolStripSplitButton6;

		private ToolStripButton toolStripButton9;

		private ToolStripButton toolStripButton10;

		private ToolStripButton toolStripButton11;

		private ToolStripButton toolStripButton12;

		private ToolStripButton toolStripButton13;

		/// <summary>
		/// Multiline input box, capped at 512 characters by MaxLength. FriendsSendMsg and savemsg
		/// read its Text, and the send paths clear it and give it focus again after the message is
		/// stored.
		/// </summary>
		private TextBox chatBoxSend;

		private Button gbtnClose;

		/// <summary>
		/// Send button. gbtnSend_Click routes its click to the friend or the group text sender,
		/// depending on which chat is open.
		/// </summary>
		private Button gbtnSend;

		private Panel panel3;

		/// <summary>
		/// Reset by the send threads right before they wait up to 30 s for the thumbnail upload.
		/// </summary>
		private ManualResetEvent uploadresertevent = new ManualResetEvent(initialState: false);

		/// <summary>
		/// Reset by the send threads right before they wait up to 3 s for the full picture upload.
		/// </summary>
		private ManualResetEvent uploadabtevent = new ManualResetEvent(initialState: false);

		private int curpage = 1;

		/// <summary>
		/// Messages per page when a chat is loaded.
		/// </summary>
		private int pagecout = 10;

		/// <summary>
		/// Picture rows keyed by the message OBJID, boxed as an int. AddFriendMsg and groupupdateid
		/// add to it, and RecentChat_UnitClicked clears it together with the table, so a chat can
		/// be loaded again without meeting ids already present.
		/// </summary>
		private Hashtable ucpanelhashtable = new Hashtable();

		/// <summary>
		/// File rows and MSGTYPE 5 rows, keyed by the message MID as text. dlg_ondownfile finds the
		/// row here after a download, and RecentChat_UnitClicked clears it along with the table.
		/// </summary>
		private Hashtable fileDown = new Hashtable();

		/// <summary>
		/// Open picture viewers keyed by message uid. showpic_OnClosePic removes an entry when its
		/// viewer closes, so the same picture can be opened again later.
		/// </summary>
		private Hashtable showpiclst = new Hashtable();

		/// <summary>
		/// Thumbnail file name of the last picture stored by SendPic or savepic. filesend and
		/// groupSend read this field when they build the packet and send it as "mb".
		/// </summary>
		private string suoliePic = "";

		/// <summary>
		/// Full picture file name of the last picture stored by SendPic or savepic. filesend and
		/// groupSend send it as "ab", while friendssend uses the message's CONTENT instead.
		/// </summary>
		private string uploadurl = "";

		/// <summary>
		/// Member entries built by AddUserItem, delUserItem and insertUserItem. The code in this
		/// class only appends to it.
		/// </summary>
		private List<ChatListSubItem> clsiLst = new List<ChatListSubItem>();

		/// <summary>
		/// Picture extensions without the dot. Index 0 decides the extension of the saved picture
		/// and thumbnail, and the picture and file senders clear the list after their database
		/// write, so a choice does not carry over to the next send.
		/// </summary>
		private List<string> fileTypeList = new List<string>();

		/// <summary>
		/// Title label with the friend's display name or the group name. It also forwards mouse
		/// down and move to the drag handlers, so the window can be dragged by its title text.
		/// </summary>
		private Label lblAcc;

		/// <summary>
		/// Member list, shown only in group chats. Its single item holds one sub-item per active
		/// member, added by AddUserItem, and a double-click on a member goes to
		/// groupMemberLstBox_DoubleClickSubItem.
		/// </summary>
		private ChatListBox groupMemberLstBox;

		/// <summary>
		/// Backing delegate for onChatRecordCloss. It is null while nobody is subscribed.
		/// </summary>
		private OnChatRecordCloss closeHandlers;

		private int chatid;

		/// <summary>
		/// Cursor distance from the window's top-left corner. It is set on mouse down and used by
		/// every mouse move while the left button is held.
		/// </summary>
		private Point offset;

		/// <summary>
		/// Friend of the open one-to-one chat and null in a group chat. The send, row and toolbar
		/// methods branch on whether it is set.
		/// </summary>
		private Friends friends;

		/// <summary>
		/// Group of the open group chat and null in a one-to-one chat. filesend and groupSend read
		/// its GID when they build the packet, not when the message is stored.
		/// </summary>
		private Groups groups;

		/// <summary>
		/// OBJID of the oldest row on the last page loaded by InitFriends or groupinit.
		/// </summary>
		private int pageObjid;

		/// <summary>
		/// Stored message count for the open chat, as returned by the DAO count call.
		/// </summary>
		private int pagerecord;

		/// <summary>
		/// Number of pages, derived from pagerecord and pagecout.
		/// </summary>
		private int pageAllCount;

		/// <summary>
		/// User row of the open friend, loaded by InitFriends.
		/// </summary>
		private User user;

		/// <summary>
		/// Sum of the heights of the rows added so far, used as the vertical scroll target after
		/// each row. Every assignment to it adds to the current value.
		/// </summary>
		private int controlheight;

		/// <summary>
		/// True when messages of this chat are shown with their translation. The constructors and
		/// RecentChat_UnitClicked set it from the translate table, and the text branches of the row
		/// builders read it.
		/// </summary>
		private bool isTransate;

		/// <summary>
		/// Set to true after each one-to-one send.
		/// </summary>
		private bool isSend;

		/// <summary>
		/// All member rows of the open group as read by groupinit, including members whose STAT is
		/// not "0".
		/// </summary>
		private List<GroupMember> currentGroupsMemberLst;

		/// <summary>
		/// Rows loaded by groupinit, plus one for each group text or picture stored since.
		/// </summary>
		private int gmdMsgCount;

		/// <summary>
		/// OBJID of the last group message placed by groupupdateid.
		/// </summary>
		private int objid;

		/// <summary>
		/// Counts member-list double-click events, so only every second one is handled.
		/// </summary>
		private int count;

		/// <summary>
		/// Last group message built by a group send method. Each new send replaces it.
		/// </summary>
		private GmGid gmgidmsg;

		/// <summary>
		/// Raised by onChatFrmCloss after either close button has disposed the window. Handlers run
		/// on the thread that handled the click.
		/// </summary>
		public event OnChatRecordCloss onChatRecordCloss
		{
			add
			{
				OnChatRecordCloss onChatRecordCloss = this.closeHandlers;
				OnChatRecordCloss onChatRecordCloss2;
				do
				{
					onChatRecordCloss2 = onChatRecordCloss;
					// Lock-free add: take the current delegate, combine it with the new handler,
					// and swap only if closeHandlers has not changed meanwhile. If another thread changed it,
					// CompareExchange returns the newer value and the loop retries, so no
					// subscription is lost.
					onChatRecordCloss = Interlocked.CompareExchange(ref this.closeHandlers, (OnChatRecordCloss)Delegate.Combine(onChatRecordCloss2, value), onChatRecordCloss);
				}
				while ((object)onChatRecordCloss != onChatRecordCloss2);
			}
			remove
			{
				OnChatRecordCloss onChatRecordCloss = this.closeHandlers;
				OnChatRecordCloss onChatRecordCloss2;
				do
				{
					onChatRecordCloss2 = onChatRecordCloss;
					// Same retry loop as add, using Delegate.Remove. Removing a handler that was
					// never added leaves the list unchanged.
					onChatRecordCloss = Interlocked.CompareExchange(ref this.closeHandlers, (OnChatRecordCloss)Delegate.Remove(onChatRecordCloss2, value), onChatRecordCloss);
				}
				while ((object)onChatRecordCloss != onChatRecordCloss2);
			}
		}

		/// <summary>
		/// Calls every subscribed close handler in subscription order. With none subscribed,
		/// nothing happens.
		/// </summary>
		private void onChatFrmCloss()
		{
			if (this.closeHandlers != null)
			{
				this.closeHandlers();
			}
		}

		/// <summary>
		/// Releases the designer components only when called through Dispose(), then lets UCPanel
		/// release the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: panel1 as the title bar on top, then a split container with
		/// RecentChat on the left and, on the right, the message table, the group member list and
		/// the input panel docked at the bottom. The click, hover and drag handlers of these
		/// controls are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			CCWin.SkinControl.ChatListItem chatListItem1 = new CCWin.SkinControl.ChatListItem();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMTalk.Chat.ChatRecord));
			this.groupMemberLstBox = new CCWin.SkinControl.ChatListBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblAcc = new System.Windows.Forms.Label();
			this.PBClose = new System.Windows.Forms.PictureBox();
			this.PBMin = new System.Windows.Forms.PictureBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.RecentChat = new JustLib.UnitViews.ChatRecentListBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.gbtnSend = new System.Windows.Forms.Button();
			this.gbtnClose = new System.Windows.Forms.Button();
			this.chatBoxSend = new System.Windows.Forms.TextBox();
			this.skinToolStrip1 = new global::CCWin.SkinControl.SkinToolStrip();
			this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSplitButton6 = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton12 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton13 = new System.Windows.Forms.ToolStripButton();
			this.skToolMenu = new global::CCWin.SkinControl.SkinToolStrip();
			this.toolStripSplitButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripSplitButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSplitButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.btnCall = new System.Windows.Forms.ToolStripButton();
			this.btnFriendmsg = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSplitButton5 = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.skinToolStrip1.SuspendLayout();
			this.skToolMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupMemberLstBox
			// 
			this.groupMemberLstBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupMemberLstBox.BackColor = System.Drawing.Color.White;
			this.groupMemberLstBox.DrawContentType = global::CCWin.SkinControl.DrawContentType.None;
			this.groupMemberLstBox.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.groupMemberLstBox.ForeColor = System.Drawing.Color.Black;
			this.groupMemberLstBox.FriendsMobile = true;
			this.groupMemberLstBox.IconSizeMode = global::CCWin.SkinControl.ChatListItemIcon.Size24X24;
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
			this.groupMemberLstBox.Location = new System.Drawing.Point(834, 0);
			this.groupMemberLstBox.Name = "groupMemberLstBox";
			this.groupMemberLstBox.SelectSubItem = null;
			this.groupMemberLstBox.ShowNicName = false;
			this.groupMemberLstBox.Size = new System.Drawing.Size(129, 322);
			this.groupMemberLstBox.SubItemMenu = null;
			this.groupMemberLstBox.TabIndex = 139;
			this.groupMemberLstBox.Text = "chatListBox1";
			this.groupMemberLstBox.DoubleClickSubItem += new CCWin.SkinControl.ChatListBox.ChatListEventHandler(this.groupMemberLstBox_DoubleClickSubItem);
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = global::IMTalk.Properties.Resources._328x569_03;
			this.panel1.Controls.Add(this.lblAcc);
			this.panel1.Controls.Add(this.PBClose);
			this.panel1.Controls.Add(this.PBMin);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1150, 45);
			this.panel1.TabIndex = 0;
			// 
			// lblAcc
			// 
			this.lblAcc.BackColor = System.Drawing.Color.Transparent;
			this.lblAcc.Font = new System.Drawing.Font("微软雅黑", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.lblAcc.Location = new System.Drawing.Point(5, 13);
			this.lblAcc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.lblAcc.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.lblAcc.Name = "lblAcc";
			this.lblAcc.Size = new System.Drawing.Size(132, 23);
			this.lblAcc.TabIndex = 134;
			this.lblAcc.Text = "天天";
			// 
			// PBClose
			// 
			this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.PBClose.BackColor = System.Drawing.Color.Transparent;
			this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
			this.PBClose.Location = new System.Drawing.Point(1113, 9);
			this.PBClose.Name = "PBClose";
			this.PBClose.Size = new System.Drawing.Size(24, 24);
			this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PBClose.TabIndex = 132;
			this.PBClose.TabStop = false;
			this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
			this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
			this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
			// 
			// PBMin
			// 
			this.PBMin.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.PBMin.BackColor = System.Drawing.Color.Transparent;
			this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
			this.PBMin.Location = new System.Drawing.Point(1080, 9);
			this.PBMin.Name = "PBMin";
			this.PBMin.Size = new System.Drawing.Size(24, 24);
			this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PBMin.TabIndex = 133;
			this.PBMin.TabStop = false;
			this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
			this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
			this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 45);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.RecentChat);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.groupMemberLstBox);
			this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
			this.splitContainer1.Panel2.Controls.Add(this.panel2);
			this.splitContainer1.Size = new System.Drawing.Size(1150, 501);
			this.splitContainer1.SplitterDistance = 180;
			this.splitContainer1.TabIndex = 1;
			// 
			// RecentChat
			// 
			this.RecentChat.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
			this.RecentChat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RecentChat.Location = new System.Drawing.Point(0, 0);
			this.RecentChat.Name = "RecentChat";
			this.RecentChat.Size = new System.Drawing.Size(180, 501);
			this.RecentChat.TabIndex = 0;
			this.RecentChat.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.RecentChat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoScroll = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.tableLayoutPanel1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(831, 322);
			this.tableLayoutPanel1.TabIndex = 138;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.chatBoxSend);
			this.panel2.Controls.Add(this.skinToolStrip1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 322);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(966, 179);
			this.panel2.TabIndex = 137;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.gbtnSend);
			this.panel3.Controls.Add(this.gbtnClose);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 141);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(966, 38);
			this.panel3.TabIndex = 147;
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
			this.gbtnSend.Location = new System.Drawing.Point(671, 3);
			this.gbtnSend.Name = "gbtnSend";
			this.gbtnSend.Size = new System.Drawing.Size(106, 33);
			this.gbtnSend.TabIndex = 145;
			this.gbtnSend.Text = "发送&E";
			this.gbtnSend.UseVisualStyleBackColor = false;
			this.gbtnSend.Click += new System.EventHandler(this.gbtnSend_Click);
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
			this.gbtnClose.Location = new System.Drawing.Point(822, 2);
			this.gbtnClose.Name = "gbtnClose";
			this.gbtnClose.Size = new System.Drawing.Size(106, 33);
			this.gbtnClose.TabIndex = 146;
			this.gbtnClose.Text = "关闭&C";
			this.gbtnClose.UseVisualStyleBackColor = false;
			this.gbtnClose.Click += new System.EventHandler(this.gbtnClose_Click);
			// 
			// chatBoxSend
			// 
			this.chatBoxSend.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.chatBoxSend.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chatBoxSend.Location = new System.Drawing.Point(0, 35);
			this.chatBoxSend.MaxLength = 512;
			this.chatBoxSend.Multiline = true;
			this.chatBoxSend.Name = "chatBoxSend";
			this.chatBoxSend.Size = new System.Drawing.Size(963, 104);
			this.chatBoxSend.TabIndex = 9;
			// 
			// skinToolStrip1
			// 
			this.skinToolStrip1.Arrow = System.Drawing.Color.Black;
			this.skinToolStrip1.AutoSize = false;
			this.skinToolStrip1.Back = System.Drawing.Color.Transparent;
			this.skinToolStrip1.BackColor = System.Drawing.Color.White;
			this.skinToolStrip1.BackRadius = 4;
			this.skinToolStrip1.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
			this.skinToolStrip1.Base = System.Drawing.Color.White;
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
			this.skinToolStrip1.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
			this.skinToolStrip1.Fore = System.Drawing.Color.Black;
			this.skinToolStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
			this.skinToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.skinToolStrip1.HoverFore = System.Drawing.Color.Transparent;
			this.skinToolStrip1.ItemAnamorphosis = true;
			this.skinToolStrip1.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
			this.skinToolStrip1.ItemBorderShow = true;
			this.skinToolStrip1.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
			this.skinToolStrip1.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
			this.skinToolStrip1.ItemRadius = 4;
			this.skinToolStrip1.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
			this.skinToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton8,
            this.toolStripButton9,
            this.toolStripSplitButton6,
            this.toolStripButton10,
            this.toolStripButton11,
            this.toolStripButton12,
            this.toolStripButton13});
			this.skinToolStrip1.Location = new System.Drawing.Point(0, 0);
			this.skinToolStrip1.Name = "skinToolStrip1";
			this.skinToolStrip1.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
			this.skinToolStrip1.Size = new System.Drawing.Size(966, 33);
			this.skinToolStrip1.SkinAllColor = true;
			this.skinToolStrip1.TabIndex = 8;
			this.skinToolStrip1.Text = "skinToolStrip1";
			this.skinToolStrip1.TitleAnamorphosis = true;
			this.skinToolStrip1.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
			this.skinToolStrip1.TitleRadius = 4;
			this.skinToolStrip1.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
			// 
			// toolStripButton8
			// 
			this.toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton8.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton8.Image")));
			this.toolStripButton8.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton8.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton8.Name = "toolStripButton8";
			this.toolStripButton8.Size = new System.Drawing.Size(24, 33);
			this.toolStripButton8.Text = "toolStripSplitButton2";
			this.toolStripButton8.ToolTipText = "表情";
			this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
			// 
			// toolStripButton9
			// 
			this.toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton9.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton9.Image")));
			this.toolStripButton9.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton9.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton9.Name = "toolStripButton9";
			this.toolStripButton9.Size = new System.Drawing.Size(26, 33);
			this.toolStripButton9.Text = "toolStripSplitButton3";
			this.toolStripButton9.ToolTipText = "选择图片";
			this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
			// 
			// toolStripSplitButton6
			// 
			this.toolStripSplitButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButton6.Image = global::IMTalk.Properties.Resources.aio_quickbar_font;
			this.toolStripSplitButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitButton6.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripSplitButton6.Name = "toolStripSplitButton6";
			this.toolStripSplitButton6.Size = new System.Drawing.Size(32, 33);
			this.toolStripSplitButton6.Text = "toolStripSplitButton1";
			this.toolStripSplitButton6.Visible = false;
			// 
			// toolStripButton10
			// 
			this.toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton10.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton10.Image")));
			this.toolStripButton10.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton10.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton10.Name = "toolStripButton10";
			this.toolStripButton10.Size = new System.Drawing.Size(26, 33);
			this.toolStripButton10.Text = "toolStripSplitButton4";
			this.toolStripButton10.ToolTipText = "文件";
			this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
			// 
			// toolStripButton11
			// 
			this.toolStripButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton11.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton11.Image")));
			this.toolStripButton11.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton11.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton11.Name = "toolStripButton11";
			this.toolStripButton11.Size = new System.Drawing.Size(23, 33);
			this.toolStripButton11.Text = "toolStripButton1";
			this.toolStripButton11.ToolTipText = "识别";
			this.toolStripButton11.Click += new System.EventHandler(this.toolStripButton11_Click);
			// 
			// toolStripButton12
			// 
			this.toolStripButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton12.Image = global::IMTalk.Properties.Resources.hujiao;
			this.toolStripButton12.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton12.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton12.Name = "toolStripButton12";
			this.toolStripButton12.Size = new System.Drawing.Size(32, 30);
			this.toolStripButton12.Text = "呼叫";
			this.toolStripButton12.Click += new System.EventHandler(this.toolStripButton12_Click);
			// 
			// toolStripButton13
			// 
			this.toolStripButton13.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton13.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.toolStripButton13.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.toolStripButton13.Image = global::IMTalk.Properties.Resources.历史消息;
			this.toolStripButton13.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton13.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton13.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
			this.toolStripButton13.Name = "toolStripButton13";
			this.toolStripButton13.Size = new System.Drawing.Size(26, 30);
			this.toolStripButton13.Text = "更多消息";
			this.toolStripButton13.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.toolStripButton13.Click += new System.EventHandler(this.toolStripButton13_Click);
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
			this.skToolMenu.Location = new System.Drawing.Point(-204, 271);
			this.skToolMenu.Name = "skToolMenu";
			this.skToolMenu.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
			this.skToolMenu.Size = new System.Drawing.Size(983, 33);
			this.skToolMenu.SkinAllColor = true;
			this.skToolMenu.TabIndex = 138;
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
			// 
			// toolStripButton2
			// 
			this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
			this.toolStripButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(24, 33);
			this.toolStripButton2.Text = "toolStripSplitButton2";
			this.toolStripButton2.ToolTipText = "表情";
			// 
			// toolStripSplitButton5
			// 
			this.toolStripSplitButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButton5.Image = global::IMTalk.Properties.Resources.aio_quickbar_font;
			this.toolStripSplitButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitButton5.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripSplitButton5.Name = "toolStripSplitButton5";
			this.toolStripSplitButton5.Size = new System.Drawing.Size(32, 33);
			this.toolStripSplitButton5.Text = "toolStripSplitButton1";
			this.toolStripSplitButton5.Visible = false;
			// 
			// toolStripButton3
			// 
			this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
			this.toolStripButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton3.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton3.Name = "toolStripButton3";
			this.toolStripButton3.Size = new System.Drawing.Size(26, 33);
			this.toolStripButton3.Text = "toolStripSplitButton3";
			this.toolStripButton3.ToolTipText = "选择图片";
			// 
			// toolStripButton4
			// 
			this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
			this.toolStripButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton4.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton4.Name = "toolStripButton4";
			this.toolStripButton4.Size = new System.Drawing.Size(26, 33);
			this.toolStripButton4.Text = "toolStripSplitButton4";
			this.toolStripButton4.ToolTipText = "文件";
			// 
			// toolStripButton5
			// 
			this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton5.Image")));
			this.toolStripButton5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton5.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.toolStripButton5.Name = "toolStripButton5";
			this.toolStripButton5.Size = new System.Drawing.Size(23, 33);
			this.toolStripButton5.Text = "toolStripButton1";
			this.toolStripButton5.ToolTipText = "识别";
			// 
			// toolStripButton6
			// 
			this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton6.Image = global::IMTalk.Properties.Resources.hujiao;
			this.toolStripButton6.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton6.Name = "toolStripButton6";
			this.toolStripButton6.Size = new System.Drawing.Size(32, 30);
			this.toolStripButton6.Text = "呼叫";
			// 
			// toolStripButton7
			// 
			this.toolStripButton7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton7.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.toolStripButton7.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.toolStripButton7.Image = global::IMTalk.Properties.Resources.历史消息;
			this.toolStripButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton7.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
			this.toolStripButton7.Name = "toolStripButton7";
			this.toolStripButton7.Size = new System.Drawing.Size(26, 30);
			this.toolStripButton7.Text = "更多消息";
			this.toolStripButton7.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			// 
			// ChatRecord
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1150, 546);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Name = "ChatRecord";
			this.Text = "ChatRecord";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.skinToolStrip1.ResumeLayout(false);
			this.skinToolStrip1.PerformLayout();
			this.skToolMenu.ResumeLayout(false);
			this.skToolMenu.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The new window is centered on the primary screen after the recent list is filled.
		/// </summary>
		public ChatRecord()
		{
			// InitializeComponent must come first, because init and initRecentChat use RecentChat,
			// which it creates.
			this.InitializeComponent();
			this.init();
			this.initRecentChat();
			// ORs CS_DropSHADOW into the current class style, so bits already set stay set. A
			// class style belongs to the window class, so it applies to every window of that
			// class, not only this one.
			UCPanel.SetClassLong(this.Handle, GCL_STYLE, UCPanel.GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
			// Centers the window on the primary screen. For example, a 1150 px wide window on a
			// 1920 px screen starts at x = 385.
			base.Location = new Point((Screen.PrimaryScreen.Bounds.Width - base.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - base.Height) / 2);
		}

		/// <summary>
		/// Emoticon panel. emotionFrmEvent creates it at the end of the chat constructor,
		/// toolStripButton8_Click toggles it, and emotionForm_Clicked hides it after a pick.
		/// </summary>
		private JustLib.Controls.EmotionForm emotionForm;

		private void emotionFrmEvent()
		{
			// The emoticon panel is created once per window, filled from the global emoticon list,
			// and hidden when it loses focus.
			emotionForm = new JustLib.Controls.EmotionForm();
			//添加窗体加载事件
			emotionForm.Load += new EventHandler(emotionForm_Load);
			emotionForm.Initialize(IMSys.GlobalResourceManager.EmotionList);
			//添加点击按钮事件、
			emotionForm.EmotionClicked += new ESBasic.CbGeneric<int, Image>(emotionForm_Clicked);
			emotionForm.Visible = false;
			//添加失去焦点事件
			emotionForm.LostFocus += new EventHandler(emotionForm_LostFocus);
			emotionForm.Visible = false;
			// Show raises Load, so emotionForm_Load places the panel relative to this window at
			// this point.
			emotionForm.Show();
		}

		/// <summary>
		/// Puts the panel's horizontal centre 30 px right of this window's left edge and its bottom
		/// at this.Top plus skToolMenu.Top. For example, with Left 100 and a 200 px wide panel, x
		/// is 100 + 30 - 100 = 30.
		/// </summary>
		void emotionForm_Load(object sender, EventArgs e)
		{
			//设定表情面板的位置
			this.emotionForm.Location = new Point(this.Left + 30 - this.emotionForm.Width / 2, this.Top + skToolMenu.Top - this.emotionForm.Height);
		}

		void emotionForm_Clicked(int index, Image img)
		{
			//将表情隐藏
			this.emotionForm.Visible = false;
			if (this.groups != null)
			{
				// GetEmotion is called with a 1-based number, so the first emoticon (index 0) is
				// 1. In a group the emoticon goes out as a group picture; otherwise it goes to the
				// friend.
				this.savepic(FileHandler.GetEmotion(index + 1));
				return;
			}
			if (this.friends != null)
			{
				this.SendPic(FileHandler.GetEmotion(index + 1));
			}
		}

		/// <summary>
		/// 表情失去焦点时候关闭
		/// </summary>
		void emotionForm_LostFocus(object sender, EventArgs e)
		{
			//将表情隐藏
			this.emotionForm.Visible = false;
		}

		/// <summary>
		/// Opens the window on one chat. obj is a Friends when isGroups is false, and a Groups
		/// otherwise.
		/// </summary>
		public ChatRecord(object obj, bool isGroups)
		{
			// The steps up to the centring match the parameterless constructor, except that the
			// drop-shadow class style is not set here. The chat itself is chosen afterwards from
			// obj.
			this.InitializeComponent();
			this.init();
			this.initRecentChat();
			base.Location = new Point((Screen.PrimaryScreen.Bounds.Width - base.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - base.Height) / 2);
			if (!isGroups)
			{
				this.friends = (Friends)obj;
				// One-to-one chats hide the member list and let the message table fill the width.
				this.groupMemberLstBox.Visible = false;
				tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
				// Translation is on unless the translate table has a row for this friend with type
				// "1". Groups use type "2".
				this.isTransate = !(IMTalkDBDAO.BizDb.DaoTranslate.getUID(friends.FRIENDID, "1") != null);
				this.toolStripButton12.Visible = true;
				// The display name is the user's NICK unless a remark row exists for that user, in
				// which case the remark's NICK is used.
				User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(this.friends.FRIENDID);
				string text = user.NICK;
				UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
				if (userRemarkid != null)
				{
					text = userRemarkid.NICK;
				}
				this.lblAcc.Text = text;
				if (this.friends != null)
				{
					string strPath = "";
					// The avatar path is built from the user row's AVATARD, not from the friend
					// row.
					strPath = FileHandler.GetImgPath(user.AVATARD, VarType.Img);
					ContextUser friend = new ContextUser(this.friends.FRIENDID.ToString(), "", text, friends.SESSIONID.ToString(), "", strPath, "")
					{
						UserStatus = UserStatus.Online
					};
					// The chat is added to the top of the recent list only if it is not already
					// there.
					if (!RecentChat.GetConstructRecent(friend))
					{
						this.RecentChat.AddRecentUnit(friend, 0);
					}
				}
			}
			else
			{
				this.groups = (Groups)obj;
				this.isTransate = !(IMTalkDBDAO.BizDb.DaoTranslate.getUID(this.groups.GID, "2") != null);
				// Groups show the member list and dock the message table to the left beside it.
				this.groupMemberLstBox.Visible = true;
				tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
				this.toolStripButton12.Visible = false;
				this.lblAcc.Text = this.groups.NAME;
				if (this.groups != null)
				{
					// Any failure while building the group's recent entry is caught and ignored,
					// so the group is still loaded below.
					try
					{
						string strPath2 = "";
						strPath2 = FileHandler.GetImgPath(groups.AVATARD, VarType.Group);
						GroupContext @group = new GroupContext(groups.GID.ToString(), groups.NAME, groups.MNGERID.ToString(), groups.NOTICE, groups.MEMBERVER.ToString(), strPath2);
						if (!RecentChat.GetConstructRecent(@group))
						{
							this.RecentChat.AddRecentUnit(@group, 0);
						}					
					}
					catch (Exception)
					{
					}
				}
			}
			// Rows from any earlier chat are removed before the selected chat's page is loaded.
			this.tableLayoutPanel1.Controls.Clear();
			if (this.friends != null)
			{
				// Exactly one of friends and groups stays set, and the rest of the window branches
				// on which one it is.
				this.groups = null;
				this.InitFriends(this.friends);
			}
			else if (this.friends == null && this.groups != null)
			{
				this.friends = null;
				this.groupinit(this.groups);
			}
			// Only this constructor creates the emoticon panel, and it does so after the chat has
			// loaded.
			this.emotionFrmEvent();
		}

		/// <summary>
		/// Empty body. Calling it has no effect.
		/// </summary>
		public void showchatRecord()
		{
		}

		/// <summary>
		/// Appends newly arrived messages. isfriends selects whether obj is a List&lt;FriendMsg&gt;
		/// or a List&lt;GmGid&gt;. Text messages are translated first and may be read aloud.
		/// </summary>
		public override void updateUI(object obj, bool isfriends)
		{
			if (isfriends)
			{
				// The cast throws if obj is not a List<FriendMsg>, and nothing in this method
				// catches that.
				List<FriendMsg> list = (List<FriendMsg>)obj;
				// Messages are handled in list order, so rows appear in the order the caller
				// passed them.
				for (int i = 0; i < list.Count; i++)
				{

					/**
					 * 添加翻译并读取翻译内容
					 */
					try
					{
						// Only text messages (MSGTYPE 1) are translated or read aloud. Their JSON
						// must hold "mb", or the parse throws and the empty catch skips
						// translation for that message.
						if (list[i].MSGTYPE == 1)
						{
							string mb = JObject.Parse(list[i].JSONCONTENT)["mb"].ToString();
							LanguageChange.getLanguageFromText(mb, LangeuageEnum.Chinese);
							// LanguageContent turns the user's LANGUAGE into the text that is
							// passed to play. When it returns empty, the message is neither
							// translated here nor read aloud.
							string text3 = LanguageChange.LanguageContent(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
							if (!string.IsNullOrEmpty(text3))
							{
								String mbTra = LanguageChange.getLagTreation(mb, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
								if (string.IsNullOrEmpty(mbTra))
								{
									// With no translation, the original text is what gets read
									// aloud.
									mbTra = mb;
								}
								else
								{
									// Only a non-empty translation is stored on the message.
									// AddFriendMsg then shows the stored text instead of calling
									// the translator again.
									list[i].TRANSLATIONCONTENT = mbTra;
								}
								// Reading aloud is a per-user setting and uses the language text
								// from LanguageContent.
								if (SysConfig.GetIsVoice(IMSocketContext.GetCurrentUser.UserID))
								{
									hciOperation.getHciOperation().play(mbTra, text3);
								}
							}
						}
					}
					catch (Exception)
					{
					}

					// In a group window friends is null, so arriving friend messages change
					// nothing here, not even the recent list.
					if (this.friends != null)
					{
						// Only messages from the friend shown in this window are added as rows.
						// Messages from anyone else move that contact to the top of the recent
						// list and make it blink.
						if (list[i].FROMID == this.friends.FRIENDID)
						{
							// The row goes at the current row count, below the rows already shown.
							this.AddFriendMsg(list[i], this.tableLayoutPanel1.Controls.Count, list[i].FROMID);
						}
						else
						{
							// The sender is found as a friend. Its name and avatar come from its
							// user row, and a remark replaces the nickname.
							Friends friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(list[i].FROMID);
							string strname = friendForID.FRIENDNACKNAME;
							User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(friendForID.FRIENDID);
							strname = user.NICK;
							UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
							if (userRemarkid != null)
							{
								strname = userRemarkid.NICK;
							}
							string imgpathname = FileHandler.GetImgPath(user.AVATARD, VarType.Img);
							ContextUser chatrecentuser = new ContextUser(friendForID.FRIENDID.ToString(), "", strname, friendForID.SESSIONID.ToString(), "", imgpathname, "")
							{
								UserStatus = UserStatus.Online
							};
							// Either way the sender ends at position 0. An existing entry is
							// removed first, so the contact is not listed twice.
							bool constructRecent = this.RecentChat.GetConstructRecent(chatrecentuser);
							if (constructRecent)
							{
								// The entry is removed by the friend's id as text, the same id the
								// new unit is built with.
								this.RecentChat.RemoveUser(friendForID.FRIENDID.ToString());
								this.RecentChat.AddRecentUnit(chatrecentuser, 0);
							}
							else
							{
								this.RecentChat.AddRecentUnit(chatrecentuser, 0);
							}
							// The sender's entry blinks in the recent list to flag the new
							// message.
							this.RecentChat.SetTwinkleState(list[i].FROMID.ToString() + "", false, true);
						}
					}
				}
				return;
			}
			// The cast throws for any other list type. Each message then gets translation,
			// read-aloud and a row through groupupdateid.
			List<GmGid> list2 = (List<GmGid>)obj;
			for (int j = 0; j < list2.Count; j++)
			{
				if (list2[j].MSGTYPE == 1)
				{
					/**
				      * 添加翻译并读取翻译内容
				      */
					try
					{
						if (JObject.Parse(list2[j].JSONCONTENT) != null)
						{
							string mb = JObject.Parse(list2[j].JSONCONTENT)["mb"].ToString();
							string text3 = LanguageChange.LanguageContent(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
							if (!string.IsNullOrEmpty(text3))
							{
								String mbTra = LanguageChange.getLagTreation(mb, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
								if (string.IsNullOrEmpty(mbTra))
								{
									mbTra = mb;
								}
								else
								{
									list2[j].TRANSLATIONCONTENT = mbTra;
								}
								if (SysConfig.GetIsVoice(IMSocketContext.GetCurrentUser.UserID))
								{
									hciOperation.getHciOperation().play(mbTra, text3);
								}
							}
						}
					}
					catch (Exception e1)
					{
						// Failures here are logged, while the friend branch above ignores them
						// without logging.
						Log.Error("数据处理异常", e1);
					}
				}

				// Group rows are appended at the current row count, so new messages go below those
				// already shown.
				this.groupupdateid(list2[j], this.tableLayoutPanel1.Controls.Count, this.groups);
			}
		}

		/// <summary>
		/// Fills the recent list from stored session rows in their stored order. num advances only
		/// when a unit is really added, so positions stay contiguous.
		/// </summary>
		private void initRecentChat()
		{
			// Each session row carries STYPE and SESSIONID. STYPE 1 marks a one-to-one session,
			// and the session id is resolved to a friend.
			List<SessionStat> allList = IMTalkDBDAO.BizDb.DaoSessionStat.getAllList();
			int num = 0;
			if (allList != null)
			{
				for (int i = 0; i < allList.Count; i++)
				{
					// Only STYPE 1 takes the friend path. Every other value is treated as a group
					// below.
					if (allList[i].STYPE == 1)
					{
						// Session id 0 and the user's own id are skipped.
						if (allList[i].SESSIONID != 0 && allList[i].SESSIONID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
						{
							// A session id that matches no friend row adds nothing, and num does
							// not advance.
							Friends friendForSessionID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForSessionID(allList[i].SESSIONID);
							// The whole blacklist is read again for each friend session in the
							// loop.
							List<Blacklist> lst = IMTalkDBDAO.BizDb.DaoBlackList.getLst();
							if (friendForSessionID != null)
							{
								// Friends on the blacklist are left out of the recent list.
								Blacklist blacklist = lst.Find((Blacklist tbl) => tbl.BLACKUID == friendForSessionID.FRIENDID);
								if (blacklist == null)
								{
									string strname = friendForSessionID.FRIENDNACKNAME;
									User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(friendForSessionID.FRIENDID);
									strname = user.NICK;
									UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(user.UID);
									if (userRemarkid != null)
									{
										strname = userRemarkid.NICK;
									}
									string imgpathname = "";
									imgpathname = FileHandler.GetImgPath(user.AVATARD, VarType.Img);
									ContextUser chatrecentuser = new ContextUser(friendForSessionID.FRIENDID.ToString(), "", strname, friendForSessionID.SESSIONID.ToString(), "", imgpathname, "")
									{
										UserStatus = UserStatus.Online
									};
									// num is the next free position, so entries keep their session
									// order. For example, the rows friend, unknown group, group
									// give positions 0 and 1, with no gap for the skipped row.
									this.RecentChat.AddRecentUnit(chatrecentuser, num);
									num++;
								}
							}
						}
					}
					else
					{
						// Any STYPE other than 1 is looked up as a group. Sessions with no
						// matching group are skipped.
						Groups groupId = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(allList[i].SESSIONID);
						if (groupId != null)
						{
							string imgpathname2 = "";
							imgpathname2 = FileHandler.GetImgPath(groupId.AVATARD, VarType.Group);
							GroupContext item = new GroupContext(groupId.GID.ToString(), groupId.NAME, groupId.MNGERID.ToString(), groupId.NOTICE, groupId.MEMBERVER.ToString(), imgpathname2);
							this.RecentChat.AddRecentUnit(item, num);
							num++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Wires four RecentChat events. The double-click and delete handlers have empty bodies, so
		/// only a single click and the chat-record click change what is shown.
		/// </summary>
		private void init()
		{
			this.RecentChat.UnitDoubleClicked += this.recentListBox1_UserDoubleClicked;
			this.RecentChat.ChatRecordClicked += this.recentListBox1_ChatRecordClicked;
			this.RecentChat.DeleteRecordClicked += this.recentlsb_DeleteRecordClicked;
			this.RecentChat.UnitClicked += RecentChat_UnitClicked;
		}

		private void RecentChat_UnitClicked(string unitID, bool isGroup)
		{
			// The clicked id is looked up both as a friend and as a group. If both resolve, the
			// friend wins and groups is cleared.
			this.friends = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(unitID));
			this.groups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(unitID));
			// The table and both lookups are cleared together, because the row builders Add to the
			// lookups by id, and reloading the same chat on top of them would repeat keys.
			this.tableLayoutPanel1.Controls.Clear();
			this.ucpanelhashtable.Clear();
			this.fileDown.Clear();
			if (this.friends != null)
			{
				this.groupMemberLstBox.Visible = false;
				tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
				// Translation is off when the translate table holds a row for this friend with
				// type "1".
				this.isTransate = !(IMTalkDBDAO.BizDb.DaoTranslate.getUID(friends.FRIENDID, "1") != null);
				this.groups = null;
				// InitFriends sets this.user, which the label text below reads, so it must run
				// first.
				this.InitFriends(this.friends);
				this.toolStripButton12.Visible = true;
				// The nickname comes from the user row, and a remark for the friend replaces it.
				string text = this.user.NICK;
				// The remark is looked up by FRIENDID, which is the same id as this.user.UID after
				// InitFriends.
				UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(this.friends.FRIENDID);
				if (userRemarkid != null)
				{
					text = userRemarkid.NICK;
				}
				this.lblAcc.Text = text;
				return;
			}
			if (this.friends == null && this.groups != null)
			{
				this.toolStripButton12.Visible = false;
				this.isTransate = !(IMTalkDBDAO.BizDb.DaoTranslate.getUID(groups.GID, "2") != null);
				this.groupMemberLstBox.Visible = true;
				tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
				this.friends = null;
				this.lblAcc.Text = this.groups.NAME;
				this.groupinit(this.groups);
			}
		}

		/// <summary>
		/// Loads the chosen chat without clearing the table or the lookups and without changing the
		/// title, the translation flag or the member-list visibility. If the id resolves to both a
		/// friend and a group, groups stays set as well.
		/// </summary>
		private void recentListBox1_ChatRecordClicked(string unitID, bool isGroup)
		{
			this.friends = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(unitID));
			this.groups = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(unitID));
			if (this.friends != null)
			{
				this.InitFriends(this.friends);
				return;
			}
			if (this.friends == null && this.groups != null)
			{
				this.groupinit(this.groups);
			}
		}

		/// <summary>
		/// Loads a friend's newest page of messages, refreshes the cached name and avatar, and
		/// marks the friend's messages read.
		/// </summary>
		private void InitFriends(Friends fs)
		{
			this.user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(fs.FRIENDID);
			// fs and this.friends both get the user's avatar and nickname, so rows and the title
			// use fresh values whichever object was passed.
			fs.AVATARD = user.AVATARD;
			fs.FRIENDNACKNAME = user.NICK;
			friends.AVATARD = user.AVATARD;
			friends.FRIENDNACKNAME = user.NICK;
			if (this.user != null)
			{
				string text = this.user.NICK;
				UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(this.user.UID);
				if (userRemarkid != null)
				{
					text = userRemarkid.NICK;
				}
				// A remark set for the user replaces the nickname as the display name.
				this.friends.FRIENDNACKNAME = text;
			}
			// The window icon becomes the friend's avatar, read from the AVATARD just refreshed.
			base.Icon = FileHandler.getICon(new Bitmap(FileHandler.GetImg(this.friends.AVATARD, VarType.Img)));
			// The message count is read by the session id as text, the same key the page query
			// below uses.
			this.pagerecord = IMTalkDBDAO.BizDb.DaoFriendsMsg.getFiendsMsgRecord(fs.SESSIONID.ToString());
			// Number of pages, rounded up. For example, 23 stored messages at 10 per page gives 3
			// pages, and 0 messages gives 0.
			this.pageAllCount = (int)Math.Ceiling((double)this.pagerecord * 1.0 / (double)this.pagecout);
			// Fetches the newest page (offset 0, pagecout rows). The list is reversed next so rows
			// are added oldest first and the newest ends up at the bottom.
			List<FriendMsg> msgFriendAndMeList = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgFriendAndMeList(fs.SESSIONID.ToString(), 0, this.pagecout);
			msgFriendAndMeList.Reverse();
			for (int i = 0; i < msgFriendAndMeList.Count; i++)
			{
				// Positions 0, 1, 2 and so on follow the loop, so the oldest message on the page
				// takes row 0.
				AddFriendMsg(msgFriendAndMeList[i], i, fs.FRIENDID);
				// pageObjid ends as the OBJID of the oldest row on the page, index 0 after
				// Reverse. An empty page leaves it at its previous value.
				this.pageObjid = msgFriendAndMeList[0].OBJID;
			}
			// The table gets focus before the scroll position is set.
			this.tableLayoutPanel1.Focus();
			// Scrolls to the summed height of the added rows, so the newest message is in view.
			this.tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
			try
			{
				// Begin, commit on success, roll back on any exception and release in finally.
				// Every database write in this window follows this pattern, and a failure is
				// rolled back and not rethrown.
				IMTalkDBDAO.BizDb.BeginTransaction();
				// Runs after the page is shown, so rows are displayed in their stored state before
				// being marked read.
				IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForid(fs.FRIENDID, 0);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
		}

		/// <summary>
		/// Adds one message row at postion. Rows whose FROMID equals friendid are drawn as received
		/// on the left; others as sent on the right. MSGTYPE 1 is text, 2 picture, 4 file, 5 is
		/// handled by VIReseaveChatPanel; other types add an empty row.
		/// </summary>
		private void AddFriendMsg(FriendMsg friendsMsg, int postion, int friendid)
		{
			// A row is reserved before the control is placed at postion.
			this.tableLayoutPanel1.RowCount++;
			// friendid decides the side. The callers pass the open friend's id, or from updateUI
			// the sender's id, which equals it there, so a message from that id is drawn as
			// received.
			if (friendsMsg.FROMID == friendid)
			{
				if (friendsMsg.MSGTYPE == 2)
				{
					// Received pictures are scaled to SysHandler.fileSize, and rows are as wide as
					// the table less 130 px.
					ReseaveChatPanel reseaveChatPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Reseave, FileHandler.GetImg(this.friends.AVATARD, VarType.Img), this.friends.FRIENDNACKNAME, FileHandler.getContentImg(friendsMsg.CONTENT, IMSys.SysHandler.fileSize.Width, IMSys.SysHandler.fileSize.Height), "");
					// Picture and text rows carry the OBJID as Uid, while file rows carry the MID.
					reseaveChatPanel.Uid = friendsMsg.OBJID.ToString();
					reseaveChatPanel.OnShowPic += this.chatPanel_OnShowPic;
					// Received rows anchor left and sent rows anchor right, which puts them on
					// opposite sides of the table's single column.
					reseaveChatPanel.Anchor = (AnchorStyles.Left);
					reseaveChatPanel.Margin = new Padding(0, 0, 0, 0);
					// Every row goes into column 0, the only column, at row postion.
					this.tableLayoutPanel1.Controls.Add(reseaveChatPanel, 0, postion);
					// controlheight adds up the rows' heights and is used as the scroll target.
					this.controlheight += reseaveChatPanel.PreferredSize.Height;
					// Hashtable.Add throws if this OBJID is already present, so each picture
					// message may be added only once while this window lives.
					this.ucpanelhashtable.Add(friendsMsg.OBJID, reseaveChatPanel);
				}
				else if (friendsMsg.MSGTYPE == 1)
				{
					if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
					{
						// When JSON is present, its "mb" value replaces CONTENT for display.
						friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
					}
					string text = friendsMsg.CONTENT;
					// A new PrivateFontCollection is made for each text row, and only the script
					// cases below load a file into it.
					PrivateFontCollection pfc = new PrivateFontCollection();
					// Default font is 16 px regular, in the same face the designer uses for the
					// window's other text.
					Font font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
					try
					{
						// Chinese is passed as the fallback, and the code below treats a Chinese
						// result as not detected.
						LangeuageEnum lag = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
						LangeuageEnum lagCur = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);

						// With translation on, the shown text holds both versions joined by
						// SysHandler.splitchar. When the detected language equals the user's
						// language, the original comes first; otherwise the translation comes
						// first.
						if (isTransate)
						{
							if (lagCur == lag)
							{
								// A stored translation is reused, and the translator is only
								// called when none is stored. The result is written onto the
								// message so the STAT update below can save it.
								if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
								{
									// The translator gets the original text and the user's
									// LANGUAGE, so the stored translation is in the user's
									// language.
									string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
									friendsMsg.TRANSLATIONCONTENT = text22;
								}
								if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
								{
									// If the original's language could not be detected, the
									// translation decides the font instead.
									if (lag == LangeuageEnum.Chinese)
									{
										lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
									}
									// For example, CONTENT "hi" with translation "salut" becomes
									// "hi", SysHandler.splitchar, "salut".
									text += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
								}
							}
							else
							{
								if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
								{
									string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
									friendsMsg.TRANSLATIONCONTENT = text22;
								}
								if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
								{
									if (lag == LangeuageEnum.Chinese)
									{
										lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
									}
									// The same example the other way round: "salut", the
									// separator, then "hi".
									text = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + text;
								}
							}
						}

						// Undetected text falls back to the user's own language, so the font still
						// follows that language.
						if (lag == LangeuageEnum.Chinese)
						{
							lag = lagCur;
						}

						// Scripts in this list get a private font loaded from a file name relative
						// to the working directory. Any other language keeps the 16 px default. If
						// loading fails, the catch below logs it and the default font is used with
						// the text built so far.
						switch (lag)
						{
							case LangeuageEnum.Tibetan:
							{
								pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
								// Families[0] is the family just added, because pfc is new for
								// this one message.
								FontFamily ff = pfc.Families[0];
								font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
								break;
							}
							case LangeuageEnum.Mongolian:
							{
								pfc.AddFontFile("FZMWBTOT_Uni.ttf");
								FontFamily ff = pfc.Families[0];
								font = new Font(ff, 17f, FontStyle.Regular, GraphicsUnit.Point);
								break;
							}
							case LangeuageEnum.Uyghur:
							case LangeuageEnum.Kazakh:
							{
								pfc.AddFontFile("ALKATIP Basma.ttf");
								FontFamily ff = pfc.Families[0];
								font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
								break;
							}
						}

					}
					catch (Exception e)
					{
						Log.Error("语言翻译异常", e);
					}
					// Text rows get the font chosen above, and their picture argument is null.
					ReseaveChatPanel reseaveChatPanel2 = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Reseave, FileHandler.GetImg(this.friends.AVATARD, VarType.Img), this.friends.FRIENDNACKNAME,null, text,font);
					reseaveChatPanel2.OnShowPic += this.chatPanel_OnShowPic;
					reseaveChatPanel2.Uid = friendsMsg.OBJID.ToString();
					reseaveChatPanel2.Anchor = (AnchorStyles.Left);
					// Text rows start 10 px further left and 10 px lower than picture rows, which
					// have no margin.
					reseaveChatPanel2.Margin = new Padding(-10, 10, 0, 0);
					this.tableLayoutPanel1.Controls.Add(reseaveChatPanel2, 0, postion);
					// Text rows add Height to controlheight, while picture rows add
					// PreferredSize.Height.
					this.controlheight += reseaveChatPanel2.Height;
				}
				else if (friendsMsg.MSGTYPE == 4)
				{
					// ISDOWN 1 tells the panel the file is already on disk, and filepath gets the
					// local path that dlg_ondownfile saved in TRANSLATIONCONTENT.
					FileReseaveChatPanel fileReseaveChatPanel = new FileReseaveChatPanel(friendsMsg.CONTENT, FileHandler.GetImg(this.friends.AVATARD, VarType.Img), this.friends.FRIENDNACKNAME, friendsMsg.ISDOWN == 1);
					fileReseaveChatPanel.Uid = friendsMsg.MID.ToString();
					fileReseaveChatPanel.filepath = friendsMsg.TRANSLATIONCONTENT;
					fileReseaveChatPanel.onDownFileSucess += fileReseaveChatPanel_onDownFileSucess;
					// fileDown is keyed by MID, and dlg_ondownfile looks panels up by the same
					// MID. A second Add with the same MID throws.
					this.fileDown.Add(friendsMsg.MID.ToString(), fileReseaveChatPanel);
					fileReseaveChatPanel.Anchor = (AnchorStyles.Left);
					this.tableLayoutPanel1.Controls.Add(fileReseaveChatPanel, 0, postion);
				}
				else if (friendsMsg.MSGTYPE == 5)
				{
					// MSGTYPE 5 rows get the whole message object instead of CONTENT, but share
					// the MID key, the path field and the download handler with file rows.
					VIReseaveChatPanel fileReseaveChatPanel = new VIReseaveChatPanel(friendsMsg, FileHandler.GetImg(this.friends.AVATARD, VarType.Img), this.friends.FRIENDNACKNAME, friendsMsg.ISDOWN == 1);
					fileReseaveChatPanel.Uid = friendsMsg.MID.ToString();
					fileReseaveChatPanel.filepath = friendsMsg.TRANSLATIONCONTENT;
					fileReseaveChatPanel.onDownFileSucess += fileReseaveChatPanel_onDownFileSucess;
					this.fileDown.Add(friendsMsg.MID.ToString(), fileReseaveChatPanel);
					fileReseaveChatPanel.Anchor = (AnchorStyles.Left);
					this.tableLayoutPanel1.Controls.Add(fileReseaveChatPanel, 0, postion);
				}

			}
			else if (friendsMsg.MSGTYPE == 2)
			{
				// In the one-to-one view, sent rows do not add to controlheight. Only received
				// picture and text rows do.
				Image contentImg = FileHandler.getContentImg(friendsMsg.CONTENT);
				// Own rows pass an empty name and the current user's avatar.
				SendChatPanel sendChatPanel = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Img), "",contentImg, "");
				sendChatPanel.Uid = friendsMsg.OBJID.ToString();
				sendChatPanel.OnShowPic += this.chatPanel_OnShowPic;
				sendChatPanel.Anchor = AnchorStyles.Right;
				this.tableLayoutPanel1.Controls.Add(sendChatPanel, 0, postion);
				this.ucpanelhashtable.Add(friendsMsg.OBJID, sendChatPanel);
			}
			else if (friendsMsg.MSGTYPE == 1)
			{
				if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
				{
					friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
				}
				string text2 = friendsMsg.CONTENT;
				PrivateFontCollection pfc = new PrivateFontCollection();
				Font font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
				try
				{
					LangeuageEnum lag = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
					LangeuageEnum lagCur = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);

					if (isTransate)
					{
						if (lagCur == lag)
						{
							if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
							{
								string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
								friendsMsg.TRANSLATIONCONTENT = text22;
							}
							if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
							{
								if (lag == LangeuageEnum.Chinese)
								{
									lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
								}
								text2 += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
							}
						}
						else
						{
							if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
							{
								string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
								friendsMsg.TRANSLATIONCONTENT = text22;
							}
							if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
							{
								if (lag == LangeuageEnum.Chinese)
								{
									lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
								}
								text2 = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + text2;
							}
						}
					}

					if (lag == LangeuageEnum.Chinese)
					{
						lag = lagCur;
					}
					switch (lag)
					{
						case LangeuageEnum.Tibetan:
						{
							pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
							FontFamily ff = pfc.Families[0];
							font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
							break;
						}
						case LangeuageEnum.Mongolian:
						{
							pfc.AddFontFile("FZMWBTOT_Uni.ttf");
							FontFamily ff = pfc.Families[0];
							font = new Font(ff, 17f, FontStyle.Regular, GraphicsUnit.Point);
							break;
						}
						case LangeuageEnum.Uyghur:
						case LangeuageEnum.Kazakh:
						{
							pfc.AddFontFile("ALKATIP Basma.ttf");
							FontFamily ff = pfc.Families[0];
							font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
							break;
						}
					}
				}
				catch (Exception e)
				{
					Log.Error("语言翻译异常", e);
				}
				SendChatPanel sendChatPanel2 = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Img), "",null, text2,font);
				sendChatPanel2.Uid = friendsMsg.OBJID.ToString();
				sendChatPanel2.OnShowPic += this.chatPanel_OnShowPic;
				sendChatPanel2.Anchor = AnchorStyles.Right;
				this.tableLayoutPanel1.Controls.Add(sendChatPanel2, 0, postion);
			}
			else if (friendsMsg.MSGTYPE == 4)
			{
				// The sent file row shows CONTENT, which for files is the local path chosen for
				// sending.
				fileSendChatPanel fileSendChatPanel = new fileSendChatPanel(friendsMsg.CONTENT, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Img), "");
				fileSendChatPanel.Uid = friendsMsg.OBJID.ToString();
				fileSendChatPanel.OnShowPic += this.chatPanel_OnShowPic;
				fileSendChatPanel.Anchor = AnchorStyles.Right;
				this.tableLayoutPanel1.Controls.Add(fileSendChatPanel, 0, postion);
			}

			// Scrolls to controlheight after every row, whatever its type.
			this.tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
			// A message is written back with STAT "0" whenever it arrives with any other STAT or
			// with no translation. This stores the state once the message has been displayed and
			// saves a translation found above.
			if (!friendsMsg.STAT.Equals("0") || string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
			{
				try 
				{
					// STAT is changed on the object before the write, so the object holds "0" even
					// if the write rolls back.
					friendsMsg.STAT = "0";
					IMTalkDBDAO.BizDb.BeginTransaction();
					IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendsMsg);
					IMTalkDBDAO.BizDb.CommitTransaction();
				}
				catch (Exception)
				{
					IMTalkDBDAO.BizDb.RollbackTransaction();
				}
				finally
				{
					IMTalkDBDAO.BizDb.ReleaseTransaction();
				}
				
			}

			// Pictures not yet downloaded (ISDOWN 0) are queued for download. The stored JSON must
			// hold "mb", or the parse throws and the empty catch skips the queueing.
			if (friendsMsg.MSGTYPE == 2 && friendsMsg.ISDOWN == 0)
			{ 
				try
				{
					// Download items carry the message id, "fu" with the picture name from "mb",
					// futype 1 and usertype 12.
					Hashtable uploadfileHashtable = new Hashtable();
					uploadfileHashtable.Add("msgid", friendsMsg.OBJID);
					uploadfileHashtable.Add("fu", (JObject.Parse(friendsMsg.JSONCONTENT)["mb"]).ToString());
					uploadfileHashtable.Add("futype", 1);
					uploadfileHashtable.Add("usertype", 12);
					DownFileTask.downfileQueue.Enqueue(uploadfileHashtable);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Opens the modal download dialog for the file message with this MID. dlg_ondownfile then
		/// records the result.
		/// </summary>
		private void fileReseaveChatPanel_onDownFileSucess(string objectid, string filepath)
		{
			// Looks the MID up among friend messages to get CONTENT for the dialog. ShowDialog
			// blocks this handler until the dialog closes.
			FriendMsg msg = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(objectid);
			DlgSendProessing dlgSendProessing = new DlgSendProessing(msg.CONTENT, objectid);
			dlgSendProessing.ondownfile += dlg_ondownfile;
			dlgSendProessing.ShowDialog();

		}

		void dlg_ondownfile(string msgid, string filepath)
		{
			SafeInvoke safeInvoke = delegate()
			{
				// BeginInvoke runs this on the thread that owns the window, where the panel can be
				// updated. The panel is found by MID in fileDown.
				FileReseaveChatPanel fileReseaveChatPanel = (FileReseaveChatPanel)this.fileDown[msgid];
				fileReseaveChatPanel.showui(true, filepath);
				// The message is read fresh from the database before the path and the flag are
				// written back to it.
				FriendMsg friendsMsg = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(msgid);
				// For file messages, TRANSLATIONCONTENT holds the local path of the download, and
				// ISDOWN 1 marks it done.
				friendsMsg.TRANSLATIONCONTENT = filepath;
				friendsMsg.ISDOWN = 1;
				try
				{
					IMTalkDBDAO.BizDb.BeginTransaction();
					IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendsMsg);
					IMTalkDBDAO.BizDb.CommitTransaction();
				}
				catch (Exception)
				{
					IMTalkDBDAO.BizDb.RollbackTransaction();
				}
				finally
				{
					IMTalkDBDAO.BizDb.ReleaseTransaction();
				}
			};
			this.BeginInvoke(safeInvoke);
		}

		/// <summary>
		/// Opens at most one viewer per picture message. showpiclst holds open viewers by uid, and
		/// OnClosePic removes them so the picture can be opened again.
		/// </summary>
		private void chatPanel_OnShowPic(string uid)
		{
			if (!string.IsNullOrEmpty(uid))
			{
				// Only pictures among friend messages open a viewer. Text and file rows also raise
				// OnShowPic, and for them nothing happens.
				FriendMsg msgObj = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgObj(uid);
				if (msgObj != null && msgObj.MSGTYPE == 2)
				{

					if (!this.showpiclst.Contains(uid.ToString()))
					{
                        // The viewer is given the message uid and a DownFileType, not an image.
                        ShowPic showpic = new ShowPic(DownFileType.MsgPic, uid);
                        showpic.OnClosePic += this.showpic_OnClosePic;
                        showpic.Show();
						// The viewer is registered right after Show, so the next call for this uid
						// finds it.
						this.showpiclst.Add(uid, showpic);
					}
					else
					{
                        ShowPic showpic2 = (ShowPic)this.showpiclst[uid];
						if (showpic2.WindowState == FormWindowState.Minimized)
						{
							showpic2.WindowState = FormWindowState.Normal;
						}
						// An open viewer is restored if minimised and its handle passed to
						// SetForegroundWindow, instead of a second viewer being opened.
						SysDelegate.SetForegroundWindow(showpic2.Handle);
					}
				}
			}
		}

		private void showpic_OnClosePic(string uid)
		{
			if (this.showpiclst.Contains(uid))
			{
				// Unknown uids are ignored, so a viewer closing twice does no harm.
				this.showpiclst.Remove(uid);
			}
		}

		/// <summary>
		/// Returns true while the friend row still exists. Senders refuse to send when it returns
		/// false.
		/// </summary>
		public bool isDelFriend()
		{
			// Needs a friend chat, because it reads FRIENDID from the friends field.
			return IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(this.friends.FRIENDID) != null;
		}

		/// <summary>
		/// Sends the typed text to the friend. The message is stored with STAT "2" and shown at
		/// once; the network send runs on a background thread.
		/// </summary>
		private void FriendsSendMsg()
		{
			// The removed-friend check comes before the input is read, so the warning appears even
			// when the box is empty.
			if (!isDelFriend())
			{
				MessageBox.Show("好友已经被删除，不能再发送消息！");
				return;
			}

			FriendMsg friendsMsg = new FriendMsg();
			friendsMsg.CONTENT = this.chatBoxSend.Text;
			// Empty input is ignored: nothing is stored or sent.
			if (String.IsNullOrEmpty(friendsMsg.CONTENT))
			{
				return;
			}
			friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			// MID is a fresh random id for the message. OBJID below is the local row id.
			friendsMsg.MID = LYUUID.randomUUID();
			friendsMsg.MSGTYPE = 1;
			// Stored as 24-hour "yyyy-MM-dd HH:mm:ss" text, and CRTTIME reuses the same string.
			friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			// CRTTIME is the same string as OCCTIME, so both hold the moment of sending.
			friendsMsg.CRTTIME = friendsMsg.OCCTIME;
			friendsMsg.SESSIONID = this.friends.SESSIONID;
			// STAT "2" marks the message as not yet accepted. friendssend moves it to "1" only on
			// an "ak" of "0".
			friendsMsg.STAT = "2";
			friendsMsg.TRADECODE = 2;
			// The new local id is one more than the largest stored id. For example, if the largest
			// is 41, the new one is 42. It is read before the insert below.
			friendsMsg.OBJID = IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
			// An existing session row is reused, so fields not set below keep their stored values
			// in the replacement row.
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.friends.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			// The session row's content becomes this message's text, so the session shows it as
			// the latest message.
			sessionStat.CONTENT = friendsMsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = friendsMsg.FROMID;
			sessionStat.MID = friendsMsg.MID;
			sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
			sessionStat.SESSIONID = friendsMsg.SESSIONID;
			sessionStat.STAT = friendsMsg.STAT;
			sessionStat.STYPE = 1;
			sessionStat.TRADECODE = friendsMsg.TRADECODE;
			// Sending sets the session's unread count to 0.
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				// Delete and insert run in one transaction, so the session row is replaced by this
				// latest message. On failure the rollback keeps the previous row.
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				// The message row is inserted in the same transaction as the session row, so both
				// are written or neither is.
				IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(friendsMsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			// The row is shown even if the transaction rolled back, because that failure is caught
			// above.
			this.AddFriendMsg(friendsMsg, this.tableLayoutPanel1.Controls.Count, this.friends.FRIENDID);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			// The send thread starts only after the row is shown and the input cleared.
			this.isSend = true;
			// The message object is handed to the thread, which writes STAT "1" and the JSON
			// content back to it after the server accepts it.
			new Thread(new ParameterizedThreadStart(this.friendssend)).Start(friendsMsg);
		}

		/// <summary>
		/// Builds the publish packet: header "oi" (event id) and "cd" 1, body "ct" with "si"
		/// session, "tu" friend, "mt" type and "ms" content. It sends the packet and waits for the
		/// reply. All failures end in a debug log.
		/// </summary>
		private void friendssend(object objfriendmsg)
		{
			try
			{
				// The thread receives the FriendMsg object itself, so its STAT and JSON changes
				// are made on that same object.
				FriendMsg friendMsg = (FriendMsg)objfriendmsg;
				// The same id goes into "oi" and into setMessageID below.
				string text = LYUUID.randomUUID();
				JObject jObject = new JObject();
				jObject.Add("oi", text);
				jObject.Add("cd", 1);
				JObject jObject2 = new JObject();
				jObject2.Add("si", friendMsg.SESSIONID);
				// The target id comes from a fresh friend lookup by session. If none is found, the
				// resulting exception ends in the catch and nothing is sent.
				jObject2.Add("tu", IMTalkDBDAO.BizDb.DaoFriends.getFriendForSessionID(friendMsg.SESSIONID).FRIENDID);
				if (friendMsg.MSGTYPE == 2)
				{
					// The thumbnail name was stored on the message before this thread started.
					string thumbPic = JObject.Parse(friendMsg.JSONCONTENT)["mb"].ToString();
					Hashtable uploadfileHashtable = new Hashtable();
					uploadfileHashtable.Add("filetype", "");
					// The thumbnail is uploaded from HeaderImagePath, the folder SendPic saved it
					// in.
					uploadfileHashtable.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, thumbPic));
					uploadfileHashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable);
					DownFileTask.uploadfileEvent.Set();
					uploadresertevent.Reset();
					// Waits up to 30 s for the thumbnail upload to signal, then (below) up to 3 s
					// for the full picture. The packet is built and sent whether the waits end by
					// signal or by timeout.
					uploadresertevent.WaitOne(30000);

					Hashtable uploadfileHashtable2 = new Hashtable();
					uploadfileHashtable2.Add("filetype", "");
					// Only the second upload item, the full picture, carries "pictype" "1".
					uploadfileHashtable2.Add("pictype", "1");
					uploadfileHashtable2.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, friendMsg.CONTENT));
					uploadfileHashtable2.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable2);
					DownFileTask.uploadfileEvent.Set();
					uploadabtevent.Reset();
					uploadabtevent.WaitOne(3000);

					jObject2.Add("mt", 2);
					JObject jObject3 = new JObject();
					// The full picture name is the message's CONTENT and the thumbnail name was
					// read from the message above, so later sends cannot change them.
					jObject3.Add("ab", friendMsg.CONTENT);
					jObject3.Add("mb", thumbPic);
					// Pictures and files send "ln" as "hw", while text sends the user's LANGUAGE.
					jObject3.Add("ln", "hw");
					jObject2.Add("ms", jObject3);
					jObject.Add("ct", jObject2);
					// The stored JSON is the "ms" part only, in the same form that display code
					// reads "mb" from.
					friendMsg.JSONCONTENT = jObject3.ToString();
				}
				else if (friendMsg.MSGTYPE == 4)
				{
					// A file goes up through the modal upload dialog first, then its address is
					// sent as "mb" and its last '/' segment as "ab", as in groupSend.
					DlgSendProessing dsp = new DlgSendProessing(friendMsg.CONTENT);
					// The upload dialog is shown from this send thread and blocks it until it
					// closes. Its Fileurl is read afterwards.
					dsp.ShowDialog();
					// FileInfo reads the length of the local file named by CONTENT. If that file
					// is missing, the exception ends in the catch.
					FileInfo finfo = new FileInfo(friendMsg.CONTENT);

					jObject2.Add("mt", 4);
					JObject jObject3 = new JObject();
					jObject3.Add("mb", dsp.Fileurl);
					var strarray = dsp.Fileurl.Split(new char[] { '/' });
					// For example, a Fileurl ending in "/docs/a.pdf" sends "a.pdf" as "ab".
					jObject3.Add("ab", strarray[strarray.Length - 1]);
					jObject3.Add("ln", "hw");
					jObject3.Add("fs", SysHelp.convertFileSize(finfo.Length));
					jObject2.Add("ms", jObject3);
					jObject.Add("ct", jObject2);
					friendMsg.JSONCONTENT = jObject3.ToString();
				}
				else
				{
					jObject2.Add("mt", 1);
					JObject jObject4 = new JObject();
					jObject4.Add("mb", friendMsg.CONTENT);
					jObject4.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
					jObject2.Add("ms", jObject4);
					jObject.Add("ct", jObject2);
					friendMsg.JSONCONTENT = jObject4.ToString();
				}
				// The key and IV come from the current session, and the IV is passed for both of
				// the last two arguments.
				DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jObject, null);
				dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
				dataPacketEncoder.setMessageID(text);
				// transMessage returns the reply. A null reply is handled below like a lost
				// connection.
				DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
				// Anything other than a PUBACK, including no reply at all, throws. The outer catch
				// only logs it, so STAT stays "2".
				if (dataPacketDecoder == null || dataPacketDecoder.getMessageType() != MessageType.PUBACK)
				{
					// Throwing here skips the STAT update, and the catch only writes a debug log.
					throw new IOException("服务器连接哪去了！");
				}
				// Replies that are not encrypted are rejected in the same way as a missing reply.
				if (!dataPacketDecoder.isEncrypt())
				{
					throw new IOException("必须加密，不加密关闭！");
				}
				JObject jObject5 = dataPacketDecoder.getJObject();
				// For one-to-one sends only an "ak" equal to "0" counts as accepted and moves STAT
				// to "1". Any other value shows the server's "ad" text instead.
				if (jObject5["ak"] != null && jObject5["ak"].ToString().Equals("0"))
				{
					// STAT "1" is written back with the JSON content built above, in one update.
					friendMsg.STAT = "1";
					try
					{
						IMTalkDBDAO.BizDb.BeginTransaction();
						IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendMsg);
						IMTalkDBDAO.BizDb.CommitTransaction();
					}
					catch (Exception)
					{
						IMTalkDBDAO.BizDb.RollbackTransaction();
					}
					finally
					{
						IMTalkDBDAO.BizDb.ReleaseTransaction();
					}
				}
				else
				{
					// STAT stays "2" in the database in this case, and the message box is shown
					// from the send thread.
					MessageBox.Show(jObject5["ad"].ToString(), "提示");
				}
				// The reply is also written to the console.
				Console.WriteLine(jObject5);
			}
			catch (Exception)
			{
				Log.Debug("数据发送失败");
			}
		}

		private void groupinit(Groups currentGroups)
		{
			// Lists the group's active members (STAT "0"), fills missing avatars, then loads the
			// newest page of group messages and marks them read.
			this.currentGroupsMemberLst = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID);
			// Collects members whose avatar was filled from the current user, so they can be saved
			// in one batch.
			List<GroupMember> list = new List<GroupMember>();
			for (int i = 0; i < this.currentGroupsMemberLst.Count; i++)
			{
				GroupMember groupMember = this.currentGroupsMemberLst[i];
				// STAT is compared as text with "0", so members with any other status are neither
				// listed nor changed.
				if (groupMember.STAT.Equals(0.ToString() + ""))
				{
					string imgpath = "";
					if (!string.IsNullOrEmpty(groupMember.AVATARD))
					{
						imgpath = FileHandler.GetImgPath(groupMember.AVATARD, VarType.Img);
					}
					else
					{
						// A member with no avatar takes the user's own avatar or a friend's avatar
						// when one is known. Only the user's own filled record is saved back in
						// the batch below.
						if (groupMember.USERID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
						{
							if (!string.IsNullOrEmpty(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD))
							{
								groupMember.AVATARD = IMSocketContext.GetCurrentUser.CurrentUser.AVATARD;
								list.Add(groupMember);
							}
						}
						else
						{
							// A friend's avatar is copied onto the member object only. Such
							// members are not added to the save list.
							Friends friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(groupMember.USERID);
							if (friendForID != null && !string.IsNullOrEmpty(friendForID.AVATARD))
							{
								groupMember.AVATARD = friendForID.AVATARD;
							}
						}
						// The avatar path shown still comes from the user row, so the fill above
						// only affects the stored member records.
						User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(groupMember.USERID);
						imgpath = FileHandler.GetImgPath(user.AVATARD, VarType.Img);
					}
					string text = groupMember.NICK;
					// Display name order: a remark wins, then the group nickname, then the
					// member's NICK.
					if (!string.IsNullOrEmpty(groupMember.GROUPMEMBERNICK))
					{
						text = groupMember.GROUPMEMBERNICK;
					}
					UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(groupMember.USERID);
					if (userRemarkid != null)
					{
						text = userRemarkid.NICK;
					}
					// The group id goes in the position where friend entries carry the session id.
					ContextUser friend = new ContextUser(groupMember.USERID.ToString(), "", text, groupMember.GROUPID.ToString(), "", imgpath, "")
					{
						UserStatus = UserStatus.Online
					};
					this.AddUserItem(friend);
				}
			}
			// Changed member records are written in one batch, and only when there are any.
			if (list.Count > 0)
			{
				try
				{
					IMTalkDBDAO.BizDb.BeginTransaction();
					IMTalkDBDAO.BizDb.DaoGroupsMember.UpdateList(list);
					IMTalkDBDAO.BizDb.CommitTransaction();
				}
				catch (Exception)
				{
					IMTalkDBDAO.BizDb.RollbackTransaction();
				}
				finally
				{
					IMTalkDBDAO.BizDb.ReleaseTransaction();
				}
			}
			// The group message count is read by the group id as text.
			this.pagerecord = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMaxRecordCount(currentGroups.GID.ToString());
			// Same page arithmetic as the one-to-one chat. For example, 41 group messages at 10
			// per page gives 5 pages.
			this.pageAllCount = (int)Math.Ceiling((double)this.pagerecord * 1.0 / (double)this.pagecout);
			// Reads pagecout group rows and reverses them, so rows are added oldest first, as in
			// InitFriends.
			List<GmGid> gmGidList = IMTalkDBDAO.BizDb.DaoGmGid.getGmGidList(0,currentGroups.GID.ToString(), this.pagecout, 0);
			gmGidList.Reverse();
			for (int j = 0; j < gmGidList.Count; j++)
			{
				this.groupupdateid(gmGidList[j], j, currentGroups);
				// As in InitFriends, pageObjid ends as the oldest row's OBJID, and it is unchanged
				// when the page is empty.
				this.pageObjid = gmGidList[0].OBJID;
			}
			// Counts the rows loaded here. Each group send adds one more.
			this.gmdMsgCount = gmGidList.Count;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				// Marks the group's messages read after the page is shown.
				IMTalkDBDAO.BizDb.DaoGmGid.updateGroupid(currentGroups.GID,0);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
		}

		/// <summary>
		/// Adds a member to the member list under its first item, with the item's Tag holding the
		/// ContextUser that double-click reads back.
		/// </summary>
		private void AddUserItem(ContextUser friend)
		{
			Image image = null;
			image = FileHandler.GetImg(friend.Imgpath, VarType.Img);
			User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
			string text = user.ACC;
			if (string.IsNullOrEmpty(user.ACC))
			{
				text = user.PHONE;
			}
			// Every member entry is created with the MyOffLine status and an empty second
			// argument.
			ChatListSubItem chatListSubItem = new ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, ChatListSubItem.UserStatus.MyOffLine, image);
			chatListSubItem.Tag = friend;
			// The entry is kept in clsiLst as well as in the list box.
			this.clsiLst.Add(chatListSubItem);
			this.groupMemberLstBox.Items[0].SubItems.AddAccordingToStatus(chatListSubItem);
		}

		/// <summary>
		/// Adds one group message row. The user's own messages go on the right; others on the left
		/// under the sender's name. Everything inside is caught and logged.
		/// </summary>
		private void groupupdateid(GmGid friendsMsg, int postion, Groups currentGroups)
		{
			try
			{
				this.tableLayoutPanel1.RowCount++;
				// Own messages are recognised by a FROMID equal to the current user's UID.
				if (friendsMsg.FROMID == IMSocketContext.GetCurrentUser.CurrentUser.UID)
				{
					// Own rows show the user's NICK, or a remark stored for the user's own id.
					string nick = IMSocketContext.GetCurrentUser.CurrentUser.NICK;
					UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(IMSocketContext.GetCurrentUser.CurrentUser.UID);
					if (userRemarkid != null)
					{
						nick = userRemarkid.NICK;
					}
					if (friendsMsg.MSGTYPE == 2)
					{
						Image contentImg = FileHandler.getContentImg(friendsMsg.CONTENT);
						// Own rows use the current user's avatar and the name just chosen.
						SendChatPanel sendChatPanel = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Img), nick, contentImg, "");
						sendChatPanel.Uid = friendsMsg.OBJID.ToString();
						sendChatPanel.OnShowPic += this.chatPanel_OnShowPic;
						sendChatPanel.Anchor = AnchorStyles.Right;
						this.tableLayoutPanel1.Controls.Add(sendChatPanel, 0, postion);
						this.controlheight += sendChatPanel.Height;
					}
					else if (friendsMsg.MSGTYPE == 1)
					{
						if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
						{
							friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
						}
						string text = friendsMsg.CONTENT;
						PrivateFontCollection pfc = new PrivateFontCollection();
						// The font rule is the same as in AddFriendMsg: 16 px default, script
						// fonts for the listed languages.
						Font font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
						try
						{
							LangeuageEnum lag = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
							LangeuageEnum lagCur = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);

							if (isTransate)
							{
								if (lagCur == lag)
								{
									if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
										friendsMsg.TRANSLATIONCONTENT = text22;
									}
									if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										if (lag == LangeuageEnum.Chinese)
										{
											lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
										}
										text += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
									}
								}
								else
								{
									if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
										friendsMsg.TRANSLATIONCONTENT = text22;
									}
									if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										if (lag == LangeuageEnum.Chinese)
										{
											lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
										}
										text = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + text;
									}
								}
							}

							if (lag == LangeuageEnum.Chinese)
							{
								lag = lagCur;
							}

							switch (lag)
							{
								case LangeuageEnum.Tibetan:
								{
									pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
								case LangeuageEnum.Mongolian:
								{
									pfc.AddFontFile("FZMWBTOT_Uni.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 17f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
								case LangeuageEnum.Uyghur:
								case LangeuageEnum.Kazakh:
								{
									pfc.AddFontFile("ALKATIP Basma.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
							}
						}
						catch (Exception e)
						{
							IMLog.Log.Error("语言翻译异常", e);
						}
						// Own text rows are built with the chosen font and no picture.
						SendChatPanel sendChatPanel2 = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Img), nick,null, text,font);
						sendChatPanel2.Uid = friendsMsg.OBJID.ToString();
						sendChatPanel2.OnShowPic += this.chatPanel_OnShowPic;
						sendChatPanel2.Anchor = AnchorStyles.Right;
						this.tableLayoutPanel1.Controls.Add(sendChatPanel2, 0, postion);
						this.controlheight += sendChatPanel2.Height;
					}
					else if (friendsMsg.MSGTYPE == 4)
					{
						// Own file rows load the avatar with VarType.Group, unlike own picture and
						// text rows.
						fileSendChatPanel fileSendChatPanel = new fileSendChatPanel(friendsMsg.CONTENT, MsgType.Send, FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.Group), nick);
						fileSendChatPanel.Uid = friendsMsg.OBJID.ToString();
						fileSendChatPanel.OnShowPic += this.chatPanel_OnShowPic;
						fileSendChatPanel.Anchor = AnchorStyles.Right;
						this.tableLayoutPanel1.Controls.Add(fileSendChatPanel, 0, postion);
						this.controlheight += fileSendChatPanel.Height;
					}
				}
				else
				{
					// The sender is looked up as a member of this group, with 0 as the third
					// argument.
					GroupMember listGroupId = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentGroups.GID, friendsMsg.FROMID, 0);
					// Senders who are not active members of this group are skipped, and no row is
					// added.
					if (listGroupId == null)
					{
						return;
					}
					UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(listGroupId.USERID);
					if (userRemarkid != null)
					{
						// The remark replaces the nickname only on this loaded member object.
						listGroupId.NICK = userRemarkid.NICK;
					}

					// The sender's user row supplies the avatar of every received row below.
					User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(listGroupId.USERID);
					if (friendsMsg.MSGTYPE == 2)
					{
						// Received group pictures use getContentImg without a size, unlike
						// one-to-one pictures, which are scaled to SysHandler.fileSize.
						ReseaveChatPanel reseaveChatPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Reseave, FileHandler.GetImg(user.AVATARD, VarType.Img), listGroupId.NICK, FileHandler.getContentImg(friendsMsg.CONTENT), "");
						reseaveChatPanel.Uid = friendsMsg.OBJID.ToString();
						reseaveChatPanel.OnShowPic += this.chatPanel_OnShowPic;
						// Only received group rows raise OnUCShowInfo, which opens the sender's
						// profile.
						reseaveChatPanel.OnUCShowInfo += this.chatPanel_OnUCShowInfo;
						reseaveChatPanel.Anchor = AnchorStyles.Left;
						// The height is added before the row is placed, unlike the own-message
						// branch.
						this.controlheight += reseaveChatPanel.Height;
						this.tableLayoutPanel1.Controls.Add(reseaveChatPanel, 0, postion);
						this.ucpanelhashtable.Add(friendsMsg.OBJID, reseaveChatPanel);
					}
					else if (friendsMsg.MSGTYPE == 1)
					{
						// Here "mb" is checked before use, so JSON without it keeps CONTENT
						// instead of throwing.
						if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT) && (JObject.Parse(friendsMsg.JSONCONTENT)["mb"] != null))
						{
							friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
						}
						string text2 = friendsMsg.CONTENT;
						PrivateFontCollection pfc = new PrivateFontCollection();
						Font font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
						try
						{
							LangeuageEnum lag = LanguageChange.getLanguageFromText(friendsMsg.CONTENT, LangeuageEnum.Chinese);
							LangeuageEnum lagCur = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);

							if (isTransate)
							{
								if (lagCur == lag)
								{
									if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
										friendsMsg.TRANSLATIONCONTENT = text22;
									}
									// Unlike the one-to-one branches, a non-empty translation
									// always decides the font here, even when the original's
									// language was detected.
									if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
										text2 += SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
									}
								}
								else
								{
									if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										string text22 = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
										friendsMsg.TRANSLATIONCONTENT = text22;
									}
									if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
									{
										lag = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
										text2 = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + text2;
									}
								}
							}

							if (lag == LangeuageEnum.Chinese)
							{
								lag = lagCur;
							}
							switch (lag)
							{
								case LangeuageEnum.Tibetan:
								{
									pfc.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
								case LangeuageEnum.Mongolian:
								{
									pfc.AddFontFile("FZMWBTOT_Uni.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 17f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
								case LangeuageEnum.Uyghur:
								case LangeuageEnum.Kazakh:
								{
									pfc.AddFontFile("ALKATIP Basma.ttf");
									FontFamily ff = pfc.Families[0];
									font = new Font(ff, 12f, FontStyle.Regular, GraphicsUnit.Point);
									break;
								}
							}
						}
						catch (Exception e)
						{
							IMLog.Log.Error("语言翻译异常", e);
						}
						// Received text rows show the member's nickname, or the remark set on the
						// member object above.
						ReseaveChatPanel reseaveChatPanel2 = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.Reseave, FileHandler.GetImg(user.AVATARD, VarType.Img), listGroupId.NICK,null, text2,font);
						reseaveChatPanel2.Uid = friendsMsg.OBJID.ToString();
						reseaveChatPanel2.OnShowPic += this.chatPanel_OnShowPic;
						reseaveChatPanel2.OnUCShowInfo += this.chatPanel_OnUCShowInfo;
						// Received group text rows get 10 px extra height, and controlheight
						// includes it.
						reseaveChatPanel2.Height = reseaveChatPanel2.Height + 10;
						reseaveChatPanel2.Anchor = AnchorStyles.Left;
						this.tableLayoutPanel1.Controls.Add(reseaveChatPanel2, 0, postion);
						this.controlheight += reseaveChatPanel2.Height;

					}
					else if (friendsMsg.MSGTYPE == 4)
					{
						// Group file rows share fileDown and the MID key with one-to-one file
						// rows, so dlg_ondownfile finds them the same way.
						var fileReseaveChatPanel = new FileReseaveChatPanel(friendsMsg.CONTENT, FileHandler.GetImg(user.AVATARD, VarType.Group), listGroupId.NICK, friendsMsg.ISDOWN == 1);
						fileReseaveChatPanel.Uid = friendsMsg.MID.ToString();
						fileReseaveChatPanel.filepath = friendsMsg.TRANSLATIONCONTENT;
						fileReseaveChatPanel.onDownFileSucess += fileReseaveChatPanel_onDownFileSucess;
						// As in AddFriendMsg, a second Add with the same MID throws, and here the
						// outer catch logs it.
						fileDown.Add(friendsMsg.MID.ToString(), fileReseaveChatPanel);
						fileReseaveChatPanel.Anchor = (AnchorStyles.Left);
						this.tableLayoutPanel1.Controls.Add(fileReseaveChatPanel, 0, postion);
					}
					else if (friendsMsg.MSGTYPE == 5)
					{
						VIReseaveChatPanel fileReseaveChatPanel = new VIReseaveChatPanel(friendsMsg, FileHandler.GetImg(user.AVATARD, VarType.Group), listGroupId.NICK, friendsMsg.ISDOWN == 1);
						fileReseaveChatPanel.Uid = friendsMsg.MID.ToString();
						fileReseaveChatPanel.filepath = friendsMsg.TRANSLATIONCONTENT;
						fileReseaveChatPanel.onDownFileSucess += fileReseaveChatPanel_onDownFileSucess;
						fileDown.Add(friendsMsg.MID.ToString(), fileReseaveChatPanel);
						fileReseaveChatPanel.Anchor = (AnchorStyles.Left);
						this.tableLayoutPanel1.Controls.Add(fileReseaveChatPanel, 0, postion);
					}
				}
				// Remembers the id of the last row added.
				this.objid = friendsMsg.OBJID;
				this.tableLayoutPanel1.AutoScrollPosition = new Point(0, this.controlheight);
				// Same STAT write-back as in AddFriendMsg, against the group message table.
				if (!friendsMsg.STAT.Equals("0") || string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
				{
					try
					{
						friendsMsg.STAT = "0";
						IMTalkDBDAO.BizDb.BeginTransaction();
						IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(friendsMsg);
						IMTalkDBDAO.BizDb.CommitTransaction();
					}
					catch (Exception)
					{
						IMTalkDBDAO.BizDb.RollbackTransaction();
					}
					finally
					{
						IMTalkDBDAO.BizDb.ReleaseTransaction();
					}		
				}
				try
				{
					// Group pictures go through the same download queue as one-to-one pictures.
					// They use usertype 13 instead of 12 and are keyed by MID instead of OBJID.
					if (friendsMsg.MSGTYPE == 2 && friendsMsg.ISDOWN == 0)
					{
						Hashtable uploadfileHashtable = new Hashtable();
						// The picture name again comes from "mb" of the stored JSON. Without it
						// the parse throws and the empty catch skips the queueing.
						uploadfileHashtable.Add("fu", (JObject.Parse(friendsMsg.JSONCONTENT)["mb"]).ToString());
						uploadfileHashtable.Add("futype", 1);
						uploadfileHashtable.Add("usertype", (int)userType.group);
						uploadfileHashtable.Add("msgid", friendsMsg.MID);
						DownFileTask.downfileQueue.Enqueue(uploadfileHashtable);
					}
				}
				catch (Exception)
				{
				}
			}
			catch (Exception e)
			{
				// Any exception, including one from a null group, is logged and not rethrown, so
				// callers carry on.
				IMLog.Log.Error("加载数据异常", e);
			}
		}

		/// <summary>
		/// Maps a message to its sender, shows the sender's profile modally, then refreshes the
		/// member entry if the sender is a friend.
		/// </summary>
		private void chatPanel_OnUCShowInfo(string uid)
		{
			GmGid msgObj = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);
			// uid is reused: it arrives as the message OBJID and becomes the sender's id.
			uid = msgObj.FROMID.ToString();
			// The profile is modal, so the remark read below sees any change made in it.
			new DlgUserInfo(uid).ShowDialog();
			User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
			UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(uid));
			string text = user.NICK;
			if (userRemarkid != null)
			{
				text = userRemarkid.NICK;
			}
			// The member row is looked up in the open group by the user's UID.
			GroupMember listGroupId = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(this.groups.GID, Convert.ToInt32(user.UID));
			// The avatar path comes from the member's user row.
			User user2 = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(listGroupId.USERID);
			string imgpath = FileHandler.GetImgPath(user2.AVATARD, VarType.Img);
			ContextUser friend = new ContextUser(user.UID.ToString(), "", text, listGroupId.GROUPID.ToString(), "", imgpath, "")
			{
				UserStatus = UserStatus.Online
			};
			// The entry is rebuilt only if the sender is a friend after the dialog closed.
			Friends friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(listGroupId.USERID);
			if (friendForID != null)
			{
				// delUserItem returns -1, so the member entry is rebuilt through AddUserItem.
				int num = this.delUserItem(friend);
				if (num == -1)
				{
					this.AddUserItem(friend);
					return;
				}
				this.insertUserItem(num, friend);
			}
		}

		/// <summary>
		/// Same steps as the one-argument version, but the group comes from the caller instead of
		/// the groups field.
		/// </summary>
		private void chatPanel_OnUCShowInfo(string uid,Groups currentid)
		{
			GmGid msgObj = IMTalkDBDAO.BizDb.DaoGmGid.getMsgObj(uid);
			uid = msgObj.FROMID.ToString();
			new DlgUserInfo(uid).ShowDialog();
			User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(uid));
			UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(uid));
			string text = user.NICK;
			if (userRemarkid != null)
			{
				text = userRemarkid.NICK;
			}
			GroupMember listGroupId = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(currentid.GID, Convert.ToInt32(user.UID));
			User user2 = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(listGroupId.USERID);
			string imgpath = FileHandler.GetImgPath(user2.AVATARD, VarType.Img);
			ContextUser friend = new ContextUser(user.UID.ToString(), "", text, listGroupId.GROUPID.ToString(), "", imgpath, "")
			{
				UserStatus = UserStatus.Online
			};
			Friends friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(listGroupId.USERID);
			if (friendForID != null)
			{
				int num = this.delUserItem(friend);
				if (num == -1)
				{
					this.AddUserItem(friend);
					return;
				}
				this.insertUserItem(num, friend);
			}
		}

		/// <summary>
		/// Builds a member entry and stores it in clsiLst. It returns -1 on every path, including
		/// when it fails.
		/// </summary>
		private int delUserItem(ContextUser friend)
		{
			try
			{
			  Image image = null;
			  image = FileHandler.GetImg(friend.Imgpath, VarType.Img);
			  // Account text falls back to the phone number when ACC is empty.
			  User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
			  string text = user.ACC;
			  if (string.IsNullOrEmpty(user.ACC))
			  {
				  text = user.PHONE;
			  }
			  // The entry goes into clsiLst only. groupMemberLstBox is left as it is.
			  ChatListSubItem chatListSubItem = new ChatListSubItem(friend.UserID, "", friend.Name, friend.Signature, ChatListSubItem.UserStatus.MyOffLine, image);
			  chatListSubItem.Tag = friend;
			  this.clsiLst.Add(chatListSubItem);
			  return -1;
			}
			catch (Exception ex)
			{
				IMLog.Log.Error("好友删除失败", ex);
				return -1;
			}
		}

		/// <summary>
		/// Builds an entry that shows the account (or phone when the account is empty) and stores
		/// it in clsiLst only.
		/// </summary>
		private void insertUserItem(int postion, ContextUser friend)
		{
			Image image = null;
			image = FileHandler.GetImg(friend.Imgpath, VarType.Img);
			string text = "";
			User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(friend.UserID));
			text = user.ACC;
			if (string.IsNullOrEmpty(user.ACC))
			{
				text = user.PHONE;
			}
			// Only this builder passes the account or phone as the second argument.
			ChatListSubItem chatListSubItem = new ChatListSubItem(friend.UserID, text, friend.Name, friend.Signature, ChatListSubItem.UserStatus.MyOffLine, image);
			chatListSubItem.Tag = friend;
			this.clsiLst.Add(chatListSubItem);
		}

		/// <summary>
		/// Attached to RecentChat in init. Its body is empty.
		/// </summary>
		private void recentListBox1_UserDoubleClicked(string unitID, bool isGroup)
		{
		}

		/// <summary>
		/// Attached to RecentChat in init. Its body is empty.
		/// </summary>
		private void recentlsb_DeleteRecordClicked(string obj1, bool obj2)
		{
		}

		/// <summary>
		/// Shared by both title-bar icons: entering turns the hovered box red.
		/// </summary>
		private void PBClose_MouseEnter(object sender, EventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			pictureBox.BackColor = Color.Red;
		}

		/// <summary>
		/// Leaving restores the transparent background of whichever icon was hovered.
		/// </summary>
		private void PBClose_MouseLeave(object sender, EventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			pictureBox.BackColor = Color.Transparent;
		}

		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button starts a drag.
			if (MouseButtons.Left != e.Button)
			{
				return;
			}
			Point point;
			if (sender is Label)
			{
				point = ((Label)sender).PointToScreen(e.Location);
				// The offset is the cursor's distance from the window's top-left corner, kept so
				// dragging does not make the window jump. For the label, e.Location is relative to
				// the label and is converted through it.
				this.offset = new Point(point.X - base.Left, point.Y - base.Top);
				return;
			}
			// For panel1 and RecentChat, e.Location is converted through the window's own
			// PointToScreen.
			point = base.PointToScreen(e.Location);
			this.offset = new Point(point.X - base.Left, point.Y - base.Top);
		}

		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{
			// Moves the window only while the left button is held.
			if (MouseButtons.Left != e.Button)
			{
				return;
			}
			Point point;
			if (sender is Label)
			{
				point = Control.MousePosition;
				// The window is moved so the cursor keeps the offset taken on mouse down. For
				// example, with offset (40,10) and the cursor at (500,300), the window goes to
				// (460,290).
				base.Location = new Point(point.X - this.offset.X, point.Y - this.offset.Y);
				return;
			}
			// The label branch and this one compute the same location from the screen cursor and
			// offset.
			point = Control.MousePosition;
			base.Location = new Point(point.X - this.offset.X, point.Y - this.offset.Y);
		}

		private void PBClose_Click(object sender, EventArgs e)
		{
			// The close event is raised after Dispose, so handlers must not touch this window's
			// controls.
			base.Dispose();
			this.onChatFrmCloss();
		}

		private void PBMin_Click(object sender, EventArgs e)
		{
			// Minimises without disposing, so the loaded chat and its state are kept.
			base.WindowState = FormWindowState.Minimized;
		}

		private void gbtnClose_Click(object sender, EventArgs e)
		{
			// Same order as the title-bar close: Dispose first, then notify listeners.
			base.Dispose();
			this.onChatFrmCloss();
		}

		private void gbtnSend_Click(object sender, EventArgs e)
		{
			// The friend chat is checked first. Group text goes to savemsg.
			if (this.friends != null)
			{
				this.FriendsSendMsg();
				return;
			}
			if (this.groups != null)
			{
				// Nothing happens when neither a friend nor a group is open.
				this.savemsg();
			}
		}

		/// <summary>
		/// Sends the typed text to the group. The message is stored with STAT "2" and shown at
		/// once; filesend sends it on a background thread.
		/// </summary>
		private void savemsg()
		{
			this.gmgidmsg = new GmGid();
			// The text is read as it is, with no trimming, so only a truly empty box is ignored.
			this.gmgidmsg.CONTENT = this.chatBoxSend.Text;
			// Empty input is ignored, and gmgidmsg keeps this new empty object.
			if (String.IsNullOrEmpty(gmgidmsg.CONTENT))
			{
				return;
			}
			this.gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			// MID is a fresh random id, and OBJID below is the local row id.
			this.gmgidmsg.MID = LYUUID.randomUUID();
			this.gmgidmsg.MSGTYPE = 1;
			this.gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.gmgidmsg.CRTTIME = this.gmgidmsg.OCCTIME;
			this.gmgidmsg.SESSIONID = this.groups.GID;
			this.gmgidmsg.STAT = "2";
			this.gmgidmsg.TRADECODE = 2;
			// The group id is one more than the largest stored group id, the same rule as for
			// friend messages.
			this.gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
			// The counter goes up before the insert, so it counts the send even if the insert
			// rolls back.
			this.gmdMsgCount++;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.gmgidmsg.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = this.gmgidmsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = this.gmgidmsg.FROMID;
			sessionStat.MID = this.gmgidmsg.MID;
			sessionStat.MSGTYPE = this.gmgidmsg.MSGTYPE;
			sessionStat.SESSIONID = this.groups.GID;
			sessionStat.STAT = this.gmgidmsg.STAT;
			// Group sessions are stored with STYPE 2. initRecentChat reads any STYPE other than 1
			// as a group.
			sessionStat.STYPE = 2;
			sessionStat.TRADECODE = this.gmgidmsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				// Delete and insert of the session row and the message insert share one
				// transaction, as for friend messages.
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoGmGid.Insert(this.gmgidmsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception e)
			{
				Log.Error("数据插入错误", e);
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			this.fileTypeList.Clear();
			this.groupupdateid(this.gmgidmsg, this.tableLayoutPanel1.Controls.Count, this.groups);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			// The thread gets the message object itself, so a later send that replaces gmgidmsg
			// does not change what this thread sends.
			new Thread(new ParameterizedThreadStart(this.filesend)).Start(this.gmgidmsg);
		}

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="obj"></param>
		private void filesend(object obj)
		{
			try
			{
				GmGid gmGid = (GmGid)obj;
				string text = LYUUID.randomUUID();//OI，事件ID
				JObject jObject = new JObject();//事件头
				jObject.Add("oi", text);
				jObject.Add("cd", 51);//消息代码，群聊:51
				JObject jObject2 = new JObject();//事件体
				jObject2.Add("si", gmGid.SESSIONID);//会话ID
				// The target is the groups field's GID at the time the packet is built.
				jObject2.Add("tu", groups.GID);//目标ID
				
				if (gmGid.MSGTYPE == 2)
				{
					Hashtable uploadfileHashtable = new Hashtable();
					uploadfileHashtable.Add("filetype", "");
					// For pictures, the names come from the suoliePic and uploadurl fields as they
					// are when this thread runs, not from the message.
					uploadfileHashtable.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, suoliePic));
					uploadfileHashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable);
					DownFileTask.uploadfileEvent.Set();
					uploadresertevent.Reset();
					uploadresertevent.WaitOne(30000);

					Hashtable uploadfileHashtable2 = new Hashtable();
					uploadfileHashtable2.Add("filetype", "");
					uploadfileHashtable2.Add("pictype", "1");
					uploadfileHashtable2.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, gmGid.CONTENT));
					uploadfileHashtable2.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable2);
					DownFileTask.uploadfileEvent.Set();
					uploadabtevent.Reset();
					uploadabtevent.WaitOne(3000);

					jObject2.Add("mt", 2);
					JObject jObject3 = new JObject();
					jObject3.Add("ab", this.uploadurl);
					jObject3.Add("mb", this.suoliePic);
					jObject3.Add("ln", "hw");
					jObject2.Add("ms", jObject3);
					jObject.Add("ct", jObject2);
					// The stored JSON is the "ms" part only, as in friendssend.
					gmGid.JSONCONTENT = jObject3.ToString();
				}
				else if (gmGid.MSGTYPE == 1)
				{
					jObject2.Add("mt", 1);
					JObject jObject4 = new JObject();
					jObject4.Add("mb", gmGid.CONTENT);
					jObject4.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
					jObject2.Add("ms", jObject4);
					jObject.Add("ct", jObject2);
					gmGid.JSONCONTENT = jObject4.ToString();
				}
				else if (gmGid.MSGTYPE == 4)
				{
					DlgSendProessing dsp = new DlgSendProessing(gmGid.CONTENT);
					// The upload dialog blocks this thread until it closes. Its Fileurl gives "mb"
					// and, after the last '/', "ab".
					dsp.ShowDialog();

					// Reads the length of the local file named by CONTENT. FileInfo.Length throws
					// if it is missing, and the outer catch logs the send as failed.
					FileInfo finfo = new FileInfo(gmGid.CONTENT);

					jObject2.Add("mt", 4);
					JObject jObject6 = new JObject();

					jObject6.Add("mb", dsp.Fileurl);
					string[] spilts = dsp.Fileurl.Split('/');
					jObject6.Add("ab", spilts[spilts.Length - 1]);
					jObject6.Add("ln", "hw");
					// Here "fs" is the raw length in bytes. groupSend sends a size formatted by
					// convertFileSize.
					jObject6.Add("fs", finfo.Length);

					jObject2.Add("ms", jObject6);
					jObject.Add("ct", jObject2);

					gmGid.JSONCONTENT = jObject6.ToString();
				}
				DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jObject, null);
				dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
				dataPacketEncoder.setMessageID(text);
				DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
				if (dataPacketDecoder == null || dataPacketDecoder.getMessageType() != MessageType.PUBACK)
				{
					// Throwing here skips the STAT update, and the catch writes only a debug log.
					throw new IOException("服务器连接哪去了！");
				}
				if (!dataPacketDecoder.isEncrypt())
				{
					throw new IOException("必须加密，不加密关闭！");
				}
				JObject jObject7 = dataPacketDecoder.getJObject();
				// For group sends only an "ak" equal to "0" counts as accepted and moves STAT to
				// "1", as for one-to-one sends.
				if (jObject7["ak"] != null && jObject7["ak"].ToString().Equals("0"))
				{
					// Only an accepted reply changes STAT. Unlike friendssend, any other "ak" is
					// not shown to the user.
					gmGid.STAT = "1";
					try
					{
						IMTalkDBDAO.BizDb.BeginTransaction();
						IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gmGid);
						IMTalkDBDAO.BizDb.CommitTransaction();
					}
					catch (Exception)
					{
						IMTalkDBDAO.BizDb.RollbackTransaction();
					}
					finally
					{
						IMTalkDBDAO.BizDb.ReleaseTransaction();
					}
				}
				Console.WriteLine(jObject7);
			}
			catch (Exception)
			{
				Log.Debug("数据发送失败");
			}
		}

		private void groupMemberLstBox_DoubleClickSubItem(object sender, ChatListEventArgs e)
		{
			this.count++;
			// Only every second event is handled. The first call just counts and the second resets
			// the count and opens the profile.
			if (this.count == 1)
			{
				return;
			}
			this.count = 0;
			ChatListSubItem selectSubItem = e.SelectSubItem;
			// Tag holds the ContextUser set when the entry was built.
			ContextUser contextUser = (ContextUser)selectSubItem.Tag;
			bool flag = false;
			// The friend lookup here records the state before the dialog opens.
			Friends friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(contextUser.ID));
			if (friendForID != null)
			{
				flag = true;
			}
			// The profile dialog is modal. The remark and friend lookups that follow therefore see
			// any change made in it.
			new DlgUserInfo(contextUser.ID).ShowDialog();
			// The remark is read after the dialog, so a remark changed there is used.
			UserRemarks userRemarkid = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(Convert.ToInt32(contextUser.ID));
			string text = contextUser.Name;
			if (userRemarkid != null)
			{
				text = userRemarkid.NICK;
			}
			// The member row is read from the open group.
			GroupMember listGroupId = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(this.groups.GID, Convert.ToInt32(contextUser.ID));
			User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(listGroupId.USERID);
			string imgpath = FileHandler.GetImgPath(user.AVATARD, VarType.Img);
			ContextUser memberEntry = new ContextUser(contextUser.UserID.ToString(), "", text, listGroupId.GROUPID.ToString(), "", imgpath, "")
			{
				UserStatus = UserStatus.Online
			};
			// The second friend lookup gives the state after the dialog closed.
			friendForID = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(listGroupId.USERID);
			if (friendForID != null)
			{
				// delUserItem returns -1 on every path, so the member is re-added through
				// AddUserItem and the method returns.
				int num = this.delUserItem(memberEntry);
				if (num == -1)
				{
					this.AddUserItem(memberEntry);
					return;
				}
				this.insertUserItem(num, memberEntry);
				return;
			}
			// flag records whether the member was a friend before the dialog opened. It is used
			// when the member is no longer a friend after it closed.
			if (flag)
			{
				this.delUserItem(memberEntry);
			}
		}

		private void toolStripButton9_Click(object sender, EventArgs e)
		{
			// Group picture send. The chosen file's extension is recorded first so the saved copy
			// keeps it.
			if (this.friends == null && this.groups != null)
			{
				try
				{
					// A cancelled picker returns null, and nothing is stored or sent.
					string fileToOpen = FileHelper.GetFileToOpen2("请选择图片", null, new string[]
					{
                        ".jpg", 
                        ".bmp", 
                        ".png", 
                        ".gif"
					});
					if (fileToOpen == null)
					{
						return;
					}
					// Image.FromFile keeps the source file open for as long as the image lives.
					Image image = Image.FromFile(fileToOpen);
				  // The extension is taken from the chosen path without the dot, for example "jpg"
				  // from "a.jpg".
				  this.fileTypeList.Add(Path.GetExtension(fileToOpen).Replace(".", ""));
				  this.savepic(image);
				}
				catch (Exception e2)
				{
					Log.Error("选择图片异常", e2);
				}
			}
			else
			{
				try
				{
					// Pictures are not sent to a friend who has been removed.
					if (!isDelFriend())
					{
						MessageBox.Show("好友已经被删除，不能再发送消息！");
						return;
					}
					string fileToOpen2 = FileHelper.GetFileToOpen2("请选择图片", null, new string[]
					{
                        ".jpg", 
                        ".bmp", 
                        ".png", 
                        ".gif"
					});
					if (fileToOpen2 == null)
					{
						return;
					}
					Image image2 = Image.FromFile(fileToOpen2);
					this.fileTypeList.Add(Path.GetExtension(fileToOpen2).Replace(".", ""));
					// One-to-one pictures go through SendPic, after the removed-friend check
					// above.
					this.SendPic(image2);
				}
				catch (Exception ex)
				{
					Log.Error("选择图片异常", ex);
				}
			}
		}

		private void SendPic(Image img)
		{
			// "png" is appended, not prepended, so an extension added earlier by the picture
			// picker stays at index 0. For example, picking "a.jpg" gives ["jpg","png"] and the
			// file is saved as .jpg. Emoticons arrive with an empty list and are saved as .png.
			fileTypeList.Add("png");
			FriendMsg friendsMsg = new FriendMsg();
			// With a null image no file is saved and CONTENT stays unset, while uploadurl and
			// suoliePic keep the previous picture's names.
			if (img != null)
			{
				// Two fresh names, so the picture and its thumbnail never overwrite earlier files.
				string newFileName = LYUUID.randomUUID();
				if (fileTypeList.Count <= 0)
				{
					fileTypeList.Add("png");
				}
				// The full picture is saved under one new name and the thumbnail under a second.
				// CONTENT and uploadurl get the full picture's name, and suoliePic gets the
				// thumbnail's.
				FileHandler.saveHeaderImg(img, newFileName, fileTypeList[0]);
				string newFileName2 = LYUUID.randomUUID();
				SysHandler.GetPicThumbnail(Path.Combine(FileHandler.HeaderImagePath, newFileName + "." + fileTypeList[0]), Path.Combine(FileHandler.HeaderImagePath, newFileName2 + "." + fileTypeList[0]), 800, 600, 50);
				friendsMsg.CONTENT = newFileName + "." + fileTypeList[0];
				this.uploadurl = newFileName + "." + fileTypeList[0];
				this.suoliePic = newFileName2 + "." + fileTypeList[0];
			}
			friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			friendsMsg.MID = LYUUID.randomUUID();
			friendsMsg.MSGTYPE = 2;
			friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			friendsMsg.CRTTIME = friendsMsg.OCCTIME;
			friendsMsg.SESSIONID = this.friends.SESSIONID;
			friendsMsg.STAT = "2";
			friendsMsg.TRADECODE = 2;
			// OBJID follows the same rule as for text messages: one more than the value
			// getfriendmsgMax returns.
			friendsMsg.OBJID = IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.friends.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = friendsMsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = friendsMsg.FROMID;
			sessionStat.MID = friendsMsg.MID;
			sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
			sessionStat.SESSIONID = friendsMsg.SESSIONID;
			sessionStat.STAT = friendsMsg.STAT;
			sessionStat.STYPE = 1;
			sessionStat.TRADECODE = friendsMsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(friendsMsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			// Clearing the list stops this extension from being used for the next picture.
			this.fileTypeList.Clear();
			this.AddFriendMsg(friendsMsg, this.tableLayoutPanel1.Controls.Count, this.friends.FRIENDID);
			// friendssend reads the thumbnail name from this JSON, so it must be set before the
			// thread starts.
			friendsMsg.JSONCONTENT = new JObject(new JProperty("mb", this.suoliePic)).ToString();
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			this.isSend = true;
			// The thread gets this message object, so the picture name it uploads is fixed at this
			// point.
			new Thread(new ParameterizedThreadStart(this.friendssend)).Start(friendsMsg);
		}

		private void savepic(Image img)
		{
			// Same extension rule as SendPic: an extension added by the picker stays first, and
			// emoticons fall back to "png".
			fileTypeList.Add("png");
			// gmgidmsg is replaced by the new picture message, and groupSend receives this object.
			this.gmgidmsg = new GmGid();
			if (img != null)
			{
				if (this.fileTypeList.Count <= 0)
				{
					this.fileTypeList.Add("png");
				}
				string newFileName = LYUUID.randomUUID();
				// The full picture is saved under the first name with the extension at index 0.
				FileHandler.saveHeaderImg(img, newFileName, this.fileTypeList[0]);
				// CONTENT holds the full picture's file name, and groupSend uploads it from
				// HeaderImagePath.
				this.gmgidmsg.CONTENT = newFileName + "." + this.fileTypeList[0];
				string newFileName2 = LYUUID.randomUUID();
				SysHandler.GetPicThumbnail(Path.Combine(FileHandler.HeaderImagePath, newFileName + "." + this.fileTypeList[0]), Path.Combine(FileHandler.HeaderImagePath, newFileName2 + "." + this.fileTypeList[0]), 800, 600, 50);
				this.uploadurl = newFileName + "." + this.fileTypeList[0];
				this.suoliePic = newFileName2 + "." + this.fileTypeList[0];
			}
			this.gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			this.gmgidmsg.MID = LYUUID.randomUUID();
			this.gmgidmsg.MSGTYPE = 2;
			this.gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.gmgidmsg.CRTTIME = this.gmgidmsg.OCCTIME;
			this.gmgidmsg.SESSIONID = this.groups.GID;
			this.gmgidmsg.STAT = "2";
			this.gmgidmsg.TRADECODE = 2;
			this.gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
			// Picture sends count in gmdMsgCount like text sends.
			this.gmdMsgCount++;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.gmgidmsg.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = this.gmgidmsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = this.gmgidmsg.FROMID;
			sessionStat.MID = this.gmgidmsg.MID;
			sessionStat.MSGTYPE = this.gmgidmsg.MSGTYPE;
			sessionStat.SESSIONID = this.groups.GID;
			sessionStat.STAT = this.gmgidmsg.STAT;
			sessionStat.STYPE = 2;
			sessionStat.TRADECODE = this.gmgidmsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				// The picture message is inserted in the same transaction as its session row.
				IMTalkDBDAO.BizDb.DaoGmGid.Insert(this.gmgidmsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception e)
			{
				Log.Error("数据插入错误", e);
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			this.fileTypeList.Clear();
			this.groupupdateid(this.gmgidmsg, this.tableLayoutPanel1.Controls.Count, this.groups);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			// Pictures go through groupSend rather than filesend.
			new Thread(new ParameterizedThreadStart(this.groupSend)).Start(this.gmgidmsg);
		}

		/// <summary>
		/// Group send for pictures and files. It builds the same packet shape as filesend with "cd"
		/// 51, target the group id.
		/// </summary>
		private void groupSend(object obj)
		{
			try
			{
				GmGid gmGid = (GmGid)obj;
				string text = LYUUID.randomUUID();
				JObject jObject = new JObject();
				jObject.Add("oi", text);
				jObject.Add("cd", 51);
				JObject jObject2 = new JObject();
				jObject2.Add("si", gmGid.SESSIONID);
				// The target is the groups field's GID when the packet is built.
				jObject2.Add("tu", this.groups.GID);
				if (gmGid.MSGTYPE == 2)
				{
					Hashtable uploadfileHashtable = new Hashtable();
					uploadfileHashtable.Add("filetype", "");
					// As in filesend, the picture names come from the suoliePic and uploadurl
					// fields at the time this thread reads them.
					uploadfileHashtable.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, suoliePic));
					uploadfileHashtable.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable);
					DownFileTask.uploadfileEvent.Set();
					uploadresertevent.Reset();
					// Waits up to 30 s for the thumbnail and then up to 3 s for the full picture,
					// as in friendssend. The packet is sent after either a signal or a timeout.
					uploadresertevent.WaitOne(30000);

					Hashtable uploadfileHashtable2 = new Hashtable();
					uploadfileHashtable2.Add("filetype", "");
					uploadfileHashtable2.Add("pictype", "1");
					uploadfileHashtable2.Add("filepath", Path.Combine(IMSys.FileHandler.HeaderImagePath, gmGid.CONTENT));
					uploadfileHashtable2.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					DownFileTask.uploadfile.Enqueue(uploadfileHashtable2);
					DownFileTask.uploadfileEvent.Set();
					uploadabtevent.Reset();
					uploadabtevent.WaitOne(3000);

					jObject2.Add("mt", 2);
					JObject jObject3 = new JObject();
					jObject3.Add("ab", this.uploadurl);
					jObject3.Add("mb", this.suoliePic);
					jObject3.Add("ln", "hw");
					jObject2.Add("ms", jObject3);
					jObject.Add("ct", jObject2);
					// The stored JSON is the "ms" part, as in the other send threads.
					gmGid.JSONCONTENT = jObject3.ToString();
				}
				else if (gmGid.MSGTYPE == 4)
				{
					DlgSendProessing dsp = new DlgSendProessing(gmGid.CONTENT);
					dsp.ShowDialog();
					FileInfo finfo = new FileInfo(gmGid.CONTENT);

					jObject2.Add("mt", 4);
					JObject jObject3 = new JObject();
					jObject3.Add("mb", dsp.Fileurl);
					var strarray = dsp.Fileurl.Split(new char[] { '/' });
					// "ab" is the last '/' segment of the uploaded file's address. For example,
					// "a/b/c.txt" gives "c.txt".
					jObject3.Add("ab", strarray[strarray.Length - 1]);
					// For files, "ln" here is the user's LANGUAGE, whereas friendssend sends "hw".
					jObject3.Add("ln", IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
					jObject3.Add("fs", SysHelp.convertFileSize(finfo.Length));

					jObject2.Add("ms", jObject3);
					jObject.Add("ct", jObject2);

					// "fs" here is the size formatted by convertFileSize, unlike filesend.
					gmGid.JSONCONTENT = jObject3.ToString();

				}
				else if (gmGid.MSGTYPE == 1)
				{
					jObject2.Add("mt", 1);
					JObject jObject4 = new JObject();
					// Text sent this way carries only "mb", with no "ln".
					jObject4.Add("mb", gmGid.CONTENT);
					jObject2.Add("ms", jObject4);
					jObject.Add("ct", jObject2);
					gmGid.JSONCONTENT = jObject4.ToString();
				}
				DataPacketEncoder dataPacketEncoder = new DataPacketEncoder(MessageType.PUBLISH, false, jObject, null);
				dataPacketEncoder.encode(MessageDispatcher.imSession.getAesKey(), MessageDispatcher.imSession.getAesIV(), MessageDispatcher.imSession.getAesIV());
				dataPacketEncoder.setMessageID(text);
				DataPacketDecoder dataPacketDecoder = MessageDispatcher.transMessage(dataPacketEncoder);
				if (dataPacketDecoder == null || dataPacketDecoder.getMessageType() != MessageType.PUBACK)
				{
					throw new IOException("服务器连接哪去了！");
				}
				if (!dataPacketDecoder.isEncrypt())
				{
					throw new IOException("必须加密，不加密关闭！");
				}
				JObject jObject5 = dataPacketDecoder.getJObject();
				// Same accept rule as filesend. A rejected send is not shown to the user.
				if (jObject5["ak"] != null && jObject5["ak"].ToString().Equals("0"))
				{
					gmGid.STAT = "1";
					try
					{
						IMTalkDBDAO.BizDb.BeginTransaction();
						IMTalkDBDAO.BizDb.DaoGmGid.updateForUUid(gmGid);
						IMTalkDBDAO.BizDb.CommitTransaction();
					}
					catch (Exception)
					{
						IMTalkDBDAO.BizDb.RollbackTransaction();
					}
					finally
					{
						IMTalkDBDAO.BizDb.ReleaseTransaction();
					}
				}
				Console.WriteLine(jObject5);
			}
			catch (Exception)
			{
				Log.Debug("数据发送失败");
			}
		}

		private void toolStripButton8_Click(object sender, EventArgs e)
		{
			System.Drawing.Point location;
			Point p2 = Control.MousePosition;//Control.MousePosition为屏幕坐标
			// Opens the emoticon panel 5 px right of the cursor with its bottom edge at the
			// cursor's height. Each click toggles it.
			location = new Point(p2.X+5, Control.MousePosition.Y - this.emotionForm.Height);

			this.emotionForm.Location = location;
			//设置表情窗体为显示或隐藏
			this.emotionForm.Visible = !this.emotionForm.Visible;
		}

		private void toolStripButton11_Click(object sender, EventArgs e)
		{
			this.beginspeak();
		}

		/// <summary>
		/// True while dictation runs. beginspeak sets it on start and clears it on stop, and
		/// speakCall reads it.
		/// </summary>
		private bool begin;

		/// <summary>
		/// 抓起用户录音
		/// </summary>
		private bool beginspeak()
		{

			try
			{
				// Only friend chats check for removal. Group chats start at once.
				if (this.friends != null && !isDelFriend())
				{
					MessageBox.Show("好友已经被删除，不能再发送消息！");
					return false;
				}
				if (!begin)
				{
					toolStripButton1.ToolTipText = "录音";
					// Each handler is removed before it is added, so starting again never attaches
					// a handler twice.
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError -= FriendsChat_OnCallback_Fenvovio_RecorderEventError;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish -= FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess -= FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange -= FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording -= FriendsChat_OnCallback_Fenvovio_RecorderRecording;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventError += FriendsChat_OnCallback_Fenvovio_RecorderEventError;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogFinish += FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventRecogProcess += FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderEventStateChange += FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange;
					hciOperation.getHciOperation().OnCallback_Fenvovio_RecorderRecording += FriendsChat_OnCallback_Fenvovio_RecorderRecording;
					// The recorder is set up anew on every start.
					int recorderinitresult = hciOperation.getHciOperation().InitRecorder();
					// A non-zero result from InitRecorder means it did not start, and begin stays
					// false.
					if (recorderinitresult != 0)
					{
						return false;
					}
					// Dictation runs with hciHander.freeTalk.
					recorderinitresult = hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
					// The call button is disabled while recording and enabled again on stop.
					btnCall.Enabled = false;
					btnCall.Image = Resources.hujiaojueju;
					// begin stays true until the next call stops the recorder.
					begin = true;
					// The pause icon shows that a second click will stop recording.
					toolStripButton1.Image = Resources.control_pause_blue;
					toolStripButton1.Invalidate();
					return true;
				}
				// A call while running stops the recorder and restores the buttons.
				toolStripButton1.ToolTipText = "停止";
				hciOperation.getHciOperation().endRecorder();
				btnCall.Image = Resources.hujiao;
				btnCall.Enabled = true;
				begin = false;
				toolStripButton1.Image = Resources.语音;
				return true;

			}
			catch (Exception)
			{
				// Any exception reports false to the caller.
				return false;
			}
		}

		/// <summary>
		/// Empty handler, so volume updates are ignored.
		/// </summary>
		private void FriendsChat_OnCallback_Fenvovio_RecorderRecording(int nVolume, int pUsrParam)
		{
		}

		/// <summary>
		/// The recorder states are only written to the console. Any code not listed is ignored.
		/// </summary>
		private void FriendsChat_OnCallback_Fenvovio_RecorderEventStateChange(int recorderEvent, int pUsrParam)
		{
			if (recorderEvent == 5)
			{
				// Only codes 0, 5, 6, 7 and 8 write anything.
				Console.WriteLine("开始识别");
				return;
			}
			if (recorderEvent == 0)
			{
				Console.WriteLine("开始录音...");
				return;
			}
			if (recorderEvent == 6)
			{
				Console.WriteLine("识别完成...");
				return;
			}
			// Codes 7 and 8 both report a recording error, and recording is not restarted here.
			if (recorderEvent == 7 || recorderEvent == 8)
			{
				Console.WriteLine("录音错误，停止录音！<<<<<<<<<<<<<<<<<");
			}
		}

		/// <summary>
		/// Empty handler, so partial results are ignored.
		/// </summary>
		private void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogProcess(int eRecorderEvent, string pszResult, int pUsrParam)
		{
		}

		private void FriendsChat_OnCallback_Fenvovio_RecorderEventRecogFinish(int eRecorderEvent, string pszResult, int pUsrParam)
		{
			try
			{

				SafeInvoke safeInvoke = delegate()
				{
					// The result string is converted through SysHelp._10StrToBytes and read as
					// UTF-8 before it is parsed.
					string s = Encoding.UTF8.GetString(SysHelp._10StrToBytes(pszResult));
					// GetJosn parses the text into items whose values make up the message.
					hciResult josn = hciHander.GetJosn(s);
					string text = "";
					// Every recognised item is joined in order into one message.
					for (int i = 0; i < josn.items.Count; i++)
					{
						text += josn.items[i].value;
					}
					// Nothing recognised: recording restarts and nothing is sent.
					if (text.Equals(""))
					{
						hciOperation.getHciOperation().beginRecorder(hciHander.freeTalk);
						return;
					}
					if (this.friends != null)
					{

						// The recognised text goes to the overloads that take it as an argument
						// instead of reading the input box.
						this.FriendsSendMsg(text);

					}
					else
					{
						if (this.groups == null)
						{
							return;
						}
						this.savemsg(text);
					}
				};
				// Sending touches controls, so it is queued onto the window's own thread.
				this.BeginInvoke(safeInvoke);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Group send for recognised speech. There is no empty check here, because the caller
		/// already skipped empty results.
		/// </summary>
		private void savemsg(string context)
		{
			this.gmgidmsg = new GmGid();
			// The recognised text is used as it is.
			this.gmgidmsg.CONTENT = context;
			this.gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			this.gmgidmsg.MID = LYUUID.randomUUID();
			this.gmgidmsg.MSGTYPE = 1;
			this.gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.gmgidmsg.CRTTIME = this.gmgidmsg.OCCTIME;
			this.gmgidmsg.SESSIONID = this.groups.GID;
			this.gmgidmsg.STAT = "2";
			this.gmgidmsg.TRADECODE = 2;
			// OBJID follows the same rule as in savemsg.
			this.gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
			this.gmdMsgCount++;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.gmgidmsg.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = this.gmgidmsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = this.gmgidmsg.FROMID;
			sessionStat.MID = this.gmgidmsg.MID;
			sessionStat.MSGTYPE = this.gmgidmsg.MSGTYPE;
			sessionStat.SESSIONID = this.groups.GID;
			sessionStat.STAT = this.gmgidmsg.STAT;
			sessionStat.STYPE = 2;
			sessionStat.TRADECODE = this.gmgidmsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoGmGid.Insert(this.gmgidmsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception e)
			{
				Log.Error("数据插入错误", e);
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			this.fileTypeList.Clear();
			this.groupupdateid(this.gmgidmsg, this.tableLayoutPanel1.Controls.Count, this.groups);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			// Speech text goes through filesend, which sends the user's LANGUAGE as "ln".
			new Thread(new ParameterizedThreadStart(this.filesend)).Start(this.gmgidmsg);
		}

		/// <summary>
		/// One-to-one send for recognised speech. Unlike the typed version it does not check that
		/// the friend still exists.
		/// </summary>
		private void FriendsSendMsg(string context)
		{
			FriendMsg friendsMsg = new FriendMsg();
			// The recognised text is used as it is, already known to be non-empty.
			friendsMsg.CONTENT = context;
			friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			friendsMsg.MID = LYUUID.randomUUID();
			friendsMsg.MSGTYPE = 1;
			friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			friendsMsg.CRTTIME = friendsMsg.OCCTIME;
			friendsMsg.SESSIONID = this.friends.SESSIONID;
			friendsMsg.STAT = "2";
			friendsMsg.TRADECODE = 2;
			// OBJID follows the same rule as in FriendsSendMsg.
			friendsMsg.OBJID = IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.friends.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = friendsMsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = friendsMsg.FROMID;
			sessionStat.MID = friendsMsg.MID;
			sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
			sessionStat.SESSIONID = friendsMsg.SESSIONID;
			sessionStat.STAT = friendsMsg.STAT;
			sessionStat.STYPE = 1;
			sessionStat.TRADECODE = friendsMsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(friendsMsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			this.fileTypeList.Clear();
			this.AddFriendMsg(friendsMsg, this.tableLayoutPanel1.Controls.Count, this.friends.FRIENDID);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			this.isSend = true;
			// Sent by friendssend, like typed text.
			new Thread(new ParameterizedThreadStart(this.friendssend)).Start(friendsMsg);
		}

		/// <summary>
		/// Empty handler, so recorder errors are not handled here.
		/// </summary>
		private void FriendsChat_OnCallback_Fenvovio_RecorderEventError(int eRecorderEvent, int eErrorCode, int pUsrParam)
		{
		}

		private void toolStripButton10_Click(object sender, EventArgs e)
		{
			if (this.friends != null)
			{
				// Any file type is allowed.
				OpenFileDialog ofdFile = new OpenFileDialog();
				ofdFile.Multiselect = true;
				ofdFile.Title = "请选择文件";
				ofdFile.Filter = "所有文件(*.*)|*.*";
				if (ofdFile.ShowDialog() == DialogResult.OK)
				{
					// Only FileName, the first selected file, is sent even though several can be
					// picked.
					string fileName = ofdFile.FileName;
					this.friendsSendFile(ofdFile.FileName);
				}
			}
			else if (this.groups != null)
			{
				OpenFileDialog ofdFile = new OpenFileDialog();
				ofdFile.Multiselect = true;
				ofdFile.Title = "请选择文件";
				ofdFile.Filter = "所有文件(*.*)|*.*";

				if (ofdFile.ShowDialog() == DialogResult.OK)
				{
					string fileName = ofdFile.FileName;
					// Group files go to groupSendFile, only the first selected file.
					this.groupSendFile(ofdFile.FileName);
				}
			}
		}

		/// <summary>
		/// Stores and shows a file message (MSGTYPE 4, TRADECODE 4) whose CONTENT is the local
		/// path, then sends it on a background thread.
		/// </summary>
		private void groupSendFile(string filepath)
		{
			fileTypeList.Add("png");
			this.gmgidmsg = new GmGid();
			// CONTENT is the chosen file's local path. filesend opens the upload dialog for it and
			// reads its length.
			this.gmgidmsg.CONTENT = filepath;
			this.gmgidmsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			this.gmgidmsg.MID = LYUUID.randomUUID();
			this.gmgidmsg.MSGTYPE = 4;
			this.gmgidmsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.gmgidmsg.CRTTIME = this.gmgidmsg.OCCTIME;
			this.gmgidmsg.SESSIONID = this.groups.GID;
			this.gmgidmsg.STAT = "2";
			// Group files use TRADECODE 4, while one-to-one files keep 2.
			this.gmgidmsg.TRADECODE = 4;
			this.gmgidmsg.OBJID = IMTalkDBDAO.BizDb.DaoGmGid.GetGmGidMax() + 1;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.gmgidmsg.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = this.gmgidmsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = this.gmgidmsg.FROMID;
			sessionStat.MID = this.gmgidmsg.MID;
			sessionStat.MSGTYPE = this.gmgidmsg.MSGTYPE;
			sessionStat.SESSIONID = this.groups.GID;
			sessionStat.STAT = this.gmgidmsg.STAT;
			// STYPE 2, as for the other group sessions.
			sessionStat.STYPE = 2;
			sessionStat.TRADECODE = this.gmgidmsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoGmGid.Insert(this.gmgidmsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception e)
			{
				Log.Error("数据插入错误", e);
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			// The file row is shown through groupupdateid, as a sent file.
			this.fileTypeList.Clear();
			this.groupupdateid(this.gmgidmsg, this.tableLayoutPanel1.Controls.Count, this.groups);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			new Thread(new ParameterizedThreadStart(this.filesend)).Start(this.gmgidmsg);
		}

		/// <summary>
		/// Stores and shows a one-to-one file message. Its session row uses STYPE 4.
		/// </summary>
		private void friendsSendFile(string filepath)
		{
			FriendMsg friendsMsg = new FriendMsg();
			// CONTENT is the local path. friendssend uploads the file and reads its length.
			friendsMsg.CONTENT = filepath;
			friendsMsg.FROMID = IMSocketContext.GetCurrentUser.CurrentUser.UID;
			friendsMsg.MID = LYUUID.randomUUID();
			friendsMsg.MSGTYPE = 4;
			friendsMsg.OCCTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			friendsMsg.CRTTIME = friendsMsg.OCCTIME;
			friendsMsg.SESSIONID = this.friends.SESSIONID;
			friendsMsg.STAT = "2";
			friendsMsg.TRADECODE = 2;
			friendsMsg.OBJID = IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1;
			SessionStat sessionStat = IMTalkDBDAO.BizDb.DaoSessionStat.getSessionID(this.friends.SESSIONID);
			if (sessionStat == null)
			{
				sessionStat = new SessionStat();
			}
			sessionStat.CONTENT = friendsMsg.CONTENT;
			sessionStat.CRTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			sessionStat.FROMID = friendsMsg.FROMID;
			sessionStat.MID = friendsMsg.MID;
			sessionStat.MSGTYPE = friendsMsg.MSGTYPE;
			sessionStat.SESSIONID = friendsMsg.SESSIONID;
			sessionStat.STAT = friendsMsg.STAT;
			sessionStat.STYPE = 4;
			sessionStat.TRADECODE = friendsMsg.TRADECODE;
			sessionStat.UNREADCN = 0;
			try
			{
				IMTalkDBDAO.BizDb.BeginTransaction();
				IMTalkDBDAO.BizDb.DaoSessionStat.deleteSessionID(sessionStat.SESSIONID);
				IMTalkDBDAO.BizDb.DaoSessionStat.Insert(sessionStat);
				IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(friendsMsg);
				IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception)
			{
				IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			this.fileTypeList.Clear();
			this.AddFriendMsg(friendsMsg, this.tableLayoutPanel1.Controls.Count, this.friends.FRIENDID);
			this.chatBoxSend.Text = string.Empty;
			this.chatBoxSend.Focus();
			this.isSend = true;
			// friendssend handles MSGTYPE 4 through the upload dialog.
			new Thread(new ParameterizedThreadStart(this.friendssend)).Start(friendsMsg);
		}

		/// <summary>
		/// Call dialog opened by toolStripButton12_Click. It is set to null when that dialog
		/// returns Cancel.
		/// </summary>
		DlgCall dlgCall = null;

		private void toolStripButton12_Click(object sender, EventArgs e)
		{
			// The call dialog gets the open friend and is shown modally.
			dlgCall = new DlgCall(this.friends);
			if (dlgCall.ShowDialog() == DialogResult.Cancel)
			{
				// The reference is cleared on Cancel, so speakCall and closeCall do not close a
				// dialog that is already gone.
				dlgCall = null;
			}
		}

		/// <summary>
		/// Closes any open call dialog, then starts dictation if it is not already running.
		/// </summary>
		public void speakCall(int i)
		{
			try
			{
				if (dlgCall != null)
				{
					// The call dialog is closed first, so dictation starts with it gone.
					dlgCall.Close();
				}

				if (!begin)
				{
					// btnCall is disabled again here after beginspeak succeeds.
					if (beginspeak())
					{
						btnCall.Enabled = false;
					}
					else
					{
						// beginspeak returned false, for example when the recorder did not start.
						MessageBox.Show("已经被占用...");
					}
				}
			}
			catch (Exception)
			{ }

		}

		/// <summary>
		/// Closes the call dialog when one is open, tells the user, and re-enables the call button.
		/// </summary>
		public void closeCall()
		{
			try
			{
				if (dlgCall != null)
				{
					dlgCall.Close();
					// The notice is shown only when a dialog was open.
					MessageBox.Show("已经拒绝打招呼");
				}
				// The button is enabled again whether or not a dialog was open.
				btnCall.Enabled = true;
			}
			catch (Exception)
			{ }

		}

		/// <summary>
		/// Empty handler, so the more-messages button does nothing.
		/// </summary>
		private void toolStripButton13_Click(object sender, EventArgs e)
		{
		}
	}
}
