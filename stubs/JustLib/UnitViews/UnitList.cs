// Stand-in for the outside library JustLib, written from IMTalk's callers: what the friend, group and
// recent lists share. Each list is a CCWin ChatListBox whose sub-items carry the unit in Tag.
using System;
using System.Linq;
using System.Windows.Forms;
using CCWin.SkinControl;
using ESBasic;

namespace JustLib.UnitViews
{
    internal static class UnitList
    {
        internal static ChatListBox Create(UserControl owner)
        {
            ChatListBox list = new ChatListBox { Dock = DockStyle.Fill, IconSizeMode = ChatListItemIcon.Size24X24, SubItemMenu = new ContextMenuStrip() };
            owner.Controls.Add(list);
            return list;
        }

        internal static ChatListItem AddCatalog(ChatListBox list, string text, bool open)
        {
            ChatListItem catalog = new ChatListItem { Text = text, IsOpen = open };
            list.Items.AddRange(new[] { catalog });
            return catalog;
        }

        internal static ChatListSubItem NewSubItem(IUnit unit, System.Drawing.Image image)
        {
            return new ChatListSubItem(unit.ID, unit.Name, unit.Name, "", ChatListSubItem.UserStatus.Online, image) { Tag = unit };
        }

        internal static ChatListSubItem Find(ChatListBox list, Func<ChatListSubItem, bool> match)
        {
            return list.Items.SelectMany(i => i.SubItems).FirstOrDefault(match);
        }

        internal static ChatListItem CatalogOf(ChatListBox list, ChatListSubItem sub)
        {
            return list.Items.FirstOrDefault(i => i.SubItems.Contains(sub));
        }

        internal static void Remove(ChatListBox list, Func<ChatListSubItem, bool> match)
        {
            foreach (ChatListItem catalog in list.Items)
                foreach (ChatListSubItem sub in catalog.SubItems.Where(match))
                    catalog.SubItems.Remove(sub);
        }

        /// <summary>Inserts at index, or at the end when index is out of range (-1).</summary>
        internal static void Insert(ChatListItem catalog, ChatListSubItem sub, int index)
        {
            catalog.SubItems.Insert(index < 0 || index > catalog.SubItems.Count ? catalog.SubItems.Count : index, sub);
        }

        /// <summary>Puts now in old's place, keeping its twinkle state.</summary>
        internal static void Replace(ChatListBox list, ChatListSubItem old, ChatListSubItem now)
        {
            ChatListItem catalog = CatalogOf(list, old);
            int index = catalog.SubItems.ToList().IndexOf(old);
            now.IsTwinkle = old.IsTwinkle;
            catalog.SubItems.RemoveAt(index);
            catalog.SubItems.Insert(index, now);
        }

        internal static void SetTwinkle(ChatListBox list, ChatListSubItem sub, bool twinkle)
        {
            if (sub == null)
                return;
            sub.IsTwinkle = twinkle;
            list.Invalidate();
        }

        /// <summary>A menu entry that raises the event (read when clicked) with the selected sub-item's unit.</summary>
        internal static void AddMenu<T>(ChatListBox list, string text, Func<CbGeneric<T>> handler)
        {
            list.SubItemMenu.Items.Add(text, null, (s, e) =>
            {
                CbGeneric<T> h = handler();
                if (h != null && list.SelectSubItem != null)
                    h((T)list.SelectSubItem.Tag);
            });
        }
    }
}
