namespace IMComm
{
    /// <summary>
    /// 通知协议---通知响应类型
    /// </summary>
    public enum NotifyRet
    {
        //同意： 接收用户[添加，邀请]请求
        Agree,
        //拒绝：拒绝用户[添加，邀请]请求
        Refuse,
        /**
          * 完成:  邀请新好友时，所有好友都点击，进入此状态，服务器将调用新好友申请接口
          */
        Finished,
        /// <summary>
        /// Reply to a notification; the values follow declaration order starting at 0.
        /// </summary>
        SendAddFriends,
        YES = Agree,
        NO = Refuse,
        NONE = Finished,
        VERIFYSEND = SendAddFriends
    }
}
