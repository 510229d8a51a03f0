/*
 * Turns one stored chat message into a bubble and appends it as a new row of tableLayoutPanel1. A
 * message whose FROMID equals the given friend id gets a received-style panel showing the friend's
 * avatar and nickname from currentfrineds; any other message gets a sent-style panel showing the
 * current user's avatar. Within each side the panel type follows MSGTYPE: image, text, file or
 * video. Text may be joined with a translation and given a language-specific font. After placing
 * the bubble, the method scrolls down, writes the message's status and translation back to the
 * database, and queues image messages not yet downloaded for the download worker. Bubbles are also
 * recorded in showPicHashtable, fileDown or sendmsg under the message MID, so other handlers can
 * find them later.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO.Ports;
using System.Media;
using System.Linq;

using JustLib;

using IMSys;
using IMJson;
using IMLog;
using WindowsApplication1.UCControl;
using System.Drawing.Printing;
using Newtonsoft.Json.Linq;
using System.Drawing.Text;
using IMComm.LanguageAction;
using IMTalkDB.DBObject;
using MIVATIX.DBComm;
namespace IMTalk.IMPanel
{
    public partial class IMMain : Form,IHeadImageGetter        
    {

        /// <summary>
        /// Places the bubble in row postion while the table has only one row, and in row postion +
        /// 1 after that. friendid decides the side: FROMID equal to it means the friend sent the
        /// message. The friendsMsg object is changed in place (CONTENT, TRANSLATIONCONTENT, STAT),
        /// and those changes are what get saved at the end.
        /// </summary>
        private void AddFriendMsg(FriendMsg friendsMsg, int postion, int friendid)
        {
            // Kept before the text branch can fill TRANSLATIONCONTENT, so the save check at the
            // end can tell that a translation was fetched during this call.
            string oldTranslation = friendsMsg.TRANSLATIONCONTENT;
            // A table that reports one row but holds no controls is set to zero rows. The
            // increment below then makes the first message's row count 1. Example: RowCount 1 with
            // no controls becomes 0, then 1.
            if (this.tableLayoutPanel1.RowCount == 1 && this.tableLayoutPanel1.Controls.Count <= 0)
            {
                this.tableLayoutPanel1.RowCount = 0;
            }
            // Each call adds exactly one row, whichever branch runs.
            this.tableLayoutPanel1.RowCount += 1;

            if (friendsMsg.FROMID == friendid)
            {


                DefaultChatPanel chatPanel = null;


                    // Received image: the picture is loaded from CONTENT and scaled to
                    // SysHandler.fileSize, and the text argument is empty.
                    if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)//图片
                {
                    // The bubble width is the table width minus 130, so a wider table gives wider
                    // bubbles.
                    chatPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130,
                        MsgType.Me,
                        FileHandler.GetImg(currentfrineds.AVATARD, VarType.HeadImg), currentfrineds.FRIENDNACKNAME, FileHandler.getContentImg(friendsMsg.CONTENT, SysHandler.fileSize.Width, SysHandler.fileSize.Height), "");

                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(this.chatPanel_OnShowPic);
                    chatPanel.Anchor = AnchorStyles.Left;
                    chatPanel.Margin = new Padding(0, 0, 0, 0);
                    // RowCount is 1 only for the first row after the reset above. That bubble is
                    // wrapped in a top-docked Panel 30 pixels taller than itself and put in row
                    // postion. Later bubbles go straight into row postion + 1. Example: the first
                    // message with postion 0 lands in row 0, and a later call with postion 3 lands
                    // in row 4.
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);

                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }
                    //放大镜显示图片列表
                    if (!showPicHashtable.ContainsKey(friendsMsg.MID)) {
                        // Unlike fileDown and sendmsg, an existing entry for the same MID is kept,
                        // not replaced, so the first image panel for a MID stays the one used for
                        // the picture list.
                        showPicHashtable.Add(friendsMsg.MID,chatPanel);
                    }


                }
                else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)//文本
                {

                    // When JSONCONTENT is present, its "mb" value replaces CONTENT, and that
                    // replaced CONTENT is what gets saved later. This parse sits outside the try
                    // below, so a parse exception leaves the method.
                    if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                    {
                        friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                    }

                    // str is the displayed text; the translation may be added before or after it.
                    string str = friendsMsg.CONTENT;
                    PrivateFontCollection PFC = new PrivateFontCollection();
                    // Default font. It changes only when the switch below matches Tibetan,
                    // Mongolian, Uyghur or Kazakh.
                    Font font = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);

                    try
                    {
                        // The text's language is detected with Chinese as the fallback argument,
                        // and myLanguage comes from the current user's LANGUAGE setting. The
                        // translate branches compare the two.
                        LangeuageEnum language = LanguageChange.getLanguageFromText(friendsMsg.CONTENT,LangeuageEnum.Chinese);//对方
                        LangeuageEnum myLanguage = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);//自己

                        // Translation is skipped when the text equals this.addfriends or when
                        // isTransate is off. In that case str stays the bare content.
                        if (!str.Equals(this.addfriends)&&isTransate)//不是添加朋友时候发的消息显示翻译
                        {
                            // Same language as the user: the translation goes after the original.
                            // Different language: it goes before. Example: content "A" and
                            // translation "B" give "A"+splitchar+"B" in the first case and
                            // "B"+splitchar+"A" in the second.
                            if (myLanguage == language)//如果对方的聊天记录和自己一样 就在下面添加翻译
                            { 
                                // A stored translation is reused. A new one is requested only when
                                // the field is empty, and it is kept on friendsMsg so the database
                                // write below saves it.
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string lagTreation = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = lagTreation;
                                }
                                // If translation returned nothing, str stays the bare content and
                                // the language is left as detected.
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    //在聊天历史记录中消除翻译也要找到消除翻译之前的语言
                                    if (language == LangeuageEnum.Chinese)
                                    {
                                        // When the content was classified as Chinese, the language
                                        // is detected again from the translation, so the font fits
                                        // the script actually shown.
                                        language = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT,LangeuageEnum.Chinese);
                                    }
                                    str = str+ SysHandler.splitchar+ friendsMsg.TRANSLATIONCONTENT;
                                }
                            }
                            else
                            {
                                // Same fetch-or-reuse rule as the same-language branch; only where
                                // the translation goes in str differs.
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string lagTreation = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = lagTreation;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    //在聊天历史记录中消除翻译也要找到消除翻译之前的语言
                                    if (language == LangeuageEnum.Chinese)
                                    {
                                        language = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    // The translation comes first, with the original after
                                    // splitchar.
                                    str = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + str;
                                }
                            }
                        }

                        // A result still equal to Chinese falls back to the user's own language,
                        // so the font switch uses myLanguage.
                        if (language==LangeuageEnum.Chinese)
                        {
                            //如果不验证就赋值为自己本去语言
                            language = myLanguage;
                        }

                       
                        // Languages without a case keep the default font. Each case loads a font
                        // file by a relative name into the new collection and reads Families[0],
                        // the only family in it.
                        switch (language)
                        {
                            case LangeuageEnum.Tibetan:
                                PFC.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                FontFamily Font2= PFC.Families[0];
                                font = new Font(Font2, 12, FontStyle.Regular, GraphicsUnit.Point);

                                break;
                            case LangeuageEnum.Mongolian:
                                PFC.AddFontFile("FZMWBTOT_Uni.ttf");
                                FontFamily Font1 = PFC.Families[0];
                                font = new Font(Font1, 17, FontStyle.Regular, GraphicsUnit.Point);
                                break;
                            case LangeuageEnum.Uyghur:
                            // Uyghur and Kazakh share one font file and size.
                            case LangeuageEnum.Kazakh:
                                PFC.AddFontFile("ALKATIP Basma.ttf");
                                FontFamily Font3 = PFC.Families[0];
                                font = new Font(Font3, 12, FontStyle.Regular, GraphicsUnit.Point);

                                break;                           
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any error in detection, translation or font loading is only logged. The
                        // bubble is still built from whatever str and font hold at that point,
                        // possibly without a translation or with the default font.
                        Log.Error("语言翻译异常", ex);
                    }


                    // Same width rule as images. The image argument is null, and str and font
                    // carry the text and its font.
                    chatPanel = new ReseaveChatPanel(this.tableLayoutPanel1.Width - 130,
                    MsgType.Me,
                    FileHandler.GetImg(currentfrineds.AVATARD, VarType.HeadImg), currentfrineds.FRIENDNACKNAME, null, str, font);

                    // Received text bubbles are not added to showPicHashtable, fileDown or
                    // sendmsg.
                    chatPanel.OnShowPic += new UCShowPic(this.chatPanel_OnShowPic);
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.Anchor = AnchorStyles.Left;
                    // Same first-row wrapping rule as for received images.
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);
                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }
                }
                else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)//文件
                {
                    // Here Uid is MID, while image and text bubbles use OBJID.
                    chatPanel = new FileReseaveChatPanel(friendsMsg.CONTENT,
                        FileHandler.GetImg(currentfrineds.AVATARD, VarType.HeadImg), currentfrineds.FRIENDNACKNAME, friendsMsg.ISDOWN == 1);
                    // fileDown is remove-then-add, so each MID has one entry and the newest panel
                    // replaces an older one.
                    chatPanel.Uid = friendsMsg.MID.ToString();
                    ((FileReseaveChatPanel)chatPanel).filepath = friendsMsg.TRANSLATIONCONTENT;
                    // For file and video messages, TRANSLATIONCONTENT is handed to the panel as
                    // its filepath, not used as a translation. ISDOWN == 1 is passed to the
                    // constructor and also marks the panel as downloaded.
                    if (friendsMsg.ISDOWN == 1)
                    {
                        ((FileReseaveChatPanel)chatPanel).setdownSuccess();
                    }
                    ((FileReseaveChatPanel)chatPanel).onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                    // The download-success handler is attached before registration, so the panel
                    // registered under this MID already reports completion.
                    if (this.fileDown.ContainsKey(friendsMsg.MID.ToString()))
                    {
                        this.fileDown.Remove(friendsMsg.MID.ToString());
                    }
                    this.fileDown.Add(friendsMsg.MID.ToString(), chatPanel);
                    chatPanel.Anchor = AnchorStyles.Left;
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);
                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);
                    }


                }
                 else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.video)//短视频
                {
                    // Video panels receive the whole message. ISDOWN reaches them only through the
                    // constructor, since setdownSuccess is not called in this branch.
                    chatPanel = new VIReseaveChatPanel(friendsMsg,
                        FileHandler.GetImg(currentfrineds.AVATARD, VarType.HeadImg), currentfrineds.FRIENDNACKNAME, friendsMsg.ISDOWN == 1);
                    chatPanel.Uid = friendsMsg.MID.ToString();
                    ((VIReseaveChatPanel)chatPanel).filepath = friendsMsg.TRANSLATIONCONTENT;
                    ((VIReseaveChatPanel)chatPanel).onDownFileSucess += new downfilesucess(fileReseaveChatPanel_onDownFileSucess);
                    // Same remove-then-add registration in fileDown as for files.
                    if (this.fileDown.ContainsKey(friendsMsg.MID.ToString()))
                    {
                        this.fileDown.Remove(friendsMsg.MID.ToString());
                    }
                    this.fileDown.Add(friendsMsg.MID.ToString(), chatPanel);
                    chatPanel.Anchor = AnchorStyles.Left;
                    // Same first-row wrapping rule as the other received bubbles.
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);
                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }
                }
               



            }
            else
            {

                //我的消息
                if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image)//图片
                {


                     // Sent image: loaded without the fileSize arguments used for received images.
                     // The nickname is empty because the bubble belongs to the current user.
                     Image img = FileHandler.getContentImg(friendsMsg.CONTENT);
                    SendChatPanel chatPanel = new SendChatPanel(this.tableLayoutPanel1.Width - 130, MsgType.You,
                        FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HeadImg), "", img,"");
                    // STAT is read as an integer, and a negative value calls setsendpicok(true).
                    // For non-negative STAT this branch does not call setsendpicok, while the file
                    // branch below calls it with false.
                    if (Convert.ToInt32(friendsMsg.STAT) < 0)
                    {
                        //这里控制如果发送图片失败的话，则发送成功图片
                        chatPanel.setsendpicok(true);
                    }
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    // sendmsg is remove-then-add under MID, so a repeated render replaces the
                    // earlier sent bubble.
                    if (this.sendmsg.ContainsKey(friendsMsg.MID.ToString()))
                    {
                        sendmsg.Remove(friendsMsg.MID.ToString());
                    }
                    this.sendmsg.Add(friendsMsg.MID.ToString(), chatPanel);
                    chatPanel.OnShowPic += new UCShowPic(this.chatPanel_OnShowPic);
                    // Right anchoring keeps sent bubbles on the right in ordinary rows.
                    chatPanel.Anchor = AnchorStyles.Right;
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        // Inside the first-row wrapper the bubble is docked right instead, because
                        // the wrapper fills the row width.
                        chatPanel.Dock = System.Windows.Forms.DockStyle.Right;
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);

                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }
                }
                else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.text)//文本
                {
                    // Same "mb" extraction as for received text, and it also sits outside the try.
                    if (!string.IsNullOrEmpty(friendsMsg.JSONCONTENT))
                    {
                        friendsMsg.CONTENT = JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString();
                    }
                    // For the user's own text, no addfriends check is made; only isTransate
                    // decides whether a translation is added.
                    string str = friendsMsg.CONTENT;

                    // Same default font and font switch as for received text.
                    PrivateFontCollection PFC = new PrivateFontCollection();
                    Font font = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);

                    try
                    {
                        // Same detection as the received branch, with Chinese as the fallback.
                        LangeuageEnum language = LanguageChange.getLanguageFromText(friendsMsg.CONTENT,LangeuageEnum.Chinese);
                        LangeuageEnum myLanguage = LanguageChange.LanguageJudge(IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);//自己

                        if (isTransate)
                        {
                            // Same placement rule: same language puts the translation after the
                            // text, different language puts it before.
                            if (myLanguage == language)//如果对方的聊天记录和自己一样 就在下面添加翻译
                            {
                                // Reuses a stored translation and fetches one only when it is
                                // empty, storing it for the save below.
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string lagTreation = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = lagTreation;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    //在聊天历史记录中消除翻译也要找到消除翻译之前的语言
                                    if (language == LangeuageEnum.Chinese)
                                    {
                                        // A Chinese classification is re-checked against the
                                        // translation text so the font follows the shown script.
                                        language = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    str = str + SysHandler.splitchar + friendsMsg.TRANSLATIONCONTENT;
                                }
                            }
                            else
                            {
                                // Fetch-or-reuse for the different-language case.
                                if (string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    string lagTreation = LanguageChange.getLagTreation(friendsMsg.CONTENT, IMSocketContext.GetCurrentUser.CurrentUser.LANGUAGE);
                                    friendsMsg.TRANSLATIONCONTENT = lagTreation;
                                }
                                if (!string.IsNullOrEmpty(friendsMsg.TRANSLATIONCONTENT))
                                {
                                    if (language == LangeuageEnum.Chinese)
                                    {
                                        language = LanguageChange.getLanguageFromText(friendsMsg.TRANSLATIONCONTENT, LangeuageEnum.Chinese);
                                    }
                                    // The translation comes first, with the original after
                                    // splitchar.
                                    str = friendsMsg.TRANSLATIONCONTENT + SysHandler.splitchar + str;
                                }
                            }
                        }

                        // A language still equal to Chinese falls back to the user's own language
                        // before the font is chosen.
                        if (language == LangeuageEnum.Chinese)
                        {
                            //如果不验证就赋值为自己本去语言
                            language = myLanguage;
                        }
                        // Unmatched languages keep the default 16-pixel font.
                        switch (language)
                        {
                          
                            case LangeuageEnum.Tibetan:
                                PFC.AddFontFile("Jomolhari-alpha3c-0605331.ttf");
                                FontFamily Font2 = PFC.Families[0];
                                font = new Font(Font2, 12, FontStyle.Regular, GraphicsUnit.Point);

                                break;
                            case LangeuageEnum.Mongolian:
                                PFC.AddFontFile("FZMWBTOT_Uni.ttf");
                                FontFamily Font1 = PFC.Families[0];
                                font = new Font(Font1, 17, FontStyle.Regular, GraphicsUnit.Point);
                                break;
                            case LangeuageEnum.Uyghur:
                            case LangeuageEnum.Kazakh:
                                PFC.AddFontFile("ALKATIP Basma.ttf");
                                FontFamily Font3 = PFC.Families[0];
                                font = new Font(Font3, 12, FontStyle.Regular, GraphicsUnit.Point);
                                break;                           
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is only logged; the bubble is still built from the current str
                        // and font.
                        Log.Error("语言翻译异常", ex);
                    }


                    // Same width rule as the received bubbles, with no image.
                    SendChatPanel chatPanel = new SendChatPanel(this.tableLayoutPanel1.Width - 130,
                   MsgType.You,
                   FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HeadImg), "", null, str, font);
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(this.chatPanel_OnShowPic);
                    // Replaces any earlier sendmsg entry under this MID.
                    if (this.sendmsg.ContainsKey(friendsMsg.MID.ToString()))
                    {
                        sendmsg.Remove(friendsMsg.MID.ToString());
                    }
                    this.sendmsg.Add(friendsMsg.MID.ToString(), chatPanel);
                    chatPanel.Anchor = AnchorStyles.Right;
                    // In the wrapper the bubble docks right; in later rows the Right anchor aligns
                    // it.
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        chatPanel.Dock = System.Windows.Forms.DockStyle.Right;
                        panel.Controls.Add(chatPanel);
                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }
                }
                else if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.file)//文件
                {

                    // Sent file bubble, built from the file name text in CONTENT.
                    SendChatPanel chatPanel = new fileSendChatPanel(friendsMsg.CONTENT, MsgType.You,
                       FileHandler.GetImg(IMSocketContext.GetCurrentUser.CurrentUser.AVATARD, VarType.HeadImg), "");
                    // Unlike the image branch, both outcomes are set explicitly: true for a
                    // negative STAT, false otherwise.
                    if (Convert.ToInt32(friendsMsg.STAT) < 0)
                    {
                        //这里控制如果发送图片失败的话，则发送成功图片
                        chatPanel.setsendpicok(true);
                    }
                    else
                    {
                        chatPanel.setsendpicok(false);
                    }
                    chatPanel.Uid = friendsMsg.OBJID.ToString();
                    chatPanel.OnShowPic += new UCShowPic(this.chatPanel_OnShowPic);
                    // Replaces any earlier sendmsg entry under this MID.
                    if (this.sendmsg.ContainsKey(friendsMsg.MID.ToString()))
                    {
                        sendmsg.Remove(friendsMsg.MID.ToString());
                    }
                    this.sendmsg.Add(friendsMsg.MID.ToString(), chatPanel);
                    chatPanel.Anchor = AnchorStyles.Right;
                    // Same first-row wrapper with right docking as the other sent bubbles.
                    if (this.tableLayoutPanel1.RowCount == 1)
                    {
                        Panel panel = new Panel();
                        panel.Dock = System.Windows.Forms.DockStyle.Top;
                        panel.Height = chatPanel.Height + 30;
                        chatPanel.Dock = System.Windows.Forms.DockStyle.Right;
                        this.tableLayoutPanel1.Controls.Add(panel, 0, postion);
                        panel.Controls.Add(chatPanel);

                    }
                    else
                    {
                        this.tableLayoutPanel1.Controls.Add(chatPanel, 0, postion + 1);

                    }

                }
            }
            // Scrolls to rowheight times the row count. Example: a rowheight of 60 and 10 rows
            // gives 600.
            this.tableLayoutPanel1.AutoScrollPosition = new Point(0, rowheight * tableLayoutPanel1.RowCount);
            // Writes back when the status is not yet "0", or when the translation was empty before
            // rendering, so a newly fetched translation gets saved.
            if (!(friendsMsg.STAT.Equals("0"))||string.IsNullOrEmpty(oldTranslation))
            {
                
                try
                {
                    // A non-negative STAT is changed to "0" before saving, and a negative STAT is
                    // kept. Example: "2" is saved as "0", while "-1" stays "-1".
                    if (Convert.ToInt32(friendsMsg.STAT) >=0)
                    {
                        friendsMsg.STAT = "0";
                    }

                    // The update runs in a transaction. Any exception rolls it back and is not
                    // rethrown, and ReleaseTransaction runs in finally on every path.
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // Saves the changed message, including CONTENT replaced from JSON and any
                    // translation fetched above.
                    IMTalkDBDAO.BizDb.DaoFriendsMsg.updateForUUid(friendsMsg);

                    IMTalkDBDAO.BizDb.CommitTransaction();
                }
                catch (Exception)
                {
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }
            }

            // Only image messages with ISDOWN 0 are queued. The queued table holds OBJID and the
            // "mb" value from JSONCONTENT.
            if (friendsMsg.MSGTYPE == (int)IMTalk.Context.ChatContent.ChatType.image && friendsMsg.ISDOWN == 0)
            {
                //加入下载对列
                try

                {
                    Hashtable table = new Hashtable();


                    table.Add("msgid", friendsMsg.OBJID);
                    // If JSONCONTENT is empty or has no "mb" value, parsing fails here. The empty
                    // catch swallows the error, and nothing is queued.
                    table.Add("fu", JObject.Parse(friendsMsg.JSONCONTENT)["mb"].ToString());
                    table.Add("futype", 1);
                    table.Add("usertype", 12);

                    // The item is enqueued before the event is set, so the download worker finds
                    // it when it wakes.
                    IMComm.remotecall.DownFileTask.downfileQueue.Enqueue(table);
                    IMComm.remotecall.DownFileTask.downfileEvent.Set();


                }
                catch (Exception)
                {

                }
            }

        }

    }
}
