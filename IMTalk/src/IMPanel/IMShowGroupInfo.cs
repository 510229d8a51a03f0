/*
 * Shows one group's stored name, notice and picture, sends the manager's edits to the server, and
 * then saves them locally. The constructor loads the group row by id into CurrentGroups, fills the
 * controls from it and reads the translation setting. The translation box saves its change at
 * once, separately from OK. Choosing a picture only swaps the preview and sets avaFlag. OK sends
 * each changed field as its own encrypted PUBLISH request, copies the accepted values into
 * CurrentGroups, and saves that row and the cached group; the picture step first waits on
 * uploadresertevent until DownFileTask_OnUpLoadEvent reports the uploaded URL.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IMTalk.IMPanel
{
	/// <summary>
	/// Group profile dialog: name, notice and picture, editable only by the group's manager, plus a
	/// per-group translation switch kept in the local database.
	/// </summary>
	public class IMShowGroupInfo : IMTalk.IMControls.UCPanel
	{
		#region Fields (4) 

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TextBox stxtGroupNotify;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox stxtGroupName;
		private System.Windows.Forms.CheckBox cbbIsTranslate;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private CCWin.SkinControl.SkinPictureBox spicBox;
		private CCWin.SkinControl.SkinLabel skinLabel1;
		private CCWin.SkinControl.SkinLabel skinLabel4;
		private CCWin.SkinControl.SkinLabel skinLabel2;
		private CCWin.SkinControl.SkinLabel skinLabel3;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button gbtnCancel;
		private System.Windows.Forms.Button gBtnOK;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox PBClose;
		private System.Windows.Forms.PictureBox PBMin;

		/// <summary>
		/// Set when the picture picker closes with OK, and read by the OK handler to decide whether
		/// to upload; nothing here clears it again.
		/// </summary>
		private bool avaFlag;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The local row for this group; the OK handler writes only server-accepted values into it
		/// and then saves the whole row.
		/// </summary>
		public IMTalkDB.DBObject.Groups CurrentGroups { get; set; }

		/// <summary>
		/// Kept as the caller's string and parsed on every use: Convert.ToInt32 for database calls
		/// and Int64.Parse for packets, so a non-numeric id throws in the constructor.
		/// </summary>
		private string groupid;

		/// <summary>
		/// Manual-reset, so it stays signaled until the OK handler resets it before the next
		/// upload.
		/// </summary>
		private System.Threading.ManualResetEvent uploadresertevent = new System.Threading.ManualResetEvent(false);

		/// <summary>
		/// Written by the upload callback before it signals the event, so it holds the new URL once
		/// WaitOne returns true.
		/// </summary>
		private string uploadurl = "";

		#endregion Fields 

		#region Constructors (1) 

		public IMShowGroupInfo(string _groupid)
		{
			// Must run first, because the lines below use the created controls and the window
			// handle.
			InitializeComponent();
			// Centers on the primary screen. For example, a width of 375 on a 1920-pixel screen
			// gives x = 772 after integer division.
			this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
			// CS_DropSHADOW is ORed into the window class style to give the
			// window a shadow.
			SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
			this.groupid = _groupid;
			// Loaded before InitData, which reads every displayed value from this row.
			this.CurrentGroups = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.getGroupId(Convert.ToInt32(this.groupid));
			this.InitData();
			// A Translate row with RSV "2" for this group means translation is off, so the box is
			// checked only when no such row exists.
			cbbIsTranslate.Checked = MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.getUID(Convert.ToInt32(this.groupid), "2") == null;
		}

		#endregion Constructors 

		#region Methods (21) 


		/// <summary>
		/// Opens the picker on the current picture; the server and database are not touched until
		/// OK.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			try
			{
				GG2014.HeadImageForm headImageForm = new GG2014.HeadImageForm(this.spicBox.Image, IMSys.VarType.Group);
				// The picture is marked for upload only when the picker closes with OK. Errors
				// from the picker are ignored.
				if (headImageForm.ShowDialog() == DialogResult.OK)
				{
					this.spicBox.Image = headImageForm.CurrentImage;
					this.avaFlag = true;
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Wired to the box's Click event, not CheckedChanged, so setting Checked in the
		/// constructor does not run it and writes nothing. It saves immediately, so Cancel does not
		/// undo it.
		/// </summary>
		private void cbbIsTranslate_CheckedChanged(object sender, EventArgs e)
		{

			try
			{
				bool ischeck = cbbIsTranslate.Checked;
				// The insert or delete runs inside a transaction. ReleaseTransaction in finally
				// runs after both commit and rollback.
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
				// Unchecking inserts the "off" row and checking deletes it, keeping the same rule
				// the constructor reads.
				if (!ischeck)
				{
					IMTalkDB.DBObject.Translate translate = new IMTalkDB.DBObject.Translate();
					translate.UID = Convert.ToInt32(groupid);
					translate.RSV = "2";
					MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.Insert(translate);
				}
				else
				{
					MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoTranslate.delforUID(Convert.ToInt32(groupid), "2");
				}
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
			}
			catch (Exception ex)
			{
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
		}


		/// <summary>
		/// Marks the listed punctuation keys as handled so they never reach the text box. Other
		/// characters pass through.
		/// </summary>
		public void check(KeyPressEventArgs e)
		{
			// Comma, period, underscore, plus, equals, semicolon and apostrophe are not in the
			// list and still pass.
			Char[] ch = new Char[] { '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '<', '>', '?', ':', '\"', '{', '}', '~', '-', '[', ']', '|', '\\', '/' };
			for (int i = 0; i < ch.Length; i++)
			{
				if (e.KeyChar == ch[i])
				{
					e.Handled = true;
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Subscribed only for the duration of the OK handler's upload wait. A non-empty msg leaves
		/// the event unsignaled, so the wait runs its full 15000 ms and the picture step fails.
		/// </summary>
		private void DownFileTask_OnUpLoadEvent(string msg, string url)
		{
			// Only an upload reported with an empty msg stores the URL and wakes the waiting OK
			// handler.
			if (String.IsNullOrEmpty(msg))
			{
				uploadurl = url;
				uploadresertevent.Set();
			}
		}

		private void gbtnCancel_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a modal form closes it; none of the field edits are saved.
			this.DialogResult = DialogResult.No;
		}

		/// <summary>
		/// Runs the name, notice and picture steps in that order, each in its own try, so one
		/// failure adds to errMsg without stopping the rest. Each request has the shape {"cd":
		/// code, "oi": id, "ct": {"gid": group, field: value}}; a rename to "A" in group 12 sends
		/// cd 55 with ct {"gid":12,"nm":"A"}. The requests run on the UI thread, which waits for
		/// each reply.
		/// </summary>
		private void gBtnOK_Click(object sender, EventArgs e)
		{
			// Whitespace-only names are rejected. Other names are sent untrimmed.
			if (String.IsNullOrEmpty(stxtGroupName.Text.Trim()))
			{
				MessageBox.Show("群名称不能为空");
				return;
			}
			// Collects a label for each failed step; staying empty is the only path to
			// DialogResult.OK.
			String errMsg = "";
			// Only a changed name is sent. The local copy changes only after the server accepts
			// it.
			if (!stxtGroupName.Text.Equals(CurrentGroups.NAME))
			{
				try
				{
					// The same id goes in the body as "oi" and on the packet as its message ID.
					String msgid = IMSys.LYUUID.randomUUID();
					Newtonsoft.Json.Linq.JObject objMain = new Newtonsoft.Json.Linq.JObject();
					objMain.Add("cd", 55);
					objMain.Add("oi", msgid);
					Newtonsoft.Json.Linq.JObject objCnt = new Newtonsoft.Json.Linq.JObject();
					objCnt.Add("gid", Int64.Parse(groupid));
					objCnt.Add("nm", stxtGroupName.Text);
					objMain.Add("ct", objCnt);
					IMComm.client.DataPacketEncoder packet = new IMComm.client.DataPacketEncoder(IMComm.client.MessageType.PUBLISH, false, objMain);
					packet.encode(IMComm.client.MessageDispatcher.imSession.getAesKey(), IMComm.client.MessageDispatcher.imSession.getAesIV(),IMComm.client.MessageDispatcher.imSession.getAesIV());
					packet.setMessageID(msgid);
					// A null return is treated the same as a wrong reply type.
					IMComm.client.DataPacketDecoder rpacket = IMComm.client.MessageDispatcher.transMessage(packet);
					// A reply counts only if it is a PUBACK and encrypted. Any other reply throws
					// and is recorded in errMsg.
					if (rpacket == null || rpacket.getMessageType() != IMComm.client.MessageType.PUBACK)
					{
						throw new System.IO.IOException("服务器连接哪去了！");
					}
					if (!rpacket.isEncrypt())
					{
						throw new System.IO.IOException("必须加密，不加密关闭！");
					}
					Newtonsoft.Json.Linq.JObject robj = rpacket.getJObject();
					// A reply without "ak" throws here, and the catch below records it.
					int backAck = Convert.ToInt32(robj["ak"].ToString());
					// Any ak other than 0 keeps the old stored name.
					if (backAck == 0)
					{
						CurrentGroups.NAME = stxtGroupName.Text;
					}
				}
				catch (System.Exception ex)
				{
					errMsg += " 群名称：异常";
				}
			}
			// Same request as the name step, with code 83 and field "nt". Unlike the name, an
			// empty notice is accepted.
			if (!stxtGroupNotify.Text.Equals(CurrentGroups.NOTICE))
			{
				try
				{
					String msgid = IMSys.LYUUID.randomUUID();
					Newtonsoft.Json.Linq.JObject objMain = new Newtonsoft.Json.Linq.JObject();
					objMain.Add("cd", 83);
					objMain.Add("oi", msgid);
					Newtonsoft.Json.Linq.JObject objCnt = new Newtonsoft.Json.Linq.JObject();
					objCnt.Add("gid",  Int64.Parse(groupid));
					// The server receives the notice with one trailing space, while the local copy
					// keeps the text as typed.
					objCnt.Add("nt", stxtGroupNotify.Text+" ");
					objMain.Add("ct", objCnt);
					IMComm.client.DataPacketEncoder packet = new IMComm.client.DataPacketEncoder(IMComm.client.MessageType.PUBLISH, false, objMain);
					packet.encode(IMComm.client.MessageDispatcher.imSession.getAesKey(), IMComm.client.MessageDispatcher.imSession.getAesIV(), IMComm.client.MessageDispatcher.imSession.getAesIV());
					packet.setMessageID(msgid);
					var rpacket = IMComm.client.MessageDispatcher.transMessage(packet);
					if (rpacket == null || rpacket.getMessageType() != IMComm.client.MessageType.PUBACK)
					{
						throw new System.IO.IOException("服务器连接哪去了！");
					}
					if (!rpacket.isEncrypt())
					{
						throw new System.IO.IOException("必须加密，不加密关闭！");
					}
					Newtonsoft.Json.Linq.JObject robj = rpacket.getJObject();
					int backAck = Convert.ToInt32(robj["ak"].ToString());
					if (backAck == 0)
					{
						CurrentGroups.NOTICE = stxtGroupNotify.Text;
					}
				}
				catch (System.Exception ex)
				{
					errMsg += " 群公告：异常";
				}
			}
			if (avaFlag)
			{
				try
				{
					// This id names the saved PNG and, after success, becomes the stored AVATARD.
					String avaurl = IMSys.LYUUID.randomUUID();
					String filepath = IMSys.FileHandler.saveImg(spicBox.Image, avaurl, "png");
					System.Collections.Hashtable upinfo = new System.Collections.Hashtable();
					upinfo.Add("filetype", "");
					upinfo.Add("filepath", filepath);
					upinfo.Add("userid", IMSocketContext.GetCurrentUser.UserID);
					// Reset before subscribing and enqueuing, so an earlier signal cannot satisfy
					// this wait.
					uploadresertevent.Reset();
					// Subscribed before the job is queued, so the callback cannot fire before the
					// handler is attached.
					IMComm.remotecall.DownFileTask.OnUpLoadEvent += new IMComm.remotecall.UpLoadEvent(DownFileTask_OnUpLoadEvent);
					IMComm.remotecall.DownFileTask.uploadfile.Enqueue(upinfo);
					// Queues the job first, then wakes the upload worker to take it.
					IMComm.remotecall.DownFileTask.uploadfileEvent.Set();
					// Waits at most 15000 ms for this upload's callback. Without it the avatar counts
					// as failed, so no empty or earlier URL is sent.
					bool uploaded = uploadresertevent.WaitOne(15000);
					// Removing a new delegate instance works because delegate equality compares
					// target and method.
					IMComm.remotecall.DownFileTask.OnUpLoadEvent -= new IMComm.remotecall.UpLoadEvent(DownFileTask_OnUpLoadEvent);
					if (!uploaded)
					{
						throw new System.IO.IOException("上传群头像超时");
					}
					String msgid = IMSys.LYUUID.randomUUID();
					Newtonsoft.Json.Linq.JObject objMain = new Newtonsoft.Json.Linq.JObject();
					objMain.Add("oi", msgid);
					// Code 57 carries the uploaded URL as "avu".
					objMain.Add("cd", 57);
					Newtonsoft.Json.Linq.JObject objCnt = new Newtonsoft.Json.Linq.JObject();
					objCnt.Add("gid", Int64.Parse(groupid));
					objCnt.Add("avu", uploadurl);
					objMain.Add("ct", objCnt);
					IMComm.client.DataPacketEncoder packet = new IMComm.client.DataPacketEncoder(IMComm.client.MessageType.PUBLISH, false, objMain);
					packet.encode(IMComm.client.MessageDispatcher.imSession.getAesKey(), IMComm.client.MessageDispatcher.imSession.getAesIV(), IMComm.client.MessageDispatcher.imSession.getAesIV());
					packet.setMessageID(msgid);
					var rpacket = IMComm.client.MessageDispatcher.transMessage(packet);
					if (rpacket == null || rpacket.getMessageType() != IMComm.client.MessageType.PUBACK)
					{
						throw new System.IO.IOException("服务器连接哪去了！");
					}
					if (!rpacket.isEncrypt())
					{
						throw new System.IO.IOException("必须加密，不加密关闭！");
					}
					Newtonsoft.Json.Linq.JObject robj = rpacket.getJObject();
					int backAck = Convert.ToInt32(robj["ak"].ToString());
					// A non-zero ak gives a retry message, while a thrown exception gives the
					// generic label below.
					if (backAck != 0)
					{
						errMsg += " 群头像：上传群头像异常，请重试";
					}
					else
					{
						// AVATARD is the local file name that saveImg wrote with the "png"
						// extension, and InitData loads the picture from it. AVATAR is the URL
						// returned by the upload.
						CurrentGroups.AVATARD = avaurl + ".png";
						CurrentGroups.AVATAR = uploadurl;
					}
				}
				catch (System.Exception ex)
				{
					errMsg += " 群头像：异常";
				}

			}

			// The save runs even when some server calls failed, so it stores whichever fields the
			// server accepted.
			try
			{
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.BeginTransaction();
				
				// Saves the full row, including fields no step changed, with their loaded values.
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.DaoGroups.updateForUUid(CurrentGroups);
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.CommitTransaction();
				// LocalData's cached group is saved again on member pushes, so it takes the new name and notice too.
				IMComm.model.Group cached = IMComm.database.LocalData.queryGroupWithGroupID(CurrentGroups.GID);
				cached.setGroupName(CurrentGroups.NAME);
				cached.setNotice(CurrentGroups.NOTICE);
			}
			catch (Exception ex)
			{
				IMLog.Log.Error("更新头像失败", ex);
				errMsg += "头像更新失败，请重试";
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.RollbackTransaction();
			}
			finally
			{
				MIVATIX.DBComm.IMTalkDBDAO.BizDb.ReleaseTransaction();
			}
			// The dialog returns OK only if every step added nothing to errMsg.
			if (String.IsNullOrEmpty(errMsg))
			{
				MessageBox.Show("修改成功");
				this.DialogResult = DialogResult.OK;
			}
			else
				MessageBox.Show("修改失败：" + errMsg);
		}

		private void IMShowGroupInfo_Paint(object sender, PaintEventArgs e)
		{ }

		/// <summary>
		/// Fills the controls from CurrentGroups and uses the group name as the window text.
		/// </summary>
		private void InitData()
		{
			this.stxtGroupName.Text = CurrentGroups.NAME;
			this.Text = this.stxtGroupName.Text;
			this.stxtGroupNotify.Text = CurrentGroups.NOTICE;
			// The picture is read from the local file named by AVATARD, not from the AVATAR URL.
			this.spicBox.Image = IMSys.FileHandler.GetImg(CurrentGroups.AVATARD, IMSys.VarType.Group);
			
			// Users other than the manager get read-only fields and no picture link or button.
			if (CurrentGroups.MNGERID != IMSocketContext.GetCurrentUser.CurrentUser.UID)
			{
				this.stxtGroupName.ReadOnly = true;
				this.stxtGroupNotify.ReadOnly = true;
				this.linkLabel1.Visible = false;
				this.button1.Visible = false;
			}
			else
			{
				// The boxes are created editable, so the manager branch only has to make sure they
				// are enabled.
				this.stxtGroupName.Enabled = true;
				this.stxtGroupNotify.Enabled = true;
			}
		}

		/// <summary>
		/// Builds the layout: a title strip with close and minimize icons, the fields panel and the
		/// OK/Cancel strip. The name box is limited to 10 characters and the notice to 200. Both
		/// icons share the hover and mouse-forwarding handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.stxtGroupNotify = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.stxtGroupName = new System.Windows.Forms.TextBox();
			this.cbbIsTranslate = new System.Windows.Forms.CheckBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.spicBox = new CCWin.SkinControl.SkinPictureBox();
			this.skinLabel1 = new CCWin.SkinControl.SkinLabel();
			this.skinLabel4 = new CCWin.SkinControl.SkinLabel();
			this.skinLabel2 = new CCWin.SkinControl.SkinLabel();
			this.skinLabel3 = new CCWin.SkinControl.SkinLabel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.gbtnCancel = new System.Windows.Forms.Button();
			this.gBtnOK = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			var PanTitle = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.PBClose = new System.Windows.Forms.PictureBox();
			this.PBMin = new System.Windows.Forms.PictureBox();
			PanTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spicBox)).BeginInit();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanTitle
			// 
			PanTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(233)))), ((int)(((byte)(254)))));
			PanTitle.Controls.Add(this.label1);
			PanTitle.Controls.Add(this.PBClose);
			PanTitle.Controls.Add(this.PBMin);
			PanTitle.Dock = System.Windows.Forms.DockStyle.Top;
			PanTitle.Location = new System.Drawing.Point(0, 0);
			PanTitle.Name = "PanTitle";
			PanTitle.Size = new System.Drawing.Size(373, 41);
			PanTitle.TabIndex = 137;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this.label1.Location = new System.Drawing.Point(19, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 24);
			this.label1.TabIndex = 132;
			this.label1.Text = "群资料";
			// 
			// PBClose
			// 
			this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.PBClose.BackColor = System.Drawing.Color.Transparent;
			this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
			this.PBClose.Location = new System.Drawing.Point(338, 9);
			this.PBClose.Name = "PBClose";
			this.PBClose.Size = new System.Drawing.Size(20, 20);
			this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PBClose.TabIndex = 130;
			this.PBClose.TabStop = false;
			this.PBClose.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
			this.PBClose.MouseMove += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseMove);
			this.PBClose.Click += new System.EventHandler(PBClose_Click);
			this.PBClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseDown);
			this.PBClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseUp);
			this.PBClose.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
			// 
			// PBMin
			// 
			this.PBMin.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.PBMin.BackColor = System.Drawing.Color.Transparent;
			this.PBMin.Image = global::IMTalk.Properties.Resources.suoxiao;
			this.PBMin.Location = new System.Drawing.Point(306, 9);
			this.PBMin.Name = "PBMin";
			this.PBMin.Size = new System.Drawing.Size(20, 20);
			this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PBMin.TabIndex = 131;
			this.PBMin.TabStop = false;
			this.PBMin.MouseLeave += new System.EventHandler(this.PBClose_MouseLeave);
			this.PBMin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseMove);
			this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
			this.PBMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseDown);
			this.PBMin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.spicBox_MouseUp);
			this.PBMin.MouseEnter += new System.EventHandler(this.PBClose_MouseEnter);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(PanTitle);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(375, 392);
			this.panel1.TabIndex = 13;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.White;
			this.panel4.Controls.Add(this.stxtGroupNotify);
			this.panel4.Controls.Add(this.button1);
			this.panel4.Controls.Add(this.stxtGroupName);
			this.panel4.Controls.Add(this.cbbIsTranslate);
			this.panel4.Controls.Add(this.linkLabel1);
			this.panel4.Controls.Add(this.spicBox);
			this.panel4.Controls.Add(this.skinLabel1);
			this.panel4.Controls.Add(this.skinLabel4);
			this.panel4.Controls.Add(this.skinLabel2);
			this.panel4.Controls.Add(this.skinLabel3);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 58);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(373, 271);
			this.panel4.TabIndex = 140;
			// 
			// stxtGroupNotify
			// 
			this.stxtGroupNotify.BackColor = System.Drawing.Color.White;
			this.stxtGroupNotify.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.stxtGroupNotify.Location = new System.Drawing.Point(86, 46);
			this.stxtGroupNotify.MaxLength = 200;
			this.stxtGroupNotify.Multiline = true;
			this.stxtGroupNotify.Name = "stxtGroupNotify";
			this.stxtGroupNotify.Size = new System.Drawing.Size(263, 53);
			this.stxtGroupNotify.TabIndex = 15;
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
			this.button1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(215)))));
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this.button1.Location = new System.Drawing.Point(247, 122);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 29);
			this.button1.TabIndex = 18;
			this.button1.Text = "上传头像";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// stxtGroupName
			// 
			this.stxtGroupName.BackColor = System.Drawing.Color.White;
			this.stxtGroupName.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.stxtGroupName.Location = new System.Drawing.Point(86, 4);
			this.stxtGroupName.MaxLength = 10;
			this.stxtGroupName.Name = "stxtGroupName";
			this.stxtGroupName.Size = new System.Drawing.Size(263, 26);
			this.stxtGroupName.TabIndex = 14;
			// 
			// cbbIsTranslate
			// 
			this.cbbIsTranslate.AutoSize = true;
			this.cbbIsTranslate.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.cbbIsTranslate.Location = new System.Drawing.Point(86, 239);
			this.cbbIsTranslate.Name = "cbbIsTranslate";
			this.cbbIsTranslate.Size = new System.Drawing.Size(93, 25);
			this.cbbIsTranslate.TabIndex = 13;
			this.cbbIsTranslate.Text = "开启翻译";
			this.cbbIsTranslate.UseVisualStyleBackColor = true;
			this.cbbIsTranslate.Click += new System.EventHandler(this.cbbIsTranslate_CheckedChanged);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.linkLabel1.Location = new System.Drawing.Point(271, 179);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(91, 21);
			this.linkLabel1.TabIndex = 12;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "上传头像";
			this.linkLabel1.Visible = false;
			// 
			// spicBox
			// 
			this.spicBox.BackColor = System.Drawing.Color.Transparent;
			this.spicBox.Location = new System.Drawing.Point(86, 118);
			this.spicBox.Name = "spicBox";
			this.spicBox.Size = new System.Drawing.Size(105, 105);
			this.spicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.spicBox.TabIndex = 7;
			this.spicBox.TabStop = false;
			// 
			// skinLabel1
			// 
			this.skinLabel1.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
			this.skinLabel1.BackColor = System.Drawing.Color.Transparent;
			this.skinLabel1.BorderColor = System.Drawing.Color.White;
			this.skinLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.skinLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
			this.skinLabel1.Location = new System.Drawing.Point(19, 5);
			this.skinLabel1.Name = "skinLabel1";
			this.skinLabel1.Size = new System.Drawing.Size(230, 20);
			this.skinLabel1.TabIndex = 6;
			this.skinLabel1.Text = "群名称";
			// 
			// skinLabel4
			// 
			this.skinLabel4.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
			this.skinLabel4.BackColor = System.Drawing.Color.Transparent;
			this.skinLabel4.BorderColor = System.Drawing.Color.White;
			this.skinLabel4.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.skinLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
			this.skinLabel4.Location = new System.Drawing.Point(20, 239);
			this.skinLabel4.Name = "skinLabel4";
			this.skinLabel4.Size = new System.Drawing.Size(267, 20);
			this.skinLabel4.TabIndex = 6;
			this.skinLabel4.Text = "开启翻译";
			// 
			// skinLabel2
			// 
			this.skinLabel2.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
			this.skinLabel2.BackColor = System.Drawing.Color.Transparent;
			this.skinLabel2.BorderColor = System.Drawing.Color.White;
			this.skinLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.skinLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
			this.skinLabel2.Location = new System.Drawing.Point(20, 118);
			this.skinLabel2.Name = "skinLabel2";
			this.skinLabel2.Size = new System.Drawing.Size(267, 20);
			this.skinLabel2.TabIndex = 6;
			this.skinLabel2.Text = "群头像";
			// 
			// skinLabel3
			// 
			this.skinLabel3.ArtTextStyle = CCWin.SkinControl.ArtTextStyle.None;
			this.skinLabel3.BackColor = System.Drawing.Color.Transparent;
			this.skinLabel3.BorderColor = System.Drawing.Color.White;
			this.skinLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.skinLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
			this.skinLabel3.Location = new System.Drawing.Point(20, 46);
			this.skinLabel3.Name = "skinLabel3";
			this.skinLabel3.Size = new System.Drawing.Size(230, 20);
			this.skinLabel3.TabIndex = 10;
			this.skinLabel3.Text = "群公告";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.White;
			this.panel3.Controls.Add(this.gbtnCancel);
			this.panel3.Controls.Add(this.gBtnOK);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 329);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(373, 61);
			this.panel3.TabIndex = 139;
			// 
			// gbtnCancel
			// 
			this.gbtnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(157)))), ((int)(((byte)(227)))));
			this.gbtnCancel.FlatAppearance.BorderSize = 0;
			this.gbtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbtnCancel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.gbtnCancel.ForeColor = System.Drawing.Color.Transparent;
			this.gbtnCancel.Location = new System.Drawing.Point(223, 8);
			this.gbtnCancel.Name = "gbtnCancel";
			this.gbtnCancel.Size = new System.Drawing.Size(80, 29);
			this.gbtnCancel.TabIndex = 18;
			this.gbtnCancel.Text = "取  消";
			this.gbtnCancel.UseVisualStyleBackColor = false;
			this.gbtnCancel.Click += new System.EventHandler(this.gbtnCancel_Click);
			// 
			// gBtnOK
			// 
			this.gBtnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(157)))), ((int)(((byte)(227)))));
			this.gBtnOK.FlatAppearance.BorderSize = 0;
			this.gBtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gBtnOK.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.gBtnOK.ForeColor = System.Drawing.Color.Transparent;
			this.gBtnOK.Location = new System.Drawing.Point(70, 8);
			this.gBtnOK.Name = "gBtnOK";
			this.gBtnOK.Size = new System.Drawing.Size(80, 29);
			this.gBtnOK.TabIndex = 18;
			this.gBtnOK.Text = "确  定";
			this.gBtnOK.UseVisualStyleBackColor = false;
			this.gBtnOK.Click += new System.EventHandler(this.gBtnOK_Click);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.White;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 41);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(373, 17);
			this.panel2.TabIndex = 138;
			// 
			// IMShowGroupInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(375, 392);
			this.Controls.Add(this.panel1);
			this.Name = "IMShowGroupInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "IMShowGroupInfo";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMShowGroupInfo_Paint);
			PanTitle.ResumeLayout(false);
			PanTitle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spicBox)).EndInit();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				GG2014.HeadImageForm headImageForm = new GG2014.HeadImageForm(this.spicBox.Image, IMSys.VarType.Group);
				if (headImageForm.ShowDialog() == DialogResult.OK)
				{
					this.spicBox.Image = headImageForm.CurrentImage;
					this.avaFlag = true;
				}
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Passes title-icon mouse events on to the panel's own handlers.
		/// </summary>
		private void spicBox_MouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		private void spicBox_MouseMove(object sender, MouseEventArgs e)
		{
			// e is passed on unchanged, so X and Y stay relative to the icon rather than to the
			// panel.
			base.OnMouseMove(e);
		}

		private void spicBox_MouseUp(object sender, MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}


		private void PBClose_Click(object sender, EventArgs e)
		{
			// Closing disposes the dialog without setting a DialogResult.
			this.Dispose();
		}
		private void PBMin_Click(object sender, EventArgs e)
		{
			// Only minimizes; the dialog and its state stay as they are.
			this.WindowState = FormWindowState.Minimized;
		}
		/// <summary>
		/// Shared by the close and minimize icons, so whichever icon is under the pointer turns
		/// red.
		/// </summary>
		private void PBClose_MouseEnter(object sender, EventArgs e)
		{
			PictureBox pic = (PictureBox)sender;
			pic.BackColor = Color.Red;
		}
		private void PBClose_MouseLeave(object sender, EventArgs e)
		{
			// Clears the hover colour set in PBClose_MouseEnter.
			PictureBox pic = (PictureBox)sender;
			pic.BackColor = Color.Transparent;
		}
		private void stxtGroupName_KeyPress(object sender, KeyPressEventArgs e)
		{
			check(e);
		}

		#endregion Methods 


	}
}
