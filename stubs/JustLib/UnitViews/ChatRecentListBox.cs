// Stand-in for the outside library JustLib, written from IMTalk's callers: the list of recent chats with
// users and groups. A unit is known by its id and by being a group or not; the events carry both. Unread
// units twinkle; the menu deletes one unit or all of them (the list drops them, then raises the event).
using System.Windows.Forms;
using CCWin.SkinControl;
using ESBasic;

namespace JustLib.UnitViews
{
    public class ChatRecentListBox : UserControl
    {
        private readonly ChatListBox list;
        private readonly ChatListItem catalog;

        /// <summary>(unit id, is a group) for each event.</summary>
        public event CbGeneric<string, bool> UnitClicked;
        public event CbGeneric<string, bool> UnitDoubleClicked;
        public event CbGeneric<string, bool> ChatRecordClicked;
        public event CbGeneric<string, bool> DeleteRecordClicked;
        public event CbGeneric<string, bool> DeleteAllRecordClicked;

        public ChatRecentListBox()
        {
            list = UnitList.Create(this);
            catalog = UnitList.AddCatalog(list, "最近联系人", true);
            list.MouseClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Left && list.SelectSubItem != null)
                    Raise(UnitClicked, list.SelectSubItem);
            };
            list.DoubleClickSubItem += (s, e) => Raise(UnitDoubleClicked, e.SelectSubItem);
            list.SubItemMenu.Items.Add("消息记录", null, (s, e) => Raise(ChatRecordClicked, list.SelectSubItem));
            list.SubItemMenu.Items.Add("删除会话", null, (s, e) =>
            {
                ChatListSubItem sub = list.SelectSubItem;
                catalog.SubItems.Remove(sub);
                Raise(DeleteRecordClicked, sub);
            });
            list.SubItemMenu.Items.Add("清空会话列表", null, (s, e) =>
            {
                catalog.SubItems.Clear();
                DeleteAllRecordClicked?.Invoke("", false);
            });
        }

        /// <summary>Adds the unit at index (at the end when out of range); the same unit already listed goes first.</summary>
        public void AddRecentUnit(IUnit unit, int index)
        {
            RemoveUnit(unit);
            UnitList.Insert(catalog, UnitList.NewSubItem(unit, unit is IUser ? ((IUser)unit).HeadImage : null), index);
        }

        public void RemoveUnit(IUnit unit)
        {
            UnitList.Remove(list, s => Is(s, unit.ID, unit is IGroup));
        }

        /// <summary>Removes every unit with this id, user or group.</summary>
        public void RemoveUser(string unitID)
        {
            UnitList.Remove(list, s => s.ID == unitID);
        }

        /// <summary>Removes a notice entry (its id is "-" and the notice's user id).</summary>
        public void RemoverMsg(string unitID)
        {
            RemoveUser(unitID);
        }

        /// <summary>True when the unit is listed.</summary>
        public bool GetConstructRecent(IUnit unit)
        {
            return UnitList.Find(list, s => Is(s, unit.ID, unit is IGroup)) != null;
        }

        /// <summary>Shows the user's new name and picture in its place.</summary>
        public void UserStatusChanged(IUser user)
        {
            ChatListSubItem old = UnitList.Find(list, s => Is(s, user.ID, false));
            if (old != null)
                UnitList.Replace(list, old, UnitList.NewSubItem(user, user.HeadImage));
        }

        public void SetTwinkleState(string unitID, bool isGroup, bool twinkle)
        {
            UnitList.SetTwinkle(list, UnitList.Find(list, s => Is(s, unitID, isGroup)), twinkle);
        }

        /// <summary>Stops the unit's twinkling (it has been opened).</summary>
        public void SetTwinkleState(string unitID, bool isGroup)
        {
            SetTwinkleState(unitID, isGroup, false);
        }

        private static bool Is(ChatListSubItem sub, string unitID, bool isGroup)
        {
            return sub.ID == unitID && sub.Tag is IGroup == isGroup;
        }

        private static void Raise(CbGeneric<string, bool> handler, ChatListSubItem sub)
        {
            if (handler != null && sub != null)
                handler(sub.ID, sub.Tag is IGroup);
        }
    }

    /// <summary>The same list under the name the compact main window uses.</summary>
    public class RecentListBox : ChatRecentListBox
    {
    }
}
