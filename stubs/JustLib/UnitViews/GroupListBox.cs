// Stand-in for the outside library JustLib, written from IMTalk's callers: the group list. A double click
// opens the group's chat; the menu on a group raises the events below with that group.
using System.Windows.Forms;
using CCWin.SkinControl;
using ESBasic;

namespace JustLib.UnitViews
{
    public class GroupListBox : UserControl
    {
        private readonly ChatListBox list;
        private readonly ChatListItem catalog;

        public event CbGeneric<IGroup> GroupDoubleClicked;
        public event CbGeneric<IGroup> QuitGroupClicked;
        public event CbGeneric<IGroup> ChatRecordClicked;
        public event CbGeneric<IGroup> GroupInfoClicked;
        public event CbGeneric<IGroup> GroupCodeClicked;
        public event CbGeneric<IGroup> GroupModtifyClicked;
        public event CbGeneric<IGroup> DismissGroupClicked;

        public GroupListBox()
        {
            list = UnitList.Create(this);
            catalog = UnitList.AddCatalog(list, "我的群组", true);
            list.DoubleClickSubItem += (s, e) => GroupDoubleClicked?.Invoke((IGroup)e.SelectSubItem.Tag);
            UnitList.AddMenu(list, "发送消息", () => GroupDoubleClicked);
            UnitList.AddMenu(list, "群资料", () => GroupInfoClicked);
            UnitList.AddMenu(list, "群二维码", () => GroupCodeClicked);
            UnitList.AddMenu(list, "修改我的群昵称", () => GroupModtifyClicked);
            UnitList.AddMenu(list, "消息记录", () => ChatRecordClicked);
            UnitList.AddMenu(list, "退出该群", () => QuitGroupClicked);
            UnitList.AddMenu(list, "解散该群", () => DismissGroupClicked);
        }

        /// <summary>Empties the list; catalogName, when given, titles it.</summary>
        public void Initialize(IUser currentUser, string catalogName)
        {
            catalog.SubItems.Clear();
            if (!string.IsNullOrEmpty(catalogName))
                catalog.Text = catalogName;
        }

        public void AddGroup(IGroup group)
        {
            insertGroup(group, -1);
        }

        /// <summary>Adds the group at index (at the end when out of range); an entry with the same id goes first.</summary>
        public void insertGroup(IGroup group, int index)
        {
            RemoveGroup(group.ID);
            UnitList.Insert(catalog, UnitList.NewSubItem(group, null), index);
        }

        public void RemoveGroup(string groupID)
        {
            UnitList.Remove(list, s => s.ID == groupID);
        }

        /// <summary>The group's index in the list, or -1.</summary>
        public int GroupPostion(string groupID)
        {
            for (int i = 0; i < catalog.SubItems.Count; i++)
                if (catalog.SubItems[i].ID == groupID)
                    return i;
            return -1;
        }

        public void SetTwinkleState(string groupID, bool twinkle)
        {
            UnitList.SetTwinkle(list, UnitList.Find(list, s => s.ID == groupID), twinkle);
        }
    }
}
