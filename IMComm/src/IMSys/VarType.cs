namespace IMSys
{
    /// <summary>
    /// The kind of picture (or of name, for the remark dialogs) a caller asks for. The callers use
    /// several spellings for the same kinds, so each has its own member.
    /// </summary>
    public enum VarType
    {
        Img, jpg, file, session, SCREEN, s_Download,
        User, user, USER, UserHead, HeadImage, HeadImg, HEAD, USERS_HEADIMG, UserMiddeHeadIcon, FRIEND,
        Group, group, GROUP, GroupHead, GroupImage, GROUPS_HEADIMG, GroupMiddeHeadIcon,
        UserRemark, GroupRemark, NICK_TYPE, GROUP_NICK_TYPE
    }

    /// <summary>
    /// The "usertype" of a download request: which DownFileTask branch stores the file.
    /// </summary>
    public enum DownType
    {
        USER_AVATAR = 7,
        CLIENT_USER_INFO = 11
    }

    /// <summary>
    /// The "futype" of a download request.
    /// </summary>
    public enum SSType
    {
        PIC = 1
    }

    /// <summary>
    /// Trade codes (MessageTradeCode) named by the friend-request screens.
    /// </summary>
    public enum CD
    {
        APPROVAL = 15,
        FRIEND = 207
    }
}
