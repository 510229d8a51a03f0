namespace IMTalk.IMPanel
{
    /// <summary>
    /// 好友验证的未读标记：uid 为最近一条验证的用户（空为无），read 为 0 表示有未读。
    /// </summary>
    public class sysaddfriendsinfo
    {
        public string uid = "";
        public int read = 1;
    }
}
