/*
 * Declares the callback types used by dialogs, controls and downloads across several namespaces;
 * every one returns void, so a multicast invocation yields no result to combine.
 */
using System;
using IMTalkDB.DBObject;

namespace IMTalk
{
    /// <summary>投递到窗口线程执行的无参委托。</summary>
    public delegate void SafeInvoke();
}

namespace IMTalk.Handler
{
    public delegate void OnDownFinish();
    public delegate void OnDowning(int percent);
    public delegate void OnDownException(Exception ex);
}

namespace IMTalk.Chat
{
    public delegate void OnChatRecordCloss();
    public delegate void ClosePic(string uid);
}

namespace IMTalk.IMControls
{
    /// <summary>
    /// The first argument is typed object, so a handler must cast it to use its members.
    /// </summary>
    public delegate void OnAgree(object ucapproval, string acc);
    public delegate void OnRefuse(object ucapproval, string acc);
    public delegate void DoubleClick(string acc);
    public delegate void ClearAllRecord();
}

namespace IMTalk.Dlg
{
    public delegate void OnDownFile(string msgid, string filepath);
    public delegate void doubleClicked(object obj, bool isgroup);
    public delegate void ClearRecord();
    public delegate void delfriends(string userid);
    public delegate void changeUserInfo(string userid);
    public delegate void blackUserLst(string userid, bool flag);
    /// <summary>
    /// CreateGroup raises this with its new Groups after the local save attempt, before closing
    /// with OK.
    /// </summary>
    public delegate void CreateGroupSuccess(Groups currentGroups);
}

namespace WindowsApplication1.UCControl
{
    public delegate void UCShowPic(string uid);
    public delegate void UCShowInfo(string uid);
    public delegate void downfilesucess(string objid, string filepath);
}
