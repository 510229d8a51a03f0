/*
 * Shows a centered "about" panel with the program name and the version text read from
 * SysHandler.sysVersion, which either button closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IMSys;
using IMTalk.IMControls;

namespace IMTalk.IMPanel
{
    /// <summary>
    /// 关于：程序名称和版本号（SysHandler.sysVersion）。
    /// </summary>
    public class IMSysInfo : UCPanel
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblName;
        private Label lblVersion;
        private Button gbtnOk;
        private PictureBox PBClose;

        public IMSysInfo()
        {
            InitializeComponent();
            // Centers on the primary screen (StartPosition is Manual, so this Location is used);
            // e.g. width 321 on a 1920-pixel screen gives x = 799.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            // ORs the shadow flag into the current class style, keeping its other bits.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            settitle("关于");
            lblVersion.Text = "版本：" + SysHandler.sysVersion;
        }

        /// <summary>
        /// Handles clicks from both the close picture and the OK button.
        /// </summary>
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
            this.lblName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.gbtnOk = new System.Windows.Forms.Button();
            this.PBClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lblName.Location = new System.Drawing.Point(20, 50);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(280, 30);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "IMTalk";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lblVersion.Location = new System.Drawing.Point(20, 88);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(280, 24);
            this.lblVersion.TabIndex = 2;
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.gbtnOk.TabIndex = 3;
            this.gbtnOk.Text = "确  定";
            this.gbtnOk.UseVisualStyleBackColor = false;
            this.gbtnOk.Click += new System.EventHandler(this.PBClose_Click);
            // 
            // PBClose
            // 
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(290, 8);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 20);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 4;
            this.PBClose.TabStop = false;
            this.PBClose.Click += new System.EventHandler(this.PBClose_Click);
            // 
            // IMSysInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(221, 231, 245);
            this.ClientSize = new System.Drawing.Size(321, 175);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.gbtnOk);
            this.Controls.Add(this.PBClose);
            this.Name = "IMSysInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "关于";
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
