/*
 * Shows the locally stored system notices in a read-only text box and lets the user delete them
 * all. The constructor reads the notices once and writes one line per notice: the insert date, two
 * spaces, then the text. Clearing runs inside a BizDb transaction. The box is emptied only after
 * the commit succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// 系统消息：本地库里的系统通知（公共消息和个人消息，新的在前），可清空。
    /// </summary>
    public class IMSysNotify : UCPanel
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtNotify;
        private Button gbtnclear;
        private PictureBox PBClose;

        public IMSysNotify()
        {
            InitializeComponent();
            // Centres the panel on the primary screen using the designer size. StartPosition is
            // Manual, so this Location is kept when the panel is shown.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            // ORs the drop-shadow bit into the class style read back from the same handle, so the
            // style bits already set stay on.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("系统消息");
            List<SysNotify> lst = IMTalkDBDAO.BizDb.DaoSysNotify.loadList(1, 2);
            List<string> lines = new List<string>();
            foreach (SysNotify notify in lst)
            {
                lines.Add(notify.INSERTDATE + "  " + notify.CONTEXT);
            }
            // Lines replaces the whole content. An empty list leaves the box blank.
            txtNotify.Lines = lines.ToArray();
        }

        private void gbtnclear_Click(object sender, EventArgs e)
        {
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                IMTalkDBDAO.BizDb.DaoSysNotify.clearSysNotify();
                IMTalkDBDAO.BizDb.CommitTransaction();
                // Clearing the box comes after the commit, so if the delete fails the exception is
                // caught, the rollback runs and the old list stays visible.
                txtNotify.Clear();
            }
            catch (Exception)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                // ReleaseTransaction runs on both the success path and the failure path.
                IMTalkDBDAO.BizDb.ReleaseTransaction();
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
            this.txtNotify = new System.Windows.Forms.TextBox();
            this.gbtnclear = new System.Windows.Forms.Button();
            this.PBClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // txtNotify
            // 
            this.txtNotify.BackColor = System.Drawing.Color.White;
            this.txtNotify.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtNotify.Font = new System.Drawing.Font("微软雅黑", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtNotify.Location = new System.Drawing.Point(1, 38);
            this.txtNotify.Multiline = true;
            this.txtNotify.Name = "txtNotify";
            this.txtNotify.ReadOnly = true;
            this.txtNotify.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNotify.Size = new System.Drawing.Size(280, 431);
            this.txtNotify.TabIndex = 1;
            this.txtNotify.TabStop = false;
            // 
            // gbtnclear
            // 
            this.gbtnclear.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.gbtnclear.FlatAppearance.BorderSize = 0;
            this.gbtnclear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnclear.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnclear.ForeColor = System.Drawing.Color.White;
            this.gbtnclear.Location = new System.Drawing.Point(185, 472);
            this.gbtnclear.Name = "gbtnclear";
            this.gbtnclear.Size = new System.Drawing.Size(85, 29);
            this.gbtnclear.TabIndex = 2;
            this.gbtnclear.Text = "清空列表";
            this.gbtnclear.UseVisualStyleBackColor = false;
            this.gbtnclear.Click += new System.EventHandler(this.gbtnclear_Click);
            // 
            // PBClose
            // 
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(252, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 18);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 3;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            // 
            // IMSysNotify
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(221, 231, 245);
            this.ClientSize = new System.Drawing.Size(282, 505);
            this.Controls.Add(this.txtNotify);
            this.Controls.Add(this.gbtnclear);
            this.Controls.Add(this.PBClose);
            this.Name = "IMSysNotify";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "系统消息";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
