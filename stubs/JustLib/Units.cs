// Stand-in for the outside library JustLib, written from IMTalk's callers: what the lists need to know of
// the people and groups the program gives them (IMTalk's ContextUser is an IUser, its GroupContext an IGroup).
using System.Drawing;

namespace JustLib
{
    /// <summary>A person or a group shown in a list; ids are strings.</summary>
    public interface IUnit
    {
        string ID { get; }
        string Name { get; }
    }

    public interface IUser : IUnit
    {
        /// <summary>The friend-list catalog the user goes into; empty means 我的好友.</summary>
        string DefaultFriendCatalog { get; }
        Image HeadImage { get; }
    }

    public interface IGroup : IUnit
    {
    }

    public interface IHeadImageGetter
    {
        Image GetHeadImage(IUser user);
    }

    public enum UserStatus
    {
        Online,
        NotOnline,
        ONLINE = Online,
        IMUserStatus_Offline = NotOnline
    }
}
