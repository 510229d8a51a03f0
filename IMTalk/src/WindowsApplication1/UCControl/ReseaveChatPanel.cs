using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 收到的消息行：对方头像、昵称，文字或图片（text 为空时是图片行）。
    /// </summary>
    public class ReseaveChatPanel : DefaultChatPanel
    {
        private PictureBox picContent;

        public ReseaveChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text)
            : this(width, msgtype, ico, name, pic, text, null)
        {
        }

        public ReseaveChatPanel(int width, MsgType msgtype, Image ico, string name, Image pic, string text, Font font)
        {
            // Null or empty text makes a picture row. pic may be null, which shows the loading
            // icon until showsuolietu.
            if (String.IsNullOrEmpty(text))
            {
                picContent = MsgPic(pic);
                Init(ico, name, picContent, false);
            }
            else
            {
                Init(ico, name, MsgLabel(text, font, width), false);
            }
        }

        /// <summary>
        /// 图片下载好后换上缩略图（可在工作线程调用）。
        /// </summary>
        public void showsuolietu(Image img)
        {
            if (InvokeRequired)
            {
                // Re-enters on the UI thread. The call returns before the picture has been
                // replaced.
                BeginInvoke(new Glass.SafeInvoke(delegate { showsuolietu(img); }));
                return;
            }
            // A text row has no picture box, so the call does nothing.
            if (picContent != null)
            {
                SetPic(picContent, img);
                UpdateRow();
            }
        }

        public void UpdateImg(Image img)
        {
            showsuolietu(img);
        }
    }
}
