/*
 * Integer codes naming each message type exchanged with the IM server. Many come in pairs: the
 * request code is odd and the matching push is the next number, such as 1 and 2, 13 and 14, 51 and
 * 52, or 305 and 306. Several names share a value, including 208, 1901, 1902, 1911 and 1912. A
 * switch can use only one name per value as a case label, and a received code cannot show which of
 * those names was meant.
 */
namespace IMComm.client
{
    public class MessageTradeCode
    {
        ////用户请求发送聊天消息
        public const int CONTACTERMESSAGEREQ = 1;
        //用户收到对方发来的聊天消息
        public const int CONTACTERMESSAGEPUSH = 2;

        //用户请求添加好友
        public const int ADDFRIENDMESSAGEREQ = 13;
        //用户收到对方添加好友的请求
        public const int ADDFRIENDMESSAGEPUSH = 14;
        //用户通过对方添加好友的请求
        public const int APPROVEADDFRIENDREQ = 15;
        //用户收到对方通过加好友的结果
        public const int APPROVEADDFRIENDPUSH = 16;
        //用户收到对方删除好友的结果
        public const int DELETEFRIEND = 17;

        //发送群聊消息
        public const int GROUPMESSAGEREQ = 51;
        //收到群消息
        public const int GROUPMESSAGEPUSH = 52;
        //创建群消息
        public const int CREATEGROUPREQ = 53;
        //该用户被创建群(目前去掉)
        public const int CREATEGROUPPUSH = 54;
        //修改群名称
        public const int GROUPNAMECHANGEDREQ = 55;
        //当群名称修改后需要拉取的信息
        public const int GROUPNAMECHANGEDPUSH = 56;
        //修改群头像
        public const int GROUPAVATARCHANGEDREQ = 57;
        //当群头像修改后需要拉取的信息
        public const int GROUPAVATARCHANGEDPUSH = 58;
        //群主邀请成员加群
        public const int ADDGROUPMEMBERREQ = 59;
        //收到群邀请请求
        public const int ADDGROUPMEMBERPUSH = 60;
        //群主删除群成员
        public const int DELGROUPMEMBERREQ = 61;
        //收到被群主删除群成员信息
        public const int DELGROUPMEMBERPUSH = 62;
        //群成员退出群
        public const int GROUPMEMBEREXITREQ = 63;
        //收到群成员退出群的信息
        public const int GROUPMEMBEREXITPUSH = 64;
        //创建群加入
        public const int USERJOINGROUPREQ = 69;
        //创建群发起加入请求
        public const int USERJOINGROUPPUSH = 70;
        //改变群中显示昵称
        public const int GROUPUSERNICKCHANGEDREQ = 81;
        //收到该通知
        public const int GROUPUSERNICKCHANGEDPUSH = 82;
        //改变群公告
        public const int GROUPNOTICECHANGEDREQ = 83;
        //收到该通知
        public const int GROUPNOTICECHANGEDPUSH = 84;

        //请求自己账号相关信息
        public const int REQUESTMYUSERINFO = 201;
        //通知用户服务器黑名单数据已经更新
        public const int DOWNLOADMYBLACKLIST = 208;
        //通知用户服务器添加好友列表数据已经更新
        public const int DOWNLOADCONTACTERLIST = 203;
        //通知用户服务器好友备注已经更新
        public const int DOWNLOADUSERREMARKS = 211;

        //用户下载自己加入群的列表
        public const int DOWNLOADMYGROUPLIST = 230;
        //用户下载自己加入的群的成员信息
        public const int DOWNLOADGROUPMEMBER = 231;
        ////用户根据群ID下载群信息
        public const int DOWNLOADGROUPWITHGROUPID = 232;

        //用户上传文件信息(图片)
        public const int UPLOADFILEINFO = 1901;
        //用户上传文件数据
        public const int UPLOADFILEIDATA = 1902;

        //用户根据url下载图片信息
        public const int REQUESTFILEINFOWITHURL = 1911;
        //用户根据url下载图片
        public const int DOWNLOADFILEWITHURL = 1912;
        
        //请求自己好友相关信息
        public const int REQUESTFRIENDINFO = 207;
        //请求黑名单列表
        public const int REQUESTBLACKLIST = 208;
        //删除黑名单中指定的用户
        public const int DELETEBLACKLIST = 21;
        //增加黑名单中指定的用户
        public const int ADDBLACKLIST = 19;
        //修改联系人备注
        public const int UPDATEREMARK = 10;
        //按帐号查找联系人
        public const int SEARCHCONTACTBYACCOUNT = 209;
        //修改联系人的详细信息
        public const int UPDATEPROFILEINFO = 303;
        //修改昵称
        public const int UPDATENICKNAME = 305;
        /// <summary>
        /// The number right after UPDATENICKNAME (305), following the same pairing as the REQ and
        /// PUSH codes.
        /// </summary>
        public const int UPDATENICKNAME_NOTICE = 306;
        //修改头像
        public const int UPDATEHEAD = 301;
        /// <summary>
        /// Pairs with UPDATEHEAD (301) in the same way.
        /// </summary>
        public const int UPDATEHEAD_NOTICE = 302;
        //获取二维码
        public const int UPQRCODE = 202;

        public const int UPQRCODE_USER = 210;

        /// <summary>
        /// 73 falls in the group range (51 to 84) rather than beside the other QR code numbers 202
        /// and 210.
        /// </summary>
        public const int GROUP_UPQRCODE = 73;

        public const int GROUP_UPQRCODE_INFORMATION = 233;

        /// <summary>
        /// Same value as REQUESTFILEINFOWITHURL. DOWN_FILE_DATA, UP_FILE_INFORMTION and
        /// UP_FILE_DATA likewise repeat 1912, 1901 and 1902 from the codes above.
        /// </summary>
        public const int DOWN_FILE_INFORMATION = 1911;

        public const int DOWN_FILE_DATA = 1912;

        public const int UP_FILE_INFORMTION = 1901;

        public const int UP_FILE_DATA = 1902;
        //打招呼
        public const int CALL_HI = 191;


        /// <summary>
        /// Pairs with CALL_HI (191), and 193 and 194 below form the next pair.
        /// </summary>
        public const int RECEIVE_CALL_HI = 192;
   //打招呼统计回复
        public const int CALL_HI_RESCULT = 193;
        //收到打招呼统计通知
        public const int PUSH_CALL_HI_RESCULT = 194;

    }
}
