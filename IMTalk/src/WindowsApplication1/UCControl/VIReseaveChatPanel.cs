/*
 * Renders one received chat message as a user control, with the sender's avatar and name beside a
 * bubble (panel2) that holds one or two text boxes, an inline image, or a preview picture with a
 * play button that swaps to an embedded Windows Media Player. The text constructors pick line
 * metrics from the language of the message parts, and Init measures those parts and sizes the
 * control around them. The record constructors read JSON from a FriendMsg or GmGid and look for
 * the preview ("mb") and clip ("ab") file names in IMSys.FileHandler.HeaderImagePath. If a file is
 * not found, they queue a download on DownFileTask and wait for its OnDownEvent, whose result is
 * applied on the UI thread. Clicks on the avatar, the image and the links are raised again as this
 * control's own events, carrying Uid. InitHeight and InitWidth give callers size estimates built
 * from per-line byte counts and measured string widths.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using IMComm.LanguageAction;
using Newtonsoft.Json.Linq;
using IMComm.remotecall;

namespace WindowsApplication1.UCControl
{
    public partial class VIReseaveChatPanel : DefaultChatPanel
    {

        #region  事件
        /// <summary>
        /// 文件下载成功
        /// </summary>
        public event downfilesucess onDownFileSucess;

        /// <summary>
        /// Raises onDownFileSucess with the two ids when at least one handler is attached; with no
        /// subscribers the call does nothing.
        /// </summary>
        public void OnDownFileSucess(string objid, string msgid)
        {
            if (onDownFileSucess != null)
            {
                onDownFileSucess(objid, msgid);
            }
        }

        /// <summary>
        /// Only the path is kept; linkLabel1_LinkClicked later passes it to Explorer so that the
        /// file is selected.
        /// </summary>
        public void showui(bool flag, string tmpfilepath)
        {
            filepath = tmpfilepath;
        }
        public string filepath;

        /// <summary>
        /// 展示图片大图
        /// </summary>
        public event UCShowPic OnShowPic;
        /// <summary>
        /// Forwards a request to show the large picture to OnShowPic subscribers, and does nothing
        /// if there are none.
        /// </summary>
        private void onShowPic(string uid)
        {
            if (OnShowPic != null)
            {
                OnShowPic(uid);
            }
        }
        public event UCShowInfo OnUCShowInfo;
        /// <summary>
        /// Forwards a request to show sender details to OnUCShowInfo subscribers; it is raised from
        /// picICO_Click with this control's Uid.
        /// </summary>
        private void onUCShowInfo(string uid)
        {
            if (OnUCShowInfo!=null)
            {
                OnUCShowInfo(uid);
            }
        }
        #endregion

         #region 属性
        /// <summary>
        /// This override is backed by the private _uid field, and the value is passed unchanged
        /// into every event raised here.
        /// </summary>
        public override string  Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        #endregion

        #region 字段
        /// <summary>
        /// Chooses the branch Init takes for layout and the bubble tail that DrawBackColor draws;
        /// the record and path constructors always set PIC.
        /// </summary>
        private MsgType msgtype;

        private Image ico;
        /// <summary>
        /// Holds the thumbnail that GetThumbnail(…, 100, 100) returns; when it is non-null it
        /// replaces text layout in Init and overrides the results of InitHeight and InitWidth.
        /// </summary>
        private Image imgContext;
        private string username;
        private string msgContext;
        /// <summary>
        /// Background colour for each text box that gerReturn builds.
        /// </summary>
        private Color reseaveColor = Color.FromArgb(191, 234, 207);
        /// <summary>
        /// Wrap width handed to TextRenderer.MeasureText in getSize and gerReturn; the record and
        /// path constructors fix it at 327, the control's designer width.
        /// </summary>
        private int ucwidth;
        private string jsonContext = "";
        private string _uid;
        /// <summary>
        /// Font used to measure and show text that is not Chinese; only the seven-argument
        /// constructor assigns it.
        /// </summary>
        private Font tmpFont;
        /// <summary>
        /// Supplies JSONCONTENT to downFile, downMP4File and the two download handlers; when a
        /// GmGid is given, downFile replaces it with a new FriendMsg that carries the GmGid's JSON.
        /// </summary>
        private IMTalkDB.DBObject.FriendMsg friendmsg ;
        private bool isdownflag;
        private IMTalkDB.DBObject.GmGid gmgid;
        private UChat uchat;

        /// <summary>
        /// Pixel height of one line of the first part; MessageLineCount overwrites it through
        /// CalLineHeight every time it runs.
        /// </summary>
        private int _lineheight = 22;
        /// <summary>
        /// Pixel height of one line of the second part; MessageHanZiLineCount overwrites it through
        /// CalLineHeight.
        /// </summary>
        private int _hanziheight = 25;
        /// <summary>
        /// Bytes of text assumed to fit on one line; the Font constructor lowers it by language,
        /// e.g. 30 for Chinese and 61 for Arabic.
        /// </summary>
        private int _perlinechar = 70;
        /// <summary>
        /// Pixels assumed per byte in InitWidth's first rough width estimate.
        /// </summary>
        private int charper = 10;
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds a text or inline-image message with no explicit font. InitializeComponent must
        /// run first, because Init writes to picICO, panel2 and lblname.
        /// </summary>
        public VIReseaveChatPanel(int width, MsgType _msgtype, Image imgIco, string name, Image _imgContext, string context)
        {
            InitializeComponent();

            // Turns on double-buffered user painting, so that panel2_Paint's custom bubble is
            // redrawn on resize without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            msgtype = _msgtype;
            ico = imgIco;
            imgContext = Glass.ImgThumbnail.GetThumbnail(_imgContext, 100, 100);
            username = name;
            msgContext = context;

            ucwidth = width;
            Init();
            lblname.Text = username;
        }

        /// <summary>
        /// Does the same as the constructor above, and also tunes _perlinechar and _lineheight from
        /// the content before Init measures it with font f.
        /// </summary>
        public VIReseaveChatPanel(int width, MsgType _msgtype, Image imgIco, string name, Image _imgContext, string context,Font f)
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            msgtype = _msgtype;
            ico = imgIco;
            imgContext = Glass.ImgThumbnail.GetThumbnail(_imgContext, 100, 100);
            username = name;
            msgContext = context;

            try
            {
                // If the text has three or more parts, only the first and third are kept. For
                // example, A<sep>B<sep>C becomes A<sep>C, so index 1 below is C.
                string[] results = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
                if (results.Length > 2)
                {
                    msgContext = results[0] + Glass.SplitHandler.splitchar + results[2];
                }
                // A numeric second part sets 45 bytes per line. The language checks after it can
                // still overwrite that value, so the last match wins.
                if (IMComm.LanguageAction.IsNumeric.IsNumber(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[1]))
                {
                    _perlinechar = 45;
                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Zn)
                {
                    _perlinechar = 30;

                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Viet)
                {
                    _perlinechar = 40;
                    _lineheight = 13;

                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Arab)
                {
                    _perlinechar = 61;
                    _lineheight = 13;
                }
            }
            catch (Exception)
            {
                // This is reached when the text has no separator: indexing [1] above throws
                // IndexOutOfRangeException, so the same checks are repeated on the first part
                // alone.
                if (IMComm.LanguageAction.IsNumeric.IsNumber(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0]))
                {
                    _perlinechar = 45;
                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Zn)
                {
                    _perlinechar = 30;
                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Viet)
                {
                    _perlinechar = 40;
                    _lineheight = 13;
                }
                if (IMComm.LanguageAction.LanguageChange2.getLanguageFromText(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], LangeuageEnum2._Zn) == LangeuageEnum2._Arab)
                {
                    _perlinechar = 61;
                    _lineheight = 13;
                }
            }
            ucwidth = width;
            tmpFont = f;
            Init();
            lblname.Text = username;
        }
        /// <summary>
        /// Builds a picture row from a plain path. Because neither friendmsg nor gmgid is set,
        /// downFile only adds the Disposed handler and the round clip.
        /// </summary>
        public VIReseaveChatPanel(string filepath, Image imgIco, string name, bool isdownboolean)
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            msgtype = MsgType.PIC;
            ico = imgIco;
            username = name;

            // Fixed width that matches the designer size, because there is no text to measure in
            // this mode.
            ucwidth = 327;
            picICO.Image = this.ico;
            lblname.Text = username;
            jsonContext = filepath;
            downFile();
        }
        /// <summary>
        /// Builds a picture row from a friend-message record; downFile then reads its JSON to show
        /// the preview image or to queue a download of it.
        /// </summary>
        public VIReseaveChatPanel(IMTalkDB.DBObject.FriendMsg filepath, Image imgIco, string name, bool isdownboolean)
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            msgtype = MsgType.PIC;
            ico = imgIco;
            username = name;
            ucwidth = 327;
            picICO.Image = this.ico;
            lblname.Text = username;
            friendmsg = filepath;
            isdownflag = isdownboolean;
            
            downFile();
            
        }
        /// <summary>
        /// Builds a picture row from a group-message record; downFile copies its JSONCONTENT into a
        /// FriendMsg so the same download path can be used.
        /// </summary>
        public VIReseaveChatPanel(IMTalkDB.DBObject.GmGid filepath, Image imgIco, string name, bool isdownboolean)
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            
            msgtype = MsgType.PIC;
            ico = imgIco;
            username = name;
            ucwidth = 327;
            picICO.Image = this.ico;
            lblname.Text = username;
             gmgid = filepath;
             isdownflag = isdownboolean;

            downFile();

        }

        /// <summary>
        /// Passes the image on to uchat only when uchat has been set; otherwise the call does
        /// nothing.
        /// </summary>
        public void UpdateImg(Image img)
        {
            if(uchat!=null){
                uchat.updateImg(img);
            }
        }
        #endregion

        #region 下载文件 展现对应的内容
        /// <summary>
        /// Shows the "mb" preview. The file name is the last '/' segment of the URL, and that name
        /// is used as the search pattern in the local image folder. For example, a/b/c.jpg searches
        /// for c.jpg, and if several files match, the last one is loaded.
        /// </summary>
        private void downFile()
        {
            if (gmgid != null)
            {
                friendmsg = new IMTalkDB.DBObject.FriendMsg();
                friendmsg.JSONCONTENT = this.gmgid.JSONCONTENT;
            }
            if (friendmsg != null && friendmsg.JSONCONTENT != null && friendmsg.JSONCONTENT.Length > 0)
            {
                JObject jsonmsg = JObject.Parse(friendmsg.JSONCONTENT);
                if (jsonmsg["mb"] != null)
                {
                    string[] urls = jsonmsg["mb"].ToString().Split('/');
                    if (urls.Length > 0)
                    {
                        string[] s = System.IO.Directory.GetFiles(IMSys.FileHandler.HeaderImagePath, urls[urls.Length - 1]);
                        if (s != null && s.Length > 0)
                        {
                            this.picUrl.Image = Image.FromFile(s[s.Length - 1]);
                        }
                        else
                        {

                            // When the file is not found locally, this queues a job with the URL
                            // and the type codes 2/2, signals the worker's wait handle, and
                            // listens for the completion in DownEvent.
                            Hashtable filehashtable = new Hashtable();
                            filehashtable.Add("fu", jsonmsg["mb"].ToString());
                            filehashtable.Add("futype", 2);
                            filehashtable.Add("usertype", 2);
                            DownFileTask.downfileQueue.Enqueue(filehashtable);
                            DownFileTask.downfileEvent.Set();
                            DownFileTask.OnDownEvent += new DownEvent(DownEvent);

                        }
                    }
                    else
                    {
                        Hashtable filehashtable = new Hashtable();
                        filehashtable.Add("fu", jsonmsg["mb"].ToString());
                        filehashtable.Add("futype", 2);
                        filehashtable.Add("usertype", 2);
                        DownFileTask.downfileQueue.Enqueue(filehashtable);
                        DownFileTask.downfileEvent.Set();
                        DownFileTask.OnDownEvent += new DownEvent(DownEvent);
                    }

                }
            }


            // Detaches both download handlers when the control is disposed, so the static
            // DownFileTask event keeps no dead control alive. Removing with a new delegate works
            // because delegate equality compares target and method, and removing one that was
            // never added does nothing.
            this.Disposed += delegate
            {
                DownFileTask.OnDownEvent -= new DownEvent(DownEvent);
                DownFileTask.OnDownEvent -= new DownEvent(DownMP4Event);
            };

            // Clips the play button to the ellipse that fits its client rectangle, so it shows as
            // a round button over the preview.
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddEllipse(pictureBox1.ClientRectangle);
            System.Drawing.Region rg = new System.Drawing.Region(gp);
            pictureBox1.Region = rg;

        }


        /// <summary>
        /// Works like downFile but for the "ab" clip. A local hit hides the preview and the play
        /// button and points the player at the file. It dereferences friendmsg without a null
        /// check, so a row built from a plain path throws here, and pictureBox1_Click_1 catches and
        /// logs that.
        /// </summary>
        private void downMP4File()
        {
            if (gmgid != null)
            {
                friendmsg = new IMTalkDB.DBObject.FriendMsg();
                friendmsg.JSONCONTENT = this.gmgid.JSONCONTENT;
            }
            if (friendmsg.JSONCONTENT != null && friendmsg.JSONCONTENT.Length > 0)
            {
                JObject jsonmsg = JObject.Parse(friendmsg.JSONCONTENT);
                if (jsonmsg["ab"] != null)
                {
                    string[] urls = jsonmsg["ab"].ToString().Split('/');
                    if (urls.Length > 0)
                    {
                        string[] s = System.IO.Directory.GetFiles(IMSys.FileHandler.HeaderImagePath, urls[urls.Length - 1]);
                        if (s != null && s.Length > 0)
                        {
                            picUrl.Visible = false;
                            pictureBox1.Visible = false;
                            axWindowsMediaPlayer1.URL = s[s.Length - 1];
                        }
                        else
                        {

                            Hashtable filehashtable = new Hashtable();
                            filehashtable.Add("fu", jsonmsg["ab"].ToString());
                            filehashtable.Add("futype", 2);
                            filehashtable.Add("usertype", 2);
                            DownFileTask.downfileQueue.Enqueue(filehashtable);
                            DownFileTask.downfileEvent.Set();
                            DownFileTask.OnDownEvent += new DownEvent(DownMP4Event);
                        }
                    }
                    else
                    {
                        Hashtable filehashtable = new Hashtable();
                        filehashtable.Add("fu", jsonmsg["ab"].ToString());
                        filehashtable.Add("futype", 2);
                        filehashtable.Add("usertype", 2);
                        DownFileTask.downfileQueue.Enqueue(filehashtable);
                        DownFileTask.downfileEvent.Set();
                        DownFileTask.OnDownEvent += new DownEvent(DownMP4Event);
                    }

                }
            }



           
        }
        /// <summary>
        /// DownFileTask raises one event for every finished job, so each subscribed row sees every
        /// download. This handler compares the job's "fu" with its own "ab" URL; appending "" turns
        /// a missing value into an empty string.
        /// </summary>
        private void DownMP4Event(int filetype, Hashtable hashtable)
        {
            // Only the clip this row asked for ("ab"), once.
            if (!(hashtable["fu"] + "").Equals(JObject.Parse(friendmsg.JSONCONTENT)["ab"] + ""))
            {
                return;
            }
            // Unsubscribes before handling, so a later event for the same URL is not applied a
            // second time.
            DownFileTask.OnDownEvent -= new DownEvent(DownMP4Event);
            // The UI changes are wrapped and queued with BeginInvoke, so the controls are changed
            // on the thread that owns them and the raising thread does not wait.
            Glass.SafeInvoke del = new Glass.SafeInvoke(delegate()
            {
                try
                {
                    // Reading "varpath" throws if the job has no result path; the catch logs that
                    // case and leaves the row unchanged.
                    string varpath = hashtable["varpath"].ToString();
                    if (varpath != null && varpath.Length > 0)
                    {
                        picUrl.Visible = false;
                        pictureBox1.Visible = false;
                        // The preview and the button are disposed as well as hidden, which leaves
                        // the player as the only content of panel2.
                        picUrl.Dispose();
                        pictureBox1.Dispose();
                        this.axWindowsMediaPlayer1.URL = varpath;
                    }
                }
                catch (Exception e)
                {
                    IMLog.Log.Debug("URL异常",e);
                }
            });
            BeginInvoke(del);
        }
        /// <summary>
        /// Applies a finished "mb" download to the preview. The matching, one-time unsubscribe and
        /// BeginInvoke work as in DownMP4Event, and any failure to load the image is ignored.
        /// </summary>
        private void DownEvent(int filetype, Hashtable hashtable)
        {
            // Only the preview this row asked for ("mb"), once.
            if (!(hashtable["fu"] + "").Equals(JObject.Parse(friendmsg.JSONCONTENT)["mb"] + ""))
            {
                return;
            }
            DownFileTask.OnDownEvent -= new DownEvent(DownEvent);
            Glass.SafeInvoke del = new Glass.SafeInvoke(delegate()
            {
                try
                {
                    string varpath = hashtable["varpath"].ToString();
                    if (varpath != null && varpath.Length > 0)
                    {
                        this.picUrl.Image = Image.FromFile(varpath);
                    }
                }
                catch (Exception)
                {
                }
            });
            BeginInvoke(del);
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Sets this.Width from the image width, then from the measured message if there is one,
        /// and never lets it drop below the measured sender name. It then fills panel2 and, last,
        /// sizes the whole control.
        /// </summary>
        private void Init()
        {
            this.picICO.Image = ico;
            if (imgContext != null)
            {
                this.Width = imgContext.Size.Width;
                if (this.Width < getSize(username).Width)
                {
                    this.Width = getSize(username).Width;
                }
            }
            // When both an image and text exist, the text measurement replaces the width taken
            // from the image.
            if (!String.IsNullOrEmpty(msgContext))
            {
                this.Width = getSize(msgContext).Width;
                if (this.Width < getSize(username).Width)
                {
                    this.Width = getSize(username).Width;
                }
            }
            this.picICO.Size = new Size(32, 32);

            if (msgtype == MsgType.Text)
            {
                lblname.Text = username;
                if (imgContext != null)
                {
                    PictureBox pb = new PictureBox();
                    pb.BackColor = Color.Transparent;
                    pb.Image = imgContext;

                    pb.SizeMode = PictureBoxSizeMode.StretchImage;
                    pb.Dock = DockStyle.Fill;
                    pb.Location = new Point(panel2.Width - imgContext.Width, 0);
                    panel2.Controls.Add(pb);
                }
                else
                {
                    // The first part goes in the top text box and an optional second part goes
                    // below it. The narrower box is widened to match the other, so both rows share
                    // one width.
                    string[] results = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
                    TextBox _message1 = gerReturn(results[0]);
                    _message1.Location = new Point(5, 10);
                    int _height = _message1.Height;
                    TextBox _message2 = null;
                    if (results.Length > 1)
                    {
                        _message2 = gerReturn(results[1]);
                        if (_message2.Width > _message1.Width)
                        {
                            _message1.Width = _message2.Width;
                        }
                        else
                        {
                            _message2.Width = _message1.Width;
                        }
                        _height += _message2.Height;
                    }

                    panel2.Controls.Add(_message1);
                    if (_message2 != null)
                    {
                        if (_message2 != null)
                        {
                            _message2.Location = new Point(_message1.Location.X, _message1.Location.Y + _message1.Height);
                            // GetLineFromCharIndex at the end of the text gives the zero-based
                            // index of the last line. A second part of up to three lines therefore
                            // gets 6 extra pixels. For example, heights of 40 and 30 with pp = 0
                            // give 76, so panel2 becomes 96 high.
                            int pp = _message2.GetLineFromCharIndex(_message2.TextLength);
                            if (pp <= 2)
                            {
                                _height += 6;
                            }
                            // panel2 is resized only when a second part exists; otherwise it keeps
                            // its designer height of 175.
                            panel2.Height = _height + 20;
                            panel2.Controls.Add(_message2);
                        }
                    }
                }
            }
            else if (msgtype == MsgType.PIC)
            {
                lblname.Text = username;
                if (imgContext != null)
                {
                    PictureBox pb = new PictureBox();
                    pb.BackColor = Color.Transparent;
                    pb.Image = imgContext;

                    pb.SizeMode = PictureBoxSizeMode.StretchImage;
                    pb.BackColor = Color.Red;
                    pb.Dock = DockStyle.Fill;
                    // In picture mode a click on the inline image raises OnShowPic through
                    // pictureBox1_Click.
                    pb.Click += new EventHandler(pictureBox1_Click);

                    pb.Location = new Point(panel2.Width - imgContext.Width, 0);
                    panel2.Controls.Add(pb);
                }
                else
                {
                    string[] results = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
                    TextBox _message1 = gerReturn(results[0]);
                    _message1.Location = new Point(5, 10);
                    int _height = _message1.Height;

                    TextBox _message2 = null;
                    if (results.Length > 1)
                    {
                        _message2 = gerReturn(results[1]);
                        if (_message2.Width > _message1.Width)
                        {
                            // Unlike the text branch, a wider second part also widens the first
                            // box by 10 extra pixels.
                            _message1.Width =_message2.Width+10;
                        }
                        else
                        {
                            _message2.Width = _message1.Width;
                        }
                        _height += _message2.Height;
                    }
                    // A blank first part is not added, and its height is set to 0, so the second
                    // box moves up to y = 10 instead of leaving a gap.
                    if (results[0].Trim().Length > 0)
                    {
                        panel2.Controls.Add(_message1);
                    }
                    else
                    {
                        _message1.Height = 0;
                    }

                    if (_message2 != null)
                    {
                        if (_message2 != null)
                        {
                            _message2.Location = new Point(_message1.Location.X, _message1.Location.Y + _message1.Height);
                            int pp = _message2.GetLineFromCharIndex(_message2.TextLength);
                            if (pp <= 2)
                            {
                                _height += 6;
                            }
                            panel2.Height = _height + 20;
                            panel2.Controls.Add(_message2);
                        }
                    }

                }

            }
            // Adds 50 pixels of width and 26 of height around the content. The designer places
            // panel2 at (38, 21) to leave room for the avatar and the name.
            this.Size = new System.Drawing.Size(this.Width + 50, panel2.Height + 26);

        }

        /// <summary>
        /// Handler attached to the inline image in picture mode; a click asks listeners to show the
        /// large picture for this Uid.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            uchat_OnShowPic();
        }

        private void uchat_OnShowPic()
        {
            onShowPic(Uid);
        }

        #endregion

        #region 获取初始高度
        /// <summary>
        /// Estimates the message height. Each call to MessageLineCount or MessageHanZiLineCount
        /// refreshes _lineheight or _hanziheight, and C# evaluates the call before the field that
        /// follows it, so the refreshed value is the one used. For example, one English line gives
        /// 20 + 20 = 40, and a second part of 3 lines with 16-pixel lines adds 3 × 16 + 3 = 51.
        /// </summary>
        public int InitHeight()
        {
            int height = 0;

            Graphics gp = this.CreateGraphics();

            if (MessageLineCount() <= 2)
            {
                height = _lineheight + 20;
                if (MessageHanZiLineCount() > 0)
                {
                    height += MessageHanZiLineCount() * this._hanziheight + 3;
                }
            }
            else
            {
                // For longer text both parts use _lineheight. For example, 3 lines plus 2 lines at
                // 20 pixels gives 100, and then 30 is added because the second part has 1 or 2
                // lines.
                height = MessageLineCount() * _lineheight + MessageHanZiLineCount() * _lineheight;
                if (MessageHanZiLineCount() < 3 && MessageHanZiLineCount() > 0)
                {
                    height += 30;
                }
            }

            // An inline image replaces the text estimate with the image's own height.
            if (imgContext != null)
            {
                height = imgContext.Height;
            }
            return height;
        }
        #endregion

        #region 获取字符宽度
        /// <summary>
        /// Estimates the message width. Short text (up to two lines) is measured with tmpFont and
        /// padded by language: English under 60 pixels gets +40, so 50 becomes 90, and 100 becomes
        /// 180. Vietnamese gets +60, Turkish +10, Arabic 0 and all others +30.
        /// </summary>
        public int InitWidth(){

            Graphics gp = this.CreateGraphics();

            int width = 0;
            if (MessageLineCount() <= 2)
            {

                //假设没有汉字  加上一个符号
                width = System.Text.Encoding.Default.GetByteCount(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0]) * charper;

                SizeF sf = gp.MeasureString(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0], tmpFont);
                
                string s = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0];
                IMComm.LanguageAction.LangeuageEnum2 lagenum = IMComm.LanguageAction.LanguageChange2.getLanguageFromText(s, LangeuageEnum2._Zn);
                if (lagenum == LangeuageEnum2._En)
                {
                    if (sf.Width < 60)
                    {
                        width = (int)(sf.Width + 40);
                    }
                    else
                    {
                        width = (int)(sf.Width + 80);
                    }
                }
                else
                    if (lagenum == LangeuageEnum2._Viet)
                    {
                        width = (int)(sf.Width + 60);
                    }
                    else
                        if (lagenum == LangeuageEnum2._Turk)
                        {
                            width = (int)(sf.Width + 10);
                        }
                        else
                            if (lagenum == LangeuageEnum2._Arab)
                            {
                                width = (int)(sf.Width);
                            }
                            else
                            {
                                width = (int)(sf.Width + 30);
                            }

         
            }
            else
            {
                width = this._perlinechar * charper;
                // Long text is measured over its first _perlinechar characters, taken as one full
                // line. Substring needs the first part to have at least that many characters.
                SizeF sf = gp.MeasureString(msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None)[0].Substring(0, this._perlinechar), tmpFont);
                width = (int)(sf.Width + 10);
            }
            // With an image, the result is the image width, capped at the control's current width.
            if (imgContext != null)
            {
                if (imgContext.Width > this.Width)
                {
                    width = this.Width;
                }
                else
                {
                    width = imgContext.Width;
                }
            }
            return width;
        }
        #endregion

        #region 计算行数
        /// <summary>
        /// Counts lines in the first part as ceil(bytes / _perlinechar), using the system default
        /// encoding. Chinese text divides by 2 again; for example, 90 bytes with 30 per line gives
        /// ceil(45 / 30) = 2. It also refreshes _lineheight for the detected language.
        /// </summary>
        private int MessageLineCount()
        {
            string[] results = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
            int lent = System.Text.Encoding.Default.GetByteCount(results[0]);
            int len = (int)Math.Ceiling(lent * 1.00 / _perlinechar);
            IMComm.LanguageAction.LangeuageEnum2 lagenum = IMComm.LanguageAction.LanguageChange2.getLanguageFromText(results[0].TrimStart().TrimEnd(), LangeuageEnum2._Zn);
            if (lagenum == LangeuageEnum2._Zn)
            {
                len = (int)Math.Ceiling(lent * 1.00 / 2 / _perlinechar);
            }
            this._lineheight = CalLineHeight(lagenum);
            return len;
        }
        /// <summary>
        /// Maps the detected language to a line height in pixels; any language not listed falls
        /// back to 23.
        /// </summary>
        private int CalLineHeight(LangeuageEnum2 lagEnum)
        {
            LangeuageEnum2 num = lagEnum;
            switch (num)
            {
                case LangeuageEnum2._Zn:
                    return 20;
                case LangeuageEnum2._Arab:
                    return 15;
                case LangeuageEnum2._En:
                    return 20;
                case LangeuageEnum2._Turk:
                    return 15;
                case LangeuageEnum2._Cambodian:
                    return 22;
                case LangeuageEnum2._Viet:
                    return 16;
                case LangeuageEnum2._Romania:
                    return 22;
                default:
                    return 23;
            }
        }
        /// <summary>
        /// Counts lines in the second part in the same way, without the extra halving for Chinese,
        /// and refreshes _hanziheight. It returns 0 when the text has no separator.
        /// </summary>
        private int MessageHanZiLineCount()
        {
            string[] results = msgContext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
            if (results.Length > 1)
            {
                try
                {
                    // An empty second part is replaced by the third. If there is no third part,
                    // the IndexOutOfRangeException is swallowed, the empty string stays, and the
                    // result is 0 lines.
                    if (String.IsNullOrEmpty(results[1]))
                    {
                        results[1] = results[2];
                    }
                }
                catch (Exception)
                {
                }
                int lent = System.Text.Encoding.Default.GetByteCount(results[1]);
                int len = (int)Math.Ceiling(lent * 1.00 / _perlinechar);
                IMComm.LanguageAction.LangeuageEnum2 lagenum = IMComm.LanguageAction.LanguageChange2.getLanguageFromText(results[1].TrimStart().TrimEnd(), LangeuageEnum2._Zn);
                this._hanziheight = CalLineHeight(lagenum);
                return len;
            }
            return 0;
        }
        #endregion

        #region 点击ICO 显示详细信息
        /// <summary>
        /// A click on the avatar asks listeners to show details for this row's Uid.
        /// </summary>
        private void picICO_Click(object sender, EventArgs e)
        {
            onUCShowInfo(Uid);
        }
        #endregion

        #region TextBox 控件对应的属性
        /// <summary>
        /// Measures text by wrapping it at ucwidth, using Microsoft YaHei 14 for Chinese parts and
        /// tmpFont for others. For Chinese, 3 pixels are added per line-break index of a scratch
        /// TextBox that keeps its default size. With two parts the widths are combined and the
        /// heights stacked; for example, 120×25 and 150×25 give 160×60, and then 20 more pixels of
        /// height, so the result is 160×80.
        /// </summary>
        public Size getSize(string tmpcontext)
        {
            TextBox tb = new TextBox();
            tb.AutoSize = false;
            tb.WordWrap = true;
            tb.Multiline = true;
            tb.BorderStyle = BorderStyle.None;
            tb.ReadOnly = true;

            Size s;
            using (Graphics g = tb.CreateGraphics())
            {
                string[] results = tmpcontext.Split(new string[] { Glass.SplitHandler.splitchar }, StringSplitOptions.None);
                if (results.Length >= 2)
                {
                    LangeuageEnum2 langenum = LanguageChange2.getLanguageFromText(results[0], LangeuageEnum2._Zn);
                    if (langenum == LangeuageEnum2._Zn)
                    {
                        tb.Text = results[0];
                        Font ft = new Font("微软雅黑", 14F, FontStyle.Regular);
                        s = TextRenderer.MeasureText(g, results[0], ft, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        int count = tb.GetLineFromCharIndex(tb.TextLength);
                        s = new Size(s.Width, s.Height + count * 3);
                    }
                    else
                    {
                        s = TextRenderer.MeasureText(g, results[0], tmpFont, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                    }

                    Size s1 = new Size(0, 0);
                    LangeuageEnum2 langenum1 = LanguageChange2.getLanguageFromText(results[1], LangeuageEnum2._Zn);
                    if (langenum1 == LangeuageEnum2._Zn)
                    {
                        tb.Text = results[1];
                        s1 = TextRenderer.MeasureText(g, results[1], new Font("微软雅黑", 14F, FontStyle.Regular), new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        int count = tb.GetLineFromCharIndex(tb.TextLength);
                        s1 = new Size(s1.Width, s1.Height + count * 3);
                    }
                    else
                    {
                        s1 = TextRenderer.MeasureText(g, results[1], tmpFont, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                    }

                    if (s.Width < s1.Width)
                    {
                        s.Width = s1.Width + 10;
                    }
                    s.Height += s1.Height + 10;
                }
                else
                {
                    LangeuageEnum2 langenum = LanguageChange2.getLanguageFromText(results[0], LangeuageEnum2._Zn);
                    if (langenum == LangeuageEnum2._Zn)
                    {
                        tb.Text = results[0];
                        Font ft = new Font("微软雅黑", 14F, FontStyle.Regular);
                        s = TextRenderer.MeasureText(g, results[0], ft, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        int count = tb.GetLineFromCharIndex(tb.TextLength);
                        s = new Size(s.Width, s.Height + count * 3);
                    }
                    else
                    {
                        s = TextRenderer.MeasureText(g, results[0], tmpFont, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                    }
                }
            }
            s.Height += 20;
            tb.Size = s;
            // The full text is assigned only after sizing, and the returned value is the scratch
            // box's Size, not its text layout.
            tb.Text = tmpcontext;
            tb.SelectionLength = 0;
            return tb.Size;
        }

        /// <summary>
        /// Builds a read-only, borderless, wrapping text box sized exactly to the measured text.
        /// The font is Microsoft YaHei 14 for Chinese and tmpFont for others, and Arabic text also
        /// gets right-to-left reading order.
        /// </summary>
        private TextBox gerReturn(string msgcontext)
        {
            TextBox tb = new TextBox();
            tb.AutoSize = false;
            tb.WordWrap = true;
            tb.Multiline = true;
            tb.BorderStyle = BorderStyle.None;
            tb.ReadOnly = true;
            tb.BackColor = reseaveColor;
            Size s;

            using (Graphics g = tb.CreateGraphics())
            {

                if (LanguageChange2.getLanguageFromText(msgcontext, LangeuageEnum2._Zn) == LangeuageEnum2._Zn)
                {
                    s = TextRenderer.MeasureText(g, msgcontext, new Font("微软雅黑", 14F, FontStyle.Regular), new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                    tb.Font = new Font("微软雅黑", 14F, FontStyle.Regular);
                    tb.Text = msgcontext;
                }
                else
                    if (LanguageChange2.getLanguageFromText(msgcontext, LangeuageEnum2._Zn) == LangeuageEnum2._Arab)
                    {
                        s = TextRenderer.MeasureText(g, msgcontext, tmpFont, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        tb.Font = tmpFont;
                        tb.Text = msgcontext;
                        tb.RightToLeft = RightToLeft.Yes;
                    }
                    else
                    {
                        s = TextRenderer.MeasureText(g, msgcontext, tmpFont, new Size(this.ucwidth, Int32.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        tb.Font = tmpFont;
                        tb.Text = msgcontext;
                    }
            }
            tb.Size = s;
            tb.SelectionLength = 0;
            return tb;
        }
        #endregion

        #region 绘制背景色
        /// <summary>
        /// panel2 draws its own background, because the designer makes it transparent.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            DrawBackColor(g);
        }
        /// <summary>
        /// Draws a rounded bubble from four small corner ellipses and three rectangles, plus a
        /// triangular tail. Picture rows get a white bubble with its tail on the left at (0, 4);
        /// other rows get a light-blue bubble with its tail pointing right at (Width, 4). Width and
        /// Height are the control's own, not panel2's, so whatever falls outside panel2 is clipped.
        /// </summary>
        private void DrawBackColor(Graphics g)
        {
            int xpoint = 4;
            int ypoint = 2;
            Brush b = new SolidBrush(Color.White);
            Point[] points = new Point[3];
            if (msgtype == MsgType.PIC)
            {
                points[0] = new Point(0, ypoint * 2);
                points[1] = new Point(xpoint, ypoint);
                points[2] = new Point(xpoint, ypoint * 4);
            }
            else
            {
                b = new SolidBrush(Color.FromArgb(191, 222, 238));
                points[0] = new Point(this.Width - xpoint, ypoint);
                points[1] = new Point(this.Width - xpoint, ypoint * 3);
                points[2] = new Point(this.Width, ypoint * 2);
            }
            g.FillEllipse(b, xpoint, 0, xpoint, ypoint);
            g.FillEllipse(b, this.Width - xpoint * 2, 0, xpoint, ypoint);
            g.FillEllipse(b, this.Width - xpoint * 2, this.Height - ypoint, xpoint, ypoint);
            g.FillEllipse(b, xpoint, this.Height - ypoint, xpoint, ypoint);
            g.FillRectangle(b, xpoint, (int)(ypoint * 0.5), this.Width - xpoint * 2, this.Height - ypoint);
            g.FillRectangle(b, (int)(xpoint * 1.5), 0, this.Width - xpoint * 3, (int)(ypoint * 0.5));
            g.FillRectangle(b, (int)(xpoint * 1.5), this.Height - (int)(ypoint * 0.5), this.Width - xpoint * 3, (int)(ypoint * 0.5));
            g.FillPolygon(b, points);
        }
        #endregion

        #region 打开文件
        /// <summary>
        /// Opens Explorer with the file saved by showui already selected.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("Explorer.exe") { Arguments = "/e,/select," + this.filepath });
        }

        /// <summary>
        /// Reports a finished download with Uid as both the object id and the message id.
        /// </summary>
        private void linkopenfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnDownFileSucess(Uid, Uid);
        }
        #endregion

        /// <summary>
        /// Handles a click on the play button: it frees the button's current image, shows the
        /// process resource in its place, and starts the clip lookup or download. Any exception,
        /// including one from a row that has no record, is logged rather than thrown.
        /// </summary>
        private void pictureBox1_Click_1(object sender, EventArgs e)
        {

            try
            {
                if (pictureBox1.Image != null)
                {
                    pictureBox1.Image.Dispose();
                }
                pictureBox1.Image = IMTalk.Properties.Resources.process;
                downMP4File();
            }
            catch (Exception ex)
            {
                IMLog.Log.Debug("pictureBox1异常", ex);
            }



        }
    }
}
