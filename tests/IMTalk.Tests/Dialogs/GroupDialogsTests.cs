using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IMSys;
using IMTalk.Context;
using IMTalk.Dlg;
using IMTalk.Tests.Server;
using IMTalk.Tests.UI;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
using Xunit;
using ZXing;

namespace IMTalk.Tests.Dialogs
{
    /// <summary>CreateGroup, IMCommDeleterGroupMember and DlgCodeShow, driven through their own buttons by signed-in
    /// users of the stand-in server (seed: alice 1001, bob 1002, carol 1003, friends of each other).</summary>
    public class GroupDialogsTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;

        public GroupDialogsTests(StandInServer server) { this.server = server; }

        /// <summary>Ticks the users uids in the dialog's list and clicks 确定; returns the result and the users it reports.</summary>
        static string Ok(Form d, string list, string[] uids)
        {
            d.Show();
            var clb = (CheckedListBox)d.Controls.Find(list, true)[0];
            for (int i = 0; i < clb.Items.Count; i++)
                clb.SetItemChecked(i, uids.Contains(((ContextUser)clb.Items[i]).UserID));
            ((Button)d.Controls.Find("gBtnOK", true)[0]).PerformClick();
            return d.DialogResult.ToString();
        }

        /// <summary>Creates group a[0] inviting a[1..]; returns the new group id once createGroupSucess named it.</summary>
        static string Create(string[] a)
        {
            using (var d = new CreateGroup())
            {
                string raised = null;
                d.createGroupSucess += g => raised = g.GID + "";
                ((TextBox)d.Controls.Find("txtGroupName", true)[0]).Text = a[0];
                return Ok(d, "clbFriends", a.Skip(1).ToArray()) == "OK" ? raised : null;
            }
        }

        /// <summary>The group a[0] in the local database: name, manager, member ids.</summary>
        static string Group(string[] a)
        {
            Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(int.Parse(a[0]));
            return g == null ? "" : g.NAME + " " + g.MNGERID + " " + string.Join(",", IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(g.GID).Select(m => m.USERID).OrderBy(x => x));
        }

        /// <summary>a[0] addMember/deleteMember on group a[1] with the users a[2..]; returns the result, ContextUserLst
        /// and the group's MEMBERVER.</summary>
        static string Modify(string[] a)
        {
            Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId(int.Parse(a[1]));
            using (var d = new IMCommDeleterGroupMember(a[0] == "addMember" ? GroupMemberModify.addMember : GroupMemberModify.deleteMember, g))
                return Ok(d, "clbUsers", a.Skip(2).ToArray()) + " " + string.Join(",", d.ContextUserLst.Select(u => u.UserID))
                    + " " + IMTalkDBDAO.BizDb.DaoGroups.getGroupId(g.GID).MEMBERVER;
        }

        /// <summary>Opens DlgCodeShow: the text of the QR code shown, and of the picture saved for the next opening.</summary>
        static string QrText(string[] a)
        {
            using (var d = new DlgCodeShow())
                return Decode(((PictureBox)d.Controls.Find("skinPicBox", true)[0]).BackgroundImage) + " " + Decode(FileHandler.getContentImg("code_1001.png"));
        }

        static string Decode(Image img)
        {
            Result r = img == null ? null : new BarcodeReader().Decode((Bitmap)img);
            return r == null ? null : r.Text;
        }

        [Fact]
        public void CreateGroup_stores_the_group_and_the_invited_get_it()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            {
                string gid = alice.Run(Create, "周末", "1002");
                Assert.NotNull(gid);
                Assert.Equal("周末 1001 1001,1002", alice.Run(Group, gid));
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) == "周末 1001 1001,1002"));
            }
        }

        [Fact]
        public void Adding_and_removing_members_reach_them_and_the_database_follows()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            using (var bob = new ProgramUser(server, "bob", "bob123"))
            using (var carol = new ProgramUser(server, "carol", "carol123"))
            {
                string gid = alice.Run(Create, "项目", "1002");
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) != ""));

                Assert.Equal("OK 1003 2", alice.Run(Modify, "addMember", gid, "1003"));
                Assert.True(ProgramUser.Wait(() => carol.Run(Group, gid).EndsWith(" 1003")));
                Assert.Equal("OK 1002 3", alice.Run(Modify, "deleteMember", gid, "1002"));
                Assert.Equal("项目 1001 1001,1003", alice.Run(Group, gid));
                Assert.True(ProgramUser.Wait(() => bob.Run(Group, gid) == "项目 1001 1001,1003"));
            }
        }

        /// <summary>The first opening asks the server (no saved picture), the second shows the picture saved by the first.</summary>
        [Fact]
        public void DlgCodeShow_shows_the_own_bar_as_a_qr_code()
        {
            using (var alice = new ProgramUser(server, "alice", "alice123"))
            {
                alice.Run(a => { File.Delete(FileHandler.GetImgPath("code_1001.png", VarType.Img)); return null; });
                Assert.Equal("imtalk://user/1001 imtalk://user/1001", alice.Run(QrText));
                Assert.Equal("imtalk://user/1001 imtalk://user/1001", alice.Run(QrText));
            }
        }
    }
}
