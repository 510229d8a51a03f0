/*
 * Header strip for the friend-verification list; its Clear button raises OnClearRecord.
 */
using System;
using System.Windows.Forms;

namespace IMTalk.IMControls
{
    /// <summary>
    /// 好友验证列表的标题行：标题和“清空”按钮，按钮触发 OnClearRecord。
    /// </summary>
    public class sysnotify : UserControl
    {
        public event ClearAllRecord OnClearRecord;

        private Label lblTitle;
        private Button gbtnClear;

        public sysnotify()
        {
            InitializeComponent();
        }

        private void gbtnClear_Click(object sender, EventArgs e)
        {
            // With no subscriber the click does nothing.
            if (OnClearRecord != null)
            {
                OnClearRecord();
            }
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.gbtnClear = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lblTitle.Location = new System.Drawing.Point(10, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(200, 22);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "好友验证";
            // 
            // gbtnClear
            // 
            this.gbtnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbtnClear.BackColor = System.Drawing.Color.FromArgb(91, 180, 255);
            this.gbtnClear.FlatAppearance.BorderSize = 0;
            this.gbtnClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbtnClear.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.gbtnClear.ForeColor = System.Drawing.Color.White;
            this.gbtnClear.Location = new System.Drawing.Point(505, 8);
            this.gbtnClear.Name = "gbtnClear";
            this.gbtnClear.Size = new System.Drawing.Size(60, 24);
            this.gbtnClear.TabIndex = 1;
            this.gbtnClear.Text = "清空";
            this.gbtnClear.UseVisualStyleBackColor = false;
            this.gbtnClear.Click += new System.EventHandler(this.gbtnClear_Click);
            // 
            // sysnotify
            // 
            this.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.gbtnClear);
            this.Name = "sysnotify";
            this.Size = new System.Drawing.Size(575, 40);
            this.ResumeLayout(false);
        }
    }
}
