namespace IMComm
{
    /// <summary>
    /// Values run from 0 in declaration order, so insert new members only at the end.
    /// </summary>
    public enum DownFileType
    {
        user,
        friendsvar,
        group,
        groupmember,
        friendmsg,
        groupmsg
    }
}
