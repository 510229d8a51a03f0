/*
 * Provides the base row for chat messages. A derived class builds a content control, passes it to
 * Init, and calls UpdateRow whenever that control's size changes. Init places a 32×32 avatar, an
 * optional name label and a coloured bubble panel. UpdateRow sizes the bubble around the content
 * and mirrors the layout for sent rows. The static helpers create text content sized to a width;
 * MsgPic and SetPic create image content. Clicking the avatar or an image raises an event carrying
 * Uid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 聊天行的基类：头像、昵称和气泡。收到的行头像在左，自己发的行头像在右，
    /// 行宽按内容定，行高按气泡定（调用方读 Height 排表格）。
    /// </summary>
    public class DefaultChatPanel : UserControl
    {
        #region  事件
        /// <summary>
        /// 展示图片大图
        /// </summary>
        public event UCShowPic OnShowPic;
        /// <summary>
        /// 点击头像，显示详细信息
        /// </summary>
        public event UCShowInfo OnUCShowInfo;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void onShowPic()
        {
            if (OnShowPic != null)
            {
                OnShowPic(Uid);
            }
        }
        protected void onUCShowInfo()
        {
            if (OnUCShowInfo != null)
            {
                OnUCShowInfo(Uid);
            }
        }
        #endregion

        public virtual string Uid { get; set; }

        #region 字段
        private PictureBox picICO = new PictureBox();
        private Label lblname = new Label();
        private Panel panelmsg = new Panel();
        /// <summary>
        /// Set once by Init. It decides which side the avatar goes on and whether stateWidth is
        /// reserved.
        /// </summary>
        private bool issend;
        /// <summary>
        /// 自己发的行，气泡外侧留给发送状态的宽度
        /// </summary>
        protected const int stateWidth = 60;
        #endregion

        #region 初始化
        /// <summary>
        /// 排好头像、昵称和气泡，content 放进气泡。
        /// </summary>
        protected void Init(Image ico, string name, Control content, bool send)
        {
            issend = send;
            picICO.Image = ico;
            picICO.Size = new Size(32, 32);
            picICO.SizeMode = PictureBoxSizeMode.Zoom;
            picICO.Cursor = Cursors.Hand;
            picICO.Click += delegate { onUCShowInfo(); };
            lblname.Text = name;
            lblname.AutoSize = true;
            lblname.ForeColor = Color.Gray;
            lblname.Font = new Font("微软雅黑", 9F);
            // With an empty name the label is hidden, and UpdateRow starts the bubble at y 2
            // instead of below the label.
            lblname.Visible = !String.IsNullOrEmpty(name);
            panelmsg.BackColor = send ? Color.FromArgb(191, 222, 238) : Color.FromArgb(191, 234, 207);
            content.Location = new Point(8, 6);
            panelmsg.Controls.Add(content);
            Controls.Add(picICO);
            Controls.Add(lblname);
            Controls.Add(panelmsg);
            UpdateRow();
        }

        /// <summary>
        /// 按气泡里内容的大小重排整行（内容变了以后再调用）。
        /// </summary>
        protected void UpdateRow()
        {
            // Reads the first control in the bubble, which is the one Init added, so Init must run
            // before UpdateRow.
            Control content = panelmsg.Controls[0];
            // The content sits at 8,6, so the bubble gives 8 px on each side horizontally and 6 px
            // above and below.
            panelmsg.Size = new Size(content.Width + 16, content.Height + 12);
            int top = lblname.Visible ? lblname.PreferredHeight + 2 : 2;
            // Example: a 100×40 received row with no name gives a 116×52 bubble, top 2, width
            // 44+116+4 = 164 and height max(38, 58) = 58. A sent row is 44+116+60 = 220 wide.
            Size = new Size(44 + panelmsg.Width + (issend ? stateWidth : 4), Math.Max(38, top + panelmsg.Height + 4));
            if (issend)
            {
                // Sent example with width 220: the avatar sits at 184, leaving 4 px on the right,
                // and the bubble starts at 220−44−116 = 60. That leaves the 60-px state area on
                // its left.
                picICO.Location = new Point(Width - 36, 2);
                lblname.Location = new Point(Width - 44 - lblname.PreferredWidth, 0);
                panelmsg.Location = new Point(Width - 44 - panelmsg.Width, top);
            }
            else
            {
                picICO.Location = new Point(4, 2);
                lblname.Location = new Point(44, 0);
                panelmsg.Location = new Point(44, top);
            }
        }

        /// <summary>
        /// 气泡在行里的位置
        /// </summary>
        protected Rectangle MsgBounds
        {
            get { return panelmsg.Bounds; }
        }

        /// <summary>
        /// 文字行：原文与译文以 SysHandler.splitchar（换行）相连，按 width 折行。
        /// </summary>
        protected static Label MsgLabel(string text, Font font, int width)
        {
            Label lbl = new Label();
            // Without a font the label uses a 16-pixel 微软雅黑.
            lbl.Font = font ?? new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
            SetText(lbl, text, width);
            return lbl;
        }

        protected static void SetText(Label lbl, string text, int width)
        {
            lbl.Text = text;
            // Wraps at the given width, but never narrower than 60. The height is unbounded, and 4
            // px is added in each direction.
            Size s = TextRenderer.MeasureText(text, lbl.Font, new Size(Math.Max(width, 60), Int32.MaxValue), TextFormatFlags.WordBreak);
            lbl.Size = new Size(s.Width + 4, s.Height + 4);
        }

        /// <summary>
        /// 图片行：缩略图，点击展示大图；还没有图时先显示载入图。
        /// </summary>
        protected PictureBox MsgPic(Image pic)
        {
            PictureBox pb = new PictureBox();
            pb.Cursor = Cursors.Hand;
            pb.Click += delegate { onShowPic(); };
            SetPic(pb, pic);
            return pb;
        }

        protected void SetPic(PictureBox pb, Image pic)
        {
            // With no image yet, shows the loading icon at SysHandler.fileSize. Call SetPic again
            // and then UpdateRow once the image arrives.
            if (pic == null)
            {
                pb.SizeMode = PictureBoxSizeMode.CenterImage;
                pb.Image = IMTalk.Properties.Resources.loding;
                pb.Size = IMSys.SysHandler.fileSize;
            }
            else
            {
                pb.SizeMode = PictureBoxSizeMode.Zoom;
                // The thumbnail is limited to SysHandler.fileSize, and the box takes the
                // thumbnail's exact size.
                pb.Image = Glass.ImgThumbnail.GetThumbnail(pic, IMSys.SysHandler.fileSize.Width, IMSys.SysHandler.fileSize.Height);
                pb.Size = pb.Image.Size;
            }
        }
        #endregion
    }
}
