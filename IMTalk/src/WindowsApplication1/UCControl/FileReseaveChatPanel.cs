using System;
using System.Drawing;
using System.Windows.Forms;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;

namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 收到的文件行：文件名和大小；“下载”交给窗口去下载（onDownFileSucess），
    /// 下载好后（showui/setdownSuccess）可“打开文件”。
    /// </summary>
    public class FileReseaveChatPanel : DefaultChatPanel
    {
        /// <summary>
        /// 点击下载：objid 为 Uid（消息 MID），filepath 为已知的本地路径
        /// </summary>
        public event downfilesucess onDownFileSucess;

        /// <summary>
        /// 下载到本地的文件路径
        /// </summary>
        public string filepath;

        private Panel panelfile = new Panel();
        private Label lblfile;
        private LinkLabel lnkfile = new LinkLabel();
        private Label lblstate = new Label();
        private bool isdown;

        public FileReseaveChatPanel(string content, Image ico, string name, bool isDown)
        {
            // content 是文件的地址，最后一段先当文件名，载入时换成消息里的 fn
            string[] urls = (content ?? "").Split('/');
            // The trailing line break reserves a second line, which OnLoad fills with the size.
            lblfile = MsgLabel(urls[urls.Length - 1] + "\r\n", null, 200);
            lnkfile.AutoSize = true;
            lnkfile.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkfile_LinkClicked);
            lblstate.AutoSize = true;
            lblstate.ForeColor = Color.Gray;
            panelfile.Controls.Add(lblfile);
            panelfile.Controls.Add(lnkfile);
            panelfile.Controls.Add(lblstate);
            Init(ico, name, panelfile, false);
            if (isDown)
            {
                setdownSuccess();
            }
            else
            {
                showstate("下载", "");
            }
        }

        /// <summary>
        /// 文件名和大小在消息的 JSON（fn、fs）里
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // Looks in the friend messages first, then the group messages. If neither has Uid,
                // the exception is swallowed and the name taken from the address stays.
                IMTalkDB.DBObject.FriendMsg fm = IMTalkDBDAO.BizDb.DaoFriendsMsg.getMsgId(Uid);
                JObject json = JObject.Parse(fm != null ? fm.JSONCONTENT : IMTalkDBDAO.BizDb.DaoGmGid.getMsgId(Uid).JSONCONTENT);
                if (json["fn"] != null)
                {
                    // 好友文件的 fs 已是“12.00KB”，群文件的 fs 是字节数
                    long size;
                    // A value such as "12.00KB" fails TryParse and is shown as it is. A value such
                    // as "12288" parses and goes through convertFileSize.
                    string fs = json["fs"] == null ? "" : json["fs"].ToString();
                    SetText(lblfile, json["fn"] + "\r\n" + (Int64.TryParse(fs, out size) ? IMTalk.Handler.SysHelp.convertFileSize(size) : fs), 200);
                    // Runs again with the current texts so the link and the state move under the
                    // relabelled, resized file name.
                    showstate(lnkfile.Text, lblstate.Text);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 已下载
        /// </summary>
        public void setdownSuccess()
        {
            isdown = true;
            showstate("打开文件", "已下载");
        }

        /// <summary>
        /// 下载结果：成功后记下路径，可打开；失败可重新下载。
        /// </summary>
        public void showui(bool flag, string tmpfilepath)
        {
            if (flag)
            {
                filepath = tmpfilepath;
                setdownSuccess();
            }
            else
            {
                isdown = false;
                showstate("重新下载", "下载失败");
            }
        }

        private void showstate(string link, string state)
        {
            lnkfile.Text = link;
            lnkfile.Enabled = true;
            lblstate.Text = state;
            lnkfile.Location = new Point(0, lblfile.Bottom);
            lblstate.Location = new Point(lnkfile.PreferredWidth + 10, lblfile.Bottom);
            // The bubble is at least 160 wide so the link and the state fit side by side.
            panelfile.Size = new Size(Math.Max(lblfile.Width, 160), lblfile.Bottom + lnkfile.PreferredHeight);
            UpdateRow();
        }

        private void lnkfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Once downloaded, a click opens the file with the shell. Any failure, including a
            // null filepath, only shows a message.
            if (isdown)
            {
                try
                {
                    System.Diagnostics.Process.Start(filepath);
                }
                catch (Exception)
                {
                    MessageBox.Show("文件打不开：" + filepath, "提示");
                }
                return;
            }
            // The link stays disabled until showui or setdownSuccess calls showstate, which
            // enables it again.
            lnkfile.Enabled = false;
            lblstate.Text = "下载中…";
            if (onDownFileSucess != null)
            {
                // The handler runs synchronously. filepath is still null here unless it was set
                // earlier.
                onDownFileSucess(Uid, filepath);
            }
        }
    }
}
