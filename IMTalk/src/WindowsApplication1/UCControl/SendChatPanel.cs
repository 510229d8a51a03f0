using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 自己发的消息行：自己的头像，文字或图片（text 为空时是图片行），气泡左侧显示发送失败。
    /// </summary>
    public class SendChatPanel : DefaultChatPanel
    {
        private Label lblstate = new Label();

        public SendChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text)
            : this(width, msgtype, ico, name, pic, text, null)
        {
        }

        public SendChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text, Font font)
        {
            // Null or empty text makes a picture row. Otherwise the text wraps at width.
            Init(ico, name, String.IsNullOrEmpty(text) ? (Control)MsgPic(pic) : MsgLabel(text, font, width));
        }

        /// <summary>
        /// 文件行用：气泡里放 content。
        /// </summary>
        protected SendChatPanel(Image ico, string name, Control content)
        {
            Init(ico, name, content);
        }

        private void Init(Image ico, string name, Control content)
        {
            // The base Init has to run first because MsgBounds is only placed once UpdateRow has
            // laid out the bubble.
            Init(ico, name, content, true);
            lblstate.Text = "发送失败";
            lblstate.ForeColor = Color.Red;
            lblstate.AutoSize = true;
            lblstate.Visible = false;
            // The label sits in the 60 px strip left of the bubble, 2 px in, and is centred
            // vertically on the bubble as it is laid out at this point.
            lblstate.Location = new Point(MsgBounds.Left - stateWidth + 2, MsgBounds.Top + (MsgBounds.Height - lblstate.PreferredHeight) / 2);
            Controls.Add(lblstate);
        }

        /// <summary>
        /// 发送失败时 true，重新发出时 false（发送线程调用）。
        /// </summary>
        public void setsendpic(bool flag)
        {
            if (InvokeRequired)
            {
                // A row no longer shown (its chat was closed) has no window to invoke on.
                if (IsHandleCreated)
                {
                    // Queued asynchronously, so the label changes after this method returns.
                    BeginInvoke(new Glass.SafeInvoke(delegate { setsendpic(flag); }));
                }
                return;
            }
            setsendpicok(flag);
        }

        /// <summary>
        /// 载入记录时按消息状态标出发送失败（STAT 小于 0 时 true）。
        /// </summary>
        public void setsendpicok(bool flag)
        {
            // Only visibility changes. The text and position are set once in Init.
            lblstate.Visible = flag;
        }
    }
}
