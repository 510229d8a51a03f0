/*
 * Gives the current user two settings actions. The constructor loads the per-user voice flag into
 * chkVoice, and OK writes it back, saves SysConfig and closes. The clear button wipes the local
 * chat history in one transaction and reports the result in lblTips. Only when the wipe succeeds
 * does it raise OnClearRecord, so listeners such as the main window can empty what they show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IMSys;
using IMTalk.IMControls;
using MIVATIX.DBComm;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 系统设置：当前用户的消息朗读开关（SysConfig 的 isVoice_用户id），以及清空本地聊天记录
    /// （好友消息、群消息和会话列表），清空后通知主窗体清掉聊天区。
    /// </summary>
    public class DlgSysSetting : UCPanel
    {
        public event ClearRecord OnClearRecord;

        private System.ComponentModel.IContainer components = null;
        private CheckBox chkVoice;
        private Button gbtnClear;
        private Button gbtnOk;
        private Label lblTips;
        private PictureBox PBClose;

        public DlgSysSetting()
        {
            InitializeComponent();
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("系统设置");
            chkVoice.Checked = SysConfig.GetIsVoice(IMSocketContext.GetCurrentUser.UserID);
        }

        private void gbtnOk_Click(object sender, EventArgs e)
        {
            // Stored as the text "true" or "false" and written out by Save. Closing with the close
            // box skips this step, so a changed checkbox is then discarded.
            SysConfig.SetParameterValue("isVoice_" + IMSocketContext.GetCurrentUser.UserID, chkVoice.Checked ? "true" : "false");
            SysConfig.Save();
            this.Close();
        }

        /// <summary>
        /// 清空聊天记录：一个事务里删除好友消息、群消息和会话列表，成功后触发 OnClearRecord。
        /// </summary>
        private void gbtnClear_Click(object sender, EventArgs e)
        {
            try
            {
                // The three deletes run between Begin and Commit. An exception in any of them
                // rolls all of them back, and finally releases the transaction on both paths,
                // including after the return in the catch.
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoFriendsMsg.Clear();
                IMTalkDBDAO.BizDb.DaoGmGid.Clear();
                IMTalkDBDAO.BizDb.DaoSessionStat.clearSessionID();
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
                lblTips.Text = "清空聊天记录失败";
                // Returning here keeps OnClearRecord from firing when nothing was deleted.
                return;
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            lblTips.Text = "聊天记录已清空";
            // The event is raised only if someone has subscribed; with no handler the labels
            // change and nothing else happens.
            if (OnClearRecord != null)
            {
                OnClearRecord();
            }
        }

        private void PBClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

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
            this.chkVoice = new System.Windows.Forms.CheckBox();
            this.gbtnClear = new System.Windows.Forms.Button();
            this.gbtnOk = new System.Windows.Forms.Button();
            this.lblTips = new System.Windows.Forms.Label();
            this.PBClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // chkVoice
            // 
            this.chkVoice.BackColor = System.Drawing.Color.Transparent;
            this.chkVoice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkVoice.Location = new System.Drawing.Point(22, 48);
            this.chkVoice.Name = "chkVoice";
            this.chkVoice.Size = new System.Drawing.Size(270, 24);
            this.chkVoice.TabIndex = 1;
            this.chkVoice.Text = "朗读收到的消息";
            this.chkVoice.UseVisualStyleBackColor = false;
            // 
            // gbtnClear
            // 
            this.gbtnClear.BackColor = System.Drawing.Color.FromArgb(174, 174, 174);
            this.gbtnClear.FlatAppearance.BorderSize = 0;
            this.gbtnClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnClear.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnClear.Location = new System.Drawing.Point(22, 84);
            this.gbtnClear.Name = "gbtnClear";
            this.gbtnClear.Size = new System.Drawing.Size(120, 28);
            this.gbtnClear.TabIndex = 2;
            this.gbtnClear.Text = "清空聊天记录";
            this.gbtnClear.UseVisualStyleBackColor = false;
            this.gbtnClear.Click += new System.EventHandler(this.gbtnClear_Click);
            // 
            // lblTips
            // 
            this.lblTips.BackColor = System.Drawing.Color.Transparent;
            this.lblTips.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTips.ForeColor = System.Drawing.Color.FromArgb(136, 136, 136);
            this.lblTips.Location = new System.Drawing.Point(150, 90);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(160, 20);
            this.lblTips.TabIndex = 3;
            // 
            // gbtnOk
            // 
            this.gbtnOk.BackColor = System.Drawing.Color.FromArgb(75, 157, 227);
            this.gbtnOk.FlatAppearance.BorderSize = 0;
            this.gbtnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnOk.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnOk.ForeColor = System.Drawing.Color.White;
            this.gbtnOk.Location = new System.Drawing.Point(120, 130);
            this.gbtnOk.Name = "gbtnOk";
            this.gbtnOk.Size = new System.Drawing.Size(80, 28);
            this.gbtnOk.TabIndex = 4;
            this.gbtnOk.Text = "确  定";
            this.gbtnOk.UseVisualStyleBackColor = false;
            this.gbtnOk.Click += new System.EventHandler(this.gbtnOk_Click);
            // 
            // PBClose
            // 
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(290, 8);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 20);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 5;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            // 
            // DlgSysSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(221, 231, 245);
            this.ClientSize = new System.Drawing.Size(321, 175);
            this.Controls.Add(this.chkVoice);
            this.Controls.Add(this.gbtnClear);
            this.Controls.Add(this.lblTips);
            this.Controls.Add(this.gbtnOk);
            this.Controls.Add(this.PBClose);
            this.Name = "DlgSysSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "系统设置";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
