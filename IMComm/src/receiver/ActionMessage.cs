using System;

namespace IMComm.receiver
{
    /// <summary>
    /// Broadcast action names passed between the connection layer and the UI. Each value is the key
    /// a receiver registers for, so changing a string breaks any listener that still uses the old
    /// text. Most share the "com.fenvovio.im." prefix, but ACTION_USERINFO_FINISHED and
    /// ACTION_DOWNLOADING_DATA use bare lowercase names, and a receiver must match them exactly as
    /// written. The fields are public static and not readonly, so any code can reassign one at run
    /// time, and senders and receivers then drift apart.
    /// </summary>
    public class ActionMessage
    {

        /// <summary>
        /// 用户踢出
        /// </summary>
        public static String ACTION_KICKOUT_USER = "com.fenvovio.im.ACTION_KICKOUT_USER";

        /// <summary>
        /// 服务器登录成功
        /// </summary>
        public static String ACTION_BIND_SERVER_SUCCESS = "com.fenvovio.im.ACTION_BIND_SERVER_SUCCESS";

        /// <summary>
        /// 服务器断开
        /// </summary>
        public static String ACTION_BIND_SERVER_DISCONNECTED = "com.fenvovio.im.ACTION_BIND_SERVER_DISCONNECTED";

        /// <summary>
        /// 连接服务器错误
        /// </summary>
        public static String ACTION_CONNECT_SERVER_ERROR = "com.fenvovio.im.ACTION_CONNECT_SERVER_ERROR";

        /// <summary>
        /// 聊天消息
        /// </summary>
        public static String ACTION_FRIENDCHAT_MESSAGE = "com.fenvovio.im.ACTION_FRIENDCHAT_MESSAGE";

        /// <summary>
        /// 呼叫实时聊天消息
        /// </summary>
        public static String ACTION_CALL_FRIENDCHAT_MESSAGE = "com.fenvovio.im.ACTION_CALL_FRIENDCHAT_MESSAGE";

        /// <summary>
        /// 推送呼叫实时聊天消息
        /// </summary>
        public static String ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE = "com.fenvovio.im.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE";

        /// <summary>
        /// 通知界面刷新来消息提示音
        /// </summary>
        public static String ACTION_UPDATE_CHAGE_MSG = "com.fenvovio.im.ACTION_UPDATE_CHAGE_MSG";

        /// <summary>
        /// 群聊天消息
        /// </summary>
        public static String ACTION_GROUPCHAT_MESSAGE = "com.fenvovio.im.ACTION_GROUPCHAT_MESSAGE";

        /// <summary>
        /// 会话状态变化
        /// </summary>
        public static String ACTION_SESSIONSTAT_CHANGED = "com.fenvovio.im.ACTION_SESSIONSTAT_CHANGED";

        /// <summary>
        /// 添加用户
        /// </summary>
        public static String ACTION_CONTACTER_VERIFY = "com.fenvovio.im.ACTION_CONTACTER_VERIFY";

        /// <summary>
        /// 通知上层，联系人发生了变化
        /// </summary>
        public static String ACTION_CONTACTER_CHANGED = "com.fenvovio.im.ACTION_CONTACTER_CHANGED";

        /// <summary>
        /// 添加联系人成功
        /// </summary>
        public static String ACTION_ADD_CONTACTER_OK = "com.fenvovio.im.ACTION_ADD_CONTACTER_OK";

        /// <summary>
        /// 添加联系人失败
        /// </summary>
        public static String ACTION_ADD_CONTACTER_ERR = "com.fenvovio.im.ACTION_ADD_CONTACTER_ERR";

        /// <summary>
        /// 添加联系人结果广播
        /// </summary>
        public static String ACTION_ADD_CONTACTER_BRO = "com.fenvovio.im.ACTION_ADD_CONTACTER_BRO";

        /// <summary>
        /// 更新联系人备注信息
        /// </summary>
        public static String ACTION_CONTACTER_UPDATE_LOCAL = "com.fenvovio.im.ACTION_CONTACTER_UPDATE_LOCAL";

        /// <summary>
        /// 更新联系人昵称信息
        /// </summary>
        public static String ACTION_CONTACTER_UPDATE_NICKNAME = "com.fenvovio.im.ACTION_CONTACTER_UPDATE_NICKNAME";

        /// <summary>
        /// 群组变化通知
        /// </summary>
        public static String ACTION_GROUPLIST_CHANGED = "com.fenvovio.im.ACTION_GROUPLIST_CHANGED";

        /// <summary>
        /// 群组名称变更通知
        /// </summary>
        public static String ACTION_GROUPNAME_CHANGED = "com.fenvovio.im.ACTION_GROUPNAME_CHANGED";

        /// <summary>
        /// 群组头像变更通知
        /// </summary>
        public static String ACTION_GROUPAVATAR_CHANGED = "com.fenvovio.im.ACTION_GROUPAVATAR_CHANGED";

        /// <summary>
        /// 新增群组通知
        /// </summary>
        public static String ACTION_NEWGROUP_DOWNLOAD = "com.fenvovio.im.ACTION_NEWGROUP_DOWNLOAD";

        /// <summary>
        /// 新增用户通知
        /// </summary>
        public static String ACTION_NEWUSER_DOWNLOAD = "com.fenvovio.im.ACTION_NEWUSER_DOWNLOAD";

        /// <summary>
        /// 群成员数量变更通知
        /// </summary>
        public static String ACTION_GROUPNUMBER_CHANGED = "com.fenvovio.im.ACTION_GROUPNUMBER_CHANGED";

        /// <summary>
        /// 更新群组签到按钮用
        /// </summary>
        public static String GROUP_UPDATE_SIGNACT = "com.fenvovio.im.GROUP_UPDATE_SIGNACT";

        /// <summary>
        /// 群成员被踢出
        /// </summary>
        public static String ACTION_GROUPNUMBER_KICKOUT = "com.fenvovio.im.ACTION_GROUPNUMBER_KICKOUT";

        /// <summary>
        /// 退出方式为解散后，通知退群
        /// </summary>
        public static String ACTION_EXITGROUP = "com.fenvovio.im.ACTION_EXITGROUP";

        /// <summary>
        /// 刷新群成员
        /// </summary>
        public static String ACTION_REFRESHGROUPMEMBER = "com.fenvovio.im.ACTION_REFRESHGROUPMEMBER";

        /// <summary>
        /// 服务器下载数据完成
        /// </summary>
        public static String ACTION_DOWNLOAD_FINISHED = "com.fenvovio.im.ACTION_DOWNLOAD_FINISHED";
        /// <summary>
        /// 服务器通知下载用户资料
        /// </summary>
        public static String ACTION_USERINFO_FINISHED = "action_userinfo_finished";

        /// <summary>
        /// 服务器通知下载数据
        /// </summary>
        public static String ACTION_DOWNLOADING_DATA = "action_download_data";

        /// <summary>
        /// 消息到来显示提示(注：消息来的时候，点击进入欢迎界面之前)
        /// </summary>
        public static String ACTION_NOTI_NEW_CHAT_MSG = "com.fenvovio.im.ACTION_NOTI_NEW_CHAT_MSG";

        /// <summary>
        /// 隐身好友红提示
        /// </summary>
        public static String ACTION_INVISIBLE_FRIEND_RED = "com.fenvovio.im.ACTION_INVISIBLE_FRIEND_RED";

        /// <summary>
        /// 隐身好友未读提交刷新
        /// </summary>
        public static String ACTION_INVISIBLE_FRIEND_MI = "com.fenvovio.im.ACTION_INVISIBLE_FRIEND_MI";

        /// <summary>
        /// 隐身好友刷新完毕
        /// </summary>
        public static String ACTION_INVISIBLE_FRIEND_MI_FINISH = "com.fenvovio.im.ACTION_INVISIBLE_FRIEND_MI_FINISH";

        /// <summary>
        /// 轶文发布完成通知
        /// </summary>
        public static String ACTION_UPATE_YIWEN_STATE = "com.fenvovio.im.ACTION_UPATE_YIWEN_STATE";

        /// <summary>
        /// 用户信息更改
        /// </summary>
        public static String USER_UPDATE_INFORMATION = "com.fenvovio.im.USER_UPDATE_INFORMATION";
        /// <summary>
        /// 结束聊天详情界面
        /// </summary>
        public static String FINISH_LIAOTIAN_LIAOTIANXIANGQING = "com.fenvovio.im.FINISH_LIAOTIAN_LIAOTIANXIANGQING";
        /// <summary>
        /// 更新群列表界面
        /// </summary>
        public static String UPDATE_GROUPLISTACT = "com.fenvovio.im.UPDATE_GROUPLISTACT";
        /// <summary>
        /// 消息转发完成时刷新界面
        /// </summary>
        public static String ACTION_FORWARD_MESSAGE = "com.fenvovio.im.ACTION_FORWARD_MESSAGE";
        /// <summary>
        /// 在成员列表里输入昵称
        /// </summary>
        public static String ACTION_GROUPMEMBERNICK = "com.fenvovio.im.ACTION_GROUPMEMBERNICK";
    }
}
