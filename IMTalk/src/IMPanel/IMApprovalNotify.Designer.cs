namespace IMTalk.IMPanel
{
    partial class IMApprovalNotify
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl = new System.Windows.Forms.Panel();
            this.PBClose = new System.Windows.Forms.PictureBox();
            this.PBMin = new System.Windows.Forms.PictureBox();
            this.gbtnclear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl.AutoScroll = true;
            this.panelControl.BackColor = System.Drawing.Color.White;
            this.panelControl.Location = new System.Drawing.Point(1, 38);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(279, 431);
            this.panelControl.TabIndex = 6;
            this.panelControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel2_MouseMove);
            this.panelControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel2_MouseDown);
            this.panelControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel2_MouseUp);
   
            // 
            // PBClose
            // 
            this.PBClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PBClose.BackColor = System.Drawing.Color.Transparent;
            this.PBClose.Image = global::IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new System.Drawing.Point(248, 10);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new System.Drawing.Size(20, 18);
            this.PBClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 132;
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
            this.PBMin.Location = new System.Drawing.Point(217, 10);
            this.PBMin.Name = "PBMin";
            this.PBMin.Size = new System.Drawing.Size(20, 18);
            this.PBMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PBMin.TabIndex = 133;
            this.PBMin.TabStop = false;
            this.PBMin.MouseLeave += new System.EventHandler(this.PBMin_MouseLeave);
            this.PBMin.Click += new System.EventHandler(this.PBMin_Click);
            this.PBMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBMin_MouseDown);
            this.PBMin.MouseEnter += new System.EventHandler(this.PBMin_MouseEnter);
            // 
            // gbtnclear
            // 
            this.gbtnclear.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(180)))), ((int)(((byte)(255)))));
            this.gbtnclear.FlatAppearance.BorderSize = 0;
            this.gbtnclear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnclear.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnclear.ForeColor = System.Drawing.Color.Transparent;
            this.gbtnclear.Location = new System.Drawing.Point(185, 472);
            this.gbtnclear.Name = "gbtnclear";
            this.gbtnclear.Size = new System.Drawing.Size(85, 29);
            this.gbtnclear.TabIndex = 134;
            this.gbtnclear.Text = "清空列表";
            this.gbtnclear.UseVisualStyleBackColor = false;
            this.gbtnclear.Click += new System.EventHandler(this.gbtnclear_Click);
            // 
            // IMApprovalNotify
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(245)))));
            this.BackgroundImage = global::IMTalk.Properties.Resources._328x569_03;
            this.ClientSize = new System.Drawing.Size(282, 505);
            this.Controls.Add(this.gbtnclear);
            this.Controls.Add(this.PBClose);
            this.Controls.Add(this.PBMin);
            this.Controls.Add(this.panelControl);
            this.Name = "IMApprovalNotify";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IMApprovalNotify";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IMApprovalNotify_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.PBClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBMin)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.PictureBox PBClose;
        private System.Windows.Forms.PictureBox PBMin;
        private System.Windows.Forms.Button gbtnclear;
    }
}
