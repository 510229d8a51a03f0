using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication1.UCControl;
using IMTalk.Tests.UI;
using Xunit;

namespace IMTalk.Tests.Dialogs
{
    public class RowsTests
    {
        /// <summary>A received picture row: the picture opens the big picture (OnShowPic), the avatar the profile
        /// (OnUCShowInfo), each with the row's Uid.</summary>
        [Fact]
        public void Picture_row_raises_show_pic_and_show_info_with_its_uid()
        {
            var row = new ReseaveChatPanel(400, MsgType.Me, new Bitmap(32, 32), "bob", new Bitmap(300, 200), "") { Uid = "42" };
            string pic = null, info = null;
            row.OnShowPic += uid => pic = uid;
            row.OnUCShowInfo += uid => info = uid;
            PictureBox[] boxes = Ui.All<PictureBox>(row);
            Ui.Click(boxes.Single(b => b.Parent != row));
            Assert.Equal("42", pic);
            Assert.Null(info);
            Ui.Click(boxes.Single(b => b.Parent == row));
            Assert.Equal("42", info);
        }

        /// <summary>The rows are stacked by their Height: a long text wraps at the width the caller gives and makes
        /// the row taller.</summary>
        [Fact]
        public void Text_row_grows_with_long_text()
        {
            var font = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
            var shortRow = new SendChatPanel(300, MsgType.You, null, "", null, "你好", font);
            var longRow = new SendChatPanel(300, MsgType.You, null, "", null, string.Concat(Enumerable.Repeat("很长的一句话 ", 30)) + IMSys.SysHandler.splitchar + "a long sentence", font);
            Assert.True(longRow.Height > shortRow.Height + 60);
            Assert.True(longRow.Width < 300 + 120);
        }

        /// <summary>A received file: the download link hands the row's Uid to the owner (onDownFileSucess), which
        /// downloads; showui then shows the result and keeps the path to open.</summary>
        [Fact]
        public void File_row_download_raises_the_event_and_showui_shows_the_result()
        {
            var row = new FileReseaveChatPanel("f/9", null, "bob", false) { Uid = "m-1", filepath = "" };
            string objid = null;
            row.onDownFileSucess += (id, path) => objid = id;
            LinkLabel link = Ui.All<LinkLabel>(row).Single();
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            Assert.Equal("m-1", objid);
            row.showui(false, "");
            Assert.Equal("重新下载", link.Text);
            Assert.Contains(Ui.All<Label>(row), l => l.Text == "下载失败");
            row.showui(true, "/tmp/a.txt");
            Assert.Equal("打开文件", link.Text);
            Assert.Equal("/tmp/a.txt", row.filepath);
        }
    }
}
