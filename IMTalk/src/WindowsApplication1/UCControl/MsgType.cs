/*
 * Lists chat-line directions and contents as one enum, numbered 0 to 10 in declared order.
 */
namespace WindowsApplication1.UCControl
{
    /// <summary>
    /// 聊天行的种类：收到的（Reseave/client/resavetext/Me/everting）、自己发的（Send/sendortext/You/all），
    /// 以及行的内容（Text 文字、PIC 图片）。
    /// </summary>
    public enum MsgType
    {
        Reseave, client, resavetext, Me, everting,
        Send, sendortext, You, all,
        /// <summary>
        /// Content kinds share the enum with directions, so Text is 9 and PIC is 10.
        /// </summary>
        Text, PIC
    }
}
