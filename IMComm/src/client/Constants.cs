/*
 * Callback signatures that take a message type string, two of them with a Hashtable payload, plus
 * the packet kinds Request (0) and Response (1).
 */
using System;


namespace IMComm.client
{
    public delegate void updateNotify(string msgType, System.Collections.Hashtable hashtable);
    public delegate void friendchat(String msgType, System.Collections.Hashtable hashtable);
    public delegate void msgNotify(String msgtype);
  

    // 客户端与服务器通讯的两种数据报文类型：Request , Response
    public enum PacketType
    {
        Request,
        Response
    }
}
