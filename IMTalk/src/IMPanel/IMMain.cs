/*
 * Declares the state of the main instant-messaging window as a partial Form that also serves as an
 * IHeadImageGetter. It holds the panels, list boxes, tool strips, context menu and send box that
 * make up the window. It also keeps fields for the current friend and group, the group's member
 * list, a blacklist, paging counters and two call dialogs. Two user32 imports and their constants
 * give native access to the window class style. The only behaviour is disposal, which releases the
 * components container before the base Form cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JustLib;
using JustLib.Controls;
using JustLib.UnitViews;
using IMTalk.Dlg;

namespace IMTalk.IMPanel
{
    public partial class IMMain : Form, IHeadImageGetter
    {
        /// <summary>
        /// Writes a value into the window class of hwnd and returns the previous one. With
        /// GCL_STYLE as nIndex it replaces the class style bits, which affects every window of that
        /// class, not just this form. The int signature carries 32-bit values.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClassLong", CharSet = CharSet.Auto)]
        public static extern int SetClassLong(IntPtr hwnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Reads the same class value. Taking the current style first and OR-ing a flag into it
        /// lets a style be added without clearing the bits already set.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClassLong", CharSet = CharSet.Auto)]
        public static extern int GetClassLong(IntPtr hwnd, int nIndex);

        private const int CS_DropSHADOW = 1;
        /// <summary>
        /// Index that makes GetClassLong and SetClassLong address the window class style rather
        /// than another class field.
        /// </summary>
        private const int GCL_STYLE = (-26);
        /// <summary>
        /// Container for designer components that need disposal; it can be null when none were
        /// added, which Dispose checks before using it.
        /// </summary>
        private IContainer components;

        private Panel panel1;
        private Panel panel2;
        private Button BtnTalk1;
        private Button BtnPerson1;
        private Panel pContactPerson;
        private Panel pimtalk;
        private UserListBox userlsb;
        private GroupListBox grouplsb;
        private Panel panel5;
        private ChatRecentListBox recentlsb;
        private CCWin.SkinControl.SkinToolStrip skToolMenu;
        private ToolStripButton toolStripButton8;
        private ToolStripButton toolStripButton9;
        private ToolStripSplitButton toolStripSplitButton6;
        private ToolStripButton toolStripButton10;
        private ToolStripButton toolStripButton1;
        private ToolStripButton btnCall;
        private ToolStripButton toolStripButton13;
        private Panel panel6;
        private Panel panel7;
        private Panel panel8;
        private Button gbtnSend;
        private TextBox chatBoxSend;
        private Panel panel10;
        private PictureBox PBMin;
        private PictureBox PBClose;
        private PictureBox picself;
        private PictureBox pictureBox1;
        private CCWin.SkinControl.SkinContextMenuStrip skinContextMenuStrip_main;
        private ToolStripMenuItem 创建群ToolStripMenuItem1;
        private ToolStripMenuItem 添加好友toolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem 个人资料ToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tspmenuInfo;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private ToolStripMenuItem 设置ToolStripMenuItem;
        private ToolStripMenuItem 审批ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem 消息ToolStripMenuItem;
        private Panel panel11;
        private Panel panel12;
        private Label lblTips;
        private Panel panel9;
        private CCWin.SkinControl.ChatListBox groupMemberLstBox;
        private CCWin.SkinControl.SkinToolStrip friendsstrip;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private CCWin.SkinControl.SkinToolStrip groupstrips;
        private ToolStripButton toolStripButton6;
        private ToolStripButton toolStripButton7;
        private ToolStripButton toolStripButton4;
        private SplitContainer splitContainer2;
        private TableLayoutPanel tableLayoutPanel2;
        private Button BtnTalk;
        private Panel panel13;
        private ToolStripButton toolStripSplitButton5;
        private ToolStripButton tssbtnDelMember;
        private Panel panel3;
        private Panel panel4;
        private Button BtnGroup;
        private Button BtnPerson;
        private CCWin.SkinControl.SkinTextBox stxtFriendid;
        private Button button1;
        private PictureBox pictureBox2;
        private Panel panel14;
        private Label lblgroupname;

        private List<IMTalkDB.DBObject.Blacklist> blacklst;
        private IMTalkDB.DBObject.Friends currentfrineds;
        private IMTalkDB.DBObject.Groups currentGroups;
        private EmotionForm emotionForm;
        private bool isKickingFlag;
        private DlgReceiveCall dlg;
        private MIVATIX.DBComm.DBObject.User user;
        private TableLayoutPanel tableLayoutPanel1;
        private bool isTransate;
        private List<IMTalkDB.DBObject.GroupMember> currentGroupsMemberLst;
        private int pageObjid;
        private int pagerecord;
        private int pageAllCount;
        private bool isemonte;
        private IMTalkDB.DBObject.GmGid gmgidmsg;
        private int gmdMsgCount;
        private bool isSend;
        private DlgCall dlgCall;
        private bool begin;
        private Point offset;
        private SearchFriends searchFriends;

        /// <summary>
        /// Managed resources are released only when disposing is true, meaning an explicit Dispose
        /// call rather than finalization, when other managed objects may already be gone. The null
        /// check covers a form with no designer components. base.Dispose must run in both cases so
        /// the Form still releases its handle and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
