using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 群聊里的通知行（入群、退群等），居中灰字，宽 width，按文字折行。
    /// </summary>
    public class groupinfo : UserControl
    {
        public groupinfo(string text, int width)
        {
            Label lblinfo = new Label();
            lblinfo.Dock = DockStyle.Fill;
            lblinfo.TextAlign = ContentAlignment.MiddleCenter;
            lblinfo.ForeColor = Color.Gray;
            lblinfo.Font = new Font("微软雅黑", 9F);
            lblinfo.Text = text;
            Controls.Add(lblinfo);
            Size = new Size(width, TextRenderer.MeasureText(text, lblinfo.Font, new Size(width, Int32.MaxValue), TextFormatFlags.WordBreak).Height + 10);
        }
    }
}
