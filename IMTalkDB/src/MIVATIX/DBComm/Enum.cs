namespace MIVATIX.DBComm
{
    /// <summary>
    /// The values are the stored usertype integers; DBEnum.getUserType maps them back.
    /// </summary>
    public enum user_type
    {
        administrator = 0,//系统管理员
        General = 1,//普通用户
        adminManage = 2//管理员
    }

    /// <summary>
    /// @ 通知状态
    /// </summary>
    public enum NotifyStatus
    {
        /// <summary>
        /// @ 未读
        /// </summary>
        unread = 0,
        /// <summary>
        /// @ 已读
        /// </summary> 
        readed = 1
    }
}
