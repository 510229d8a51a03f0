/*
 * Builds one search result list from the local database when the popup is created. Friends match
 * through a database query on the text, plus friends whose remark contains the text; groups match
 * by name. Each result row keeps its Friends or Groups object as its tag, which the double-click
 * event hands back. frommove lets the owner keep the popup in place as it moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IMSys;
using IMTalk.IMControls;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using MIVATIX.DBComm.DBObject;

namespace IMTalk.Dlg
{
    /// <summary>
    /// 搜索弹出框：列出本地好友（昵称、账号、电话或备注含搜索词）和群（群名含搜索词）；
    /// 双击一项引发 OndoubleClicked(Friends 或 Groups, 是否群)。
    /// </summary>
    public class SearchFriends : UCPanel
    {
        public event doubleClicked OndoubleClicked;

        private ListView lvResult;
        private ImageList imgHead;

        public SearchFriends(Point location, string text)
        {
            InitializeComponent();
            this.Location = location;

            // The loop adds friends found only by their remark. The Exists check keeps a friend
            // found both ways from appearing twice. An empty text matches every remark, because
            // Contains("") is true.
            List<Friends> friendslst = IMTalkDBDAO.BizDb.DaoFriends.getFriendsList(text);
            foreach (Friends f in IMTalkDBDAO.BizDb.DaoFriends.getFriendsList())
            {
                UserRemarks remark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(f.FRIENDID);
                if (remark != null && remark.NICK != null && remark.NICK.Contains(text) && !friendslst.Exists(x => x.FRIENDID == f.FRIENDID))
                {
                    friendslst.Add(f);
                }
            }
            foreach (Friends f in friendslst)
            {
                //显示名：备注优先，其次昵称
                User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(f.FRIENDID);
                UserRemarks remark = IMTalkDBDAO.BizDb.DaoUserRemarks.getUserRemarkid(f.FRIENDID);
                // The name falls back from remark to the user's nick, and then to the nick stored
                // on the friend row when no user row exists.
                string name = remark != null ? remark.NICK : (user != null ? user.NICK : f.FRIENDNACKNAME);
                additem(name, FileHandler.GetImg(user != null ? user.AVATARD : f.AVATARD, VarType.UserMiddeHeadIcon), f);
            }
            foreach (Groups g in IMTalkDBDAO.BizDb.DaoGroups.getAllList(text))
            {
                additem(g.NAME, FileHandler.GetImg(g.AVATARD, VarType.GroupMiddeHeadIcon), g);
            }
            // The title reports an empty search when no friend and no group matched.
            settitle(lvResult.Items.Count > 0 ? "搜索结果" : "没有找到相关的好友或群");
        }

        private void additem(string name, Image head, object tag)
        {
            // The new image's index is Count - 1, so each item points at the image added with it.
            imgHead.Images.Add(head);
            ListViewItem item = new ListViewItem(name, imgHead.Images.Count - 1);
            item.Tag = tag;
            lvResult.Items.Add(item);
        }

        /// <summary>
        /// 随主窗口移动
        /// </summary>
        public void frommove(Point location)
        {
            this.Location = location;
        }

        private void lvResult_DoubleClick(object sender, EventArgs e)
        {
            if (lvResult.SelectedItems.Count > 0 && OndoubleClicked != null)
            {
                object obj = lvResult.SelectedItems[0].Tag;
                // The second argument is true only for a group, telling the handler how to cast
                // the tag.
                OndoubleClicked(obj, obj is Groups);
            }
        }

        /// <summary>
        /// A single 230-pixel column in details view with no header shows each name next to its
        /// 32x32 head image.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvResult = new System.Windows.Forms.ListView();
            this.imgHead = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // imgHead
            // 
            this.imgHead.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgHead.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // lvResult
            // 
            this.lvResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvResult.Columns.Add("", 230);
            this.lvResult.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lvResult.FullRowSelect = true;
            this.lvResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvResult.Location = new System.Drawing.Point(1, 36);
            this.lvResult.MultiSelect = false;
            this.lvResult.Name = "lvResult";
            this.lvResult.Size = new System.Drawing.Size(248, 313);
            this.lvResult.SmallImageList = this.imgHead;
            this.lvResult.TabIndex = 0;
            this.lvResult.View = System.Windows.Forms.View.Details;
            this.lvResult.DoubleClick += new System.EventHandler(this.lvResult_DoubleClick);
            // 
            // SearchFriends
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(235, 242, 249);
            this.ClientSize = new System.Drawing.Size(250, 350);
            this.Controls.Add(this.lvResult);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "SearchFriends";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SearchFriends";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
