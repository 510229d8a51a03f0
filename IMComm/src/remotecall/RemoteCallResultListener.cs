/*
 * Callback signatures for download, upload and upload progress. Each pairs a status or id with a
 * url string, a Hashtable or a progress int.
 */
using System;
using System.Collections;

namespace IMComm.remotecall
{
    /// <summary>
    /// 下载广播状态
    /// </summary>
    /// <param name="filetype"></param>
    /// <param name="hashtable"></param>
    public delegate void DownEvent(int filetype, Hashtable hashtable);
    public delegate void QueryFriendsPic(int msg, Hashtable url);
    public delegate void UpLoadEvent(String msg,String url);
    public delegate void UpLoadAbEvent(String msg, String url);
    public delegate void GroupChatPic(int msg, Hashtable url);
    public delegate void UpLoadFilePro(String mid, int provalue);
}
