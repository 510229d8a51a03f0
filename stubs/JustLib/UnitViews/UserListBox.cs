// Stand-in for the outside library JustLib, written from IMTalk's callers: the friend list. Its catalogs are
// 我的好友 and 黑名单 (a user goes into its DefaultFriendCatalog); the menu on a user raises the events below,
// and "移动联系人至" moves the user to another catalog and raises FriendCatalogMoved.
using System.Linq;
using System.Windows.Forms;
using CCWin.SkinControl;
using ESBasic;

namespace JustLib.UnitViews
{
    public class UserListBox : UserControl
    {
        private const string FriendsCatalog = "我的好友";
        private const string BlackCatalog = "黑名单";
        private readonly ChatListBox list;
        private IHeadImageGetter headImageGetter;

        public event CbGeneric<IUser> UserDoubleClicked;
        public event CbGeneric<IUser> RemoveUserClicked;
        public event CbGeneric<IUser> QueryUserInfoClicked;
        public event CbGeneric<IUser> DelBlackClicked;
        public event CbGeneric<IUser> ModifyUserRemarksClicked;
        public event CbGeneric<IUser> ChatRecordClicked;
        /// <summary>(user id, old catalog, new catalog).</summary>
        public event CbGeneric<string, string, string> FriendCatalogMoved;
        public event CbGeneric AddCatalogClicked;
        public event CbGeneric<string> ChangeCatalogNameClicked;
        public event CbGeneric<string> CatalogAdded;
        public event CbGeneric<string> CatalogRemoved;
        public event CbGeneric<string, string, bool> CatalogNameChanged;

        public UserListBox()
        {
            list = UnitList.Create(this);
            list.DoubleClickSubItem += (s, e) => UserDoubleClicked?.Invoke((IUser)e.SelectSubItem.Tag);
            list.SubItemMenu.Opening += (s, e) => BuildMenu();
        }

        public IUser CurrentUser { get; set; }

        public ChatListItemIcon IconSizeMode
        {
            get { return list.IconSizeMode; }
            set { list.IconSizeMode = value; }
        }

        /// <summary>Starts the list over with the empty catalogs 我的好友 and 黑名单.</summary>
        public void InitializeBlack(IUser currentUser, IHeadImageGetter getter)
        {
            CurrentUser = currentUser;
            headImageGetter = getter;
            list.Items.Clear();
            UnitList.AddCatalog(list, FriendsCatalog, false);
            UnitList.AddCatalog(list, BlackCatalog, false);
        }

        /// <summary>Adds the user at index of its catalog (at the end by default); an entry with the same id goes first.</summary>
        public void AddUser(IUser user, int index = -1)
        {
            RemoveUser(user.ID);
            string name = string.IsNullOrEmpty(user.DefaultFriendCatalog) ? FriendsCatalog : user.DefaultFriendCatalog;
            ChatListItem catalog = list.Items.FirstOrDefault(i => i.Text == name) ?? UnitList.AddCatalog(list, name, false);
            UnitList.Insert(catalog, NewSubItem(user), index);
        }

        public void RemoveUser(string userID)
        {
            UnitList.Remove(list, s => s.ID == userID);
        }

        public bool ContainsUser(string userID)
        {
            return UnitList.Find(list, s => s.ID == userID) != null;
        }

        /// <summary>Shows the user's new name and picture in its place.</summary>
        public void UserInfoChanged(IUser user)
        {
            ChatListSubItem old = UnitList.Find(list, s => s.ID == user.ID);
            if (old != null)
                UnitList.Replace(list, old, NewSubItem(user));
        }

        /// <summary>Opens the first catalog.</summary>
        public void ExpandRoot()
        {
            ChatListItem root = list.Items.FirstOrDefault();
            if (root != null)
                root.IsOpen = true;
        }

        public ChatListItemCollection GetAllItem()
        {
            return list.Items;
        }

        public void SetTwinkleState(string userID, bool twinkle)
        {
            UnitList.SetTwinkle(list, UnitList.Find(list, s => s.ID == userID), twinkle);
        }

        private ChatListSubItem NewSubItem(IUser user)
        {
            return UnitList.NewSubItem(user, headImageGetter != null ? headImageGetter.GetHeadImage(user) : user.HeadImage);
        }

        private void BuildMenu()
        {
            ChatListSubItem sub = list.SelectSubItem;
            ChatListItem from = UnitList.CatalogOf(list, sub);
            list.SubItemMenu.Items.Clear();
            UnitList.AddMenu(list, "发送消息", () => UserDoubleClicked);
            UnitList.AddMenu(list, "查看资料", () => QueryUserInfoClicked);
            UnitList.AddMenu(list, "修改备注", () => ModifyUserRemarksClicked);
            UnitList.AddMenu(list, "消息记录", () => ChatRecordClicked);
            UnitList.AddMenu(list, "删除好友", () => RemoveUserClicked);
            if (from.Text == BlackCatalog)
                UnitList.AddMenu(list, "移出黑名单", () => DelBlackClicked);
            ToolStripMenuItem move = new ToolStripMenuItem("移动联系人至");
            foreach (ChatListItem to in list.Items.Where(i => i != from))
            {
                move.DropDownItems.Add(to.Text, null, (s, e) =>
                {
                    from.SubItems.Remove(sub);
                    to.SubItems.Add(sub);
                    FriendCatalogMoved?.Invoke(sub.ID, from.Text, to.Text);
                });
            }
            list.SubItemMenu.Items.Add(move);
        }
    }
}
